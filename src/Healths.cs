/*
 * Serializable enum with two kinds, Life and Money, ordinals 0 and 1.
 */
using System;

[Serializable]
public enum Healths
{
    Life,
    Money
}

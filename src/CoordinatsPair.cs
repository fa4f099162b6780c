/*
 * Serializable integer X/Y pair; ToString gives, for example, "x3 y5 " with a trailing space.
 */
using System;

[Serializable]
public struct CoordinatsPair {
    public int X;
    public int Y;

    public CoordinatsPair(int x, int y) {
        X = x;
        Y = y;
    }

    public override string ToString() {
        return string.Format("x{0} y{1} ", X, Y);
    }
}

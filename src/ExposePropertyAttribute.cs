/*
 * Marker attribute for properties only, with no members or data.
 */
using System;
using UnityEngine;

[System.AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : System.Attribute
{}

/*
 * Flags enum, so axes combine bitwise; All is 7, every bit set.
 */
using System;

namespace QuanoRen
{
    [Flags]
    public enum Axis
    {
        X = 1,
        Y = 2,
        Z = 4,
        All = X | Y | Z
    }
}

/*
 * Corner bit flags that combine with OR, where All is 15 with every corner bit set.
 */
using System;

namespace ZaldeDex.Common
{
    /// <summary>
    /// Corners
    /// </summary>
    [Flags]
    public enum Corners
    {
        None = 0, TopLeft = 1, TopRight = 2, BottomLeft = 4, BottomRight = 8, All = 15
    }
}

// Written for the build: the corners a rounded panel of DorleNor curves (RoundedPanel tests each corner bit); no
// file of the code base declares it. The pairs are the combinations the controls' designers set.
using System;

namespace DorleNor
{
    [Flags]
    public enum CornerCurveMode
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 4,
        BottomRight = 8,
        TopLeft_TopRight = TopLeft | TopRight,
        BottomRight_BottomLeft = BottomRight | BottomLeft,
        All = TopLeft | TopRight | BottomLeft | BottomRight
    }
}

/*
 * Declares the quality, texture-size, corner and color-mode enums. TexSize stores each size's
 * power-of-two exponent, so 1 << 4 is 16 and 1 << 10 is 1024.
 */
using UnityEngine;

namespace mset
{
    public enum Quality
    {
        ultra,
        high,
        medium,
        low,
        custom
    }

    public enum TexSize
    {
        _16 = 4,
        _32 = 5,
        _64 = 6,
        _128 = 7,
        _256 = 8,
        _512 = 9,
        _1024 = 10
    }

    public enum Corner
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    public enum ColorMode
    {
        RGB8,
        RGBM8,
        RGBE8,
    }

    public enum ColorModeLabel
    {
        LDR,
        HDR,
    }
}

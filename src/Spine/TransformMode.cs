/*
 * Bit-flag modes where OnlyTranslation (7) includes the NoRotationOrReflection and NoScale bits.
 */
using System;

namespace Spine
{
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6
    }
}

/*
 * Defines position, spacing and rotate modes; Fixed appears in two enums with different values, 0
 * and 1.
 */
namespace Spine
{
    public enum PositionMode
    {
        Fixed,
        Percent
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale
    }
}

/*
 * Lists the sprite names for one structure id: top, two mid, two mid-white, bottom and shadow
 * images, plus an int PatternType.
 */
#pragma warning disable 1591

namespace RED.Models
{
    public interface IStructureSpriteInfo
    {
        int StructureId { get; }
        string TopImage { get; }
        string MidImage1 { get; }
        string MidImage2 { get; }
        string MidWhiteImage1 { get; }
        string MidWhiteImage2 { get; }
        string BottomImage { get; }
        string ShadowImage { get; }
        int PatternType { get; }
    }
}

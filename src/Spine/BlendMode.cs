/*
 * Lists four blend modes with lowercase names, normal being 0.
 */
namespace Spine
{
    public enum BlendMode
    {
        normal,
        additive,
        multiply,
        screen
    }
}

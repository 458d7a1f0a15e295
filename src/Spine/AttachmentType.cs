/*
 * Lists five attachment kinds, numbered from Region = 0.
 */
namespace Spine
{
    public enum AttachmentType
    {
        Region,
        Boundingbox,
        Mesh,
        Linkedmesh,
        Path
    }
}

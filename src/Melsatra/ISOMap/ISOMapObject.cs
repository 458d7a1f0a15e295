/*
 * Base for objects on the isometric map: it holds the IISOMap reference given by SetISOMap and a
 * flip state applied by mirroring the Container child's scale. Its own position is set in
 * parent-local space. FlipX, FlipY and ResetFlip go through the virtual SetFliped, so a subclass
 * override also runs for them.
 */
using UnityEngine;

namespace Melsatra.ISOMap
{
    public class ISOMapObject : DisposableMono
    {
        /// <summary>
        /// FlipX negates the Container's x scale, FlipY its y scale, and Flip2 both.
        /// </summary>
        public enum FlipIndex
        {
            None = 0,
            FlipX,//x axis flip
            FlipY,//y axis flip
            Flip2,//x flip and y flip
        }
        /// <summary>
        /// Must be assigned before any flip is applied; only this child is mirrored, not the
        /// object's own transform.
        /// </summary>
        public GameObject Container;
        protected IISOMap _iisoMap;
        protected FlipIndex _fliped = FlipIndex.None;

        public const int ObjectSizeRatio = 1;
        //tag
        public const string TagGround = "Ground";
        public const string TagRoad = "Road";
        public const string TagDecoration = "Decoration";
        public const string TagStructure = "Structure";
        public void SetISOMap(IISOMap iisomap)
        {
            _iisoMap = iisomap;
        }
        public bool HasISOMap()
        {
            return _iisoMap != null;
        }
        public virtual void SetFliped(FlipIndex flip)
        {
            _fliped = flip;
            switch (_fliped)
            {
                case FlipIndex.None:
                    Container.transform.localScale = new Vector3(1, 1, 1);
                    break;
                case FlipIndex.FlipY:
                    Container.transform.localScale = new Vector3(1, -1, 1);
                    break;
                case FlipIndex.Flip2:
                    Container.transform.localScale = new Vector3(-1, -1, 1);
                    break;
                case FlipIndex.FlipX:
                    Container.transform.localScale = new Vector3(-1, 1, 1);
                    break;
                default:
                    break;
            }
        }
        public void FlipX()
        {
            SetFliped(FlipIndex.FlipX);
        }
        public void FlipY()
        {
            SetFliped(FlipIndex.FlipY);
        }
        public void ResetFlip()
        {
            SetFliped(FlipIndex.None);
        }
        public virtual void SetPosition(Vector3 pos)
        {
            this.transform.localPosition = pos;
        }
        public FlipIndex GetFlip()
        {
            return _fliped;
        }
    }
}

/*
 * Adds map and sound manager references to the base tile map object and positions objects that
 * have several sprite renderers. SetPosition places the object, restacks renderer depths and
 * re-centres the sprite container for the current flip state. In edit mode, it instead passes
 * placement to the base with z pinned at ISOMap.HardCodeMaxZ. AnimateRemove is an empty hook that
 * subclasses override.
 */
using UnityEngine;

namespace Melsatra.ISOMap
{
    public class REDISOTileMapObject : ISOTileMapObject
    {
        /// <summary>
        /// Subclasses use this, for example to cache a prop once it has been removed.
        /// </summary>
        protected IMapManager _mapManager;
        protected ISoundManager _soundManager;

        public void SetMapManager(IMapManager mapManager)
        {
            _mapManager = mapManager;
        }

        public void SetSoundManager(ISoundManager soundManager)
        {
            _soundManager = soundManager;
        }

        protected override void UpdateAllSpriteRendererZ()
        {
            if (SpriteRenderers.Length > 1)
            {
                for (int i = 0; i < SpriteRenderers.Length; i++)
                {
                    float zOffset = 0;
                    // Renderer i gets local z of -0.001 × i, keeping x and y; three renderers sit
                    // at 0, -0.001 and -0.002.
                    zOffset -= 0.001f * i;
                    SpriteRenderers[i].transform.localPosition = new Vector3(
                        SpriteRenderers[i].transform.localPosition.x, 
                        SpriteRenderers[i].transform.localPosition.y, 
                        zOffset);
                }
            }
        }

        protected override void UpdateFlipPosition()
        {
            if (_iisoMap != null)
            {
                if (_fliped == FlipIndex.None)
                {
                    // None and FlipX put the container half a tile below the origin.
                    var offset = -_iisoMap.TileHeight * 0.5f;
                    Container.transform.localPosition = new Vector3(0, offset);
                }
                else if (_fliped == FlipIndex.FlipY)
                {
                    // With a tile height of 64 at tile (2,3), this gives 32 × 5 − 32 = 128.
                    var offset = (_iisoMap.TileHeight * 0.5f) * (GetTileY() + GetTileX()) - _iisoMap.TileHeight * 0.5f;
                    Container.transform.localPosition = new Vector3(0, offset);
                }
                else if (_fliped == FlipIndex.Flip2)
                {
                    var offset = (_iisoMap.TileHeight * 0.5f) * (GetTileY() + GetTileX()) - _iisoMap.TileHeight * 0.5f;
                    Container.transform.localPosition = new Vector3(0, offset);
                }
                else if (_fliped == FlipIndex.FlipX)
                {
                    var offset = -_iisoMap.TileHeight * 0.5f;
                    Container.transform.localPosition = new Vector3(0, offset);
                }

            }
        }

        public override void SetPosition(Vector3 pos)
        {
            // Outside edit mode, the given z is kept and renderer depths are restacked.
            if(IsEditModeOn() == false)
            {
                transform.localPosition = pos;

                if (SpriteRenderers.Length > 1)
                {
                    UpdateAllSpriteRendererZ();
                }
            } else
            {
                base.SetPosition(new Vector3(pos.x, pos.y, ISOMap.HardCodeMaxZ));
            }

            // The flip offset is applied again on both paths, since it depends on the tile
            // position.
            UpdateFlipPosition();
        }

        public virtual void AnimateRemove()
        {

        }
    }
}

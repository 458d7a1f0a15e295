/*
 * Map object that covers OrgTileX × OrgTileY tiles and positions its art to match that footprint.
 * GetTileX and GetTileY report the footprint after flipping, which ISOMap uses for occupancy.
 * SetPosition and SetFliped keep the Container offset and per-sprite depth in step with the
 * current flip. Edit mode pins the object at a fixed z, and colour helpers tint every sprite for
 * placement feedback.
 */
using UnityEngine;

namespace Melsatra.ISOMap
{
	public class ISOTileMapObject : ISOMapObject {
		
        public int TileIndexX;
        public int TileIndexY;
        public int OrgTileX;
        public int OrgTileY;
        public int TileId;
        public int TileType;
        public SpriteRenderer[] SpriteRenderers;

        public GameObject ImageContainer;

        protected bool _canPlace = true;
        public enum EditMode
        {
            Normal = 0,
            Edit,
        }

        private EditMode _editMode = EditMode.Normal;
        /// <summary>
        /// Changing the mode takes effect on the next SetPosition or SetFliped; nothing is
        /// repositioned here.
        /// </summary>
        public void SetEditModel(EditMode mode)
        {
            _editMode = mode;
        }
        public void EditModeOn(bool on)
        {
            SetEditModel(on?EditMode.Edit:EditMode.Normal);
        }
        public bool IsEditModeOn()
        {
            return _editMode!=EditMode.Normal;
        }
        /// <summary>
        /// FlipX and FlipY swap the two sides, while None and Flip2 keep them: a 2×3 object reports
        /// 3×2 when flipped on one axis.
        /// </summary>
        public int GetTileX()
        {
            switch (_fliped)
            {
                case FlipIndex.None:
                case FlipIndex.Flip2:
                    return OrgTileX;
                case FlipIndex.FlipX:
                case FlipIndex.FlipY:
                    return OrgTileY;
                default:
                    return 0;
            }
        }
        public int GetTileY()
        {
            switch (_fliped)
            {
                case FlipIndex.None:
                case FlipIndex.Flip2:
                    return OrgTileY;
                case FlipIndex.FlipX:
                case FlipIndex.FlipY:
                    return OrgTileX;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// In edit mode z becomes ISOMap.HardCodeMaxZ; with several sprite renderers the root goes
        /// to z 0 and each renderer gets its own z; otherwise pos is used unchanged.
        /// </summary>
        public override void SetPosition(Vector3 pos)
        {
            if (IsEditModeOn())
            {
                base.SetPosition(new Vector3(pos.x, pos.y, ISOMap.HardCodeMaxZ));
            }
            else if (SpriteRenderers.Length > 1)
            {
                base.SetPosition(new Vector3(pos.x, pos.y, 0));
                UpdateAllSpriteRendererZ();
            }
            else
            {
                base.SetPosition(pos);
            }

            UpdateFlipPosition();
        }

        /// <summary>
        /// Needs the map reference from SetISOMap and does nothing without it. The offset depends
        /// on flip and footprint: with TileWidth 64, TileHeight 32 and an unflipped 2×3 footprint,
        /// the Container moves to (96, −16).
        /// </summary>
        protected virtual void UpdateFlipPosition()
        {
            if (_iisoMap != null)
            {
                if (_fliped == FlipIndex.None)
                {
                    float x = -_iisoMap.TileHeight * 0.5f;
                    float y = _iisoMap.TileWidth * 0.5f * (GetTileY());
                    Container.transform.localPosition = new Vector3 (y, x);
                }
                else if (_fliped == FlipIndex.FlipY)
                {
                    float x = _iisoMap.TileHeight * 0.5f * (GetTileY()+GetTileX()) - _iisoMap.TileHeight * 0.5f;
                    float y = _iisoMap.TileWidth * 0.5f * (GetTileY());
                    Container.transform.localPosition = new Vector3(y, x);
                }
                else if (_fliped == FlipIndex.Flip2)
                {
                    float x = _iisoMap.TileHeight * 0.5f * (GetTileY()+GetTileX()) - _iisoMap.TileHeight * 0.5f;
                    float y = -_iisoMap.TileWidth * 0.5f * (GetTileX());
                    Container.transform.localPosition = new Vector3(y, x);
                }
                else if (_fliped == FlipIndex.FlipX)
                {
                    float x = -_iisoMap.TileHeight * 0.5f;
                    float y = -_iisoMap.TileWidth * 0.5f * (GetTileX());
                    Container.transform.localPosition = new Vector3(y,x);
                }
            }
        }

        /// <summary>
        /// Gives each diagonal slice of a multi-sprite object the map depth of a sample point,
        /// stepped in half-tile units from the root position. It needs the map reference and at
        /// least GetTileX()+GetTileY()−1 renderers. For a 2×3 footprint the four points are offset
        /// by (W, H), (W/2, H/2), (0, 0) and (−W/2, H/2), with W and H the map's tile sizes. Under
        /// FlipX the renderers are filled in reverse order.
        /// </summary>
        protected virtual void UpdateAllSpriteRendererZ()
        {
            if (SpriteRenderers.Length > 1)
            {
                int tileXStart = GetTileX()-1;
                int tileXEnd = 0;

                int tileYStart = GetTileX()-1;
                int tileYEnd = GetTileY()-1;

                for (int i = 0; i < GetTileX()+GetTileY()-1; ++i)
                {
                    int line = tileYEnd + tileYStart - (tileXStart + tileXEnd);
                    Vector3 p = transform.localPosition + new Vector3((tileXStart >= tileYStart) ? _iisoMap.TileWidth * 0.5f : -_iisoMap.TileWidth * 0.5f, _iisoMap.TileHeight * 0.5f) * line;
                    float z = _iisoMap.GetZValueByPostion(p);
                    int index = i;
                    if (_fliped == FlipIndex.FlipX)
                    {
                        index = SpriteRenderers.Length - i - 1;
                    }
                    SpriteRenderers[index].transform.localPosition = new Vector3(SpriteRenderers[index].transform.localPosition.x, SpriteRenderers[index].transform.localPosition.y, z);
                    if (tileXEnd + 1 >= GetTileY())
                    {
                        tileXStart--;
                    }
                    else
                    {
                        tileXEnd++;
                    }
                }
            }
        }

        /// <summary>
        /// Sprite depths are recomputed from the current root position, so the object should
        /// already be positioned; in edit mode the fixed z is left alone.
        /// </summary>
        public override void SetFliped(FlipIndex flip)
        {
            base.SetFliped(flip);
            UpdateFlipPosition();
            if (!IsEditModeOn ()) {
                UpdateAllSpriteRendererZ ();
            }
        }
        /// <summary>
        /// Colours change only when the flag actually changes; it starts true, so a first
        /// SetCanPlace(true) leaves colours as they are.
        /// </summary>
        public void SetCanPlace(bool canPlace)
        {
            if (_canPlace != canPlace)
            {
                if (canPlace)
                {
                    ResetColor();
                }
                else
                {
                    SetCantPlaceColor();
                }
            }
            _canPlace = canPlace;
        }
        public bool CanPlace()
        {
            return _canPlace;
        }
        /// <summary>
        /// Replaces the whole colour, alpha included, so ResetColor and the red placement tint undo
        /// any SetAlpha.
        /// </summary>
        public void SetColor(Color c)
        {
            foreach(SpriteRenderer item in SpriteRenderers)
            {
                item.color = c;
            }
        }
        public void ResetColor()
        {
            SetColor(Color.white);    
        }
        protected void SetCantPlaceColor()
        {
            SetColor(Color.red);
        }
        /// <summary>
        /// Keeps each renderer's RGB and replaces only alpha.
        /// </summary>
        public void SetAlpha(float a=1f)
        {
            foreach (SpriteRenderer item in SpriteRenderers)
            {
                item.color = new Color(item.color.r, item.color.g, item.color.b, a);
            }
        }
	}
}

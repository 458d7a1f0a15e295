/*
 * Builds and runs a square isometric map of TileLine × TileLine diamond tiles. Init clears any
 * previous map and creates background, grid and object containers. It lays out one background
 * sprite per tile from the prefab path the IISOMapService returns for that tile's background code,
 * and records each tile's position, walkability, placeability and occupant id in _tileInfoArr.
 * Position helpers turn points into tile indices and into z values, more negative for higher-index
 * tiles. The placement methods keep tile occupancy in step with the object set, and camera pan and
 * zoom requests take effect only when the owner calls ISOMapUpdate each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Melsatra.ISOMap
{
	public class ISOMap : MonoBehaviour,IISOMap
	{
        public GameObject ISOBackgroundContainer;
        public GameObject ISOGridContainer;
        public GameObject ISOTileContainer;

        public Camera ISOCamera;
        public const float DefaultCameraSize = 130f;
        /// <summary>
        /// Lower limit applied to orthographicSize while zooming in ISOMapUpdate.
        /// </summary>
        public const float MinCameraSize = 60f;
        /// <summary>
        /// Fixed z that ISOTileMapObject.SetPosition uses in edit mode.
        /// </summary>
        public const float HardCodeMaxZ = -800f;
        public float TileWidth
        {
            get { return _tileWidth; }
            set { _tileWidth = value;}
        }
        public float TileHeight
        {
            get { return _tileHeight; }
            set { _tileHeight = value;}
        }
        /// <summary>
        /// The tile width.
        /// </summary>
        private float _tileWidth;
        /// <summary>
        /// The tile height.
        /// </summary>
        private float _tileHeight;
        /// <summary>
        /// The tile number per side.
        /// </summary>
        public int TileLine;
        /// <summary>
        /// The tile map object set.
        /// </summary>
        protected HashSet<ISOTileMapObject> _tileMapObjectSet;
        /// <summary>
        /// map top
        /// </summary>
        protected Vector2 _top;
        /// <summary>
        /// z offsetRate
        /// </summary>
        protected float _zOffsetRatio;
        /// <summary>
        /// zRate
        /// </summary>
        protected float _zRatio;
        /// <summary>
        /// map max point
        /// </summary>
        protected Vector2 _maxXY;
        /// <summary>
        /// map min point
        /// </summary>
        protected Vector2 _minXY;

        protected IISOMapService _iISOMapService;

        /// <summary>
        /// Map tile data
        /// </summary>
        protected TileInfo[,] _tileInfoArr;
        /// <summary>
        /// Created on first access, so DestoryMap and the placement methods can use it before any
        /// object has been added.
        /// </summary>
        protected HashSet<ISOTileMapObject> TileMapObjectSet
        {
            get
            {
                if (_tileMapObjectSet == null)
                {
                    _tileMapObjectSet = new HashSet<ISOTileMapObject>();
                }
                return _tileMapObjectSet;
            }
        }

		/// <summary>
		/// The arrays in info are indexed [tileX, tileY] and must cover TileLine in each dimension.
		/// Tile (tx, ty) ends up at x = (tx − ty)·TileWidth/2, y = _top.y − TileHeight/2 − (tx +
		/// ty)·TileHeight/2. With TileLine 4, TileWidth 64 and TileHeight 32, tile (0,0) sits at
		/// (0,48), tile (1,0) at (32,32) and tile (3,3) at (0,−48).
		/// </summary>
		public virtual void Init(MapInfo info,IISOMapService iISOMapService)
		{
            // Clears the previous map first, so a second Init rebuilds from scratch; DestoryMap
            // nulls the containers and CreateContainers makes new ones.
            DestoryMap();

            _iISOMapService = iISOMapService;

            TileWidth = info.TileWidth;
            TileHeight = info.TileHeight;
            TileLine = info.TileLine;

            _tileInfoArr = new TileInfo[TileLine, TileLine];
            CreateContainers();
            // Must run before the loop, which reads _top, and before InitCamera, which needs
            // _zRatio.
            CalcZRatioAndTop();

            float startX = 0f;
            float startY = _top.y - TileHeight * 0.5f;
            float maxX = 0f;

            for (int tileY = 0; tileY < TileLine; ++tileY)
            {
                float x = startX;
                float y = startY;
                for (int tileX = 0; tileX < TileLine; ++tileX)
                {
                    _tileInfoArr[tileX,tileY] = new TileInfo();
                    _tileInfoArr[tileX, tileY].TileX = tileX;
                    _tileInfoArr[tileX, tileY].TileY = tileY;
                    _tileInfoArr[tileX, tileY].PlacedTileId = 0;

                    string path = _iISOMapService.GetBackgroundPrefabPath(info.BackgroundArr[tileX, tileY]);
                    var tile = CreateTileBgObject(path);
                    tile.transform.localPosition = new Vector3(x, y, 0);
                    // The stored Position is local to ISOBackgroundContainer and is what
                    // GetTileCenter returns.
                    _tileInfoArr[tileX, tileY].Position = tile.transform.localPosition;

                    // Any value above zero counts as true.
                    _tileInfoArr[tileX, tileY].Walkable = info.WalkableArr[tileX, tileY] > 0;
                    _tileInfoArr[tileX, tileY].Placeable = info.PlaceableArr[tileX, tileY] > 0;

                    x += TileWidth * 0.5f;
                    y -= TileHeight * 0.5f;
                    if (maxX < x)
                    {
                        maxX = x;
                    }
                }
                startX -= TileWidth * 0.5f;
                startY -= TileHeight * 0.5f;
            }

            InitCamera();
        }
        /// <summary>
        /// Only containers that are null are created. The small negative z offsets put the grid and
        /// object layers slightly in front of the background along the camera axis.
        /// </summary>
        protected virtual void CreateContainers()
        {
            //create bg container
            if (ISOBackgroundContainer == null)
            {
                ISOBackgroundContainer = CreateContainer(0);
                ISOBackgroundContainer.name = "ISOBackgroundContainer";
            }
            //create grid container
            if (ISOGridContainer == null)
            {
                ISOGridContainer = CreateContainer(-0.1f);
                ISOGridContainer.name = "ISOGridContainer";
            }
            //create object container
            if (ISOTileContainer == null)
            {
                ISOTileContainer = CreateContainer(-0.2f);
                ISOTileContainer.name = "ISOTileContainer";
            }
        }
        /// <summary>
        /// For each of TileHeight and TileLine, multiplies by 0.1 until the value drops below 1,
        /// giving a power of ten. TileHeight 32 goes 32 → 3.2 → 0.32, so _zOffsetRatio is 0.01;
        /// TileLine 4 goes to 0.4, so _zRatio is 0.1; a value already below 1 leaves the ratio at
        /// 1. For positive TileHeight, TileHeight × _zOffsetRatio stays below 1, so the in-tile
        /// offset in GetZValueByPostion never reaches the next tile's order.
        /// </summary>
        protected void CalcZRatioAndTop()
        {
            for (int i = 0; i < 2; ++i )
            {
                float ratioSrouce = (i == 0 ? TileHeight : TileLine);
                float ratio = 1f;
                while(ratioSrouce>=1)
                {
                    ratioSrouce *= 0.1f;
                    ratio*=0.1f;
                }
                if (i == 0)
                {
                    _zOffsetRatio = ratio;
                }
                else
                {
                    _zRatio = ratio;
                }

            }
            // _top is the upper corner of tile (0,0); _minXY and _maxXY bound the map's box and
            // clamp panning in MoveISOCamera.
            _top = new Vector2(0,TileLine*TileHeight*0.5f);
            _maxXY = new Vector2(TileLine * TileWidth * 0.5f, TileLine * TileHeight * 0.5f);
            _minXY = new Vector2(-TileLine * TileWidth * 0.5f, -TileLine * TileHeight * 0.5f);
        }
		/// <summary>
		/// Puts the camera 100 units past the z of tile (TileLine−1, TileLine−1), the most negative
		/// tile z, but only if that is further out than its current z. In that case it also
		/// recentres x and y and sets the far plane to reach 100 units past z 0. With the example
		/// map the tile z is −1.5, so cameraZ is −101.5 and farClipPlane 201.5.
		/// </summary>
		protected void InitCamera()
		{
            //set camer start position and clear plane
            float cameraZ = GetZValueByTile(TileLine-1, TileLine-1) -100f;
            if (cameraZ < ISOCamera.transform.localPosition.z)
            {
                ISOCamera.transform.localPosition = new Vector3(0, 0, cameraZ);
                ISOCamera.farClipPlane = -cameraZ + 100f;
            }
		}

        /// <summary>
        /// Out-of-range indices give Vector3.zero instead of an error.
        /// </summary>
        public Vector3 GetTileCenter(int tileX,int tileY)
        {
            if ((tileX >= 0) && (tileX < TileLine) && (tileY >= 0) && (tileY < TileLine))
            {
                return _tileInfoArr[tileX, tileY].Position;
            }
            return Vector3.zero;
         }
        /// <summary>
        /// Gets the index of the tile.
        /// </summary>
        /// <param name="pos">pos</param>
        /// <param name="tileX">Tile x.</param>
        /// <param name="tileY">Tile y.</param>
        public void GetTileIndex(Vector3 pos, out int tileX, out int tileY)
        {
            // Inverts the layout from Init, measuring y down from _top: tileX = floor(x/TileWidth
            // + y/TileHeight), tileY = floor(y/TileHeight − x/TileWidth). For the centre (32,32)
            // of tile (1,0) in the example, y is 32, so tileX = floor(0.5 + 1) = 1 and tileY =
            // floor(1 − 0.5) = 0. Results are not range-checked and can be negative or ≥ TileLine.
            float y = _top.y - pos.y;
            float x = pos.x;
            tileX = (int)Mathf.Floor((x / TileWidth) + (y / TileHeight));
            tileY = (int)Mathf.Floor((y / TileHeight) - (x / TileWidth));
        }
        /// <summary>
        /// Gets the camera point at tile.
        /// </summary>
        /// <param name="tileX">Tile x.</param>
        /// <param name="tileY">Tile y.</param>
        public void GetCameraPointAtTile(out int tileX, out int tileY)
        {
            GetTileIndex(this.ISOCamera.transform.localPosition, out tileX, out tileY);
        }
        /// <summary>
        /// Gets the Z value by point.
        /// </summary>
        /// <returns>The Z value by postion.</returns>
        /// <param name="pos">Pos.</param>
        public float GetZValueByPostion(Vector3 pos)
        {
            // Each tile's order is tileX + TileLine·tileY, plus a fraction that grows the lower
            // pos lies inside the tile; the sum is scaled by _zRatio and negated. For the centre
            // of tile (1,0) in the example, topY is 48, the offset is (48−32)·0.01 = 0.16, the
            // order 1.16 and z −0.116. Positions outside the map give 0.
            int tileX, tileY;
            GetTileIndex(pos, out tileX, out tileY);

            if ((tileX >= 0) && (tileX < TileLine) && (tileY >= 0) && (tileY < TileLine))
            {
                Vector3 tileCenter = GetTileCenter(tileX, tileY);
                float topY = tileCenter.y + TileHeight * 0.5f;
                float offset = (topY - pos.y) * _zOffsetRatio;
                float tzOrder = (tileX + TileLine * tileY) + offset;
                return -tzOrder * _zRatio;
            }
            return 0f;
        }

        /// <summary>
        /// Gets the Z value by tile.
        /// </summary>
        /// <returns>The Z value by tile.</returns>
        /// <param name="tileX">Tile x.</param>
        /// <param name="tileY">Tile y.</param>
        public float GetZValueByTile(int tileX, int tileY)
        {
            // Same order as GetZValueByPostion without the in-tile offset; tile (3,3) on a 4-wide
            // map has order 15 and z −1.5.
            if ((tileX >= 0) && (tileX < TileLine) && (tileY >= 0) && (tileY < TileLine))
            {
                float tzOrder = tileX + TileLine * tileY;
                return -tzOrder * _zRatio;
            }
            return 0f;
        }

        /// <summary>
        /// Creates the container.
        /// </summary>
        /// <param name="zValue">Z value.</param>
        protected GameObject CreateContainer(float zValue = 0f)
        {
            // Containers hang under this object with unit scale and sit on the ISOMap layer.
            GameObject container = new GameObject();
            container.transform.SetParent(this.transform);
            container.transform.localPosition = new Vector3(0, 0, zValue);
            container.transform.localScale = Vector3.one;
            container.layer = GetISOMapLayer();

            return container;
        }
        public static int GetISOMapLayer()
        {
            // The same layer name is the raycast mask in MouseClickedISOTileMapObject.
            return LayerMask.NameToLayer("ISOMap");
        }
        /// <summary>
        /// Destorys the map.
        /// </summary>
        public virtual void DestoryMap()
        {
            // Objects parented to the destroyed containers go with them, while the object set is
            // only emptied. Destroy takes effect at the end of the frame, so when Init rebuilds
            // right after, old and new containers briefly coexist.
            if (ISOBackgroundContainer != null)
            {
                GameObject.Destroy(ISOBackgroundContainer);
                ISOBackgroundContainer = null;
            }
            if (ISOTileContainer != null)
            {
                GameObject.Destroy(ISOTileContainer);
                ISOTileContainer = null;
            }
            if (ISOGridContainer != null)
            {
                GameObject.Destroy(ISOGridContainer);
                ISOGridContainer = null;
            }
            if (TileMapObjectSet.Count > 0)
            {
                TileMapObjectSet.Clear();
            }
            if (_tileInfoArr != null)
            {
                _tileInfoArr = null;
            }
        }
        /// <summary>
        /// Pan state: _startDrag stays true until ISOMapUpdate has brought both axes to
        /// _targetPostion.
        /// </summary>
        private bool _startDrag;
        private Vector2 _speed;
        private Vector2 _targetPostion;
        private const float CameraArriveTime = 0.2f;

        /// <summary>
        /// Move the camera from a distance
        /// </summary>
        /// <param name="delta">distance to go.</param>
        public void MoveISOCamera(Vector3 delta)
        {
            // Moves the camera opposite to delta, clamps the target to the _minXY.._maxXY box, and
            // picks a speed that covers the distance in CameraArriveTime. With the camera at (0,0)
            // and delta (10,−20), the target is (−10,20) and the speed (−50,100) per second. Each
            // call retargets from the current position, replacing any pan in progress.
            float x = ISOCamera.transform.localPosition.x - delta.x;
            float y = ISOCamera.transform.localPosition.y - delta.y;

            if ((x>_maxXY.x)||(y>_maxXY.y)||(x<_minXY.x)||(y<_minXY.y))
            {
                x = x>_maxXY.x?_maxXY.x:(x<_minXY.x? _minXY.x:x);
                y = y > _maxXY.y ? _maxXY.y : (y < _minXY.y ? _minXY.y : y);
            }

            _targetPostion = new Vector2(x, y);
            Vector2 s = _targetPostion - new Vector2(ISOCamera.transform.localPosition.x, ISOCamera.transform.localPosition.y);
            _speed = s/CameraArriveTime;
            _startDrag = true;
        }

        protected const float ZoomInSpeed = 50f;
        protected bool _startZoom = false;
        protected float _zoomSpeed = 0f;

        /// <summary>
        /// Places the tile object.
        /// </summary>
        /// <returns><c>true</c>, if tile object was placed, <c>false</c> otherwise.</returns>
        /// <param name="tmo">Tmo.</param>
        /// <param name="tileX">Tile x.</param>
        /// <param name="tileY">Tile y.</param>
        /// <param name="z">z value</param>
        public bool AssignTileObject(ISOTileMapObject tmo, int tileX, int tileY, float z = 1f,bool ignorPlaceable=false)
        {
            // The anchor (tileX, tileY) is the footprint's highest-index corner. The object covers
            // tileX−GetTileX()+1..tileX and tileY−GetTileY()+1..tileY, so a 2×3 footprint anchored
            // at (5,4) marks x 4–5 and y 2–4 with its TileId.
            if (!CanPlaceTileObjectInMap(tmo, tileX, tileY,ignorPlaceable))
            {
                UnityEngine.Debug.LogError("failed to place object");
                return false;
            }
            if (!TileMapObjectSet.Contains(tmo))
            {
                TileMapObjectSet.Add(tmo);
            }

            for (int i = 0; i < tmo.GetTileY(); ++i)
            {
                for (int j = 0; j < tmo.GetTileX(); ++j)
                {
                    int tx = tileX - j;
                    int ty = tileY - i;
                    _tileInfoArr[tx,ty].PlacedTileId = tmo.TileId;
                }
            }
            tmo.TileIndexX = tileX;
            tmo.TileIndexY = tileY;
            tmo.transform.SetParent(this.ISOTileContainer.transform);
            Vector3 tilePos = GetTileCenter(tileX, tileY);

            // Any positive z, including the default 1, means depth is computed from the tile
            // centre; zero or negative is used as given.
            if (z > 0f)
            {
                z = GetZValueByPostion(tilePos);
            }
            tmo.SetPosition(new Vector3(tilePos.x, tilePos.y, z));
            return true;
        }
        /// <summary>
        /// Fails for a null object, a footprint that would run below index 0, an anchor at or past
        /// TileLine, or any covered tile with a non-zero PlacedTileId. Unless ignorPlaceable is
        /// set, a covered tile not marked placeable also fails. A placed object marks its own
        /// tiles, so moving it onto an overlapping spot needs PickupTileObject first.
        /// </summary>
        public bool CanPlaceTileObjectInMap(ISOTileMapObject tmo, int tileX, int tileY, bool ignorPlaceable = false)
        {
            if (tmo == null)
            {
                return false;
            }
            if ((tmo.GetTileX() > tileX + 1) || (tmo.GetTileY() > tileY + 1) || (tileX >= TileLine) || (tileY >= TileLine))
            {
                return false;
            }
            for (int i = 0; i < tmo.GetTileY(); ++i)
            {
                for (int j = 0; j < tmo.GetTileX(); ++j)
                {
                    int tx = tileX - j;
                    int ty = tileY - i;
                    if (_tileInfoArr[tx,ty].PlacedTileId != 0)
                    {
                        return false;
                    }
                    if (!_tileInfoArr[tx,ty].Placeable && !ignorPlaceable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Frees the tiles occupied by the object.
        /// </summary>
        /// <param name="tmo">target tmo.</param>
        public void PickupTileObject(ISOTileMapObject tmo)
        {
            // Does nothing for objects not in the set, and leaves the object in the set. The freed
            // tiles come from TileIndexX/Y and the current footprint, so a flip between placing
            // and picking up changes which tiles are freed.
            if (TileMapObjectSet.Contains(tmo))
            {
                for (int i = 0; i < tmo.GetTileY(); ++i)
                {
                    for (int j = 0; j < tmo.GetTileX(); ++j)
                    {
                        int tx = tmo.TileIndexX - j;
                        int ty = tmo.TileIndexY - i;
                        if ((tx >= 0) && (ty >= 0))
                        {
                            _tileInfoArr[tx,ty].PlacedTileId = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes the tile object.
        /// </summary>
        public void RemoveTileObject(ISOTileMapObject tmo)
        {
            // Frees its tiles, drops it from the set and detaches it from ISOTileContainer; the
            // GameObject is not destroyed.
            if ((tmo == null) || (!IsTileObject(tmo)))
            {
                return;
            }
            PickupTileObject(tmo);
            if (TileMapObjectSet.Contains(tmo))
            {
                TileMapObjectSet.Remove(tmo);
            }
            tmo.transform.SetParent(null);
        }
        /// <summary>
        /// Whether the tile map object is placed on the map
        /// </summary>
        /// <returns><c>true</c>, if tile object was ised, <c>false</c> otherwise.</returns>
        /// <param name="tmo">Tmo.</param>
        public bool IsTileObject(ISOTileMapObject tmo)
        {
            return TileMapObjectSet.Contains(tmo);
        }

        /// <summary>
        /// Zooms in.
        /// </summary>
        public void ZoomIn()
        {
            // Zoom keeps running in ISOMapUpdate until StopZoom; zooming in shrinks
            // orthographicSize by ZoomInSpeed per second.
            _startZoom = true;
            _zoomSpeed = -ZoomInSpeed;
        }
        /// <summary>
        /// Zooms out.
        /// </summary>
        public void ZoomOut()
        {
            _startZoom = true;
            _zoomSpeed = ZoomInSpeed;
        }
        /// <summary>
        /// Stops the zoom.
        /// </summary>
        public void StopZoom()
        {
            _startZoom = false;
        }
        /// <summary>
        /// Updates the Map
        /// </summary>
        public virtual void ISOMapUpdate(float deltaTime)
        {
            // Called by the owner with the frame's delta time. Zoom changes orthographicSize by
            // _zoomSpeed·deltaTime, with only MinCameraSize enforced here. Panning moves each axis
            // by _speed·deltaTime and snaps it to the target once it reaches or passes it.
            if (_startZoom)
            {
                float ortSize = this.ISOCamera.orthographicSize + _zoomSpeed * deltaTime;
                if (ortSize < MinCameraSize)
                {
                    ortSize = MinCameraSize;
                }
                this.ISOCamera.orthographicSize = ortSize;
            }
            if (_startDrag)
            {
                float x = ISOCamera.transform.localPosition.x + _speed.x * deltaTime;
                float y = ISOCamera.transform.localPosition.y + _speed.y * deltaTime;
                int count = 0;

                if ((_speed.x>0 && x>=_targetPostion.x)||(_speed.x<0 && x<=_targetPostion.x))
                {
                    x = _targetPostion.x;
                    count++;
                }

                if ((_speed.y>0 && y>=_targetPostion.y)||(_speed.y<0 && y<=_targetPostion.y))
                {
                    y = _targetPostion.y;
                    count++;
                }
                // The pan ends on the first frame in which both axes reach or pass the target.
                _startDrag = count < 2;

                ISOCamera.transform.localPosition = new Vector3(x, y, ISOCamera.transform.localPosition.z);
            }
        }
        /// <summary>
        /// Creates the tile map object.
        /// </summary>
        /// <param name="prefabPath">Prefab path.</param>
        public ISOTileMapObject CreateTileMapObject(string prefabPath)
        {
            // The Resources prefab must carry an ISOTileMapObject component, which receives this
            // map. It is neither placed nor added to the object set until AssignTileObject.
            GameObject o = GameObject.Instantiate(Resources.Load(prefabPath)) as GameObject;
            o.transform.SetParent(this.ISOTileContainer.transform);
            ISOTileMapObject tmo = o.GetComponent<ISOTileMapObject>();
            tmo.SetISOMap(this);
            return tmo;
        }
        /// <summary>
        /// Creates the tile background object.
        /// </summary>
        /// <returns>The tile background object.</returns>
        /// <param name="prefabPath">Prefab path.</param>
        public GameObject CreateTileBgObject(string prefabPath)
        {
            // Init calls this for each tile's background and sets the position itself.
            GameObject o = GameObject.Instantiate(Resources.Load(prefabPath)) as GameObject;
            o.transform.SetParent(this.ISOBackgroundContainer.transform);
            return o;
        }
        /// <summary>
        /// Sets all tile object alpha by tag.
        /// </summary>
        /// <param name="tag">Tag.</param>
        public void SetAllTileObjectAlphaByTag(string tag,float a = 1f)
        {
            // Only objects in the set, that is ones placed with AssignTileObject, are affected;
            // matching uses the Unity tag.
            foreach (ISOTileMapObject item in TileMapObjectSet)
            {
                if (item.tag == tag)
                {
                    item.SetAlpha(a);
                }
            }
        }
        /// <summary>
        /// Mouses the clicked isometric tile map object.
        /// </summary>
        /// <returns>The clicked isometric tile map object.</returns>
        /// <param name="mousePos">Mouse position.</param>
        public ISOTileMapObject MouseClickedISOTileMapObject(Vector3 mousePos)
        {
            //draw a ray
            var ray = ISOCamera.ScreenPointToRay(mousePos);
            //rayhit
            RaycastHit2D r = Physics2D.Raycast(ray.origin, ray.direction, float.PositiveInfinity, 1 << LayerMask.NameToLayer("ISOMap"));
            //hit collider
            if (r.collider != null)
            {
                // A hit counts only when the collider's GameObject carries a
                // ColliderToTileMapObject; otherwise, or with no hit on the ISOMap layer, the
                // result is null.
                var colliderGo = r.collider.gameObject;
                ColliderToTileMapObject colliderToTileMapObject = colliderGo.GetComponent<ColliderToTileMapObject>();
                if (colliderToTileMapObject != null)
                {
                    return colliderToTileMapObject.ISOTileMapObject;
                }
            }
            return null;
        }
        /// <summary>
        /// Mouses to map position.
        /// </summary>
        /// <returns>The to map position.</returns>
        /// <param name="mousePos">Mouse position.</param>
        public Vector3 MouseToMapPosition(Vector3 mousePos)
        {
            // The z of mousePos goes to ScreenToWorldPoint unchanged, and the result is in world
            // space.
            return ISOCamera.ScreenToWorldPoint(mousePos);
        }
	}
	/// <summary>
	/// Input to ISOMap.Init. The three tables are indexed [tileX, tileY], and values above zero in
	/// WalkableArr and PlaceableArr mean true. BackgroundArr values are handed to IISOMapService to
	/// get a prefab path.
	/// </summary>
	public class MapInfo
	{
        //The tile width.
        public float TileWidth;
        //The tile height.
        public float TileHeight;
        //The tile number per side.
        public int TileLine;
        //background table
        public int[,] BackgroundArr;
        //walkable table
        public int[,] WalkableArr;
        //placeable table
        public int[,] PlaceableArr;
        /// <summary>
        /// The tile info list.
        /// </summary>
        private List<TileData> _tileInfoList;
        /// <summary>
        /// Gets the tile info list.
        /// </summary>
        public List<TileData> TileInfoList 
        {
            // Created on first read, so it is never null.
            get
            {
                if (_tileInfoList == null)
                {
                    _tileInfoList = new List<TileData>();
                }
                return _tileInfoList;
            }
        }
        public class TileData
        {
            public int TileId;
            public string TileType;
            public int TileX;
            public int TileY;
            public int Flip;
        }
	}
}

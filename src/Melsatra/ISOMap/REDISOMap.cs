namespace Melsatra.ISOMap
{
    /// <summary>
    /// The town map: an ISOMap that serves its own prefab paths, so the managers init it with the
    /// map info alone.
    /// </summary>
    public class REDISOMap : ISOMap, IISOMapService
    {
        private const string _StructurePrefabPath = "Prefabs/Tile/StructurePrefab";
        private const string _BackgroundPrefabPath = "Prefabs/Tile/BackgroundPrefab";

        public void Init(MapInfo info)
        {
            Init(info, this);
        }

        public string StructurePrefabPath
        {
            get { return _StructurePrefabPath; }
        }

        public string GetStructurePrefabPath(int tileId)
        {
            return _StructurePrefabPath;
        }

        /// <summary>
        /// Every tile shares one ground prefab, so the background id is not used.
        /// </summary>
        public string GetBackgroundPrefabPath(int tileId)
        {
            return _BackgroundPrefabPath;
        }

        public bool IsRoadType(string tileType)
        {
            return tileType == ISOMapObject.TagRoad;
        }
    }
}

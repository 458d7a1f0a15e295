using UnityEngine;

namespace Melsatra.ISOMap
{
    /// <summary>
    /// One map tile: its index, centre, the id of the object placed on it (0 when empty) and its
    /// flags.
    /// </summary>
    public class TileInfo
    {
        public int TileX;
        public int TileY;
        public int PlacedTileId;
        public Vector3 Position;
        public bool Walkable;
        public bool Placeable;
    }
}

namespace Melsatra.ISOMap
{
    /// <summary>
    /// Values of ISOTileMapObject.TileType (the same numbers as RED.Models.MapObjectType).
    /// </summary>
    public static class TileMapObjectType
    {
        public const int Structure = 1;
        public const int Prop = 2;
    }
}

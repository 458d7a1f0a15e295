/*
 * Declares a map that yields a float z value from either a Vector3 or an integer tile pair, with
 * settable tile width and height. It also declares a service that maps int tile ids to prefab path
 * strings.
 */
namespace Melsatra.ISOMap
{
    using UnityEngine;

    internal enum BuildingAnimationType
    {
        None,
        Build,
        ChangeLevel,
        Remove
    }

    public interface IISOMap
    {
        float GetZValueByPostion(Vector3 pos);
        float GetZValueByTile(int tileX, int tileY);

        float TileWidth { get; set; }
        float TileHeight { get; set; }
    }

    public interface IISOMapService
    {
        string StructurePrefabPath { get; }
        string GetStructurePrefabPath(int tileId);
        string GetBackgroundPrefabPath(int tileId);
        bool IsRoadType(string tileType);
    }
}

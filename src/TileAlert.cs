/*
 * Holds an alert text mesh; SetObject passes a tile map object to the attached collider component.
 */
using Melsatra.ISOMap;
using UnityEngine;

public class TileAlert : MonoBehaviour
{
    public TextMesh TextAlert;
    public ColliderToTileMapObject ColliderToTileMapObject;

    public void SetObject(ISOTileMapObject tileMapObject)
    {
        ColliderToTileMapObject.ISOTileMapObject = tileMapObject;
    }
}

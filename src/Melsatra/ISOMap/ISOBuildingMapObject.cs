/*
 * Tile map object that also exposes the world position of its SpotEntry child.
 */
using UnityEngine;

namespace Melsatra.ISOMap
{
	public class ISOBuildingMapObject : ISOTileMapObject {
		public GameObject SpotEntry;
		public Vector3 GetEntrySpotWorldPosition(){
			return SpotEntry.transform.position;
		}
	}
}

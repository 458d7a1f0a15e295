/*
 * Points a hit collider back to its map object for ISOMap click lookup.
 */
using UnityEngine;

namespace Melsatra.ISOMap{
	public class ColliderToTileMapObject : MonoBehaviour {
		public ISOTileMapObject ISOTileMapObject;
	}
}

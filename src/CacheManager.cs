/*
 * Keeps per-key queues of deactivated GameObjects, parked under this component's object, so they
 * can be reused instead of recreated. CacheGameObject parks an object. GetGameObject hands back
 * the oldest parked one, unparented and active. The two Clear methods unparent and destroy parked
 * objects. The dictionary is created lazily on first access.
 */
using System.Collections.Generic;
using UnityEngine;

public class CacheManager : MonoBehaviour, ICacheManager
{
    private Dictionary<string, Queue<GameObject>> _cacheDictionary;

    private Dictionary<string, Queue<GameObject>> CacheDictionary
    {
        get
        {
            if (_cacheDictionary == null)
            {
                _cacheDictionary = new Dictionary<string, Queue<GameObject>>();
            }
            return _cacheDictionary;
        }
    }

    public GameObject GetGameObject(string key)
    {
        // Returns null when the key is unknown or its queue is empty, so the caller must create a
        // fresh object in that case.
        if (CacheDictionary.ContainsKey(key) && CacheDictionary[key].Count > 0)
        {
            GameObject ret = CacheDictionary[key].Dequeue();
			ret.transform.SetParent(null, false);
            ret.gameObject.SetActive(true);
            return ret;
        }
        return null;
    }

    public void CacheGameObject(string key, GameObject obj)
    {
        if (!CacheDictionary.ContainsKey(key))
        {
            CacheDictionary[key] = new Queue<GameObject>();
        }

        // Passing false keeps the object's local transform values instead of preserving its world
        // position while reparenting.
        obj.transform.SetParent(gameObject.transform, false);
        obj.SetActive(false);
        CacheDictionary[key].Enqueue(obj);
	}

    public void ClearObjectByKey(string key)
    {
        if (CacheDictionary.ContainsKey(key))
        {
            while (CacheDictionary[key].Count > 0)
            {
                GameObject obj = CacheDictionary[key].Dequeue();
				obj.transform.SetParent(null, false);
                Destroy(obj);
            }
            CacheDictionary.Remove(key);
        }
    }

    public void ClearAll()
    {
        foreach (KeyValuePair<string, Queue<GameObject>> item in CacheDictionary)
        {
            Queue<GameObject> cacheQueue = item.Value;
            while (cacheQueue.Count > 0)
            {
                GameObject obj = cacheQueue.Dequeue();
				obj.transform.SetParent(null, false);
                Destroy(obj);
            }
        }
        CacheDictionary.Clear();
	}
}

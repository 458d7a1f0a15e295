/*
 * Keeps named queues of reusable game objects under one inactive container, preloading each
 * configured prefab in Awake. GetObject hands out the oldest cached object of a name, or a new
 * instance of that name's prefab when the queue is empty, and returns null for names it has
 * neither. CacheObject puts objects back and creates an unconfigured pool with a limit of 10 for
 * new names; objects beyond a pool's limit are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public GameObject CacheContainer;
    public CacheDataInfo[] CacheDataInfoArr;
    private Dictionary<string, CacheData> _cacheDictionary;
    
    /// <summary>
    /// Created on first use, so the pools work even before Awake has run.
    /// </summary>
    private Dictionary<string, CacheData> CacheDictionary
    {
        get
        {
            if (_cacheDictionary == null)
            {
                _cacheDictionary = new Dictionary<string, CacheData>();
            }

            return _cacheDictionary;
        }
    }

    private void Awake()
    {
        if (CacheContainer == null)
        {
            CacheContainer = new GameObject();
            CacheContainer.name = "CacheContainer";
            CacheContainer.transform.SetParent(this.transform);
            // The container is inactive, so every object parked under it is inactive in the
            // hierarchy until GetObject detaches it.
            CacheContainer.SetActive(false);
            CacheContainer.transform.localPosition = Vector3.zero;
            CacheContainer.transform.localRotation = Quaternion.identity;
            CacheContainer.transform.localScale = Vector3.one;
        }
        
        foreach (var cdi in CacheDataInfoArr)
        {
            if (cdi.Prefab != null)
            {
                var cacheData = new CacheData();
                cacheData.CacheDataInfo = cdi;
                CacheDictionary[cdi.Name] = cacheData;
                // The limit is raised to the preload count so preloaded objects are never
                // destroyed on the way into the pool.
                if (cdi.MaxCache < cdi.PreloadCount)
                {
                    cdi.MaxCache = cdi.PreloadCount;
                }

                for (int i = 0; i < cdi.PreloadCount; i++)
                {
                    var obj = BornObjectByPrefab(cdi.Prefab);
                    CacheObject(cdi.Name, obj);
                }
            }
        }
    }

    private GameObject BornObjectByPrefab(GameObject prefab)
    {
        var obj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        obj.transform.localScale = Vector3.one;
        return obj;
    }

    public GameObject GetObject(string name)
    {
        if (CacheDictionary.ContainsKey(name))
        {
            var cacheData = CacheDictionary[name];
            if (cacheData.Container.Count > 0)
            {
                var obj = cacheData.Container.Dequeue();
                // Detaching to the scene root with false keeps the object's local position,
                // rotation and scale instead of its world pose.
                obj.transform.SetParent(null, false);
                return obj;
            }

            if (cacheData.CacheDataInfo != null && cacheData.CacheDataInfo.Prefab != null)
            {
                var obj = BornObjectByPrefab(cacheData.CacheDataInfo.Prefab);
                return obj;
            }
        }

        return null;
    }

    public void CacheObject(string name,  GameObject obj)
    {
        if (CacheDictionary.ContainsKey(name) == false)
        {
            var cacheData = new CacheData();
            // A pool made here has no prefab, so once empty GetObject returns null for this name.
            cacheData.CacheDataInfo = new CacheDataInfo {Name = name, PreloadCount = 0, MaxCache = 10};
            CacheDictionary[name] = cacheData;
        }

        if (CacheDictionary[name].IsMeetMaxCount())
        {
            Destroy(obj);
        }
        else
        {
            CacheDictionary[name].Container.Enqueue(obj);
            obj.transform.SetParent(CacheContainer.transform, false);
        }
    }

    /// <summary>
    /// Serializable so pools can be configured in the inspector; Name is the lookup key for
    /// GetObject and CacheObject.
    /// </summary>
    [System.Serializable]
    public class CacheDataInfo
    {
        public string Name;
        public GameObject Prefab;
        public int PreloadCount;
        public int MaxCache;
    }

    private class CacheData
    {
        public CacheDataInfo CacheDataInfo;
        private Queue<GameObject> _container;

        public Queue<GameObject> Container
        {
            get
            {
                if (_container == null)
                {
                    _container = new Queue<GameObject>();
                }
                return _container;
            }
        }

        public bool IsMeetMaxCount()
        {
            // A pool is full once it holds MaxCache objects. A pool without info always counts as
            // full.
            return CacheDataInfo == null || CacheDataInfo.MaxCache <= Container.Count;
        }
    }
}

using UnityEngine;

/// <summary>
/// Keeps unused UI objects by key for reuse.
/// </summary>
public interface ICacheManager
{
    GameObject GetGameObject(string key);
    void CacheGameObject(string key, GameObject obj);
}

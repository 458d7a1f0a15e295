using RED.Service;
using UnityEngine;

namespace Melsatra.ISOMap
{
    /// <summary>
    /// What map objects use of their manager: the object pools and the services for their effects.
    /// </summary>
    public interface IMapManager
    {
        IEffectManager EffectManager { get; }
        ITranslationService TranslationService { get; }
        Vector3 MapRootPosition { get; }

        SpriteRenderer GetBlockObject();
        DustEffect GetDustEffectObject();

        void CacheStructure(GameObject obj);
        void CacheProp(GameObject obj);
        void CacheBlock(GameObject obj);
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sprite atlas is a data-object for control sprites 
/// Replace the Texture2D animator, avoid the black border problem
/// </summary>
public class SpriteAtlas : MonoBehaviour
{
    /// <summary>
    /// The path of atlas.
    /// </summary>
    public string FilePath;

    /// <summary>
    /// Sprite dictionary, filled from the sprites at FilePath by sprite name
    /// </summary>
    private Dictionary<string, UnityEngine.Sprite> _spriteDictionary;

    /// <summary>
    /// Gets the sprites.
    /// </summary>
    /// <value>The sprites.</value>
    public Dictionary<string, UnityEngine.Sprite> SpriteDictionary
    {
        get
        {
            if (_spriteDictionary == null)
            {
                _spriteDictionary = new Dictionary<string, UnityEngine.Sprite>();
            }
            return _spriteDictionary;
        }
    }

    /// <summary>
    /// Lookups made before this Awake runs find an empty dictionary.
    /// </summary>
    public void Awake()
    {
        //Fill dictionary
        if (!string.IsNullOrEmpty(FilePath))
        {
            // LoadAll reads every Sprite under this path inside a Resources folder. Each
            // sub-sprite of a sliced texture arrives separately.
            UnityEngine.Sprite[] sprites = UnityEngine.Resources.LoadAll<UnityEngine.Sprite>(FilePath);
            foreach (UnityEngine.Sprite sprite in sprites)
            {
                // Uses the indexer, not Add, so a repeated sprite name keeps the later sprite
                // instead of throwing.
                SpriteDictionary[sprite.name] = sprite;
            }
        }
    }

    /// <summary>
    /// Returns null for unknown names or when FilePath was empty. A null name throws from
    /// ContainsKey.
    /// </summary>
    public UnityEngine.Sprite GetSprite(string spriteName)
    {
        if (SpriteDictionary.ContainsKey(spriteName))
        {
            return SpriteDictionary[spriteName];
        }
        return null;
    }
}

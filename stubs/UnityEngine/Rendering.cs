// Stand-in for the Unity engine's assets, rendering, audio, camera and 2D physics components: state only, nothing is drawn or heard.
namespace UnityEngine
{
    public class Texture2D : Object { }

    /// <summary>A blank 100x100 sprite with its pivot in the centre.</summary>
    public class Sprite : Object
    {
        public Rect rect => new Rect(100, 100);
        public Rect textureRect => rect;
        public Vector2 pivot => new Vector2(50, 50);
    }

    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    /// <summary>A playing flag, no sound.</summary>
    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool _playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => _playing;
        public void Play() => _playing = clip != null;
        public void Stop() => _playing = false;
        public void Pause() => _playing = false;
        public void UnPause() => _playing = clip != null;
        /// <summary>The clip PlayOneShot played last: the stand-in makes no sound, so a run can see what would have sounded.</summary>
        public AudioClip lastOneShot { get; private set; }
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>An orthographic camera looking along +z; the screen centre maps to the camera position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float farClipPlane { get; set; } = 1000f;
        public float nearClipPlane { get; set; } = 0.3f;

        float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), new Vector3(0, 0, 1));
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour { }

    public class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
    }

    /// <summary>Nothing is hit headless.</summary>
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
    }

    public struct LayerMask
    {
        static readonly string[] _layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "ISOMap" };
        public static int NameToLayer(string layerName) => layerName == "" ? -1 : System.Array.IndexOf(_layers, layerName);
    }
}

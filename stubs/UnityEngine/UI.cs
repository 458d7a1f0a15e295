// Stand-in for Unity's UI package (UnityEngine.UI): component state only, nothing is drawn or laid out.
using System;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;
        bool _raycastTarget = true;

        public virtual Color color { get => _color; set => _color = value; }
        public virtual bool raycastTarget { get => _raycastTarget; set => _raycastTarget = value; }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        /// <summary>The sprite's size (0 without a sprite).</summary>
        public float preferredHeight => sprite != null ? sprite.rect.height : 0f;
        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
        public int fontSize { get; set; } = 14;

        /// <summary>An estimate: the longest line at 0.55 em per character.</summary>
        public float preferredWidth
        {
            get
            {
                float max = 0;
                foreach (var line in _text.Split('\n')) max = Math.Max(max, line.Length * fontSize * 0.55f);
                return max;
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow { }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public virtual void Select() { }
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
        public void ActivateInputField() { }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class HorizontalLayoutGroup : LayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty here. In Unity it rebuilds the layout under the root at once, moving and resizing
        /// children of layout groups; here they keep what the code last set.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

// A stand-in for the Unity engine, not the real one: the uGUI components keep what the game sets (texts,
// fills, sprites, colours, listeners) so the host can show and press them; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>Keeps the alpha a Graphic was faded to.</summary>
    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;
        public float GetAlpha() => m_Alpha;
        public void SetAlpha(float alpha) => m_Alpha = alpha;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        internal Color m_Color = Color.white;
        internal Material m_Material;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material ??= new Material { name = "Default UI Material" }; }
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        /// <summary>No animation runs: the target alpha is kept at once (canvasRenderer.GetAlpha()).</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        internal Sprite m_Sprite;
        internal float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        /// <summary>The sprite's width in canvas units (100 pixels per unit is one unit per pixel); 0 without a sprite.</summary>
        public float preferredWidth => m_Sprite != null ? m_Sprite.rect.width * 100f / m_Sprite.pixelsPerUnit : 0f;
        public float preferredHeight => m_Sprite != null ? m_Sprite.rect.height * 100f / m_Sprite.pixelsPerUnit : 0f;
        public override void SetNativeSize()
        {
            if (m_Sprite != null) rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }
    }

    public class Text : MaskableGraphic
    {
        internal string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        /// <summary>An estimate: the longest line's characters at half the font size each.</summary>
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_Text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color32(255, 255, 255, 255), highlightedColor = new Color32(245, 245, 245, 255),
            pressedColor = new Color32(200, 200, 200, 255), selectedColor = new Color32(245, 245, 245, 255),
            disabledColor = new Color32(200, 200, 200, 128), colorMultiplier = 1f, fadeDuration = 0.1f
        };
    }

    public class Selectable : UIBehaviour
    {
        internal bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic { get => GetComponent<Graphic>(); }
        /// <summary>The target graphic as an Image: by default the Image on the same object.</summary>
        public Image image { get => targetGraphic as Image; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        RectTransform View => transform as RectTransform;

        // 0 shows the content's left (bottom) edge, 1 its right (top) edge: the content moves by the part that
        // does not fit in the view.
        float Hidden(int axis) => content == null || View == null ? 0f : content.rect.size[axis] - View.rect.size[axis];
        void SetNormalized(int axis, float value)
        {
            if (content == null) return;
            Vector2 p = content.anchoredPosition;
            p[axis] = -Mathf.Clamp01(value) * Mathf.Max(0f, Hidden(axis));
            content.anchoredPosition = p;
        }
        public float horizontalNormalizedPosition { set => SetNormalized(0, value); }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        internal List<OptionData> m_Options = new List<OptionData>();
        internal int m_Value;
        public List<OptionData> options { get => m_Options; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value
        {
            get => m_Value;
            set
            {
                if (m_Value == value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
    }
}

// Stand-in for UnityEngine.UI's graphics: Graphic, Image, Text, Outline, LayoutElement (plain: they hold their
// values; nothing is drawn; Text measures its preferred size with a plain fixed-width font).
using System;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        // Shared by every graphic without a material of its own, as Unity's default UI material is.
        private static Material defaultGraphicMaterial;

        private Color m_Color = Color.white;
        private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (defaultGraphicMaterial == null)
                {
                    defaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                }
                return defaultGraphicMaterial;
            }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public class Image : Graphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        // Clamped to 0..1, as Unity does.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Sizes the rect to the sprite's pixel size.
        /// </summary>
        public override void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class Text : Graphic
    {
        // Plain font metrics: Unity's default size 14, every character half as wide as the size.
        private const float FontSize = 14f;
        private const float CharWidth = FontSize * 0.5f;
        private const float LineHeight = FontSize * 1.15f;

        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        // Width of the longest line, rich-text tags left out.
        public float preferredWidth
        {
            get
            {
                float width = 0f;
                foreach (string line in Lines())
                {
                    width = Math.Max(width, line.Length * CharWidth);
                }
                return width;
            }
        }

        // Height of all lines, each wrapped at the rect's width (when it has one).
        public float preferredHeight
        {
            get
            {
                float rectWidth = rectTransform != null ? rectTransform.rect.width : 0f;
                int count = 0;
                foreach (string line in Lines())
                {
                    count += rectWidth > 0f ? Math.Max(1, (int)Math.Ceiling(line.Length * CharWidth / rectWidth)) : 1;
                }
                return count * LineHeight;
            }
        }

        private string[] Lines()
        {
            return Regex.Replace(m_Text, "<[^>]*>", "").Split('\n');
        }
    }

    public class Outline : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    // Only referenced as a field by src; holds nothing.
    public class LayoutElement : UIBehaviour
    {
    }
}

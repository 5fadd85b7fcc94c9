// Stand-in for Unity's UI Text and its text generator (UnityEngine.UI.Text, TextGenerator, TextGenerationSettings,
// UICharInfo): not Unity's code, written from the game's calls. No font is loaded: characters are laid out with
// a fixed-width model (a CJK or full-width character is fontSize wide, any other half that; a line is fontSize high).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        public float charWidth;
    }

    public sealed class TextGenerator
    {
        readonly List<UICharInfo> m_Characters = new List<UICharInfo>();
        Rect m_Extents;

        // the characters laid out by the last Populate (GetPreferredWidth/Height populate, as in Unity)
        public IList<UICharInfo> characters => m_Characters.ToArray();

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            Populate(str, settings);
            return m_Extents.width;
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return m_Extents.height;
        }

        // Lays the text out from the top left: '\n' breaks a line; with Wrap and a width, a character that
        // would cross the width starts a new line. cursorPos is the character's top-left corner.
        internal void Populate(string str, TextGenerationSettings settings)
        {
            str ??= "";
            m_Characters.Clear();
            float size = settings.fontSize, x = 0f, widest = 0f;
            float wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0f ? settings.generationExtents.x : float.MaxValue;
            int line = 0;
            foreach (char ch in str)
            {
                float w = ch == '\n' ? 0f : IsWide(ch) ? size : size / 2f;
                if (x > 0f && x + w > wrap) { widest = Math.Max(widest, x); x = 0f; line++; }
                m_Characters.Add(new UICharInfo { cursorPos = new Vector2(x, -line * size), charWidth = w });
                x += w;
                if (ch == '\n') { widest = Math.Max(widest, x); x = 0f; line++; }
            }
            widest = Math.Max(widest, x);
            m_Extents = new Rect(0f, 0f, widest, str.Length == 0 ? 0f : (line + 1) * size);
        }

        static bool IsWide(char c) =>
            c >= 0x1100 && (c <= 0x115F || c >= 0x2E80 && c <= 0xA4CF || c >= 0xAC00 && c <= 0xD7A3 || c >= 0xF900 && c <= 0xFAFF
                            || c >= 0xFE30 && c <= 0xFE4F || c >= 0xFF00 && c <= 0xFF60 || c >= 0xFFE0 && c <= 0xFFE6);
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        TextGenerator m_TextCache;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;

        // Unity fills it when the text is drawn; nothing draws here, so it is filled for the current text and rect when asked for.
        public TextGenerator cachedTextGenerator
        {
            get
            {
                m_TextCache ??= new TextGenerator();
                m_TextCache.Populate(m_Text, GetGenerationSettings(transform is RectTransform rt ? rt.rect.size : Vector2.zero));
                return m_TextCache;
            }
        }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
            new TextGenerationSettings { fontSize = fontSize, horizontalOverflow = horizontalOverflow, generationExtents = extents };

        internal override void CopyFrom(Component src, Func<object, object> remap) { base.CopyFrom(src, remap); m_TextCache = null; }
    }
}

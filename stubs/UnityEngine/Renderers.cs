// Stand-in for Unity's renderers and the assets they show (Renderer, MeshRenderer, SpriteRenderer, SpriteMask,
// LineRenderer, Material, Sprite, Texture, RenderTexture), Light and ParticleSystem: not Unity's code, written
// from the game's calls. Nothing draws: each holds the state the calls give it, as Unity's would.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        internal Material() { }

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;

        // The copy a renderer makes on first use of Renderer.material.
        internal Material Instance()
        {
            var m = new Material { name = name + " (Instance)" };
            foreach (var kv in m_Floats) m.m_Floats[kv.Key] = kv.Value;
            return m;
        }
    }

    public class Texture : Object
    {
        protected Texture() { }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
        // Without a GPU nothing is allocated: there is nothing to free, and no restore to expect.
        public void Release() { }
        public void MarkRestoreExpected() { }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
        // Sprites are placeholders (the game makes none): the host's default size, StandIn.HostMedia.DefaultSpriteSize.
        public Rect rect => new Rect(0f, 0f, HostMedia.DefaultSpriteSize.x, HostMedia.DefaultSpriteSize.y);
    }

    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public class Renderer : Component
    {
        internal Material m_SharedMaterial;
        bool m_OwnMaterial, m_Blanked;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // Reading material gives this renderer its own copy of the shared material (made once), as Unity does.
        public Material material
        {
            get
            {
                FillBlanks();
                if (m_SharedMaterial != null && !m_OwnMaterial) { m_SharedMaterial = m_SharedMaterial.Instance(); m_OwnMaterial = true; }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_OwnMaterial = false; }
        }

        // A renderer on a host placeholder holds blank assets, as the prefab it stands for would.
        internal void FillBlanks()
        {
            if (m_Blanked || m_GameObject == null || !m_GameObject.isPlaceholder) return;
            m_Blanked = true;
            FillBlankAssets();
        }
        internal virtual void FillBlankAssets() { m_SharedMaterial ??= new Material { name = "material" }; }

        internal override void OnHierarchyActivated() { base.OnHierarchyActivated(); FillBlanks(); }
        internal override void CopyFrom(Component src, Func<object, object> remap)
        {
            base.CopyFrom(src, remap);
            m_OwnMaterial = false;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        public SpriteRenderer() { m_SharedMaterial = new Material { name = "Sprites-Default" }; }
        public Sprite sprite { get { FillBlanks(); return m_Sprite; } set { FillBlanks(); m_Sprite = value; } }
        public Color color { get; set; } = Color.white;
        public bool flipY { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        internal override void FillBlankAssets() { base.FillBlankAssets(); m_Sprite ??= new Sprite { name = "sprite" }; }
    }

    public class SpriteMask : Renderer
    {
        Sprite m_Sprite;
        public Sprite sprite { get { FillBlanks(); return m_Sprite; } set { FillBlanks(); m_Sprite = value; } }
        public float alphaCutoff { get; set; } = 0.2f;
        internal override void FillBlankAssets() { base.FillBlankAssets(); m_Sprite ??= new Sprite { name = "sprite" }; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get => m_Positions.Length;
            set { if (value < 0) value = 0; Array.Resize(ref m_Positions, value); }
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        public bool generateLightingData { get; set; }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public int cullingMask { get; set; } = -1;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Play(bool withChildren) { }
    }
}

// Stand-in for UnityEngine's rendering types (Renderer, Material, Shader, Texture2D, Sprite, lights, lightmaps, render and quality settings): plain holders, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] materials = new Material[0];

        public bool enabled { get; set; } = true;

        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; }

        /// <summary>
        /// Unity's material getter makes a copy of the shared material for this renderer on first
        /// access, but this stub returns the stored material itself, so a change made through it
        /// also shows up in the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (materials.Length == 0)
                {
                    materials = new Material[] { new Material() };
                }
                else if (materials[0] == null)
                {
                    materials[0] = new Material();
                }
                return materials[0];
            }
            set
            {
                if (materials.Length == 0)
                {
                    materials = new Material[] { value };
                }
                else
                {
                    materials[0] = value;
                }
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materials.Clone(); }
            set { materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        private Shader currentShader;

        public Shader shader
        {
            get
            {
                if (currentShader == null)
                {
                    currentShader = Shader.Find("Standard");
                }
                return currentShader;
            }
            set { currentShader = value; }
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            textureOffsets[name] = value;
        }

        internal Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return textureOffsets.TryGetValue(name, out value) ? value : new Vector2(0f, 0f);
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        /// <summary>
        /// Unity returns null for a shader name it does not know, but this stub makes and caches a
        /// new Shader for any name, so the result is never null.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
    }

    public enum LightmapBakeType
    {
        Mixed = 1,
        Baked = 2,
        Realtime = 4
    }

    public enum MixedLightingMode
    {
        IndirectOnly = 0,
        Subtractive = 1,
        Shadowmask = 2
    }

    public struct LightBakingOutput
    {
        public bool isBaked;
        public LightmapBakeType lightmapBakeType;
        public MixedLightingMode mixedLightingMode;
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public float intensity { get; set; } = 1f;

        public LightBakingOutput bakingOutput { get; set; }
    }

    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1
    }

    public class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
    }

    public static class LightmapSettings
    {
        private static LightmapData[] current = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])current.Clone(); }
            set { current = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
        }

        public static LightmapsMode lightmapsMode { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class QualitySettings
    {
        internal static int level { get; private set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }
}

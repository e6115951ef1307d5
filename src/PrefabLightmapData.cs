/*
 * Reattaches baked lightmaps saved with a prefab instance. Init merges the saved textures into the
 * global LightmapSettings.lightmaps, reusing entries that have the same color texture. It then
 * remaps each saved renderer to its merged index and marks the saved lights as baked. Init runs in
 * Awake and on every scene load while the component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrefabLightmapData : MonoBehaviour
{
    /// <summary>
    /// Each entry's lightmapIndex points into m_Lightmaps, not the global array, and must be within
    /// its range.
    /// </summary>
    [SerializeField] private RendererInfo[] m_RendererInfo;
    [SerializeField] private Texture2D[] m_Lightmaps;
    [SerializeField] private LightInfo[] m_LightInfo;

    private void Awake()
    {
        Init();
    }

    void Init()
    {
        // With no saved renderers, the global lightmaps stay untouched.
        if (m_RendererInfo == null || m_RendererInfo.Length == 0)
        {
            return;
        }

        var lightmaps = LightmapSettings.lightmaps;

        var lightmapOffsetIndex = new int[m_Lightmaps.Length];
        // o is the next free global index. With 3 scene lightmaps and saved [A, B] where B equals
        // global entry 1, A maps to 3 and B maps to 1, and the final array has 4 entries.
        var o = lightmaps.Length;
        var rendererInfos = new System.Collections.Generic.List<LightmapData>();
        int relocateCount = 0;
        for (int i = 0; i < m_Lightmaps.Length; i++)
        {
            bool duplicate = false;
            // The search doesn't stop at a match, so a texture present several times maps to its
            // last position.
            for (int j = 0; j < lightmaps.Length; j++)
            {
                if (m_Lightmaps[i] == lightmaps[j].lightmapColor)
                {
                    duplicate = true;
                    lightmapOffsetIndex[i] = j;
                }
            }

            // When Init runs again, every saved texture is already present, so nothing is appended
            // and the array doesn't grow.
            if (!duplicate)
            {
                lightmapOffsetIndex[i] = o;
                var info = new LightmapData();
                info.lightmapColor = m_Lightmaps[i];
                rendererInfos.Add(info);
                o++;
                relocateCount++;
            }
        }

        var combinedLightMapsFinal = new LightmapData[lightmaps.Length + relocateCount];
        lightmaps.CopyTo(combinedLightMapsFinal, 0);
        rendererInfos.ToArray().CopyTo(combinedLightMapsFinal, lightmaps.Length);

        // Only color textures are merged, and the lightmap mode switches to non-directional for
        // the whole scene.
        LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
        ApplyRendererInfo(m_RendererInfo, lightmapOffsetIndex, m_LightInfo);
        LightmapSettings.lightmaps = combinedLightMapsFinal;
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Init();
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    static void ApplyRendererInfo(RendererInfo[] infos, int[] lightmapOffsetIndex, PrefabLightmapData.LightInfo[] lightsInfo)
    {
        for (var i = 0; i < infos.Length; i++)
        {
            var info = infos[i];
            info.renderer.lightmapIndex = lightmapOffsetIndex[info.lightmapIndex];
            info.renderer.lightmapScaleOffset = info.lightmapOffsetScale;

            var materials = info.renderer.sharedMaterials;
            for (int j = 0; j < materials.Length; j++)
            {
                if (materials[j] != null)
                {
                    // Rebinds the material to the shader loaded under the same name, only when one
                    // is found; because these are shared materials, every renderer using them is
                    // affected.
                    if (Shader.Find(materials[j].shader.name) != null)
                        materials[j].shader = Shader.Find(materials[j].shader.name);
                }
            }
        }

        for (int i = 0; i < lightsInfo.Length; i++)
        {
            var lightBakingOutputTemp = new LightBakingOutput();
            lightBakingOutputTemp.isBaked = true;
            lightBakingOutputTemp.lightmapBakeType = (LightmapBakeType)lightsInfo[i].lightmapBaketype;
            lightBakingOutputTemp.mixedLightingMode = (MixedLightingMode)lightsInfo[i].mixedLightingMode;
            lightsInfo[i].light.bakingOutput = lightBakingOutputTemp;
        }
    }

    [Serializable]
    struct LightInfo
    {
        public Light light;
        public int lightmapBaketype;
        public int mixedLightingMode;
    }

    [Serializable]
    struct RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }
}

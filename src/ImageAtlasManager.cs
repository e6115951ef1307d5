/*
 * Finds sprites by name inside Resources sprite sheets, loading each sheet path once and caching
 * its sprite array in a static dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ImageAtlasManager
{
    private static Dictionary<string, Sprite[]> loadedObjects = new Dictionary<string, Sprite[]>();

    public static Sprite GetSprite(string atlasPath, string name)
    {
        if (!loadedObjects.ContainsKey(atlasPath))
        {
            // A path with no sprites caches an empty array, so later calls skip loading again and
            // always log and return null.
            loadedObjects[atlasPath] = Resources.LoadAll<Sprite>(atlasPath);
        }

        Sprite[] loaded = loadedObjects[atlasPath];

        for (int i = 0; i < loaded.Length; i++)
        {
            if (loaded[i].name == name)
            {
                return loaded[i];
            }
        }

        Debug.LogWarningFormat("[Cant get icon] name: {0}", name);

        return null;
    }
}

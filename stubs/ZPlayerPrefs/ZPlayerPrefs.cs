// Stand-in for ZPlayerPrefs (encrypted PlayerPrefs): the values go plainly through UnityEngine.PlayerPrefs.
using UnityEngine;

public static class ZPlayerPrefs
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}

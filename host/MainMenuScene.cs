/*
 * Builds the mainMenu scene in a fixed order: a tagged camera, the AudioManager with one named
 * AudioSource child per entry of audioSources, then a Canvas whose named children carry the UI
 * components. The MainMenuManager goes on that Canvas, and its five RateStar children are linked
 * to it. Inspector.Wire runs last, so the fields set by hand here count as set and are kept; Wire
 * fills only the references still empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the first scene, mainMenu, as Unity would load it: the objects AudioManager and
/// MainMenuManager look up by name, and the references the menu's inspector holds.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// Each name becomes a child of the AudioManager object carrying its own AudioSource, in this
    /// order.
    /// </summary>
    private static readonly string[] audioSources =
    {
        "AmbientMusic", "AmbientTorch", "StepSounds", "StepSounds2", "UI", "EnemyAttack", "EnemyHurt", "Player1Attack",
        "Player2Attack", "Player1Hurt", "Player2Hurt", "Player1Block", "Drops", "EnvironmentSounds", "DoorOpenCloseSounds"
    };

    public static void Build()
    {
        // The MainCamera tag is what Camera.main searches for.
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };

        BuildAudioManager();

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        foreach (string name in new[] { "ButtonNew", "ButtonContinue", "ButtonExit", "TitleText", "AreYouSurePanel" })
        {
            Child(canvas, name, typeof(Button));
        }
        GameObject heroes = Child(canvas, "HeroCustomizePanelNameOnly");
        Child(heroes, "InputFieldLeft", typeof(InputField));
        Child(heroes, "InputFieldRight", typeof(InputField));
        Child(heroes, "LeftAvatarImage", typeof(Image));
        Child(heroes, "RightAvatarImage", typeof(Image));
        Child(heroes, "RemainingPointsLeft", typeof(Text));
        Child(heroes, "TextPowerNrLeft", typeof(Text));
        Child(heroes, "TextDexNrLeft", typeof(Text));
        // The loading text exists but starts disabled.
        Child(canvas, "Loading", typeof(Text)).GetComponent<Text>().enabled = false;

        // The menu's stats are set by hand because Inspector.Wire only fills unset lists and Unity
        // object fields.
        MainMenuManager menu = canvas.AddComponent<MainMenuManager>();
        menu.leftPlayerDefaultStat = new Stat();
        menu.rightPlayerDefaultStat = new Stat();
        // Each name doubles as a field name and a star count: "star3".Substring(4) is "3", so
        // starAmount is 3. GetField(star) needs a public field of that exact name on
        // MainMenuManager; if it returns null, SetValue throws.
        foreach (string star in new[] { "star1", "star2", "star3", "star4", "star5" })
        {
            GameObject go = Child(canvas, star);
            RateStar rateStar = go.AddComponent<RateStar>();
            rateStar.starAmount = int.Parse(star.Substring(4));
            rateStar.mainMenuManager = menu;
            typeof(MainMenuManager).GetField(star).SetValue(menu, rateStar);
        }
        // The star fields and stats are already set, so Wire skips them and only fills the
        // remaining empty references.
        Inspector.Wire(menu);
        // mainMenuManager and starAmount are already set on each star, so Wire fills only its
        // other empty references.
        foreach (RateStar star in Object.FindObjectsOfType<RateStar>())
        {
            Inspector.Wire(star);
        }
    }

    /// <summary>
    /// The AudioManager object with the AudioSource children it looks up by name; it lives on
    /// through every scene.
    /// </summary>
    public static AudioManager BuildAudioManager()
    {
        var audio = new GameObject("AudioManager");
        foreach (string source in audioSources)
        {
            Child(audio, source, typeof(AudioSource));
        }
        return audio.AddComponent<AudioManager>();
    }

    private static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        // RectTransform is put first, so Child(canvas, "Loading", typeof(Text)) makes an object
        // with a RectTransform and a Text.
        var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        go.transform.SetParent(parent.transform);
        return go;
    }
}

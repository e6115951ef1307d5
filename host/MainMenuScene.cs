using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the first scene, mainMenu, as Unity would load it: the objects AudioManager and
/// MainMenuManager look up by name, and the references the menu's inspector holds.
/// </summary>
public static class MainMenuScene
{
    private static readonly string[] audioSources =
    {
        "AmbientMusic", "AmbientTorch", "StepSounds", "StepSounds2", "UI", "EnemyAttack", "EnemyHurt", "Player1Attack",
        "Player2Attack", "Player1Hurt", "Player2Hurt", "Player1Block", "Drops", "EnvironmentSounds", "DoorOpenCloseSounds"
    };

    public static void Build()
    {
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };

        var audio = new GameObject("AudioManager");
        foreach (string source in audioSources)
        {
            Child(audio, source, typeof(AudioSource));
        }
        audio.AddComponent<AudioManager>();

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
        Child(canvas, "Loading", typeof(Text)).GetComponent<Text>().enabled = false;

        MainMenuManager menu = canvas.AddComponent<MainMenuManager>();
        menu.leftPlayerDefaultStat = new Stat();
        menu.rightPlayerDefaultStat = new Stat();
        // Each object reference the inspector holds becomes a child named after its field.
        foreach (FieldInfo field in typeof(MainMenuManager).GetFields().Where(f => f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
        {
            GameObject go = Child(canvas, field.Name, typeof(CanvasGroup));
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(menu, go);
            }
            else if (field.FieldType == typeof(RateStar))
            {
                RateStar star = go.AddComponent<RateStar>();
                star.starAmount = int.Parse(field.Name.Substring(4));
                star.starSelectedGo = Child(go, "Selected");
                star.starNotSelectedGo = Child(go, "NotSelected");
                star.mainMenuManager = menu;
                field.SetValue(menu, star);
            }
            else
            {
                field.SetValue(menu, go.GetComponent(field.FieldType) ?? go.AddComponent(field.FieldType));
            }
        }
    }

    private static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        go.transform.SetParent(parent.transform);
        return go;
    }
}

/*
 * Checks that finds made during play reach the quest panel's tabs: clicked inscriptions, diary
 * entries, notes, maps and artifacts. It also checks that opening the panel stops time and closing
 * it restarts time. The level builder gives the tab buttons Button and UiButtons components, and
 * places two inscriptions, at 4 and 12 units ahead.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DiaryTests : GameTest
{
    [Fact]
    public void TheQuestPanelShowsWhatWasFoundOnItsTabs()
    {
        GameObject near = null, far = null;
        GameManager gm = World.Load("level1", () =>
        {
            GameObject canvas = GameObject.Find("Canvas");
            foreach (string name in new[] { "ButtonQuest", "ScrollsTabButton", "NotesTabButton", "MapsTabButton", "ArtifactsTabButton", "IapTabButton", "DailyDungeonsTabButton", "ProceduralDungeonsTabButton" })
            {
                // Uses an existing object of that name if there is one; otherwise it creates one
                // under Canvas.
                GameObject go = GameObject.Find(name) ?? World.Child(canvas, name);
                go.AddComponent<Button>();
                go.AddComponent<UiButtons>();
            }
            GameObject.Find("ArtifactId2").AddComponent<Button>();
            GameObject.Find("ArtifactId2").AddComponent<ArtifactImage>().artifactId = 2;
            near = Inscription(3, 4f);
            far = Inscription(4, 12f);
        });
        gm.levelMapSprites.Add(new Sprite { name = "level2" });

        // The far inscription (entry 4) is clicked too, but the diary text below holds only
        // entries 2 and 3.
        Engine.SendMessage(far, "OnMouseDown");
        Engine.SendMessage(near, "OnMouseDown");
        gm.DiaryEntryFound(2);
        gm.NoteFound(1);
        gm.NoteFound(2);
        gm.NoteFound(99);
        gm.MapFound("level2");
        Click("ButtonQuest");
        Assert.True(gm.questPanel.activeSelf);
        // Time stands still while the quest panel is open.
        Assert.Equal(0f, Time.timeScale);
        // Entries are listed newest first. Entry 3 was found before entry 2, so 2 comes first. For
        // notes, 1 was found before 2, so 2 comes first, and the unknown note 99 is left out.
        Assert.Equal("Diary/2\n\nDiary/3\n\n", gm.questText.text);
        Assert.Equal("Note/2\n\nNote/1\n\n", gm.notesText.text);

        Click("NotesTabButton");
        Assert.True(gm.notesTab.activeSelf);
        Click("MapsTabButton");
        Assert.True(gm.mapsTab.activeSelf && !gm.notesTab.activeSelf);
        MapsTabButtonUi map = gm.mapsTabContainerTransform.GetChild(0).GetComponent<MapsTabButtonUi>();
        Assert.Equal("Level/level2", map.buttonText.text);
        map.Click();
        // The map button shows the sprite named "level2", the one added to levelMapSprites after
        // loading.
        Assert.Equal("level2", gm.mapsTabOverlayMapImage.sprite.name);

        Click("ArtifactsTabButton");
        Assert.True(gm.artifactsTab.activeSelf && !gm.mapsTab.activeSelf);
        Click("ArtifactId2");
        // Before ArtifactFound, the artifact's description reads as not found.
        Assert.Equal("Artifact/Not found yet", GameObject.Find("ArtifactDescriptionText").GetComponent<Text>().text);
        gm.ArtifactFound(2);
        Click("ArtifactId2");
        Assert.Equal("Artifact/2Desc", GameObject.Find("ArtifactDescriptionText").GetComponent<Text>().text);

        gm.CloseQuestPanel();
        // Closing is checked after half a second has run, when time is back to 1 and the panel is
        // hidden.
        Engine.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(gm.questPanel.activeSelf);
    }

    private static GameObject Inscription(int entryId, float distance)
    {
        var go = new GameObject("Inscription" + entryId);
        go.transform.position = new Vector3(0f, 0f, distance);
        go.AddComponent<DiaryLogOnClickTrigger>().entryId = entryId;
        return go;
    }

    private static void Click(string name)
    {
        // Invokes the button's onClick listeners directly, without a pointer event.
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
    }
}

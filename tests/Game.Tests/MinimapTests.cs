/*
 * Checks that the compass cycles the minimap only after GameManager.MapFound has been called for
 * the level, and that the minimap camera follows the party. The level loads with a compass handler
 * and three wall-tagged objects added during setup. Each press is sent as OnPointerDown and moves
 * through four states: off, then the small view at orthographic size 40, then the full view at 75,
 * then off again. After a later Engine.Step the camera sits over the party's x and z, and it takes
 * the party's yaw only once the rotation dropdown is set to 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MinimapTests : GameTest
{
    [Fact]
    public void TheCompassCyclesTheMinimapOnceTheLevelsMapIsFound()
    {
        GameObject compass = null, camera = null;
        GameManager gm = World.Load("level1", () =>
        {
            compass = GameObject.Find("Compass");
            compass.AddComponent<CompassUi>();
            camera = GameObject.Find("MinimapManager").GetComponent<MinimapManager>().minimapCameraGo;
            // These objects are made inside the load callback so they exist while the level sets
            // up; loading is expected to give Wall1 and Floor1 one child each and Wall1Column
            // none.
            foreach (string name in new[] { "Wall1", "Floor1", "Wall1Column" })
            {
                new GameObject(name) { tag = "wall" };
            }
        });
        GuiManager gui = GuiManager.instance;
        var press = new PointerEventData(EventSystem.current);
        Assert.Equal(1, GameObject.Find("Wall1").transform.childCount);
        Assert.Equal(1, GameObject.Find("Floor1").transform.childCount);
        Assert.Equal(0, GameObject.Find("Wall1Column").transform.childCount);
        Assert.False(camera.activeSelf);

        // Before the map is found, a press only shows the not-found message and leaves the camera
        // off.
        Engine.SendMessage(compass, "OnPointerDown", press);
        Assert.Equal("You haven't found the map of this level yet.", GameObject.Find("OverlayInfoTextWithBgText").GetComponent<TextMeshProUGUI>().text);
        Assert.False(camera.activeSelf);

        gm.MapFound("level1");
        Engine.SendMessage(compass, "OnPointerDown", press);
        Assert.True(camera.activeSelf && gui.minimapSmallContainer.activeSelf && !gui.minimapFullContainer.activeSelf);
        Assert.Equal(40f, camera.GetComponent<Camera>().orthographicSize);
        Engine.SendMessage(compass, "OnPointerDown", press);
        Assert.True(gui.minimapFullContainer.activeSelf && !gui.minimapSmallContainer.activeSelf);
        Assert.Equal(75f, camera.GetComponent<Camera>().orthographicSize);
        Engine.SendMessage(compass, "OnPointerDown", press);
        Assert.False(camera.activeSelf || gui.minimapFullContainer.activeSelf || gui.minimapSmallContainer.activeSelf);

        // The party is moved to (12, 0, 18) at yaw 90 while the minimap is off; the next press
        // turns the minimap on, and one step then places the camera over the party.
        gm.playerPrefab.transform.position = new Vector3(12f, 0f, 18f);
        gm.playerPrefab.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Engine.SendMessage(compass, "OnPointerDown", press);
        Engine.Step();
        Assert.Equal((12f, 18f), (camera.transform.position.x, camera.transform.position.z));
        // With the rotation dropdown still at 0, the camera keeps yaw 0 even though the party
        // faces 90.
        Assert.Equal(0f, camera.transform.eulerAngles.y, 2);
        gui.minimapRotationDropdown.value = 1;
        Engine.Step();
        Assert.Equal(90f, camera.transform.eulerAngles.y, 2);
    }
}

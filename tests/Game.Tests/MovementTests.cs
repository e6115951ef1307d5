/*
 * Moves the party through GridMovement's buttons, a swipe, teleport blocks and trap blocks, then
 * checks where it ends up, which way it faces, and that taking a step cuts off a cast. Each test
 * loads the default level, gives the input, and runs the engine for a second or more so the step
 * or turn can finish before the asserts. Block places a 1x1x1 box collider carrying the given tag,
 * and Near accepts any position within 0.01 units.
 */
using Lean.Touch;
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    [Fact]
    public void ButtonsAndSwipesStepATileTurnAQuarterAndWallsBlock()
    {
        World.Load();
        GridMovement party = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();

        // One forward step from the origin ends at z 6, the tile length these tests expect.
        party.ButtonForward();
        Engine.Run(1f);
        Near(new Vector3(0f, 0f, 6f), party.transform.position);

        party.ButtonRight();
        Engine.Run(1f);
        Assert.Equal(3, party.GetFacing());
        Assert.Equal(90f, party.transform.eulerAngles.y, 2);
        // Facing yaw 90 after the right turn, a step to the left lands at z 12, one tile further
        // along z.
        party.ButtonStepLeft();
        Engine.Run(1f);
        Near(new Vector3(0f, 0f, 12f), party.transform.position);

        // A swipe with a mostly sideways delta of (200, 10) is expected to turn the party to
        // facing 2.
        LeanTouch.RaiseFingerSwipe(new LeanFinger { SwipeDelta = new Vector2(200f, 10f) });
        Engine.Run(1f);
        Assert.Equal(2, party.GetFacing());

        // The wall sits between the party at z 12 and the next tile at z 18, so the forward step
        // must leave the party where it is.
        Block("wall", new Vector3(0f, 0f, 15f));
        party.ButtonForward();
        Engine.Run(1f);
        Near(new Vector3(0f, 0f, 12f), party.transform.position);
    }

    [Fact]
    public void TheLookToggleWaitsForAStepToEndSoThePartyStaysOnTheGrid()
    {
        World.Load();
        GridMovement party = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();

        party.ButtonForward();
        // The look toggle is pressed 0.1 seconds into a step, and the step must still finish
        // exactly on the tile at z 6.
        Engine.Run(0.1f);
        party.LookDownToggle();
        Engine.Run(1f);
        Near(new Vector3(0f, 0f, 6f), party.transform.position);

        party.LookDownToggle();
        Engine.Run(1f);
        // After the second toggle, the camera's local pitch is expected to be 30 degrees.
        Assert.Equal(30f, party.transform.Find("Main Camera").localEulerAngles.x, 2);
    }

    [Fact]
    public void ALocalTeleportMovesAndTurnsThePartyAndARotateTrapTurnsItAround()
    {
        World.Load();
        GridMovement party = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        var destination = new GameObject("TeleportDestination");
        destination.transform.position = new Vector3(30f, 0f, 30f);
        destination.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
        // The teleport block sits on the first forward tile; the rotate trap at (24, 0, 30) is one
        // step from the destination when facing yaw 270.
        Block("localTeleport", new Vector3(0f, 0f, 6f)).AddComponent<LocalTeleport>().destination = destination;
        Block("rotateTrap", new Vector3(24f, 0f, 30f)).AddComponent<RotateTrap>();

        party.ButtonForward();
        Engine.Run(1f);
        // Stepping onto the teleport gives the party the destination's position and facing, which
        // is facing 1 for yaw 270.
        Near(new Vector3(30f, 0f, 30f), party.transform.position);
        Assert.Equal(1, party.GetFacing());

        party.ButtonForward();
        Engine.Run(1f);
        // The next step, along minus x, reaches the trap, which turns the party around from facing
        // 1 at 270 to facing 3 at 90.
        Near(new Vector3(24f, 0f, 30f), party.transform.position);
        Assert.Equal(3, party.GetFacing());
        Assert.Equal(90f, party.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void MovingInterruptsACastInProgress()
    {
        GameManager gm = World.Load();
        AttackButton slot = SkillBar.Put(gm, 3, 2);
        gm.leftPlayerManager.stat.healthPoints = 50f;

        // The cast starts with health at 50, and a step one second in must interrupt it. Four
        // seconds later health is still 50 and the chat reports the interrupt.
        slot.Attack();
        Engine.Run(1f);
        GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().ButtonForward();
        Engine.Run(4f);

        Assert.Equal(50f, gm.leftPlayerManager.stat.healthPoints);
        Assert.Contains("Skill/AoeHeal interrupted!", World.Chat());
    }

    private static GameObject Block(string tag, Vector3 position)
    {
        var go = new GameObject(tag, typeof(BoxCollider));
        go.tag = tag;
        go.transform.position = position;
        go.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
        return go;
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + " but was " + actual);
    }
}

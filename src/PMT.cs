using UnityEngine;

/// <summary>
/// Tester switches, off until set: hack1 makes death traps harmless, hack2 multiplies melee damage.
/// AudioManager's OnGUI draws a toggle for each.
/// </summary>
public static class PMT
{
    public static bool hack1 = false;
    public static bool hack2 = false;

    public static void OnGUI()
    {
        hack1 = GUI.Toggle(new Rect(10, 10, 160, 40), hack1, "hack1");
        hack2 = GUI.Toggle(new Rect(10, 60, 160, 40), hack2, "hack2");
    }
}

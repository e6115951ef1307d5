/*
 * Door puzzle in which each pulled switch reports its id. Once as many pulls as child switches are
 * recorded, the sequence is compared with correctOrder. A match opens the door; otherwise every
 * switch resets and recording starts over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Class that contains properties and methods for a puzzle behavior where opening door requires pulling switches in a correct order.
/// </summary>
public class SwitchPuzzle : MonoBehaviour
{
    private List<SwitchPuzzleChild> childs = new List<SwitchPuzzleChild>();
    public List<int> correctOrder = new List<int>();
    public Door door;

    private List<int> currentOrder = new List<int>();

    private void Start()
    {
        // Switches are the direct children, gathered once in hierarchy order, and their count sets
        // how many pulls form one attempt.
        foreach (Transform child in transform)
        {
            childs.Add(child.GetComponent<SwitchPuzzleChild>());
        }
    }

    public void Pulled(int id)
    {
        if (door.doorData.isOpened)
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/The door is already opened."), 2f);
            return;
        }

        currentOrder.Add(id);

        // Example: with three switches and correctOrder [2, 0, 1], pulls 2, 0, 1 open the door,
        // while pulls 0, 2, 1 reset all three switches.
        if (currentOrder.Count >= childs.Count)
        {
            if (currentOrder.SequenceEqual(correctOrder))
            {
                door.Open();
                FloatingTextManager.instance.ShowText("You hear the sound of an opening door.", 2f);
            }
            else
            {
                FloatingTextManager.instance.ShowText("You hear moving gears, but the door is still closed.", 2.5f);
                foreach (var child in childs)
                {
                    child.Reset();
                }
                currentOrder.Clear();
            }
        }
    }
}

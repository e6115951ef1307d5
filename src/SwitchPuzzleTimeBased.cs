/*
 * Opens a door only while every child lever is pulled at once. Start gathers the
 * SwitchPuzzleTimeBasedChild of each direct child. Each child calls Pulled once its lever
 * animation ends, and Pulled then checks every isPulled flag. Children clear their flag after a
 * delay, so the levers must all be pulled inside that window. The outcome is shown both as
 * floating text and as a chat line.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchPuzzleTimeBased : MonoBehaviour
{
    List<SwitchPuzzleTimeBasedChild> childs = new List<SwitchPuzzleTimeBasedChild>();
    public Door doorToOpen;

    void Start()
    {
        foreach (Transform t in transform)
        {
            // Every direct child needs this component, since IsAllPulled reads isPulled on each
            // entry.
            childs.Add(t.GetComponent<SwitchPuzzleTimeBasedChild>());
        }
    }

    public void Pulled()
    {
        if (IsAllPulled())
        {
            // This guard stops a later completing pull from reopening the door or repeating the
            // message.
            if (!doorToOpen.doorData.isOpened)
            {
                doorToOpen.Open();
                FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You hear the sound of an opening door."),1.5f);
                GameManager.instance.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You hear the sound of an opening door."));
            }
        }
        else
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You hear moving gears, but the door is still closed."), 2.5f);
            GameManager.instance.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You hear moving gears, but the door is still closed."));
        }
    }

    /// <summary>
    /// An empty list returns true.
    /// </summary>
    public bool IsAllPulled()
    {
        foreach (SwitchPuzzleTimeBasedChild t in childs)
        {
            if (t.isPulled == false)
                return false;
        }
        return true;
    }
}

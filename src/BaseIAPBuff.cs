/*
 * Shared data for purchasable timed buffs, with a per-second countdown step.
 */
using UnityEngine;

public abstract class BaseIAPBuff
{
    public string name;
    public string iconImage;

    public int secondsRemaining;
    public int cost;

    public void DecreaseRemainingSeconds()
    {
        secondsRemaining--;
    }
}

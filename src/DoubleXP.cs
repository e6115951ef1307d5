/*
 * Preset buff: 30-second countdown, one-gem cost, fixed name and icon.
 */
using UnityEngine;

public class DoubleXP : BaseIAPBuff
{
    public DoubleXP()
    {
        this.name = "Double experience";
        this.iconImage = "image1";
        this.secondsRemaining = 30;
        this.cost = 1;
    }
}

/*
 * Store offer entry whose only serialized fields are id and buyCount; every other field is marked
 * non-serialized and is left out of serialization.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class IAPElement
{
    public int id;

    [System.NonSerialized] public string localizedPriceString = "n/a";
    [System.NonSerialized] public string name;
    [System.NonSerialized] public string description;

    [System.NonSerialized] public TYPE type;
    [System.NonSerialized] public int price;
    [System.NonSerialized] public int givesGemAmount;
    /// <summary>
    /// Defaults to 10 extra slots unless it is set otherwise.
    /// </summary>
    [System.NonSerialized] public int givesInventorySpaceAmount = 10;
    [System.NonSerialized] public int buyableCount;
    public int buyCount;

    [System.NonSerialized] public Item item;

    [System.NonSerialized] public List<Item> items = new List<Item>();

    public enum TYPE
    {
        GEM,
        INVENTORY_SPACE,
        STORAGE_SPACE,
        ITEM
    }
}

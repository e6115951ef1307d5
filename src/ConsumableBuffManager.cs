/*
 * A singleton that holds the active buff elements under one container. AddElement instantiates an
 * element for an item and registers it, and each element removes itself on expiry. The active
 * checks scan that list for any element whose item has the matching special ability.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsumableBuffManager : MonoBehaviour
{
    public static ConsumableBuffManager instance;

    public Transform buffContainerTransform;
    public GameObject consumableBuffElementPrefab;

    public List<ConsumableBuffElement> activeElements = new List<ConsumableBuffElement>();

    private void Awake()
    {
        // A later duplicate destroys its own object and leaves the existing instance in place.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        // This clears any children already in the container when the first instance starts.
        foreach (Transform child in buffContainerTransform)
        {
            Destroy(child.gameObject);
        }
    }

    public void AddElement(Item item)
    {
        var go = Instantiate(consumableBuffElementPrefab, buffContainerTransform);

        go.GetComponent<ConsumableBuffElement>().Init(item);

        activeElements.Add(go.GetComponent<ConsumableBuffElement>());
    }

    public void RemoveElement(ConsumableBuffElement element)
    {
        activeElements.Remove(element);
    }

    public bool IsDoubleXpActive()
    {
        if(activeElements.FindIndex(e => e.item.specialAbility == Item.SpecialAbility.ADD_DOUBLE_XP) != -1)
        {
            return true;
        }
        return false;
    }

    public bool IsHastePotionActive()
    {
        if (activeElements.FindIndex(e => e.item.specialAbility == Item.SpecialAbility.ADD_HASTE) != -1)
        {
            return true;
        }
        return false;
    }


}

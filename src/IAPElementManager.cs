/*
 * Builds the fixed shop catalogue once, at construction: each entry gets an id, a category, a
 * display name translated at that moment, and either a price, a gem payout or a list of item
 * objects fetched from the game's item manager. The constructor reads
 * GameManager.instance.itemManager and the localization system, so both must be ready before this
 * object is created, and names are not retranslated later. After construction, UpdateFromSave
 * copies saved purchase counts onto entries with the same id. GetById lets other code find an
 * entry, for example IAPManager when it attaches store price strings to the gem entries.
 */
using System.Collections.Generic;
using I2.Loc;

public class IAPElementManager
{
    /// <summary>
    /// Catalogue in the order the Add calls run; IAPManager.AddIapElements creates one shop row per
    /// entry in this order, so reordering the calls reorders the shop.
    /// </summary>
    public List<IAPElement> elements = new List<IAPElement>();

    public IAPElementManager()
    {
        // The two space entries set givesInventorySpaceAmount and a buyableCount of 7, while the
        // item entries below set buyableCount to 0 and the gem entries leave it at its default.
        IAPElement element = new IAPElement();
        element.id = 10;
        element.type = IAPElement.TYPE.INVENTORY_SPACE;
        element.name = LocalizationManager.GetTranslation("Dynamic/Adds +10 inventory space");
        element.givesInventorySpaceAmount = 10;
        element.buyableCount = 7;
        element.price = 200;
        elements.Add(element);

        element = new IAPElement();
        element.id = 16;
        element.type = IAPElement.TYPE.STORAGE_SPACE;
        element.name = LocalizationManager.GetTranslation("Dynamic/Adds +10 storage chest space");
        // The storage entry also stores its +10 in givesInventorySpaceAmount, so any code reading
        // that amount needs the type to tell inventory space from storage space.
        element.givesInventorySpaceAmount = 10;
        element.buyableCount = 7;
        element.price = 150;
        elements.Add(element);

        element = new IAPElement();
        element.id = 11;
        element.type = IAPElement.TYPE.ITEM;
        element.name =LocalizationManager.GetTranslation("Dynamic/Tier upgrade rune");
        // Whatever GetItemById returns for the id is added as is, with no check, so an id the item
        // manager does not know puts that result into the list.
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.buyableCount = 0;
        element.price = 10;
        elements.Add(element);

        element = new IAPElement();
        element.id = 12;
        element.type = IAPElement.TYPE.ITEM;
        element.name = LocalizationManager.GetTranslation("Dynamic/Forge rune");
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.buyableCount = 0;
        element.price = 5;
        elements.Add(element);

        element = new IAPElement();
        element.id = 13;
        element.type = IAPElement.TYPE.ITEM;
        // A bundle is built by adding the same id once per unit: this pack ends up with 8 of
        // 30002, 10 of 30001 and 3 of 30010, 21 entries in all, and changing a quantity means
        // adding or removing lines.
        element.name = LocalizationManager.GetTranslation("Dynamic/Magic forge pack 1");
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30002));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30001));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30010));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30010));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30010));
        element.buyableCount = 0;
        element.price = 120;
        elements.Add(element);

        element = new IAPElement();
        element.id = 14;
        element.type = IAPElement.TYPE.ITEM;
        // Same one-line-per-unit scheme: 5 of 30007, 4 of 30006 and 4 of 30003, 13 entries in all.
        element.name = LocalizationManager.GetTranslation("Dynamic/Magic forge pack 2");
        element.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30007));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30007));

        element.items.Add(GameManager.instance.itemManager.GetItemById(30006));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30006));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30006));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30006));

        element.items.Add(GameManager.instance.itemManager.GetItemById(30003));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30003));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30003));
        element.items.Add(GameManager.instance.itemManager.GetItemById(30003));
        element.buyableCount = 0;
        element.price = 90;
        elements.Add(element);

        element = new IAPElement();
        element.id = 15;
        element.type = IAPElement.TYPE.ITEM;
        // The translation key is the full English sentence, so editing this text changes the key
        // and needs a matching entry in the localization data.
        element.name = LocalizationManager.GetTranslation("Dynamic/Rebirth elixir. Consume to reallocate your ability points.");
        element.items.Add(GameManager.instance.itemManager.GetItemById(50001));
        element.buyableCount = 0;
        element.price = 650;
        elements.Add(element);

        element = new IAPElement();
        element.id = 16;
        element.type = IAPElement.TYPE.ITEM;
        element.name = LocalizationManager.GetTranslation("Item/Elixir of Knowledge. Consume to receive +1 ability point.");
        element.items.Add(GameManager.instance.itemManager.GetItemById(50000));
        element.buyableCount = 0;
        element.price = 300;
        elements.Add(element);

        element = new IAPElement();
        element.id = 17;
        element.type = IAPElement.TYPE.ITEM;
        element.name = LocalizationManager.GetTranslation("Item/Large Double experience potion. Doubles the earned experience for 10 minutes.");
        element.items.Add(GameManager.instance.itemManager.GetItemById(7006));
        element.buyableCount = 0;
        element.price = 30;
        elements.Add(element);

        element = new IAPElement();
        element.id = 18;
        element.type = IAPElement.TYPE.ITEM;
        element.name = LocalizationManager.GetTranslation("Item/Wave of Renewal Elixir. Consume to reset arcane dungeon timers.");
        element.items.Add(GameManager.instance.itemManager.GetItemById(50002));
        element.buyableCount = 0;
        element.price = 110;
        elements.Add(element);

        // Gem entries set no price; instead IAPManager.UpdateLocalizedTexts writes store price
        // strings into ids 1 to 5, pairing product keys gem1 to gem4 with ids 1 to 4 and gem5 with
        // this id 5. The amounts here only label the rows; the gems actually credited come from
        // IAPManager.gemValues (200, 600, 1300, 3000, 7000), so both places must change together.
        element = new IAPElement();
        element.id = 5;
        element.type = IAPElement.TYPE.GEM;
        element.name = LocalizationManager.GetTranslation("Dynamic/Donation: a statue in the Hall Of Heroes + 7000 gems");
        element.givesGemAmount = 7000;
        elements.Add(element);

        element = new IAPElement();
        element.id = 1;
        element.type = IAPElement.TYPE.GEM;
        // The translated template gets the amount as argument {0}; with 200 here the row's name
        // carries the number 200 in whatever wording the current language uses.
        element.name = string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), 200);
        element.givesGemAmount = 200;
        elements.Add(element);

        element = new IAPElement();
        element.id = 2;
        element.type = IAPElement.TYPE.GEM;
        element.name = string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), 600);
        element.givesGemAmount = 600;
        elements.Add(element);

        element = new IAPElement();
        element.id = 3;
        element.type = IAPElement.TYPE.GEM;
        element.name = string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), 1300);
        element.givesGemAmount = 1300;
        elements.Add(element);

        element = new IAPElement();
        element.id = 4;
        element.type = IAPElement.TYPE.GEM;
        element.name = string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"), 3000);
        element.givesGemAmount = 3000;
        elements.Add(element);







    }

    /// <summary>
    /// Takes only buyCount from the save; names, prices and items always come from the constructor,
    /// so catalogue edits also apply to old saves. A null list returns with nothing changed. Saved
    /// entries whose id is not in the catalogue are ignored, and catalogue entries with no saved
    /// match keep the buyCount they already have.
    /// </summary>
    public void UpdateFromSave(List<IAPElement> elementsInSave)
    {
        if(elementsInSave == null)
        {
            return;
        }


        foreach (IAPElement element in elements)
        {

            // List.Find returns the first saved entry with this id, so any later saved entries
            // with the same id have no effect.
            IAPElement elementFromSave = elementsInSave.Find((e) =>
            {
                return e.id == element.id;
            });

            if(elementFromSave != null)
            {
                element.buyCount = elementFromSave.buyCount;
            }
        }
    }

    /// <summary>
    /// Returns the first entry with the id, or null when none has it; callers such as
    /// UpdateLocalizedTexts use the result directly, so the ids they ask for must exist in the
    /// list.
    /// </summary>
    public IAPElement GetById(int _id)
    {
        return elements.Find((item) =>
        {
            return item.id == _id;
        });
    }

}

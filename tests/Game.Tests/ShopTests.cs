/*
 * Buys shop entries through their UI rows, then checks gem balances, slot counts, item packs, paid
 * purchases and redeem codes. Buy finds the row for an entry id among the children of IAPManager's
 * container, and First throws if no row matches.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    private static void Buy(int id)
    {
        IAPManager.instance.iapElementsContainerTransform.Cast<Transform>().Select(t => t.GetComponent<IAPElementUi>())
            .First(e => e.iapElement.id == id).BuyButtonClick();
    }

    [Fact]
    public void GemsBuySpaceAndPacksAndOnlyAPaidPurchaseAddsGems()
    {
        GameManager gm = World.Load();
        // Traced from 450 gems: entry 10 costs 200 for 10 inventory slots, leaving 250. Entry 16
        // costs 150 for 10 storage slots, leaving 100. Entry 13 is refused, and entry 14 costs 90
        // for an item pack, leaving 10.
        gm.AddGems(450);
        int inventorySlots = gm.inventoryManager.GetNumberOfSlots();
        int storageSlots = StorageChestManager.instance.GetNumberOfSlots();

        Buy(10);
        Engine.Step();
        Assert.Equal((250, inventorySlots + 10), (gm.GetCurrentGemAmount(), gm.inventoryManager.GetNumberOfSlots()));
        // The inventory panel must also gain one slot object for each new slot.
        Assert.Equal(inventorySlots + 10, GameObject.Find("Canvas").transform.Find("InventoryPanel").Find("InventorySlots").childCount);
        Buy(16);
        Assert.Equal((100, storageSlots + 10), (gm.GetCurrentGemAmount(), StorageChestManager.instance.GetNumberOfSlots()));
        Assert.Equal(storageSlots + 10, StorageChestManager.instance.chestInventoryContainerTransform.childCount);
        Assert.Equal("100", IAPManager.instance.currentGemCountText.text);

        Buy(13);
        Assert.Equal("Dynamic/Not enough gem.", World.Overlay());
        Assert.Equal(0, gm.inventoryManager.inventory.GetItemCount(30001));
        Buy(14);
        Inventory inventory = gm.inventoryManager.inventory;
        Assert.Equal((10, 5, 4, 4), (gm.GetCurrentGemAmount(), inventory.GetItemCount(30007), inventory.GetItemCount(30006), inventory.GetItemCount(30003)));

        // Entry 1 is a paid purchase. It fails until UnityPurchasing.ApproveNextPurchase lets the
        // next one through, then adds 200 gems, taking 10 to 210, and the new amount also goes to
        // the permanent save.
        Buy(1);
        Assert.Equal(10, gm.GetCurrentGemAmount());
        Assert.StartsWith("Purchase failed.", World.Overlay());
        UnityPurchasing.ApproveNextPurchase();
        Buy(1);
        Assert.Equal(210, gm.GetCurrentGemAmount());
        Assert.Equal(210, SaveManager.GetCurrentPermanentSaveFile().gemAmount);
    }

    [Fact]
    public void ARedeemCodeForThisDeviceGivesItsGemsOnce()
    {
        GameManager gm = World.Load();
        string device = IAPManager.instance.uuidText.text;
        // The device text on screen is the first five characters of the device identifier.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier.Substring(0, 5), device);
        string gems = StringUtil.Crypt("500");
        gems = gems.Remove(gems.Length - 1);
        // A code is the first five characters of the SHA-512 string of the upper-cased device
        // text, followed by the encrypted gem amount without its last character. A code built from
        // another device's text must be refused.
        string code = IAPManager.GenerateSHA512String(device.ToUpper()).Substring(0, 5) + gems;
        string otherDevice = IAPManager.GenerateSHA512String("ZZZZZ").Substring(0, 5) + gems;

        // The codes are tried in order: the other device's code, then this device's code twice.
        // Only the middle try pays out; the last is refused as already used, and the code is
        // stored in upper case.
        foreach (string typed in new[] { otherDevice, code, code })
        {
            IAPManager.instance.redeemCodeInputField.text = typed;
            IAPManager.instance.RedeemCodeButton();
        }
        Assert.Equal(500, gm.GetCurrentGemAmount());
        Assert.Equal("Dynamic/Invalid or already used code!", World.Overlay());
        Assert.Equal(new[] { code.ToUpper() }, SaveManager.GetCurrentPermanentSaveFile().usedRedeemCodes);
    }
}

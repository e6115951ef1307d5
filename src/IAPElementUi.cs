/*
 * One entry in a shop list. Init binds an IAPElement, and UpdateState fills in its name, price
 * label and button state. BuyButtonClick sends ids 1 to 5 to IAPManager purchases. Every other id
 * is a gem purchase of inventory space, storage space or items, after which the entry refreshes
 * itself.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class IAPElementUi : MonoBehaviour {
    public TextMeshProUGUI nameText;
    public Button button;
    public TextMeshProUGUI buttonText;
    public IAPElement iapElement;

    public void Init(IAPElement _iapElement) {
        iapElement = _iapElement;
        // The placeholder text is overwritten at once, because UpdateState sets the button text on
        // every path.
        buttonText.text = "n/a";
        UpdateState();
    }

    public void UpdateState() {
        nameText.text = iapElement.name;

        // GEM entries show the store's localized price string; all other entries show their gem
        // price through the "x gems" translation.
        if (iapElement.type == IAPElement.TYPE.GEM) {
            buttonText.text = iapElement.localizedPriceString;
        }
        else {
            buttonText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/x gems"),
                iapElement.price);
        }

        // A buyableCount of 0 means no limit. Otherwise the button is disabled and shows "Maxed
        // out" once buyCount reaches buyableCount; with a limit of 3, that happens after the third
        // buy.
        if (iapElement.buyableCount == 0) {
            button.interactable = true;
        }
        else {
            if (iapElement.buyCount < iapElement.buyableCount) {
                button.interactable = true;
            }
            else {
                button.interactable = false;
                buttonText.text = LocalizationManager.GetTranslation("Dynamic/Maxed out");
            }
        }
    }

    public void BuyButtonClick() {
        AudioManager.instance.UiCommonClick();

        // Ids 1 to 5 always go to these fixed IAPManager methods, whatever the element type.
        if (iapElement.id == 1) {
            IAPManager.instance.Buy1();
        }
        else if (iapElement.id == 2) {
            IAPManager.instance.Buy2();
        }
        else if (iapElement.id == 3) {
            IAPManager.instance.Buy3();
        }
        else if (iapElement.id == 4) {
            IAPManager.instance.Buy4();
        }
        else if (iapElement.id == 5) {
            IAPManager.instance.Buy5();
        }
        else {
            // Non IAP purchase, buy using gems currency.
            var gemAmount = GameManager.instance.GetCurrentGemAmount();

            // A price equal to the gem balance is enough. With too few gems, only a message is
            // shown and nothing changes.
            if (gemAmount >= iapElement.price) {
                if (iapElement.type == IAPElement.TYPE.INVENTORY_SPACE) {
                    Analytics.CustomEvent("IAPBuyInventorySpace");
                    GameManager.instance.RemoveGems(iapElement.price);
                    iapElement.buyCount++;

                    // The old slot count is read before growing so the message can show both
                    // values; for example, 20 slots plus 10 gives 30.
                    var numberOfSlots = GameManager.instance.inventoryManager.GetInventory().GetNumberOfSlots();
                    GameManager.instance.inventoryManager.GetInventory()
                        .SetNumberOfSlots(numberOfSlots + iapElement.givesInventorySpaceAmount);

                    GameManager.instance.ShowOverlayInfoWithBg(
                        string.Format(
                            LocalizationManager.GetTranslation("Dynamic/You got x inventory space."),
                            iapElement.givesInventorySpaceAmount,
                            GameManager.instance.inventoryManager.GetInventory().GetNumberOfSlots(),
                            numberOfSlots));

                    // Slots are rebuilt and page buttons refreshed so the UI matches the new
                    // count, then the game is saved.
                    GameManager.instance.inventoryManager.BuildInventorySlots();
                    GuiManager.instance.UpdateInventoryPageButtons();

                    SaveManager.Save(GameManager.instance, false);
                }
                else if (iapElement.type == IAPElement.TYPE.STORAGE_SPACE) {
                    Analytics.CustomEvent("IAPBuyStorageSpace");
                    GameManager.instance.RemoveGems(iapElement.price);
                    iapElement.buyCount++;

                    var numberOfSlots = StorageChestManager.instance.storage.GetNumberOfSlots();
                    var numberOfSlotsGui = StorageChestManager.instance.GetNumberOfSlots();
                    StorageChestManager.instance.storage
                        .SetNumberOfSlots(numberOfSlots + iapElement.givesInventorySpaceAmount);

                    GameManager.instance.ShowOverlayInfoWithBg(
                        string.Format(
                            LocalizationManager.GetTranslation("Dynamic/You got x storage chest space."),
                            iapElement.givesInventorySpaceAmount,
                            StorageChestManager.instance.GetNumberOfSlots(),
                            numberOfSlotsGui));

                    StorageChestManager.instance.BuildSlots();
                    GuiManager.instance.UpdateStoragePageButtons();

                    SaveManager.Save(GameManager.instance, false);
                }
                else if (iapElement.type == IAPElement.TYPE.ITEM) {
                    Analytics.CustomEvent("IAPBuyItem", new Dictionary<string, object> { { "itemId", iapElement.id } });
                    // Gems are removed and the buy counted only when AddItems reports success, so
                    // a failed add costs nothing.
                    if (GameManager.instance.inventoryManager.AddItems(iapElement.items, 0)) {
                        GameManager.instance.RemoveGems(iapElement.price);
                        iapElement.buyCount++;
                    }
                }
            }
            else {
                GameManager.instance.ShowOverlayInfoWithBg(
                    LocalizationManager.GetTranslation("Dynamic/Not enough gem."));
            }
        }

        // Runs after every branch, so a reached limit disables the button right away.
        UpdateState();
    }
}

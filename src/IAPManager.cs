/*
 * Runs the gem shop. It builds shop rows from the catalogue, starts Unity IAP with five consumable
 * gem products, begins purchases from UI buttons and credits gems when the store reports a
 * purchase. Only the first instance survives Awake, and the store controller is static, so Start
 * skips initialization when a controller already exists. When initialization succeeds, the store's
 * localized prices are written into catalogue entries 1 to 5 and every shop row is told to
 * refresh. It also accepts redeem codes tied to the first five characters of the device
 * identifier, keeps the used codes to reject repeats, and saves the game after each credit.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;

    /// <summary>
    /// Static so they outlive this component and scene reloads; IsInitialized needs both of them
    /// set, and OnInitialized is the only place that sets them.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Product ids registered with the store in InitializePurchasing and used as keys into
    /// gemValues; ProcessPurchase only credits ids found there.
    /// </summary>
    public static string keyGem1 = "gem1";
    public static string keyGem2 = "gem2";
    public static string keyGem3 = "gem3";
    public static string keyGem4 = "gem4";
    public static string keyGem5 = "gem5";

    public Transform iapElementsContainerTransform;
    public GameObject iapElementPrefab;
    public TextMeshProUGUI uuidText;
    public TextMeshProUGUI currentGemCountText;
    public TMP_InputField redeemCodeInputField;

    public bool isInitializeSuccess;
    /// <summary>
    /// Codes are added upper-cased, and RedeemCodeButton compares the upper-cased input against
    /// them, so a code typed in any case counts as the same code.
    /// </summary>
    public List<string> usedRedeemCodes = new List<string>();

    /// <summary>
    /// Gems paid out per product id, filled in Awake. ProcessPurchase uses it both to recognize a
    /// product and to get the amount to credit.
    /// </summary>
    Dictionary<string, int> gemValues = new Dictionary<string, int>();
    public GameObject gemTutorialPanelGo;
    public TextMeshProUGUI gemTutorialPanelGemAmountText;

    void Awake()
    {
        // A second copy destroys its own GameObject and returns before filling gemValues or
        // touching the UI, so the first instance stays the one in use.
        if (instance != null)
        {
            Destroy(gameObject);
             
            return;
        }
        instance = this;



        gemValues.Add(keyGem1, 200);
        gemValues.Add(keyGem2, 600);
        gemValues.Add(keyGem3, 1300);
        gemValues.Add(keyGem4, 3000);
        gemValues.Add(keyGem5, 7000);

        gemTutorialPanelGo.SetActive(false);

        // Shows the first five characters of the device identifier, which are the same five
        // characters RedeemCodeButton hashes to get the prefix a valid code must start with.
        uuidText.text = SystemInfo.deviceUniqueIdentifier.Substring(0, 5);
    }

    /// <summary>
    /// Builds a code as the first five hex characters of the SHA-512 of the upper-cased device
    /// code, followed by StringUtil.Crypt of the amount with its last character removed.
    /// RedeemCodeButton reverses this by appending "=" before decrypting the tail, so both ends
    /// must change together.
    /// </summary>
    private string GenerateRedeemCodeFromDeviceCode(string _deviceCode, string gemAmount)
    {
        string gemAmountCrypted = StringUtil.Crypt(gemAmount);
        string tempString = GenerateSHA512String(_deviceCode.ToUpper()).Substring(0, 5) + gemAmountCrypted;
        return tempString.Remove(tempString.Length - 1);
    }

    public void RedeemCodeButton()
    {
        // Expected prefix: upper-case hex SHA-512 of the first five characters of the upper-cased
        // device identifier, cut to five characters. It matches GenerateRedeemCodeFromDeviceCode
        // when that method is given those same five characters.
        string myCodeCheck = GenerateSHA512String(SystemInfo.deviceUniqueIdentifier.ToUpper().Substring(0, 5)).Substring(0, 5);
        bool isUsed = usedRedeemCodes.Contains(redeemCodeInputField.text.ToUpper());
        // The && chain stops at the length test, so Substring(0, 5) never runs on input shorter
        // than five characters. The prefix is compared upper-cased, so lower-case input with the
        // right prefix is still accepted.
        if (redeemCodeInputField.text.Length >= 5 && !isUsed && redeemCodeInputField.text.ToUpper().Substring(0, 5) == myCodeCheck)
        {
            // The tail after the first five characters is decrypted with "=" put back, then parsed
            // as a decimal gem count. The tail keeps the case it was typed in. A tail that does
            // not decrypt to digits makes int.Parse throw a FormatException, which nothing here
            // catches, so no message is shown.
            int gemAmount = int.Parse(StringUtil.Decrypt(redeemCodeInputField.text.Substring(5) + "="));
            GameManager.instance.ShowOverlayInfoWithBg(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x gems."), gemAmount));
            GameManager.instance.AddGems(gemAmount);
            // The code is recorded before saving, so the saved state holds the credited gems and
            // the used code together.
            usedRedeemCodes.Add(redeemCodeInputField.text.ToUpper());
            UpdateGemsText();
            SaveManager.Save(GameManager.instance);
        }
        else
        {
            GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Invalid or already used code!"));
        }
    }
    /// <summary>
    /// Hashes the UTF-8 bytes of the input and returns the 64-byte digest as 128 upper-case hex
    /// characters.
    /// </summary>
    public static string GenerateSHA512String(string inputString)
    {
        System.Security.Cryptography.SHA512 sha512 = System.Security.Cryptography.SHA512.Create();
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(inputString);
        byte[] hash = sha512.ComputeHash(bytes);
        return GetStringFromHash(hash);
    }
    private static string GetStringFromHash(byte[] hash)
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" writes each byte as two upper-case hex digits, for example 10 becomes "0A".
            // That upper case is what lets the upper-cased user input match the prefix.
            result.Append(hash[i].ToString("X2"));
        }

        return result.ToString();
    }

    public void UpdateGemsText()
    {
        currentGemCountText.text = GameManager.instance.GetCurrentGemAmount().ToString();
    }

    /// <summary>
    /// Removes the container's current rows first, so calling this again does not duplicate them.
    /// Unity's Destroy takes effect at the end of the frame, which keeps the transform loop working
    /// while the rows are destroyed.
    /// </summary>
    public void AddIapElements()
    {

        foreach (Transform item in iapElementsContainerTransform)
        {
            Destroy(item.gameObject);
        }

        foreach (IAPElement element in GameManager.instance.iapElementManager.elements)
        {
            GameObject iapElementUiGo = Instantiate(iapElementPrefab, this.iapElementsContainerTransform);
            // Each row is created from the prefab and must carry an IAPElementUi; UpdateElements
            // later depends on every child having one.
            iapElementUiGo.GetComponent<IAPElementUi>().Init(element);
        }



    }


    void Start()
    {

        // Rows are built before store initialization starts, so when OnInitialized calls
        // UpdateElements there are rows to refresh.
        AddIapElements();

        if (m_StoreController == null)
        {

            InitializePurchasing();
        }
    }

    /// <summary>
    /// Registers the five gem ids as consumables and starts Unity IAP. The call is asynchronous:
    /// the result comes back through OnInitialized or OnInitializeFailed on this listener.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(keyGem1, ProductType.Consumable);
        builder.AddProduct(keyGem2, ProductType.Consumable);
        builder.AddProduct(keyGem3, ProductType.Consumable);
        builder.AddProduct(keyGem4, ProductType.Consumable);
        builder.AddProduct(keyGem5, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    /// <summary>
    /// Buy1 to Buy5 map one to one onto keys gem1 to gem5, for UI buttons that take no parameter.
    /// </summary>
    public void Buy1()
    {
        BuyProductID(keyGem1);


    }
    public void Buy2()
    {
        BuyProductID(keyGem2);
    }
    public void Buy3()
    {
        BuyProductID(keyGem3);
    }
    public void Buy4()
    {
        BuyProductID(keyGem4);
    }
    public void Buy5()
    {
        BuyProductID(keyGem5);
    }
    /// <summary>
    /// Starts a purchase only when the store is initialized and the product exists and is
    /// available. Otherwise it logs, and shows a message to the player only in the not-initialized
    /// case. The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not available, please try again later and make sure you are connected to the internet."));
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Store callback after UnityPurchasing.Initialize succeeds; it stores the controller, then
    /// fills prices and refreshes the rows.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        isInitializeSuccess = true;
        UpdateLocalizedTexts();
    }

    /// <summary>
    /// Does nothing until the store is initialized. It then dereferences GetById(1) to GetById(5)
    /// and each product's metadata directly, so those catalogue ids and all five store products
    /// must exist or a NullReferenceException is thrown.
    /// </summary>
    public void UpdateLocalizedTexts()
    {
        if (!IsInitialized())
        {
            return;
        }
        GameManager.instance.iapElementManager.GetById(1).localizedPriceString = m_StoreController.products.WithID(keyGem1).metadata.localizedPriceString;
        GameManager.instance.iapElementManager.GetById(2).localizedPriceString = m_StoreController.products.WithID(keyGem2).metadata.localizedPriceString;
        GameManager.instance.iapElementManager.GetById(3).localizedPriceString = m_StoreController.products.WithID(keyGem3).metadata.localizedPriceString;
        GameManager.instance.iapElementManager.GetById(4).localizedPriceString = m_StoreController.products.WithID(keyGem4).metadata.localizedPriceString;
        GameManager.instance.iapElementManager.GetById(5).localizedPriceString = m_StoreController.products.WithID(keyGem5).metadata.localizedPriceString;
        UpdateElements();
    }

    /// <summary>
    /// Every child of the container must have an IAPElementUi component, which holds for rows made
    /// by AddIapElements.
    /// </summary>
    void UpdateElements()
    {
        if(iapElementsContainerTransform == null)
        {
            return;
        }
        foreach (Transform item in iapElementsContainerTransform)
        {
            item.GetComponent<IAPElementUi>().UpdateState();
        }
       
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Credits gems for known product ids, tells the player, and saves. Both branches return
    /// Complete, which tells Unity IAP the purchase is finished, so an unrecognized product is only
    /// reported and is not delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (gemValues.ContainsKey(args.purchasedProduct.definition.id))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameManager.instance.AddGems(gemValues[args.purchasedProduct.definition.id]);
          
            string overlayInfoString = string.Format(LocalizationManager.GetTranslation("Dynamic/You got x gems. Thank you for the purchase!"), gemValues[args.purchasedProduct.definition.id]);

            // The largest pack, gem5, gets an extra translated message appended after the
            // thank-you text.
            if(args.purchasedProduct.definition.id == "gem5")
            {
                overlayInfoString += LocalizationManager.GetTranslation("Dynamic/Please send me a screenshot from the google");
            }

            GameManager.instance.ShowOverlayInfoWithBg(overlayInfoString);
            SaveManager.Save(GameManager.instance);
        }
        else
        {
            GameManager.instance.ShowOverlayInfoWithBg(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Shows the store-specific product id and the failure reason to the player as untranslated
        // text.
        GameManager.instance.ShowOverlayInfoWithBg(string.Format("Purchase failed. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void ShowGemTutorialPanel(int gemAmount)
    {
        // Resets the panel's anchored position to the anchor point before showing it, whatever
        // position it had before.
        gemTutorialPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        gemTutorialPanelGemAmountText.text = "You found " + gemAmount.ToString() + " gems!";
        gemTutorialPanelGo.SetActive(true);
    }

    public void HideGemTutorialPanel()
    {
        gemTutorialPanelGo.SetActive(false);
    }

    /// <summary>
    /// Closes the popup and the tutorial panel first, then opens the quest panel on the view keyed
    /// "gems".
    /// </summary>
    public void ShowGemsPanel()
    {
        GameManager.instance.CloseBetaEndPopup();
        HideGemTutorialPanel();
        GameManager.instance.OpenQuestPanel("gems");

    }

}

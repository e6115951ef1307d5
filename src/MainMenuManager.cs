/*
 * Drives the main menu of a two-hero game. Awake finds scene objects by name, and Start sets panel
 * visibility, the menu music and the Continue/New/Exit layout for the active save profile. A new
 * game runs through NewGame, then the confirm panel if needed, hero customization,
 * SaveCustomizedData and the timed intro, and ends in StartNewGame, which hands the chosen stats,
 * avatars and names to SaveManager. Continue may first open a rating prompt, then loads the save
 * after the menu music fades. Profile selection, rating, feedback mail, sharing and outside links
 * are separate button handlers that record Unity Analytics events and store state through
 * SaveManager's profile record.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using I2.Loc;
using Newtonsoft.Json;
using TMPro;
using UnityEngine.Analytics;
using UnityEngine.U2D;

public class MainMenuManager : MonoBehaviour
{

    public Canvas mainCanvas;

    private AudioManager audioManager;
    
    private GameObject newGameButton;
    private GameObject continueButton;
    private GameObject exitButton;
    public GameObject skipButton;
    

    private GameObject areYouSurePanel;

    private GameObject heroCustomizePanelNameOnly;
    public GameObject introPanel;

    private InputField inputFieldLeft;
    private InputField inputFieldRight;

    private Text introText;
    public RectTransform introTextRT;

    private GameObject titleText;

    /// <summary>
    /// Baseline stats set in the Inspector. RemoveFromPower and RemoveFromDex never let a hero's
    /// stat drop below these values.
    /// </summary>
    public Stat leftPlayerDefaultStat;
    public Stat rightPlayerDefaultStat;

    /// <summary>
    /// Working stats for the left hero. Awake recreates them, and StartNewGame passes them to
    /// SaveManager.NewGame with the chosen name, sex and avatar.
    /// </summary>
    public Stat leftPlayerStat;
    public int maxPointsLeft = 20;
    /// <summary>
    /// Points still free to spend. Each AddTo call takes one and each RemoveFrom call gives one
    /// back, so spent points plus this value stay at the starting 20.
    /// </summary>
    public int remainingPointsLeft = 20;

    public Stat rightPlayerStat;
    public int maxPointsRight = 20;
    public int remainingPointsRight = 20;

    // Scroll Rect
    public RawImage image;
    public RectTransform imageParent;
    public AspectRatioFitter imageFitter;

    public Image leftAvatarImage;
    public Image rightAvatarImage;
    
    public SpriteAtlas avatarAtlas;
    /// <summary>
    /// Holds every sprite in the atlas; Awake splits them by sprite name into the male and female
    /// lists below.
    /// </summary>
    private Sprite[] avatarSpriteArray;

    private List<Sprite> avatarSpriteArrayMale = new List<Sprite>();
    private List<Sprite> avatarSpriteArrayFemale = new List<Sprite>();
    
    /// <summary>
    /// Sex 0 selects the male list and any other value selects the female list, and the index
    /// points into that list. Awake reads avatarSpriteArrayMale[12] for the right hero's start
    /// index, so the atlas needs at least 13 male sprites.
    /// </summary>
    private int leftAvatarSex = 0;
    private int leftAvatarIndex = 6;

    private int rightAvatarSex = 0;
    private int rightAvatarIndex = 12;


    public GameObject indieGogoPanelGO;

    public GameObject indieGogoSmallPanelGO;

    public GameObject surveyButtonGo;

    public GameObject shareButtonGo;

    public GameObject rateButtonGo;

    public GameObject facebookButtonGo;

    public TextMeshProUGUI versionText;

    public GameObject aboutMePanelGo;

    public GameObject aboutMeButtonGo;
    private bool isRated;

    public GameObject ratePanelGo;

    public RateStar star1;

    public RateStar star2;

    public RateStar star3;

    public RateStar star4;

    public RateStar star5;

    public GameObject rateAtStorePanelGo;

    public GameObject sendFeedbackPanelGo;

    public GameObject rateStep1PanelGo;

    public GameObject infoBarGo;

    public GameObject buttonChangeProfileGo;
    public GameObject selectProfilePanelGo;

    public TextMeshProUGUI profile1Text;
    
    public TextMeshProUGUI profile2Text;
    
    public TextMeshProUGUI profile3Text;
    
    public Button profile1Button;
    public Button profile2Button;
    public Button profile3Button;

    public GameObject invalidSaveFilePanelGo;

    public TextMeshProUGUI selectedProfileText;
    
    /// <summary>
    /// Fills the three profile labels with their last-played time, formatted for the current UI
    /// culture, then fades the panel in.
    /// </summary>
    public void OpenSelectProfilePanel()
    {
        Analytics.CustomEvent("OpenSelectProfilePanel");
        SaveFileProfiles saveFileProfiles = SaveManager.GetSaveProfiles();
        
        System.Globalization.DateTimeFormatInfo dateTimeFormat = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat;

        // DateTime.MinValue means profile 1 has no recorded time. The write time of its save file
        // is shown instead, and "Never" appears only when that file is missing as well.
        if(saveFileProfiles.profile1LastPlayedDateTime != DateTime.MinValue)
        {
            profile1Text.text = "<b>" + LocalizationManager.GetTranslation("Dynamic/Profile") + " 1</b>\n" + LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + saveFileProfiles.profile1LastPlayedDateTime.ToString(dateTimeFormat);
        }
        else
        {
            if (File.Exists(Application.persistentDataPath + SaveManager.GetProfilePath(1) + "/savedGames.gd"))
            {
                DateTime lastModifiedDateTime =  File.GetLastWriteTime(Application.persistentDataPath + SaveManager.GetProfilePath(1) + "/savedGames.gd");
                
                profile1Text.text = "<b>" + LocalizationManager.GetTranslation("Dynamic/Profile") + " 1</b>\n" + LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + lastModifiedDateTime.ToString(dateTimeFormat);
            }
            else
            {
                profile1Text.text = "<b>" + LocalizationManager.GetTranslation("Dynamic/Profile") + " 1</b>\n" + LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + LocalizationManager.GetTranslation("Dynamic/Never");
            }
        }
        
        // Profiles 2 and 3 are checked through an existence flag, with no fallback to the file
        // time.
        if(saveFileProfiles.isProfile2Exists)
        {
            profile2Text.text = "<b>" + LocalizationManager.GetTranslation("Dynamic/Profile") + " 2</b>\n" + LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + saveFileProfiles.profile2LastPlayedDateTime.ToString(dateTimeFormat);
        }
        else
        {
            profile2Text.text = "<b>" + LocalizationManager.GetTranslation("Dynamic/Profile") + " 2</b>\n" + LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + LocalizationManager.GetTranslation("Dynamic/Never");
        }
        
        if(saveFileProfiles.isProfile3Exists)
        {
            profile3Text.text = "<b>" + LocalizationManager.GetTranslation("Dynamic/Profile") + " 3</b>\n" + LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + saveFileProfiles.profile3LastPlayedDateTime.ToString(dateTimeFormat);
        }
        else
        {
            profile3Text.text = "<b>" + LocalizationManager.GetTranslation("Dynamic/Profile") + " 3</b>\n" + LocalizationManager.GetTranslation("Dynamic/Last Played") + ": " + LocalizationManager.GetTranslation("Dynamic/Never");
        }
        
        // Alpha is set to 0 before activation so the panel does not show at full opacity for a
        // frame before the 0.3 second fade starts.
        selectProfilePanelGo.GetComponent<CanvasGroup>().alpha = 0f;
        selectProfilePanelGo.SetActive(true);
        selectProfilePanelGo.GetComponent<CanvasGroup>().DOFade(1f, .3f);
    }
    
    public void CloseSelectProfilePanel()
    {
        // Deactivation waits until the fade ends; deactivating at once would cut the fade off.
        selectProfilePanelGo.GetComponent<CanvasGroup>().DOFade(0, .3f).OnComplete(delegate {
            selectProfilePanelGo.SetActive(false);
        });
    }
    
    public void SelectProfile(int _profileNumber)
    {
        string key = "SelectProfile";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("profileNumber", _profileNumber);
        Analytics.CustomEvent(key, parameters);
        SaveFileProfiles saveFileProfiles = SaveManager.GetSaveProfiles();
        // The choice is stored before the refreshes below, because UpdateSelectedProfileText reads
        // the number back from SaveManager.GetSaveProfiles.
        saveFileProfiles.selectedProfileNumber = _profileNumber;
        SaveManager.SetSaveProfiles(saveFileProfiles);
        UpdateSelectedProfileText();
        UpdateMainButtons();
        CloseSelectProfilePanel();
    }

    public void UpdateSelectedProfileText()
    {
        SaveFileProfiles saveFileProfiles = SaveManager.GetSaveProfiles();
        selectedProfileText.text = LocalizationManager.GetTranslation("Dynamic/Profile") + ": " + saveFileProfiles.selectedProfileNumber;
    }

    /// <summary>
    /// Hides all three buttons first, then lays them out again. With a save, Continue sits on top
    /// of a three-button stack. Without one, Continue stays hidden and New Game and Exit move to a
    /// two-button layout.
    /// </summary>
    public void UpdateMainButtons()
    {
        continueButton.SetActive(false);
        newGameButton.SetActive(false);
        exitButton.SetActive(false);
        
        if (SaveManager.IsSaveExists())
        {
            newGameButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -318f);
            continueButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -211f);
            exitButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -433f);
                
            continueButton.SetActive(true);
            newGameButton.SetActive(true);
            exitButton.SetActive(true);
        }
        else
        {
            newGameButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -275f);
            exitButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -400f);

            continueButton.SetActive(false);
            newGameButton.SetActive(true);
            exitButton.SetActive(true);
        }
    }

    /// <summary>
    /// Marks the profile as rated, so CheckRatePanel stops prompting, then shows the chosen star
    /// count. Every RateStar receives the same amount.
    /// </summary>
    public void SelectStar(int _amount)
    {
        SaveFileProfiles saveFileProfiles = SaveManager.GetSaveProfiles();
        saveFileProfiles.isRated = true;
        SaveManager.SetSaveProfiles(saveFileProfiles);
        
        string key = "SelectStar";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("amount", _amount);
        Analytics.CustomEvent(key, parameters);
        isRated = true;

        rateStep1PanelGo.SetActive(false);
        star1.Selected(_amount);
        star2.Selected(_amount);
        star3.Selected(_amount);
        star4.Selected(_amount);
        star5.Selected(_amount);

        // Only a full five stars leads to the store panel. One to four stars open the feedback
        // panel; for example, 4 shows sendFeedbackPanelGo.
        if (_amount >= 5)
        {
            // Open Panel to rate Out Store
            rateAtStorePanelGo.SetActive(true);
            sendFeedbackPanelGo.SetActive(false);
        }
        else
        {
            rateAtStorePanelGo.SetActive(false);
            sendFeedbackPanelGo.SetActive(true);
        }
    }

    /// <summary>
    /// Resets every star to 0 and shows step 1 with both follow-up panels hidden, so SelectStar
    /// decides which follow-up appears.
    /// </summary>
    public void OpenRatePanel()
    {
        Analytics.CustomEvent("OpenRatePanel");
        isRated = false;
        
        star1.Selected(0);
        star2.Selected(0);
        star3.Selected(0);
        star4.Selected(0);
        star5.Selected(0);
        
        ratePanelGo.SetActive(true);

        rateStep1PanelGo.SetActive(true);
        rateAtStorePanelGo.SetActive(false);
        sendFeedbackPanelGo.SetActive(false);
    }

    /// <summary>
    /// The three Close handlers differ only in the analytics event name, which records the step at
    /// which the player left the rating flow.
    /// </summary>
    public void CloseRatePanelAfterGoodRate()
    {
        Analytics.CustomEvent("CloseRatePanelAfterGoodRate");
        ratePanelGo.SetActive(false);
    }
    public void CloseRatePanelAfterBadRate()
    {
        Analytics.CustomEvent("CloseRatePanelAfterBadRate");
        ratePanelGo.SetActive(false);
    }
    public void CloseRatePanelAtStep1()
    {
        Analytics.CustomEvent("CloseRatePanelAtStep1");
        ratePanelGo.SetActive(false);
    }

    public void SendFeedbackFromRatePanel()
    {
        ratePanelGo.SetActive(false);
        Analytics.CustomEvent("SendFeedbackFromRatePanel");
        // The mail subject carries the app version, the postfix from GetEmailSubjectPostfix and
        // the platform name, with %20 encoding each space.
        Application.OpenURL("mailto:feedback@studio.example?subject=Feedback%20(v" + Application.version + GetEmailSubjectPostfix() + "%20" + Application.platform + ")");
    }

    public void SendFeedbackFromMainMenuContactButton()
    {
        Analytics.CustomEvent("SendFeedbackFromMainMenuContactButton");
        // Uses the same subject layout as the rate-panel mail but with a Contact prefix, so the
        // two kinds of mail can be told apart.
        Application.OpenURL("mailto:feedback@studio.example?subject=Contact%20(v" + Application.version + GetEmailSubjectPostfix() + "%20" + Application.platform + ")");
    }

    /// <summary>
    /// Check how popular the save file is. Add it to the subject because of easier segmenting during email review.
    /// </summary>
    /// <returns>Subject postfix</returns>
    private string GetEmailSubjectPostfix()
    {
        // Reads currentSaveFilePermanent, which Start loads. For example, 40 slots plus 15 storage
        // slots is 55, over 50, so the result is ".i". With 30 plus 10 slots and exactly 100 gems
        // the result stays ".n", because both tests are strict.
        string postfix = ".n";
        if (currentSaveFilePermanent.numberOfSlots + currentSaveFilePermanent.numberOfSlotsForStorage > 50 || currentSaveFilePermanent.gemAmount > 100)
        {
            postfix = ".i";
        }

        return postfix;
    }

    public void RateButtonPressAfterGoodRate()
    {
        ratePanelGo.SetActive(false);
        Analytics.CustomEvent("RateButtonPressAfterGoodRate");
        // Android and the Windows editor open the Android store page, and iPhone opens the iOS
        // store. Any other platform opens nothing.
        if (Application.platform == RuntimePlatform.Android  || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.dungeoncrawler");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idAPP_STORE_ID");
        }
    }

    public void OpenPatreonUrl()
    {
        Analytics.CustomEvent("OpenPatreonUrl");
        // Each of the three support links swaps the large panel for the small one before opening
        // the external page.
        indieGogoPanelGO.SetActive(false);
        indieGogoSmallPanelGO.SetActive(true);
        Application.OpenURL(
            "https://www.patreon.com/example_creator");
    }

    public void OpenIndieGogoUrl()
    {
        Analytics.CustomEvent("OpenPlayStore");
        indieGogoPanelGO.SetActive(false);
        indieGogoSmallPanelGO.SetActive(true);
        Application.OpenURL(
            "https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
    }

    public void OpenPaypalDonationUrl()
    {
        Analytics.CustomEvent("OpenPaypalDonationUrl");
        indieGogoPanelGO.SetActive(false);
        indieGogoSmallPanelGO.SetActive(true);
        Application.OpenURL(
            "https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=PAYPAL_BUSINESS_ID&item_name=Moonshades+game+donation&currency_code=USD&source=game");
    }

    public void OpenSurveyUrl()
    {
        Analytics.CustomEvent("OpenSurveyUrl");
        Application.OpenURL("https://goo.gl/forms/SURVEY_FORM_ID");
    }

    public void OpenFacebookUrl()
    {
        Analytics.CustomEvent("OpenFacebookUrl");
        Application.OpenURL("https://www.facebook.com/example_page/");
    }

    // AVATAR CHANGE METHODS -------------------

    //--------- SEX CHANGE -----------
    /// <summary>
    /// Left avatar sex should be handled with index (male = 0, female = 1)
    /// </summary>
    public void ChangleLeftAvatarSex(int sex)
    {
        // Changing sex restarts at index 0, because the old index could lie past the end of the
        // other list.
        leftAvatarSex = sex;
        leftAvatarIndex = 0;
        if (leftAvatarSex == 0)
        {
            // male
            leftAvatarImage.sprite = avatarSpriteArrayMale[leftAvatarIndex];
        }
        else
        {
            // female
            leftAvatarImage.sprite = avatarSpriteArrayFemale[leftAvatarIndex];
        }
    }

    /// <summary>
    /// Right avatar sex should be handled with index (male = 0, female = 1)
    /// </summary>
    public void ChangleRightAvatarSex(int sex)
    {
        // Same reset to index 0 as the left avatar, for the right hero.
        rightAvatarSex = sex;
        rightAvatarIndex = 0;
        if (rightAvatarSex == 0)
        {
            // male
            rightAvatarImage.sprite = avatarSpriteArrayMale[rightAvatarIndex];
        }
        else
        {
            // female
            rightAvatarImage.sprite = avatarSpriteArrayFemale[rightAvatarIndex];
        }
    }

    /// <summary>
    /// Both left-hero arrow handlers go through this method, so the index wraps within the list for
    /// the current sex.
    /// </summary>
    private List<Sprite> GetLeftAvatarSprites()
    {
        if (leftAvatarSex == 0)
        {
            return avatarSpriteArrayMale;
        }
        else
        {
            return avatarSpriteArrayFemale;
        }
    }
    
    private List<Sprite> GetRightAvatarSprites()
    {
        if (rightAvatarSex == 0)
        {
            return avatarSpriteArrayMale;
        }
        else
        {
            return avatarSpriteArrayFemale;
        }
    }
    
    /// <summary>
    /// Change the left hero avatar with 1 to left.
    /// </summary>
    public void ChangeLeftAvatarLeft()
    {
        audioManager.UiCommonClick();
        // Wraps around. At index 0 the previous avatar is the last in the list; with 10 sprites, 0
        // becomes 9.
        if (leftAvatarIndex > 0)
        {
            leftAvatarIndex--;
        }
        else
        {
            leftAvatarIndex = GetLeftAvatarSprites().Count - 1;
        }

        leftAvatarImage.sprite = GetLeftAvatarSprites()[leftAvatarIndex];
    }

    /// <summary>
    /// Change the left hero avatar with 1 to right.
    /// </summary>
    public void ChangeLeftAvatarRight()
    {
        audioManager.UiCommonClick();
        // Wraps the other way. With 10 sprites, index 9 goes back to 0.
        if (leftAvatarIndex < GetLeftAvatarSprites().Count - 1)
        {
            leftAvatarIndex++;
        }
        else
        {
            leftAvatarIndex = 0;
        }

        leftAvatarImage.sprite = GetLeftAvatarSprites()[leftAvatarIndex];
    }

    /// <summary>
    /// Change the right hero avatar with 1 to left.
    /// </summary>
    public void ChangeRightAvatarLeft()
    {
        // Mirrors ChangeLeftAvatarLeft, using the right hero's sex and index.
        audioManager.UiCommonClick();
        if (rightAvatarIndex > 0)
        {
            rightAvatarIndex--;
        }
        else
        {
            rightAvatarIndex = GetRightAvatarSprites().Count - 1;
        }

        rightAvatarImage.sprite = GetRightAvatarSprites()[rightAvatarIndex];
        
    }

    /// <summary>
    /// Change the right hero avatar with 1 to right.
    /// </summary>
    public void ChangeRightAvatarRight()
    {
        audioManager.UiCommonClick();
        if (rightAvatarIndex < GetRightAvatarSprites().Count - 1)
        {
            rightAvatarIndex++;
        }
        else
        {
            rightAvatarIndex = 0;
        }

        rightAvatarImage.sprite = GetRightAvatarSprites()[rightAvatarIndex];
    }

    //----------------- START -------------------
    public void Awake()
    {
        invalidSaveFilePanelGo.SetActive(false);
        
        // A missing "audio" key reads as 0, so sound plays by default. Any other stored value
        // pauses all audio.
        if (PlayerPrefs.GetInt("audio", 0) == 0)
        {
            AudioListener.pause = false;
        }
        else
        {
            AudioListener.pause = true;
        }
			Application.targetFrameRate = 60;

        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        newGameButton = GameObject.Find("ButtonNew");
        continueButton = GameObject.Find("ButtonContinue");
        exitButton = GameObject.Find("ButtonExit");

        titleText = GameObject.Find("TitleText");

        areYouSurePanel = GameObject.Find("AreYouSurePanel");
        heroCustomizePanelNameOnly = GameObject.Find("HeroCustomizePanelNameOnly");
        inputFieldLeft = GameObject.Find("InputFieldLeft").GetComponent<InputField>();
        inputFieldRight = GameObject.Find("InputFieldRight").GetComponent<InputField>();

        leftPlayerStat = new Stat();
        rightPlayerStat = new Stat();

        leftAvatarImage = GameObject.Find("LeftAvatarImage").GetComponent<Image>();
        rightAvatarImage = GameObject.Find("RightAvatarImage").GetComponent<Image>();
        avatarAtlas = (SpriteAtlas) Resources.Load("avatarAtlas");
        
        // The array is sized to the atlas sprite count so GetSprites can fill every slot.
        avatarSpriteArray=new Sprite[avatarAtlas.spriteCount];
        avatarAtlas.GetSprites(avatarSpriteArray);
        
        foreach (Sprite sprite in avatarSpriteArray)
        {
            // A sprite whose name contains "m_" anywhere goes to the male list. Every other sprite
            // goes to the female list.
            if (sprite.name.Contains("m_"))
            {
                avatarSpriteArrayMale.Add(sprite);  
            }
            else
            {
                avatarSpriteArrayFemale.Add(sprite);
            }
        }
        
        // Both heroes start with male avatars, at indices 6 and 12.
        leftAvatarImage.sprite = avatarSpriteArrayMale[leftAvatarIndex];
        rightAvatarImage.sprite = avatarSpriteArrayMale[rightAvatarIndex];
    }

    /// <summary>
    /// Add 1 point to the power stat. Limited by the maximum power point.
    /// </summary>
    /// <param name="playerPosition">Decide witch hero has to be addded</param>
    public void AddToPower(string playerPosition)
    {
        // Any value other than "left", including null, acts on the right hero.
        if (playerPosition == "left")
        {
            // Nothing changes and no click plays once the budget is 0, but the texts are still
            // refreshed below. After 20 additions, remainingPointsLeft is 0 and a 21st press has
            // no effect.
            if (remainingPointsLeft > 0)
            {
                audioManager.UiCommonClick();
                leftPlayerStat.power++;
                remainingPointsLeft--;
            }
        }
        else
        {
            if (remainingPointsRight > 0)
            {
                audioManager.UiCommonClick();
                rightPlayerStat.power++;
                remainingPointsRight--;
            }
        }

        UpdateRemainingPointsText();
        UpdatePointTexts();
    }

    /// <summary>
    /// Remove 1 point to the power stat. Limited by the default power point.
    /// </summary>
    /// <param name="playerPosition">Decide witch hero has to be removed</param>
    public void RemoveFromPower(string playerPosition)
    {
        if (playerPosition == "left")
        {
            // A stat can only come down to its default, so only points spent here are refunded.
            // For example, default 5 and current 7 allow two removals.
            if (leftPlayerDefaultStat.power < leftPlayerStat.power)
            {
                audioManager.UiCommonClick();
                leftPlayerStat.power--;
                remainingPointsLeft++;
            }
        }
        else
        {
            if (rightPlayerDefaultStat.power < rightPlayerStat.power)
            {
                audioManager.UiCommonClick();
                rightPlayerStat.power--;
                remainingPointsRight++;
            }
        }

        UpdateRemainingPointsText();
        UpdatePointTexts();
    }

    /// <summary>
    /// Add 1 point to the dexterity stat. Limited by the maximum power point.
    /// </summary>
    /// <param name="playerPosition">Decide witch hero has to be addded</param>
    public void AddToDex(string playerPosition)
    {
        if (playerPosition == "left")
        {
            // Same budget check as AddToPower, applied to dexterity.
            if (remainingPointsLeft > 0)
            {
                audioManager.UiCommonClick();
                leftPlayerStat.dexterity++;
                remainingPointsLeft--;
            }
        }
        else
        {
            if (remainingPointsRight > 0)
            {
                audioManager.UiCommonClick();
                rightPlayerStat.dexterity++;
                remainingPointsRight--;
            }
        }

        UpdateRemainingPointsText();
        UpdatePointTexts();
    }

    /// <summary>
    /// Remove 1 point to the dexterity stat. Limited by the default power point.
    /// </summary>
    /// <param name="playerPosition">Decide witch hero has to be removed</param>
    public void RemoveFromDex(string playerPosition)
    {
        if (playerPosition == "left")
        {
            // Same floor as RemoveFromPower: dexterity never falls below the hero's default.
            if (leftPlayerDefaultStat.dexterity < leftPlayerStat.dexterity)
            {
                audioManager.UiCommonClick();
                leftPlayerStat.dexterity--;
                remainingPointsLeft++;
            }
        }
        else
        {
            if (rightPlayerDefaultStat.dexterity < rightPlayerStat.dexterity)
            {
                audioManager.UiCommonClick();
                rightPlayerStat.dexterity--;
                remainingPointsRight++;
            }
        }

        UpdateRemainingPointsText();
        UpdatePointTexts();
    }
    
    public void UpdateRemainingPointsText()
    {
        // Writes the left hero's budget into the text object named RemainingPointsLeft, looked up
        // by name on every call.
        GameObject.Find("RemainingPointsLeft").GetComponent<Text>().text =
            "Remaining points: " + remainingPointsLeft;
    }

    public void UpdatePointTexts()
    {
        GameObject.Find("TextPowerNrLeft").GetComponent<Text>().text = leftPlayerStat.power.ToString();
        GameObject.Find("TextDexNrLeft").GetComponent<Text>().text = leftPlayerStat.dexterity.ToString();
    }
    
    
    public GameObject aspectRatioMessageGo;

    /// <summary>
    /// Loaded in Start and read by GetEmailSubjectPostfix when building a mail subject.
    /// </summary>
    private SaveFilePermanent currentSaveFilePermanent;
    public void Start()
    {
        if (Application.platform == RuntimePlatform.Android  || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // On Android and in the Windows editor, a camera aspect above 1.86 shows the message.
            // For example, 2.0 shows it and 16:9 (about 1.78) hides it. Every other platform hides
            // it.
            if (Camera.main.aspect > 1.86f)
            {
                aspectRatioMessageGo.SetActive(true);

            }
            else
            {
                aspectRatioMessageGo.SetActive(false);
            }
        }
        else
        {
            aspectRatioMessageGo.SetActive(false);
        }
        
        versionText.text = Application.version;
        UpdateSelectedProfileText();

        // The rate and intro UI start hidden. OpenRatePanel and PlayIntro turn them on.
        ratePanelGo.SetActive(false);
        rateAtStorePanelGo.SetActive(false);
        sendFeedbackPanelGo.SetActive(false);

        introPanel.SetActive(false);
        skipButton.SetActive(false);

        audioManager.PlayAmbientMusicMenu();

        // Lays out the menu buttons for the selected profile before the first frame.
        UpdateMainButtons();

        currentSaveFilePermanent = SaveManager.GetCurrentPermanentSaveFile();
    }

    /// <summary>
    /// Returns true only when it opens the rate prompt. That needs an existing, valid save for the
    /// current profile, a left hero at level 7 or higher, an unrated profile, and a last prompt
    /// more than three days ago.
    /// </summary>
    private bool CheckRatePanel()
    {
        // New save is exists, passes validation (so it can be read) and stars are ranked.
        if (File.Exists(SaveManager.GetFullSavePath() + "/savedGameV2.data") && SaveManager.IsValidSave())
        {
            // The save is parsed with StatusEffectConverter only to read the left hero's level.
            SaveFile savedSaveFile =
                JsonConvert.DeserializeObject<SaveFile>(File.ReadAllText(SaveManager.GetFullSavePath() + "/savedGameV2.data"),
                new StatusEffectConverter());
            
            SaveFileProfiles saveFileProfiles = SaveManager.GetSaveProfiles();

            if (savedSaveFile.leftPlayerStat.level >= 7 && saveFileProfiles.isRated == false && saveFileProfiles.lastRateAskedAt.AddDays(3) < DateTime.Now)
            {
                OpenRatePanel();
                // Storing the current time means the next Continue press within three days skips
                // the prompt and loads the game. A prompt at noon can recur only after noon three
                // days later.
                saveFileProfiles.lastRateAskedAt = DateTime.Now;
                SaveManager.SetSaveProfiles(saveFileProfiles);
                return true;
            }
            return false;
        }

        return false;
    }

    //----------------- NEW GAME -------------------

    public void OpenCustomizeHeroesPanel()
    {
        // Move NewGameHeroCustomizePanelNameOnly down
        heroCustomizePanelNameOnly.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -50f); // -50f
    }

    /// <summary>
    /// These panels are shown and hidden by moving their anchored position on or off screen, so
    /// their objects stay active.
    /// </summary>
    public void CloseCustomizeHeroesPanel()
    {
        // Move NewGameHeroCustomizePanelNameOnly back out of screen
        heroCustomizePanelNameOnly.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 600f);
    }

    //-------------------- ARE YOU SURE PANEL --------------------------

    public void OpenAreYouSurePanel()
    {
        audioManager.UiCommonClick();
        // Move AreYouSurePanel up
        areYouSurePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -212f);
    }

    public void CloseAreYouSurePanel()
    {
        audioManager.UiCommonClick();
        // Move AreYouSurePanel down
        areYouSurePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -820f);
    }

    /// <summary>
    /// Turns on the Loading text, then fades the menu music over half a second before calling
    /// StartNewGame.
    /// </summary>
    public void SkipIntro()
    {
        skipButton.SetActive(false);
        
        GameObject.Find("Loading").GetComponent<Text>().enabled = true;
        audioManager.UiCommonClick();

        audioManager.ambientMusicSource.DOFade(0f, .5f).OnComplete(delegate
        {
            StartNewGame();
        });
    }
    
    /// <summary>
    /// Hides every menu element and fades the intro panel in over 2 seconds. After a further 7
    /// seconds, it scrolls the intro text to y 382 over 40 seconds. The camera's 48 second move to
    /// z 68 runs alongside; when it ends, the music fades and StartNewGame runs, so the intro lasts
    /// about 48.5 seconds unless SkipIntro cuts it short.
    /// </summary>
    private void PlayIntro()
    {
        skipButton.SetActive(true);
        
        newGameButton.SetActive(false);
        continueButton.SetActive(false);
        exitButton.SetActive(false);
        
        surveyButtonGo.SetActive(false);
        shareButtonGo.SetActive(false);
        rateButtonGo.SetActive(false);
        facebookButtonGo.SetActive(false);
        aboutMePanelGo.SetActive(false);
        aboutMeButtonGo.SetActive(false);
        buttonChangeProfileGo.SetActive(false);
        indieGogoSmallPanelGO.SetActive(false);
        indieGogoPanelGO.SetActive(false);
        infoBarGo.SetActive(false);
        aspectRatioMessageGo.SetActive(false);
        
        introPanel.GetComponent<CanvasGroup>().alpha = 0f;
        introPanel.SetActive(true);
        
        introPanel.GetComponent<CanvasGroup>().DOFade(1, 2f).OnComplete(delegate
        {
            introTextRT.DOAnchorPosY(382f, 40).SetDelay(7).SetEase(Ease.Linear);
        });
        
        
        titleText.GetComponent<RectTransform>().DOAnchorPosY(150, .5f).SetEase(Ease.InQuad);
        
        Camera.main.transform.DOLocalMoveZ(68f, 48f).SetEase(Ease.InQuad).OnComplete(delegate {
            
            audioManager.ambientMusicSource.DOFade(0f, .5f).OnComplete(delegate
            {
                StartNewGame();
            });
        });
        
       
    }

    private void StartNewGame()
    {
        // Killing every tween stops the camera move if it is still running. Killed tweens do not
        // fire OnComplete, so after a skip the camera callback cannot call StartNewGame a second
        // time.
        DOTween.KillAll();
        
        audioManager.StopAmbientMusicMenu();
        GameObject.Find("Loading").GetComponent<Text>().enabled = true;
        // Deletes any existing save of the profile before SaveManager.NewGame builds the new one.
        SaveManager.DeleteSaveFile();
		
        newGameButton.SetActive(false);
        continueButton.SetActive(false);
        exitButton.SetActive(false);
	
        leftPlayerStat.avatarIndex = leftAvatarIndex;
        // The int is cast straight to Stat.Sex, so that enum's values must match the 0 and 1 used
        // by the sex change methods.
        leftPlayerStat.sex = (Stat.Sex) leftAvatarSex;
        rightPlayerStat.avatarIndex = rightAvatarIndex;
        rightPlayerStat.sex = (Stat.Sex) rightAvatarSex;
        
        SaveManager.NewGame(leftPlayerStat, rightPlayerStat);
    }

    /// <summary>
    /// Runs from the confirm panel. It hides the menu buttons, closes the confirm panel and opens
    /// customization, going past the existing save.
    /// </summary>
    public void ForceNewGameButton()
    {
        audioManager.UiCommonClick();

        newGameButton.SetActive(false);
        continueButton.SetActive(false);
        exitButton.SetActive(false);

        CloseAreYouSurePanel();
        OpenCustomizeHeroesPanel();
    }

    public void SaveCustomizedData()
    {
        // An empty field keeps whatever name the Stat already holds.
        if (inputFieldLeft.text != "")
        {
            leftPlayerStat.name = inputFieldLeft.text;
        }

        if (inputFieldRight.text != "")
        {
            rightPlayerStat.name = inputFieldRight.text;
        }

        audioManager.UiCommonClick();
        CloseCustomizeHeroesPanel();
        PlayIntro();
    }

    /// <summary>
    /// When the current profile has a save, the are-you-sure panel asks for confirmation first.
    /// Otherwise customization opens directly.
    /// </summary>
    public void NewGame()
    {
        infoBarGo.SetActive(false);
        indieGogoPanelGO.SetActive(false);
        if (SaveManager.IsSaveExists())
        {
            OpenAreYouSurePanel();
        }
        else
        {
            audioManager.UiCommonClick();
            OpenCustomizeHeroesPanel();
        }
    }

    public void OpenIndieGogoPanel()
    {
        // Starts 380 units right of its resting place and slides in over 0.3 seconds. OutBack
        // overshoots slightly before settling.
        indieGogoPanelGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(380, 0);
        indieGogoPanelGO.SetActive(true);
        indieGogoPanelGO.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutBack);
       
    }
    public void CloseIndieGogoPanelButtonClick()
    {
        Analytics.CustomEvent("CloseMatch3Panel");
        PlayerPrefs.SetInt("match3Closed", 1);
        indieGogoPanelGO.SetActive(false);
    }

    public void OpenAboutMePanel()
    {
        Analytics.CustomEvent("OpenAboutMe");
        // Same slide as OpenIndieGogoPanel, starting 1200 units out, with OutQuad, which does not
        // overshoot.
        aboutMePanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(1200, 0);
        aboutMePanelGo.SetActive(true);
        aboutMePanelGo.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.OutQuad);
    }

    public void CloseAboutMeButtonClick()
    {
        Analytics.CustomEvent("CloseAboutMe");
        aboutMePanelGo.SetActive(false);
    }

    //----------------- CONTINUE -------------------
    public void Continue()
    {
        // When CheckRatePanel opens the prompt, this press does nothing more; a later press
        // continues.
        if (CheckRatePanel() == false)
        {
            // Check the file exists
            if (SaveManager.IsSaveExists())
            {
                // An existing but invalid save shows the invalid-file panel and is not loaded.
                if (SaveManager.IsValidSave())
                {
                    audioManager.UiCommonClick();
                
                    GameObject.Find("Loading").GetComponent<Text>().enabled = true;
			
                    newGameButton.SetActive(false);
                    continueButton.SetActive(false);
                    exitButton.SetActive(false);

                    // Loading starts only after the half-second music fade completes.
                    audioManager.ambientMusicSource.DOFade(0f, .5f).OnComplete(delegate { SaveManager.Load(); });
                }
                else
                {
                    invalidSaveFilePanelGo.SetActive(true);
                    Debug.Log("SaveFile is not valid");
                }
            }
        }
    }

    public void ShareButtonPress()
    {
        Analytics.CustomEvent("ShareButtonPress");
        // Uses the same platform split as RateButtonPress, sharing a store link for Android or
        // iOS. Other platforms share nothing.
        if (Application.platform == RuntimePlatform.Android  || Application.platform == RuntimePlatform.WindowsEditor)
        {
            new NativeShare().SetSubject("Moonshades: a dungeon crawler RPG")
                .SetText(
                    "Moonshades is a dungeon crawler role-playing game to restore the immersive atmosphere and experience of the old-school RPG's. " +
                    "https://play.google.com/store/apps/details?id=com.example.dungeoncrawler").Share();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            new NativeShare().SetSubject("Moonshades: a dungeon crawler RPG")
                .SetText(
                    "Moonshades is a dungeon crawler role-playing game to restore the immersive atmosphere and experience of the old-school RPG's. " +
                    "https://apps.apple.com/app/idAPP_STORE_ID").Share();
        }
    }

    public void RateButtonPress()
    {
        Analytics.CustomEvent("RateButtonPress");
        if (Application.platform == RuntimePlatform.Android  || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.dungeoncrawler");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idAPP_STORE_ID");
        }
    }

    public void ExitGame()
    {
        audioManager.UiCommonClick();
        // Application.Quit has no effect when running inside the editor.
        Application.Quit();
    }


    public void GraphicsLevelChanged(int level)
    {

    }
}

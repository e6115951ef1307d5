/*
 * Connects the game to Google Play Games leaderboards. Awake activates the Play Games platform so
 * Unity's Social calls go through it. AuthenticateUser signs the player in and stores the outcome
 * in PlayerPrefs. ShowLeaderboard posts current scores and opens the leaderboard UI, or signs the
 * player in first and then returns to itself. Scores are read from GameManager's two player
 * managers, its daily dungeon manager and its character sheet manager.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayManager: MonoBehaviour
{
    /// <summary>
    /// Set to true only after a successful sign-in and never cleared here; ShowLeaderboard uses it
    /// to choose between posting scores and signing in.
    /// </summary>
    public bool isUserAuthenticated;
    void Awake()
    {
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
        PlayGamesPlatform.DebugLogEnabled = false; 
        PlayGamesPlatform.Activate();  
    }
    // Start is called before the first frame update
    void Start()
    {
       
    }

    public void AuthenticateUser(bool showLeaderboardAfterAuth = false)
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if(success)
            {
                isUserAuthenticated = true;
                // On this path ShowLeaderboard finds the flag already set, so it posts scores
                // rather than signing in again.
                if(showLeaderboardAfterAuth)
                {
                    ShowLeaderboard();
                }
                PlayerPrefs.SetInt("isUserCancelledLogin", 0);
            }
            else
            {
                // Any failed sign-in stores 1, so a failure is recorded the same way as a cancel.
                PlayerPrefs.SetInt("isUserCancelledLogin", 1);
            }
        });
    }

    public void PostScores()
    {
        //Post Total Kills
        Social.ReportScore((int)GameManager.instance.leftPlayerManager.stat.killsCount + (int)GameManager.instance.rightPlayerManager.stat.killsCount, "LEADERBOARD_TOTAL_KILLS_ID", (bool success) => {

        });

        //We could change it into one leaderboard but I don't know that I would like to merge it. because it for seperate stuff
        //Post Damage
        float dmg = GameManager.instance.leftPlayerManager.stat.highestDamage;
        // Posts the better of the two players; for example, 120.7 and 95 give 120 after the long
        // cast truncates the fraction.
        if (GameManager.instance.rightPlayerManager.stat.highestDamage > dmg)
        {
            dmg = GameManager.instance.rightPlayerManager.stat.highestDamage;
        }

        Social.ReportScore((long)(dmg), "LEADERBOARD_SINGLES_DAMAGE_ID", (bool success) => {

        });

        //Post Dungeon Completition
        Social.ReportScore(GameManager.instance.dailyDungeonManager.GetById(1).timesCompletedHard, "LEADERBOARD_DUNGEON_DEPTH_ID", (bool success) => {

        });

        //Post Player Level
        float lvl = GameManager.instance.leftPlayerManager.stat.level;
        if (GameManager.instance.rightPlayerManager.stat.level > lvl)
        {
            lvl = GameManager.instance.rightPlayerManager.stat.level;
        }

        Social.ReportScore((int)(lvl), "LEADERBOARD_SINGLE_LEVEL_ID", (bool success) => {

        });

        //Post Gear Score
        Social.ReportScore(GameManager.instance.characterSheetManager.GetGearScoreForLeft() + GameManager.instance.characterSheetManager.GetGearScoreForRight(), "LEADERBOARD_HIGHEST_GEARSCORE_ID", (bool success) => {

        });
    }

    public void ShowLeaderboard()
    {
        if(isUserAuthenticated)
        {
            PostScores();
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            // Passing true makes a successful sign-in come back here to show the leaderboard.
            AuthenticateUser(true);
        }
    }
}

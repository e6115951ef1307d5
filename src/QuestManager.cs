/*
 * Holds the localized diary texts, keyed 1 to 6, and joins the found entries into one string.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class QuestManager
{
	public Dictionary<int, string> diaryLog;

	protected GameManager gameManager;

	public QuestManager(GameManager gameManager)
	{
		diaryLog = new Dictionary<int, string>()
		{
		    {1, LocalizationManager.GetTranslation("Diary/1")},
		    {2, LocalizationManager.GetTranslation("Diary/2")},
		    {3, LocalizationManager.GetTranslation("Diary/3")},
		    {4, LocalizationManager.GetTranslation("Diary/4")},
		    {5, LocalizationManager.GetTranslation("Diary/5")},
		    {6, LocalizationManager.GetTranslation("Diary/6")}
		};
		this.gameManager = gameManager;
	}

	/// <summary>
	/// Joins entries in list order, each followed by a blank line; an empty list gives an empty
	/// string, and an id outside 1 to 6 throws.
	/// </summary>
	public string GetFullDiaryUntilId(List<int> foundDiaryEntries)
	{
		string result = "";
		foreach (var text in foundDiaryEntries)
		{
			result += diaryLog[text] + "\n\n";
		}
		return result;
	}
}

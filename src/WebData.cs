/*
 * Saves the first profile of a PlayerData to PlayerPrefs and rebuilds it on load. Six flags are
 * stored as 0/1 ints, and the puzzle list is stored as one delimited string.
 */
using UnityEngine;

public class WebData : MonoBehaviour
{
	public static void Save(PlayerData playerData)
	{
		// Flags are written as 1 or 0, and Load treats any value above 0 as true.
		PlayerPrefs.SetInt("WebThemeShown", playerData.profiles[0].themeShown ? 1 : 0);
		PlayerPrefs.SetInt("WebHintsEnabled", playerData.profiles[0].hintsEnabled ? 1 : 0);
		PlayerPrefs.SetInt("WebNumbersEnabled", playerData.profiles[0].numbersEnabled ? 1 : 0);
		PlayerPrefs.SetInt("WebUndoEnabled", playerData.profiles[0].undoEnabled ? 1 : 0);
		PlayerPrefs.SetInt("WebTutoBeginnerFinished", playerData.profiles[0].tutoBeginnerFinished ? 1 : 0);
		PlayerPrefs.SetInt("WebBonusLevelsUnlocked", playerData.profiles[0].bonusLevelsUnlocked ? 1 : 0);

		// When the list is null the "puzzles" key is left untouched, so any earlier string stays
		// stored.
		if(playerData.profiles[0].puzzles != null)
		{
			string puzzles = string.Empty;
			for (int i = 0; i < playerData.profiles[0].puzzles.Count; i++) 
			{
				PuzzleStatus status = playerData.profiles[0].puzzles[i];
				
				// Each entry is id|bestTime|resolved|time followed by @. For example, two puzzles
				// give "a|12.5|True|3@b|0|False|0@".
				puzzles += status.id + "|" + status.bestTime.ToString() + "|" + status.resolved.ToString() + "|" + status.time.ToString() + "@";
			}
			
			PlayerPrefs.SetString("puzzles", puzzles);
		}
	}
	
	public static PlayerData Load()
	{
		PlayerData playerData = new PlayerData();
		
		// When a key is missing, the first four flags default to true and the last two to false.
		playerData.profiles[0].themeShown = PlayerPrefs.GetInt("WebThemeShown", 1) > 0;
		playerData.profiles[0].hintsEnabled = PlayerPrefs.GetInt("WebHintsEnabled", 1) > 0;
		playerData.profiles[0].numbersEnabled =  PlayerPrefs.GetInt("WebNumbersEnabled", 1) > 0;
		playerData.profiles[0].undoEnabled = PlayerPrefs.GetInt("WebUndoEnabled", 1) > 0;
		
		playerData.profiles[0].tutoBeginnerFinished = PlayerPrefs.GetInt("WebTutoBeginnerFinished", 0) > 0;
		playerData.profiles[0].bonusLevelsUnlocked = PlayerPrefs.GetInt("WebBonusLevelsUnlocked", 0) > 0;
		
		// GetString returns an empty string for a missing key, so the length check below skips
		// parsing.
		string puzzles = PlayerPrefs.GetString("puzzles");

		if(puzzles != null && puzzles.Length > 0)
		{
			// The trailing @ leaves a final empty piece, and the four-field check below drops it.
			string[] statuses = puzzles.Split('@');

			if(statuses != null && statuses.Length > 0)
			{
				// The list is replaced only when the stored string is non-empty; otherwise it
				// keeps whatever the new PlayerData already held.
				playerData.profiles[0].puzzles = new System.Collections.Generic.List<PuzzleStatus>();

				for (int i = 0; i < statuses.Length; i++) 
				{
					string[] status = statuses[i].Split('|');
					
					if(status != null && status.Length == 4)
					{
						PuzzleStatus s = new PuzzleStatus(status[0]);
						s.bestTime = float.Parse(status[1]);
						s.resolved = bool.Parse(status[2]);
						s.time = float.Parse(status[3]);
						playerData.profiles[0].puzzles.Add(s);
					}
				}
			}
		}
		
		return playerData;
	}
}

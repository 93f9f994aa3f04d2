using UnityEngine;

/// <summary>
/// Gameplay screen script. Only the flag that MainMenu reads is written here.
/// </summary>
public class PlayUI : MonoBehaviour {

	/// <summary>
	/// Set when a level's "next" button is clicked, so the menu opens on the level list; MainMenu
	/// clears it.
	/// </summary>
	public static bool IsNextLevelButtonClicked;
}

/*
 * Drives the game's scripts through Game's host calls and checks the results in scene objects,
 * PlayerPrefs, the AdsScript call log and the Engine flags. Before each test the constructor wipes
 * the saved values and ad records. Most tests then call Game.Start to load MainMenu and run one
 * frame, tap handlers by name, and use Game.Wait to run 0.02-second frames. Timed steps are
 * checked on both sides of their limit, for example at 2.9 seconds and again 0.1 seconds later.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-ins keep static state: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// The jobs of ../shared/JOBS.md through MainMenu, MoveTowardsStop and MoveTowardsTaxi, in the
/// scenes that the example builds and with its frames, each from cleared PlayerPrefs.
/// </summary>
public class JobTests {

	/// <summary>
	/// Levels two to twenty in order, so LevelNumbers[k] names the level of LevelButtons[k + 1].
	/// They build keys such as "LevelTwoUnlock".
	/// </summary>
	static readonly string[] LevelNumbers = { "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven",
		"Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen", "Twenty" };

	/// <summary>
	/// Game.Menu is replaced on every MainMenu build, so this always reads the menu of the latest
	/// Start or load.
	/// </summary>
	MainMenu menu
	{
		get { return Game.Menu; }
	}

	/// <summary>
	/// xUnit creates a new instance for each test, so this runs before every test. DeleteAll also
	/// deletes PlayerPrefs.txt, so no saved value carries over from an earlier test or run.
	/// </summary>
	public JobTests ()
	{
		PlayerPrefs.DeleteAll ();
		AdsScript.Showing.Clear ();
		AdsScript.Calls.Clear ();
	}

	/// <summary>
	/// Game.Wait(3) runs 150 frames, the loading time that ChoosingALevelShowsAdsThenTaxiSelection
	/// measures before the taxi panel shows.
	/// </summary>
	void ToTaxiSelection (int level = 1)
	{
		Game.Start ();
		Game.Tap ("SelectLevel", level.ToString ());
		Game.Wait (3);
	}

	static void AssertAds (params string[] calls)
	{
		// Compares the full ordered call list since the last clear. Clearing afterwards means the
		// next check sees only newer calls.
		Assert.Equal (calls, AdsScript.Calls);
		AdsScript.Calls.Clear ();
	}

	void AssertMusic (float? music, string sprite, int saved)
	{
		float value;
		// A null music value means "Music" was never set: GetFloat returns false and the
		// expression yields null. This keeps "set to 0" apart from "never set".
		Assert.Equal (music, menu.audio.GetFloat ("Music", out value) ? value : (float?)null);
		Assert.Equal (sprite, menu.sound.image.sprite.name);
		Assert.Equal (saved, PlayerPrefs.GetInt ("Sound"));
	}

	void AssertTaxi (GameObject taxi, float speed, float handling, bool bought, GameObject buyButton, GameObject price)
	{
		// Exactly the given preview must be active. The buy button, price image and lock show only
		// while the taxi is unbought, and Play is usable only once it is bought.
		Assert.Equal (new[] { taxi }, new[] { menu.Taxi1, menu.Taxi2, menu.Taxi3 }.Where (t => t.activeSelf));
		Assert.Equal (speed, menu.SpeedSlider.value);
		Assert.Equal (handling, menu.HandlingSlider.value);
		Assert.Equal (!bought, buyButton.activeSelf);
		Assert.Equal (!bought, price.activeSelf);
		Assert.Equal (!bought, menu.TaxiLockImage.activeSelf);
		Assert.Equal (bought, menu.OnTaxiSelectionPlayButton.interactable);
	}

	[Theory]
	[InlineData (0, null, "soundOn")]
	[InlineData (1, -80f, "soundOff")]
	[InlineData (2, 0f, "soundOn")]
	public void MenuStartRestoresSoundAndCashAndShowsCornerAds (int sound, float? music, string sprite)
	{
		// The Sound data cases are: 0 leaves Music unset with the soundOn sprite, 1 sets -80 with
		// soundOff, and 2 sets 0 with soundOn.
		PlayerPrefs.SetInt ("Sound", sound);
		PlayerPrefs.SetInt ("Cash", 750);
		// Time scale and volume are set to 0 first, so reading 1 afterwards shows that Start
		// resets them.
		Time.timeScale = 0;
		AudioListener.volume = 0;
		Game.Start ();
		AssertMusic (music, sprite, sound);
		Assert.Equal ("750", menu.DollarText.text);
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (1, AudioListener.volume);
		AssertAds ("ShowBottomRightNativeAd", "ShowTopRightNativeAd");
	}

	[Fact]
	public void MenuStartOpensEachLevelWhoseKeyIsExactlyT ()
	{
		// Only an exact "T" opens a level. "t" for Seven (button index 6) and "True" for Twelve
		// (index 11) leave those levels locked, which is why k 6 and 11 are expected closed.
		foreach (string number in LevelNumbers)
			PlayerPrefs.SetString ("Level" + number + "Unlock", number == "Seven" ? "t" : number == "Twelve" ? "True" : "T");
		Game.Start ();
		for (int k = 1; k < 20; k++)
		{
			bool open = k != 6 && k != 11;
			Assert.Equal (open, menu.LevelButtons [k].enabled);
			// BuildMainMenu gives each level button a direct "LockImage" child, and FindChild
			// finds it even while hidden.
			Assert.Equal (!open, menu.LevelButtons [k].transform.FindChild ("LockImage").gameObject.activeSelf);
		}
	}

	[Fact]
	public void BackFromNextLevelOpensTheLevelList ()
	{
		// The flag is static and survives scene loads and tests, so it is set before Start and
		// must come back cleared.
		PlayUI.IsNextLevelButtonClicked = true;
		Game.Start ();
		Assert.True (menu.LevelsPanel.activeSelf);
		Assert.False (menu.MainMenuPanel.activeSelf);
		Assert.False (PlayUI.IsNextLevelButtonClicked);
	}

	[Fact]
	public void MainPanelAndLevelListSwitchWithTheirAds ()
	{
		Game.Start ();
		// Drops the ad calls made by Start, so the check covers only the tap.
		AdsScript.Calls.Clear ();
		Game.Tap ("OnMainMenuPlayClick");
		Assert.True (menu.LevelsPanel.activeSelf);
		Assert.False (menu.MainMenuPanel.activeSelf);
		AssertAds ("ShowBottomRightNativeAd", "ShowTopRightNativeAd");
		Game.Tap ("BackToHomeBtnClick");
		Assert.False (menu.LevelsPanel.activeSelf);
		Assert.True (menu.MainMenuPanel.activeSelf);
		AssertAds ("ShowStartApp", "ShowBottomRightNativeAd", "ShowTopRightNativeAd");
		Game.Tap ("OnMainMenuPlayClick");
		AdsScript.Calls.Clear ();
		// Tap matches MonoBehaviour's public StartCoroutine(string) overload: converting the text
		// to IEnumerator throws, so that overload is skipped. The coroutine runs to its first
		// yield at once.
		Game.Tap ("StartCoroutine", "BackToHome");
		Assert.False (menu.LevelsPanel.activeSelf);
		Assert.True (menu.MainMenuPanel.activeSelf);
		AssertAds ("ShowStartApp", "ShowBottomRightNativeAd", "ShowTopLeftNativeAd");
	}

	[Fact]
	public void LevelPagesSwapButtons ()
	{
		Game.Start ();
		Game.Tap ("OnMainMenuPlayClick");
		Game.Tap ("OnLevelSelectionNextClick");
		// The second page shows indexes 10 to 19 (levels 11 to 20); the first page shows 0 to 9.
		Assert.All (menu.LevelButtons.Select ((b, k) => b.gameObject.activeSelf == k >= 10), Assert.True);
		Game.Tap ("OnLevelSelectionBackClick");
		Assert.All (menu.LevelButtons.Select ((b, k) => b.gameObject.activeSelf == k < 10), Assert.True);
	}

	[Fact]
	public void ChoosingALevelShowsAdsThenTaxiSelection ()
	{
		Game.Start ();
		AdsScript.Calls.Clear ();
		Game.Tap ("SelectLevel", "3");
		Assert.Equal (3, PlayerPrefs.GetInt ("Level"));
		Assert.True (menu.LoadingPanel.activeSelf);
		AssertAds ("RemoveBottomRightNativeAd", "RemoveTopRightNativeAd", "ShowCenterNativeAd");
		Game.Wait (1);
		AssertAds ("ShowAdmob");
		// 50 frames plus 95 frames, then 5 more, makes 150 frames in total. The Engine's tolerance
		// lets the float sum reach the coroutine's due time.
		Game.Wait (1.9f);
		Assert.False (menu.TaxiSelectionPanel.activeSelf);
		Game.Wait (0.1f);
		AssertAds ("RemoveCenterNativeAd");
		Assert.False (menu.LoadingPanel.activeSelf);
		Assert.True (menu.TaxiSelectionPanel.activeSelf);
		AssertTaxi (menu.Taxi1, 60, 70, true, menu.BuyButton1.gameObject, menu.cashImage1);
	}

	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void BrowsingTaxisShowsStatsAndWhatIsNotBought (bool bought)
	{
		// Taxi1 needs no key; it is always owned, as the final check expects.
		PlayerPrefs.SetString ("Taxi2Buy", bought ? "T" : "");
		PlayerPrefs.SetString ("Taxi3Buy", bought ? "T" : "");
		ToTaxiSelection ();
		Game.Tap ("OnNextCarBtnClick");
		AssertTaxi (menu.Taxi2, 100, 110, bought, menu.BuyButton1.gameObject, menu.cashImage1);
		Game.Tap ("OnNextCarBtnClick");
		AssertTaxi (menu.Taxi3, 150, 160, bought, menu.BuyButton2.gameObject, menu.CashImage2);
		// Each taxi has its own buy button and price image, and only the current taxi's pair is
		// shown.
		Assert.False (menu.BuyButton1.gameObject.activeSelf);
		Game.Tap ("OnPreviousCarBtnClick");
		AssertTaxi (menu.Taxi2, 100, 110, bought, menu.BuyButton1.gameObject, menu.cashImage1);
		Assert.False (menu.BuyButton2.gameObject.activeSelf);
		Game.Tap ("OnPreviousCarBtnClick");
		AssertTaxi (menu.Taxi1, 60, 70, true, menu.BuyButton1.gameObject, menu.cashImage1);
	}

	[Fact]
	public void BuyingTaxisSpendsCashAndSavesThem ()
	{
		// The prices follow from the checks: Taxi2 takes 2500 to 1500 (1000), and Taxi3 takes 1500
		// to 0 (1500).
		PlayerPrefs.SetInt ("Cash", 2500);
		ToTaxiSelection ();
		Game.Tap ("OnNextCarBtnClick");
		Game.Tap ("BuyTaxi");
		AssertTaxi (menu.Taxi2, 100, 110, true, menu.BuyButton1.gameObject, menu.cashImage1);
		Assert.Equal (1500, PlayerPrefs.GetInt ("Cash"));
		Assert.Equal ("1500", menu.DollarText.text);
		Assert.Equal ("T", PlayerPrefs.GetString ("Taxi2Buy"));
		Game.Tap ("OnNextCarBtnClick");
		Game.Tap ("BuyTaxi2");
		AssertTaxi (menu.Taxi3, 150, 160, true, menu.BuyButton2.gameObject, menu.CashImage2);
		Assert.Equal (0, PlayerPrefs.GetInt ("Cash"));
		Assert.Equal ("0", menu.DollarText.text);
		Assert.Equal ("T", PlayerPrefs.GetString ("Taxi3Buy"));
	}

	[Fact]
	public void TooLittleCashWarnsForThreeSecondsAndSpendsNothing ()
	{
		// 999 is one short of Taxi2's 1000.
		PlayerPrefs.SetInt ("Cash", 999);
		ToTaxiSelection ();
		Game.Tap ("OnNextCarBtnClick");
		Game.Tap ("BuyTaxi");
		Assert.True (menu.NotEnoughCash.activeSelf);
		AssertTaxi (menu.Taxi2, 100, 110, false, menu.BuyButton1.gameObject, menu.cashImage1);
		Assert.Equal (999, PlayerPrefs.GetInt ("Cash"));
		Assert.Equal ("999", menu.DollarText.text);
		Assert.Equal ("", PlayerPrefs.GetString ("Taxi2Buy"));
		Game.Wait (2.9f);
		Assert.True (menu.NotEnoughCash.activeSelf);
		Game.Wait (0.1f);
		Assert.False (menu.NotEnoughCash.activeSelf);
	}

	[Theory]
	[InlineData (1)]
	[InlineData (2)]
	[InlineData (3)]
	public void PlaySavesTheTaxiAndLoadsGamePlay (int taxi)
	{
		ToTaxiSelection ();
		for (int n = 1; n < taxi; n++)
			Game.Tap ("OnNextCarBtnClick");
		// The preview is found while it is still active. Assert.False passes only if it is
		// destroyed, because the bool conversion is false for a destroyed GameObject that is not
		// null.
		GameObject preview = GameObject.Find ("Taxi" + taxi);
		AdsScript.Calls.Clear ();
		Game.Tap ("OnPlayClick");
		Assert.Equal (taxi, PlayerPrefs.GetInt ("Taxi"));
		Assert.False (preview);
		Assert.True (menu.LoadingPanel.activeSelf);
		AssertAds ("RemoveBottomRightNativeAd", "RemoveTopRightNativeAd", "ShowCenterNativeAd");
		// LoadLevel takes effect at the end of the frame that requests it, so the scene is still
		// MainMenu at 2.9 seconds.
		Game.Wait (2.9f);
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Game.Wait (0.1f);
		AssertAds ("ShowAdmob", "RemoveCenterNativeAd");
		Assert.Equal ("GamePlay", Application.loadedLevelName);
	}

	[Fact]
	public void BackFromTaxiSelectionHidesItsWidgets ()
	{
		ToTaxiSelection ();
		Game.Tap ("OnNextCarBtnClick");
		AdsScript.Calls.Clear ();
		Game.Tap ("BackToLevelsPanelBtnClick");
		GameObject[] hidden = { menu.Taxi1, menu.Taxi2, menu.Taxi3, menu.TaxiLockImage, menu.BuyButton1.gameObject, menu.BuyButton2.gameObject,
			menu.cashImage1, menu.CashImage2, menu.TaxiSelectionPanel };
		Assert.All (hidden, o => Assert.False (o.activeSelf));
		// Browsing to the unbought Taxi2 made Play non-interactable; going back must restore it.
		Assert.True (menu.OnTaxiSelectionPlayButton.interactable);
		Assert.True (menu.LevelsPanel.activeSelf);
		AssertAds ("ShowStartApp", "ShowBottomRightNativeAd", "ShowTopRightNativeAd");
	}

	[Fact]
	public void ShopOpensAndClosesWithTheCornerAds ()
	{
		Game.Start ();
		AdsScript.Calls.Clear ();
		Game.Tap ("OnShopClick");
		Assert.True (menu.ShopPanel.activeSelf);
		AssertAds ("RemoveBottomRightNativeAd", "RemoveTopRightNativeAd");
		Game.Tap ("OnShopBackClick");
		Assert.False (menu.ShopPanel.activeSelf);
		AssertAds ("ShowBottomRightNativeAd", "ShowTopRightNativeAd");
	}

	[Fact]
	public void MusicSwitchIsSavedAndRestoredOnTheNextStart ()
	{
		Game.Start ();
		Game.Tap ("musicOnff");
		AssertMusic (-80, "soundOff", 1);
		Game.Start ();
		AssertMusic (-80, "soundOff", 1);
		Game.Tap ("musicOnff");
		AssertMusic (0, "soundOn", 2);
	}

	[Fact]
	public void ExitPromptKeepsTheCameraOnNoAndQuitsOnYes ()
	{
		Game.Start ();
		// The panel is opened directly, and the taps check three answers: 2 changes nothing, 0
		// closes the panel and reactivates the camera, and 1 quits. Game.Start clears QuitCalled,
		// so later tests start unaffected.
		menu.ExitPanel.SetActive (true);
		Game.Tap ("YesOrNoClick", "2");
		Assert.True (menu.ExitPanel.activeSelf);
		GameObject camera = GameObject.Find ("Camera");
		camera.SetActive (false);
		Game.Tap ("YesOrNoClick", "0");
		Assert.False (menu.ExitPanel.activeSelf);
		Assert.True (camera.activeSelf);
		Assert.False (Engine.QuitCalled);
		Game.Tap ("YesOrNoClick", "1");
		Assert.True (Engine.QuitCalled);
	}

	[Fact]
	public void EachLinkOpensItsOwnAddress ()
	{
		Game.Start ();
		string[] urls = new[] { "OnPublicBusAdClick", "OnMetroBusAdClick", "OnRateUsClick", "OnMoreByDev" }.Select (handler =>
		{
			// Resetting to null means a handler that opens nothing yields null and is left out.
			// Four distinct addresses then prove that each link opened its own address.
			Engine.OpenedURL = null;
			Game.Tap (handler);
			return Engine.OpenedURL;
		}).ToArray ();
		Assert.Equal (4, urls.Where (url => url != null).Distinct ().Count ());
	}

	[Fact]
	public void HiddenUnlockWorksFromThe32ndCall ()
	{
		Game.Start ();
		// Thirty-one taps must change nothing; only the thirty-second unlocks every level and both
		// taxis.
		for (int n = 0; n < 31; n++)
			Game.Tap ("UnlockLevelsAndCars");
		Assert.False (menu.LevelButtons [1].enabled);
		Assert.Equal ("", PlayerPrefs.GetString ("Taxi2Buy"));
		Game.Tap ("UnlockLevelsAndCars");
		Assert.All (menu.LevelButtons, b => Assert.True (b.enabled));
		Assert.Equal ("T", PlayerPrefs.GetString ("Taxi2Buy"));
		Assert.Equal ("T", PlayerPrefs.GetString ("Taxi3Buy"));
	}

	/// <summary>
	/// Plays the level with Taxi1 through the menu, so GamePlay is loaded as in the game.
	/// </summary>
	void Play (int level)
	{
		ToTaxiSelection (level);
		Game.Tap ("OnPlayClick");
		// Three seconds is the loading delay measured by PlaySavesTheTaxiAndLoadsGamePlay.
		Game.Wait (3);
		Assert.Equal ("GamePlay", Application.loadedLevelName);
	}

	static void AssertWalks (string passenger, string goal)
	{
		Transform walker = GameObject.Find (passenger).transform, target = GameObject.Find (goal).transform;
		float distance = (target.position - walker.position).magnitude;
		Game.Wait (1);
		// Expects 2 units per second, to three decimals. The scene puts each walker 5 units from
		// its goal, so after 1 second 3 units remain. Wait(1.5) then runs 75 more frames, and
		// MoveTowards lands exactly on the target without overshooting.
		Assert.Equal (distance - 2, (target.position - walker.position).magnitude, 3);
		Game.Wait (distance / 2);
		Assert.Equal (target.position, walker.position);
	}

	[Theory]
	[InlineData (1, 2)]
	[InlineData (2, 3)]
	[InlineData (3, 4)]
	[InlineData (8, 1)]
	public void PassengerWalksToTheStopOfTheSavedLevel (int level, int stop)
	{
		// The data pairs each level with the stop its passenger should reach: 1 to 2, 2 to 3, 3 to
		// 4, and 8 back to 1.
		Play (level);
		AssertWalks ("Passenger", "PasssengerStopAt" + stop);
	}

	[Fact]
	public void PassengerWalksToTheTaxi ()
	{
		Play (1);
		AssertWalks ("TaxiPassenger", "Target");
	}
}

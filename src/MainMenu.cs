/*
 * Runs the menu scene of a taxi game. It switches between the main, levels, taxi-selection, shop,
 * loading and exit panels, and it restores sound and cash from PlayerPrefs in Awake and level
 * unlocks in Start. Choosing a level saves "Level", and a timed ad sequence then opens taxi
 * selection. The next/previous handlers find the visible taxi with GameObject.Find and show buy
 * controls while its "Taxi2Buy"/"Taxi3Buy" flag is not "T". Play saves "Taxi" and runs a second ad
 * sequence that loads the GamePlay scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.Audio;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {

	/// <summary>
	/// The three taxi previews are shown one at a time, and whichever one is active is the current
	/// selection that the selection and play handlers read.
	/// </summary>
	public GameObject Taxi1, Taxi2, Taxi3;
	public GameObject TaxiSelectionPanel, MainMenuPanel, LevelsPanel, LoadingPanel, ExitPanel, ShopPanel;
	public GameObject MenuCamera;
	/// <summary>
	/// One lock image serves both taxi 2 and taxi 3, so every selection change sets it again.
	/// </summary>
	public GameObject LockTextForTaxi2, LockTextForTaxi3, TaxiLockImage;
	public Button[] LevelButtons;
	public Button sound, OnTaxiSelectionPlayButton,BuyButton1,BuyButton2;
	public Sprite soundOn, soundOff;
	public AudioMixer audio;
	public GameObject cashImage1,CashImage2;
	/// <summary>
	/// NewCash holds the balance loaded from "Cash" in Awake. Purchases compare against it,
	/// subtract from it and write it back.
	/// </summary>
	private int CurrentCash,NewCash;
	public Text DollarText;
	public GameObject NotEnoughCash;
	public Slider SpeedSlider,HandlingSlider;
	public Image MusicImage;
	public Sprite Folk, Rock, Pop;
	int unlockClickCount = 0;

	/// <summary>
	/// Starts true, so when "Sound" has never been saved the mixer and button keep their scene
	/// settings.
	/// </summary>
	private bool isSoundOn = true;

	private void Awake()
	{
		// Time scale and listener volume are static engine state that survive scene loads. The
		// WaitForSeconds delays in the coroutines below depend on timeScale being nonzero.
		Time.timeScale = 1;
		AudioListener.volume = 1f;

		// This static flag opens the menu straight on the levels panel. Clearing it makes later
		// loads of this scene start on the main menu again.
		if (PlayUI.IsNextLevelButtonClicked) 
		{
			PlayUI.IsNextLevelButtonClicked = false;
			MainMenuPanel.SetActive (false);
			LevelsPanel.SetActive (true);
			AdsScript.ShowBottomRightNativeAd ();
			AdsScript.ShowTopRightNativeAd ();
		}
		// 1 means muted and 2 means on, as written by musicOnff; -80 dB silences the mixer's
		// "Music" parameter. Any other value, such as 0 when the key is unset, changes nothing.
		if (PlayerPrefs.GetInt ("Sound") == 1) 
		{
			audio.SetFloat ("Music", -80f);
			sound.image.sprite = soundOff;
			isSoundOn = false;
		}
		else if(PlayerPrefs.GetInt ("Sound") == 2)
		{
			audio.SetFloat ("Music", 0f);
			sound.image.sprite = soundOn;
			isSoundOn = true;
		}
		NewCash = PlayerPrefs.GetInt ("Cash");
		DollarText.text = NewCash.ToString ();
	}

	void Start () 
	{
		AdsScript.ShowBottomRightNativeAd ();
		AdsScript.ShowTopRightNativeAd ();
		// Runs after Awake, so the level buttons reflect the saved unlock flags before the first
		// frame.
		UnlockAllLevels ();
	}

	/// <summary>
	/// For each saved "LevelXUnlock" key equal to "T", enables the button at index level − 1 and
	/// hides its child named "LockImage". Level 1 at index 0 is never checked. LevelButtons needs
	/// at least 20 entries.
	/// </summary>
	public void UnlockAllLevels()
	{
		if (PlayerPrefs.GetString ("LevelTwoUnlock").Equals ("T")) 
		{
			LevelButtons [1].enabled = true;
			LevelButtons [1].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelThreeUnlock").Equals ("T")) 
		{
			LevelButtons [2].enabled = true;
			LevelButtons [2].transform.FindChild ("LockImage").gameObject.SetActive (false);
			Debug.Log ("unlock2.2");
		}
		if (PlayerPrefs.GetString ("LevelFourUnlock").Equals ("T")) 
		{
			LevelButtons [3].enabled = true;
			LevelButtons [3].transform.FindChild ("LockImage").gameObject.SetActive (false);
			Debug.Log ("unlock2.3");
		}
		if (PlayerPrefs.GetString ("LevelFiveUnlock").Equals ("T")) 
		{
			LevelButtons [4].enabled = true;
			LevelButtons [4].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSixUnlock").Equals ("T")) 
		{
			LevelButtons [5].enabled = true;
			LevelButtons [5].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSevenUnlock").Equals ("T")) 
		{
			LevelButtons [6].enabled = true;
			LevelButtons [6].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelEightUnlock").Equals ("T")) 
		{
			LevelButtons [7].enabled = true;
			LevelButtons [7].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelNineUnlock").Equals ("T")) 
		{
			LevelButtons [8].enabled = true;
			LevelButtons [8].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTenUnlock").Equals ("T")) 
		{
			LevelButtons [9].enabled = true;
			LevelButtons [9].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelElevenUnlock").Equals ("T")) 
		{
			LevelButtons [10].enabled = true;
			LevelButtons [10].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTwelveUnlock").Equals ("T")) 
		{
			LevelButtons [11].enabled = true;
			LevelButtons [11].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelThirteenUnlock").Equals ("T")) 
		{
			LevelButtons [12].enabled = true;
			LevelButtons [12].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelFourteenUnlock").Equals ("T")) 
		{
			LevelButtons [13].enabled = true;
			LevelButtons [13].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelFifteenUnlock").Equals ("T")) 
		{
			LevelButtons [14].enabled = true;
			LevelButtons [14].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSixteenUnlock").Equals ("T")) 
		{
			LevelButtons [15].enabled = true;
			LevelButtons [15].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelSeventeenUnlock").Equals ("T")) 
		{
			LevelButtons [16].enabled = true;
			LevelButtons [16].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelEighteenUnlock").Equals ("T")) 
		{
			LevelButtons [17].enabled = true;
			LevelButtons [17].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelNineteenUnlock").Equals ("T")) 
		{
			LevelButtons [18].enabled = true;
			LevelButtons [18].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
		if (PlayerPrefs.GetString ("LevelTwentyUnlock").Equals ("T")) 
		{
			LevelButtons [19].enabled = true;
			LevelButtons [19].transform.FindChild ("LockImage").gameObject.SetActive (false);
		}
	}

	void Update () 
	{
		
	}

	/// <summary>
	/// 0 closes the exit panel and turns the menu camera back on, 1 quits the application, and any
	/// other value does nothing.
	/// </summary>
	public void YesOrNoClick(int i)
	{
		if (i == 0) 
		{
			ExitPanel.SetActive (false);
			MenuCamera.SetActive (true);
		}
		else if(i==1)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Opens a store page through Application.OpenURL; the menu state is left unchanged.
	/// </summary>
	public void OnPublicBusAdClick()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.transport.bus.game.free");
	}

	public void OnMetroBusAdClick()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.metro.bus.game.free");
	}

	public void OnRateUsClick()
	{
		Application.OpenURL ("market://details?id=com.example.real.taxi.nitro.hill.game.free");
	}

	public void OnMoreByDev()
	{
		Application.OpenURL("https://play.google.com/store/search?q=examplestudio&c=apps");
	}

	/// <summary>
	/// a is the level number saved as "Level", which MoveTowardsStop reads in the gameplay scene.
	/// The coroutine is started by name and runs while the loading panel is shown.
	/// </summary>
	public void SelectLevel(int a)
	{
		PlayerPrefs.SetInt("Level",a);
		
		
		StartCoroutine ("LoadInterstitial");
		LoadingPanel.SetActive (true);
	}

	/// <summary>
	/// Swaps the corner ads for a centre ad, shows the interstitial after one second, and after two
	/// more seconds (about three in total) opens taxi selection on Taxi1 with its speed 60 and
	/// handling 70.
	/// </summary>
	IEnumerator LoadInterstitial()
	{
		AdsScript.RemoveBottomRightNativeAd ();
		AdsScript.RemoveTopRightNativeAd ();
		AdsScript.ShowCenterNativeAd ();
		yield return new WaitForSeconds (1);
		AdsScript.ShowAdmob ();
		yield return new WaitForSeconds (2);
		AdsScript.RemoveCenterNativeAd ();
		LoadingPanel.SetActive (false);
		TaxiSelectionPanel.SetActive (true);
		Taxi1.SetActive (true);
		SpeedSlider.value = 60;
		HandlingSlider.value = 70;
	}

	/// <summary>
	/// Uses the same three-second ad sequence as LoadInterstitial, then loads the "GamePlay" scene
	/// by name.
	/// </summary>
	IEnumerator Loading()
	{
		AdsScript.RemoveBottomRightNativeAd ();
		AdsScript.RemoveTopRightNativeAd ();
		AdsScript.ShowCenterNativeAd ();
		yield return new WaitForSeconds (1);
		AdsScript.ShowAdmob ();
		yield return new WaitForSeconds (2);
		AdsScript.RemoveCenterNativeAd ();
		Application.LoadLevel("GamePlay");
	}

	/// <summary>
	/// GameObject.Find only returns active objects, so the branch follows the visible taxi. Taxi1
	/// goes to Taxi2 (100/110) and Taxi2 goes to Taxi3 (150/160). With Taxi3 shown, nothing
	/// happens.
	/// </summary>
	public void OnNextCarBtnClick()
	{
		if (GameObject.Find("Taxi1")) 
		{
			Taxi1.SetActive (false);
			SpeedSlider.value = 100;
			HandlingSlider.value = 110;

			if (PlayerPrefs.GetString ("Taxi2Buy").Equals ("T")) 
			{
				BuyButton1.gameObject.SetActive (false);
				cashImage1.SetActive (false);
				// Play is interactable only when the taxi now shown has been bought.
				OnTaxiSelectionPlayButton.interactable = true;
				TaxiLockImage.SetActive (false);
			} 
			else 
			{
				BuyButton1.gameObject.SetActive (true);
				cashImage1.SetActive (true);
				OnTaxiSelectionPlayButton.interactable = false;
				TaxiLockImage.SetActive (true);
			}

			Taxi2.SetActive (true);
		}
		else if (GameObject.Find("Taxi2")) 
		{
			Taxi2.SetActive (false);
			// Taxi 2's buy controls are hidden before taxi 3's are set, so only one price shows at
			// a time.
			BuyButton1.gameObject.SetActive (false);
			cashImage1.SetActive (false);
			SpeedSlider.value = 150;
			HandlingSlider.value = 160;

			if (PlayerPrefs.GetString ("Taxi3Buy").Equals ("T")) 
			{
				BuyButton2.gameObject.SetActive (false);
				CashImage2.SetActive (false);
				OnTaxiSelectionPlayButton.interactable = true;
				TaxiLockImage.SetActive (false);

			} 
			else 
			{
				BuyButton2.gameObject.SetActive (true);
				CashImage2.SetActive (true);
				OnTaxiSelectionPlayButton.interactable = false;
				TaxiLockImage.SetActive (true);
			}

			Taxi3.SetActive (true);
		}
	}

	/// <summary>
	/// Mirrors OnNextCarBtnClick: Taxi3 goes back to Taxi2 and Taxi2 goes back to Taxi1. With Taxi1
	/// shown, nothing happens.
	/// </summary>
	public void OnPreviousCarBtnClick()
	{
		if (GameObject.Find("Taxi3")) 
		{
			Taxi3.SetActive (false);
			BuyButton2.gameObject.SetActive (false);
			CashImage2.SetActive (false);
			SpeedSlider.value = 100;
			HandlingSlider.value = 110;


			if (PlayerPrefs.GetString ("Taxi2Buy").Equals ("T")) 
			{
				BuyButton1.gameObject.SetActive (false);
				cashImage1.SetActive (false);
				OnTaxiSelectionPlayButton.interactable = true;
				TaxiLockImage.SetActive (false);
			} 
			else 
			{
				BuyButton1.gameObject.SetActive (true);
				cashImage1.SetActive (true);
				OnTaxiSelectionPlayButton.interactable = false;
				TaxiLockImage.SetActive (true);
			}

			Taxi2.SetActive (true);
		}
		else if(GameObject.Find("Taxi2"))
		{
			Taxi2.SetActive (false);
			BuyButton1.gameObject.SetActive (false);
			cashImage1.SetActive (false);
			// Taxi1 needs no purchase, so the lock is hidden and Play is enabled without checking
			// a flag.
			TaxiLockImage.SetActive (false);
			SpeedSlider.value = 60;
			HandlingSlider.value = 70;
			OnTaxiSelectionPlayButton.interactable = true;
			Taxi1.SetActive (true);
		}
	}

	/// <summary>
	/// Saves the visible taxi as "Taxi" (1–3) and destroys its preview before the scene load. If no
	/// taxi is active, "Taxi" keeps its earlier saved value.
	/// </summary>
	public void OnPlayClick()
	{
		LoadingPanel.SetActive (true);
		if (GameObject.Find ("Taxi1"))
		{
			PlayerPrefs.SetInt ("Taxi", 1);
			Destroy (GameObject.Find ("Taxi1"));
		}
		else if (GameObject.Find ("Taxi2"))
		{
			PlayerPrefs.SetInt ("Taxi", 2);
			Destroy (GameObject.Find ("Taxi2"));
		}
		else if (GameObject.Find ("Taxi3"))
		{
			PlayerPrefs.SetInt ("Taxi", 3);
			Destroy (GameObject.Find ("Taxi3"));
		}
		StartCoroutine (Loading ());
	}

	/// <summary>
	/// LevelButtons 0–9 form the first page and 10–19 the second; this shows the second page.
	/// </summary>
	public void OnLevelSelectionNextClick()
	{
		for (int i = 0; i < 10; i++) 
		{
			LevelButtons [i].gameObject.SetActive (false);
		}

		for (int i = 10; i < 20; i++) 
		{
			LevelButtons [i].gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Shows the first page of level buttons and hides the second.
	/// </summary>
	public void OnLevelSelectionBackClick()
	{
		for (int i = 0; i < 10; i++) 
		{
			LevelButtons [i].gameObject.SetActive (true);
		}

		for (int i = 10; i < 20; i++) 
		{
			LevelButtons [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Shows the start-app ad and restores both corner ads while returning from the levels panel to
	/// the main menu.
	/// </summary>
	public void BackToHomeBtnClick()
	{
		AdsScript.ShowStartApp ();
		AdsScript.ShowBottomRightNativeAd ();
		AdsScript.ShowTopRightNativeAd ();

		LevelsPanel.SetActive (false);
		MainMenuPanel.SetActive (true);
	}

	/// <summary>
	/// Hides the visible taxi and resets every buy and lock control, so the next pass through
	/// LoadInterstitial starts cleanly on Taxi1 with Play enabled.
	/// </summary>
	public void BackToLevelsPanelBtnClick()
	{
		if (GameObject.Find ("Taxi1")) 
		{
			Taxi1.SetActive (false);
		}
		else if (GameObject.Find ("Taxi2")) 
		{
			Taxi2.SetActive (false);
		}
		else if (GameObject.Find ("Taxi3")) 
		{
			Taxi3.SetActive (false);
		}
		TaxiLockImage.SetActive (false);
		OnTaxiSelectionPlayButton.interactable = true;
		BuyButton1.gameObject.SetActive (false);
		BuyButton2.gameObject.SetActive (false);
		cashImage1.SetActive (false);
		CashImage2.SetActive (false);
		TaxiSelectionPanel.SetActive (false);
		AdsScript.ShowStartApp ();
		LevelsPanel.SetActive (true);
		AdsScript.ShowBottomRightNativeAd ();
		AdsScript.ShowTopRightNativeAd ();
	}

	public void OnMainMenuPlayClick()
	{
		MainMenuPanel.SetActive (false);
		LevelsPanel.SetActive (true);
		AdsScript.ShowBottomRightNativeAd ();
		AdsScript.ShowTopRightNativeAd ();
	}

	/// <summary>
	/// The corner native ads are removed while the shop is open, and OnShopBackClick restores them.
	/// </summary>
	public void OnShopClick()
	{
		ShopPanel.SetActive (true);
		AdsScript.RemoveBottomRightNativeAd ();
		AdsScript.RemoveTopRightNativeAd ();
	}

	public void OnShopBackClick()
	{
		ShopPanel.SetActive (false);
		AdsScript.ShowBottomRightNativeAd ();
		AdsScript.ShowTopRightNativeAd ();
	}

	/// <summary>
	/// Toggles music and saves the state as 1 (off) or 2 (on), the same encoding Awake reads.
	/// </summary>
	public void musicOnff()
	{
		if (isSoundOn) {
			audio.SetFloat ("Music", -80f);
			sound.image.sprite = soundOff;
			isSoundOn = false;
			PlayerPrefs.SetInt ("Sound", 1);
		} else {
			audio.SetFloat ("Music", 0f);
			sound.image.sprite = soundOn;
			isSoundOn = true;
			PlayerPrefs.SetInt ("Sound", 2);
		}
	}

	/// <summary>
	/// Does the same panel switch as BackToHomeBtnClick but shows the top-left ad instead of the
	/// top-right one. Its one-second wait comes after all the work.
	/// </summary>
	IEnumerator BackToHome()
	{
		AdsScript.ShowStartApp ();
		LevelsPanel.SetActive (false);
		MainMenuPanel.SetActive (true);
		AdsScript.ShowBottomRightNativeAd ();
		AdsScript.ShowTopLeftNativeAd ();
		yield return new WaitForSeconds (1);
	}


	/// <summary>
	/// Taxi 2 costs 1000. For example, a balance of 1200 becomes 200, which is saved to "Cash", and
	/// "Taxi2Buy" becomes "T". Any balance below 1000 shows the not-enough-cash notice instead.
	/// </summary>
	public void BuyTaxi()
	{
		if (NewCash >= 1000) 
		{
			cashImage1.SetActive (false);
			BuyButton1.gameObject.SetActive (false);
			TaxiLockImage.SetActive (false);
			OnTaxiSelectionPlayButton.interactable = true;
			NewCash = NewCash - 1000;
			PlayerPrefs.SetInt ("Cash", NewCash);
			PlayerPrefs.SetString ("Taxi2Buy", "T");
			DollarText.text = NewCash.ToString ();
		} 
		else 
		{
			StartCoroutine ("NotEnoughCashShow");
		}
	
	}

	/// <summary>
	/// Taxi 3 costs 1500. For example, a balance of exactly 1500 passes the check and leaves 0, and
	/// "Taxi3Buy" becomes "T".
	/// </summary>
	public void BuyTaxi2()
	{
		if (NewCash >= 1500) 
		{
			CashImage2.SetActive (false);
			BuyButton2.gameObject.SetActive (false);
			TaxiLockImage.SetActive (false);
			OnTaxiSelectionPlayButton.interactable = true;
			NewCash = NewCash - 1500;
			PlayerPrefs.SetInt ("Cash", NewCash);
			PlayerPrefs.SetString ("Taxi3Buy", "T");
			DollarText.text = NewCash.ToString ();

		} 
		else 
		{
			StartCoroutine ("NotEnoughCashShow");
		}

	}

	/// <summary>
	/// Shows the notice for three seconds. Repeated calls start overlapping coroutines, and the
	/// first one to finish hides the notice.
	/// </summary>
	IEnumerator NotEnoughCashShow()
	{
		NotEnoughCash.SetActive (true);
		yield return new WaitForSeconds (3);
		NotEnoughCash.SetActive (false);
	}

	/// <summary>
	/// Each call increments unlockClickCount. Only from the 32nd call on (when it is &gt; 30) does it
	/// enable levels 2–20 for this session and save both taxis as bought. Level unlocks here are
	/// not saved to PlayerPrefs.
	/// </summary>
	public void UnlockLevelsAndCars()
	{
		if (unlockClickCount > 30) 
		{
			LevelButtons [1].enabled = true;
			LevelButtons [2].enabled = true;
			LevelButtons [3].enabled = true;
			LevelButtons [4].enabled = true;
			LevelButtons [5].enabled = true;
			LevelButtons [6].enabled = true;
			LevelButtons [7].enabled = true;
			LevelButtons [8].enabled = true;
			LevelButtons [9].enabled = true;
			LevelButtons [10].enabled = true;
			LevelButtons [11].enabled = true;
			LevelButtons [12].enabled = true;
			LevelButtons [13].enabled = true;
			LevelButtons [14].enabled = true;
			LevelButtons [15].enabled = true;
			LevelButtons [16].enabled = true;
			LevelButtons [17].enabled = true;
			LevelButtons [18].enabled = true;
			LevelButtons [19].enabled = true;
			// Only the taxi flags are saved here. The next/previous handlers read them, so both
			// taxis then appear without buy controls.
			PlayerPrefs.SetString ("Taxi2Buy", "T");
			PlayerPrefs.SetString ("Taxi3Buy", "T");
		}
		unlockClickCount++;
	}
}

// The example: plays the part that Unity plays for the game. It builds the "MainMenu" and
// "GamePlay" scenes in code as the editor wired them, runs the frames through the engine stand-in
// and hands each tap read from standard input to its MainMenu handler.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Game {

	public const float FrameLength = 0.02f;
	public static MainMenu Menu;

	/// <summary>
	/// One command a line: "handler [argument]", "wait seconds" or "show".
	/// </summary>
	public static void Main ()
	{
		Start ();
		string line;
		while (!Engine.QuitCalled && (line = Console.ReadLine ()) != null)
		{
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			float seconds;
			if (words.Length == 0)
				continue;
			if (words [0] == "show")
				Show ();
			else if (words [0] == "wait" && words.Length == 2 && float.TryParse (words [1], out seconds))
				Wait (seconds);
			else
				Tap (words);
		}
	}

	/// <summary>
	/// Registers both scenes, loads "MainMenu" and runs one frame, so Awake and Start have run.
	/// </summary>
	public static void Start ()
	{
		Engine.Scenes ["MainMenu"] = BuildMainMenu;
		Engine.Scenes ["GamePlay"] = BuildGamePlay;
		Engine.QuitCalled = false;
		Engine.Load ("MainMenu");
		Engine.Frame (FrameLength);
	}

	/// <summary>
	/// Runs frames of a fixed length for that long.
	/// </summary>
	public static void Wait (float seconds)
	{
		for (int n = (int)Math.Round (seconds / FrameLength); n > 0 && !Engine.QuitCalled; n--)
			Engine.Frame (FrameLength);
	}

	/// <summary>
	/// Calls the public MainMenu method of that name, as a Button's On Click would, with the
	/// argument converted to its parameter's type.
	/// </summary>
	public static void Tap (params string[] words)
	{
		if (Application.loadedLevelName != "MainMenu")
		{
			Console.WriteLine ("No menu to tap in the " + Application.loadedLevelName + " scene");
			return;
		}
		foreach (MethodInfo method in typeof (MainMenu).GetMethods ().Where (m => m.Name == words [0] && m.GetParameters ().Length == words.Length - 1))
		{
			object[] arguments;
			try
			{
				arguments = method.GetParameters ().Select ((p, k) => Convert.ChangeType (words [k + 1], p.ParameterType)).ToArray ();
			}
			catch (Exception)
			{
				continue;
			}
			Engine.Run (() => method.Invoke (Menu, arguments));
			return;
		}
		Console.WriteLine ("MainMenu has no handler " + string.Join (" ", words));
	}

	/// <summary>
	/// Prints each active object as the screen would show it, then the ad slots showing.
	/// </summary>
	public static void Show ()
	{
		foreach (GameObject o in Engine.Objects.Where (o => o.activeInHierarchy))
		{
			string line = o.name;
			for (Transform t = o.transform.parent; t != null; t = t.parent)
				line = "  " + line;
			Text text = o.GetComponent<Text> ();
			Slider slider = o.GetComponent<Slider> ();
			Button button = o.GetComponent<Button> ();
			if (text)
				line += " text=" + text.text;
			if (slider)
				line += " value=" + slider.value;
			if (button)
				line += " enabled=" + button.enabled + " interactable=" + button.interactable + (button.image.sprite ? " sprite=" + button.image.sprite.name : "");
			Console.WriteLine (line + " position=" + o.transform.position);
		}
		Console.WriteLine ("Ads showing: " + string.Join (", ", AdsScript.Showing));
	}

	static GameObject Make (string name, GameObject parent, bool active = true)
	{
		GameObject o = new GameObject (name);
		o.transform.parent = parent?.transform;
		o.SetActive (active);
		return o;
	}

	static T Make<T> (string name, GameObject parent, bool active = true) where T : Component, new ()
	{
		return Make (name, parent, active).AddComponent<T> ();
	}

	static Button MakeButton (string name, GameObject parent, bool active = true, Sprite sprite = null)
	{
		Button button = Make<Button> (name, parent, active);
		button.image = button.gameObject.AddComponent<Image> ();
		button.image.sprite = sprite;
		return button;
	}

	/// <summary>
	/// Missing art: a blank sprite that has only its name.
	/// </summary>
	static Sprite Blank (string name)
	{
		return new Sprite { name = name };
	}

	/// <summary>
	/// The menu as the scene holds it: the main panel showing, every other panel, taxi and
	/// purchase widget hidden, level 1 open, levels 2-20 locked and 11-20 on the second page.
	/// </summary>
	public static void BuildMainMenu ()
	{
		GameObject camera = Make ("Camera", null);
		MainMenu m = Menu = Make<MainMenu> ("MainMenu", null);
		m.MenuCamera = camera;
		m.soundOn = Blank ("soundOn");
		m.soundOff = Blank ("soundOff");
		m.Folk = Blank ("Folk");
		m.Rock = Blank ("Rock");
		m.Pop = Blank ("Pop");
		m.audio = new AudioMixer { name = "AudioMixer" };
		m.Taxi1 = Make ("Taxi1", null, false);
		m.Taxi2 = Make ("Taxi2", null, false);
		m.Taxi3 = Make ("Taxi3", null, false);
		GameObject canvas = Make ("Canvas", null);
		m.DollarText = Make<Text> ("DollarText", canvas);
		m.MainMenuPanel = Make ("MainMenuPanel", canvas);
		m.sound = MakeButton ("SoundButton", m.MainMenuPanel, true, m.soundOn);
		m.MusicImage = Make<Image> ("MusicImage", m.MainMenuPanel);
		m.LevelsPanel = Make ("LevelsPanel", canvas, false);
		m.LevelButtons = new Button [20];
		for (int n = 0; n < 20; n++)
		{
			m.LevelButtons [n] = MakeButton ("Level" + (n + 1), m.LevelsPanel, n < 10);
			m.LevelButtons [n].enabled = n == 0;
			Make ("LockImage", m.LevelButtons [n].gameObject, n > 0);
		}
		GameObject selection = m.TaxiSelectionPanel = Make ("TaxiSelectionPanel", canvas, false);
		m.OnTaxiSelectionPlayButton = MakeButton ("PlayButton", selection);
		m.BuyButton1 = MakeButton ("BuyButton1", selection, false);
		m.BuyButton2 = MakeButton ("BuyButton2", selection, false);
		m.cashImage1 = Make ("cashImage1", selection, false);
		m.CashImage2 = Make ("CashImage2", selection, false);
		m.LockTextForTaxi2 = Make ("LockTextForTaxi2", selection, false);
		m.LockTextForTaxi3 = Make ("LockTextForTaxi3", selection, false);
		m.TaxiLockImage = Make ("TaxiLockImage", selection, false);
		m.SpeedSlider = Make<Slider> ("SpeedSlider", selection);
		m.HandlingSlider = Make<Slider> ("HandlingSlider", selection);
		m.NotEnoughCash = Make ("NotEnoughCash", selection, false);
		m.LoadingPanel = Make ("LoadingPanel", canvas, false);
		m.ExitPanel = Make ("ExitPanel", canvas, false);
		m.ShopPanel = Make ("ShopPanel", canvas, false);
	}

	/// <summary>
	/// The four stops, each 5 units from the passenger that walks to the level's stop, and the taxi's
	/// "Target", 5 units from the passenger that walks to it.
	/// </summary>
	public static void BuildGamePlay ()
	{
		Make ("PasssengerStopAt1", null).transform.position = new Vector3 (3, 0, 4);
		Make ("PasssengerStopAt2", null).transform.position = new Vector3 (-3, 0, 4);
		Make ("PasssengerStopAt3", null).transform.position = new Vector3 (4, 0, -3);
		Make ("PasssengerStopAt4", null).transform.position = new Vector3 (-4, 0, -3);
		Make<MoveTowardsStop> ("Passenger", null);
		Make ("Target", null).transform.position = new Vector3 (10, 0, 5);
		Make<MoveTowardsTaxi> ("TaxiPassenger", null).transform.position = new Vector3 (10, 0, 0);
	}
}

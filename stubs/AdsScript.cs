// Stand-in for the ad layer (interstitials, StartApp and the native ad slots), not a real SDK and
// no network: it keeps which native slots are showing and reports each call on a line of its own.
using System;
using System.Collections.Generic;

public static class AdsScript {

	/// <summary>
	/// The native slots showing now: "BottomRight", "TopRight", "TopLeft", "Center".
	/// </summary>
	public static readonly HashSet<string> Showing = new HashSet<string> ();

	/// <summary>
	/// Every call in order, for the host and the tests.
	/// </summary>
	public static readonly List<string> Calls = new List<string> ();

	static void Report (string call, string slot = null, bool show = true)
	{
		Console.WriteLine ("Ads: " + call);
		Calls.Add (call);
		if (slot != null && show)
			Showing.Add (slot);
		else if (slot != null)
			Showing.Remove (slot);
	}

	public static void ShowBottomRightNativeAd ()
	{
		Report ("ShowBottomRightNativeAd", "BottomRight");
	}

	public static void ShowTopRightNativeAd ()
	{
		Report ("ShowTopRightNativeAd", "TopRight");
	}

	public static void ShowTopLeftNativeAd ()
	{
		Report ("ShowTopLeftNativeAd", "TopLeft");
	}

	public static void ShowCenterNativeAd ()
	{
		Report ("ShowCenterNativeAd", "Center");
	}

	public static void RemoveBottomRightNativeAd ()
	{
		Report ("RemoveBottomRightNativeAd", "BottomRight", false);
	}

	public static void RemoveTopRightNativeAd ()
	{
		Report ("RemoveTopRightNativeAd", "TopRight", false);
	}

	public static void RemoveCenterNativeAd ()
	{
		Report ("RemoveCenterNativeAd", "Center", false);
	}

	public static void ShowAdmob ()
	{
		Report ("ShowAdmob");
	}

	public static void ShowStartApp ()
	{
		Report ("ShowStartApp");
	}
}

// Stand-in for the TapForTap ad network: prints that an interstitial ad would show.
using UnityEngine;

public static class TapForTap
{
	public static void ShowInterstitial()
	{
		Debug.Log("[tapfortap] interstitial");
	}
}

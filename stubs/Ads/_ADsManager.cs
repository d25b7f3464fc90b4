// Plain stand-in for the game's ad service: asking for an interstitial ad only logs that it was asked for.
using UnityEngine;

public class _ADsManager : MonoBehaviour
{
    public void LoadInterstitialAd() => Debug.Log("Ads: interstitial ad requested");
}

/*
 * Keeps one static AdProvider shared by all instances. ShowFull forwards to that provider's
 * interstitial, and OnDestroy destroys the provider and clears it.
 */
using UnityEngine;

public class AdMob : MonoBehaviour
{
    private static AdProvider _ad;

    private void Awake()
    {
    }

    private void OnDestroy()
    {
        if (_ad != null)
        {
            _ad.Destroy();
            _ad = null;
        }
    }

    public static void ShowFull()
    {
        if (_ad != null)
            _ad.ShowInterstitial();
    }

    public static void Hide()
    {
    }

    public static void Show()
    {
    }

    public static void RefreshAd()
    {
    }
}

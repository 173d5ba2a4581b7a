/// <summary>
/// Abstract ad backend with lifecycle, banner and interstitial calls that each concrete provider
/// must implement.
/// </summary>
public abstract class AdProvider
{
    public abstract void Init();
    public abstract void Show();
    public abstract void Hide();
    public abstract void Destroy();
    public abstract void ShowInterstitial();
    public abstract void RefreshInterstitial();
    public abstract void RefreshBanner();
}

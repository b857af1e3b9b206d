/// <summary>
/// Callbacks for interstitial ads: received, failed, opened and closed, each passed the plugin that
/// raised it.
/// </summary>
public interface ICrossPromotionPluginDelegate
{
    void OnInterstitialReceived(CrossPromotionPlugin plugin);

    void OnInterstitialFailed(CrossPromotionPlugin plugin);

    void OnInterstitialOpened(CrossPromotionPlugin plugin);

    void OnInterstitialClosed(CrossPromotionPlugin plugin);
}

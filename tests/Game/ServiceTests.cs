/*
 * Tests of the service singletons. AdManager applies its PlayerPrefs settings only after a frame
 * has passed, and StatisticsManager writes analytics lines to Host.log. Game and Tables cover the
 * trial flag, the purchase hook and the localized attribute texts.
 */
using GameData;
using UnityEngine;
using Xunit;

/// <summary>
/// Ads settings, statistics events, the trial and purchase hooks, and the localized attribute
/// texts.
/// </summary>
public class ServiceTests : EngineTest
{
    [Fact]
    public void InterstitialsComeOnceEachPeriod()
    {
        PlayerPrefs.SetInt("AdManager.InterstitialPeriod", 4);
        var ads = AdManager.current;
        Host.Frame();

        var shown = "";
        // Each CountInterstitial call counts one show. With period 4, the seven calls give
        // "--+---+", a show on the 3rd and 7th count, and ShowCount ends at 7.
        for (var i = 0; i < 7; i++)
            shown += ads.CountInterstitial() ? "+" : "-";

        Assert.Equal("--+---+", shown);
        Assert.Equal(7, PlayerPrefs.GetInt("AdManager.ShowCount"));
        Assert.False(ads.CheckPossibleInterstitial());
        // CheckPossibleInterstitial depends on ShowCount: false at 7, true once the count is set
        // back to 2.
        PlayerPrefs.SetInt("AdManager.ShowCount", 2);
        Assert.True(ads.CheckPossibleInterstitial());
    }

    [Fact]
    public void AdSettingsCountOnceLoaded()
    {
        PlayerPrefs.SetInt("AdManager.ShowAds", 0);
        PlayerPrefs.SetInt("AdManager.InterstitialPeriod", -1);
        var ads = AdManager.current;
        // Before the first frame the stored settings are not applied yet, so both checks still
        // allow ads.
        Assert.True(ads.CheckPossibleAd());
        Assert.True(ads.CheckPossibleInterstitial());

        Host.Frame();

        Assert.False(ads.CheckPossibleAd());
        Assert.False(ads.CheckPossibleInterstitial());
        Assert.False(ads.CountInterstitial());
        Assert.True(ads.showPromo);
        // Refresh after ShowAds is switched back to 1 still leaves showAds false.
        PlayerPrefs.SetInt("AdManager.ShowAds", 1);
        ads.Refresh();
        Assert.False(ads.showAds);
    }

    [Fact]
    public void StatisticsEventsReachTheAnalyticsLog()
    {
        StatisticsManager.Initialize();
        // Initializing twice logs the session start only once, as the exact log below shows.
        StatisticsManager.Initialize();
        StatisticsManager.current.LogNewGame(2);
        StatisticsManager.current.LogCrossPromoTap();

        Assert.Equal(new[] { "Analytics: session started", "Analytics: NewGame difficulty=2", "Analytics: CrossPromoTap" }, Host.log);
    }

    [Fact]
    public void TrialPurchaseAndAttributeTexts()
    {
        var clicks = 0;
        Game.PurchaseClicked += () => clicks++;
        Game.SetTrial(true);
        Game.OnPurchaseTap(null);
        // The language changes after the other calls yet still decides the texts read below, so
        // the localized text is looked up when it is read.
        Application.systemLanguage = SystemLanguage.Russian;

        Assert.True(Game.IsTrial);
        Assert.Equal(1, clicks);
        Assert.Equal("Стойкость", Tables.Attributes[2].GetLocalizedTitle());
        Assert.Equal("Заклинания сильнее.", Tables.Attributes[4].GetLocalizedDescription());
    }
}

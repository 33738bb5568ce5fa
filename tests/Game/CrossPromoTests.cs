/*
 * Tests for CrossPromoManager write a JSON manifest to the data folder and load it through a file
 * URL, one frame after Configure. The manifest's version and force flag, set against what an
 * earlier run showed, decide whether banners show by themselves. CrossPromoBanner chooses its
 * image and URLs for the device when it is built, and hands one shared material to every user
 * until the last one releases it.
 */
using System.IO;
using RalteNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Cross-promotion: the manifest loads through WWW from the configured url, decides whether the
/// banners show by themselves, and gives banners whose materials are shared.
/// </summary>
public class CrossPromoTests : EngineTest
{
    string Manifest(int version, bool force)
    {
        var path = Path.Combine(dataFolder, "manifest.json");
        Directory.CreateDirectory(dataFolder);
        // The manifest holds one full banner, a null entry and one small banner that has only an
        // image.
        File.WriteAllText(path, "{\"version\":" + version + ",\"force\":" + (force ? "true" : "false")
            + ",\"banners\":[{\"id\":\"a\",\"image\":\"a.png\",\"imageRetina\":\"a@2x.png\",\"urls\":[\"market://a\",\"http://localhost/a\"],\"appId\":\"7\"},null],"
            + "\"bannersSmall\":[{\"id\":\"s\",\"image\":\"s.png\"}]}");
        return "file://" + path;
    }

    CrossPromoManager Load(string url)
    {
        var promo = CrossPromoManager.current;
        promo.Configure(url);
        Host.Frame();
        return promo;
    }

    [Fact]
    public void TheManifestDecidesWhatShows()
    {
        var promo = Load(Manifest(3, true));

        Assert.Equal(3, promo.version);
        Assert.True(promo.hasNewBanners);
        // On a first load nothing has been shown yet, and even with force set shouldShow stays
        // false; the null entry is skipped, which leaves one banner.
        Assert.False(promo.shouldShow);
        Assert.Single(promo.banners);
        Assert.Equal("a.png", promo.banners[0].image);
        Assert.Equal("s", promo.smallBanners[0].id);
        // Show records this version, so after restarts only a higher version with force set shows
        // by itself.
        promo.Show();
        Assert.False(promo.hasNewBanners);

        Restart();
        Assert.False(Load(Manifest(3, true)).shouldShow);
        Restart();
        Assert.False(Load(Manifest(4, false)).shouldShow);
        Restart();
        Assert.True(Load(Manifest(4, true)).shouldShow);
    }

    [Fact]
    public void AFailedLoadLeavesItUnconfigured()
    {
        // A missing file leaves the manager unconfigured, idle and without banners.
        var promo = Load("file://" + Path.Combine(dataFolder, "missing.json"));

        Assert.False(promo.isConfigured);
        Assert.False(promo.isLoading);
        Assert.Empty(promo.banners);
    }

    [Fact]
    public void BannersPreferTheirRetinaAndTabletEntries()
    {
        Screen.SetResolution(2048, 1536, true);
        Application.platform = RuntimePlatform.IPhonePlayer;
        SystemInfo.deviceModel = "iPad3,4";
        var data = new ElementaryDictionary { { "image", "a.png" }, { "imageRetina", "a@2x.png" }, { "urlsHD", new ElementaryList { "http://hd" } }, { "appId", "7" } };

        var banner = new CrossPromoBanner(data);
        // The device model is read when the banner is built, so changing it afterwards does not
        // change the retina image or the HD URLs already chosen.
        SystemInfo.deviceModel = "PC";

        Assert.Equal("a@2x.png", banner.image);
        Assert.Equal(new[] { "http://hd" }, banner.urls);
        Assert.Equal("7", banner.appId);
    }

    [Fact]
    public void ABannerSharesOneMaterialUntilTheLastRelease()
    {
        var banner = new CrossPromoBanner(new ElementaryDictionary { { "image", "a.png" } });

        var first = banner.AcquireMaterial(null);
        var second = banner.AcquireMaterial(null);
        // Both callers get the same material, which stays until every handle is released; a later
        // acquire then makes a new one, and a banner without an image gives null.
        Assert.Same(first, second);
        first.Release();
        Assert.True(banner.hasMaterial);
        second.Release();
        Assert.False(banner.hasMaterial);
        Assert.NotSame(first, banner.AcquireMaterial(null));
        Assert.Null(new CrossPromoBanner(new ElementaryDictionary()).AcquireMaterial(null));
    }
}

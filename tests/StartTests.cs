using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using FenveNor.Util;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Only its path counts, since every request goes to the server named in WWW_SERVER.
    /// </summary>
    private const string SponsorUrl = "https://campaign-data.example/images/sponsor.png";

    [Fact]
    public void LoaderOpensMenuWhenDownloadFails()
    {
        Game.Start("loader");
        // Start's WWW_SERVER points at a port nobody listens on, so downloads fail quickly and the
        // menu opens within 2 seconds.
        Assert.True(Game.RunUntil(() => Application.loadedLevel == 1, 2));
        Assert.Equal("menu", Application.loadedLevelName);
    }

    [Fact]
    public void LoaderOpensMenuAfterWaitWhenServerIsSilent()
    {
        Game.Start("loader");
        // This listener never calls Accept, so connections open but get no answer and the requests
        // stay pending.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        System.Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);

        // Game time passes without real waiting, so the 20-second WWW timeout is never reached;
        // the loader gives up after between 4.4 and 4.6 seconds of game time.
        Game.Run(4.4f);
        Assert.Equal(0, Application.loadedLevel);
        Game.Run(0.2f);
        Assert.Equal(1, Application.loadedLevel);
        silent.Stop();
    }

    [Fact]
    public void DownloadedTextsAreShownStoredAndKeptWhenServerFails()
    {
        string data = Game.Start("loader");
        Game.StartServer();
        // LANG is English, so the English texts are downloaded.
        Game.StartUp();

        Assert.Equal("Play!", Game.Text("PlayLabel"));
        Assert.True(File.Exists(Path.Combine(data, "localized_text.json")));
        Assert.Equal("2026-12-01 10:00:00", PlayerPrefs.GetString("TEXT_DATE_TIMESTAMP"));
        Assert.Equal("DE", PlayerPrefs.GetString("countryCodeKey"));
        Assert.Equal("en", PlayerPrefs.GetString("currentDownloadedLanguageCodeKey"));

        // A new start without the server: the built-in texts give way to the stored ones.
        Localization.textLookup = new Dictionary<string, string>(Localization.textLookup) { ["MENU_SPIEL STARTEN"] = "Spielen!" };
        // A loopback port where nothing is expected to answer, so this start-up's downloads fail.
        System.Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:1");
        Game.StartUp();
        Assert.Equal("Play!", Game.Text("PlayLabel"));
    }

    [Fact]
    public void CampaignRefusedByServerChangesNothing()
    {
        Game.Start("loader");
        string server = Game.StartServer();
        // A refusal written over the copied campaign data.
        File.WriteAllText(Path.Combine(server, "campaign.json"), "{\"success\":\"false\"}");
        Game.StartUp();

        Assert.Equal("Spielen!", Game.Text("PlayLabel"));
        // XX is only the fallback for a key that was never set.
        Assert.Equal("XX", PlayerPrefs.GetString("countryCodeKey", "XX"));
    }

    [Fact]
    public void NewLanguageOrCampaignReloadsAllAndSameDataKeepsCache()
    {
        string data = Game.Start("loader");
        string server = Game.StartServer();
        Game.StartUp();
        // The downloads created the cache folder; this file marks whether the cache is cleared.
        string stale = Path.Combine(data, "cache", "stale.png");
        File.WriteAllText(stale, "old");

        Game.StartUp();
        // Same language and campaign: the cache is kept.
        Assert.True(File.Exists(stale));

        System.Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
        Game.StartUp();
        // A new language clears the cache and loads the German texts.
        Assert.False(File.Exists(stale));
        Assert.Equal("Los geht's!", Game.Text("PlayLabel"));

        File.WriteAllText(stale, "old");
        // Changing campaignId from 1 to 2 also clears the cache and stores the new ID.
        File.WriteAllText(Path.Combine(server, "campaign.json"), File.ReadAllText(Path.Combine(server, "campaign.json")).Replace("\"campaignId\":\"1\"", "\"campaignId\":\"2\""));
        Game.StartUp();
        Assert.False(File.Exists(stale));
        Assert.Equal("2", PlayerPrefs.GetString("campaignIDKey"));
    }

    [Fact]
    public void SponsorImageIsCachedAndShownWithItsSize()
    {
        Game.Start("loader");
        Game.StartServer();
        Game.StartUp();

        SimpleSprite sprite = Game.Find<SimpleSprite>("SponsorPicture");
        Assert.Equal(40, sprite.pixelWidth);
        Assert.Equal(20, sprite.pixelHeight);
        // The sprite's height is fixed at 100 regardless of the image's 40 by 20 pixels.
        Assert.Equal(100f, sprite.height);
        // The sponsor link is the English one, following LANG.
        Assert.Equal("http://www.sponsor.example/en", Game.Find<UIBtnWWW>("SponsorWebButton").URL);
    }

    [Fact]
    public void CorruptSponsorImageIsDeletedAndDefaultShown()
    {
        Game.Start("menu");
        FileCache cache = new FileCache();
        string url = Localization.GetText("DL_FILE_SPONSOR");
        Directory.CreateDirectory(Path.GetDirectoryName(cache.GetFilePath(url)));
        // A corrupt file is placed in the cache before the menu's first frame.
        File.WriteAllText(cache.GetFilePath(url), "not an image");
        Game.Run(0.1f);

        DynamicScrollPicture picture = Game.Find<DynamicScrollPicture>("SponsorPicture");
        Assert.Same(picture.defaultSponsorBildTexture, picture.sponsorBildSprite.texture);
        // The corrupt file is removed from the cache.
        Assert.False(cache.IsFileCached(url));
    }

    private static bool Cache(FileCache cache, MonoBehaviour runner, params string[] urls)
    {
        bool? success = null;
        // The event sets success; it stays null until the coroutine reports.
        cache.filesCachedEvent += (sender, args) => success = args.success;
        runner.StartCoroutine(cache.CacheFilesTemporary(urls, runner));
        Game.RunUntil(() => success != null, 5);
        // If the event never comes within 5 seconds, Value throws and the test fails.
        return success.Value;
    }

    [Fact]
    public void FileCacheKeepsDownloadsApartUntilMerged()
    {
        Game.Start("menu");
        Game.StartServer();
        Game.Run(0.1f);
        // The menu's Localization serves only as a MonoBehaviour to run coroutines.
        MonoBehaviour runner = Game.Find<Localization>("Menu");
        FileCache cache = new FileCache();

        Assert.True(Cache(cache, runner, SponsorUrl));
        // Downloaded files stay temporary and do not count as cached until merged.
        Assert.False(cache.IsFileCached(SponsorUrl));
        cache.MergeTemporaryCache();
        // 91 bytes is the size of the served image file.
        Assert.Equal(91, File.ReadAllBytes(cache.GetFilePath(SponsorUrl)).Length);

        cache.ClearCache();
        Assert.False(cache.IsFileCached(SponsorUrl));
        // An empty list of URLs reports success.
        Assert.True(Cache(new FileCache(), runner));
    }

    [Fact]
    public void FileCacheFailsOnAMissingFileAndClearsItsTemporaryFiles()
    {
        Game.Start("menu");
        Game.StartServer();
        Game.Run(0.1f);
        FileCache cache = new FileCache();

        // One missing file fails the whole batch, even though the sponsor image downloads.
        Assert.False(Cache(cache, Game.Find<Localization>("Menu"), SponsorUrl, "https://campaign-data.example/images/none.png"));
        cache.ClearTemporaryCache();
        // After the temporary files are cleared, the merge has nothing to move.
        cache.MergeTemporaryCache();
        Assert.False(cache.IsFileCached(SponsorUrl));
    }

    [Fact]
    public void TextStorageFillsOnlyTheKeysItHas()
    {
        Game.Start("loader");
        // No text file is stored yet, so the built-in text stays.
        TextStorage.PopulateLookupFromFile();
        Assert.Equal("Spielen!", Localization.GetText("MENU_SPIEL STARTEN"));

        // The stored JSON has one text key plus a timestamp.
        TextStorage.SaveNewTextContentToFile("{\"SETTINGS\":\"Settings\",\"timestamp\":5}");
        TextStorage.PopulateLookupFromFile();
        Assert.Equal("Settings", Localization.GetText("SETTINGS"));
        // Keys missing from the file keep their current texts.
        Assert.Equal("Spielen!", Localization.GetText("MENU_SPIEL STARTEN"));
        // The timestamp entry is not taken as a text.
        Assert.False(Localization.textLookup.ContainsKey("timestamp"));
    }
}

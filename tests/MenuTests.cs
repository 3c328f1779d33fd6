using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuLabelsShowTextsOfTheirKeys()
    {
        Game.Start("menu");
        Game.Run(0.1f);

        // With no server answering, labels show the built-in texts, which are German even though
        // LANG is English.
        Assert.Equal("Spielen!", Game.Text("PlayLabel"));
        Assert.Equal("Einstellungen", Game.Text("SettingsLabel"));
    }

    [Theory]
    [InlineData("de_CH.UTF-8", Language.de)]
    [InlineData("fr_FR.UTF-8", Language.fr)]
    [InlineData("it_IT.UTF-8", Language.en)]
    public void LanguageComesFromTheSystem(string lang, Language expected)
    {
        // The process-wide LANG decides the language; it is set back afterwards so later tests see
        // English.
        System.Environment.SetEnvironmentVariable("LANG", lang);
        // Italian falls back to English in this case.
        Assert.Equal(expected, Localization.FindUserPreferredLanguage());
        System.Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
    }

    [Fact]
    public void DynamicTextReplacesEveryKey()
    {
        Game.Start("menu");
        Dictionary<string, string> values = new Dictionary<string, string> { { "$[text]", "Netz" }, { "$[number]", "123" } };

        Assert.Equal("Sende eine SMS Netz an 123. Besten Dank!", Localization.GetDynamicText(Localization.SMS_ERROR_TEXT, values));
        // An unknown key comes back as it is.
        Assert.Equal("NO_SUCH_KEY", Localization.GetDynamicText("NO_SUCH_KEY", values));
    }

    [Fact]
    public void InfoListDropsTheItemThatIsNotToBeDisplayed()
    {
        Game.Start("menu");
        Game.Run(0.1f);
        Assert.Equal(2, Game.Find<UIScrollList>("InfoList").sceneItems.Length);
        // With the built-in texts, the video button's item is dropped from the list.
        Assert.Null(Game.Find<UIBtnWWW>("MalariaVideoButton"));

        // Start restores the built-in texts; giving the key a text before the first frame keeps
        // the third item.
        Game.Start("menu");
        Localization.textLookup["MALARIAINFO_WEB_BUTTON"] = "Video";
        Game.Run(0.1f);
        Assert.Equal(3, Game.Find<UIScrollList>("InfoList").sceneItems.Length);
    }

    [Fact]
    public void BothEyesClosedBringInDonationPanelAndSwat()
    {
        Game.Start("menu");
        Game.Run(0.1f);
        Game.Tap("LeftEye");
        // Each eye is tapped once; together they bring in the donation panel.
        Game.Tap("RightEye");
        Game.Run(1f);

        Assert.Equal("DonationPanel", UIPanelManager.instance.CurrentPanel.gameObject.name);
        Assert.Equal("Swat", Game.Find<PackedSprite>("Klatsche").GetCurAnim().name);
        Assert.Equal("AllClosed", Game.Find<Sprite>("MoskitoEyes").GetCurAnim().name);
        Assert.Equal("Netz spenden", Game.Text("DonationText"));
        Assert.Equal("http://m.brightway-aid.example/donate", Game.Find<UIBtnWWW>("DonateButton").URL);
    }

    [Fact]
    public void OneEyeTappedTwiceStaysHalfClosed()
    {
        Game.Start("menu");
        Game.Run(0.1f);
        Game.Tap("LeftEye");
        // Tapping the same eye twice does not count as both.
        Game.Tap("LeftEye");
        Game.Run(1f);

        Assert.Null(UIPanelManager.instance.CurrentPanel);
        Assert.Equal("LeftClosed", Game.Find<Sprite>("MoskitoEyes").GetCurAnim().name);
    }

    [Fact]
    public void SoundSwitchesAreKeptAndMusicVolumeFollows()
    {
        Game.Start("menu");
        Game.Run(0.1f);
        Game.Tap("MusicToggle");
        Game.Tap("SfxToggle");
        Assert.Equal("Musik AUS", Game.Text("MusicLabel"));
        // Turning music off mutes the menu music at once.
        Assert.Equal(0f, Game.Find<MenuMusicPlayer>("MenuMusic").audio.volume);

        // Load keeps the saved settings; the reloaded switches come back off.
        Game.Load("menu");
        Game.Run(0.1f);
        // State 1 is the off state here.
        Assert.Equal(1, Game.Find<UIStateToggleBtn>("MusicToggle").StateNum);
        Assert.Equal("Effekte AUS", Game.Text("SfxLabel"));
        Assert.Equal(0f, Game.Find<MenuMusicPlayer>("MenuMusic").audio.volume);
        Assert.False(Data.Config.SFXEnabled);

        Game.Tap("MusicToggle");
        // Switching back on gives full volume.
        Assert.Equal(1f, Game.Find<MenuMusicPlayer>("MenuMusic").audio.volume);
    }

    [Fact]
    public void MenuMusicPlaysIntroOnceThenLoops()
    {
        // The private static flag survives between tests, so reflection sets it back to true for
        // the intro to play.
        typeof(MenuMusicPlayer).GetField("firstStart", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        Game.Start("menu");
        Game.Run(1f);
        AudioSource music = Game.Find<MenuMusicPlayer>("MenuMusic").audio;
        Assert.Equal("menuIntro", music.clip.name);

        Game.Run(2.5f);
        // After 3.5 seconds the intro has given way to the looping clip.
        Assert.Equal("menuLoop", music.clip.name);
        Assert.True(music.loop && music.isPlaying);

        Game.Load("menu");
        Game.Run(0.1f);
        // A reloaded menu skips the intro.
        Assert.Equal("menuLoop", Game.Find<MenuMusicPlayer>("MenuMusic").audio.clip.name);
    }

    [Fact]
    public void PlayResetsScoreDisablesButtonAndLoadsLevel1()
    {
        Game.Start("menu");
        Game.Run(0.1f);
        // A non-default value, so the reset to -1 is visible.
        Score.level1Score = 5000;
        Game.Tap("PlayButton");

        Assert.Equal(-1, Score.level1Score);
        // The tap disables the animation at once; the level loads only after a frame has run.
        Assert.False(Game.Find<PlayMoskitoButton>("PlayButton").animation.enabled);
        Game.Run(0.1f);
        Assert.Equal("level1", Application.loadedLevelName);
    }

    [Fact]
    public void FormWithoutNicknameShowsMissingFieldMessage()
    {
        Game.Start("menu");
        Game.Run(0.1f);
        // Sent with the nickname empty.
        Game.Tap("SendButton");
        Game.Run(0.1f);

        Assert.Equal("Feld Nickname ist nicht korrekt ausgef??llt", Game.Text("MessageText"));
        // The message has only an OK button.
        Assert.Null(Game.Find<UIButton>("MessageAltButton"));
        Game.Tap("MessageOkButton");
        Game.Run(0.1f);
        Assert.Null(Game.Find<MessageBox>("Message(Clone)"));
        // OK closes the message and leaves no panel open.
        Assert.Null(UIPanelManager.instance.CurrentPanel);
    }

    /// <summary>
    /// Fills the nickname with Hans and the chosen contact field, then presses send.
    /// </summary>
    private static void Send(string contactField, string contact)
    {
        int i = 0;
        Game.Find<UITextField>("nickname").SetInputText("Hans", ref i);
        Game.Find<UITextField>(contactField).SetInputText(contact, ref i);
        Game.Tap("SendButton");
    }

    [Fact]
    public void FormSendsEntryWithEmailAndFillsItInAgain()
    {
        Game.Start("menu");
        string server = Game.StartServer();
        Game.Run(0.1f);
        // Outside Switzerland the form has an email field but no phone field.
        Assert.Null(Game.Find<UITextField>("phone"));
        Send("email", "hans@mail.example");

        Assert.Equal("ThanksPanel", UIPanelManager.instance.CurrentPanel.gameObject.name);
        // Two posts: the participation statistic and the highscore entry, with @ encoded as %40
        // and the phone left empty.
        string posts = Game.Posts(server, 2);
        Assert.Contains("/api/statistics.php product=moskito&participate=EMAIL", posts);
        Assert.Contains("/api/highscore.php product=moskito&nickname=Hans&email=hans%40mail.example&phone=&score=0", posts);

        Game.Load("menu");
        Game.Run(0.1f);
        // The nickname sent is filled in again when the menu reloads.
        Assert.Equal("Hans", Game.Find<UITextField>("nickname").Content);
    }

    [Fact]
    public void FormFieldWithoutTextFieldIsSkipped()
    {
        Game.Start("menu");
        WettbewerbScorePost form = Game.Find<WettbewerbScorePost>("CompetitionForm");
        // A field whose name matches no text field in the scene; sending must still reach the
        // thanks panel.
        form.formFields = form.formFields.Append(new EZFormular.FormField { name = "city" }).ToArray();
        Game.Run(0.1f);
        Send("email", "hans@mail.example");
        Assert.Equal("ThanksPanel", UIPanelManager.instance.CurrentPanel.gameObject.name);

        Game.Tap("CancelButton");
        // Cancel leads back to the main panel.
        Assert.Equal("MainPanel", UIPanelManager.instance.CurrentPanel.gameObject.name);
    }

    [Fact]
    public void FormInSwitzerlandAsksForPhone()
    {
        Game.Start("menu");
        string server = Game.StartServer();
        // Set before the first frame, so the form is built for Switzerland with a phone field
        // instead of email.
        PlayerPrefs.SetString("countryCodeKey", "CH");
        Game.Run(0.1f);
        Assert.Null(Game.Find<UITextField>("email"));
        Send("phone", "0791234567");

        string posts = Game.Posts(server, 2);
        Assert.Contains("participate=PHONE", posts);
        // The email stays empty and the phone carries the number.
        Assert.Contains("nickname=Hans&email=&phone=0791234567", posts);
    }
}

// The host's part: the game's scenes built in code, with only the objects and references that
// the scripts read. Art and sounds are blank placeholders.
using System;
using UnityEngine;

public static class Scenes
{
    private static bool registered;

    /// <summary>Adds the five scenes (0 loader, 1 menu, 2-4 level1-3) and the prefabs.</summary>
    public static void Register()
    {
        // Guards against a second call registering the scenes and building the prefabs again.
        if (registered)
            return;
        registered = true;
        // With the camera size of 160, the 320-pixel height shows 320 world units, so one unit is
        // one pixel vertically.
        Screen.width = 480;
        Screen.height = 320;
        // The prefabs must exist before any level is built, because BuildLevel reads
        // moskitoPrefabs.
        MakePrefabs();
        // Program loads "loader" first. This scene holds nothing but the object that carries
        // DataLoader.
        Engine.AddScene("loader", delegate { Make("DataLoader", null).AddComponent<DataLoader>(); });
        Engine.AddScene("menu", BuildMenu);
        Engine.AddScene("level1", delegate { BuildLevel(1); });
        Engine.AddScene("level2", delegate { BuildLevel(2); });
        Engine.AddScene("level3", delegate { BuildLevel(3); });
    }

    private static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // A null parent makes the object a root.
        go.transform.parent = parent == null ? null : parent.transform;
        return go;
    }

    /// <summary>
    /// Each call makes a new object holding this one component, so every referenced part is its own
    /// named object that Program.Find can reach by name.
    /// </summary>
    private static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    private static SpriteText Label(string name, string text, GameObject parent)
    {
        SpriteText label = Add<SpriteText>(name, parent);
        label.Text = text;
        return label;
    }

    private static AudioClip Clip(string name, float length)
    {
        // Placeholder clips carry only a name and a length.
        return new AudioClip { name = name, length = length };
    }

    private static SpriteAnimation[] Anims(int frames, params string[] names)
    {
        // Every animation gets the same frame count. Each call makes new SpriteAnimation objects,
        // so no two sprites share one.
        return Array.ConvertAll(names, n => new SpriteAnimation { name = n, frameCount = frames });
    }

    private static T Sprite<T>(string name, GameObject parent, int frames, params string[] anims) where T : SpriteBase, new()
    {
        T sprite = Add<T>(name, parent);
        sprite.animations = Anims(frames, anims);
        return sprite;
    }

    private static UIPanel Panel(string name, GameObject parent, bool shown)
    {
        UIPanel panel = Add<UIPanel>(name, parent);
        // A panel that starts hidden is made inactive.
        panel.gameObject.active = shown;
        return panel;
    }

    // An orthographic camera of size 160 at the origin, and the UI managers.
    private static Camera MakeCamera()
    {
        Camera cam = Add<Camera>("Main Camera", null);
        cam.orthographicSize = 160;
        GameObject ui = Make("UI", null);
        ui.AddComponent<UIPanelManager>();
        // The UI manager's camera list holds only this camera.
        ui.AddComponent<UIManager>().uiCameras = new UICameraSettings[] { new UICameraSettings { camera = cam } };
        return cam;
    }

    private static void MakePrefabs()
    {
        // The score effect carries a text, a DynamicBehaviour for per-frame handlers and a
        // renderer.
        GameObject score = Make("ScoreEffect", null);
        score.AddComponent<SpriteText>();
        score.AddComponent<DynamicBehaviour>();
        score.AddComponent<Renderer>();
        Engine.KeepAsPrefab(score);

        GameObject splat = Make("SplatEffect", null);
        splat.AddComponent<PackedSprite>().animations = Anims(4, "Splat_1", "Splat_2", "Splat_Lady");
        Engine.KeepAsPrefab(splat);

        Engine.KeepAsPrefab(Add<AudioSource>("SoundEffect", null).gameObject);

        // The message box holds its text and two buttons as children.
        MessageBox box = Add<MessageBox>("Message", null);
        box.messageSpriteText = Label("MessageText", "", box.gameObject);
        box.mainButton = Add<UIButton>("MessageOkButton", box.gameObject);
        box.alternativeButton = Add<UIButton>("MessageAltButton", box.gameObject);
        Engine.KeepAsPrefab(box.gameObject);

        // The order matters: BuildLevel assigns these by index as normal, fat, gold and lady bug.
        moskitoPrefabs = new GameObject[]
        {
            MakeMoskito("Moskito", MoskitoBehaviour.MoskitoType.Normal),
            MakeMoskito("FatMoskito", MoskitoBehaviour.MoskitoType.Fatty),
            MakeMoskito("GoldMoskito", MoskitoBehaviour.MoskitoType.Gold),
            MakeMoskito("LadyBug", MoskitoBehaviour.MoskitoType.LadyBug),
        };
    }

    private static GameObject[] moskitoPrefabs;

    private static GameObject MakeMoskito(string name, MoskitoBehaviour.MoskitoType type)
    {
        MoskitoBehaviour m = Add<MoskitoBehaviour>(name, null);
        // The transform is set into the field directly, so scripts that read myTransform find it.
        m.myTransform = m.transform;
        m.myType = type;
        m.mySprite = m.gameObject.AddComponent<PackedSprite>();
        m.mySprite.animations = Anims(4, "Idle", "blink");
        m.mySprite.playAnimOnStart = true;
        // A sphere collider of radius 10 gives each insect its touch area.
        m.gameObject.AddComponent<SphereCollider>().radius = 10;
        m.gameObject.AddComponent<AudioSource>();
        m.characterBuzz = Clip("buzz", 1);
        // The buzz list holds only the single clip that is also set as characterBuzz.
        m.buzzes = new AudioClip[] { m.characterBuzz };
        m.splatsounds = new AudioClip[] { Clip("splat", 0.5f) };
        m.noooWrongKill = Clip("nooo", 1);
        WingsAnimator wings = Add<WingsAnimator>("Wings", m.gameObject);
        // The wings are a child object with their own three-frame "Fly" sprite.
        wings.sprite = Sprite<PackedSprite>("WingsSprite", wings.gameObject, 3, "Fly");
        Engine.KeepAsPrefab(m.gameObject);
        return m.gameObject;
    }

    private static void BuildMenu()
    {
        // The menu scene starts with MainPanel and CompetitionForm shown, and DonationPanel and
        // ThanksPanel hidden.
        Camera cam = MakeCamera();
        GameObject menu = Make("Menu", null);
        menu.AddComponent<Localization>().extraLocalizedSpriteTexts = new SpriteText[0];
        UIPanel main = Panel("MainPanel", menu, true);
        Label("Title", "JOIN_THE_FIGHT", main.gameObject);

        UIBtnLoadScene play = Add<UIBtnLoadScene>("PlayButton", main.gameObject);
        // A tap on this button loads the first level.
        play.scene = "level1";
        play.gameObject.AddComponent<SphereCollider>();
        // PlayMoskitoButton gets the Animation component of the same object.
        play.gameObject.AddComponent<PlayMoskitoButton>().animation = play.gameObject.AddComponent<Animation>();
        Label("PlayLabel", "MENU_SPIEL STARTEN", play.gameObject);

        UIPanel donation = Panel("DonationPanel", menu, false);
        Label("DonationText", "DONATION_TEXT1", donation.gameObject);
        // Klatsche sits on the hidden donation panel, and the eyes below reference both the panel
        // and it.
        Klatsche klatsche = donation.gameObject.AddComponent<Klatsche>();
        donation.gameObject.AddComponent<AudioSource>();
        klatsche.klatscheSound = Clip("klatsche", 0.5f);
        klatsche.klatscheSprite = Sprite<PackedSprite>("Klatsche", donation.gameObject, 6, "Swat");
        UIBtnWWW donate = Add<UIBtnWWW>("DonateButton", donation.gameObject);
        donate.URL = "DONATION_WEB_URL1";
        Label("DonateLabel", "BUTTON_SPENDEN", donate.gameObject);
        klatsche.animStartingButtons = new UIButton[] { donate };

        // The eye sprite has three animations, and MenuMoskitoEyes is added to that same sprite
        // object.
        MenuMoskitoEyes eyes = Sprite<Sprite>("MoskitoEyes", main.gameObject, 3, "LeftClosed", "RightClosed", "AllClosed").gameObject.AddComponent<MenuMoskitoEyes>();
        eyes.leftEye = Add<UIButton>("LeftEye", eyes.gameObject);
        eyes.rightEye = Add<UIButton>("RightEye", eyes.gameObject);
        eyes.panelUponBothClosed = donation;
        eyes.donationScreenKlatsche = klatsche;

        OptionsHandler options = Add<OptionsHandler>("Options", main.gameObject);
        Label("SettingsLabel", "SETTINGS", options.gameObject);
        options.musicToggle = Add<UIStateToggleBtn>("MusicToggle", options.gameObject);
        options.sfxToggle = Add<UIStateToggleBtn>("SfxToggle", options.gameObject);
        options.musicToggleLabel = Label("MusicLabel", "BUTTON_SOUND_ON", options.gameObject);
        options.sfxToggleLabel = Label("SfxLabel", "BUTTON_SFX_ON", options.gameObject);
        options.sfxOnClip = Clip("sfxOn", 0.5f);
        // The list takes the donation panel's AudioSource, which was added earlier in this method;
        // the earlier step must come first or GetComponent would find nothing.
        options.customSFXObjects = new AudioSource[] { donation.gameObject.GetComponent<AudioSource>() };

        DynamicScrollPicture sponsor = Add<DynamicScrollPicture>("SponsorPicture", main.gameObject);
        sponsor.sponsorBildSprite = sponsor.gameObject.AddComponent<SimpleSprite>();
        // The sponsor sprite is 200x100, with a blank 2x2 texture as its default.
        sponsor.sponsorBildSprite.SetSize(200, 100);
        sponsor.defaultSponsorBildTexture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        sponsor.sponsorWeblinkButton = Add<UIBtnWWW>("SponsorWebButton", sponsor.gameObject);
        sponsor.sponsorWeblinkButton.URL = "SPONSOR_URL";
        Label("SponsorWebLabel", "SPONSOR_WEB_BUTTON", sponsor.sponsorWeblinkButton.gameObject);

        UIScrollList info = Add<UIScrollList>("InfoList", main.gameObject);
        GameObject infoText = Label("MalariaText", "MALARIA_TEXT_SHORT", info.gameObject).gameObject;
        UIBtnWWW video = Add<UIBtnWWW>("MalariaVideoButton", info.gameObject);
        video.URL = "MALARIAINFO_URL";
        Label("MalariaVideoLabel", "MENU_MALARIA", video.gameObject);
        GameObject sponsorInfo = Label("SponsorInfo", "SPONSOR_INFO", info.gameObject).gameObject;
        // With this order, the entry at index 1 is the video button, and 1 is the value given to
        // removeID below.
        info.sceneItems = new GameObject[] { infoText, video.gameObject, sponsorInfo };
        DynamicHideButton hide = info.gameObject.AddComponent<DynamicHideButton>();
        hide.textId = "MALARIAINFO_WEB_BUTTON";
        hide.list = info;
        hide.removeID = 1;

        UIPanel form = Panel("CompetitionForm", menu, true);
        UIPanel thanks = Panel("ThanksPanel", menu, false);
        Label("ThanksText", "WETTBEWERB_THANKS", thanks.gameObject);
        WettbewerbScorePost post = form.gameObject.AddComponent<WettbewerbScorePost>();
        // This form is set not to send to the web service.
        post.sendToWebService = false;
        // Only the nickname is required. The field names also become the text fields' object
        // names, so a "type nickname TEXT" command finds them.
        post.formFields = new EZFormular.FormField[]
        {
            Field("nickname", "WETTBEWERB_NICK", true, form.gameObject),
            Field("email", "WETTBEWERB_EMAIL", false, form.gameObject),
            Field("phone", "WETTBEWERB_TEL", false, form.gameObject),
        };
        post.commitButton = Add<UIButton>("SendButton", form.gameObject);
        Label("SendLabel", "WETTBEWERB_PARTICIPATE_SEND", post.commitButton.gameObject);
        post.cancelButton = Add<UIButton>("CancelButton", form.gameObject);
        Label("CancelLabel", "BACK", post.cancelButton.gameObject);
        // Sending leads to the thanks panel, and cancelling leads back to the main panel.
        post.committedTargetPanel = thanks;
        post.cancelTargetPanel = main;

        MenuMusicPlayer music = Add<MenuMusicPlayer>("MenuMusic", null);
        AudioSource source = music.gameObject.AddComponent<AudioSource>();
        // The intro clip is set and started now, and the loop clip is only stored for the music
        // script.
        source.clip = Clip("menuIntro", 3);
        source.Play();
        music.menuLoopMusic = Clip("menuLoop", 30);
    }

    private static EZFormular.FormField Field(string name, string labelKey, bool required, GameObject parent)
    {
        EZFormular.FormField field = new EZFormular.FormField();
        field.name = name;
        field.isRequired = required;
        // The label object is named after the field with "Label" added, and the text field object
        // is named after the field itself.
        field.label = Label(name + "Label", labelKey, parent);
        field.uiField = Add<UITextField>(name, parent);
        return field;
    }

    /// <summary>
    /// The level is 1, 2 or 3.
    /// </summary>
    private static void BuildLevel(int level)
    {
        MakeCamera();

        Score score = Add<Score>("Score", null);
        score.gameObject.AddComponent<AudioSource>();
        score.scoreLabel = Label("ScoreLabel", "", score.gameObject);
        UIPanel end = Panel("EndPanel", null, false);
        // Levels 1 and 2 get only the per-level score labels. Level 3 gets the total, a comment, a
        // hidden rank sprite and three result sounds.
        if (level < 3)
        {
            score.levelOneScore = Label("LevelOneScore", "", end.gameObject);
            score.levelTwoScore = Label("LevelTwoScore", "", end.gameObject);
        }
        else
        {
            score.gameEndTotalScore = Label("TotalScore", "", end.gameObject);
            score.commentTextField = Label("Comment", "", end.gameObject);
            score.rankSymbolSprite = Sprite<Sprite>("RankSprite", end.gameObject, 1, "Bad", "Okay", "Awesome");
            score.rankSymbolSprite.gameObject.active = false;
            score.badResultSound = Clip("bad", 2);
            score.mediumResultSound = Clip("medium", 2);
            score.goodResultSound = Clip("good", 2);
        }
        UIBtnLoadScene next = Add<UIBtnLoadScene>("NextButton", end.gameObject);
        // Level 1 leads to "level2", level 2 to "level3" and level 3 back to "menu".
        next.scene = level < 3 ? "level" + (level + 1) : "menu";

        Moskitospawner spawner = Add<Moskitospawner>("Spawner", null);
        // These indices follow the order in which MakePrefabs fills moskitoPrefabs.
        spawner.moskitoPrefab = moskitoPrefabs[0];
        spawner.fatMoskitoPrefab = moskitoPrefabs[1];
        spawner.goldMoskitoPrefab = moskitoPrefabs[2];
        spawner.ladyBugPrefab = moskitoPrefabs[3];
        // The spawner, the touch sensor, the timer and the vase all share the one Score object
        // made above.
        spawner.scoreScript = score;

        TouchKill touch = Add<TouchKill>("TouchSensor", null);
        touch.scoreScript = score;
        touch.noHitSound = Clip("miss", 0.3f);

        Lichtsteuerung light = Add<Lichtsteuerung>("Light", null);
        light.gameObject.AddComponent<AudioSource>();
        light.bulbButton = Add<UIButton>("Bulb", light.gameObject);
        light.darknessOverlay = Sprite<Sprite>("Darkness", light.gameObject, 1, "Dark");
        // Two crackle clips, of 1.5 s and 2 s.
        light.brizzelSounds = new AudioClip[] { Clip("brizzel1", 1.5f), Clip("brizzel2", 2) };
        light.birneHit = Clip("birneHit", 0.5f);
        light.birneKaputt = Clip("birneKaputt", 1);

        LevelTimer timer = Add<LevelTimer>("Timer", null);
        timer.timeLabel = Label("TimeLabel", "", timer.gameObject);
        timer.pauseButtons = new UIButton[] { Add<UIButton>("PauseButton", timer.gameObject) };
        timer.gameMusic = Add<MusicPlayer>("GameMusic", timer.gameObject);
        AudioSource music = timer.gameMusic.gameObject.AddComponent<AudioSource>();
        music.clip = Clip("gameMusic", 60);
        music.Play();
        timer.scoreScript = score;
        // The nets are a child Animation, with their own AudioSource carrying the opening clip.
        timer.netzAnimation = Add<Animation>("Nets", timer.gameObject);
        timer.netzAnimation.gameObject.AddComponent<AudioSource>().clip = Clip("vorhangAuf", 1);
        timer.levelEndVorhangSound = Clip("vorhangZu", 1);
        timer.touchkillSensor = touch;
        timer.flackerlicht = light;
        // The timer gets the touch sensor, the light and the end panel, which are all built
        // earlier in this method.
        timer.endGamePanel = end;

        Vase vase = Add<Vase>("Vase", null);
        // The vase sits at (180, -120); with the menu example's camera and a 1.5 aspect, that is
        // screen point (420, 40).
        vase.transform.position = new Vector3(180, -120, 1);
        vase.gameObject.AddComponent<SphereCollider>().radius = 20;
        vase.gameObject.AddComponent<PackedSprite>().animations = Anims(4, "Break");
        vase.scoreScript = score;
        vase.vaseScoreAbzug = 500;
        vase.klirrSound = Clip("klirr", 1);
    }
}

using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : MenuTest
{
    [Fact]
    public void J02_LanguageButtonSetsTheTextsAndOpensTheMenu()
    {
        // With no language clicked, the language bar stays up. The label added next is therefore
        // localized before any choice is made, so it shows its raw key.
        Play(null);
        UILabel label = Scenes.Add<UILabel>(null, "Label");
        label.gameObject.AddComponent<UILocalize>().key = "Retour";
        // The two frames let the new label and its UILocalize wake up before its text is read.
        Host.Step(2);
        Assert.Equal("Retour", label.text);
        Assert.True(Shown("LangBar"));

        Click(Ui("LangBar/ButtonFrench"));
        Host.Step(2);

        Assert.Equal(LangId.FR, Lang.lang);
        // The label existed before the choice, so this checks that choosing a language also
        // relocalizes labels that are already shown.
        Assert.Equal("RETOUR", label.text);
        Assert.Equal("SON", Lang.GetTextById(TextId.Son));
        Assert.Equal("CREDITS", Localization.instance.Get("Credits"));
        Assert.False(Shown("LangBar"));
        Assert.False(menu.isLangSelection);
        Assert.True(Shown("MenuPrincipal") && Shown("BackGround"));
    }

    [Fact]
    public void LangBeforeAChoiceShowsTheTextIdName()
    {
        // Before any choice, Lang falls back to the TextId's name and Localization falls back to
        // the key it is given.
        Play(null);
        Assert.Equal("Son", Lang.GetTextById(TextId.Son));
        Assert.False(Localization.instance.isSelected);
        Assert.Equal("", Localization.instance.currentLanguage);
        Assert.Equal("NoSuchKey", Localization.instance.Get("NoSuchKey"));

        Click(Ui("LangBar/ButtonGerman"));
        // This is checked with no Step in between, so the German click sets the current language
        // within the click itself.
        Assert.Equal("Deutsch", Localization.instance.currentLanguage);
        // Once German is selected, the key Son yields an empty string instead of the key fallback
        // seen before a choice.
        Assert.Equal("", Localization.instance.Get("Son"));
    }

    [Fact]
    public void J03_MenuNavigationShowsTheSavedProgress()
    {
        // These values are set before Play so that the menu reads them when it is built. Stage 101
        // gets two stars, and stage 102 is open but unplayed.
        rates.GetEtapeByName(101).rate = 2;
        rates.GetEtapeByName(102).activation = true;
        Play();

        Click(Ui("MenuPrincipal/BtnAnchor/ButtonCredits"));
        Host.Step();
        Assert.True(Shown("Credits"));
        Assert.False(Shown("MenuPrincipal") || Shown("BackGround"));
        Click(Ui("Credits/ButtonBack"));
        Host.Step();
        Assert.True(Shown("MenuPrincipal") && !Shown("Credits"));

        Click(Ui("MenuPrincipal/BtnAnchor/ButtonPlay"));
        Host.Step(2);
        Assert.True(Shown("MenuParcours") && !Shown("MenuPrincipal"));
        // A route button reads the route 1 stage of its number: 101 and 102 are open.
        Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(1, 5).Select(route =>
            Ui("MenuParcours/Parcours" + route).GetComponent<BoxCollider>().enabled && Ui("MenuParcours/Parcours" + route + "/BackgroundActivate").GetComponent<UISprite>().enabled));

        // Buttons 3 to 5 have their colliders off, and Click ignores objects whose collider is
        // off. Their stage panels therefore never show, and ButtonBack is clicked only for panels
        // 1 and 2.
        for (int panel = 1; panel <= 5; panel++)
        {
            Click(Ui("MenuParcours/Parcours" + panel));
            Host.Step(2);
            // The first stage button of each panel is named after Scenes.PanelRoutes for that
            // panel, not after the panel's own number.
            Assert.Equal(panel <= 2, Shown("MenuEtapes" + panel + "/Etape" + Scenes.PanelRoutes[panel - 1] + "_1"));
            if (panel <= 2) Click(Ui("MenuEtapes" + panel + "/ButtonBack"));
            Host.Step();
            Assert.True(Shown("MenuParcours") && !Shown("MenuEtapes" + panel));
        }

        // StageSprites returns, in order: the collider, then Star1, Star2, Star3, Star1Empty and
        // Star2Empty.
        bool[] star1 = StageSprites("Etape1_1"), open = StageSprites("Etape1_2"), locked = StageSprites("Etape1_3");
        // Stage 101 with rate 2 is clickable and shows Star1 and Star2, with no third star and no
        // empty stars.
        Assert.Equal(new[] { true, true, true, false, false, false }, star1);
        // Stage 102 is open with rate 0, so it is clickable and shows only its two empty stars.
        Assert.Equal(new[] { true, false, false, false, true, true }, open);
        // Stage 103 is still locked, so it has no collider and no stars, and its Locker sprite
        // shows instead.
        Assert.Equal(new[] { false, false, false, false, false, false }, locked);
        Assert.True(Ui("MenuEtapes1/Etape1_3/Locker").GetComponent<UISprite>().enabled);

        Click(Ui("MenuParcours/ButtonBack"));
        Host.Step();
        Assert.True(Shown("MenuPrincipal"));
        Click(Ui("MenuPrincipal/BtnAnchor/ButtonQuit"));
        // This is checked with no Step, so Quit is requested within the click.
        Assert.True(Host.QuitRequested);
    }

    /// <summary>Collider, stars 1-3 and empty stars 1-2 of a route 1 stage button.</summary>
    static bool[] StageSprites(string stage)
    {
        // The Find calls below use the stub's Transform.Find, so each single-part name is looked
        // up among the button's direct children only.
        Transform button = Ui("MenuEtapes1/" + stage).transform;
        return new[] { button.GetComponent<BoxCollider>().enabled }.Concat(new[] { "Star1", "Star2", "Star3", "Star1Empty", "Star2Empty" }
            .Select(s => button.Find(s).GetComponent<UISprite>().enabled)).ToArray();
    }

    [Fact]
    public void J04_BackFromAStageOpensTheMenuTheRouteOrTheNextStage()
    {
        Play();
        DataManager data = DataManager.instance;

        // BackToParcours is read when Menus_Principaux loads again. The value 2 opens MenuEtapes4,
        // so route panels are not numbered the same way as this value.
        data.BackToParcours = 2;
        Load("Menus_Principaux");
        Assert.True(Shown("MenuEtapes4"));
        Assert.False(Shown("MenuEtapes2") || Shown("MenuPrincipal") || Shown("LangBar"));

        data.BackToParcours = 1;
        // With route 1 and next stage 10, the menu opens the main menu and no stage panel. With 4
        // below, it launches stage 4 at once.
        data.NextParcours = 10;
        Load("Menus_Principaux");
        Assert.True(Shown("MenuPrincipal") && !Shown("MenuEtapes1"));

        data.BackToParcours = 1;
        data.NextParcours = 4;
        Load("Menus_Principaux");
        Assert.Equal(4, rates.currentEtape);
        Assert.Equal("TruckTHigh", Ui("LoadingLevel/Title_Loading").GetComponent<UILocalize>().key);
        // The direct launch goes through the same web interstitial as a stage button, and both
        // DataManager fields are zeroed afterwards.
        Assert.Equal("Interstitiel_web", Host.LoadedScenes.Last());
        Assert.Equal(0, data.NextParcours + data.BackToParcours);
    }

    [Fact]
    public void CheckNextLevelAcceptsOnlyExistingStages()
    {
        Play();
        // checkNextLevel is private, so it is reached through reflection and called on the menu
        // that Play returned.
        MethodInfo check = typeof(MenusManager).GetMethod("checkNextLevel", BindingFlags.Instance | BindingFlags.NonPublic);
        // The boundaries are tested on each side: route 1 accepts up to 9, route 2 up to 10, and
        // routes 3 to 5 up to 5. That gives 9 + 10 + 5 + 5 + 5 = 34 stages, the count the rates
        // test expects.
        int[] valid = { 101, 109, 201, 210, 301, 305, 401, 405, 501, 505 };
        int[] invalid = { 0, 110, 200, 211, 306, 406, 506 };
        foreach (int level in valid.Concat(invalid))
        {
            // BackToParcours is reset before each call so that each level's effect on it is seen
            // alone.
            DataManager.instance.BackToParcours = 3;
            bool accepted = (bool)check.Invoke(menu, new object[] { level });
            Assert.Equal(valid.Contains(level), accepted);
            // An accepted level, or 0, leaves the field at 3. Any other rejected level zeroes it,
            // so 110 gives 0 while 0 keeps 3.
            Assert.Equal(accepted || level == 0 ? 3 : 0, DataManager.instance.BackToParcours);
        }
    }

    [Fact]
    public void RatesAreSavedAndReadBack()
    {
        Assert.Equal(34, rates.ratesList.Count);
        // By default only the first stage of each route is open.
        Assert.Equal(new[] { 101, 201, 301, 401, 501 }, rates.ratesList.Where(e => e.activation).Select(e => e.numero));
        Assert.True(rates.ratesList.All(e => e.rate == 0));
        // The save format is numero/activation/rate per stage, in list order, each part followed
        // by a slash.
        Assert.StartsWith("101/True/0/102/False/0/", PlayerPrefs.GetString("Rates"));

        rates.GetEtapeByName(203).activation = true;
        rates.GetEtapeByName(203).rate = 3;
        rates.SaveEtapes();
        // Saving twice checks that a repeated save still reads back as 34 stages, with no
        // duplicated entries.
        rates.SaveEtapes();
        // Clearing the cached list makes the next read of rates.ratesList rebuild it from
        // PlayerPrefs, as the GameTest constructor does for each test.
        SetStatic(typeof(rates), "_ratesList", null);

        Assert.Equal(34, rates.ratesList.Count);
        Assert.True(rates.GetEtapeByName(203).activation);
        Assert.Equal(3, rates.GetEtapeByName(203).rate);
        // 111 is not a stage, so the lookup gives null.
        Assert.Null(rates.GetEtapeByName(111));
        rates.currentParcours = 2;
        rates.currentEtape = 3;
        // The scene name is Etape_ followed by the route, an underscore and the stage.
        Assert.Equal("Etape_2_3", rates.ConcatParcoursEtapes());
    }

    [Fact]
    public void J05_StageButtonLaunchesTheLevelThroughTheInterstitial()
    {
        // Stage 302 must be open for its button to take a click. The saved progress is written
        // before Play so the menu reads it when it is built.
        SavedProgress(103, 105, 302);
        Play();
        OpenPanel(3);
        Click(Ui("MenuEtapes3/Etape3_2"));

        // All of these are checked before any Step: the stage click sets the route and stage,
        // saves CurrentEtape, shows the loading screen and logs the Facebook event.
        Assert.Equal(3, rates.currentParcours);
        Assert.Equal(2, rates.currentEtape);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentEtape"));
        Assert.True(Shown("LoadingLevel") && !Shown("MenuEtapes3"));
        Assert.Equal("descriptif_construction_C250", Ui("LoadingLevel/Background_Loading").GetComponent<UITexture>().material.mainTexture.name);
        Assert.Equal("TruckC380", Ui("LoadingLevel/Title_Loading").GetComponent<UILocalize>().key);
        // The platform in the event is the host's default, and P3-E2 is route 3, stage 2.
        Assert.Contains("Facebook app event: achieved_level level=[ WindowsPlayer - P3-E2 ]", Host.Log);
        Host.Step();
        // The interstitial scene itself loads only on the next frame.
        Assert.Equal("Interstitiel_web", Host.LoadedScenes.Last());

        Host.Platform = RuntimePlatform.Android;
        foreach (float aspect in new[] { 16f / 9, 4f / 3 })
        {
            Camera.main.aspect = aspect;
            // The LaunchParcours5 message opens panel 5 directly, without going back through the
            // route list.
            menu.gameObject.SendMessage("LaunchParcours5");
            Click(Ui("MenuEtapes5/Etape5_1"));
            Host.Step();
        }
        // Exactly two loads follow the first two, one per aspect. On Android, 16:9 loads the plain
        // Interstitiel and 4:3 loads its 4-3 variant.
        Assert.Equal(new[] { "Interstitiel", "Interstitiel_4-3" }, Host.LoadedScenes.Skip(2));
        Assert.Equal("TruckOffroadTHigh", Ui("LoadingLevel/Title_Loading").GetComponent<UILocalize>().key);
    }

    [Fact]
    public void J06_InterstitialCountsDownThenLoadsTheStage()
    {
        Play();
        rates.currentParcours = 2;
        rates.currentEtape = 3;
        // The interstitial is loaded additively and built by the SceneBuilder that Play installed,
        // since its name starts with Interstitiel.
        SceneManager.LoadScene("Interstitiel_web", LoadSceneMode.Additive);
        Host.Step();
        Text text = Object.FindObjectOfType<Text>();
        Button skip = GameObject.Find("Interstitiel/Skip").GetComponent<Button>();
        // On the default platform the store button shows the iOS sprite. On Android, further down,
        // it shows the android sprite.
        Assert.Equal("ios", GameObject.Find("Interstitiel/DLButton").GetComponent<Image>().sprite.name);
        Assert.Equal("PASSER DANS 3 s.", text.text);
        // The skip button stays off until the three-second countdown ends.
        Assert.False(skip.interactable);
        Host.StepSeconds(1.1f);
        Assert.Equal("PASSER DANS 2 s.", text.text);
        // At 3.1 s in total the countdown is over: the text drops the seconds and skip becomes
        // interactable.
        Host.StepSeconds(2);
        Assert.Equal("PASSER", text.text);
        Assert.True(skip.interactable);
        // onClick is invoked directly, since Click only sends the NGUI OnClick message.
        GameObject.Find("Interstitiel/DLButton").GetComponent<Button>().onClick.Invoke();
        Assert.StartsWith("https://itunes.apple.com/", Host.OpenedUrls.Single());
        Host.StepSeconds(2);
        // Two more seconds pass with no skip press, and the interstitial loads the stage scene on
        // its own.
        Assert.Equal("Etape_2_3", Host.LoadedScenes.Last());

        Host.Platform = RuntimePlatform.Android;
        rates.currentParcours = 5;
        Load("Interstitiel");
        Assert.Equal("android", GameObject.Find("Interstitiel/DLButton").GetComponent<Image>().sprite.name);
        GameObject.Find("Interstitiel/DLButton").GetComponent<Button>().onClick.Invoke();
        Assert.StartsWith("https://play.google.com/", Host.OpenedUrls.Last());
        // onClick.Invoke runs the listeners whatever interactable says, so this leaves for the
        // route 5 scene before the countdown ends.
        GameObject.Find("Interstitiel/Skip").GetComponent<Button>().onClick.Invoke();
        Host.Step();
        Assert.Equal("devBehavior", Host.LoadedScenes.Last());
    }

    [Fact]
    public void J07_TruckPaintFadesValidatesAndReopens()
    {
        SavedProgress(102, 105);
        // Route 5's truck keys are preset to blue, with green left unset. The restored colour of
        // the distribution truck is checked further down.
        PlayerPrefs.SetFloat("TruckDColorB", 1);
        PlayerPrefs.SetFloat("TruckDColorR", 0);
        Play();
        OpenPanel(2);
        Click(Ui("MenuEtapes2/ButtonCustom"));
        Host.Step();
        Assert.True(Shown("Custom/Trucks/ColoredSprite_construction-lourde"));
        Assert.False(Shown("Custom/Trucks/ColoredSprite_distribution") || Shown("MenuEtapes2"));
        UISprite truck = Ui("Custom/Trucks/ColoredSprite_construction-lourde").GetComponent<UISprite>();

        Click(Ui("Custom/Color1"));
        Host.Step(5);
        // After five frames green lies strictly between 0 and 1, so the truck fades towards red
        // rather than switching at once.
        Assert.True(truck.color.g < 1 && truck.color.g > 0);
        Host.StepSeconds(10);
        // Ten seconds later the fade has reached red exactly.
        Assert.True(Color.red == truck.color);

        Click(Ui("Custom/ButtonValidate"));
        // This is checked before any Step, so Validate saves within the click, under the TruckK
        // keys for route 2's truck.
        Assert.Equal(new[] { 1f, 0f, 0f }, new[] { "R", "G", "B" }.Select(c => PlayerPrefs.GetFloat("TruckKColor" + c)));
        Host.Step();
        Assert.True(Shown("MenuEtapes2") && !Shown("Custom"));

        // The truck is painted white by hand so that reopening must restore red from the saved
        // keys.
        truck.color = Color.white;
        Click(Ui("MenuEtapes2/ButtonCustom"));
        Host.Step();
        Assert.True(Color.red == truck.color);

        // Route 5 paints the distribution truck: validating its restored colour keeps it, a swatch
        // is saved under its keys.
        Click(Ui("Custom/ButtonBack"));
        Click(Ui("MenuEtapes2/ButtonBack"));
        Host.Step(2);
        // No Step comes between these clicks. Click acts only on shown objects, so the route 5
        // panel shows within the route click.
        Click(Ui("MenuParcours/Parcours5"));
        Click(Ui("MenuEtapes5/ButtonCustom"));
        Host.Step();
        Assert.True(Color.blue == Ui("Custom/Trucks/ColoredSprite_distribution").GetComponent<UISprite>().color);
        Click(Ui("Custom/ButtonValidate"));
        Assert.Equal(new[] { 0f, 0f, 1f }, new[] { "R", "G", "B" }.Select(c => PlayerPrefs.GetFloat("TruckDColor" + c)));
        Click(Ui("MenuEtapes5/ButtonCustom"));
        Host.Step();
        // The swatch is validated with no frame in between, yet pure green is saved. The chosen
        // colour is what gets stored, not the faded one.
        Click(Ui("Custom/Color2"));
        Click(Ui("Custom/ButtonValidate"));
        Assert.Equal(new[] { 0f, 1f, 0f }, new[] { "R", "G", "B" }.Select(c => PlayerPrefs.GetFloat("TruckDColor" + c)));
    }

    [Fact]
    public void J08_SoundButtonFlipsSoundAndPlaySoundFollowsIt()
    {
        Play();
        // PlaySound is added after Play, and the single Step wakes it.
        // GlobalSingleton<PlaySound>.Instance below is expected to resolve to this object.
        PlaySound player = Scenes.Add<PlaySound>(null, "PlaySound");
        Scenes.Set(player, "_audio", player.gameObject.AddComponent<AudioSource>());
        Host.Step();

        Click(Ui("MenuPrincipal/BtnAnchor/Sound"));
        Assert.False(Sound.isON);
        Assert.True(Shown("MenuPrincipal/BtnAnchor/Sound/Off") && !Shown("MenuPrincipal/BtnAnchor/Sound/On"));
        GlobalSingleton<PlaySound>.Instance.Play("beep-01");
        // While sound is off, Play logs nothing.
        Assert.DoesNotContain(Host.Log, line => line.Contains("beep"));
        // The stage's ambience, as its Computations asks for it (not woken: only its ambiance is read).
        Scenes.Add<Computations>(null, "Computations").ambiance = SoundAmnbiance.Ville;
        AudioSource ambience = GameObject.Find("Sound").GetComponent<AudioSource>();
        Sound.StartPlaying();
        // StartPlaying leaves the ambience silent while sound is off.
        Assert.False(ambience.isPlaying);

        Click(Ui("MenuPrincipal/BtnAnchor/Sound"));
        Assert.True(Sound.isON && Shown("MenuPrincipal/BtnAnchor/Sound/On"));
        GlobalSingleton<PlaySound>.Instance.Play("beep-01");
        Assert.Contains("[audio] PlaySound plays Sounds/beep-01 once", Host.Log);
        Sound.StartPlaying();
        // Once sound is back on, the ambience named by the Computations object loops.
        Assert.True(ambience.isPlaying && ambience.loop);
        Assert.Equal("Sounds/Ville", ambience.clip.name);
        Sound.StopPlaying();
        Assert.False(ambience.isPlaying);
    }

    [Fact]
    public void J09_ControlButtonFlipsTheModeAndItsIcon()
    {
        SavedProgress(105);
        Play();
        OpenPanel(5);
        // The control mode starts as Simple, which shows the arrow icon.
        Assert.True(Shown("MenuEtapes5/Control/pictoFleche") && !Shown("MenuEtapes5/Control/pictoGyro"));

        Click(Ui("MenuEtapes5/Control"));
        // Each click on Control flips the mode saved under control and swaps the two icons, with
        // no Step needed.
        Assert.Equal("Gyro", PlayerPrefs.GetString("control"));
        Assert.True(Shown("MenuEtapes5/Control/pictoGyro") && !Shown("MenuEtapes5/Control/pictoFleche"));
        Click(Ui("MenuEtapes5/Control"));
        Assert.Equal("Simple", PlayerPrefs.GetString("control"));
        Assert.True(Shown("MenuEtapes5/Control/pictoFleche"));
    }

    [Fact]
    public void J10_FacebookConnectsShowsThePictureAndDisconnects()
    {
        Play();
        Host.Internet = NetworkReachability.NotReachable;
        Click(Ui("MenuPrincipal/BtnAnchor/ConnectFacebook"));
        // Three frames give the connection attempt time to end. Without internet the NoInternet
        // popup shows and the connect button stays.
        Host.Step(3);
        Assert.True(Shown("NoInternet") && Shown("MenuPrincipal/BtnAnchor/ConnectFacebook"));

        Host.Internet = NetworkReachability.ReachableViaLocalAreaNetwork;
        Click(Ui("MenuPrincipal/BtnAnchor/ConnectFacebook"));
        Host.Step(3);
        Assert.False(Shown("MenuPrincipal/BtnAnchor/ConnectFacebook"));
        Assert.True(Shown("MenuPrincipal/BtnAnchor/DeconnectFacebook"));
        Texture picture = Ui("MenuPrincipal/BtnAnchor/DeconnectFacebook/FacebookConnected").GetComponent<UITexture>().material.mainTexture;
        // The shown texture must be the very object held as the user's picture, not a copy.
        Assert.Same(ConnectionManager.instance.User.userPicure, picture);
        Assert.NotNull(picture);
        Assert.Equal(System.Environment.UserName, DataManager.instance.playerName);
        // Reloading the menu must keep the connected state: the disconnect button stays shown.
        Load("Menus_Principaux");
        Assert.True(Shown("MenuPrincipal/BtnAnchor/DeconnectFacebook") && !Shown("MenuPrincipal/BtnAnchor/ConnectFacebook"));

        // Disconnecting is checked with no Step, so it takes effect within the click.
        Click(Ui("MenuPrincipal/BtnAnchor/DeconnectFacebook"));
        Assert.True(Shown("MenuPrincipal/BtnAnchor/ConnectFacebook") && !Shown("MenuPrincipal/BtnAnchor/DeconnectFacebook"));
        Assert.False(ConnectionManager.instance._isConnectedFB || Facebook.Unity.FB.IsLoggedIn);
    }

    [Fact]
    public void J11_LinksOpenThePrivacyPageInTheLanguageAndTheSites()
    {
        Play();
        // The clicks run in English first. The URLs are checked in click order, and the two brand
        // buttons open the same site.
        foreach (string button in new[] { "ButtonPrivacy", "ButtonBrand", "ButtonBrandDeliver", "ButtonStudio" })
            Click(Ui("MenuPrincipal/BtnAnchor/" + button));
        Lang.lang = LangId.FR;
        // In French the privacy button opens the French privacy page.
        Click(Ui("MenuPrincipal/BtnAnchor/ButtonPrivacy"));

        Assert.Equal(new[] { "https://corporate.vehicle-maker.example/en/privacy/", "http://www.vehicle-maker.example/",
            "http://www.vehicle-maker.example/", "http://www.game-studio.example/",
            "https://corporate.vehicle-maker.example/fr/protection-des-donnees-personnelles/" }, Host.OpenedUrls);
    }

    [Fact]
    public void J12_SlideshowShowsTheFirstPictureThenFadesToTheNextAndWraps()
    {
        // This is a slider with two pictures, each paired with a title. Alphas reads them as
        // background 0, title 0, background 1, title 1.
        BackGroundSlider slider = Scenes.Slideshow(null, "BackGround", 2);
        Host.Step(3);
        // After three frames the slider is on its first picture.
        Assert.Equal(0, slider._currentBackGround);
        Host.StepSeconds(1);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, Alphas(slider));
        Host.StepSeconds(4.5f);
        // At 5.5 s the first picture still shows fully.
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, Alphas(slider));
        Host.StepSeconds(3);
        // By 8.5 s the slider has faded to the second picture.
        Assert.Equal(new[] { 0f, 0f, 1f, 1f }, Alphas(slider));
        Host.StepSeconds(7);
        // By 15.5 s it has wrapped back to the first.
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, Alphas(slider));

        // The marker -2 set on a slider also shows its first picture at once.
        BackGroundSlider marked = Scenes.Slideshow(null, "BackGround2", 2);
        // The marker is set by hand before the slider's first frame. Within 1.1 s the first
        // picture still shows fully.
        marked._currentBackGround = -2;
        Host.StepSeconds(1.1f);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, Alphas(marked));
    }

    static float[] Alphas(BackGroundSlider slider)
    {
        return new[] { slider.Backgrounds[0], slider.Titles[0], slider.Backgrounds[1], slider.Titles[1] }
            .Select(go => go.GetComponent<UIWidget>().alpha).ToArray();
    }
}

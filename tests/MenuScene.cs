// Shared builders of the menu tests: the menu past its language bar, its objects by path, and the
// interstitial scenes as they would hold Interstitiel and Countdown.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class MenuTest : GameTest
{
    protected MenusManager menu;

    /// <summary>The first scene, the menu and the interstitial scenes when they load; then, unless
    /// language is null, that language button clicked.</summary>
    protected MenusManager Play(string language = "ButtonEnglish")
    {
        menu = StartGame();
        Host.SceneBuilder = name =>
        {
            if (name == "Menus_Principaux") Scenes.Menu();
            if (name.StartsWith("Interstitiel")) Interstitial();
        };
        if (language != null) Click(Ui("LangBar/" + language));
        Host.Step(2);
        return menu;
    }

    /// <summary>The progress a player has when those stages are open, saved as the game saves it.</summary>
    protected static void SavedProgress(params int[] open)
    {
        foreach (int stage in open) rates.GetEtapeByName(stage).activation = true;
        rates.SaveEtapes();
    }

    /// <summary>An object of the menu's UI root by path, inactive ones too.</summary>
    protected static GameObject Ui(string path)
    {
        return GameObject.Find("UI Root menu(2D)").transform.Find(path).gameObject;
    }

    protected static bool Shown(string path) { return Ui(path).activeInHierarchy; }

    /// <summary>Play, then the route button that opens that stage panel.</summary>
    protected static void OpenPanel(int panel)
    {
        Click(Ui("MenuPrincipal/BtnAnchor/ButtonPlay"));
        Host.Step(2);
        Click(Ui("MenuParcours/Parcours" + panel));
        Host.Step(2);
    }

    /// <summary>Loads a scene, as the stages and the menu do, and runs its first frames.</summary>
    protected static void Load(string scene, int frames = 2)
    {
        SceneManager.LoadScene(scene);
        Host.Step(frames);
    }

    /// <summary>Interstitiel with its store button, Countdown with its skip button and text.</summary>
    static void Interstitial()
    {
        GameObject root = Scenes.Child(null, "Interstitiel");
        Interstitiel store = root.AddComponent<Interstitiel>();
        Image picture = Scenes.Add<Image>(root, "DLButton");
        picture.gameObject.AddComponent<Button>().onClick.AddListener(store.GoToStore);
        Scenes.Set(store, "_dLButton", picture);
        Scenes.Set(store, "_androidSprite", new Sprite { name = "android" });
        Scenes.Set(store, "_iosSprite", new Sprite { name = "ios" });

        Countdown countdown = root.AddComponent<Countdown>();
        Button skip = Scenes.Add<Button>(root, "Skip");
        skip.onClick.AddListener(countdown.GoToRace);
        Scenes.Set(countdown, "_skip", skip);
        Scenes.Set(countdown, "_text", Scenes.Add<Text>(root, "Text"));
    }
}

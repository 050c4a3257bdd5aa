/*
 * Checks game start-up: GameTest's StartGame ends on the main menu, and the objects kept across
 * scene loads (localization, DataManager, CustomTruck) keep their state and do their work.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void J01_StartCapsFrameRateAndLoadsTheMenu()
    {
        MenusManager menu = StartGame();

        // Start-up caps the frame rate at 60 and removes the loader object.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(new[] { "Menus_Principaux" }, Host.LoadedScenes);
        Assert.NotNull(menu);
        Assert.Null(GameObject.Find("LoadManager"));
        Assert.True(menu.langBar.activeInHierarchy);
    }

    [Fact]
    public void J13_KeptObjectsSurviveTheLoadAndDoTheirWork()
    {
        // The saved trailer model is the number in front of the slash.
        PlayerPrefs.SetString("Truck", "3/");
        StartGame();

        Assert.NotNull(GameObject.Find("_Localization"));
        Assert.Same(GameObject.Find("DataManager").GetComponent<DataManager>(), DataManager.instance);
        Assert.Equal(3, CustomTruck.trailerModel);
        CustomTruck.trailerModel = 4;
        CustomTruck.SaveTruck();
        Assert.Equal("4/", PlayerPrefs.GetString("Truck"));

        // Holding the Menu key asks the application to quit on the next frame.
        Host.SetKey(KeyCode.Menu, true);
        Host.Step();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void CustomTruckStartsAtModelOneAndDataManagerIsCreatedWhenMissing()
    {
        Add<CustomTruck>("CustomTruck");
        Host.Step();
        // With no saved truck, CustomTruck saves model 1 on its first frame.
        Assert.Equal("1/", PlayerPrefs.GetString("Truck"));

        // Reading the instance creates a "_DataManager" object, which survives a scene load.
        DataManager created = DataManager.instance;
        Assert.Equal("_DataManager", created.name);
        SceneManagerLoad("Menus_Principaux");
        Assert.Same(created, DataManager.instance);
    }

    static T Add<T>(string name) where T : Component { return Scenes.Add<T>(null, name); }

    /// <summary>
    /// Loading a scene takes effect only after a frame is stepped.
    /// </summary>
    static void SceneManagerLoad(string name)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
        Host.Step();
    }
}

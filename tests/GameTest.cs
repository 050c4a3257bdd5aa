// Every test starts from a fresh engine stand-in and the game's static state as at launch.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        SetStatic(typeof(rates), "_ratesList", null);
        rates.currentParcours = 0;
        rates.currentEtape = 0;
        Lang.lang = LangId.OO;
        Sound.isON = true;
        CustomTruck.trailerModel = 0;
        Facebook.Unity.FB.LogOut();
        System.Environment.SetEnvironmentVariable("SCORES_URL", null);
        SetStatic(typeof(EventManager), "alertBigFeu", false);
        SetStatic(typeof(TrafficCreator), "_lastSpawnTime", 0f);
        // The virtual axes are static, as in the engine: none left from another test.
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.UnRegisterVirtualAxis("Horizontal");
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.UnRegisterVirtualAxis("Vertical");
    }

    /// <summary>No script failed on the way.</summary>
    public virtual void Dispose() { Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception") || l.StartsWith("Error")); }

    /// <summary>The objects the first scene keeps across scenes, without its LoadManager.</summary>
    public static void KeptObjects()
    {
        Scenes.FirstScene();
        UnityEngine.Object.Destroy(GameObject.Find("LoadManager"));
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    /// <summary>An NGUI click: the host sends OnClick to a shown button, unless its collider is off.</summary>
    protected static void Click(GameObject button)
    {
        BoxCollider collider = button.GetComponent<BoxCollider>();
        if (button.activeInHierarchy && (collider == null || collider.enabled)) button.SendMessage("OnClick");
    }

    /// <summary>The first scene, with the menu built when LoadManager loads it.</summary>
    protected static MenusManager StartGame()
    {
        Host.SceneBuilder = name => { if (name == "Menus_Principaux") Scenes.Menu(); };
        Scenes.FirstScene();
        Host.Step(2);
        return UnityEngine.Object.FindObjectOfType<MenusManager>();
    }
}

// The start: plays the engine's part for the game's first scene, as the player would load it.
// Builds the first scene's objects, steps frames, builds Menus_Principaux when LoadManager loads
// it, and prints each scene loaded and the game's log.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.SceneBuilder = name =>
        {
            if (name == "Menus_Principaux") Scenes.Menu();
        };
        Scenes.FirstScene();
        Host.StepSeconds(2);

        GameObject langBar = GameObject.Find("UI Root menu(2D)/LangBar");
        Console.WriteLine("frame rate cap: " + Application.targetFrameRate);
        Console.WriteLine("scenes loaded: " + string.Join(", ", Host.LoadedScenes));
        Console.WriteLine("menu waiting on its language bar: " + (langBar != null && langBar.activeInHierarchy));
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
LoadManager permet de charger la scène de menu
*/
public class LoadManager : MonoBehaviour {

    // loadingBar est l'objet prefab qui correspond à la barre de chargement globale
    public GameObject loadingBar;

    // isChronoStarted indique si le chrono est déclenché
    private bool isChronoStarted;

    private float chrono;

    private AsyncOperation async;

    public UISlicedSprite Fond;     // La barre de chargement
    public UISlicedSprite progress; // La barre de progression

    public GameObject bgSliderObject;   // Le slider arrière plan
    BackGroundSlider bgSlider;

    // Initialisation
    void Start()
    {
        // Caps rendering at 60 frames per second from the first scene on, since this setting holds
        // across scene loads.
        Application.targetFrameRate = 60;
        // Throws if bgSliderObject is not assigned in the inspector.
        bgSlider = bgSliderObject.GetComponent<BackGroundSlider>();
        // Déclenchement du chronometre
        isChronoStarted = true;

        // RAZ du chrono
        chrono = 0;

        // Appel du chargement de la scène "Menus_principaux"
        SceneManager.LoadSceneAsync("Menus_Principaux");
    }
}

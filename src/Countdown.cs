/*
 * Shows a three-second countdown with the skip button disabled, then enables it and, if not
 * pressed within two more seconds, loads the stage scene built from rates' current values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Countdown : MonoBehaviour
{
    [SerializeField] private Button _skip;
    [SerializeField] private Text _text;
    IEnumerator Start()
    {
        _skip.interactable = false;
        _text.text = "PASSER DANS 3 s.";
        yield return new WaitForSeconds(1);
        _text.text = "PASSER DANS 2 s.";
        yield return new WaitForSeconds(1);
        _text.text = "PASSER DANS 1 s.";
        yield return new WaitForSeconds(1);
        _text.text = "PASSER";
        _skip.interactable = true;
        yield return new WaitForSeconds(2);
        LaunchScene();
    }

    /// <summary>
    /// Button callback; it lets a press load the scene before the timer does.
    /// </summary>
    public void GoToRace()
    {
        LaunchScene();
    }
    
    public void LaunchScene()
    {
        // For example parcours 2 and etape 3 give "Etape_2_3"; any name containing "Etape_5" loads
        // "devBehavior" instead.
        string scene = "Etape_" + rates.currentParcours + "_" + rates.currentEtape;
        if(scene.Contains("Etape_5"))
        {
            scene = "devBehavior";
        }
        SceneManager.LoadScene(scene);
    }
}

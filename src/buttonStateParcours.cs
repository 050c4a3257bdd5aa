/*
 * On start, reads a number from the object's name and turns the collider and background sprite on
 * or off to match that entry's activation flag.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

public class buttonStateParcours : MonoBehaviour
{
    public GameObject BackgroundActivate;


    // Start is called before the first frame update
    void Start()
    {
        String firstname = gameObject.name;
        // Drops the first eight characters, so the rest must be digits; shorter names throw.
        String subname = firstname.Substring(8);
        int id = Convert.ToInt32(subname);
        
        // Ids start at one, so id 3 reads index 2.
        if (rates.ratesList[id-1].activation == false)
        {
            GetComponent<BoxCollider>().enabled = false;
            BackgroundActivate.GetComponent<UISlicedSprite>().enabled = false;
        }
        else
        {
            GetComponent<BoxCollider>().enabled = true;
            BackgroundActivate.GetComponent<UISlicedSprite>().enabled = true;
        }
    }
}

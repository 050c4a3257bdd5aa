/*
 * Each click handler sets the shared static Lang.lang to one language id, and the choice is kept
 * nowhere else in this class.
 */
using UnityEngine;

public class ChoixLang : MonoBehaviour {

    // Use this for initialization
    void Start () {
    
    }

    void OnClickEN()
    {
        Lang.lang = LangId.EN;
    }

    void OnClickFR()
    {
        Lang.lang = LangId.FR;
    }
    void OnClickDE()
    {
        Lang.lang = LangId.DE;
    }
    void OnClickIT()
    {
        Lang.lang = LangId.IT;
    }
    void OnClickES()
    {
        Lang.lang = LangId.ES;
    }
}

using UnityEngine;

public class LangManager : MonoBehaviour
{
    public GameObject langBar;
    bool isChronoStarted;
    float chrono;
    public MenusManager menu;

    // Start is called before the first frame update
    void Start()
    {
        isChronoStarted = true;
        chrono = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so once a language is chosen, selection stays off and the bar stays
        // hidden.
        if (GameObject.Find("_Localization").GetComponent<Localization>().isSelected == true)
        {
            menu.isLangSelection = false;
            langBar.SetActive(false);
            
        }
    }
}

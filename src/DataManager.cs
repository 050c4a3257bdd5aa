/*
 * Holds cross-scene settings (truck colour, player name, menu and parcours values) on one
 * persistent object reached through a lazy singleton accessor.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
    private static DataManager mInst;

    public Color TruckColor = new Color();
    public string playerName = "NoName";
    public bool BackToMenu;
    public int BackToParcours;
    public int NextParcours;

    public static DataManager instance
    {
        get
        {
            // Reuses any DataManager already loaded and only creates a new "_DataManager" object
            // when none exists.
            if (mInst == null)
            {
                mInst = (FindObjectOfType(typeof(DataManager)) as DataManager);
                if (mInst == null)
                {
                    GameObject go = new GameObject("_DataManager");
                    DontDestroyOnLoad(go); // Do not make _DataManager object be destroyed.
                    mInst = go.AddComponent<DataManager>();
                }
            }
            return mInst;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    public string GetAnalyticsPrefix(string value)
    {
        // Builds a tag such as "[ Android - P2-E3 ]" from the platform and the current parcours
        // and etape in rates.
        return "[ " + Application.platform + " - P" + rates.currentParcours + "-E" + rates.currentEtape + " ]";
    }
}

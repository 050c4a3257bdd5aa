/*
 * Keeps one static trailer model number in PlayerPrefs under "Truck" as a slash-terminated string,
 * loading it on Start and saving a default of 1 first when no entry exists.
 */
using UnityEngine;

public class CustomTruck : MonoBehaviour {

    public static int trailerModel;

    void Awake()
	{
        DontDestroyOnLoad(transform.gameObject);
    }
   
    void Start () {
        LoadTruck();
    }

    void Update () {
        
	}

    public static void SaveTruck()
    {
        PlayerPrefs.SetString("Truck", string.Empty);
        string save = string.Empty;
        save += trailerModel.ToString() + "/";

        PlayerPrefs.SetString("Truck", save);
    }

    static void LoadTruck()
    {
        if (!PlayerPrefs.HasKey("Truck"))
        {
            ResetData();
        }

        string load = PlayerPrefs.GetString("Truck");
        // RemoveEmptyEntries drops the empty piece after the trailing slash, so "1/" gives one
        // element; any other count leaves trailerModel unchanged.
        string[] data = load.Split(new char[] { '/' },System.StringSplitOptions.RemoveEmptyEntries);

        if (data.Length == 1)
        {
            trailerModel = System.Convert.ToInt32(data[0]);
        }
    }

    static void ResetData()
    {
        trailerModel = 1;

        SaveTruck();
    }
}

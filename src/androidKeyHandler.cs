using UnityEngine;

/// <summary>
/// Survives scene loads so the menu key closes the app from every screen.
/// </summary>
public class androidKeyHandler : MonoBehaviour {

   

	void Awake () {
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKey(KeyCode.Menu))
        {
            Application.Quit();
        }
	}
}

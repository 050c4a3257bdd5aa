// Stand-in for NGUI's UILocalize: shows Localization's text for key on the label of its object.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;

    void Update()
    {
        if (Localization.instance == null || string.IsNullOrEmpty(key)) return;
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = Localization.instance.Get(key);
    }
}

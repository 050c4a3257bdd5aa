using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's description screen.
/// </summary>
public class UIDescription : MonoBehaviour
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private Image _image;

    public void Init(string titleKey, string textKey, Sprite sprite)
    {
        _title.text = Localization.instance.Get(titleKey);
        _text.text = Localization.instance.Get(textKey);
        _image.sprite = sprite;
    }
}

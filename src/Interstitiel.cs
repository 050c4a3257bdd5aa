/*
 * Picks the download button's sprite and the store page it opens by platform: Android mobile
 * devices get the Android sprite and Play Store page, while every other platform, including
 * desktop and the editor, gets the iOS sprite and App Store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interstitiel : MonoBehaviour
{
    [SerializeField] private Image _dLButton;
    [SerializeField] private Sprite _androidSprite;
    [SerializeField] private Sprite _iosSprite;
    private void Awake()
    {
        if(Application.isMobilePlatform && Application.platform == RuntimePlatform.Android)
        {
            _dLButton.sprite = _androidSprite;
        }
        else
        {
            _dLButton.sprite = _iosSprite;
        }
    }

    /// <summary>
    /// Uses the same platform test as Awake, so the page opened matches the sprite shown.
    /// </summary>
    public void GoToStore()
    {
        if (Application.isMobilePlatform && Application.platform == RuntimePlatform.Android)
        {
            GoToPlayStore();
        }
        else
        {
            GoToAppStore();
        }
    }
    
    public void GoToPlayStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PLAY_STORE_APP_ID");
    }
    
    public void GoToAppStore()
    {
        Application.OpenURL("https://itunes.apple.com/fr/app/optifuel-challenge-ecoconduite/idYOUR_APP_STORE_ID");

    }
}

using UnityEngine;

/// <summary>
/// Sits on the "_Localization" object beside Lang and gives Lang's texts by key: the key is a
/// TextId name.
/// </summary>
public class Localization : MonoBehaviour
{
    private static Localization mInst;

    public static Localization instance
    {
        get
        {
            if (mInst == null)
            {
                mInst = FindObjectOfType(typeof(Localization)) as Localization;
            }
            return mInst;
        }
    }

    /// <summary>
    /// A language has been chosen since the start.
    /// </summary>
    public bool isSelected
    {
        get { return Lang.lang != LangId.OO; }
    }

    /// <summary>
    /// The chosen language's name, empty before a choice.
    /// </summary>
    public string currentLanguage
    {
        get
        {
            switch (Lang.lang)
            {
                case LangId.EN: return "English";
                case LangId.FR: return "Francais";
                case LangId.DE: return "Deutsch";
                case LangId.IT: return "Italiano";
                case LangId.ES: return "Espanol";
                default: return string.Empty;
            }
        }
    }

    /// <summary>
    /// The text of the TextId named key in the current language, or the key itself when no TextId
    /// has that name.
    /// </summary>
    public string Get(string key)
    {
        if (!System.Enum.IsDefined(typeof(TextId), key))
            return key;
        return Lang.GetTextById((TextId)System.Enum.Parse(typeof(TextId), key));
    }
}

/*
 * On first launch only, sets the UI language from the operating system: Chinese systems get
 * Chinese, every other system gets English. A PlayerPrefs flag stops later launches from
 * overriding Localization.language.
 */
using UnityEngine;

public class ChooseSystemLanguage : MonoBehaviour
{
    void Awake()
    {
        SetLanguage();
    }

    void SetLanguage()
    {
        if (PlayerPrefs.GetInt("SetLanguageOnce", 0) == 0)
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                    Localization.language = "简体中文";
                    PlayerPrefs.SetInt("SetLanguageOnce", 1);
                    break;

                default:
                    Localization.language = "English";
                    PlayerPrefs.SetInt("SetLanguageOnce", 1);
                    break;
            }
        }
    }
}

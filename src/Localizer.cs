/*
 * Wraps the localization manager's text lookup with fallbacks for missing or empty values. It also
 * builds dotted keys of the form prefix.key.suffix for character and upgrade text.
 */
using SmartLocalization;
using UnityEngine;

public static class Localizer
{

    public static string GetText(string key)
    {
        string s = LanguageManager.Instance.GetTextValue(key);
        // A null lookup returns the key itself, so a missing entry shows up as its key.
        if(s == null)
        {
            return key;
        }
        // A non-empty value triggers a second lookup whose result is returned. An empty value
        // falls through to the fixed marker text.
        if (s.Length > 0)
        {
			return LanguageManager.Instance.GetTextValue(key);
        }
        return "KEY NOT FOUND";
    }

    public static string GetFormattedText(string key, params string[] value)
    {
        return string.Format(Localizer.GetText(key), value);
    }

    /// <summary>
    /// When exactly one value is passed, this overload is chosen over the params version.
    /// </summary>
    public static string GetFormattedText(string key, string value)
    {
        return string.Format(Localizer.GetText(key), value);
    }

    public static string GetCharacterDescriptionKey(string key)
    {
        return GetUnifiedKey("characters", key, "description");
    }

    public static string GetCharacterNicknameKey(string key)
    {
        return GetUnifiedKey("characters", key, "nickname");
    }

    public static string GetCharacterTitleKey(string key)
    {
        return GetUnifiedKey("characters", key, "title");
    }

    public static string GetUpgradesTitleKey(string key)
    {
        return GetUnifiedKey("upgrades", key, "title");
    }
    public static string GetUpgradesDescriptionKey(string key)
    {
        return GetUnifiedKey("upgrades", key, "description");
    }


    private static string GetUnifiedKey(string prefix, string key, string suffix)
    {
        // For example, prefix "upgrades", key "magnet" and suffix "title" give
        // "upgrades.magnet.title".
        return prefix + "." + key + "." + suffix;
    }
}

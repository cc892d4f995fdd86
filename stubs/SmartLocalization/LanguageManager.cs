// Small working replacement for Smart Localization's LanguageManager, written from src's calls: GetTextValue
// gives the text of a key, or null for a missing key. The texts come from the language file that ships with the
// game, read as the TextAsset registered under the Resources path "SmartLocalizationLanguage/Language.en":
// UTF-8 text, one "key=value" a line (split at the first '='; the key is trimmed, the value kept as written,
// "\n" in a value is a line break); blank lines and lines starting with '#' are skipped. No file: every key is
// missing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private const string LanguageResource = "SmartLocalizationLanguage/Language.en";

        private static LanguageManager instance;

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        private TextAsset loadedFile;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                }
                return instance;
            }
        }

        private LanguageManager()
        {
        }

        public string GetTextValue(string key)
        {
            Load();
            string text;
            return key != null && texts.TryGetValue(key, out text) ? text : null;
        }

        // Reads the file again whenever the registered asset changes (a host or test may register it late, or
        // anew after the engine's Reset).
        private void Load()
        {
            TextAsset file = Resources.Load<TextAsset>(LanguageResource);
            if (ReferenceEquals(file, loadedFile))
            {
                return;
            }
            loadedFile = file;
            texts.Clear();
            if (file == null)
            {
                return;
            }
            foreach (string rawLine in file.text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                int split = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#", StringComparison.Ordinal) || split <= 0)
                {
                    continue;
                }
                texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
            }
        }
    }
}

// src imports these two namespaces (SmartLocalization.Editor in four UI files, Core.SmartLocalization in
// CoinExplosionEffect) and calls nothing in them, so each holds just an internal marker.
namespace SmartLocalization.Editor
{
    internal static class NamespaceMarker
    {
    }
}

namespace Core.SmartLocalization
{
    internal static class NamespaceMarker
    {
    }
}

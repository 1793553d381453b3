// Stand-in for Lean Localization (Carlos Wilkes): English phrases read once from Resources "Localization/English".
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        private static Dictionary<string, string> phrases;

        // The phrase's English text, or null when there is no such phrase.
        public static string GetTranslationText(string name)
        {
            if (phrases == null) phrases = Load();
            return name != null && phrases.TryGetValue(name, out string text) ? text : null;
        }

        // One phrase a line, "name = text"; empty lines and lines starting with // are skipped; \n in the text is a newline.
        private static Dictionary<string, string> Load()
        {
            var result = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("Localization/English");
            if (asset == null)
            {
                Debug.LogWarning("LeanLocalization: Resources/Localization/English not found");
                return result;
            }
            foreach (string raw in asset.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("//")) continue;
                int at = line.IndexOf(" = ");
                if (at < 0) continue;
                result[line.Substring(0, at).Trim()] = line.Substring(at + 3).Replace("\\n", "\n");
            }
            return result;
        }
    }
}

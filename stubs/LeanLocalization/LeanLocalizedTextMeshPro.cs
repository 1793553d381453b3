// Stand-in for Lean Localization's LeanLocalizedTextMeshPro: puts its phrase's text into the TextMeshProUGUI on its object.
using TMPro;
using UnityEngine;

namespace Lean.Localization
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LeanLocalizedTextMeshPro : MonoBehaviour
    {
        [SerializeField] private string phraseName;

        public string PhraseName
        {
            get => phraseName;
            set
            {
                if (phraseName == value) return;
                phraseName = value;
                UpdateLocalization();
            }
        }

        private void OnEnable() => UpdateLocalization();

        // A missing phrase leaves the text as it is.
        private void UpdateLocalization()
        {
            string text = LeanLocalization.GetTranslationText(phraseName);
            TextMeshProUGUI label = GetComponent<TextMeshProUGUI>();
            if (text != null && label != null) label.text = text;
        }
    }
}

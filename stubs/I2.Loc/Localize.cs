// Stand-in for I2 Localization: the Localize component, which puts its term's translation on the UILabel of its object.
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Localizes when it starts, when enabled, when the term changes and when the language changes. An empty term
    /// takes the label's text as the term (as I2 does). A term without translation leaves the label's text unchanged.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        private string lastLanguage, lastTerm;
        private bool localizedOnce;

        /// <summary>The text last put on the label (null if none was).</summary>
        public string TranslatedText { get; private set; }

        private void Start() { localizedOnce = true; OnLocalize(false); }
        private void OnEnable() { if (localizedOnce) OnLocalize(false); }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            OnLocalize(true);
        }

        public void OnLocalize(bool Force = false)
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return;
            var label = GetComponent<UILabel>();
            if (string.IsNullOrEmpty(mTerm) && label != null) mTerm = label.text;
            var language = LocalizationManager.CurrentLanguage;
            if (!Force && language == lastLanguage && mTerm == lastTerm) return;
            lastLanguage = language;
            lastTerm = mTerm;
            var text = LocalizationManager.GetTranslation(mTerm);
            if (text == null) return;
            TranslatedText = text;
            if (label != null) label.text = text;
        }
    }
}

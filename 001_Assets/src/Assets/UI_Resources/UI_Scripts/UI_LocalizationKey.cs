/*
 * Fills the TextMeshProUGUI on this object with the localized text for LocalizationKey once, at
 * Start; a key changed later is not applied.
 */
using JetBrains.Annotations;
using TMPro;
using UnityEngine;

namespace Assets.UI_Resources.UI_Scripts
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class UI_LocalizationKey : MonoBehaviour
    {
        public string LocalizationKey;

        [UsedImplicitly]
        private void Start()
        {
            var text = GetComponent<TextMeshProUGUI>();
            text.text = LocalizationKey.Loc();
        }
    }
}

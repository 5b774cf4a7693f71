/*
 * Builds one toggle per colour from a template under a ToggleGroup and reports the chosen colour's
 * index to a confirm callback. Setup clears earlier clones, stores labels and callbacks, and
 * clones Template once per colour, naming each clone with its array index. Confirm parses the
 * active toggle's name back into that index. Confirm and Cancel both clear the callbacks and
 * clones, so Setup must run again before the dialog is reused.
 */
using System;
using System.Linq;
using Assets.Code.Components.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace


    public class GenericColorPickerDialog : ViewElementFade
    {
        public TextMeshProUGUI ContentLabel;

        public Button CancelButton;
        public TextMeshProUGUI CancelLabel;
        
        public Button ConfirmButton;
        public TextMeshProUGUI ConfirmLabel;

        public Toggle Template;
        public Transform Container;

        private Action<int> _onConfirmed;
        private Action _onCancelled;
        private ToggleGroup _toggleGroup;

        public void Setup(Color[] colors, string contentText, string confirmString, string cancelString, Action<int> onConfirmed = null, Action onCancelled = null, bool showConfirm = true, bool showCancel = true)
        {
            CleanUp();

            ContentLabel.text = contentText;
            _onConfirmed = onConfirmed;
            _onCancelled = onCancelled;

            ConfirmLabel.text = confirmString;
            CancelLabel.text = cancelString;

            ConfirmButton.gameObject.SetActive(showConfirm);
            CancelButton.gameObject.SetActive(showCancel);

            // Container must carry the ToggleGroup that makes the toggles exclusive.
            _toggleGroup = Container.GetComponent<ToggleGroup>();

            for (var index = 0; index < colors.Length; index++)
            {
                var color = colors[index];
                var item = Instantiate(Template.gameObject, Container, false);
                // Each clone is activated explicitly, whatever the template's own active state is.
                item.SetActive(true);
                var toggle = item.GetComponent<Toggle>();
                toggle.group = _toggleGroup;
                toggle.image.color = color;
                // The name carries the colour's index for Confirm: the third colour is named "2".
                toggle.name = index.ToString();
            }
            
            // No colour starts selected, so Confirm needs an explicit pick.
            _toggleGroup.SetAllTogglesOff();
        }

        public void Confirm()
        {
            // No toggle is active when Confirm is pressed before any pick; the dialog then stays open.
            var active = _toggleGroup.ActiveToggles().FirstOrDefault();
            if (active == null)
            {
                return;
            }
            _onConfirmed?.Invoke(int.Parse(active.name));
            CleanUp();
        }

        public void Cancel()
        {
            _onCancelled?.Invoke();
            CleanUp();
        }

        /// <summary>
        /// Template lives under Container too, so it is skipped and stays available to clone next
        /// time.
        /// </summary>
        private void CleanUp()
        {
            ContentLabel.text = string.Empty;
            _onConfirmed = null;
            _onCancelled = null;
            foreach (Transform child in Container)
            {
                if (child.gameObject != Template.gameObject)
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }

/*
 * Adds a description label and optional Yes and No buttons to a window: Yes runs YesCallback and
 * then closes, while No just closes. DescriptionText can be set before Init finds the label; the
 * value is stored and written out once Init runs from Awake.
 */
using System;
using ru.alvivex.multiplayer_cars.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.UI.Windows
{
    public class BaseInfoWindow : BaseWindow
    {
        [SerializeField]
        private string _descriptionText = "...";
        private TextMeshProUGUI _description = null;

        private Action _yesCallback;

        public string DescriptionText
        {
            set
            {
                // An unchanged value skips the label write.
                if (_descriptionText != value)
                {
                    _descriptionText = value;

                    UpdateDescription();
                }
            }
            get
            {
                // Reads the label rather than the stored field, so it depends on Init having found
                // Description.
                return _description.text;
            }
        }
        public Action YesCallback { set => _yesCallback = value; get => _yesCallback; }
        private void UpdateDescription()
        {
            if (_description != null)
            {
                _description.text = _descriptionText;
            }
        }
        protected override void Init()
        {
            var yesButton = GameObjectUtils.FindDescendentTransform(gameObject.transform, "YesButton");
            if (yesButton != null)
            {
                yesButton.GetComponent<Button>().onClick.AddListener(OnYesButtonClick);
            }

            var noButton = GameObjectUtils.FindDescendentTransform(gameObject.transform, "NoButton");
            if (noButton != null)
            {
                noButton.GetComponent<Button>().onClick.AddListener(OnNoButtonClick);
            }

            // Unlike the buttons, Description has no null check, so the window needs a child with
            // that name carrying a TextMeshProUGUI.
            _description = GameObjectUtils.FindDescendentTransform(gameObject.transform, "Description").GetComponent<TextMeshProUGUI>();

            UpdateDescription();
        }
        private void OnYesButtonClick()
        {
            // A second tap while the window fades out runs nothing.
            if (Closing)
            {
                return;
            }
            YesCallback?.Invoke();

            Close();
        }
        /// <summary>
        /// No skips YesCallback, but Close still runs CloseCallback.
        /// </summary>
        private void OnNoButtonClick()
        {
            Close();
        }
    }
}

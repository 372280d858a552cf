/*
 * Base for popup windows loaded from Resources. Awake runs the subclass Init hook, then wires an
 * optional CloseButton to play a click sound and close. Close guards against repeats with Closing,
 * then runs the close callback and the Destroy hook, and reports the concrete window type to the
 * UI manager.
 */
using System;
using ru.alvivex.multiplayer_cars.Constants;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.UI.Windows
{
    public class BaseWindow : MonoBehaviour
    {
        private Action _closeCallback = null;
        protected bool Closing;

        public static GameObject GetPrefab()
        {
            // Subclasses hide this with their own static GetPrefab, so a call made through
            // BaseWindow gets null.
            return null;
        }
        public static GameObject GetLinkFromPrefabName(string prefabName)
        {
            // Resources.Load returns null for a missing path, and the cast then yields null.
            return (GameObject)Resources.Load(prefabName);
        }
        public Action CloseCallback { get => _closeCallback; set => _closeCallback = value; }

        #region Unity
        private void Awake()
        {
            // Init runs before the close button is wired, so subclass setup is in place first.
            Init();

            var closeButtonTransform = GameObjectUtils.FindDescendentTransform(gameObject.transform, "CloseButton");

            if (closeButtonTransform)
            {
                closeButtonTransform.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ClickSound();

                    Close();
                });
            }
        }
        #endregion

        /// <summary>
        /// The close callback runs first, then subclass cleanup, then the UI manager is told this
        /// window type has closed. A window already fading out takes no second close.
        /// </summary>
        protected void Close()
        {
            if (Closing)
            {
                return;
            }
            Closing = true;
            CloseCallback?.Invoke();

            Destroy();

            // GetType gives the runtime subclass, so the UI manager closes the window under its
            // concrete type.
            GameManager.instance.Ui.CloseWindow(GetType());
        }
        protected void ClickSound()
        {
            GameManager.instance.Sound.PlaySoundUI(SoundType.ButtonClick);
        }
        protected virtual void Init() { }
        protected virtual void Destroy() { }
    }
}

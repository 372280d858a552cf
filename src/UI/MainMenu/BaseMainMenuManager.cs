/*
 * Base for main-menu sections that each own a UI menu and a Cinemachine virtual camera, both found
 * by name under this GameObject. Open raises Opened, gives the section's camera the highest
 * priority, fades its menu in and calls the Show hook. Close fades the menu out, drops the camera
 * to the lowest priority and raises Closed. Subclasses supply the menu and camera idents and may
 * override Show and Hide.
 */
using System;
using Cinemachine;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.UI.MainMenu
{
    public class BaseMainMenuManager : MonoBehaviour
    {
        public UnityEvent Opened = new UnityEvent();
        public UnityEvent Closed = new UnityEvent();
        
        public virtual void Open()
        {
            Opened.Invoke();
            ActivateCamera();
            ShowMenu();
            Show();
        }

        public virtual void Close()
        {
            HideMenu();
            DeactivateCamera();
            Closed.Invoke();
        }

        public virtual void Show()
        {
            
        }
        
        public virtual void Hide()
        {
            
        }

        protected virtual string GetMenuIdent()
        {
            throw new NotImplementedException();
        }

        void ShowMenu()
        {
            ShowSomeMenu(GetMenuIdent() + "Menu", true);
        }

        void HideMenu()
        {
            ShowSomeMenu(GetMenuIdent() + "Menu", false);
        }

        protected virtual string GetCameraIdent()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Cinemachine follows the active virtual camera with the highest priority, so
        /// Int32.MaxValue makes this one win over every other section's camera.
        /// </summary>
        public void ActivateCamera()
        {
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Cameras." + GetCameraIdent() + "VirtualCamera")
                .GetComponent<CinemachineVirtualCamera>().Priority = Int32.MaxValue;
        }

        public void DeactivateCamera()
        {
            GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, "Cameras." + GetCameraIdent() + "VirtualCamera")
                .GetComponent<CinemachineVirtualCamera>().Priority = Int32.MinValue;
        }

        /// <summary>
        /// DOComplete forces any running tween on the group to its end so opposing fades never
        /// overlap. Showing activates the menu when the 0.75 s fade starts; hiding deactivates it
        /// only when the fade ends, so the fade-out stays visible. Raycasts stay off during the
        /// fade so buttons cannot be pressed mid-transition, and are restored before
        /// onCompleteAction runs.
        /// </summary>
        protected void ShowSomeMenu(string name, bool activate, Action onCompleteAction = null)
        {
            var menu = GameObjectUtils.FindDescendentTransformByPath(gameObject.transform, name).gameObject;
            var canvas = GameObjectUtils.FindDescendentTransformByPath(menu.transform, "Canvas").gameObject;
            var menuCanvasGroup = canvas.GetComponent<CanvasGroup>();
            
            menuCanvasGroup.DOComplete();
            menuCanvasGroup.DOFade(activate ? 1 : 0, 0.75f).OnStart(() =>
            {
                if(activate)
                {
                    menu.SetActive(activate);
                }
                menuCanvasGroup.blocksRaycasts = false;
            }).OnComplete(() =>
            {
                if (!activate)
                {
                    menu.SetActive(activate);
                }
                menuCanvasGroup.blocksRaycasts = true;
                if (onCompleteAction != null)
                {
                    onCompleteAction();
                }
            });
        }
    }
}

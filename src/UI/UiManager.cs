/*
 * Stacks windows above a shared shield object. Each window fades in or out through a CanvasGroup,
 * and Canvas sorting orders keep the newest window on top with the shield below it. Open windows
 * are tracked in opening order and by their BaseWindow type, so only one window per type can be
 * open. The shield fades in with the first window and out after the last one closes.
 * _shieldTweener holds that fade so that OpenWindow can finish it first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.UI.Windows;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI
{
  [Serializable]
  public class UiManager : MonoBehaviour, IBaseManager
  {
    private GameObject _shield;
    private Tweener _shieldTweener;
    private Dictionary<Type, GameObject> _windowsHash;
    private List<GameObject> _windows;
    /// <summary>
    /// Base sorting order: with two windows open, the new window gets 2 + 2 = 4 and the shield gets
    /// 3.
    /// </summary>
    private int _depthToStartFrom = 2;
    private const float ANIMATE_TIME = 0.15f;

    private void Awake()
    {
      _shield = Instantiate(WindowsShield.GetPrefab());
      _shield.transform.parent = gameObject.transform;
      _shield.SetActive(false);
      _windowsHash = new Dictionary<Type, GameObject>();
      _windows = new List<GameObject>();
    }

    public GameObject OpenWindow(GameObject window)
    {
      bool animateWithShield = false;
      // Finishes a running shield fade first, so a closing fade's OnComplete runs now and not
      // after a new window has opened; the shield it turns off is faded in again below.
      if (_shieldTweener != null) {
        TweenExtensions.Complete(_shieldTweener);
        _shieldTweener = null;
      }
      if (!_shield.activeSelf) {
        _shield.SetActive(true);
        _shieldTweener = Animate(_shield, 0, 1);
        animateWithShield = true;
      }
      // When the shield has just switched on, the window's fade waits ANIMATE_TIME so it starts
      // after the shield's fade. Otherwise it starts at once.
      Animate(window, 0, 1, animateWithShield ? ANIMATE_TIME : 0);
      // Add throws if a window of the same type is already open, and it does so before the window
      // is added to _windows.
      _windowsHash.Add(window.GetComponent<BaseWindow>().GetType(), window);
      _windows.Add(window);
      SetDepth(window, _windows.Count);
      SetDepth(_shield, _windows.Count - 1);
      return window;
    }

    public GameObject OpenWindow(Type windowClass)
    {
      // GetPrefab is found by reflection and invoked. If the type has no public method of that
      // name, GetMethod returns null and the call throws.
      GameObject windowObject = Instantiate(
        (windowClass
          .GetMethod("GetPrefab")
          .Invoke(windowClass, null) as GameObject)
        , gameObject.transform
      );
      return OpenWindow(windowObject);
    }

    public void CloseWindow(GameObject window, bool destroyOnComplete = true)
    {
      if (window != null) {
        _windowsHash.Remove(window.GetComponent<BaseWindow>().GetType());
        _windows.Remove(window);
        // The window leaves both collections before its fade, so depth and count ignore it at
        // once. It is destroyed only when the fade ends, and only if destroyOnComplete is set.
        Animate(window, 1, 0, 0, () => {
          if (destroyOnComplete) {
            DestroyImmediate(window);
          }
        });
        // With one window left, the shield goes to order 2 and sits under that window at order 3.
        if (_windows.Count == 0) {
          _shieldTweener = Animate(_shield, 1, 0, ANIMATE_TIME, () => {
            _shield.SetActive(false);
            _shieldTweener = null;
          });
        } else {
          SetDepth(_shield, _windows.Count - 1);
        }
      }
    }

    public void CloseWindow(Type windowClass)
    {
      // The indexer throws KeyNotFoundException if no window of that type is open.
      GameObject window = _windowsHash[windowClass];
      CloseWindow(window);
    }

    private Tweener Animate(GameObject window, float startAlpha, float endAlpha, float delay = 0, Action onComplete = null)
    {
      // Alpha is reset before each fade, so a fade cut short still starts from startAlpha. Every
      // fade lasts ANIMATE_TIME, and delay only postpones its start.
      CanvasGroup canvasGroup = GameObjectUtils.FindDescendentTransformByPath(window.transform, "Canvas").GetComponent<CanvasGroup>();
      canvasGroup.alpha = startAlpha;
      Tweener tweener = window.GetComponentInChildren<CanvasGroup>().DOFade(endAlpha, ANIMATE_TIME)
          .SetDelay(delay);
      if(onComplete != null) {
        tweener.OnComplete(() => onComplete());
      }
      return tweener;
    }

    private void SetDepth(GameObject window, int newDepth)
    {
      Canvas canvas = GameObjectUtils.FindDescendentTransformByPath(window.transform, "Canvas").GetComponent<Canvas>();
      canvas.sortingOrder = _depthToStartFrom + newDepth;
    }
  }
}

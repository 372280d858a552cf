/*
 * Finds the in-game UI controls by path and merges the on-screen left and right touch buttons with
 * Unity's input axes. For "Horizontal", pressed or held touch buttons take priority and give -1, 0
 * or 1. Otherwise the axis value is snapped, so anything short of full deflection reads as 0. Any
 * other axis name is passed straight to Input.GetAxis.
 */
using DG.Tweening;
using ru.alvivex.multiplayer_cars.UI;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Assertions.Comparers;
using UnityEngine.UI;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
	public class LevelInputManager : MonoBehaviour
	{
		public Button FireButton;
		public TouchButton LeftButton;
		public TouchButton RightButton;

		private GameObject _rotateButtons;


		private void Awake() {
			// Activates the GameUI root, then caches its controls. The fire button starts hidden,
			// and LevelManager shows it whenever the player's car can fire.
			GameObjectUtils.FindDescendentTransformByPathOnRootTransform("GameUI").gameObject.SetActive(true);

			FireButton = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("GameUI.FireButton").GetComponent<Button>();
			_rotateButtons = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("GameUI.RotateButtons").gameObject;
			LeftButton = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("GameUI.LeftButton").GetComponent<TouchButton>();
			RightButton = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("GameUI.RightButton").GetComponent<TouchButton>();

			FireButton.gameObject.SetActive(false);
		}


		public void HideRotateButtons() {
			// Only the CanvasGroup alpha fades, to zero over 3.5 seconds; the rotate buttons
			// object itself stays active.
			_rotateButtons.GetComponent<CanvasGroup>().DOFade(0.0f, 3.5f).SetEase(Ease.InBack);
		}


		private bool GetHorizontalButtonsPressed() {
			return LeftButton.CurrentState == ButtonState.Held ||
				LeftButton.CurrentState == ButtonState.PressedDown ||
				RightButton.CurrentState == ButtonState.Held ||
				RightButton.CurrentState == ButtonState.PressedDown;
		}


		private float GetHorizontalAxisTarget() {
			float targetAxis = 0.0f;

			if (LeftButton.CurrentState == ButtonState.Held || LeftButton.CurrentState == ButtonState.PressedDown) {
				targetAxis += -1.0f;
			}

			// When both buttons are held, -1 and +1 sum to 0, so the two directions cancel out.
			if (RightButton.CurrentState == ButtonState.Held || RightButton.CurrentState == ButtonState.PressedDown) {
				targetAxis += 1.0f;
			}

			return targetAxis;
		}


		public float GetAxis(string axisName) {
			if (axisName == "Horizontal") {
				if (GetHorizontalButtonsPressed()) {
					return GetHorizontalAxisTarget();
				} else {
					float axis = Input.GetAxis(axisName);
					// Only values within FloatComparer.kEpsilon of ±1 count. For example, a
					// smoothed value of 0.6 while a key ramps up returns 0.
					if (FloatComparer.AreEqual(axis, 1.0f, FloatComparer.kEpsilon)) {
						return 1.0f;
					} else if (FloatComparer.AreEqual(axis, -1.0f, FloatComparer.kEpsilon)) {
						return -1.0f;
					} else {
						return 0.0f;
					}
				}
			}

			return Input.GetAxis(axisName);
		}
	}
}

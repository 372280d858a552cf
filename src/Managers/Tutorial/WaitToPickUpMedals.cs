/*
 * Tutorial step that waits until the god car holds exactly one medal. Start makes the current
 * medal clone pulse, subscribes to medal count changes and checks the current count at once. Each
 * count other than 1 starts a coroutine that, at the end of the frame, points the off-screen
 * indicator at whatever medal clone exists and shows it. Stop unsubscribes, hides the indicator
 * and completes the step.
 */
using System.Collections;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.Managers.Analytics;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers.Tutorial
{
    public class WaitToPickUpMedals : BaseTutorialStep
    {
        private CarData _godCarCarData;
        private GameObject _offscreenIndicator;
        
        public override void Start()
        {
            var medalSpawn = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("Medal(Clone)");
            if (medalSpawn)
            {
                medalSpawn.DOScale(new Vector3(2, 2, 2), 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            
            _godCarCarData = GameManager.instance.CurrentLevel.LevelCarsManager.GetGodCar().GetComponent<CarData>();
            _godCarCarData.MedalsCountChangedEvent += OnMedalsCountChange;

            _offscreenIndicator = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("OffScreenIndicator").gameObject;

            // Runs the first check immediately: if the car already has 1 medal, Stop runs inside
            // Start, so the completed analytics go out before the started event.
            OnMedalsCountChange(_godCarCarData.Medals);
            
            // Analytics
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:WaitToPickup:started"));
        }

        private void OnMedalsCountChange(int medals)
        {
            // Only exactly 1 completes the step. For example, 0 keeps it waiting and 2 starts
            // another retargeting pass.
            if (medals == 1)
            {
                Stop();
                
                return;
            }

            // Each count change starts its own coroutine, so several changes in one frame queue
            // several searches.
            CoroutineManager.instance.StartCoroutine(UpdateTarget());
        }

        private IEnumerator UpdateTarget()
        {
            // Waits until the end of the frame, after this frame's updates have run, before
            // searching for the medal.
            yield return new WaitForEndOfFrame();

            var medalTransform = GameObjectUtils.FindDescendentTransformByPathOnRootTransform("Medal(Clone)");
            // If no medal clone is found, the indicator keeps its current target and visibility.
            if (medalTransform)
            {
                var medalGameObject = medalTransform.gameObject;
                _offscreenIndicator.GetComponent<Utils.OffscreenIndicator.OffscreenIndicator>().Target = medalGameObject;
                _offscreenIndicator.SetActive(true);
            }

            yield return null;
        }
        
        /// <summary>
        /// Must only run after Start, because it uses _godCarCarData and _offscreenIndicator, which
        /// Start assigns.
        /// </summary>
        public override void Stop()
        {
            _godCarCarData.MedalsCountChangedEvent -= OnMedalsCountChange;
            _offscreenIndicator.SetActive(false);
            
            // Analytics
            GameManager.instance.Analytics.SendEvent(new AnalyticsEvent("tutorial:step:WaitToPickup:completed"));
            
            base.Stop();
        }
    }
}

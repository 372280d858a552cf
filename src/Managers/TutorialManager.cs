/*
 * Runs the tutorial as a queue of steps, one at a time, for players who have not completed it.
 * StartTutorial fills the queue, switches the game server to offline mode and opens the Tutorial
 * room. A coroutine waits for that scene before starting the first step. Each step's
 * CompletedEvent removes that step and starts the next, and an empty queue marks the tutorial
 * complete and restarts into the Arena.
 */
using System.Collections;
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Managers.Tutorial;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Managers
{
    public class TutorialManager : MonoBehaviour, IBaseManager
    {
        BaseTutorialStep _currentStep;

        public bool IsActive
        {
            get
            {
                return GameManager.instance.Dynamic.Tutorial.IsComplete == false;
            }
        }
        List<BaseTutorialStep> _steps = new List<BaseTutorialStep>();

        void Start()
        {
            // Launched only from the Preloader or Tutorial scene, and only while the tutorial is
            // incomplete.
            if (GameManager.instance.Scenes.GetCurrentState() == "Preloader" || GameManager.instance.Scenes.GetCurrentState() == "Tutorial")
            {
                if (IsActive)
                {
                    StartTutorial();
                }
            }
        }

        void StartTutorial()
        {
            // Steps run in this order; the two WaitStep(2) entries separate the slow-motion steps
            // from what follows them.
            _steps.Add(new PrepareStep());
            _steps.Add(new WellcomeStep());
            _steps.Add(new ShowWeaponBoxStep());
            _steps.Add(new FirstEnemyStep());
            _steps.Add(new StartSlowMotionStep());
            _steps.Add(new WaitStep(2));
            _steps.Add(new StopSlowMotionStep());
            _steps.Add(new WaitStep(2));
            _steps.Add(new WaitToPickUpMedals());
            _steps.Add(new ShowFinishWindow());

            GameManager.instance.GameServer.OfflineMode = true;
            GameManager.instance.Scenes.ShowTutotial();

            StartCoroutine(CheckFirstStep());
        }

        IEnumerator CheckFirstStep()
        {
            // Checks once per frame until the Tutorial scene is active, since the scene switch
            // only happens after the room connects.
            while (GameManager.instance.Scenes.GetCurrentState() != "Tutorial")
            {
                yield return new WaitForEndOfFrame();
            }

            StartNextStep();

            yield return null;
        }

        void StartNextStep()
        {
            // The head of the list is the current step; it stays in the list until it completes.
            if (_steps.Count > 0)
            {
                _currentStep = _steps[0];
                _currentStep.CompletedEvent.AddListener(OnCurrentStepCompleted);
                _currentStep.Start();
            }
            else
            {
                StopTutorial();
            }
        }

        void OnCurrentStepCompleted()
        {
            if (_currentStep != null)
            {
                // The finished step is removed, unsubscribed and destroyed before the next one
                // starts, so later events from it are ignored.
                _steps.Remove(_currentStep);
                _currentStep.CompletedEvent.RemoveListener(OnCurrentStepCompleted);
                _currentStep.Destroy();
                _currentStep = null;
            }

            StartNextStep();
        }

        void StopTutorial()
        {
            // Marked complete before leaving, so IsActive turns false.
            GameManager.instance.Dynamic.Tutorial.IsComplete = true;
            GameManager.instance.Scenes.RestartGame("Arena");
        }
    }
}

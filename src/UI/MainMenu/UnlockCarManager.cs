/*
 * Plays the car unlock: the car shakes and punches in scale, then spins, while the lock animates
 * and is knocked away by a physics impulse. Play starts the tweens and schedules PlayUnlock by
 * name 2.6 s later. The end of the lock animation triggers the two physics steps, and the end of
 * the scale sequence shows the rate prompt. ShowLock is separate setup that shows the lock and
 * tints the car in its rarity color.
 */
using System;
using DG.Tweening;
using ru.alvivex.multiplayer_cars.Managers;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.UI.MainMenu
{
    public class UnlockCarManager : MonoBehaviour
    {
        public void Play()
        {
            var carContainer = GameObjectUtils.FindDescendentTransformByPath(transform, "CarContainer").gameObject;

            var appearTime = 2.5f;
            var punchTime = 0.25f;
            var delay = 0.5f;

            var sequence = DOTween.Sequence();
            
            sequence.Append(carContainer.transform.DOShakeScale(appearTime, -0.3f, 15, 45f, true).SetEase(Ease.InBounce));
            sequence.Append(carContainer.transform.DOPunchScale(Vector3.one * 0.5f, punchTime, 10, 1).SetEase(Ease.InBounce).SetDelay(delay));
            // Three full turns (1080°) on the local axis over 5 s start at 2.5 + 0.5 + 0.25 − 0.15
            // = 3.1 s, the shake, delay and punch times less 0.15 s.
            carContainer.transform.DORotate(new Vector3(0, 360 * 3, 0), 5, RotateMode.LocalAxisAdd).SetDelay(appearTime + delay + punchTime - 0.15f).SetEase(Ease.OutCubic);
            sequence.Play();
            sequence.OnComplete(OnComplete);

            // Invoke looks the method up by name, so renaming PlayUnlock stops the unlock; 2.6 s
            // falls just after the 2.5 s shake.
            Invoke("PlayUnlock", 2.6f);
        }

        private void PlayUnlock()
        {
            var lockContainer = GameObjectUtils.FindDescendentTransformByPath(transform, "LockContainer").gameObject;
            var lockGO = GameObjectUtils.FindDescendentTransformByPath(lockContainer.transform, "Body").gameObject;

            var anim = lockGO.GetComponent<Animation>();

            anim.Play();

            // Offsets of −0.35 and −0.3 put BeforeUnlockCarInternal 0.05 s ahead of
            // UnlockCarInternal, so the lock's Rigidbody is no longer kinematic when the impulse
            // arrives; forces on a kinematic body have no effect.
            AnimationUtils.WaitForAnimationCompleteWithOffset(anim, UnlockCarInternal, -0.3f);
            AnimationUtils.WaitForAnimationCompleteWithOffset(anim, BeforeUnlockCarInternal, -0.35f);
        }

        private void BeforeUnlockCarInternal()
        {
            var lockContainer = GameObjectUtils.FindDescendentTransformByPath(transform, "LockContainer").gameObject;

            var rigidBody = lockContainer.GetComponent<Rigidbody>();

            // Turning kinematic off hands the lock over to physics so the later impulse can move
            // it.
            rigidBody.isKinematic = false;
        }

        private void UnlockCarInternal()
        {
            var lockContainer = GameObjectUtils.FindDescendentTransformByPath(transform, "LockContainer").gameObject;
            var carContainer = GameObjectUtils.FindDescendentTransformByPath(transform, "CarContainer").gameObject;

            var rigidBody = lockContainer.GetComponent<Rigidbody>();
            var impulse = lockContainer.transform.up * 200;
            var offset = 0.75f;
            // A random point within ±0.75 of the lock on each axis makes the lock tumble
            // differently each time.
            var forcePoint = lockContainer.transform.position + new Vector3(UnityEngine.Random.Range(-offset, offset), UnityEngine.Random.Range(-offset, offset), UnityEngine.Random.Range(-offset, offset));

            rigidBody.AddForceAtPosition(impulse, forcePoint, ForceMode.Impulse);

            foreach (var renderer in carContainer.GetComponentsInChildren<Renderer>())
            {
                // Only the alpha of each material color is zeroed; the RGB values are kept.
                var color = renderer.material.color;

                color.a = 0;

                renderer.material.color = color;
            }
        }

        public void ShowLock(bool active, Data.Static.Car.RarityType currentCarRarityType)
        {
            // When active is false, only the lock is hidden and the car colors are left as they
            // are.
            GameObjectUtils.FindDescendentTransformByPath(transform, "LockContainer").gameObject.SetActive(active);

            if (active)
            {
                var carContainer = GameObjectUtils.FindDescendentTransformByPath(transform, "CarContainer").gameObject;

                // LockColors is indexed by rarity, so every rarity shown here needs an entry.
                var lockColor = GameManager.instance.Static.GameParams.LockColors[currentCarRarityType];
                var renderers = carContainer.GetComponentsInChildren<Renderer>();

                foreach (var renderer in renderers)
                {
                    renderer.material.color = lockColor;
                }
            }
        }

        private void OnComplete()
        {
            PaperPlaneTools.RateBox.Instance.Show();
        }
    }
}

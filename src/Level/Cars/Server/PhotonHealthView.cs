/*
 * Keeps a car's Health in step across Photon clients. Local heal and damage events are sent to the
 * other players as deltas: heals through MineRPC, damage through RPC. The receiving handlers apply
 * the same delta to their own Health. OnSynchronize sends the absolute CurrentHealth to one
 * player, and OnHealth assigns it directly.
 */
using UnityEngine.Events;


namespace ru.alvivex.multiplayer_cars.Level.Cars.Server
{
    public class PhotonHealthView : ExtendedPunBehaviour
    {
        private Health _health;

        void Awake()
        {
            // Health must be on the same object. The listeners added here are removed in
            // OnDestroy, so Health does not call into a destroyed view.
            _health = GetComponent<Health>();
            
            _health.OnDamaged.AddListener(OnDamageEvent);
            _health.OnHealed.AddListener(OnHealEvent);
        }

        void OnDestroy()
        {
            _health.OnDamaged.RemoveListener(OnDamageEvent);
            _health.OnHealed.RemoveListener(OnHealEvent);
        }

        private void OnHealEvent(int deltaHealth)
        {
            MineRPC(nameof(OnHeal), PhotonTargets.Others, deltaHealth);
        }

        private void OnDamageEvent(int deltaHealth)
        {
            RPC(nameof(OnDamage), PhotonTargets.Others, deltaHealth);
        }

        [PunRPC]
        public void OnHeal(int deltaHealth)
        {
            // Отключаем отсылку при изменении что бы предотвратить отсылку
            _health.OnHealed.RemoveListener(OnHealEvent);
            _health.OnHeal(deltaHealth);
            // Востанавливаем, меняем значение и обратно не получаем событие, так как после выхода с рпц будет наша очередь меняться
            _health.OnHealed.AddListener(OnHealEvent);
        }

        [PunRPC]
        public void OnDamage(int deltaHealth)
        {
            // Отключаем отсылку при изменении что бы предотвратить отсылку
            _health.OnDamaged.RemoveListener(OnDamageEvent);
            _health.OnDamage(deltaHealth);
            // Востанавливаем, меняем значение и обратно не получаем событие, так как после выхода с рпц будет наша очередь меняться
            _health.OnDamaged.AddListener(OnDamageEvent);
        }

        [PunRPC]
        public void OnHealth(int health)
        {
            // This is a direct assignment, not a delta, so repeated syncs do not build up.
            _health.CurrentHealth = health;
        }

        protected override void OnSynchronize(PhotonPlayer player)
        {
            MineRPC(nameof(OnHealth), player, _health.CurrentHealth);
        }
    }
}

/*
 * Keeps a car's health between 0 and MaxHealth and raises UnityEvents for change, damage, healing
 * and death. Damage and Heal use Photon ownership to decide whether this copy applies the change.
 * OnDamage and OnHeal apply it unconditionally through the CurrentHealth setter, which clamps the
 * value and fires the events.
 */
using Photon;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    [Serializable]
    public class DamagedEvent : UnityEvent<int>
    {
    }

    [Serializable]
    public class HealthChangedEvent : UnityEvent<int>
    {
    }

    [Serializable]
    public class HealedEvent : UnityEvent<int>
    {
    }

    public class Health : PunBehaviour
    {
        public HealthChangedEvent OnHealthChanged = new HealthChangedEvent();
        public UnityEvent OnDeath = new UnityEvent();
        public DamagedEvent OnDamaged = new DamagedEvent();
        public HealedEvent OnHealed = new HealedEvent();
        
        [SerializeField] private int _maxHealth;
        private float _damageModifier = 1.0f;

        public int MaxHealth
        {
            get { return _maxHealth; }
            set
            {
                _maxHealth = value;
                // Lowers current health to fit a smaller maximum directly, without raising any
                // event.
                _currentHealth = Math.Min(_currentHealth, _maxHealth);
            }
        }

        private GameObject _lastDamageBy;
        public GameObject LastDamageBy
        {
            get { return _lastDamageBy; }
        }

        private int _currentHealth;

        public int CurrentHealth
        {
            get { return _currentHealth; }
            set
            {
                // The check uses the assigned value before clamping, so only a differing
                // assignment reaches the events. OnDeath fires whenever the clamped result is 0.
                if (_currentHealth != value)
                {
                    _currentHealth = value;
                    _currentHealth = Math.Min(_currentHealth, MaxHealth);
                    _currentHealth = Math.Max(_currentHealth, 0);
                    OnHealthChanged.Invoke(CurrentHealth);
                    if (_currentHealth == 0)
                    {
                        OnDeath.Invoke();
                    }
                }
            }
        }

        public bool IsAlive
        {
            get { return _currentHealth > 0; }
        }

        public float DamageModifier
        {
            get { return _damageModifier; }
            set { _damageModifier = value; }
        }

        private void Awake()
        {
            // Health starts at 0, so a positive maximum fires OnHealthChanged here. A maximum of 0
            // fires nothing.
            CurrentHealth = MaxHealth;
        }

        public void Heal(int deltaHealth)
        {
            if (photonView.isMine)
            {
                OnHeal(deltaHealth);
            }
        }

        /// <summary>
        /// With remote true the damage applies only on copies this client does not own; with remote
        /// false it applies only on the owner. LastDamageBy is set either way, even when nothing is
        /// applied.
        /// </summary>
        public void Damage(int deltaHealth, bool remote, GameObject damageBy = null)
        {
            _lastDamageBy = damageBy;
            if (remote)
            {
                if (!photonView.isMine)
                {
                    OnDamage(deltaHealth);
                }
            } else if (photonView.isMine)
            {
                OnDamage(deltaHealth);
            }
        }

        public void OnHeal(int deltaHealth)
        {
            CurrentHealth += deltaHealth;
            // Reports the requested amount, even when the clamp kept less of it.
            OnHealed.Invoke(deltaHealth);
        }
        
        public void OnDamage(int deltaHealth)
        {
            // Scaled and truncated: 10 damage with modifier 0.55 gives 5. A result of 0 or less
            // changes nothing and raises no event.
            deltaHealth = (int) (deltaHealth * _damageModifier);
            if (deltaHealth > 0)
            {
                if (deltaHealth >= CurrentHealth)
                {
                    CurrentHealth = 0;
                }
                else
                {
                    CurrentHealth -= deltaHealth;
                }

                // Reports the scaled amount even when less health remained, for example 10 against
                // 4 left.
                OnDamaged.Invoke(deltaHealth);
            }
        }
    }
}

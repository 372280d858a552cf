/*
 * Base pickup: a trigger or collision with any object that has a Rigidbody counts as a loot
 * attempt by that body's object. Only the client owning the looter's PhotonView runs OnLooted. The
 * pickup removes itself only when OnLooted returns true and DestroyOnLoot is set, and the base
 * OnLooted returns false.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Loot {
    public class Lootable : MonoBehaviour {
        public bool DestroyOnLoot = true;

        private void OnTriggerEnter(Collider other) {
            if (other.attachedRigidbody)
            {
                OnLootedInternal(other.attachedRigidbody.gameObject);
            }
        }

        private void OnCollisionEnter(Collision other) {
            if (other.rigidbody)
            {
                OnLootedInternal(other.rigidbody.gameObject);
            }
        }

        private void OnLootedInternal(GameObject byGameObject) {
            var valid = false;
            var photonView = byGameObject.GetComponentInParent<PhotonView>();
            if (photonView && photonView.isMine)
            {
                valid = OnLooted(byGameObject);
            }
            if (valid && DestroyOnLoot)
            {
                Destroy(gameObject);
            }
        }

        protected virtual bool OnLooted(GameObject byGameObject) {
            return false;
        }
    }
}

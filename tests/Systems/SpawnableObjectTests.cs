/*
 * Checks SpawnableObject, a prop that creates its instance prefab as a child. When a car-tagged
 * object hits the prop while the camera sees it, the prop hides the instance, leaves debris and an
 * explosion at its place, and restores it after RecreateDelay. Prop() places the prop at (0, 0, 5)
 * and turns the main camera on or off to make it seen or unseen. Root looks up the spawned clones
 * among the scene's root objects by name.
 */
using System.Linq;
using ru.alvivex.multiplayer_cars.Level.Spawn;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Systems
{
    public class SpawnableObjectTests : Game
    {
        /// <summary>
        /// Returns null once the named clone has been destroyed, which lets tests check for
        /// removal.
        /// </summary>
        private static GameObject Root(string name) =>
            SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(go => go.name == name);

        // A prop at (0, 0, 5) with its prefabs as the scene gives them, seen by the main camera or not.
        private GameObject Prop(bool seen, float recreateDelay)
        {
            Start();
            MainCamera().enabled = seen;
            var barrel = new GameObject("Barrel");
            barrel.AddComponent<MeshRenderer>();
            barrel.AddComponent<Rigidbody>();
            barrel.AddComponent<BoxCollider>();
            var prop = new GameObject("Prop");
            prop.transform.position = new Vector3(0, 0, 5);
            var spawnable = prop.AddComponent<SpawnableObject>();
            spawnable.InstancePrefab = barrel;
            spawnable.DestroyablePrefab = new GameObject("Debris");
            spawnable.ExplosionPrefab = new GameObject("Explosion");
            spawnable.RecreateDelay = recreateDelay;
            // One step lets the prop create its instance, which becomes its first child.
            Host.Step();
            return prop.transform.GetChild(0).gameObject;
        }

        [Fact]
        public void AHitByACarBreaksThePropLeavesShrinkingDebrisAndBringsItBack()
        {
            GameObject instance = Prop(true, 5f);
            Host.Run(0.5f);
            // By half a second the new instance is at full scale.
            Assert.Equal(Vector3.one, instance.transform.localScale);

            Host.Collide(instance, new GameObject("Car") { tag = "Car" }, Vector3.forward);

            Assert.False(instance.activeSelf);
            // Both the debris and the explosion spawn where the hidden instance stood.
            Assert.Equal(instance.transform.position, Root("Debris(Clone)").transform.position);
            Assert.Equal(instance.transform.position, Root("Explosion(Clone)").transform.position);
            // The debris is shrinking at 2.1 s after the hit and gone by 2.4 s. The instance is
            // back by 5.1 s, after the 5 s delay, at the prop's original position.
            Host.Run(2.1f);
            Assert.True(Root("Debris(Clone)").transform.localScale.x < 0.8f);
            Host.Run(0.3f);
            Assert.Null(Root("Debris(Clone)"));
            Host.Run(2.7f);
            Assert.True(instance.activeSelf);
            Assert.Equal(new Vector3(0, 0, 5), instance.transform.position);
            AssertNoException();
        }

        [Theory]
        [InlineData(false, "Car", 5f, false)] // unseen: stays whole
        [InlineData(true, "Untagged", 5f, false)] // not a tag it reacts to
        [InlineData(true, "Car", -1f, true)] // broken for good
        public void ThePropStaysWholeUnseenOrHitByOthersAndGoneForGoodWithANegativeDelay(bool seen, string tag, float delay, bool gone)
        {
            GameObject instance = Prop(seen, delay);

            Host.Collide(instance, new GameObject("Hitter") { tag = tag }, Vector3.forward);
            // Ten seconds is past the 5 s delay, so an active instance means it was never broken.
            // With −1 the instance stays hidden for good, and the explosion's presence shows it
            // did break.
            Host.Run(10);

            Assert.Equal(!gone, instance.activeSelf);
            Assert.Equal(gone, Root("Explosion(Clone)") != null);
        }
    }
}

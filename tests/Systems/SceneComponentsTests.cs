/*
 * Checks standalone scene components by building minimal GameObjects, attaching one component,
 * advancing the host, and comparing transforms, materials, texts or GUI output. Car() builds a
 * full car through the game's Photon server object, so its health bar, labels and damage flash are
 * set up as in a level. The other tests need only the main camera, or no game start at all. Near
 * compares vectors within 0.01, because positions and directions come out of float math.
 */
using System.Linq;
using ru.alvivex.multiplayer_cars.Level.Cars;
using ru.alvivex.multiplayer_cars.UI;
using ru.alvivex.multiplayer_cars.Utils;
using ru.alvivex.multiplayer_cars.Utils.OffscreenIndicator;
using ru.alvivex.multiplayer_cars.Utils.Shaders;
using ru.alvivex.multiplayer_cars.Utils.SimpleList;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Systems
{
    public class SceneComponentsTests : Game
    {
        /// <summary>
        /// Compares by the distance between the vectors rather than component by component, and
        /// prints both vectors on failure.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual) =>
            Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

        // A car as the level spawns it: the base car from Photon, then its skin.
        private GameObject Car()
        {
            var game = Start();
            var car = game.GameServer.InstantiateSceneObject(game.Static.BaseCar, Vector3.zero, Quaternion.identity);
            // StaticIdent chooses the skin, and the step after it lets the car apply that skin
            // before the caller looks at its children.
            car.GetComponent<CarData>().StaticIdent = game.Static.GameParams.FirstCarIdent;
            Host.Step();
            return car;
        }

        [Fact]
        public void TheHealthBarNameAndMedalsLabelsFollowTheirCar()
        {
            GameObject car = Car();
            var data = car.GetComponent<CarData>();
            var ui = car.transform.Find("UI");

            data.UserName = "Bob";
            data.AddMedals(3);
            // A car at 100 health that takes 25 damage is left with 75, so the fill is Lerp(red,
            // green, 0.75), mostly green.
            car.GetComponent<Health>().Damage(25, false);

            Assert.Equal(75, ui.Find("HealthBar").GetComponent<Slider>().value);
            Assert.Equal(Color.Lerp(Color.red, Color.green, 0.75f), ui.Find("HealthBar/Fill").GetComponent<Image>().color);
            var name = ui.Find("UserName").GetComponent<TextMeshProUGUI>();
            Assert.Equal("Bob", name.text);
            // For an ordinary user the name's flat colour is taken from the gradient's bottom-left
            // corner.
            Assert.Equal(name.colorGradient.bottomLeft, name.color);
            Assert.Equal("3", ui.Find("MedalsCount").GetComponent<TextMeshProUGUI>().text);

            // A gradient whose top-left corner differs shows that the god car takes its colour
            // from the top-left corner instead, once the name is set again.
            name.colorGradient = new VertexGradient(Color.white) { topLeft = Color.yellow };
            data.IsGod = true;
            data.UserName = "Me";
            Assert.Equal(Color.yellow, name.color);
            // After the component is disabled and enabled again, the slider is expected at 100
            // rather than the 75 it showed before.
            car.GetComponent<HealthBar>().enabled = false;
            car.GetComponent<HealthBar>().enabled = true;
            Assert.Equal(100, ui.Find("HealthBar").GetComponent<Slider>().value);
        }

        [Fact]
        public void TheDamageFlashColoursTheCarAndRestoresIt()
        {
            GameObject car = Car();
            // The body renderer is picked by layer 9, and its own shared material is kept so the
            // restore can be checked by reference.
            var body = car.GetComponentsInChildren<Renderer>().First(r => r.gameObject.layer == 9);
            Material own = body.sharedMaterial;

            car.GetComponent<Health>().Damage(10, false);
            Host.Run(0.3f);

            // At 0.3 s the material is a different object with a red-leaning colour; by 0.8 s the
            // same original object is back, so the flash swaps materials rather than editing the
            // shared one.
            Assert.NotSame(own, body.sharedMaterial);
            Assert.True(body.sharedMaterial.color.r > body.sharedMaterial.color.g);
            Host.Run(0.5f);
            Assert.Same(own, body.sharedMaterial);
            AssertNoException();
        }

        [Fact]
        public void TheOffscreenIndicatorFollowsItsOwnerAndFacesItsTarget()
        {
            var indicator = new GameObject("Indicator").AddComponent<OffscreenIndicator>();
            var owner = new GameObject("Owner");
            var target = new GameObject("Target");
            owner.transform.position = new Vector3(5, 0, 0);
            target.transform.position = new Vector3(5, 0, 10);

            indicator.Owner = owner;
            indicator.Target = target;
            // No frame runs between the assignments and the checks, so the setters themselves
            // place and turn the indicator.
            Near(owner.transform.position, indicator.transform.position);
            Near(Vector3.forward, indicator.transform.forward);

            // The owner now sits level with the target at (5, 0, 10), so the direction to the
            // target is −x.
            owner.transform.position = new Vector3(15, 0, 10);
            Host.Run(0.1f);
            Near(owner.transform.position, indicator.transform.position);
            Near(-Vector3.right, indicator.transform.forward);
        }

        [Fact]
        public void ASimpleListMakesOneRowPerItem()
        {
            var row = new GameObject("Row");
            row.AddComponent<SimpleListItem>();
            row.SetActive(false);
            var list = new GameObject("List").AddComponent<SimpleList>();
            list.ListItemPrefab = row;
            var items = new[] { "a", "b", "c" };

            list.Data = items;
            // Assigning the same array a second time must still leave three rows, not six.
            list.Data = items;

            Assert.Equal(3, list.transform.childCount);
            // The prefab row is inactive, yet every created row is active.
            Assert.All(Enumerable.Range(0, 3), i => Assert.True(list.transform.GetChild(i).gameObject.activeSelf));
        }

        [Fact]
        public void BillboardRotatorAndUiDirectionKeepTheirTurn()
        {
            Start();
            var camera = MainCamera();
            camera.transform.rotation = Quaternion.Euler(30, 45, 0);
            var billboard = new GameObject("Billboard").AddComponent<Billboard>();
            var rotator = new GameObject("Coin").AddComponent<Rotator>();
            var parent = new GameObject("Car");
            parent.transform.rotation = Quaternion.Euler(0, 90, 0);
            var label = new GameObject("Label");
            label.transform.SetParent(parent.transform, false);
            label.AddComponent<UIDirectionControl>();
            // The first step runs while the parent still faces 90°.
            Host.Step();

            parent.transform.rotation = Quaternion.Euler(0, 180, 0);
            // After the parent turns from 90° to 180°, the label keeps the world forward it had at
            // 90°, which is +x.
            Host.Run(1);

            Near(camera.transform.forward, billboard.transform.forward);
            // One second of running turns the rotator 10° about y.
            Near(Quaternion.Euler(0, 10, 0) * Vector3.forward, rotator.transform.forward);
            Near(Vector3.right, label.transform.forward);
        }

        [Fact]
        public void TheTextureMoverScrollsTheSharedMaterialAndWraps()
        {
            var road = new GameObject("Road");
            // This is the renderer's default shared material; the mover changes that same object,
            // so the reference sees the offsets.
            var material = road.AddComponent<MeshRenderer>().sharedMaterial;
            var mover = road.AddComponent<TextureMover>();
            mover.OffsetXSpeed = 0.25f;
            mover.OffsetYSpeed = -0.75f;

            Host.Run(1);
            Assert.Equal(0.25f, material.GetTextureOffset("_MainTex").x, 0.02f);
            Assert.Equal(-0.75f, material.GetTextureOffset("_MainTex").y, 0.02f);
            // After 1.5 s x is 0.25 × 1.5 = 0.375, and y is −0.75 × 1.5 = −1.125, which wraps to
            // −0.125.
            Host.Run(0.5f);
            Assert.Equal(0.375f, material.GetTextureOffset("_MainTex").x, 0.02f);
            Assert.Equal(-0.125f, material.GetTextureOffset("_MainTex").y, 0.03f);
        }

        [Fact]
        public void TheOutlinePulsesBothColoursOneSecondEachWay()
        {
            var outline = new GameObject("Camera").AddComponent<cakeslice.OutlineEffect>();
            outline.gameObject.AddComponent<OutlineAnimation>();

            // Both alphas fall from 1 to 0 over one second and rise back: 0.5 at 0.5 s, 0.5 again
            // at 1.5 s on the way up, and 1 at 2 s.
            Host.Run(0.5f);
            Assert.Equal(0.5f, outline.lineColor0.a, 0.03f);
            Assert.Equal(0.5f, outline.lineColor1.a, 0.03f);
            Host.Run(1);
            Assert.Equal(0.5f, outline.lineColor0.a, 0.03f);
            Host.Run(0.5f);
            Assert.Equal(1f, outline.lineColor0.a, 0.03f);
        }

        [Fact]
        public void AnEffectPlaysAndRemovesItselfWhenItsParticlesEnd()
        {
            var effect = new GameObject("Explosion");
            effect.AddComponent<ParticleSystem>();
            effect.AddComponent<AudioSource>();
            effect.AddComponent<EffectController>();

            // The effect is still alive at 4.9 s and destroyed by 5.1 s, after its particles end.
            Host.Run(4.9f);
            Assert.True(effect);
            Host.Run(0.2f);
            Assert.False(effect);
        }

        [Fact]
        public void TheDebugDisplayShowsTheLogNewestFirstWhileEnabled()
        {
            var display = new GameObject("Debug").AddComponent<DebugDisplay>();
            // The first step lets the display start before anything is logged.
            Host.Step();

            Debug.Log("first");
            Debug.Log("second");
            display.enabled = false;
            Debug.Log("hidden");
            display.enabled = true;
            Host.Step();
            // The GUI text is newest first and has no "hidden", so messages logged while the
            // display is disabled are not kept.
            Assert.StartsWith("second\nfirst\n", Assert.Single(Host.Gui));

            // A 60000-character message leaves GUI text cut to exactly 50000 characters.
            Debug.Log(new string('x', 60000));
            Host.Step();
            Assert.Equal(50000, Assert.Single(Host.Gui).Length);
        }
    }
}

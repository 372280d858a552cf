/*
 * Builds the car model from CarData.StaticIdent by instantiating the matching prefab as a child,
 * then re-initialises the components that look into the model. It applies the current ident in
 * Awake, follows later changes, and destroys the model when the car itself is destroyed.
 */
using ru.alvivex.multiplayer_cars.Level.Cars.Server;
using ru.alvivex.multiplayer_cars.Managers;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars
{
    public class SkinCar : MonoBehaviour
    {
        private GameObject _car;
        private CarData _carData;

        private void Awake()
        {
            _carData = GetComponent<CarData>();
            // Applied before subscribing, so the car has a model from its first frame. A null
            // ident leaves it without one.
            OnStaticIdentChanged(_carData.StaticIdent);
            _carData.StaticIdentChangedEvent += OnStaticIdentChanged;
        }

        private void OnDestroy()
        {
            _carData.StaticIdentChangedEvent -= OnStaticIdentChanged;
            OnStaticIdentChanged(null);
        }

        private void OnStaticIdentChanged(string newStaticIdent)
        {
            if (newStaticIdent != null)
            {
                // Replaces the skin, then re-initialises each component that caches references
                // into it. The old skin goes at once, so those lookups find only the new one.
                DestroyImmediate(_car);
                var staticData = GameManager.instance.Static.GetCarByIdent(newStaticIdent);
                _car = Instantiate(staticData.Prefab, gameObject.transform);
                // All six components must be on this object; if one is missing, GetComponent
                // returns null and the chain stops with an exception.
                GetComponent<MoveableCar>().Init();
                GetComponent<BattleCar>().Init();
                GetComponent<DamageOnCollision>().Init();
                GetComponent<PhotonPositionView>().Init();
                GetComponent<RemoveOnDeath>().Init();
                GetComponent<ColorizeOnHealthChange>().Init();
            }
            else
            {
                Destroy(_car);
                _car = null;
            }
        }
    }
}

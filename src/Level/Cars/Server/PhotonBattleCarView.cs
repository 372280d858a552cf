/*
 * Mirrors BattleCar weapon changes and shots from the owning client to the others. The owner's
 * events become RPCs, and on other clients the handlers call AddWeapon and Fire on their copy. The
 * copy's own events then reach MineRPC and stop there.
 */
using ru.alvivex.multiplayer_cars.Data.Static;
using ru.alvivex.multiplayer_cars.Managers;
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars.Server
{
    public class PhotonBattleCarView : ExtendedPunBehaviour
    {
        private BattleCar _battleCar;
        
        private void Awake()
        {
            _battleCar = GetComponent<BattleCar>();
            _battleCar.OnWeaponChanged.AddListener(OnWeaponChangedEvent);
            _battleCar.OnFire.AddListener(OnFireEvent);
        }

        private void OnWeaponChangedEvent(WeaponStaticData staticData)
        {
            // A null weapon sends a null ident.
            var ident = staticData?.Ident;
            MineRPC("OnWeapon", PhotonTargets.Others, ident);
        }

        private void OnFireEvent()
        {
            MineRPC("OnFire", PhotonTargets.Others, 
                GameManager.instance.GameServer.ServerTime);
        }

        [PunRPC]
        private void OnWeapon(string weaponIdent)
        {
            var weaponStaticData = GameManager.instance.Static.GetWeaponByIdent(weaponIdent);
            _battleCar.AddWeapon(weaponStaticData);
        }

        [PunRPC]
        private void OnFire(float initialServerTime)
        {
            // Passes the time elapsed since the owner fired: sent at 100.0 and run at 100.12 gives
            // 0.12.
            _battleCar.Fire(GameManager.instance.GameServer.ServerTime - initialServerTime);
        }

        protected override void OnSynchronize(PhotonPlayer player)
        {
            // Resends the current weapon to every other client, not only to the one who joined.
            OnWeaponChangedEvent(_battleCar.CurrentWeaponData);
        }
    }
}

/*
 * Keeps BotCar.Type the same on every client. The owner sends each type change to the others, and
 * a joining player receives the current type directly.
 */
using UnityEngine;

namespace ru.alvivex.multiplayer_cars.Level.Cars.Server
{
    public class PhotonBotCarView : ExtendedPunBehaviour
    {
        private BotCar _botCar;
        
        private void Awake()
        {
            _botCar = GetComponent<BotCar>();
            _botCar.TypeChangedEvent.AddListener(OnBotCarTypeChangedEvent);
        }

        private void OnBotCarTypeChangedEvent(BotType botType)
        {
            MineRPC("OnBotTypeChanged", PhotonTargets.Others, botType);
        }

        [PunRPC]
        public void OnBotTypeChanged(BotType botType)
        {
            // If this assignment raises TypeChangedEvent, MineRPC keeps a non-owner from sending
            // it on.
            _botCar.Type = botType;
        }

        protected override void OnSynchronize(PhotonPlayer player)
        {
            MineRPC("OnBotTypeChanged", player, _botCar.Type);
        }
    }
}

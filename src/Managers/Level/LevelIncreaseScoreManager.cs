/*
 * Tracks two one-time score boosts for a level: one earned by watching a rewarded video and one by
 * sharing a replay GIF. Each Increase method hooks a one-shot handler to the external action's
 * completion event. That handler unsubscribes itself, gives the God user the matching reward chest
 * and sets its flag, and the flag's setter raises ScoreIncreasedEvent. The Can methods allow each
 * boost only once. They also require that a video can be shown or that a replay was recorded.
 */
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Managers.Level
{
	public class LevelIncreaseScoreManager : MonoBehaviour
	{
		private bool _increasedByAds;
		private bool _increasedByShare;


		public readonly UnityEvent ScoreIncreasedEvent = new UnityEvent();


		/// <summary>
		/// The setter raises ScoreIncreasedEvent on every assignment, even when the value does not
		/// change.
		/// </summary>
		public bool IncreasedByAds {
			get => _increasedByAds;
			set {
				_increasedByAds = value;
				ScoreIncreasedEvent.Invoke();
			}
		}

		public bool IncreasedByShare {
			get => _increasedByShare;
			set {
				_increasedByShare = value;
				ScoreIncreasedEvent.Invoke();
			}
		}


		private void OnDestroy() {
			ScoreIncreasedEvent.RemoveAllListeners();
		}


		public bool CanIncreaseScoreByShare() {
			// HasReplay is set by LevelReplayManager once GIF capture has been scheduled to stop.
			return !IncreasedByShare && GameManager.instance.CurrentLevel.LevelReplayManager.HasReplay;
		}


		public bool CanIncreaseScoreByAds() {
			return !IncreasedByAds && GameManager.instance.AdsManager.CanShowVideo();
		}


		public void IncreaseScoreByAds() {
			// The listener is added before ShowVideo so that the completion raised by the ads
			// manager reaches OnAdsShown.
			GameManager.instance.AdsManager.VideoShown.AddListener(OnAdsShown);
			GameManager.instance.AdsManager.ShowVideo();
		}


		public void IncreaseScoreByShare() {
			GameManager.instance.GifManager.SaveAndShareGif();
			GameManager.instance.GifManager.OnGifSavedAndShared.AddListener(OnGifShared);
		}


		private void OnGifShared() {
			GameManager.instance.GifManager.OnGifSavedAndShared.RemoveListener(OnGifShared);
			Data.Dynamic.User.UserData user = GameManager.instance.Dynamic.God;
			Data.Static.Chest.ChestStaticData data = GameManager.instance.Static.GameParams.GetShareRewardChestData();
			GameManager.instance.ChestsManager.AddChestToUser(data, user);
			IncreasedByShare = true;
		}


		private void OnAdsShown() {
			GameManager.instance.AdsManager.VideoShown.RemoveListener(OnAdsShown);
			Data.Dynamic.User.UserData user = GameManager.instance.Dynamic.God;
			Data.Static.Chest.ChestStaticData data = GameManager.instance.Static.GameParams.GetAdsRewardChestData();
			GameManager.instance.ChestsManager.AddChestToUser(data, user);
			IncreasedByAds = true;
		}
	}
}

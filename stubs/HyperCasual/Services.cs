// Stand-ins of the HyperCasual services: the settings-object base, the player's data (kept for real
// in PlayerPrefs, with no sign-in service behind Login), the ad service and the vibration setting
// (kept for real, with a printing stand-in of the device).
using System;
using UnityEngine;

/// <summary>
/// Instance is the one instance of T, made on first use. It has no namespace: the scripts name it
/// beside HyperCasual.Vibration alone as well as beside HyperCasual.
/// </summary>
public class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
{
	private static T instance;

	public static T Instance => instance ??= CreateInstance<T>();
}

namespace HyperCasual.User
{
	/// <summary>
	/// The player's data: the best score registered so far.
	/// </summary>
	public class UserDataManager : SettingsObject<UserDataManager>
	{
		private const string BestScoreKey = "BestScore";

		public bool IsInitialized { get; private set; }

		public void Init() => IsInitialized = true;

		public void Login() => Debug.Log("[sign-in] no sign-in service here: playing as a local player");

		public int GetBestScore() => PlayerPrefs.GetInt(BestScoreKey, 0);

		/// <summary>
		/// Keeps the higher of score and the best; the other two values have no board to go to here.
		/// </summary>
		public void RegisterScore(int score, int value1, int value2)
		{
			if (score > GetBestScore())
			{
				PlayerPrefs.SetInt(BestScoreKey, score);
			}
		}
	}
}

namespace HyperCasual.Ads
{
	/// <summary>
	/// The ad service's stand-in: an interstitial is loaded once it is initialised, and showing one
	/// prints it and closes it at once.
	/// </summary>
	public class AdManager : SettingsObject<AdManager>
	{
		public bool IsInitialized { get; private set; }

		public void Init() => IsInitialized = true;

		public bool IsInterstitialLoaded() => IsInitialized;

		public void ShowInterstitial(Action onClosed, Action<string> onFailed)
		{
			Debug.Log("[ad] an interstitial was shown and closed");
			onClosed();
		}
	}
}

namespace HyperCasual.Vibration
{
	/// <summary>
	/// The vibration setting, saved in PlayerPrefs and on when never set.
	/// </summary>
	public class VibrationManager : SettingsObject<VibrationManager>
	{
		private const string EnableKey = "Vibration";

		public enum VibrationType
		{
			UnityVibrate,
			NotificationFailure,
		}

		public bool Enable => PlayerPrefs.GetInt(EnableKey, 1) == 1;

		public void SetEnable(bool enable) => PlayerPrefs.SetInt(EnableKey, enable ? 1 : 0);

		public void Vibrate(VibrationType type)
		{
			if (Enable)
			{
				// The device's stand-in.
				Debug.Log("[vibration] " + type);
			}
		}
	}
}

using UnityEngine;
using Steamworks;
using UnityEngine.SceneManagement;
using RetroLook;

public class SteamScript : MonoBehaviour
{
	public static SteamScript instance;

	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

	private void Awake()
	{
		// Only the first instance is kept; the copy that a scene brings again destroys itself.
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);

	}

	/// <summary>
	/// The overlay callback is only registered when Steam has initialised, and by the kept
	/// instance; otherwise overlay pausing never happens.
	/// </summary>
	void OnEnable()
	{
		if (SteamManager.Initialized && instance == this)
			m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
	}

	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
	{
		// Opening the overlay pauses the game and shows the UI; closing it does not unpause.
		if (pCallback.m_bActive != 0)
		{
			Debug.Log("Steam Overlay has been activated");
			PlayerMother.instance.paused = true;
			Time.timeScale = 0f;
			UIManager.instance.DisplayAllUI();
			PlayerMother.instance.pauseTimer = 0f;
		}
		else
		{
			Debug.Log("Steam Overlay has been closed");
		}
	}

	public void UnlockAchievement(string ID)
	{
		bool unlockStatus;
		SteamUserStats.GetAchievement(ID, out unlockStatus);

		Debug.Log("Achievement Unlock: " + ID);

		// Setting and storing only happens for achievements not yet unlocked, which avoids
		// redundant stat stores.
		if (!unlockStatus)
		{
			SteamUserStats.SetAchievement(ID);
			SteamUserStats.StoreStats();
		}
	}
}

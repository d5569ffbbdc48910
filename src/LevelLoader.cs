/*
 * Keeps one LevelLoader across scenes to handle scene changes. StartGame and RestartGame go
 * through LoadLevelDirect, which can show an ad, shows the loading screen and then loads the
 * scene. The menu and weapon-selection scenes are loaded directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{

	private static LevelLoader instance;

	private LevelLoader()
	{
	}

	public static LevelLoader Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
			Destroy(gameObject);
	}

	public void StartGame(bool showAd)
	{
		LoadLevelDirect("Game", showAd);
	}

	public void RestartGame(bool showAd)
	{
		// Reloads whichever scene is active, so a restart works from any level scene.
		LoadLevelDirect(SceneManager.GetActiveScene().name, showAd);
	}

	public void GoToMainMenu()
	{
		SceneManager.LoadScene("MainMenu");
	}

	public void GoToWeaponSelection()
	{
		SceneManager.LoadScene("WeaponSelection");
	}

	private void LoadLevelDirect(string sceneName, bool showAd)
	{
		if (showAd) ShowAd();

		LoadingScreenManager.Instance.ShowLoadingScreen();
		SceneManager.LoadScene(sceneName);
	}

	private void ShowAd()
	{
		// No ad is shown once no-ads has been purchased.
		if (!Prefs.Instance.IsNoAdsPurchased)
			UnityAdsManager.Instance.ShowNonRewardedAd();
	}
}

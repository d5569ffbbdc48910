/*
 * Level-failed panel that shows the failure reason; home opens the main menu, and retry reloads
 * the current scene without an ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelFailScreen : MonoBehaviour
{
	[SerializeField]
	private Text reasonTxt;

	public void HomeBtn_OnClick()
	{
		AudioManager.Instance.PlayBtnSound();

		LevelLoader.Instance.GoToMainMenu();
	}

	public void RetryBtn_OnClick()
	{
		AudioManager.Instance.PlayBtnSound();

		LevelLoader.Instance.RestartGame(false);
	}

	public void SetReasonTxt(string reason)
	{
		reasonTxt.text = reason;
	}
}

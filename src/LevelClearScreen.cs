/*
 * Animates the level-complete rewards. SetRewards writes the kill and headshot counts at once,
 * then a coroutine counts up the kills cash, the headshots cash and the total cash one after
 * another, with half-second pauses between them. All waits and timing use real time, so the
 * animation still runs if the game is paused. The buttons go to the main menu or start the game
 * scene without an ad.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelClearScreen : MonoBehaviour
{
	[SerializeField]
	private Text totalCashTxt;

	[SerializeField]
	private Text killsCashTxt;

	[SerializeField]
	private Text killsTxt;

	[SerializeField]
	private Text headshotsCashTxt;

	[SerializeField]
	private Text headshotsTxt;

	private void Start()
	{
    }

	public void HomeBtn_OnClick()
	{
		AudioManager.Instance.PlayBtnSound();

		LevelLoader.Instance.GoToMainMenu();
	}

	public void NextBtn_OnClick()
	{
		AudioManager.Instance.PlayBtnSound();

		LevelLoader.Instance.StartGame(false);
	}

	public void SetTotalCashTxt(string txt)
	{
		totalCashTxt.text = txt;
	}

	public void SetRewards(int killsReward, int headshotsReward, int totalKills, int totalHeadshots, int totalCash)
	{
		killsTxt.text = "KILLS (" + totalKills.ToString() + ")";
		headshotsTxt.text = "HEADSHOTS (" + totalHeadshots.ToString() + ")";

		StartCoroutine(SetRewardsCo(killsReward, headshotsReward, totalCash));

	}

	private IEnumerator SetRewardsCo(int killsReward, int headshotsReward, int totalCash)
	{
		// Realtime waits keep running when Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(0.5f);

		yield return StartCoroutine(IncrementCashCo(killsCashTxt, 0, killsReward, 1f));

		yield return new WaitForSecondsRealtime(0.5f);

		yield return StartCoroutine(IncrementCashCo(headshotsCashTxt, 0, headshotsReward, 1f));

		yield return new WaitForSecondsRealtime(0.5f);

		// The total counts up from the cash held before this level's rewards: totalCash 500,
		// killsReward 80 and headshotsReward 20 animate from 400 to 500.
		yield return StartCoroutine(IncrementCashCo(totalCashTxt, totalCash - killsReward - headshotsReward, totalCash, 1f));
	}

	/// <summary>
	/// Counts linearly from startingCash to finalCash once per frame over duration seconds. For
	/// example, 0 to 100 over 1 second shows 50 at 0.5 seconds, and the label always ends on the
	/// exact final value. When start equals end, it returns without touching the label.
	/// </summary>
	private IEnumerator IncrementCashCo(Text cashTxt, int startingCash, int finalCash, float duration)
	{
		if (startingCash == finalCash)
			yield break;

		float currentCash = 0;
		float timer = 0;

		while (timer < duration)
		{
			currentCash = Mathf.Lerp(startingCash, finalCash, (timer / duration));
			cashTxt.text = Mathf.RoundToInt(currentCash).ToString();

			timer += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}

		cashTxt.text = finalCash.ToString();
	}
}

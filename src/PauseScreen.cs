/*
 * Pause overlay created by GameUI. Resume restores the time scale of 1 that the pause button had
 * set to 0 and hides the overlay, while home and restart change scenes through LevelLoader.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour
{
    public void HomeBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        LevelLoader.Instance.GoToMainMenu();
    }

    public void RestartBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        LevelLoader.Instance.RestartGame(false);
    }

    public void ResumeBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        Time.timeScale = 1f;

        SetVisibility(false);
    }

    public void SetVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }
}

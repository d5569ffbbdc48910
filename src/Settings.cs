/*
 * Drives the settings panel: paired on/off buttons for music and sound, an aim sensitivity slider,
 * purchase and restore buttons that forward to IAP, and a done button whose action callers supply.
 * Each toggle handler plays the button sound, tells AudioManager the new state, then re-reads
 * Prefs to show whichever button of the pair matches the stored state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Settings : MonoBehaviour
{
    [SerializeField] private Button musicOnBtn = default;
    [SerializeField] private Button musicOffBtn = default;
    [SerializeField] private Button soundOnBtn = default;
    [SerializeField] private Button soundOffBtn = default;
    [SerializeField] private Slider aimSensiSlider = default;
    [SerializeField] private Button doneBtn = default;

    public float minSensi;
    public float maxSensi;

    private void Start()
    {
        UpdateMusicBtn();
        UpdateSoundBtn();
        InitAimSensiSlider();
    }

    public void NoAdsBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        IAP.instance.BuyNoAds();
    }

    public void RestoreBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        IAP.instance.RestorePurchases();
    }

    public void MusicOnBtn_OnClick()
    {
        // The on button is the visible one while music is on, so clicking it turns music off.
        AudioManager.Instance.PlayBtnSound();
        AudioManager.Instance.EnableMusic(false);
        UpdateMusicBtn();
    }

    public void MusicOffBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        AudioManager.Instance.EnableMusic(true);
        UpdateMusicBtn();
    }

    public void SoundOnBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        AudioManager.Instance.EnableSound(false);
        UpdateSoundBtn();
    }

    public void SoundOffBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        AudioManager.Instance.EnableSound(true);
        UpdateSoundBtn();
    }

    public void AimSensiSlider_OnValueChanged(float value)
    {
        // Saved on every change, including the one raised when the slider is first set up.
        Prefs.Instance.AimSensitivity = value;
    }

    public void SetDoneBtnAction(UnityAction action)
    {
        // Listeners add up: each call adds another action, and none are removed.
        doneBtn.onClick.AddListener(action);
    }

    private void UpdateMusicBtn()
    {
        musicOnBtn.gameObject.SetActive(Prefs.Instance.IsMusicOn);
        musicOffBtn.gameObject.SetActive(!Prefs.Instance.IsMusicOn);
    }

    private void UpdateSoundBtn()
    {
        soundOnBtn.gameObject.SetActive(Prefs.Instance.IsSoundOn);
        soundOffBtn.gameObject.SetActive(!Prefs.Instance.IsSoundOn);
    }

    private void InitAimSensiSlider()
    {
        // Read before the range is set: a clamp there calls the change callback, which saves.
        float aimSensitivity = Prefs.Instance.AimSensitivity;
        aimSensiSlider.minValue = minSensi;
        aimSensiSlider.maxValue = maxSensi;
        // The slider clamps the value into its range, so a saved 12 with a range of 1 to 10 shows
        // and stores 10.
        aimSensiSlider.value = aimSensitivity;
    }
}

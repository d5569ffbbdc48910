/*
 * Main menu controller. Start loads the weapons asset, resets the time scale and builds a hidden
 * exit popup that Escape toggles. Play looks for a shop weapon that costs more than the selected
 * one, is affordable and is not owned. If it finds one, it shows an advice popup offering the
 * weapon shop or the game; otherwise it starts the game with an ad. The remaining buttons open
 * settings, store pages or sharing.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private string weaponAdviceHeading = "";
    [SerializeField]
    private string weaponAdviceMsg = "";

    [SerializeField]
    private string exitHeading;
    [SerializeField]
    private string exitMsg;

    [SerializeField]
    private GameObject popupPrefab;
    [SerializeField]
    private GameObject settingsPrefab;

    private GameObject exitPopup;
    private PopupHandler exitPopupHandler;

    private WeaponsInfo weaponsInfo;

    private void Start()
    {
        // The as cast yields null if the asset at this path is missing or is not a WeaponsInfo.
        weaponsInfo = Resources.Load("Data/Weapons/WeaponsInfo") as WeaponsInfo;

        Time.timeScale = 1; // Just in case level complete didn't get called

        print("Call Ads");

        #region Exit popup
        exitPopup = Instantiate(popupPrefab);
        exitPopupHandler = exitPopup.GetComponent<PopupHandler>();
        exitPopupHandler.HidePopup();
        exitPopupHandler.SetupPopup(exitHeading, exitMsg, ExitPositiveBtn_OnClick, ExitNegativeBtn_OnClick);
        exitPopupHandler.HideCloseBtn();
        #endregion

    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Toggles the popup: Escape opens it when it is hidden and closes it when it is shown.
            exitPopupHandler.SetPopupVisibility(!exitPopupHandler.IsVisible);
        }
    }

    private void OnDisable()
    {
        print("Call Ads");
    }

    public void PlayBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        bool isWeaponAdviceSet = false;

        Weapon selectedWeapon = weaponsInfo.SelectedWeapon;

        // ShopWeapons is sorted by ascending price. With the selected weapon at price 100, shop
        // prices 50, 100, 200 and 300, and cash 250, the weapons at 50 and 100 are skipped, and an
        // unowned weapon at 200 triggers the advice.
        for (int i = 0; i < weaponsInfo.ShopWeapons.Count; i++)
        {
            Weapon weapon = weaponsInfo.ShopWeapons[i];

            // Skips the selected weapon and every weapon that is not strictly more expensive than
            // it.
            if (weapon == selectedWeapon || selectedWeapon.price >= weapon.price)
                continue;

            if (Prefs.Instance.CurrentCash >= weapon.price && !Prefs.Instance.HasWeapon(weapon.weaponName))
            {
                ShowWeaponAdvice();

                isWeaponAdviceSet = true;

                break;
            }
        }

        if (!isWeaponAdviceSet)
            LevelLoader.Instance.StartGame(true);
    }

    public void WeaponsBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        LevelLoader.Instance.GoToWeaponSelection();
    }

    public void SettingsBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        GameObject settings = Instantiate(settingsPrefab);
        Settings settingsHandler = settings.GetComponent<Settings>();

        if (settingsHandler != null)
        {
            // Done plays the click sound and destroys this settings instance.
            settingsHandler.SetDoneBtnAction(() =>
            {
                AudioManager.Instance.PlayBtnSound();

                Destroy(settings);
            });
        }
    }

    public void MoreGamesBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        AppStoreManager.Instance.OpenMoreGames();
    }

    public void RateUsBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        AppStoreManager.Instance.OpenRatingPage();
    }

    public void ShareBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        string txt = "I'm playing this game:";

        ShareManager.Instance.Share(txt, true, "", "", "Share via...");
    }

    private void ExitPositiveBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        Application.Quit();
    }

    private void ExitNegativeBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        exitPopupHandler.HidePopup();
    }

    private void ShowWeaponAdvice()
    {
        GameObject popup = Instantiate(popupPrefab);
        PopupHandler popupHandler = popup.GetComponent<PopupHandler>();
        // The positive button goes to weapon selection and the negative button starts the game
        // with an ad; the labels below rename them.
        popupHandler.SetupPopup(weaponAdviceHeading, weaponAdviceMsg, () =>
        {
            AudioManager.Instance.PlayBtnSound();

            // Go to weapon selection
            LevelLoader.Instance.GoToWeaponSelection();
        }, () =>
        {
            AudioManager.Instance.PlayBtnSound();

            LevelLoader.Instance.StartGame(true);
        });
        popupHandler.SetPositiveBtnTxt("WEAPONS");
        popupHandler.SetNegativeBtnTxt("START");
        // Closing only destroys the popup and leaves the player on the menu.
        popupHandler.SetCloseBtnAction(() =>
        {
            AudioManager.Instance.PlayBtnSound();

            popupHandler.DestroyPopup();
        });
    }
}

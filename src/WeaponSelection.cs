/*
 * Runs the weapon shop screen. Start loads the WeaponsInfo asset, creates one WeaponBtnUI per shop
 * weapon, and selects the weapon WeaponsInfo reports as selected. Selecting a weapon highlights
 * its button, swaps the displayed model, and fills the stat bars and the buy, equip and equipped
 * controls from Prefs. Buying and equipping write ownership, cash and the chosen weapon to Prefs,
 * and a watched rewarded ad adds coins and refreshes the controls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelection : MonoBehaviour
{
    [SerializeField] private Text cashTxt = default;

    [SerializeField] private Sprite weaponBtnNrmlSprite = default;
    [SerializeField] private Sprite weaponBtnSelectedSprite = default;
    [SerializeField] private Color weaponBtnNrmlClr = default;
    [SerializeField] private Color weaponBtnSelectedClr = default;

    [SerializeField] private GameObject weaponsPresenter = default;
    [SerializeField] private Text weaponName = default;
    [SerializeField] private Image dmgBar = default;
    [SerializeField] private Image ammoBar = default;
    [SerializeField] private Image magazineSizeBar = default;
    [SerializeField] private Image accuracyBar = default;
    [SerializeField] private Text weaponPriceTxt = default;
    [SerializeField] private Button buyWeaponBtn = default;
    [SerializeField] private Button equipBtn = default;
    [SerializeField] private GameObject equippedImg = default;
    [SerializeField] private Text coinsBtnTxt = default;

    [Space]
    [SerializeField] private GameObject weaponBtnsHolder = default;
    [SerializeField] private GameObject weaponBtnPrefab = default;

    [Space]
    [SerializeField] private GameObject popupPrefab = default;
    [SerializeField] private string videoNotRdyHeading = default;
    [SerializeField] private string videoNotRdyMsg = default;

    [SerializeField] private string videoSkippedHeading = default;
    [SerializeField] private string videoSkippedMsg = default;

    [SerializeField] private string videoErrorHeading = default;
    [SerializeField] private string videoErrorMsg = default;

    [SerializeField] private int coinsPerVideo = default;

    private WeaponsInfo weaponsInfo = default;
    private Weapon selectedWeapon = default;
    private List<Weapon> weapons = default;

    /// <summary>
    /// Maps each created button to its weapon so SelectWeapon can highlight the matching one.
    /// </summary>
    private Dictionary<WeaponBtnUI, Weapon> weaponBtnUIHandlers = new Dictionary<WeaponBtnUI, Weapon>();

    private void Start()
    {
        // Restores normal time in case an earlier scene changed it.
        Time.timeScale = 1;

        weaponsInfo = Resources.Load("Data/Weapons/WeaponsInfo") as WeaponsInfo;
        weapons = weaponsInfo.ShopWeapons;

        AudioManager.Instance.SetBGMusicVolume(1.0f);

        SetCashTxt(Prefs.Instance.CurrentCash.ToString());
        coinsBtnTxt.text = "+" + coinsPerVideo.ToString() + " COINS";

        // The buttons must exist before the first selection, or none would be highlighted.
        LoadWeaponBtns();
        SelectWeapon(weaponsInfo.SelectedWeapon);
    }

    private void LoadWeaponBtns()
    {
        for (int i = 0; i < weapons.Count; i++)
        {
            var weapon = weapons[i];
            var weaponBtn = Instantiate(weaponBtnPrefab, weaponBtnsHolder.transform).GetComponent<WeaponBtnUI>();
            // A prefab without WeaponBtnUI yields no button entry for that weapon.
            if(weaponBtn != null)
            {
                weaponBtnUIHandlers[weaponBtn] = weapon;

                weaponBtn.Init(weapon.weaponName, weapon.weaponImage);
                weaponBtn.SetBtnAction(WeaponBtn_OnClick);
            }
        }
    }

    private void WeaponBtn_OnClick(string weaponName)
    {
        AudioManager.Instance.PlayBtnSound();
        // The button passes only the name, so the weapon is looked up again in WeaponsInfo.
        SelectWeapon(weaponsInfo.GetWeapon(weaponName));
    }

    public void BuyWeaponBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        // Owned weapons cannot be bought again. BuyWeapon itself checks the cash.
        if (!Prefs.Instance.HasWeapon(selectedWeapon.weaponName))
        {
            BuyWeapon(selectedWeapon);

            SetCashTxt(Prefs.Instance.CurrentCash.ToString());

            buyWeaponBtn.gameObject.SetActive(false);
            equipBtn.gameObject.SetActive(true);
        }
    }

    public void EquipBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        // Only an owned weapon can be equipped.
        if (Prefs.Instance.HasWeapon(selectedWeapon.weaponName))
        {
            Prefs.Instance.SelectedWeapon = selectedWeapon.weaponName;
            equippedImg.SetActive(true);
            equipBtn.gameObject.SetActive(false);
        }
    }

    public void GetCoinsBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        ShowRewardedAd();
    }

    public void BackBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();
        LevelLoader.Instance.GoToMainMenu();
    }

    public void SetCashTxt(string txt)
    {
        cashTxt.text = txt;
    }

    private void SelectWeapon(Weapon weapon)
    {
        // Reselecting the current weapon leaves the model and panel as they are.
        if(weapon == selectedWeapon)
        {
            return;
        }

        selectedWeapon = weapon;

        foreach (var weaponBtnUIHandler in weaponBtnUIHandlers)
        {
            if(weaponBtnUIHandler.Value == selectedWeapon)
            {
                // The chosen button's window is stretched to 1.1 by 1.4 and recoloured, and every
                // other one is reset.
                weaponBtnUIHandler.Key.SetWindow(weaponBtnSelectedSprite, weaponBtnSelectedClr, new Vector3(1.1f, 1.4f, 1));
            }
            else
            {
                weaponBtnUIHandler.Key.SetWindow(weaponBtnNrmlSprite, weaponBtnNrmlClr, Vector3.one);
            }
        }

        // Destroy takes effect at frame end, so childCount stays fixed while this loop runs.
        for (int i = 0; i < weaponsPresenter.transform.childCount; i++)
        {
            Destroy(weaponsPresenter.transform.GetChild(i).gameObject);
        }

        Instantiate(selectedWeapon.weaponModel, weaponsPresenter.transform);
        SetWeaponInfo(weapon);
    }

    private void SetWeaponInfo(Weapon weapon)
    {
        weaponName.text = weapon.weaponName;

        // Each bar is scaled against the best weapon plus a margin. Best damage 50 gives a maximum
        // of 55, so a weapon with 44 fills 0.8 of the bar.
        float maxDmg = weaponsInfo.BestDamageWeapon.damage + (weaponsInfo.BestDamageWeapon.damage * 10) / 100;
        float dmgPercent = weapon.damage / maxDmg;
        dmgBar.fillAmount = dmgPercent;

        float maxAmmo = weaponsInfo.BestAmmoWeapon.ammo + (weaponsInfo.BestAmmoWeapon.ammo * 5) / 100;
        float ammoPercent = weapon.ammo / maxAmmo;
        ammoBar.fillAmount = ammoPercent;

        // With no margin, the weapon with the largest magazine fills this bar completely.
        float maxMagzSize = weaponsInfo.BestMagazineWeapon.magazineSize + (weaponsInfo.BestMagazineWeapon.magazineSize * 0) / 100;
        float magzPercent = weapon.magazineSize / maxMagzSize;
        magazineSizeBar.fillAmount = magzPercent;

        // Lower inaccuracy means higher accuracy, so the inverse is used. Best inaccuracy 0.5
        // gives 2 plus 5%, which is 2.1, and a weapon at 1 fills about 0.48.
        float maxAccuracy = (1/weaponsInfo.BestAccuracyWeapon.inaccuracy) + ((1 / weaponsInfo.BestAccuracyWeapon.inaccuracy) * 5) / 100;
        float accuracyPercent = (1/weapon.inaccuracy) / maxAccuracy;
        accuracyBar.fillAmount = accuracyPercent;

        if(weapon.price == 0)
        {
            // A price of 0 hides the price panel, and such a weapon also gets no buy button below.
            weaponPriceTxt.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            weaponPriceTxt.transform.parent.gameObject.SetActive(true);
            weaponPriceTxt.text = weapon.price.ToString();
        }

        if(Prefs.Instance.HasWeapon(selectedWeapon.weaponName))
        {
            buyWeaponBtn.gameObject.SetActive(false);

            // An owned weapon shows the equipped mark if it is the one stored in Prefs, and
            // otherwise the equip button.
            if (Prefs.Instance.SelectedWeapon == selectedWeapon.weaponName)
            {
                equippedImg.SetActive(true);
                equipBtn.gameObject.SetActive(false);
            }
            else
            {
                equipBtn.gameObject.SetActive(true);
                equippedImg.SetActive(false);
            }
        }
        else
        {
            equipBtn.gameObject.SetActive(false);
            equippedImg.SetActive(false);

            // The buy button appears only for priced weapons that the current cash can cover.
            if (weapon.price == 0 || Prefs.Instance.CurrentCash < weapon.price)
            {
                buyWeaponBtn.gameObject.SetActive(false);
            }
            else
            {
                buyWeaponBtn.gameObject.SetActive(true);
            }
        }
    }

    private void BuyWeapon(Weapon weapon)
    {
        // Cash is checked again here, and only a successful purchase grants the weapon and deducts
        // the price.
        if (Prefs.Instance.CurrentCash >= weapon.price)
        {
            Prefs.Instance.SetHasWeaponStatus(weapon.weaponName, true);
            Prefs.Instance.CurrentCash -= weapon.price;
        }
    }

    private void ShowRewardedAd()
    {
        // The reward popup and coins follow only once the ad has been watched to the end.
        UnityAdsManager.Instance.LoadRewardedAd();
        UnityAdsManager.Instance.ShowRewardedAd(HandleRewardedAd);
    }

    private void HandleRewardedAd()
    {
        string title = "+" + coinsPerVideo.ToString() + " COINS";
        string msg = "You have received " + coinsPerVideo.ToString() + " COINS";

        GameObject popup = Instantiate(popupPrefab);
        PopupHandler popupHandler = popup.GetComponent<PopupHandler>();
        // The OK action plays the button sound and closes the popup, and the second action is left
        // null.
        popupHandler.SetupPopup(title, msg, delegate () {
            AudioManager.Instance.PlayBtnSound();
            popupHandler.DestroyPopup();
        }, null);

        popupHandler.SetPositiveBtnTxt("OK");
        popupHandler.HideCloseBtn();

        // Cash is credited as the popup opens. SetWeaponInfo then re-runs, so a weapon that is now
        // affordable shows its buy button.
        Prefs.Instance.CurrentCash += coinsPerVideo;
        SetCashTxt(Prefs.Instance.CurrentCash.ToString());
        SetWeaponInfo(selectedWeapon);
    }
}

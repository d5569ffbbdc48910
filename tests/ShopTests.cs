/*
 * These tests cover the weapon shop scene and the rules of the weapon data asset. Bar reads a stat
 * bar's image fill. ListedWeapons gathers the icon sprite names of the cloned weapon buttons in
 * Engine.Objects order. Buying, equipping and rewarded-ad cash all go through Prefs.Instance, and
 * the shop UI must refresh from it at once. RuleTests load WeaponsInfo from Resources and check
 * the shop list, best-stat picks and default ownership.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    private static float Bar(string name) => Obj(name).GetComponent<Image>().fillAmount;

    /// <summary>
    /// Each cloned button's first child holds the icon image, so the names come out in button
    /// order.
    /// </summary>
    private static string[] ListedWeapons() =>
        Engine.Objects.Where(g => g.name == "WeaponBtn(Clone)").Select(g => g.GetComponentInChildren<WeaponBtnUI>())
            .Select(b => b.transform.GetChild(0).GetComponent<Image>().sprite.name).ToArray();

    [Fact]
    public void ListsShopWeaponsByPriceWithTheDefaultEquipped()
    {
        Do("click WeaponsBtn");
        // The shop sorts by price: Shotgun 300 and Sniper 800. The default Rifle is already
        // equipped, so it shows no buy button or price panel.
        Assert.Equal(new[] { "RifleIcon", "ShotgunIcon", "SniperIcon" }, ListedWeapons());
        Assert.Equal("Rifle", Txt("WeaponNameTxt"));
        Assert.NotNull(Obj("EquippedImg"));
        Assert.Null(Obj("BuyWeaponBtn"));
        Assert.Null(Obj("PricePanel"));
        Assert.Equal("RifleModel(Clone)", Find<WeaponPresenter>().transform.GetChild(0).name);
    }

    [Fact]
    public void SelectingAWeaponShowsItsModelNameBarsAndPrice()
    {
        // WeaponBtn 3 picks the third listed button, the Sniper.
        Do("click WeaponsBtn", "click WeaponBtn 3");
        Transform presenter = Find<WeaponPresenter>().transform;
        Assert.Equal("SniperModel(Clone)", presenter.GetChild(0).name);
        Assert.Equal("Sniper", Txt("WeaponNameTxt"));
        Assert.Equal("800", Txt("PriceTxt"));
        // The Sniper is neither owned nor affordable here, so neither buy nor equip shows.
        Assert.Null(Obj("BuyWeaponBtn"));
        Assert.Null(Obj("EquipBtn"));

        // Best damage and least inaccuracy are the Sniper's, best magazine and ammo the Rifle's
        Assert.Equal(90 / 99f, Bar("DamageBar"), 3);
        // Accuracy is compared as inverse inaccuracy, so 0.3 inaccuracy gives 1 / 0.3.
        Assert.Equal((1 / 0.3f) / (1 / 0.3f * 1.05f), Bar("AccuracyBar"), 3);
        Assert.Equal(5 / 30f, Bar("MagazineBar"), 3);
        Assert.Equal(20 / 126f, Bar("AmmoBar"), 3);

        // The presenter keeps turning the model, so one second changes its rotation.
        Quaternion before = presenter.rotation;
        Do("wait 1");
        Assert.NotEqual(before.eulerAngles, presenter.rotation.eulerAngles);
    }

    [Fact]
    public void BuyTakesTheCashThenEquipSelects()
    {
        // Buying the Shotgun takes 300 of 350, leaving 50, and CashTxt updates without reloading.
        Prefs.Instance.CurrentCash = 350;
        Do("click WeaponsBtn", "click WeaponBtn 2", "click BuyWeaponBtn");
        Assert.Equal(50, Prefs.Instance.CurrentCash);
        Assert.Equal("50", Txt("CashTxt"));
        Assert.True(Prefs.Instance.HasWeapon("Shotgun"));

        // Equipping sets SelectedWeapon and swaps EquipBtn for EquippedImg.
        Do("click EquipBtn");
        Assert.Equal("Shotgun", Prefs.Instance.SelectedWeapon);
        Assert.NotNull(Obj("EquippedImg"));
        Assert.Null(Obj("EquipBtn"));
    }

    [Fact]
    public void BuyWithoutEnoughCashChangesNothing()
    {
        Prefs.Instance.CurrentCash = 799;
        Do("click WeaponsBtn", "click WeaponBtn 3");
        // With 799, one short of 800, no buy button exists. The method is called directly to show
        // it refuses by itself.
        Find<WeaponSelection>().BuyWeaponBtn_OnClick();
        Assert.Equal(799, Prefs.Instance.CurrentCash);
        Assert.False(Prefs.Instance.HasWeapon("Sniper"));
    }

    [Fact]
    public void GetCoinsAddsCashAndRechecksBuy()
    {
        Prefs.Instance.CurrentCash = 200;
        Do("click WeaponsBtn", "click WeaponBtn 2");
        // 200 is under the Shotgun's 300, so no buy button shows.
        Assert.Null(Obj("BuyWeaponBtn"));

        // A skipped ad gives nothing
        Advertisement.Skipped = true;
        // A skipped ad still shows but opens no reward popup and adds nothing.
        Assert.Contains("Ads: show Rewarded_Android", Do("click GetCoinsBtn"));
        Assert.Null(Obj("Heading"));
        Assert.Equal(200, Prefs.Instance.CurrentCash);

        Advertisement.Skipped = false;
        // A finished ad adds 100 and opens a popup with only a positive button. The new 300
        // affords the Shotgun, so the buy button appears without reselecting.
        string log = Do("click GetCoinsBtn");
        Assert.Contains("Ads: load Rewarded_Android", log);
        Assert.Contains("Ads: show Rewarded_Android", log);
        Assert.Equal("+100 COINS", Txt("Heading"));
        Assert.Null(Obj("NegativeBtn"));
        Assert.Equal("300", Txt("CashTxt"));
        Assert.NotNull(Obj("BuyWeaponBtn"));

        Do("click PositiveBtn", "click BackBtn");
        Assert.Null(Obj("Heading"));
        Assert.Equal("MainMenu", Engine.SceneName);
    }
}

public class RuleTests : GameTest
{
    /// <summary>
    /// The asset is loaded again on every access.
    /// </summary>
    private static WeaponsInfo Weapons => (WeaponsInfo)Resources.Load("Data/Weapons/WeaponsInfo");

    [Fact]
    public void ShopWeaponsLeaveOutTheSecondaryAndSortByPrice()
    {
        // The Pistol, as SecondaryWeapon, is left out of the shop list.
        Assert.Equal(new[] { "Rifle", "Shotgun", "Sniper" }, Weapons.ShopWeapons.Select(w => w.weaponName));
        Assert.Equal("Pistol", Weapons.SecondaryWeapon.weaponName);
    }

    [Fact]
    public void BestPicksTakeTheHighestAndTheLeastInaccurate()
    {
        Assert.Equal("Sniper", Weapons.BestDamageWeapon.weaponName);
        Assert.Equal("Rifle", Weapons.BestAmmoWeapon.weaponName);
        Assert.Equal("Rifle", Weapons.BestMagazineWeapon.weaponName);
        // Best accuracy means the least inaccuracy.
        Assert.Equal("Sniper", Weapons.BestAccuracyWeapon.weaponName);
    }

    [Fact]
    public void DefaultWeaponIsOwnedUntilSetOtherwise()
    {
        // The Rifle counts as owned with no stored status, and an explicit false overrides that.
        Assert.True(Prefs.Instance.HasWeapon("Rifle"));
        Assert.False(Prefs.Instance.HasWeapon("Sniper"));
        Prefs.Instance.SetHasWeaponStatus("Rifle", false);
        Assert.False(Prefs.Instance.HasWeapon("Rifle"));
    }
}

/*
 * These tests drive the main menu with scripted input through Do, which returns the log text. They
 * then check the active scene, the settings held in Prefs.Instance, the audio listener volume, and
 * which popups and buttons exist. Saved settings must survive a restart of Host.Start with the
 * same prefs directory. The Prefs and AudioManager objects must stay single across scene changes.
 * Store and ad behaviour is steered by TestStore.MarkPaid and checked through the log lines the
 * services write.
 */
using System.Linq;
using Unity.Services.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MainMenuTests : GameTest
{
    [Fact]
    public void LaunchCountsKeepsManagersAndAppliesSavedSound()
    {
        // Before the restart the counter reads 1. Restarting with the same prefs directory must
        // raise it to 2 and apply the saved sound-off setting as zero listener volume.
        Assert.Equal(1, Prefs.Instance.LaunchCounter);
        Assert.Equal("production", UnityServices.EnvironmentName);
        // This is changed before the restart, so the restarted menu has to pick it up and silence
        // the listener.
        Prefs.Instance.IsSoundOn = false;

        Host.Start(prefsDir, new System.IO.StringWriter());
        Assert.Equal(2, Prefs.Instance.LaunchCounter);
        Assert.Equal(0, AudioListener.volume);

        // A trip to the weapons scene and back must keep this same Prefs object and leave exactly
        // one Prefs and one AudioManager.
        Prefs prefs = Prefs.Instance;
        Do("click WeaponsBtn", "click BackBtn", "wait 0.1");
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Same(prefs, Prefs.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Prefs>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManager>());
    }

    [Fact]
    public void PlayShowsAnAdAndLoadsTheGame()
    {
        // With no no-ads purchase, Play shows the Android interstitial before loading Game.
        string log = Do("click PlayBtn");
        Assert.Contains("Ads: show Interstitial_Android", log);
        Assert.Equal("Game", Engine.SceneName);
    }

    [Fact]
    public void NoAdsBoughtSkipsTheAdOnPlay()
    {
        // Marking the product paid lets the NoAdsBtn purchase complete and set IsNoAdsPurchased.
        TestStore.MarkPaid(IAP.k_NoAds);
        Do("click SettingsBtn", "click NoAdsBtn", "click DoneBtn");
        Assert.True(Prefs.Instance.IsNoAdsPurchased);

        Assert.DoesNotContain("Interstitial", Do("click PlayBtn"));
        Assert.Equal("Game", Engine.SceneName);
    }

    /// <summary>
    /// The Shotgun costs 300, since buying it from 350 leaves 50 in ShopTests. So 300 is the least
    /// cash that affords it and 299 is one short. Advice keeps the menu scene, while no advice lets
    /// Play go straight to Game.
    /// </summary>
    [Theory]
    [InlineData(300, false, true)]   // an affordable dearer weapon not yet owned
    [InlineData(300, true, false)]   // already owned
    [InlineData(299, false, false)]  // not affordable
    public void PlayAdvisesAnAffordableBetterWeapon(int cash, bool ownShotgun, bool advised)
    {
        Prefs.Instance.CurrentCash = cash;
        Prefs.Instance.SetHasWeaponStatus("Shotgun", ownShotgun);
        Do("click PlayBtn");
        Assert.Equal(advised ? "MainMenu" : "Game", Engine.SceneName);
    }

    [Fact]
    public void WeaponAdvicePopupClosesOrLeadsToGameOrShop()
    {
        // 1000 affords every shop weapon, so Play opens the advice popup instead of loading Game.
        Prefs.Instance.CurrentCash = 1000;
        Do("click PlayBtn");
        Assert.Equal("BETTER WEAPON", Txt("Heading"));
        Assert.Equal("WEAPONS", BtnTxt("PositiveBtn"));
        Assert.Equal("START", BtnTxt("NegativeBtn"));

        // CloseBtn dismisses the popup without leaving the menu.
        Do("click CloseBtn");
        Assert.Null(Obj("Heading"));

        // NegativeBtn, labelled START, ignores the advice and loads Game.
        Do("click PlayBtn", "click NegativeBtn");
        Assert.Equal("Game", Engine.SceneName);

        // The restart brings back the menu so Play can be pressed again, this time following the
        // WEAPONS button.
        Host.Start(prefsDir, new System.IO.StringWriter());
        Do("click PlayBtn", "click PositiveBtn");
        Assert.Equal("WeaponSelection", Engine.SceneName);
    }

    [Fact]
    public void SettingsSwitchMusicAndSoundAndKeepAimSensitivity()
    {
        Do("click SettingsBtn");
        // The "on" button shows while music is on, and clicking it turns music off
        Assert.NotNull(Obj("MusicOnBtn"));
        Assert.Null(Obj("MusicOffBtn"));
        // Each on-button turns its setting off and is replaced by its off-button. Sound off also
        // drops the listener volume to 0.
        Do("click MusicOnBtn", "click SoundOnBtn");
        Assert.False(Prefs.Instance.IsMusicOn);
        Assert.False(Prefs.Instance.IsSoundOn);
        Assert.Equal(0, AudioListener.volume);
        Assert.Null(Obj("MusicOnBtn"));
        Assert.Null(Obj("SoundOnBtn"));

        // SoundOffBtn brings the volume back to 1, and moving the slider writes AimSensitivity at
        // once.
        Do("click SoundOffBtn", "slide AimSlider 7.5");
        Assert.True(Prefs.Instance.IsSoundOn);
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(7.5f, Prefs.Instance.AimSensitivity);

        Do("click DoneBtn");
        Assert.Null(Obj("AimSlider"));

        // Reopened, the slider takes its range before the saved value
        Do("click SettingsBtn");
        // A Slider's default range is 0 to 1, so a value set before the range would be clamped and
        // read back as 1 instead of 7.5.
        Assert.Equal(7.5f, Obj("AimSlider").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.Equal(7.5f, Prefs.Instance.AimSensitivity);
    }

    [Fact]
    public void StoreAnswersUnpaidAndRestoresOnlyPaid()
    {
        // With nothing marked paid, restore logs a failure and leaves the flag false.
        string log = Do("click SettingsBtn", "click NoAdsBtn", "click RestoreBtn");
        Assert.Contains("failed", log);
        Assert.False(Prefs.Instance.IsNoAdsPurchased);

        // Once the product is marked paid, restore alone sets the flag without a purchase click.
        TestStore.MarkPaid(IAP.k_NoAds);
        Do("click RestoreBtn");
        Assert.True(Prefs.Instance.IsNoAdsPurchased);
    }

    [Fact]
    public void MoreGamesRateUsAndShare()
    {
        // Rate Us builds a market link from the application identifier. Share finds no sharing on
        // this platform and logs so.
        string log = Do("click MoreGamesBtn", "click RateUsBtn", "click ShareBtn");
        Assert.Contains("Open URL: https://", log);
        Assert.Contains("Open URL: market://details?id=" + Application.identifier, log);
        Assert.Contains("No sharing set up for this platform.", log);
    }

    [Fact]
    public void ScreenshotShareSavesSharesAndClears()
    {
        // Synchronized as in GameTest: the services' line may come from another thread
        var log = new System.IO.StringWriter();
        System.IO.TextWriter writer = System.IO.TextWriter.Synchronized(log);
        Engine.Output = writer;
        string path = System.IO.Path.Combine(prefsDir, "Screenshot.png");

        // Passing true saves Screenshot.png in the prefs directory and makes the share button
        // image the sprite named Screenshot.
        ShareManager.Instance.TakeAndShareScreenshot("text", true);
        Assert.True(System.IO.File.Exists(path));
        // The log is read under a lock on the writer the services write through.
        lock (writer)
            Assert.Contains("No sharing set up for this platform.", log.ToString());
        Assert.Equal("Screenshot", ShareManager.Instance.GetShareBtnImage().name);

        // Clearing deletes the saved file.
        ShareManager.Instance.ClearScreenshot();
        Assert.False(System.IO.File.Exists(path));
    }

    [Fact]
    public void EscapeTogglesTheExitPopupWhichHidesOrQuits()
    {
        Assert.Null(Obj("Heading"));
        // Pressing and releasing Escape opens the EXIT popup, which has no CloseBtn. NegativeBtn
        // hides it and PositiveBtn quits.
        Do("down Escape", "up Escape");
        Assert.Equal("EXIT", Txt("Heading"));
        Assert.Null(Obj("CloseBtn"));

        Do("click NegativeBtn");
        Assert.Null(Obj("Heading"));

        Do("down Escape", "up Escape");
        // The quitting click makes Host.Do return false and sets QuitRequested.
        Assert.False(Host.Do("click PositiveBtn"));
        Assert.True(Engine.QuitRequested);
    }
}

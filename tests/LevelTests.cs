/*
 * Drives whole levels through the host that GameTest starts, typing commands such as click, wait,
 * goto, fire, weapon and down/up into Do and then reading the scene through Obj, Txt and Find.
 * Each test begins on the main menu with its own PlayerPrefs folder. StartLevel sets the level and
 * whether the start popup was already seen, so most tests land past the 2 s loading screen with no
 * popup. LevelTests follows a level from loading to clearing or failing, and LevelRuleTests pins
 * the thresholds and overlaps of those rules. Waits such as 2.1 or 90.1 land just past a deadline.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    private static FPSPlayer Player => Find<FPSPlayer>();

    /// <summary>
    /// Indexes PlayerWeapons.weaponOrder; in these tests slot 1 is the 30-round default weapon and
    /// slot 0 the 12-round secondary.
    /// </summary>
    private static WeaponBehavior Weapon(int number) => Find<PlayerWeapons>().weaponOrder[number].GetComponent<WeaponBehavior>();

    /// <summary>
    /// Image.fillAmount runs from 0 to 1; after 2 s of a 5 s defuse it reads 2 / 5 = 0.4.
    /// </summary>
    private static float DefuseProgress => Obj("DefuseProgress").GetComponent<Image>().fillAmount;

    private static IEnumerable<string> MiniMapIcons => Find<bl_MiniMap>().Items.Select(i => i.Icon.name);

    [Fact]
    public void LevelStartsBehindTheLoadingScreenThenShowsTheStartPopupOnce()
    {
        // PlayBtn is clicked directly rather than through StartLevel, so the popup flag stays
        // unset; one second in, the 2 s loading screen is still up and input is off.
        Do("click PlayBtn", "wait 1");
        Assert.False(Player.InputComponent.enabled);
        Assert.NotNull(Obj("LoadingScreen"));

        // Player and bomb stand at the same pair of spawn points
        int pair = Enumerable.Range(0, 2).Single(i => Obj("PlayerSpawnPoints").transform.GetChild(i).position == Player.transform.position);
        Assert.Equal(Obj("BombSpawnPoints").transform.GetChild(pair).position + new Vector3(0, 0.5f, 0), Find<Bomb>().transform.position);

        // Weapons from the data: the default primary and the secondary are owned
        Assert.True(Weapon(1).haveWeapon);
        Assert.Equal(30, Weapon(1).BulletsLeft);
        Assert.Equal(120, Weapon(1).Ammo);
        Assert.Equal(30, Weapon(1).damage);
        Assert.True(Weapon(0).haveWeapon);
        Assert.False(Weapon(2).haveWeapon);
        Assert.Equal(Prefs.Instance.AimSensitivity, Player.MouseLookComponent.sensitivity);

        // 1 + 1.6 = 2.6 s, past the loading screen, so input is back and the MISSION popup shows.
        Do("wait 1.6");
        Assert.True(Player.InputComponent.enabled);
        Assert.Null(Obj("LoadingScreen"));
        Assert.Equal("MISSION", Txt("Heading"));
        Assert.Equal("GOT IT", BtnTxt("PositiveBtn"));
        Assert.Null(Obj("CloseBtn"));
        Assert.Same(Player.gameObject, Find<bl_MiniMap>().Target);
        Assert.Equal(8, Find<bl_MiniMap>().Items.Single(i => i.Icon.name.StartsWith("Bomb")).CircleRadius);

        // The fuse waits while the popup stops time
        Do("wait 5");
        // Five seconds under the popup leave the fuse at 90; one second after GOT IT it reads 89.
        Assert.Equal("90", Txt("BombTimerTxt"));
        Do("click PositiveBtn", "wait 1");
        Assert.Equal("89", Txt("BombTimerTxt"));
        Assert.Null(Obj("Heading"));
        // Dismissing stores the flag, so later starts from the same prefs skip the popup.
        Assert.True(Prefs.Instance.IsStartPopupShown);
    }

    [Fact]
    public void DifficultyScalesWithLevel()
    {
        // Fuses seen here fit 90 s minus 5 per level after the first: level 2 gives 85, level 10
        // gives 90 − 5 × 9 = 45.
        StartLevel(10);
        Assert.Equal("45", Txt("BombTimerTxt"));
        // Enough hit points to survive six seconds of enemy fire.
        Player.HitPoints = 1e6f;

        // Keyed by AI so each enemy keeps the x and time of the frame it first appeared.
        var spawned = new Dictionary<AI, (float x, float time)>();
        Do("goto SpawnTrigger1");
        // 360 steps of 0.017 s cover about 6.1 s.
        for (int frame = 0; frame < 6 * 60; frame++)
        {
            foreach (AI ai in Object.FindObjectsOfType<AI>().Where(a => a.factionNum == 2 && !spawned.ContainsKey(a)))
                spawned[ai] = (ai.transform.position.x, Time.time);
            Do("wait 0.017");
        }

        Assert.Equal(6, spawned.Count);
        Assert.Equal(3, spawned.Values.Select(s => Mathf.RoundToInt(s.x)).Distinct().Count());
        List<float> times = spawned.Values.Select(s => s.time).OrderBy(t => t).ToList();
        // Precision 1 means the first two spawns are one second apart to one decimal place.
        Assert.Equal(1f, times[1] - times[0], 1);
    }

    [Fact]
    public void HudShowsHitPointsAmmoAndBombHeight()
    {
        StartLevel();
        Assert.Equal("100", Txt("HPTxt"));
        Assert.Equal("30/30", Txt("AmmoTxt"));

        // 100 − 15 = 85, and one shot leaves 29 of 30.
        Player.ApplyDamage(15);
        Do("fire", "wait 0.5");
        Assert.Equal("85", Txt("HPTxt"));
        Assert.Equal("29/30", Txt("AmmoTxt"));
        // Going by the bands in BombHeightBands, the spawn puts the player at least 3 units below
        // the bomb.
        Assert.Equal("Bomb above your level", Txt("BombHeightTxt"));
        Assert.Contains("BombAboveIcon", MiniMapIcons);
    }

    [Fact]
    public void SpawnTriggerBringsEnemiesToItsNearestPointsOnce()
    {
        StartLevel();
        // Entering the trigger consumes it, and within 0.1 s one enemy stands at one of its
        // points.
        Do("goto SpawnTrigger2", "wait 0.1");
        Assert.Equal(1, Enemies);
        Assert.Null(Obj("SpawnTrigger2"));
        Assert.Contains("EnemyIcon", MiniMapIcons);
        Vector3 enemy = Object.FindObjectsOfType<AI>().Single(a => a.factionNum == 2).transform.position;
        // The trigger's nearest points are (30, 0, 20) and (50, 0, 20); the enemy must be within
        // one unit of either.
        Assert.True(new[] { 30f, 50f }.Min(x => Vector3.Distance(enemy, new Vector3(x, 0, 20))) < 1);

        // A second enemy follows within 3 s.
        Do("wait 3");
        Assert.Equal(2, Enemies);
    }

    [Fact]
    public void CombatKillsRefillsTheReserveAndSwitchesWeapons()
    {
        StartLevel();
        Player.HitPoints = 1e6f;
        // After 3.1 s both enemies are up; one fire command leaves the reserve at 90, 30 below the
        // starting 120.
        Do("goto SpawnTrigger2", "wait 3.1", "fire");
        Assert.Equal(90, Weapon(1).Ammo);

        // Three more body shots kill one enemy, whose body plays its Death clip.
        Do("fire", "fire", "fire");
        Assert.Equal(1, Enemies);
        Animation body = Find<DeadBodyAnimHandler>().GetComponent<Animation>();
        Assert.True(body.isPlaying);
        Assert.Equal("Death", body.clip.name);

        Do("fire head");
        Assert.Equal(0, Enemies);
        Assert.DoesNotContain("EnemyIcon", MiniMapIcons);

        // Slot 0 shows its own full 12-round magazine and the Rifle object is put away.
        Do("weapon 0");
        Assert.Equal("12/12", Txt("AmmoTxt"));
        Assert.Null(Obj("Rifle"));

        // Two kills, one a headshot, counted on the clear screen
        Prefs.Instance.CurrentCash = 300;
        // Holding F for 5.2 s finishes the 5 s defuse, and the clear screen is up 1.1 s later.
        Do("goto Bomb", "down F", "wait 5.2", "up F", "wait 1.1");
        Assert.Equal("KILLS (2)", Txt("KillsTxt"));
        Assert.Equal("HEADSHOTS (1)", Txt("HeadshotsTxt"));
        // The cash lines are only checked after another 5 s.
        Do("wait 5");
        Assert.Equal("100", Txt("KillsCashTxt"));
        Assert.Equal("25", Txt("HeadshotsCashTxt"));
        Assert.Equal("425", Txt("TotalCashTxt"));
        Assert.Equal(425, Prefs.Instance.CurrentCash);
    }

    [Fact]
    public void DefusingClearsTheLevelAndNextStartsTheNextOne()
    {
        StartLevel();
        Do("goto Bomb");
        Assert.NotNull(Obj("DefuseBtn"));

        Do("down F", "wait 2");
        // Holding F crouches the player, locks looking and hides the pause button until the defuse
        // ends.
        Assert.True(Player.GetComponent<FPSRigidBodyWalker>().crouched);
        Assert.True(Player.InputComponent.LookLocked);
        Assert.Null(Obj("PauseBtn"));
        Assert.Equal(0.4f, DefuseProgress, 1);

        // 2 + 3.1 = 5.1 s of holding completes the defuse; the returned log carries the ad request
        // printed on clearing.
        string log = Do("wait 3.1", "up F", "wait 1");
        Assert.Equal(2, Prefs.Instance.CurrentLevel);
        Assert.Equal("LEVEL CLEARED", Txt("Title"));
        // The clear screen stops time.
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Ads: show Interstitial_Android", log);

        Do("click NextBtn", "wait 2.1");
        // The next level starts with its shorter 85 s fuse.
        Assert.Equal("85", Txt("BombTimerTxt"));
        Assert.True(Player.InputComponent.enabled);
    }

    [Fact]
    public void DefuseIsCancelledByReleaseAndByDamage()
    {
        StartLevel();
        // DefuseBtn works like F; releasing it after 2 s cancels, dropping the crouch hold and
        // look lock.
        Do("goto Bomb", "down DefuseBtn", "wait 2", "up DefuseBtn");
        Assert.False(Player.InputComponent.crouchHold);
        Assert.False(Player.InputComponent.LookLocked);
        Assert.Null(Obj("DefuseInfo"));

        Do("down F", "wait 2");
        // Taking damage 2 s into a hold cancels it: 6 s later, with F still down, the level has
        // not cleared.
        Player.ApplyDamage(1);
        Do("wait 4");
        Assert.Equal(1, Prefs.Instance.CurrentLevel);
        Assert.False(Player.InputComponent.LookLocked);
        Assert.Null(Obj("DefuseInfo"));
        Assert.NotNull(Obj("PauseBtn"));

        // Away from the bomb the defuse button goes.
        Do("up F", "goto PlayerSpawnPoints");
        Assert.Null(Obj("DefuseBtn"));
    }

    [Fact]
    public void BombExplodesWhenTheTimerRunsOutThenRetryOrHome()
    {
        StartLevel();
        Transform camera = Obj("MainCamera").transform;
        // 90.1 s is just past the 90 s fuse; the bomb body is hidden, an explosion appears and the
        // camera is tilted by the shake.
        Do("wait 90.1");
        Assert.False(Find<Bomb>().body.activeSelf);
        Assert.NotNull(Obj("Explosion"));
        Assert.NotEqual(Vector3.zero, camera.localRotation.eulerAngles);

        Do("wait 2");
        Assert.Equal("The bomb exploded!", Txt("ReasonTxt"));
        // The shake is over and the camera is back where it was
        Assert.Equal(Vector3.zero, camera.localRotation.eulerAngles);

        // Retry reloads the level with a full fuse.
        Do("click RetryBtn", "wait 2.1");
        Assert.Null(Obj("ReasonTxt"));
        Assert.Equal("90", Txt("BombTimerTxt"));

        // 93 s lets the new fuse run out and the fail screen show before HomeBtn is clicked.
        Do("wait 93", "click HomeBtn");
        Assert.Equal("MainMenu", Engine.SceneName);
    }

    [Fact]
    public void PauseStopsTimeAndResumesRestartsOrGoesHome()
    {
        StartLevel();
        // With time stopped, 3 s of waiting leave the fuse at 90.
        Do("click PauseBtn", "wait 3");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("90", Txt("BombTimerTxt"));

        Do("click ResumeBtn");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Obj("ResumeBtn"));

        // Restart reloads the Game scene through its loading screen.
        Do("click PauseBtn", "click RestartBtn", "wait 2.1");
        Assert.Equal("Game", Engine.SceneName);
        Assert.True(Player.InputComponent.enabled);

        Do("click PauseBtn", "click HomeBtn");
        Assert.Equal("MainMenu", Engine.SceneName);
    }

    [Fact]
    public void PetLeadsToTheBombAndWaitsForThePlayer()
    {
        StartLevel();
        Transform pet = Obj("Pet").transform;
        Vector3 bomb = Find<Bomb>().body.transform.position;

        // By 5 s the pet has stopped and waits at least 10 units from the player.
        Do("wait 5");
        Vector3 waiting = pet.position;
        Do("wait 1");
        Assert.Equal(waiting, pet.position);
        Assert.True(Vector3.Distance(pet.position, Player.transform.position) >= 10);

        // Ten rounds of reaching the pet and waiting let it lead on until it is within 3.1 units
        // of the bomb.
        for (int i = 0; i < 10; i++)
            Do("goto Pet", "wait 1");
        Assert.True(Vector3.Distance(pet.position, bomb) <= 3.1f);
    }

    [Fact]
    public void FpsLabelAndWaypointFollower()
    {
        StartLevel();
        Assert.Contains(Engine.Labels, l => l.EndsWith(" fps)"));

        Transform patrol = Obj("Patrol").transform;
        Vector3 from = patrol.position;
        Do("wait 1");
        // The patrol covers about one unit in one second.
        Assert.Equal(1f, Vector3.Distance(from, patrol.position), 1);
    }
}

public class LevelRuleTests : GameTest
{
    [Fact]
    public void HudColoursTurnRedUnder20HitPointsAnd15Seconds()
    {
        StartLevel();
        GameUI hud = Find<GameUI>();
        // 20 is still white; 19.7 is shown as 19 and turns red.
        hud.UpdatePlayerHP(20);
        Assert.Equal(Color.white, Obj("HPTxt").GetComponent<Text>().color);
        hud.UpdatePlayerHP(19.7f);
        Assert.Equal("19", Txt("HPTxt"));
        Assert.Equal(Color.red, Obj("HPImg").GetComponent<Image>().color);

        // 14.6 is still white; 14.4 is shown as 14 and turns red.
        hud.UpdateBombTimer(14.6f);
        Assert.Equal(Color.white, Obj("BombTimerTxt").GetComponent<Text>().color);
        hud.UpdateBombTimer(14.4f);
        Assert.Equal("14", Txt("BombTimerTxt"));
        Assert.Equal(Color.red, Obj("BombTimerImg").GetComponent<Image>().color);
    }

    [Theory]
    [InlineData(-3, "Bomb above your level")]
    [InlineData(-2.9f, "Bomb on your level")]
    [InlineData(3, "Bomb below your level")]
    public void BombHeightBands(float playerAboveBomb, string expected)
    {
        StartLevel();
        Transform player = Find<FPSPlayer>().transform;
        Vector3 at = player.position;
        // Moves the player relative to the bomb body's height: 3 units below reads above, 2.9
        // below reads on the level, 3 above reads below.
        player.position = new Vector3(at.x, Find<Bomb>().body.transform.position.y + playerAboveBomb, at.z);
        Do("wait 0.5");
        Assert.Equal(expected, Txt("BombHeightTxt"));
    }

    [Fact]
    public void FailReasons()
    {
        StartLevel();
        // Fifteen seconds among the spawned enemies kill the player.
        Do("goto SpawnTrigger2", "wait 15");
        Assert.Equal("You were killed by the enemies!", Txt("ReasonTxt"));

        Do("click RetryBtn", "wait 2.1", "weapon 0");
        // Twelve shots from the 12-round secondary bring the fail screen back with an empty
        // reason.
        for (int i = 0; i < 12; i++)
            Do("fire");
        Assert.Equal("", Txt("ReasonTxt"));
    }

    [Fact]
    public void OverlappingTimedLoadingScreensEachHideOnTime()
    {
        Prefs.Instance.IsStartPopupShown = true;
        Do("click PlayBtn", "wait 1");
        // A second 2 s screen requested one second in overlaps the level's; at 2.1 s only one
        // clone is left, and by 3.1 s both are gone.
        LoadingScreenManager.Instance.ShowLoadingScreenFor(2f);
        Do("wait 1.1");
        Assert.Single(Engine.Objects, g => g.activeInHierarchy && g.name == "LoadingScreen(Clone)");
        Do("wait 1");
        Assert.Null(Obj("LoadingScreen"));
    }

    [Fact]
    public void OnlyTheFirstConclusionCounts()
    {
        StartLevel();
        Do("goto Bomb", "down F", "wait 5.2");
        // Lethal damage after the defuse has completed does not replace the clear screen with a
        // fail screen.
        Find<FPSPlayer>().ApplyDamage(100);
        Do("wait 3");
        Assert.Equal("LEVEL CLEARED", Txt("Title"));
        Assert.Null(Obj("ReasonTxt"));
    }
}

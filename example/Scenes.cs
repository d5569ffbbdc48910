// The three scenes (MainMenu, WeaponSelection, Game) and their prefabs, built in code as the Unity
// editor would have saved them: every serialized field is set before Awake.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the prefab assets into static fields, then hands Engine one builder per scene name. The
/// builders read those fields, so Register must run before any scene is loaded.
/// </summary>
public static class Scenes
{
    // Prefab assets, built once per Host.Start
    private static GameObject popup, settings, loading, weaponBtn, pause, player, bomb, enemy, clear, fail, pet;

    public static void Register()
    {
        // Prefabs are built first because every scene builder reads these static fields.
        BuildPrefabs();
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        Engine.RegisterScene("WeaponSelection", BuildShop);
        Engine.RegisterScene("Game", BuildGame);
    }

    // A new object under an optional parent, at a local position
    private static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so x, y and z are local to the parent.
        // PlayerSpawn2 at (40, 0, 0) is 40 units along x from PlayerSpawnPoints.
        if (parent != null)
            go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static Text Txt(GameObject parent, string name, string text)
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    private static Image Img(GameObject parent, string name, string sprite = null)
    {
        // Without a sprite name the image has no sprite, and Host.Show prints no sprite for it.
        var img = Obj(name, parent).AddComponent<Image>();
        if (sprite != null)
            img.sprite = Spr(sprite);
        return img;
    }

    // A button with an optional click handler and label child
    private static Button Btn(GameObject parent, string name, UnityAction click, string label = null)
    {
        // The button itself starts with no listener unless click is given. Its label is a child
        // named "Text", which is where Host.Show reads it for the button's line.
        var b = Obj(name, parent).AddComponent<Button>();
        if (click != null)
            b.onClick.AddListener(click);
        if (label != null)
            Txt(b.gameObject, "Text", label);
        return b;
    }

    private static Sprite Spr(string name)
    {
        // The sprite carries only a name, which is what Host.Show prints.
        return new Sprite { name = name };
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    // Sets serialized fields given as name, value pairs
    private static T S<T>(T target, params object[] fields) where T : Component
    {
        // Arguments alternate name, value. An odd count throws on the unpaired last name, and a
        // name that is not a string throws an InvalidCastException.
        for (int i = 0; i < fields.Length; i += 2)
            target.Set((string)fields[i], fields[i + 1]);
        return target;
    }

    private static void BuildPrefabs()
    {
        popup = Engine.Prefab("Popup", go =>
        {
            // The popup's buttons get no listeners here; PopupHandler adds them when a popup is
            // set up.
            var p = go.AddComponent<PopupHandler>();
            Text heading = Txt(go, "Heading", ""), msg = Txt(go, "Message", "");
            Button yes = Btn(go, "PositiveBtn", null, "YES"), no = Btn(go, "NegativeBtn", null, "NO");
            // The button label texts are the "Text" children that Btn created, found again with
            // GetComponentInChildren.
            S(p, "headingTxt", heading, "msgTxt", msg, "positiveBtn", yes, "negativeBtn", no,
                "closeBtn", Btn(go, "CloseBtn", null, "X"),
                "positiveBtnTxt", yes.GetComponentInChildren<Text>(), "negativeBtnTxt", no.GetComponentInChildren<Text>());
        });

        settings = Engine.Prefab("Settings", go =>
        {
            var s = go.AddComponent<Settings>();
            // minSensi and maxSensi are public, so they are set directly; the private serialized
            // fields go through S.
            s.minSensi = 1;
            s.maxSensi = 10;
            var slider = Obj("AimSlider", go).AddComponent<Slider>();
            // Moving the slider calls the Settings handler, which is the only link between the two
            // besides the aimSensiSlider field.
            slider.onValueChanged.AddListener(s.AimSensiSlider_OnValueChanged);
            S(s, "musicOnBtn", Btn(go, "MusicOnBtn", s.MusicOnBtn_OnClick, "MUSIC ON"),
                "musicOffBtn", Btn(go, "MusicOffBtn", s.MusicOffBtn_OnClick, "MUSIC OFF"),
                "soundOnBtn", Btn(go, "SoundOnBtn", s.SoundOnBtn_OnClick, "SOUND ON"),
                "soundOffBtn", Btn(go, "SoundOffBtn", s.SoundOffBtn_OnClick, "SOUND OFF"),
                "aimSensiSlider", slider, "doneBtn", Btn(go, "DoneBtn", null, "DONE"));
            // NoAdsBtn and RestoreBtn are not stored in Settings; only their click handlers tie
            // them to it. DoneBtn gets no handler here.
            Btn(go, "NoAdsBtn", s.NoAdsBtn_OnClick, "NO ADS");
            Btn(go, "RestoreBtn", s.RestoreBtn_OnClick, "RESTORE");
        });

        loading = Engine.Prefab("LoadingScreen", go => Txt(go, "LoadingTxt", "Loading..."));

        // Shop button: window image on the button, weapon image as a child
        weaponBtn = Engine.Prefab("WeaponBtn", go =>
        {
            var ui = go.AddComponent<WeaponBtnUI>();
            // The Button and the window Image sit on the root. Show therefore prints the window
            // sprite on the button's line, followed by the child weapon image's sprite.
            go.AddComponent<Button>().onClick.AddListener(ui.Btn_OnClick);
            S(ui, "windowImg", go.AddComponent<Image>(), "weaponImg", Img(go, "WeaponImg"));
        });

        pause = Engine.Prefab("PauseScreen", go =>
        {
            var p = go.AddComponent<PauseScreen>();
            Txt(go, "Title", "PAUSED");
            Btn(go, "HomeBtn", p.HomeBtn_OnClick, "HOME");
            Btn(go, "RestartBtn", p.RestartBtn_OnClick, "RESTART");
            Btn(go, "ResumeBtn", p.ResumeBtn_OnClick, "RESUME");
        });

        player = Engine.Prefab("Player", go =>
        {
            // Bomb reacts to trigger entry and exit only for colliders tagged "Player".
            go.tag = "Player";
            go.AddComponent<InputControl>();
            go.AddComponent<SmoothMouseLook>();
            go.AddComponent<FPSRigidBodyWalker>();
            go.AddComponent<FPSPlayer>();
            go.AddComponent<Collider>();
            // The camera is 1.6 units above the player's origin. Bomb.Explode finds its
            // CameraShake with FindObjectOfType.
            Obj("MainCamera", go, 0, 1.6f, 0).AddComponent<CameraShake>();
            var pw = Obj("Weapons", go).AddComponent<PlayerWeapons>();
            // The array order gives the indices 0 to 3 that weaponNumber, currentWeapon and Host's
            // weapon command all use.
            string[] names = { "Pistol", "Rifle", "Shotgun", "Sniper" };
            pw.weaponOrder = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var wb = Obj(names[i], pw.gameObject).AddComponent<WeaponBehavior>();
                wb.weaponNumber = i;
                // The pistol's reserve runs out
                wb.maxAmmo = i == 0 ? 0 : 90;
                pw.weaponOrder[i] = wb.gameObject;
            }
        });

        // A null builder gives an empty object for Bomb to instantiate where its body was.
        var explosion = Engine.Prefab("Explosion", null);
        bomb = Engine.Prefab("Bomb", go =>
        {
            var b = go.AddComponent<Bomb>();
            var c = go.AddComponent<Collider>();
            // A trigger of radius 2: the player's collider entering or leaving it raises Bomb's
            // vicinity events.
            c.isTrigger = true;
            c.radius = 2;
            // The body is a child, so Explode hides it while the root object and its trigger stay
            // active.
            b.body = Obj("BombBody", go);
            // The shake values are given as floats (3f, 1f) to match Bomb's float fields.
            S(b, "explosionPrefab", explosion, "shakeAmount", 3f, "shakeDuration", 1f);
        });

        var deadBody = Engine.Prefab("DeadBody", go =>
        {
            var d = go.AddComponent<DeadBodyAnimHandler>();
            // AI.ApplyDamage sends SetDeathAnim with the headshot flag to each instance of this
            // prefab.
            d.simpleDeathAnim = new AnimationClip { name = "Death" };
            d.headshotDeathAnim = new AnimationClip { name = "HeadshotDeath" };
            go.AddComponent<Animation>();
        });

        enemy = Engine.Prefab("Enemy", go =>
        {
            var ai = go.AddComponent<AI>();
            // Faction 2 is what WeaponBehavior.Fire picks as a target and what AI.Update lets
            // shoot the player.
            ai.factionNum = 2;
            ai.deadBodyPrefab = deadBody;
            go.AddComponent<Collider>();
        });

        clear = Engine.Prefab("LevelClearScreen", go =>
        {
            var s = go.AddComponent<LevelClearScreen>();
            Txt(go, "Title", "LEVEL CLEARED");
            // The cash texts start at "0"; the kills and headshots texts start empty, so Show
            // prints them blank.
            S(s, "killsTxt", Txt(go, "KillsTxt", ""), "killsCashTxt", Txt(go, "KillsCashTxt", "0"),
                "headshotsTxt", Txt(go, "HeadshotsTxt", ""), "headshotsCashTxt", Txt(go, "HeadshotsCashTxt", "0"),
                "totalCashTxt", Txt(go, "TotalCashTxt", "0"));
            Btn(go, "HomeBtn", s.HomeBtn_OnClick, "HOME");
            Btn(go, "NextBtn", s.NextBtn_OnClick, "NEXT");
        });

        fail = Engine.Prefab("LevelFailScreen", go =>
        {
            var s = go.AddComponent<LevelFailScreen>();
            Txt(go, "Title", "LEVEL FAILED");
            S(s, "reasonTxt", Txt(go, "ReasonTxt", ""));
            Btn(go, "HomeBtn", s.HomeBtn_OnClick, "HOME");
            Btn(go, "RetryBtn", s.RetryBtn_OnClick, "RETRY");
        });

        pet = Engine.Prefab("Pet", go =>
        {
            // Faction 1 neither shoots the player nor is chosen as a shot's target.
            go.AddComponent<AI>().factionNum = 1;
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<PetController>();
        });
    }

    private static void BuildMainMenu()
    {
        // Persistent managers: the first copy of each is kept across scene loads
        var prefs = Obj("Prefs").AddComponent<Prefs>();
        prefs.defaultWeapon = "Rifle";
        prefs.defaultSensi = 5;
        var am = Obj("AudioManager");
        AudioSource music = am.AddComponent<AudioSource>(), sounds = am.AddComponent<AudioSource>();
        // Both AudioSources sit on one object; which one is music and which one is sounds depends
        // only on the order they are passed here.
        S(am.AddComponent<AudioManager>(), "musicSource", music, "soundsSource", sounds, "btnSound", Clip("BtnSound"));
        Obj("LevelLoader").AddComponent<LevelLoader>();
        S(Obj("LoadingScreenManager").AddComponent<LoadingScreenManager>(), "loadingScreenPrefab", loading);
        Obj("ShareManager").AddComponent<ShareManager>();
        Obj("IAP").AddComponent<IAP>();
        // Advertisement.Initialize runs only for the first UnityAdsManager. A copy built on a
        // later MainMenu load destroys itself in Awake.
        S(Obj("UnityAdsManager").AddComponent<UnityAdsManager>(), "gameId", "1234567", "testMode", true,
            "rewardedPlacementId", "Rewarded_Android", "nonRewardedPlacementId", "Interstitial_Android");
        S(Obj("AppStoreManager").AddComponent<AppStoreManager>(), "moreGamesUrl", "https://play.google.com/store/apps/dev?id=Example");

        var menu = Obj("MainMenu");
        // S returns the MainMenu, so the buttons below can bind its handlers.
        var mm = S(menu.AddComponent<MainMenu>(), "popupPrefab", popup, "settingsPrefab", settings,
            "weaponAdviceHeading", "BETTER WEAPON", "weaponAdviceMsg", "You can afford a better weapon. Visit the shop?",
            "exitHeading", "EXIT", "exitMsg", "Do you want to quit the game?");
        Btn(menu, "PlayBtn", mm.PlayBtn_OnClick, "PLAY");
        Btn(menu, "WeaponsBtn", mm.WeaponsBtn_OnClick, "WEAPONS");
        Btn(menu, "SettingsBtn", mm.SettingsBtn_OnClick, "SETTINGS");
        Btn(menu, "MoreGamesBtn", mm.MoreGamesBtn_OnClick, "MORE GAMES");
        Btn(menu, "RateUsBtn", mm.RateUsBtn_OnClick, "RATE US");
        Btn(menu, "ShareBtn", mm.ShareBtn_OnClick, "SHARE");
    }

    private static void BuildShop()
    {
        var root = Obj("WeaponSelection");
        var ws = root.AddComponent<WeaponSelection>();
        var presenter = Obj("WeaponsPresenter", root);
        // WeaponPresenter's rotationSpeed is public and set directly.
        presenter.AddComponent<WeaponPresenter>().rotationSpeed = 30;
        // The equipped marker is an image with a text child, passed as a GameObject for
        // equippedImg.
        var equipped = Img(root, "EquippedImg", "EquippedIcon").gameObject;
        Txt(equipped, "EquippedTxt", "EQUIPPED");
        // The buttons inside this call are built while the call's arguments are evaluated, before
        // the fields are set; each binds a WeaponSelection handler.
        S(ws, "cashTxt", Txt(root, "CashTxt", "0"),
            "weaponBtnNrmlSprite", Spr("WeaponBtnNormal"), "weaponBtnSelectedSprite", Spr("WeaponBtnSelected"),
            "weaponBtnNrmlClr", Color.white, "weaponBtnSelectedClr", Color.yellow,
            "weaponsPresenter", presenter, "weaponName", Txt(root, "WeaponNameTxt", ""),
            "dmgBar", Img(root, "DamageBar"), "ammoBar", Img(root, "AmmoBar"),
            "magazineSizeBar", Img(root, "MagazineBar"), "accuracyBar", Img(root, "AccuracyBar"),
            "weaponPriceTxt", Txt(Obj("PricePanel", root), "PriceTxt", ""),
            "buyWeaponBtn", Btn(root, "BuyWeaponBtn", ws.BuyWeaponBtn_OnClick, "BUY"),
            "equipBtn", Btn(root, "EquipBtn", ws.EquipBtn_OnClick, "EQUIP"), "equippedImg", equipped,
            "coinsBtnTxt", Btn(root, "GetCoinsBtn", ws.GetCoinsBtn_OnClick, "").GetComponentInChildren<Text>(),
            "weaponBtnsHolder", Obj("WeaponBtns", root), "weaponBtnPrefab", weaponBtn, "popupPrefab", popup,
            "videoNotRdyHeading", "NOT READY", "videoNotRdyMsg", "The video is not ready yet. Try again later.",
            "videoSkippedHeading", "SKIPPED", "videoSkippedMsg", "Watch the whole video to get coins.",
            "videoErrorHeading", "ERROR", "videoErrorMsg", "The video could not be shown.", "coinsPerVideo", 100);
        Btn(root, "BackBtn", ws.BackBtn_OnClick, "BACK");
    }

    private static void BuildGame()
    {
        // HUD
        var ui = Obj("GameUI");
        var gui = ui.AddComponent<GameUI>();
        var pauseBtn = Btn(ui, "PauseBtn", gui.PauseBtn_OnClick, "PAUSE");
        // The defuse button has no click listener. It is worked by PointerHandler, reached through
        // "down DefuseBtn" and "up DefuseBtn".
        var defuse = Btn(ui, "DefuseBtn", null, "DEFUSE").gameObject;
        var ptr = defuse.AddComponent<PointerHandler>();
        ptr.onDown.AddListener(gui.DefuseBtn_OnPointerDown);
        ptr.onUp.AddListener(gui.DefuseBtn_OnPointerUp);
        // DefuseInfo holds the DEFUSING text and the progress image. Show prints that image's fill
        // as a percent while it is below 1.
        var info = Obj("DefuseInfo", ui);
        Txt(info, "DefuseInfoTxt", "DEFUSING...");
        S(gui, "pauseScreenPrefab", pause, "playerHPTxt", Txt(ui, "HPTxt", "100"), "playerHPImg", Img(ui, "HPImg", "HPIcon"),
            "ammoTxt", Txt(ui, "AmmoTxt", "0/0"), "bombTimerTxt", Txt(ui, "BombTimerTxt", "0"),
            "bombTimerImg", Img(ui, "BombTimerImg", "TimerIcon"), "bombHeightInfoTxt", Txt(ui, "BombHeightTxt", ""),
            "defuseBtn", defuse, "defuseInfo", info, "defuseProgressImg", Img(info, "DefuseProgress"),
            "objectsToHideWhileDefusing", new GameObject[] { pauseBtn.gameObject });

        // Paired key locations: one bomb level with its player point, one 5 units higher
        var ps = Obj("PlayerSpawnPoints");
        // The first pair is level: spawn at (0, 0, 0), bomb at (0, 0, 30).
        Obj("PlayerSpawn1", ps, 0, 0, 0);
        // The second pair: spawn at (40, 0, 0), bomb at (40, 5, 30). The 5-unit rise is more than
        // the 3 given below as bombHeightToConsiderAbove.
        Obj("PlayerSpawn2", ps, 40, 0, 0);
        var bs = Obj("BombSpawnPoints");
        Obj("BombSpawn1", bs, 0, 0, 30);
        Obj("BombSpawn2", bs, 40, 5, 30);
        var es = Obj("EnemySpawnPoints");
        for (int i = 0; i < 4; i++)
            Obj("EnemySpawn" + (i + 1), es, i * 20 - 10, 0, 20);
        for (int i = 0; i < 2; i++)
        {
            // Two root-level trigger spheres, at x 0 and 40 with z 15, each with radius 3 and a
            // SpawnTrigger.
            var c = Obj("SpawnTrigger" + (i + 1), null, i * 40, 0, 15).AddComponent<Collider>();
            c.isTrigger = true;
            c.radius = 3;
            c.gameObject.AddComponent<SpawnTrigger>();
        }

        Obj("MiniMap").AddComponent<bl_MiniMap>().MiniMapID = 0;

        var lm = Obj("LevelManager").AddComponent<LevelManager>();
        // Integer fields take plain ints and float fields take floats (2 against 3f). The counts,
        // delays and bomb times come as min and max values, each with an AtLevel value beside it.
        S(lm, "playerPrefab", player, "enemyPrefab", enemy,
            "minEnemiesToSpawnPerTrigger", 2, "maxEnemiesToSpawnPerTrigger", 6, "maxEnemiesPerTriggerAtLevel", 10,
            "minSpawnPointsPerTrigger", 1, "maxSpawnPointsPerTrigger", 3, "maxSpawnPointsPerTriggerAtLevel", 10,
            "maxSpawnDelay", 3f, "minSpawnDelay", 1f, "minSpawnDelayAtLevel", 10,
            "maxTimeForBombExplosion", 90f, "minTimeForBombExplosion", 45f, "minTimeForBombExplosionAtLevel", 10f,
            "bombPrefab", bomb, "timeRequiredToDefuseBomb", 5f, "bombDefuseTickSound", Clip("DefuseTick"),
            "bombDefuseSuccessSound", Clip("DefuseSuccess"), "bombTimerSound", Clip("BombTimer"),
            "bombDefuseTickSoundInterval", 1f, "bombIcon", Spr("BombIcon"), "bombAboveIcon", Spr("BombAboveIcon"),
            "bombBelowIcon", Spr("BombBelowIcon"), "bombSpawnOffsetY", 0.5f, "playBombTimerSoundAt", 10f,
            "bombHeightToConsiderAbove", 3f, "bombHeightMatters", true, "cashPerKill", 50, "cashPerHeadshot", 25,
            "miniMapEnemyIcon", Spr("EnemyIcon"));
        // These LevelManager fields are public, so they are assigned directly instead of through
        // S.
        lm.levelClearScreenPrefab = clear;
        lm.levelFailScreenPrefab = fail;
        lm.popupPrefab = popup;
        lm.startingInfoHeading = "MISSION";
        lm.startingInfoMsg = "Find the bomb and defuse it before it explodes. Your dog knows the way.";

        // The pet prefab and its icon and colour are given only to PetManager; nothing in this
        // file adds a pet to the scene.
        S(Obj("PetManager").AddComponent<PetManager>(), "petPrefab", pet, "stopDistanceFromPlayer", 10f,
            "stopDistanceBeforeTarget", 3f, "petIcon", Spr("PetIcon"), "petIconClr", Color.green);
        Obj("FPSDisplay").AddComponent<FPSDisplay>();

        var wg = Obj("Waypoints").AddComponent<WaypointGroup>();
        for (int i = 0; i < 3; i++)
            wg.wayPoints.Add(Obj("Point" + (i + 1), wg.gameObject, -20 - i * 5, 0, i * 10).transform);
        // The Patrol object follows the group created just above.
        Obj("Patrol").AddComponent<FollowWaypoints>().waypointGroup = wg;
    }
}

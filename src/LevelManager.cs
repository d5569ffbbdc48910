using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    [SerializeField] private GameObject playerPrefab;
    [SerializeField] private GameObject enemyPrefab;

    [Header("LEVEL SETTINGS")]

    [Space]
    [SerializeField] private int minEnemiesToSpawnPerTrigger;
    [SerializeField] private int maxEnemiesToSpawnPerTrigger;
    [SerializeField] private int maxEnemiesPerTriggerAtLevel;

    [Space]
    [SerializeField] private int minSpawnPointsPerTrigger;
    [SerializeField] private int maxSpawnPointsPerTrigger;
    [SerializeField] private int maxSpawnPointsPerTriggerAtLevel;

    [Space]
    [SerializeField] private float maxSpawnDelay;
    [SerializeField] private float minSpawnDelay;
    [SerializeField] private int minSpawnDelayAtLevel;

    [Space]
    [SerializeField] private float maxTimeForBombExplosion;
    [SerializeField] private float minTimeForBombExplosion;
    [SerializeField] private float minTimeForBombExplosionAtLevel;

    [Header("BOMB SETTINGS")]
    [SerializeField] private GameObject bombPrefab;
    [SerializeField] private float timeRequiredToDefuseBomb;
    [SerializeField] private AudioClip bombDefuseTickSound;
    [SerializeField] private AudioClip bombDefuseSuccessSound;
    [SerializeField] private AudioClip bombTimerSound;
    [SerializeField] private float bombDefuseTickSoundInterval;
    [SerializeField] private Sprite bombIcon;
    [SerializeField] private Sprite bombAboveIcon;
    [SerializeField] private  Sprite bombBelowIcon;
    [SerializeField] private float bombSpawnOffsetY;
    [SerializeField] private float playBombTimerSoundAt;
    [SerializeField] private float bombHeightToConsiderAbove;
    [SerializeField] private bool bombHeightMatters;

    [Header("REWARDS")]
    [SerializeField] private int cashPerKill;
    [SerializeField] private int cashPerHeadshot;

    [Header("MiniMap")]
    [SerializeField] private Sprite miniMapEnemyIcon;

    [Space]
    public GameObject levelClearScreenPrefab;
    public GameObject levelFailScreenPrefab;
    public GameObject popupPrefab;

    public string startingInfoHeading = "";
    [TextArea]
    public string startingInfoMsg = "";
    public float inGameBGMusicVolume = 0.2f;

    public enum LevelConclusion
    {
        OUT_OF_AMMO,
        PLAYER_DIED,
        ALL_ENEMIES_KILLED,
        BOMB_EXPLODED,
        BOMB_DEFUSED,
    }

    // Components
    private FPSPlayer player;
    private InputControl playerInput;
    private FPSRigidBodyWalker playerWalker;
    private PlayerWeapons playerWeaponsComponent;
    private AI[] npcAIs;
    private WeaponsInfo weaponsInfo;
    private GameUI gameUI;
    private bl_MiniMap miniMap;
    private Dictionary<AI, bl_MiniMapItem> miniMapEnemies = new Dictionary<AI, bl_MiniMapItem>();

    // Lists of spawn points
    private List<Transform> playerSpawnPoints;
    private List<Transform> bombSpawnPoints;
    private List<Transform> enemySpawnPoints;

    // Level settings
    private Weapon primaryWeapon;
    private Weapon secondaryWeapon;
    private WeaponBehavior primaryWB;
    private WeaponBehavior secondaryWB;
    private int currentLvl;
    private int totalEnemiesToSpawnPerTrigger;
    private int spawnPointsPerTrigger;
    private float enemySpawnDelay;
    private float timeAfterBombExplodes;
    private float bombTimer;
    
    // Counters
    private int enemySpawnCounter;
    private int enemiesKilled;

    // Key locations
    private int keyLocationsIdx;

    // Bomb related
    private Bomb bomb;
    private Coroutine bombTimerCo;
    private Coroutine bombDefuseCo;

    // State
    private bool missionConcluded;

    // Rewards
    private int killCash;
    private int headshotCash;

    // MiniMap
    private bl_MiniMapItem miniMapBombItem;

    // AudioSource
    private AudioSource timerAudioSource;

    public event EventHandler MissionCleared;
    public event EventHandler MissionFailed;

    private void Awake()
    {
        // Resets a timescale that the clear, fail or pause screen left at 0 before reloading this scene.
        Time.timeScale = 1;

        currentLvl = Prefs.Instance.CurrentLevel;

        print("Call Ads");
        //Apply Rewarded Ad feature to start game
        UnityAdsManager.Instance.ShowRewardedAd();

        // Get positions of player/enemy spawn positions and bomb positions
        GetPlayerSpawnPoints();
        GetBombSpawnPoints();
        GetEnemySpawnPoints();

        // Get difficulty-scaled level settings
        gameUI = GameObject.Find("GameUI").GetComponent<GameUI>();
        weaponsInfo = Resources.Load("Data/Weapons/WeaponsInfo") as WeaponsInfo;
        miniMap = FindObjectOfType<bl_MiniMap>();
        timerAudioSource = gameObject.AddComponent<AudioSource>();
        timerAudioSource.clip = bombTimerSound;

        // Calculate difficulty
        float enemyDifficulty = 1;
        if (maxEnemiesPerTriggerAtLevel > 1)
        {
            enemyDifficulty = (currentLvl - 1) * 1.0f / (maxEnemiesPerTriggerAtLevel - 1);
        }
        float enemiesToSpawnPerTrigger = Mathf.Lerp(minEnemiesToSpawnPerTrigger, maxEnemiesToSpawnPerTrigger, enemyDifficulty);
        totalEnemiesToSpawnPerTrigger = Mathf.RoundToInt(enemiesToSpawnPerTrigger);

        float spawnPointsDifficulty = 1;
        if (maxSpawnPointsPerTriggerAtLevel > 1)
        {
            spawnPointsDifficulty = (currentLvl - 1) * 1.0f / (maxSpawnPointsPerTriggerAtLevel - 1);
        }
        float spawnPoints = Mathf.Lerp(minSpawnPointsPerTrigger, maxSpawnPointsPerTrigger, spawnPointsDifficulty);
        spawnPointsPerTrigger = Mathf.RoundToInt(spawnPoints);

        // This setting runs the other way: the delay starts at maxSpawnDelay and shrinks toward
        // minSpawnDelay as the level rises.
        float spawnDelayDifficulty = 1;
        if (minSpawnDelayAtLevel > 1)
        {
            spawnDelayDifficulty = (currentLvl - 1) * 1.0f / (minSpawnDelayAtLevel - 1);
        }
        enemySpawnDelay = Mathf.Lerp(maxSpawnDelay, minSpawnDelay, spawnDelayDifficulty);

        // The fuse time also shrinks with level, from maxTimeForBombExplosion down to
        // minTimeForBombExplosion.
        float bombExplosionTimeDifficulty = 1;
        if (minTimeForBombExplosionAtLevel > 1)
        {
            bombExplosionTimeDifficulty = (currentLvl - 1) * 1.0f / (minTimeForBombExplosionAtLevel - 1);
        }
        timeAfterBombExplodes = Mathf.Lerp(maxTimeForBombExplosion, minTimeForBombExplosion, bombExplosionTimeDifficulty);

        // Select a location to spawn targets (player, bomb)
        SelectKeyLocations();

        // Spawn the player and the bomb at key locations
        SpawnPlayer();
        SpawnBomb();

        // Get primary / secondary weapons
        primaryWeapon = weaponsInfo.SelectedWeapon;
        secondaryWeapon = weaponsInfo.SecondaryWeapon;
        primaryWB = GetWeaponBehavior(primaryWeapon.weaponName);
        secondaryWB = GetWeaponBehavior(secondaryWeapon.weaponName);
    }

    private void OnEnable()
    {
        // Events related to gameplay
        SpawnTrigger.Triggered += OnPlayerEnteredSpawnTrigger;
        player.HealthChanged += OnPlayerHealthChanged;
        player.PlayerDamaged += OnPlayerDamaged;
        player.Died += OnPlayerDied;
        SubscribeFireEvent();
        SubscribeAmmoChange();
        SubscribeBulletsChange();
        SubscribeAmmoFinish();
        playerWeaponsComponent.WeaponChanged += OnWeaponChanged;
        player.HeadshotDelivered += OnHeadshotDelivered;

        // Events realted to bomb defusal
        GameUI.BombDefuseStarted += OnBombDefusalStarted;
        GameUI.BombDefuseStopped += OnBombDefusalStopped;

        // Events related to level conclusion
        MissionCleared += OnMissionCleared;
        MissionFailed += OnMissionFailed;
    }

    /// <summary>
    /// Input stays locked for the same 2 seconds the loading screen is shown. Weapons and
    /// sensitivity are set up while the input is locked.
    /// </summary>
    private IEnumerator Start()
    {
        // Show loading screen before everything is setup
        LoadingScreenManager.Instance.ShowLoadingScreenFor(2f);

        // Lock player input until everything is setup
        player.InputComponent.enabled = false;

        // Set aiming sensitivity to slider value from shop
        SetAimSensi();

        // Setup Weapons
        SetupWeapons();

        // Wait for 2 secs while loading screen is still on
        yield return new WaitForSeconds(2f);

        // Unlock player input now, since everything is setup
        player.InputComponent.enabled = true;

        // focus on BG music
        AudioManager.Instance.SetBGMusicVolume(inGameBGMusicVolume);

        // The starting popup is shown only once, tracked in Prefs. It sets Time.timeScale to 0, so
        // the bomb timer started below does not advance until "GOT IT" restores the time scale.
        if (!Prefs.Instance.IsStartPopupShown)
        {
            // Show starting message after 0.5 secs, and pause the game
            yield return StartCoroutine(ShowStartingMsgCo(0.5f));

            Prefs.Instance.IsStartPopupShown = true;
        }

        // Start weapon select co-routine
        SelectWeapon();
        
        // Start bomb timer
        StartBombTimer(() =>
        {
            // If timer runs out, bomb explodes, and mission is failed
            bomb.Explode();
            ConcludeMission(false, LevelConclusion.BOMB_EXPLODED);
        });

        miniMapBombItem.SetCircleArea(8, Color.red);

        // If bomb height matters, start checking at regular intervals
        if (bombHeightMatters)
        {
            // Check bomb height every 0.5 secs
            StartCoroutine(CheckBombHeightCo(0.5f));
        }
    }

    /// <summary>
    /// Sprint is switched on whenever any movement direction is held. Nothing here ever switches it
    /// back off.
    /// </summary>
    private void Update()
    {
        // Sprinting on tap
        if (playerInput != null && playerWalker != null)
        {
            if (playerInput.backHold
                || playerInput.forwardHold
                || playerInput.rightHold
                || playerInput.leftHold)
            {
                playerWalker.sprintActive = true;
            }
        }
    }

    private void OnDisable()
    {
        // Events related to gameplay
        SpawnTrigger.Triggered -= OnPlayerEnteredSpawnTrigger;
        player.HealthChanged -= OnPlayerHealthChanged;
        player.PlayerDamaged -= OnPlayerDamaged;
        player.Died -= OnPlayerDied;
        UnsubscribeFireEvent();
        UnsubscribeAmmoChange();
        UnsubscribeBulletsChange();
        UnsubscribeAmmoFinish();
        playerWeaponsComponent.WeaponChanged -= OnWeaponChanged;
        player.HeadshotDelivered -= OnHeadshotDelivered;

        // Events realted to bomb defusal
        GameUI.BombDefuseStarted -= OnBombDefusalStarted;
        GameUI.BombDefuseStopped -= OnBombDefusalStopped;
    }

    // EVENT HANDLERS

    private void OnPlayerEnteredSpawnTrigger(SpawnTrigger trigger)
    {
        // Spawn enemies everytime player enters a new spawn trigger
        SpawnEnemies(trigger);
    }

    /// <summary>
    /// Defuse UI is hidden only if a defuse coroutine has been started.
    /// </summary>
    private void OnPlayerDied(object sender, EventArgs e)
    {
        // Stop bomb defuse and hide defuse ui and stuff
        if (bombDefuseCo != null)
        {
            StopCoroutine(bombDefuseCo);
            gameUI.ShowDefuseBtn(false);
            gameUI.ShowDefuseInfo(false);
        }

        // Fail mission
        ConcludeMission(false, LevelConclusion.PLAYER_DIED);
    }

    /// <summary>
    /// Taking damage cancels an active defuse and restores crouch, look and the hidden UI objects.
    /// The defuse must then be started again from 0.
    /// </summary>
    private void OnPlayerDamaged(object sender, EventArgs e)
    {
        // Check if player is defusing the bomb
        if (bombDefuseCo != null)
        {
            // Stop defusing
            StopCoroutine(bombDefuseCo);

            // Stop crouching
            playerInput.crouchHold = false;
            playerWalker.crouched = false;
            playerInput.UnlockLook();

            // Disable defuse info UI
            gameUI.ShowDefuseInfo(false);

            // Enable relevant objects to show player is not defusing
            gameUI.ShowObjectsToHideWhileDefusing(true);
        }
    }

    private void OnAmmoFinished(object sender, EventArgs e)
    {
        // If player has ran out of ammo and was not successful
        ConcludeMission(false, LevelConclusion.OUT_OF_AMMO);
    }

    /// <summary>
    /// Each kill adds cashPerKill to the kill reward and unhooks this handler from the dead enemy.
    /// </summary>
    private void OnNPCDied(object sender, EventArgs e)
    {
        AI enemyAI = (AI)sender;

        // Increment enemies killed counter by 1
        enemiesKilled++;

        // Add to cash counter
        killCash += cashPerKill;

        // Event unsubscription
        if (enemyAI != null)
        {
            enemyAI.Died -= OnNPCDied;
        }

        // Remove enemy item from minimap
        RemoveEnemyFromMiniMap(enemyAI);
    }

    /// <summary>
    /// Only a sender with factionNum 2 earns headshot cash.
    /// </summary>
    private void OnHeadshotDelivered(object sender, EventArgs e)
    {
        if (((AI)sender).factionNum == 2)
        {
            // Add headshot cash
            headshotCash += cashPerHeadshot;
        }
    }

    private void OnPlayerHealthChanged(object sender, EventArgs e)
    {
        gameUI.UpdatePlayerHP(player.HitPoints);
    }

    /// <summary>
    /// Refills the weapon's reserve ammo to its maximum after every shot.
    /// </summary>
    private void OnFired(object sender, EventArgs e)
    {
        WeaponBehavior weaponBehavior = (WeaponBehavior)sender;
        weaponBehavior.Ammo = weaponBehavior.maxAmmo;
    }

    private void OnWeaponChanged(object sender, EventArgs e)
    {
        int weaponNumber = (int)sender;
        WeaponBehavior weaponBehavior = playerWeaponsComponent.weaponOrder[weaponNumber].GetComponent<WeaponBehavior>();
        gameUI.UpdateAmmo(weaponBehavior.BulletsLeft, weaponBehavior.bulletsPerClip);
    }

    private void OnBulletsChanged(object sender, EventArgs e)
    {
        WeaponBehavior weaponBehavior = (WeaponBehavior)sender;
        gameUI.UpdateAmmo(weaponBehavior.BulletsLeft, weaponBehavior.bulletsPerClip);
    }

    private void OnAmmoChanged(object sender, EventArgs e)
    {
        WeaponBehavior weaponBehavior = (WeaponBehavior)sender;
        gameUI.UpdateAmmo(weaponBehavior.BulletsLeft, weaponBehavior.bulletsPerClip);
    }

    /// <summary>
    /// The player is forced to crouch and cannot look around for as long as the defuse runs.
    /// </summary>
    private void OnBombDefusalStarted()
    {
        // Start bomb defuse co-routine
        StartDefusingBomb(() =>
        {
            // Stop bomb timer
            if (bombTimerCo != null)
            {
                StopCoroutine(bombTimerCo);
            }

            // Play clip at bomb's position
            AudioSource.PlayClipAtPoint(bombDefuseSuccessSound, bomb.transform.position);

            // Stop the sound that was playing near bomb
            StopTimerSound();

            // Update ui to hide defuse stuff
            gameUI.ShowDefuseBtn(false);
            gameUI.ShowDefuseInfo(false);

            // Defuse bomb and mission success
            ConcludeMission(true, LevelConclusion.BOMB_DEFUSED);
        });

        // Crouch
        playerInput.crouchHold = true;

        // Block looking around
        playerInput.LockLook();
    }

    private void OnBombDefusalStopped()
    {
        // Stop the defuse co-routine
        if (bombDefuseCo != null)
        {
            StopCoroutine(bombDefuseCo);
        }

        // Stop crouching
        playerInput.crouchHold = false;
        playerWalker.crouched = false;
        playerInput.UnlockLook();
    }

    private void SubscribeFireEvent()
    {
        // Subscribe to FIRED event of all player weapons
        for (int i = 0; i < playerWeaponsComponent.weaponOrder.Length; ++i)
        {
            GameObject weapon = playerWeaponsComponent.weaponOrder[i];

            if (weapon != null)
            {
                weapon.GetComponent<WeaponBehavior>().Fired += OnFired;
            }
        }
    }

    private void UnsubscribeFireEvent()
    {
        // Unsubscribe to FIRED event of all player weapons
        for (int i = 0; i < playerWeaponsComponent.weaponOrder.Length; ++i)
        {
            GameObject weapon = playerWeaponsComponent.weaponOrder[i];

            if (weapon != null)
            {
                weapon.GetComponent<WeaponBehavior>().Fired -= OnFired;
            }
        }
    }

    private void SubscribeBulletsChange()
    {
        for (int i = 0; i < playerWeaponsComponent.weaponOrder.Length; ++i)
        {
            GameObject weapon = playerWeaponsComponent.weaponOrder[i];

            if (weapon != null)
            {
                weapon.GetComponent<WeaponBehavior>().BulletsChanged += OnBulletsChanged;
            }
        }
    }

    private void UnsubscribeBulletsChange()
    {
        for (int i = 0; i < playerWeaponsComponent.weaponOrder.Length; ++i)
        {
            GameObject weapon = playerWeaponsComponent.weaponOrder[i];

            if (weapon != null)
            {
                weapon.GetComponent<WeaponBehavior>().BulletsChanged -= OnBulletsChanged;
            }
        }
    }

    private void SubscribeAmmoChange()
    {
        for (int i = 0; i < playerWeaponsComponent.weaponOrder.Length; ++i)
        {
            GameObject weapon = playerWeaponsComponent.weaponOrder[i];

            if (weapon != null)
            {
                weapon.GetComponent<WeaponBehavior>().AmmoChanged += OnAmmoChanged;
            }
        }
    }

    private void UnsubscribeAmmoChange()
    {
        for (int i = 0; i < playerWeaponsComponent.weaponOrder.Length; i++)
        {
            GameObject weapon = playerWeaponsComponent.weaponOrder[i];

            if (weapon != null)
            {
                weapon.GetComponent<WeaponBehavior>().AmmoChanged -= OnAmmoChanged;
            }
        }
    }

    /// <summary>
    /// Only the primary and secondary weapons can end the mission through AmmoFinished.
    /// </summary>
    private void SubscribeAmmoFinish()
    {
        if (primaryWB != null)
        {
            primaryWB.AmmoFinished += OnAmmoFinished;
        }

        if (secondaryWB != null)
        {
            secondaryWB.AmmoFinished += OnAmmoFinished;
        }
    }

    private void UnsubscribeAmmoFinish()
    {
        if (primaryWB != null)
        {
            primaryWB.AmmoFinished -= OnAmmoFinished;
        }

        if (secondaryWB != null)
        {
            secondaryWB.AmmoFinished -= OnAmmoFinished;
        }
    }

    private void SetAimSensi()
    {
        player.MouseLookComponent.touchSensitivity = Prefs.Instance.AimSensitivity;
        player.MouseLookComponent.InitSensi();
    }

    /// <summary>
    /// Every weapon is first marked as not owned, then only the primary and secondary weapons are
    /// granted, each with its magazine, reserve ammo, damage and spread.
    /// </summary>
    private void SetupWeapons()
    {
        // Disable all weapons except the selected one and the secondary one
        for (int i = 0; i < playerWeaponsComponent.weaponOrder.Length; ++i)
        {
            GameObject weapon = playerWeaponsComponent.weaponOrder[i];
            if (weapon != null)
            {
                WeaponBehavior weaponBehavior = weapon.GetComponent<WeaponBehavior>();

                if (weaponBehavior != null)
                {
                    weaponBehavior.haveWeapon = false;
                }
            }
        }

        // Setup the selected weapon
        if (primaryWeapon != null && primaryWB != null)
        {
            primaryWB.haveWeapon = true;
            primaryWB.BulletsLeft = primaryWeapon.magazineSize;
            primaryWB.bulletsPerClip = primaryWeapon.magazineSize;
            primaryWB.Ammo = primaryWeapon.ammo;
            primaryWB.damage = (int)(primaryWeapon.damage);
            primaryWB.shotSpread = primaryWeapon.inaccuracy;
        }

        // Setup the secondary weapon
        if (secondaryWeapon != null && secondaryWB != null)
        {
            secondaryWB.haveWeapon = true;
            secondaryWB.BulletsLeft = secondaryWeapon.magazineSize;
            secondaryWB.bulletsPerClip = secondaryWeapon.magazineSize;
            secondaryWB.Ammo = secondaryWeapon.ammo;
            secondaryWB.damage = (int)(secondaryWeapon.damage);
            secondaryWB.shotSpread = secondaryWeapon.inaccuracy;
        }
    }

    private void SelectWeapon()
    {
        Weapon weapon = weaponsInfo.SelectedWeapon;
        WeaponBehavior weaponBehavior = GetWeaponBehavior(weapon.weaponName);

        // Enable selected weapon
        if (weaponBehavior != null)
        {
            StartCoroutine(playerWeaponsComponent.SelectWeapon(weaponBehavior.weaponNumber, false, false));
        }
    }

    private WeaponBehavior GetWeaponBehavior(string name)
    {
        for (int i = 0; i < playerWeaponsComponent.weaponOrder.Length; i++)
        {
            GameObject weapon = playerWeaponsComponent.weaponOrder[i];
            if (weapon != null)
            {
                if (weapon.name == name)
                {
                    return weapon.GetComponent<WeaponBehavior>();
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Only the first conclusion counts. Later calls, such as a bomb explosion after the player has
    /// already died, are ignored. The LevelConclusion value is passed as the event sender, and the
    /// fail handler casts it back.
    /// </summary>
    private void ConcludeMission(bool clear, LevelConclusion conclusion)
    {
        // If mission was already concluded, return; else, mission is concluded
        if (missionConcluded) return;

        // Fire the conclusion event
        if (clear)
        {
            MissionCleared?.Invoke(conclusion, new EventArgs());
        }
        else
        {
            MissionFailed?.Invoke(conclusion, new EventArgs());
        }

        // Conclude
        missionConcluded = true;
    }

    /// <summary>
    /// Cash is added to Prefs here, before the clear screen opens after its delay. The screen
    /// therefore subtracts these rewards again to show the pre-level total.
    /// </summary>
    private void OnMissionCleared(object sender, EventArgs e)
    {
        // Increment level
        Prefs.Instance.CurrentLevel++;

        // Give player cash as sum of all rewards
        Prefs.Instance.CurrentCash += killCash + headshotCash;

        // Show level clear screen
        StartCoroutine(LevelClearScreenCo(1.0f));
    }

    private void OnMissionFailed(object sender, EventArgs e)
    {
        // Only PLAYER_DIED and BOMB_EXPLODED set a reason and a delay. Any other conclusion,
        // OUT_OF_AMMO included, shows the fail screen immediately with an empty reason.
        LevelConclusion conclusion = (LevelConclusion)sender;

        string reason = "";
        float delay = 0;

        // Reason why player fails
        if (conclusion == LevelConclusion.PLAYER_DIED)
        {
            reason = "You were killed by the enemies!";
            delay = 2.0f;
        }
        else if (conclusion == LevelConclusion.BOMB_EXPLODED)
        {
            reason = "The bomb exploded!";
            delay = 2.0f;
        }

        // Show level fail screen
        StartCoroutine(LevelFailScreenCo(reason, delay));
    }

    /// <summary>
    /// The wait runs in scaled time before the screen freezes time with timeScale 0.
    /// </summary>
    private IEnumerator LevelClearScreenCo(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Stop time
        Time.timeScale = 0;

        // Disable UI
        gameUI.EnableUI(false);

        // Instantiate level clear screen prefab
        GameObject levelClearScreenGO = Instantiate(levelClearScreenPrefab);
        LevelClearScreen levelClearScreen = levelClearScreenGO.GetComponent<LevelClearScreen>();
        if (levelClearScreen != null)
        {
            // The counts are derived by division. With cashPerKill 50 and killCash 150, the screen
            // shows 3 kills. Headshots work the same way through cashPerHeadshot.
            levelClearScreen.SetTotalCashTxt((Prefs.Instance.CurrentCash - killCash - headshotCash).ToString());
            levelClearScreen.SetRewards(killCash, headshotCash,
                killCash / cashPerKill, headshotCash / cashPerHeadshot,
                Prefs.Instance.CurrentCash);
        }

        //focus on BG menu music
        AudioManager.Instance.SetBGMusicVolume(1);

        //Show Ad after level clear
        ShowAd();
    }

    private IEnumerator LevelFailScreenCo(string reason, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Stop time
        Time.timeScale = 0;

        // Disable UI
        gameUI.EnableUI(false);

        // Instantiate level fail screen
        GameObject levelFailScreenGO = Instantiate(levelFailScreenPrefab);
        LevelFailScreen levelFailScreen = levelFailScreenGO.GetComponent<LevelFailScreen>();
        if (levelFailScreen != null)
        {
            levelFailScreen.SetReasonTxt(reason);
        }

        //focus on BG menu music
        AudioManager.Instance.SetBGMusicVolume(1);

        //Show Ad after level fail
        ShowAd();
    }

    private void ShowStartingMsg(float delay)
    {
        StartCoroutine(ShowStartingMsgCo(delay));
    }

    private IEnumerator ShowStartingMsgCo(float delay)
    {
        //Wait After Some Time
        yield return new WaitForSeconds(delay);

        // Stop time
        Time.timeScale = 0;

        // Instantiate popup
        GameObject popup = Instantiate(popupPrefab);
        PopupHandler popupHandler = popup.GetComponent<PopupHandler>();
        // Configure popup
        popupHandler.SetupPopup(startingInfoHeading, startingInfoMsg, () =>
        {
            AudioManager.Instance.PlayBtnSound();

            // Destroy popup
            popupHandler.DestroyPopup();

            // Resume time
            Time.timeScale = 1;
        }, null);

        // Change positive btn text
        popupHandler.SetPositiveBtnTxt("GOT IT");

        // Hide close btn
        popupHandler.HideCloseBtn();
    }

    private void SpawnPlayer()
    {
        // Extract position and rotation from spawn point location
        Vector3 pos = playerSpawnPoints[keyLocationsIdx].position;
        Quaternion rot = playerSpawnPoints[keyLocationsIdx].rotation;

        // Instantiate player at that position/rotaion
        GameObject playerGO = Instantiate(playerPrefab, pos, rot);

        // Extract player script from game object
        player = playerGO.GetComponentInChildren<FPSPlayer>();

        // Get player input and walker components
        playerInput = player.GetComponent<InputControl>();
        playerWalker = player.GetComponent<FPSRigidBodyWalker>();

        // Get player weapons component
        playerWeaponsComponent = FindObjectOfType<PlayerWeapons>();

        // Set target of minimap to player
        miniMap.SetTarget(player.gameObject);
    }

    /// <summary>
    /// The bomb is raised by bombSpawnOffsetY above its spawn point. Its minimap item is created
    /// from a position rather than a transform.
    /// </summary>
    private void SpawnBomb()
    {
        // Extract position and rotaion from spawn point location
        Vector3 pos = bombSpawnPoints[keyLocationsIdx].position;
        pos.y += bombSpawnOffsetY;
        Quaternion rot = bombSpawnPoints[keyLocationsIdx].rotation;

        // Instantiate bomb at that position and rotation
        GameObject bombGO = Instantiate(bombPrefab, pos, rot);

        // Extract bomb from game object
        bomb = bombGO.GetComponent<Bomb>();

        // Create bomb item on MiniMap
        bl_MMItemInfo bombItemInfo = new bl_MMItemInfo(bombGO.transform.position);
        bombItemInfo.Size = 30;
        bombItemInfo.Color = Color.red;
        bombItemInfo.Sprite = bombIcon;
        bombItemInfo.Effect = ItemEffect.Pulsing;
        miniMapBombItem = miniMap.CreateNewItem(bombItemInfo);
        miniMapBombItem.OffScreenSize = 30;
    }

    private void SpawnEnemies(SpawnTrigger trigger)
    {
        List<Transform> spawnPoints = GetNearestSpawnPoints(trigger, spawnPointsPerTrigger);

        StartCoroutine(SpawnEnemiesCo(spawnPoints));
    }

    /// <summary>
    /// Enemies cycle through the given points in order. With 3 points and 5 enemies, the indices
    /// used are 0, 1, 2, 0, 1. Each spawn, including the last, is followed by enemySpawnDelay of
    /// scaled time.
    /// </summary>
    private IEnumerator SpawnEnemiesCo(List<Transform> spawnPoints)
    {
        int spawnPointIdx = 0;

        for (int i = 0; i < totalEnemiesToSpawnPerTrigger; i++)
        {
            SpawnEnemy(spawnPoints[spawnPointIdx]);

            // Increment spawn point index
            spawnPointIdx++;
            if (spawnPointIdx >= spawnPoints.Count)
            {
                spawnPointIdx = 0;
            }

            // Wait for spawn delay
            yield return new WaitForSeconds(enemySpawnDelay);
        }
    }

    private void SpawnEnemy(Transform spawnPoint)
    {
        Vector3 spawnPos = spawnPoint.position;
        GameObject enemyGO = Instantiate(enemyPrefab, spawnPos, Quaternion.identity);
        AI enemyAI = enemyGO.GetComponent<AI>();

        if (enemyAI != null)
        {
            enemyAI.GoToPosition(enemyAI.playerTransform.position, true);
            enemyAI.Died += OnNPCDied;
        }

        // Increment enemy spawn counter
        enemySpawnCounter++;

        // Create enemy item on MiniMap
        CreateEnemyOnMiniMap(enemyAI);
    }

    private void GetPlayerSpawnPoints()
    {
        Transform transformParent = GameObject.Find("PlayerSpawnPoints").transform;
        playerSpawnPoints = new List<Transform>();

        for (int i = 0; i < transformParent.childCount; ++i)
        {
            playerSpawnPoints.Add(transformParent.GetChild(i));
        }
    }

    private void GetBombSpawnPoints()
    {
        Transform transformParent = GameObject.Find("BombSpawnPoints").transform;
        bombSpawnPoints = new List<Transform>();

        for (int i = 0; i < transformParent.childCount; ++i)
        {
            bombSpawnPoints.Add(transformParent.GetChild(i));
        }
    }

    private void GetEnemySpawnPoints()
    {
        Transform transformParent = GameObject.Find("EnemySpawnPoints").transform;
        enemySpawnPoints = new List<Transform>();

        for (int i = 0; i < transformParent.childCount; ++i)
        {
            enemySpawnPoints.Add(transformParent.GetChild(i));
        }
    }

    /// <summary>
    /// Sorts the shared enemySpawnPoints list in place by distance to the trigger, nearest first.
    /// It returns at most count points, so fewer come back when the scene has fewer spawn points.
    /// </summary>
    private List<Transform> GetNearestSpawnPoints(SpawnTrigger trigger, int count)
    {
        List<Transform> spawnPoints = new List<Transform>();

        // Sort spawn points based on distance from trigger
        Comparison<Transform> comparer = (Transform t1, Transform t2) => Vector3.Distance(t1.position, trigger.transform.position).CompareTo(Vector3.Distance(t2.transform.position, trigger.transform.position));
        enemySpawnPoints.Sort(comparer);

        // Return count points from this sorted list
        for (int i = 0; i < count; ++i)
        {
            if (i >= enemySpawnPoints.Count)
            {
                break;
            }

            spawnPoints.Add(enemySpawnPoints[i]);
        }

        return spawnPoints;
    }

    private void CreateEnemyOnMiniMap(AI enemy)
    {
        bl_MMItemInfo enemyItemInfo = new bl_MMItemInfo(enemy.transform);
        enemyItemInfo.Size = 15;
        enemyItemInfo.Color = Color.red;
        enemyItemInfo.Sprite = miniMapEnemyIcon;
        enemyItemInfo.Effect = ItemEffect.None;
        // The indexer overwrites any existing entry for the same AI instead of adding a duplicate.
        miniMapEnemies[enemy] = miniMap.CreateNewItem(enemyItemInfo);
        miniMapEnemies[enemy].OffScreenSize = 15;
    }

    /// <summary>
    /// Expects the enemy to have an entry added by CreateEnemyOnMiniMap at spawn time.
    /// </summary>
    private void RemoveEnemyFromMiniMap(AI enemy)
    {
        miniMapEnemies[enemy].DestroyItem(true);
        miniMapEnemies.Remove(enemy);
    }

    private void StartBombTimer(Action explosionCallback)
    {
        // Start bomb timer co-routine
        bombTimerCo =  StartCoroutine(BombTimerCo(explosionCallback));
    }

    /// <summary>
    /// Counts down from the difficulty-scaled fuse time using scaled delta time, so while
    /// Time.timeScale is 0 (such as during the starting popup) the fuse does not advance. When it
    /// reaches zero it stops the ticking sound and invokes the explosion callback once.
    /// </summary>
    private IEnumerator BombTimerCo(Action explosionCallback)
    {
        // Timer starts at time-after-bomber-explodes and goes down to 0
        float timer = timeAfterBombExplodes;

        // Flag to keep track if timer sound is playing
        bool timerSoundPlaying = false;

        // The UI is updated before the decrement, so the first frame shows the full fuse time. The
        // sound flag makes the timer sound start once per run rather than every frame below the
        // threshold.
        while (timer > 0)
        {
            // Update ui timer
            gameUI.UpdateBombTimer(timer);

            // Start playing timer sound near the bomb as soon as remaining time is less than some pre-defined value
            if (timer < playBombTimerSoundAt && !timerSoundPlaying)
            {
                StartTimerSound();
                timerSoundPlaying = true;
            }

            // Decrement timer value by change in time
            timer -= Time.deltaTime;
            
            yield return null;
        }

        // Reset timer and update ui
        timer = 0;
        gameUI.UpdateBombTimer(timer);

        // Stop timer sound
        StopTimerSound();

        // Fire explosion callback action
        explosionCallback?.Invoke();
    }

    private void StartDefusingBomb(Action successCallback)
    {
        // Start bomb defuse co-routine
        bombDefuseCo =  StartCoroutine(BombDefuseCo(successCallback));
    }

    /// <summary>
    /// Fills defuse progress from 0 to 1 over timeRequiredToDefuseBomb seconds. With 5 seconds
    /// required and 4 left, progress is (5 - 4) / 5 = 0.2. Stopping this coroutine from outside
    /// cancels the defuse, and the success callback never runs.
    /// </summary>
    private IEnumerator BombDefuseCo(Action successCallback)
    {
        float timer = timeRequiredToDefuseBomb;
        // The tick timer starts at 0, so the first tick plays one full interval after defusing
        // begins, not immediately.
        float soundTimer = 0;

        while (timer > 0)
        {
            // Update bomb defuse ui progress
            gameUI.SetBombDefuseProgress((timeRequiredToDefuseBomb - timer) / timeRequiredToDefuseBomb);

            // Decrement timer value by change in time
            timer -= Time.deltaTime;

            // Tick sound
            if (soundTimer >= bombDefuseTickSoundInterval)
            {
                // Play clip at bomb position
                AudioSource.PlayClipAtPoint(bombDefuseTickSound, bomb.transform.position);

                // Reset tick sound timer
                soundTimer = 0;
            }

            soundTimer += Time.deltaTime;

            yield return null;
        }

        // Reset timer and ui
        timer = 0;
        // Progress is forced to exactly 1 here because the loop's last displayed value is always
        // below 1.
        gameUI.SetBombDefuseProgress(1);

        //  Fire success callback action
        successCallback?.Invoke();
    }

    /// <summary>
    /// Player and bomb spawn points are paired by index, so the same index places both. If the two
    /// lists differ in length, pair 0 is always used.
    /// </summary>
    private void SelectKeyLocations()
    {
        // If lists don't match, default to some value
        if (playerSpawnPoints.Count != bombSpawnPoints.Count)
        {
            keyLocationsIdx = 0;
            return;
        }

        // Else, randomly choose a valid spawn position for player and bomb
        keyLocationsIdx = UnityEngine.Random.Range(0, playerSpawnPoints.Count);
    }

    private void StartTimerSound()
    {
        timerAudioSource.Play();
    }

    private void StopTimerSound()
    {
        timerAudioSource.Stop();
    }

    /// <summary>
    /// Uses a symmetric band. With a threshold of 3, a difference of +3 or more reads as above, -3
    /// or less as below, and anything in between as the same level.
    /// </summary>
    private IEnumerator CheckBombHeightCo(float checkInterval)
    {
        while (true)
        {
            yield return new WaitForSeconds(checkInterval);

            // Calculate bomb height relative to player
            float bombHeightRelativeToPlayer = bomb.body.transform.position.y - player.transform.position.y;

            // If bomb is high, update ui text and icon
            if (bombHeightRelativeToPlayer >= bombHeightToConsiderAbove)
            {
                gameUI.SetBombHeightInfoTxt("Bomb above your level");
                miniMapBombItem.SetIcon(bombAboveIcon);
            }
            // If bomb is low, update ui text and icon
            else if (bombHeightRelativeToPlayer <= -bombHeightToConsiderAbove)
            {
                gameUI.SetBombHeightInfoTxt("Bomb below your level");
                miniMapBombItem.SetIcon(bombBelowIcon);
            }
            // Else, bomb is on same level as player, update ui text and icon
            else
            {
                gameUI.SetBombHeightInfoTxt("Bomb on your level");
                miniMapBombItem.SetIcon(bombIcon);
            }
        }
    }

    /// <summary>
    /// The non-rewarded ad is skipped once no-ads has been purchased.
    /// </summary>
    private void ShowAd()
    {
        if (!Prefs.Instance.IsNoAdsPurchased)
        {
            print("Call Ads");
            //Show Non-Rewarded Ad
            UnityAdsManager.Instance.ShowNonRewardedAd();
        }
    }
}

/*
 * Keeps one Prefs object across scenes as a typed wrapper over PlayerPrefs. Each getter reads its
 * key with a default, and each setter writes at once. Booleans are stored as 1 or 0, and weapon
 * ownership is stored under one key per weapon name. The first instance increments the launch
 * counter in Awake.
 */
using UnityEngine;

public class Prefs : MonoBehaviour
{
    private static Prefs instance;

    /// <summary>
    /// Used as the getter defaults when no sensitivity or selected weapon has been saved.
    /// </summary>
    public float defaultSensi;
    public string defaultWeapon;

    private string k_NoAdsPurchased = "IsNoAdsPurchased";
    private string k_currentLevel = "CurrentLevel";

    private string k_hasWeapon = "HasWeaponNumber";
    private string k_selectedWeapon = "SelectedWeapon";

    private string k_cash = "Cash";

    private string k_soundState = "SoundState";
    private string k_musicState = "MusicState";

    private string k_startPopupShown = "StartPopupShown";

    private string k_aimSensitivity = "AimSensitivity";

    private string k_launchCounter = "LaunchCounter";

    private Prefs()
    {
    }

    public static Prefs Instance
    {
        get
        {
            return instance;
        }
    }

    public int CurrentLevel
    {
        // An unsaved level reads as 1.
        get { return PlayerPrefs.GetInt(k_currentLevel, 1); }
        set { PlayerPrefs.SetInt(k_currentLevel, value); }
    }

    public bool IsNoAdsPurchased
    {
        // Only a stored value of exactly 1 reads as true.
        get { return PlayerPrefs.GetInt(k_NoAdsPurchased, 0) == 1; }
        set { PlayerPrefs.SetInt(k_NoAdsPurchased, value ? 1 : 0); }
    }

    public float AimSensitivity
    {
        get { return PlayerPrefs.GetFloat(k_aimSensitivity, defaultSensi); }
        set { PlayerPrefs.SetFloat(k_aimSensitivity, value); }
    }

    public string SelectedWeapon
    {
        get { return PlayerPrefs.GetString(k_selectedWeapon, defaultWeapon); }
        set { PlayerPrefs.SetString(k_selectedWeapon, value); }
    }

    public int CurrentCash
    {
        get { return PlayerPrefs.GetInt(k_cash, 0);  }
        set { PlayerPrefs.SetInt(k_cash, value); }
    }

    public bool IsSoundOn
    {
        // Sound and music default to on when never saved.
        get { return PlayerPrefs.GetInt(k_soundState, 1) == 1; }
        set { PlayerPrefs.SetInt(k_soundState, value ? 1 : 0); }
    }

    public bool IsMusicOn
    {
        get { return PlayerPrefs.GetInt(k_musicState, 1) == 1; }
        set { PlayerPrefs.SetInt(k_musicState, value ? 1 : 0); }
    }

    public bool IsStartPopupShown
    {
        get { return PlayerPrefs.GetInt(k_startPopupShown, 0) == 1; }
        set { PlayerPrefs.SetInt(k_startPopupShown, value ? 1 : 0); }
    }

    public int LaunchCounter
    {
        get { return PlayerPrefs.GetInt(k_launchCounter, 0); }
        private set { PlayerPrefs.SetInt(k_launchCounter, value); }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            // Counted only when this object becomes the singleton; duplicates from reloaded scenes
            // are destroyed without counting.
            LaunchCounter++;
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    public bool HasWeapon(string weaponName)
    {
        // Weapon is default weapon
        int value = 0;
        if (weaponName == defaultWeapon)
            value = 1;

        // The key is the prefix plus the name, e.g. "Pistol" gives "HasWeaponNumberPistol". The
        // default weapon reads as owned unless 0 was stored for it.
        return PlayerPrefs.GetInt(k_hasWeapon + weaponName, value) == 1;
    }

    public bool HasAllWeapons(string[] weaponNames)
    {
        // An empty array returns true.
        for (int i = 0; i < weaponNames.Length; i++)
        {
            if (!HasWeapon(weaponNames[i]))
                return false;
        }

        return true;
    }

    public void SetHasWeaponStatus(string weaponName, bool status)
    {
        int value = status ? 1 : 0;
        // Storing false writes 0, which also overrides the default weapon's implicit ownership.
        PlayerPrefs.SetInt(k_hasWeapon + weaponName, value);
    }
}

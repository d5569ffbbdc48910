/*
 * Runs the in-game HUD: health, ammo, bomb timer, bomb height text and the defuse controls. It
 * listens to Bomb's vicinity events to show or hide the defuse button, and turns button presses or
 * the F key into the static BombDefuseStarted and BombDefuseStopped events. While defusing, it
 * shows the defuse info and hides the listed objects. The pause button freezes time and shows a
 * pause screen that Start creates once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    public delegate void BombDefuseStartDelegate();
    /// <summary>
    /// Static events, so subscribers attach to the GameUI class itself rather than to any one
    /// instance.
    /// </summary>
    public static event BombDefuseStartDelegate BombDefuseStarted;

    public delegate void BombDefuseStopDelegate();
    public static event BombDefuseStopDelegate BombDefuseStopped;

    [SerializeField]
    private GameObject pauseScreenPrefab;

    [SerializeField]
    private Text playerHPTxt;

    [SerializeField]
    private Image playerHPImg;

    [SerializeField]
    private Text ammoTxt;

    [SerializeField]
    private Text bombTimerTxt;

    [SerializeField]
    private Image bombTimerImg;

    [SerializeField]
    private Text bombHeightInfoTxt;

    [SerializeField]
    private GameObject defuseBtn;

    [SerializeField]
    private GameObject defuseInfo;

    [SerializeField]
    private Image defuseProgressImg;

    [SerializeField]
    private GameObject[] objectsToHideWhileDefusing;

    private GameObject pauseScreen;
    private PauseScreen pauseScreenHandler;

    public bool isDefuseBtnShown;
    /// <summary>
    /// Paired with the unsubscribe in OnDisable, so a disabled or destroyed HUD is not left
    /// attached to Bomb's static events.
    /// </summary>
    private void OnEnable()
    {
        Bomb.PlayerEnteredVicinity += OnPlayerEnteredBombVicinity;
        Bomb.PlayerLeftVicinity += OnPlayerLeftBombVicinity;
    }

    private void Start()
    {
        // One pause screen is created per HUD, hidden at once, and reused by every pause press.
        pauseScreen = Instantiate(pauseScreenPrefab);
        pauseScreenHandler = pauseScreen.GetComponent<PauseScreen>();
        pauseScreenHandler.SetVisibility(false);

        ShowDefuseBtn(false);
        ShowDefuseInfo(false);
    }

    private void OnDisable()
    {
        Bomb.PlayerEnteredVicinity -= OnPlayerEnteredBombVicinity;
        Bomb.PlayerLeftVicinity -= OnPlayerLeftBombVicinity;
    }

    private void OnPlayerEnteredBombVicinity()
    {
        ShowDefuseBtn(true);
    }

    private void OnPlayerLeftBombVicinity()
    {
        ShowDefuseBtn(false);
    }

    public void PauseBtn_OnClick()
    {
        AudioManager.Instance.PlayBtnSound();

        // Time scale 0 freezes scaled time; PauseScreen's resume button sets it back to 1.
        Time.timeScale = 0;

        pauseScreenHandler.SetVisibility(true);
    }

    public void EnableUI(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void UpdatePlayerHP(float hitPoints)
    {
        // The value is floored first and then clamped at zero: 19.7 shows 19 in red, and -3.2
        // floors to -4 and shows 0.
        int hp = Mathf.FloorToInt(hitPoints);
        if (hp < 0)
            hp = 0;

        playerHPTxt.text = hp.ToString();

        Color hpClr = Color.white;
        if (hp < 20)
            hpClr = Color.red;

        playerHPTxt.color = hpClr;
        playerHPImg.color = hpClr;
    }

    public void SetAmmoTxt(string txt)
    {
        ammoTxt.text = txt;
    }

    public void SetAmmoColor(Color clr)
    {
        ammoTxt.color = clr;
    }

    public void SetHPColor(Color clr)
    {
        playerHPTxt.color = clr;
        playerHPImg.color = clr;
    }

    public void UpdateAmmo(int bullets, int ammo)
    {
        string txt = bullets.ToString() + "/" + ammo.ToString();
        SetAmmoTxt(txt);
    }

    public void UpdateBombTimer(float time)
    {
        // Unlike HP, the timer is rounded: 14.4 shows 14 in red, while 14.6 shows 15 in white.
        int timer = Mathf.RoundToInt(time);

        if (timer < 0)
            timer = 0;

        bombTimerTxt.text = timer.ToString();

        Color timerClr = Color.white;

        if (timer < 15)
            timerClr = Color.red;

        bombTimerTxt.color = timerClr;
        bombTimerImg.color = timerClr;
    }

    public void SetBombHeightInfoTxt(string txt)
    {
        bombHeightInfoTxt.text = txt;
    }

    public void SetBombDefuseProgress(float progress)
    {
        // Image fill amount, where 0 is empty and 1 is full.
        defuseProgressImg.fillAmount = progress;
    }

    public void ShowDefuseBtn(bool show)
    {
     defuseBtn.SetActive(show);
     // Gates the F key so defusing only starts when the button is shown.
     isDefuseBtnShown = show;
    }
        private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F) && isDefuseBtnShown)
        {
            DefuseBtn_OnPointerDown();
        }
        // The key-up path is not gated, so releasing F always raises BombDefuseStopped and
        // re-shows the hidden objects, even if defusing was never started.
        if (Input.GetKeyUp(KeyCode.F))
        {
            DefuseBtn_OnPointerUp();
        }
        
    }

    public void ShowDefuseInfo(bool show)
    {
        defuseInfo.SetActive(show);
    }

    public void DefuseBtn_OnPointerDown()
    {
        ShowDefuseInfo(true);

        ShowObjectsToHideWhileDefusing(false);

        // Null when no handler is subscribed, so the check keeps the call from throwing.
        if (BombDefuseStarted != null)
            BombDefuseStarted();
    }

    public void DefuseBtn_OnPointerUp()
    {
        ShowDefuseInfo(false);

        if (BombDefuseStopped != null)
            BombDefuseStopped();

        // The stop event is raised before the hidden objects come back, mirroring the start order.
        ShowObjectsToHideWhileDefusing(true);
    }

    public void ShowObjectsToHideWhileDefusing(bool show)
    {
        // Every entry must be assigned; a null element would throw here.
        foreach (GameObject obj in objectsToHideWhileDefusing)
        {
            obj.SetActive(show);
        }
    }
}

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Popup with a heading, a message and positive, negative and close buttons. Actions are added to
/// the buttons' listeners, never replace them.
/// </summary>
public class PopupHandler : MonoBehaviour
{
    [SerializeField] private Text headingTxt;
    [SerializeField] private Text msgTxt;
    [SerializeField] private Text positiveBtnTxt;
    [SerializeField] private Text negativeBtnTxt;
    [SerializeField] private Button positiveBtn;
    [SerializeField] private Button negativeBtn;
    [SerializeField] private Button closeBtn;

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    /// <summary>
    /// A null action hides its button. Visibility is left as it is, so a hidden popup stays hidden.
    /// </summary>
    public void SetupPopup(string heading, string msg, UnityAction positiveAction, UnityAction negativeAction)
    {
        headingTxt.text = heading;
        msgTxt.text = msg;

        SetupBtn(positiveBtn, positiveAction);
        SetupBtn(negativeBtn, negativeAction);
    }

    public void HidePopup()
    {
        SetPopupVisibility(false);
    }

    public void SetPopupVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void HideCloseBtn()
    {
        closeBtn.gameObject.SetActive(false);
    }

    public void SetPositiveBtnTxt(string txt)
    {
        positiveBtnTxt.text = txt;
    }

    public void SetNegativeBtnTxt(string txt)
    {
        negativeBtnTxt.text = txt;
    }

    public void SetCloseBtnAction(UnityAction action)
    {
        closeBtn.onClick.AddListener(action);
    }

    public void DestroyPopup()
    {
        Destroy(gameObject);
    }

    private void SetupBtn(Button btn, UnityAction action)
    {
        btn.gameObject.SetActive(action != null);

        if (action != null)
            btn.onClick.AddListener(action);
    }
}

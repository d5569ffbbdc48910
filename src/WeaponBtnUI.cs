/*
 * One weapon button: it stores a weapon name and a callback, passes the name to the callback when
 * clicked, and lets its owner set the weapon image and restyle the window frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WeaponBtnUI : MonoBehaviour
{
    [SerializeField] private Image windowImg = default;
    [SerializeField] private Image weaponImg = default;

    private Action<string> btnAction = default;
    private string weaponName = "";

    public void Btn_OnClick()
    {
        // Does nothing until SetBtnAction has given it a callback.
        btnAction?.Invoke(weaponName);
    }

    public void Init(string weaponName, Sprite weaponSprite)
    {
        this.weaponName = weaponName;
        SetImage(weaponSprite);
    }

    public void SetBtnAction(Action<string> action)
    {
        btnAction = action;
    }

    public void SetImage(Sprite sprite)
    {
        weaponImg.sprite = sprite;
    }

    public void SetWindow(Sprite sprite, Color clr, Vector3 scale)
    {
        windowImg.sprite = sprite;
        windowImg.color = clr;
        windowImg.transform.localScale = scale;
    }
}

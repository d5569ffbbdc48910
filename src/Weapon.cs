/*
 * Weapon stats stored as an asset created from the editor menu; WeaponsInfo lists these assets,
 * and the shop uses their price and availableInShop.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon", menuName = "Weapons/Weapon", order = 1)]
public class Weapon : ScriptableObject
{
    public string weaponName = "New Weapon";
    public Sprite weaponImage;
    public GameObject weaponModel;

    public int price;
    public float damage;

    public int ammo;
    public int magazineSize;

    /// <summary>
    /// Lower is better, since BestAccuracyWeapon picks the smallest value.
    /// </summary>
    public float inaccuracy;

    public bool isSecondary;

    public bool availableInShop = true;
}

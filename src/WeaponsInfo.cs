/*
 * Asset that lists every weapon and answers queries over them: a price-sorted shop list, the
 * weapon matching the name saved in Prefs, the first secondary weapon, the best weapon for each
 * stat and a lookup by name. Each property scans the array again on every access.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponsInfo", menuName = "Weapons/WeaponsInfo", order = 2)]
public class WeaponsInfo : ScriptableObject
{
    [SerializeField]
    private Weapon[] weapons;

    public List<Weapon> ShopWeapons
    {
        get
        {
            // A new list is built on every access, so a caller changing it does not change the
            // asset.
            List<Weapon> shopWeapons = new List<Weapon>();

            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].availableInShop)
                    shopWeapons.Add(weapons[i]);
            }

            // Ascending price. List.Sort is not stable, so weapons with equal prices may come out
            // in either order.
            shopWeapons.Sort((Weapon x, Weapon y) => x.price.CompareTo(y.price));

            return shopWeapons;
        }
    }

    public Weapon SelectedWeapon
    {
        get
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                // Returns the first weapon whose name matches the saved selection, or null when
                // none does.
                if (weapons[i].weaponName == Prefs.Instance.SelectedWeapon)
                    return weapons[i];
            }

            return null;
        }
    }

    public Weapon SecondaryWeapon
    {
        get
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                // Returns the first secondary weapon in array order.
                if (weapons[i].isSecondary)
                    return weapons[i];
            }

            return null;
        }
    }

    public Weapon BestDamageWeapon
    {
        get
        {
            if (weapons.Length == 0)
                return null;

            // The strict comparison keeps the earlier weapon on ties: damages 30, 50 and 50 return
            // the second weapon.
            Weapon bestWeapon = weapons[0];

            for (int i = 1; i < weapons.Length; i++)
            {
                if (weapons[i].damage > bestWeapon.damage)
                    bestWeapon = weapons[i];
            }

            return bestWeapon;
        }
    }

    public Weapon BestAmmoWeapon
    {
        get
        {
            if (weapons.Length == 0)
                return null;

            Weapon bestWeapon = weapons[0];

            for (int i = 1; i < weapons.Length; i++)
            {
                if (weapons[i].ammo > bestWeapon.ammo)
                    bestWeapon = weapons[i];
            }

            return bestWeapon;
        }
    }

    public Weapon BestMagazineWeapon
    {
        get
        {
            if (weapons.Length == 0)
                return null;

            Weapon bestWeapon = weapons[0];

            for (int i = 1; i < weapons.Length; i++)
            {
                if (weapons[i].magazineSize > bestWeapon.magazineSize)
                    bestWeapon = weapons[i];
            }

            return bestWeapon;
        }
    }

    public Weapon BestAccuracyWeapon
    {
        get
        {
            if (weapons.Length == 0)
                return null;

            Weapon bestWeapon = weapons[0];

            for (int i = 1; i < weapons.Length; i++)
            {
                // Picks the smallest inaccuracy, with the earlier weapon kept on ties.
                if (weapons[i].inaccuracy < bestWeapon.inaccuracy)
                    bestWeapon = weapons[i];
            }

            return bestWeapon;
        }
    }

    public Weapon GetWeapon(string weaponName)
    {
        foreach (Weapon weapon in weapons)
        {
            // An exact, case-sensitive name match; null is returned when no weapon matches.
            if (weapon.weaponName.Equals(weaponName))
                return weapon;
        }

        return null;
    }
}

// Stand-in for the first-person controller asset: only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float HitPoints = 100;

    public event EventHandler HealthChanged, PlayerDamaged, Died, HeadshotDelivered;

    public InputControl InputComponent
    {
        get { return GetComponent<InputControl>(); }
    }

    public SmoothMouseLook MouseLookComponent
    {
        get { return GetComponent<SmoothMouseLook>(); }
    }

    public void ApplyDamage(float damage)
    {
        if (HitPoints <= 0)
            return;

        HitPoints -= damage;
        HealthChanged?.Invoke(this, EventArgs.Empty);
        PlayerDamaged?.Invoke(this, EventArgs.Empty);

        if (HitPoints <= 0)
            Died?.Invoke(this, EventArgs.Empty);
    }

    public void RaiseHeadshot(AI ai)
    {
        HeadshotDelivered?.Invoke(ai, EventArgs.Empty);
    }
}

public class SmoothMouseLook : MonoBehaviour
{
    public float touchSensitivity;
    public float sensitivity;

    public void InitSensi()
    {
        sensitivity = touchSensitivity;
    }
}

public class InputControl : MonoBehaviour
{
    public bool forwardHold, backHold, leftHold, rightHold, crouchHold;

    public bool LookLocked { get; private set; }

    public void LockLook()
    {
        LookLocked = true;
    }

    public void UnlockLook()
    {
        LookLocked = false;
    }
}

public class FPSRigidBodyWalker : MonoBehaviour
{
    public bool sprintActive, crouched;

    private void Update()
    {
        crouched = GetComponent<InputControl>().crouchHold;
    }
}

public class PlayerWeapons : MonoBehaviour
{
    public GameObject[] weaponOrder;
    public int currentWeapon;

    public event EventHandler WeaponChanged;

    // Only an owned weapon can be drawn; the two flags of the asset's signature are not used here.
    public IEnumerator SelectWeapon(int weaponNumber, bool a, bool b)
    {
        if (weaponOrder[weaponNumber].GetComponent<WeaponBehavior>().haveWeapon)
        {
            for (int i = 0; i < weaponOrder.Length; i++)
                weaponOrder[i].SetActive(i == weaponNumber);

            currentWeapon = weaponNumber;
            WeaponChanged?.Invoke(weaponNumber, EventArgs.Empty);
        }

        yield break;
    }
}

public class WeaponBehavior : MonoBehaviour
{
    public int weaponNumber;
    public bool haveWeapon;
    public int bulletsPerClip;
    public int maxAmmo;
    public int damage;
    public float shotSpread;

    private int bulletsLeft, ammo;

    public event EventHandler Fired, BulletsChanged, AmmoChanged, AmmoFinished;

    public int BulletsLeft
    {
        get { return bulletsLeft; }
        set { bulletsLeft = value; BulletsChanged?.Invoke(this, EventArgs.Empty); }
    }

    public int Ammo
    {
        get { return ammo; }
        set { ammo = value; AmmoChanged?.Invoke(this, EventArgs.Empty); }
    }

    // One shot at the nearest living hostile AI: the stand-in for aiming.
    public void Fire(bool headshot)
    {
        FPSPlayer player = FindObjectOfType<FPSPlayer>();
        if (!player.InputComponent.enabled || !haveWeapon || BulletsLeft <= 0)
            return;

        BulletsLeft--;
        Fired?.Invoke(this, EventArgs.Empty);

        AI target = null;
        foreach (AI ai in FindObjectsOfType<AI>())
        {
            if (!ai.IsDead && ai.factionNum == 2 && (target == null
                || Vector3.Distance(ai.transform.position, player.transform.position) < Vector3.Distance(target.transform.position, player.transform.position)))
                target = ai;
        }

        if (target != null)
        {
            if (headshot)
                player.RaiseHeadshot(target);
            target.ApplyDamage(damage, headshot);
        }

        if (BulletsLeft == 0)
        {
            if (Ammo > 0)
            {
                int reload = Math.Min(bulletsPerClip, Ammo);
                Ammo -= reload;
                BulletsLeft = reload;
            }
            else
                AmmoFinished?.Invoke(this, EventArgs.Empty);
        }
    }
}

public class AI : MonoBehaviour
{
    public int factionNum = 2;
    public Transform playerTransform;
    public float hitPoints = 100;
    public float walkSpeed = 2, runSpeed = 5;
    public float attackRange = 15, shotInterval = 1, shotDamage = 10;
    public GameObject deadBodyPrefab;

    public bool IsDead { get; private set; }

    public event EventHandler Died;

    private FPSPlayer player;
    private Vector3 destination;
    private bool moving, running;
    private float shotTimer;

    private void Awake()
    {
        player = FindObjectOfType<FPSPlayer>();
        if (player != null)
            playerTransform = player.transform;
    }

    public void GoToPosition(Vector3 position, bool run)
    {
        destination = position;
        running = run;
        moving = true;
    }

    private void Update()
    {
        if (moving)
            transform.position = Vector3.MoveTowards(transform.position, destination, (running ? runSpeed : walkSpeed) * Time.deltaTime);

        // A hostile AI in range shoots the player every shotInterval seconds.
        if (factionNum == 2 && player != null && Vector3.Distance(transform.position, playerTransform.position) <= attackRange)
        {
            shotTimer += Time.deltaTime;
            if (shotTimer >= shotInterval)
            {
                shotTimer = 0;
                player.ApplyDamage(shotDamage);
            }
        }
    }

    public void ApplyDamage(float damage, bool headshot)
    {
        if (IsDead)
            return;

        hitPoints = headshot ? 0 : hitPoints - damage;
        if (hitPoints > 0)
            return;

        IsDead = true;
        Died?.Invoke(this, EventArgs.Empty);

        if (deadBodyPrefab != null)
            Instantiate(deadBodyPrefab, transform.position, transform.rotation).SendMessage("SetDeathAnim", headshot);

        Destroy(gameObject);
    }
}

public class WaypointGroup : MonoBehaviour
{
    public List<Transform> wayPoints = new List<Transform>();
}

// Stand-in for UFPS (Ultimate First Person Shooter, vp_*): health, shooting, the player's event
// handler, its weapons and crosshair, as far as the game's scripts use them.
using System;
using System.Collections;
using UnityEngine;

public class vp_DamageHandler : MonoBehaviour
{
    public float MaxHealth = 1f;
    public float CurrentHealth;
    public float MinDeathDelay;
    [NonSerialized] bool dying;

    void Awake() { CurrentHealth = MaxHealth; }

    // At zero health or less the object dies after MinDeathDelay.
    public void Damage(float damage)
    {
        CurrentHealth -= damage;
        Debug.Log(name + " takes " + damage + " damage, health " + CurrentHealth);
        if (CurrentHealth <= 0 && !dying)
        {
            dying = true;
            StartCoroutine(DieLater());
        }
    }

    IEnumerator DieLater()
    {
        yield return new WaitForSeconds(MinDeathDelay);
        Die();
    }

    public void Die()
    {
        Debug.Log(name + " dies");
        gameObject.SetActive(false);
    }
}

// A shot along the shooter's forward that damages the first damage handler it hits in its range.
public class vp_Shooter : MonoBehaviour
{
    public float Damage = 1f;
    public float Range = 100f;

    public bool TryFire()
    {
        Debug.Log(name + " fires");
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, Range))
        {
            vp_DamageHandler target = hit.collider.GetComponentInParent<vp_DamageHandler>();
            if (target != null) target.Damage(Damage);
        }
        return true;
    }
}

public class vp_Value<V>
{
    readonly Func<V> getter;
    public vp_Value(Func<V> getter) { this.getter = getter; }
    public V Get() { return getter(); }
}

// The player's values, read from its damage handler and its current weapon.
public class vp_FPPlayerEventHandler : MonoBehaviour
{
    vp_Weapon Weapon { get { return GetComponent<vp_FPWeaponHandler>().CurrentWeapon; } }
    public vp_Value<float> Health { get { return new vp_Value<float>(() => GetComponent<vp_DamageHandler>().CurrentHealth); } }
    public vp_Value<string> CurrentWeaponName { get { return new vp_Value<string>(() => Weapon.name); } }
    public vp_Value<int> CurrentWeaponClipCount { get { return new vp_Value<int>(() => Weapon.ClipCount); } }
    public vp_Value<int> CurrentWeaponAmmoCount { get { return new vp_Value<int>(() => Weapon.AmmoCount); } }
}

// A weapon is named by its object.
public class vp_Weapon : MonoBehaviour
{
    public int AmmoCount;
    public int ClipCount;
}

public class vp_FPWeaponHandler : MonoBehaviour
{
    public vp_Weapon CurrentWeapon;
}

public class vp_UICrosshair : MonoBehaviour
{
    public bool AssistedTargeting;
}

public static class vp_Utility
{
    public static void Destroy(UnityEngine.Object obj) { UnityEngine.Object.Destroy(obj); }
}

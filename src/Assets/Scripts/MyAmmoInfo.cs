/*
 * Shows the current weapon's ammo on all child TextMeshes. The value is read from the player event
 * handler every frame, and the text is rewritten only when it changes.
 */
using UnityEngine;

public class MyAmmoInfo : MonoBehaviour {

	private TextMesh[] tms;
	string prev;
	
	void Start () {
		tms = GetComponentsInChildren<TextMesh> ();
	}
	
	void Update () {
		if (handler != null) 
		{
			string cur = string.Empty;
			var wpn = handler.CurrentWeaponName.Get();
			// Melee weapons show a blank, the two grenade weapons show one total of clip plus ammo
			// count, and every other weapon shows ammo/clip.
			if (wpn == "12Bat" || wpn == "13Axe" || wpn == "12TribalAxe" || wpn == "13Mace" || wpn== "13Katana" || wpn == "13Hammer" || wpn == "12Knife")
			{
				cur = " ";
			}
			else if (wpn == "11GrenadeThrow" || wpn == "9GrenadeLauncher")
			{
				cur = (handler.CurrentWeaponClipCount.Get() + handler.CurrentWeaponAmmoCount.Get()).ToString();
			}
			else
			{
				cur = handler.CurrentWeaponAmmoCount.Get() + "/" + handler.CurrentWeaponClipCount.Get();
			}

			if (prev != cur)
			{
				foreach (var item in tms) 
				{
					item.text = cur;
				}
				prev = cur;
			}
		}
	}
	
	public vp_FPPlayerEventHandler handler;
}

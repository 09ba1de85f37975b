/*
 * Shows the heal button whenever health is below maximum. Heal refills health and hides the
 * button, and GotoMenu loads the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class My_FPPlayer : MonoBehaviour {

	public MyHealButton healButton;
	private vp_DamageHandler health;

	void Start () {
		health = GetComponent<vp_DamageHandler> ();
	}

	void Update () {
		if (health.CurrentHealth < health.MaxHealth && !healButton.active)
		{
			healButton.Activate ();
		}
	}

	public void Heal()
	{
		health.CurrentHealth = health.MaxHealth;
		healButton.Deactivate ();
	}

	public void GotoMenu()
	{
		SceneManager.LoadScene ("Menu");
	}
}

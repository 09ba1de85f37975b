/*
 * Hides the listed sprites and makes the listed texts transparent at start. When an object tagged
 * Player enters this trigger, it reveals them and destroys this activator, so it fires only once.
 */
using UnityEngine;

public class MyActivator : MonoBehaviour {

	public SpriteRenderer[] sprites;
	public TextMesh[] texts;

	void Start () {
		foreach (var item in sprites)
		{
			item.enabled = false;
		}
		foreach (var item in texts)
		{
			item.color = new Color(item.color.r, item.color.g, item.color.b, 0);
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.tag == "Player")
		{
			foreach (var item in sprites)
			{
				item.enabled = true;
			}
			foreach (var item in texts)
			{
				item.color = new Color(item.color.r, item.color.g, item.color.b, 1);
			}
			Destroy(gameObject);
		}
	}
}

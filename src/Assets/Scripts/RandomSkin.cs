/*
 * Gives this renderer a random texture from Resources/ZombieSkins, when any load.
 */
using UnityEngine;

public class RandomSkin : MonoBehaviour {

	void Start () {
		Texture[] skins = Resources.LoadAll<Texture> ("ZombieSkins");
		if (skins.Length > 0)
		{
			GetComponent<Renderer> ().material.mainTexture = skins[Random.Range (0, skins.Length)];
		}
	}
}

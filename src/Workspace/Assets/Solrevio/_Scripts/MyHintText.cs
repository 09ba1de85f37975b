/*
 * At start, chooses textRussian when the Language PlayerPrefs string is "Russian" and textEnglish
 * otherwise, then writes that text to every TextMesh on this object and its children.
 */
using UnityEngine;

public class MyHintText : MonoBehaviour 
{
	public string textEnglish;
	public string textRussian;
	private string textCurrent;
	
	private TextMesh[] meshes;
	
	private void Start () 
	{
		if (PlayerPrefs.GetString("Language") == "Russian")
		{
			textCurrent = textRussian;
		}
		else
		{
			textCurrent = textEnglish;
		}
		
		// GetComponentsInChildren also includes a TextMesh on this object itself.
		meshes = GetComponentsInChildren<TextMesh>();
		
		foreach (TextMesh mesh in meshes)
		{
			mesh.text = textCurrent;
			// Replaces a typed backslash followed by n, as entered in the inspector, with a real
			// line break.
			mesh.text = mesh.text.Replace("\\n", "\n");
		}
	}
	
	private void Update () 
	{
	 
	}
}

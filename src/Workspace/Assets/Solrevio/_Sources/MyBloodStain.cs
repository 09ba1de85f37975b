/*
 * Fades a stain in and out through the material's _Cutoff value: each enable sets a random scale
 * from 1 to 1.5 and full cutoff, Update lowers cutoff toward 0.4 until the redTime coroutine ends,
 * then raises it toward 1, where the stain adds one to freeStains and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class MyBloodStain : MonoBehaviour 
{
	public float redTime;
	public float redSpeed;
	public float transparentSpeed;
	
	private Material mat;
	private bool goRed;
	private float currentCutoff;
	private MyBloodStainLimit limit;
	
	private void OnEnable()
	{
		// The material is fetched only once, since OnEnable runs again whenever the object is
		// re-enabled.
		if (mat == null)
		{
			mat = GetComponent<Renderer>().material;
		}
		
		transform.localScale = Vector3.one * (Random.value * 0.5f + 1f);
		currentCutoff = 1f;
		mat.SetFloat("_Cutoff", currentCutoff);
		
		goRed = true;
		StartCoroutine("GoTransparent");
	}
	
	private IEnumerator GoTransparent()
	{
		yield return new WaitForSeconds(redTime);
		goRed = false;
	}
	
	private void Update()
	{
		if (goRed)
		{
			currentCutoff = Mathf.MoveTowards(currentCutoff, 0.4f, Time.deltaTime * redSpeed);		
			mat.SetFloat("_Cutoff", currentCutoff);
		}
		else
		{
			currentCutoff = Mathf.MoveTowards(currentCutoff, 1f, Time.deltaTime * transparentSpeed);	
			mat.SetFloat("_Cutoff", currentCutoff);
			
			if (currentCutoff >= 0.99f)
			{
				if (limit == null)
				{
					limit = GameObject.FindGameObjectWithTag("Pool").GetComponent<MyBloodStainLimit>();
				}
				
				limit.freeStains ++;
				vp_Utility.Destroy(gameObject);
			}
		}
	}
}

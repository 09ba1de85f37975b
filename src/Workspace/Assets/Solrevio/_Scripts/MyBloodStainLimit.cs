/*
 * Exposes one inspector field, freeStains, defaulting to 10, with no behaviour of its own.
 */
using UnityEngine;

public class MyBloodStainLimit : MonoBehaviour 
{
	public int freeStains = 10;
	
}

/*
 * Adds or removes MeshColliders on objects under this one that are active, static, childless and
 * carry a MeshRenderer. The class is marked ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MyColliderManager : MonoBehaviour {

	public void CreateColliders()
	{
		print ("Created");
		// GetComponentsInChildren includes this object's own Transform, so this object is checked
		// as well.
		Transform[] ts = gameObject.GetComponentsInChildren<Transform> ();
		foreach (var t in ts) 
		{
			if(t.gameObject.activeInHierarchy && t.gameObject.isStatic && t.childCount == 0)
			{
				MeshCollider collider = t.gameObject.GetComponent<MeshCollider>();
				MeshRenderer renderer = t.gameObject.GetComponent<MeshRenderer>();
				if(collider == null && renderer != null)
				{
					t.gameObject.AddComponent<MeshCollider>();
				}
			}

		}
	}

	public void DeleteColliders()
	{
		print ("Deleted");
		Transform[] ts = gameObject.GetComponentsInChildren<Transform> ();
		foreach (var t in ts) 
		{
			if(t.gameObject.activeInHierarchy && t.gameObject.isStatic && t.childCount == 0)
			{
				MeshCollider collider = t.gameObject.GetComponent<MeshCollider>();
				MeshRenderer renderer = t.gameObject.GetComponent<MeshRenderer>();
				if(collider != null && renderer != null)
				{
					// DestroyImmediate removes the collider at once, and unlike Destroy it also
					// works in edit mode.
					DestroyImmediate(collider);
				}
			}
			
		}
	}
}

// Stand-in for RagdollHelper, a well-known free script: setting ragdolled to true hands the body
// from its animator to its rigidbodies.
using UnityEngine;

public class RagdollHelper : MonoBehaviour
{
    bool isRagdolled;

    public bool ragdolled
    {
        get { return isRagdolled; }
        set
        {
            isRagdolled = value;
            GetComponent<Animator>().enabled = !value;
            foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>()) body.isKinematic = !value;
        }
    }
}

/*
 * Tracks trigger overlap: Unity's enter and exit callbacks set and clear the flag that
 * returnIsAction reports.
 */
using UnityEngine;

public class ActionTrigger : MonoBehaviour
{
    public bool isAction;

    public bool returnIsAction()
    {
        return isAction;
    }

    private void OnTriggerEnter()
    {
        isAction = true;
    }
    private void OnTriggerExit()
    {
        isAction = false;
    }

}

/*
 * Component acting on its assigned target object: destroys it if set, or sends it a named message.
 */
using UnityEngine;
using RalteNex;

public class PPAnimationUtilities:MonoBehaviour
{
    public GameObject target;
    public void DestroyTarget()
    {
        if(target!=null)
        {
            GameObject.Destroy(target);
        }
    }

    public void SendMessageToTarget(string message)
    {
        target.SendMessage(message);
    }
}

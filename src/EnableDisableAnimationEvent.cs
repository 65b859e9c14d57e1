/*
 * Gives animation events or other callers a way to switch this GameObject on or off.
 */
using UnityEngine;

public class EnableDisableAnimationEvent : MonoBehaviour
{

    public void ObjectOn()
    {
        gameObject.SetActive(true);
    }

    public void ObjectOff()
    {
        gameObject.SetActive(false);
    }

}

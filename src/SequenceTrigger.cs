/*
 * Reveals one object and hides another when a named RefreshManager event fires. The listener is
 * registered in Start, and the object to reveal is hidden until then.
 */
using UnityEngine;
using UnityEngine.Events;

public class SequenceTrigger : GameObjectTrigger
{
    public string EventToLookFor;

    public GameObject appear;
    public GameObject disappear;

    // Start is called before the first frame update
    void Start()
    {
        RefreshManager.StartListening(EventToLookFor, new UnityAction(Activate));

        if(appear)
        appear.gameObject.SetActive(false);
    }

    public override void Activate()
    {
        if (appear)
            appear.gameObject.SetActive(true);

        if (disappear)
            disappear.gameObject.SetActive(false);
    }
}

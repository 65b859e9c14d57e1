using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled piece of a broken item, hat or head. Callers set isBleeding and startScale before turning
/// it on; it turns itself off after lifeTime so the pool can reuse it.
/// </summary>
public class BrokenItem : MonoBehaviour
{
    public bool isBleeding;
    public Vector3 startScale = Vector3.one;
    public float lifeTime = 3f;

    private void OnEnable()
    {
        transform.localScale = startScale;

        if (isBleeding)
        {
            GameObject blood = ObjectPooler.sharedInstance.GetPooledObject("BloodDecal");
            blood.transform.position = transform.position;
            blood.SetActive(true);
        }

        StartCoroutine(TurnOff());
    }

    IEnumerator TurnOff()
    {
        yield return new WaitForSeconds(lifeTime);

        gameObject.SetActive(false);
    }
}

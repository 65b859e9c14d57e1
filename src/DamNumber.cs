/*
 * Floating damage number that pops from 1.6 times its size down to its base size, rises, then
 * fades and deactivates itself so it can be enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamNumber : MonoBehaviour
{
    private CanvasGroup cg;
    private float disappearTimer;
    private Vector3 pos;
    public bool isCrit;
    private Vector3 size;
    public Text text;
    public Image critBox;
    // Start is called before the first frame update
    void Start()
    {
        cg = GetComponent<CanvasGroup>();
    }
    void OnEnable()
    {
        disappearTimer = 0;
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 1;
        transform.localScale = Vector3.zero;
        pos = transform.position;
        // Each enable adds a random offset of up to ±0.8 in x and ±0.5 in y.
        pos += new Vector3(Random.Range(-0.8f, 0.8f), Random.Range(-0.5f, 0.5f), Random.Range(-0.2f, 0.2f));
        transform.position = pos;
        if (isCrit == true)
        {
            // Crits get a base size of 1.6, so the pop starts at 2.56.
            size = new Vector3(1.6f, 1.6f, 1.6f);
            critBox.gameObject.SetActive(true);
        }
        else
        {
            size = new Vector3(1, 1, 1);
            critBox.gameObject.SetActive(false);
        }
     
    }

    // Update is called once per frame
    void Update()
    {
        disappearTimer += Time.deltaTime * 1;
        // The number rises at 200 units per second.
        pos += new Vector3(0, Time.deltaTime * 200, 0);
        transform.position = pos;
        if (disappearTimer >= 1)
        {
            // After 1 second, alpha falls by 2 per second and passes 0.1 roughly 0.45 seconds
            // later.
            cg.alpha -= Time.deltaTime * 2;
        }
        else
        {
            // t is timer × 6, so the pop finishes after about 0.17 seconds.
            transform.localScale = Vector3.Lerp(size * 1.6f, size, disappearTimer * 6);
        }

        if (cg.alpha <= 0.1f)
        {
            this.gameObject.SetActive(false);
        }
    }
}

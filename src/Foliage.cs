/*
 * Gives each foliage object a random size between 0.85 and 1.15, mirrors about half of them
 * horizontally, and shows obj only while a PlayerFoliageView collider overlaps.
 */
using UnityEngine;

public class Foliage : MonoBehaviour
{
    public GameObject obj;
    // Start is called before the first frame update
    void Start()
    {
        float ran = Random.Range(0.85f, 1.15f);
        transform.localScale = new Vector3(ran, ran);
        // A uniform value of 0.5 or less flips the x scale to negative, which happens about half
        // the time.
        if(Random.Range(0f, 1f) <= 0.5f)
        {
            transform.localScale = new Vector3(-ran, ran);
        }


        obj.gameObject.SetActive(false);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "PlayerFoliageView")
        {
            obj.gameObject.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "PlayerFoliageView")
        {
            obj.gameObject.SetActive(false);
        }
    }

}

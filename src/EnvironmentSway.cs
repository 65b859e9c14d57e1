/*
 * Varies scenery on start by choosing a random sprite and, if an Animator is present, a random
 * playback speed between 0.8 and 1.2.
 */
using UnityEngine;

public class EnvironmentSway : MonoBehaviour
{
    [SerializeField] Animator ani;
    [SerializeField] SpriteRenderer sr;
    [SerializeField] Sprite[] sprites;

    // Start is called before the first frame update
    void Start()
    {
        if(transform.GetComponent<Animator>() != null)
        {
            ani = transform.GetComponent<Animator>();
            ani.speed = Random.Range(0.8f, 1.2f);
        }
        // The integer overload of Random.Range excludes the upper bound, so the index runs from 0
        // to Length-1.
        sr.sprite = sprites[Random.Range(0, sprites.Length)];

    }


}

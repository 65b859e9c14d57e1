/*
 * Keeps a fog sprite black until a PlayerHitBox enters, then fades it to clear, and fades it back
 * to black on exit. The fades are started by name so that each trigger event can stop whichever
 * fade is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FogArea : InteractiveObject
{
    public SpriteRenderer sr;
    List<SpriteRenderer> srAll;

    private void Awake()
    {
        if(sr == null)
        {
            sr = GetComponent<SpriteRenderer>();
           
        }

        sr.color = Color.black;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHitBox")
        {
            // Both fades are stopped first so that two fades never pull the colour in opposite
            // directions.
            StopCoroutine("FadeOut");
            StopCoroutine("FadeIn");
            StartCoroutine("FadeOut");
            

        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHitBox")
        {
            StopCoroutine("FadeOut");
            StopCoroutine("FadeIn");


            StartCoroutine("FadeIn");
            
        }
    }

    public IEnumerator FadeIn()
    {

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            // Each frame covers 5×deltaTime of the remaining gap for about one second. At 60 fps
            // that is about 8.3% per frame, leaving roughly 0.5% of the gap after 60 frames.
            sr.color = Color.Lerp(sr.color, Color.black, Time.deltaTime * 5);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
    }

    public IEnumerator FadeOut()
    {

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            sr.color = Color.Lerp(sr.color, Color.clear, Time.deltaTime * 5);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
    }



}

/*
 * Collects EnableHolder's children when the object awakes, hides them, and shows them only while a
 * PlayerHitBox is inside this trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableAndDisableOnEnter : MonoBehaviour
{
    public Transform EnableHolder;

    public List<GameObject> enableObjects;


    private void Awake()
    {
        // The list is rebuilt from scratch, replacing anything set in the inspector. Only direct
        // children are collected, not deeper descendants.
        enableObjects = new List<GameObject>();
        for (int i = 0; i < EnableHolder.childCount; i++)
        {
            enableObjects.Add(EnableHolder.GetChild(i).gameObject);
        }

        foreach (GameObject obj in enableObjects)
        {
            obj.SetActive(false);
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "PlayerHitBox")
        {
            foreach(GameObject obj in enableObjects)
            {
                obj.SetActive(true);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "PlayerHitBox")
        {
            foreach (GameObject obj in enableObjects)
            {
                obj.SetActive(false);
            }
        }
    }


}

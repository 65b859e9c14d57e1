/*
 * Keeps one shared pool of reusable instances. Start creates poolSize inactive copies of each
 * PoolItem prefab as children of the pooler. GetPooledObject hands out the first inactive instance
 * whose tag matches, grows the pool by one when a matching PoolItem allows it, and otherwise
 * returns null. Callers activate what they get, and an instance counts as free again once it is
 * inactive.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PoolItem
{
    public GameObject prefab;
    public int poolSize;
    public bool willGrow;
}

public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler sharedInstance;

    public List<PoolItem> itemsToPool;
    public List<GameObject> poolList;

    private void Awake()
    {
        if (sharedInstance != null)
        {
            // Destroy(this) removes only this duplicate component, not its GameObject.
            Destroy(this);
        }
        else
        {
            sharedInstance = this;
        }
    }

    private void Start()
    {
        poolList = new List<GameObject>();

        foreach (PoolItem item in itemsToPool)
        {
            for (int i = 0; i < item.poolSize; i++)
            {
                GameObject obj = Instantiate(item.prefab);
                obj.transform.SetParent(transform);
                obj.SetActive(false);
                poolList.Add(obj);
            }
        }
    }

    public List<GameObject> GetMultiplePooledObjects(int amount, string tag)
    {
        List<GameObject> objs = new List<GameObject>();

        for(int i = 0; i< amount; i++)
        {
            objs.Add(GetPooledObject(tag));
            // Each object is activated before the next request, because GetPooledObject returns
            // inactive instances only; without this, the same instance would be returned every
            // time.
            objs[objs.Count - 1].SetActive(true);
        }

        return objs;
    }

    public GameObject GetPooledObject (string tag)
    {
        for (int i = 0; i < poolList.Count; i++)
        {
            // Matching is by GameObject tag, so prefabs that share a tag are interchangeable here.
            if (!poolList[i].activeInHierarchy && poolList[i].tag == tag)
            {
                return poolList[i];
            }
        }

        foreach (PoolItem item in itemsToPool)
        {
            // Only the first PoolItem whose prefab tag matches and whose willGrow is set adds an
            // instance.
            if (item.prefab.tag == tag && item.willGrow)
            {
                GameObject objgrow = Instantiate(item.prefab);
                objgrow.SetActive(false);
                objgrow.transform.SetParent(transform);
                poolList.Add(objgrow);
                return objgrow;
            }
        }

        return null;
    }

}

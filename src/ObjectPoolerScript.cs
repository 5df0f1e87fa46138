using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a generic pool that grows on demand only when willGrow is true.
/// </summary>
public class ObjectPoolerScript : MonoBehaviour
{
    [SerializeField]
    private GameObject _locale;
    [SerializeField]
    private GameObject _objectParent;
    public GameObject pooledObject;
    [SerializeField]
    public List<GameObject> pooledObjects;
    public int pooledAmount = 20;
    public bool willGrow = true;

    void Awake()
    {
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(pooledObject);
            if(_locale != null)
            {
                obj.transform.SetParent(_locale.transform);
            }
            obj.SetActive(false);
            pooledObjects.Add(obj);
        }
    }

    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (pooledObjects[i].activeInHierarchy == false)
            {
                return pooledObjects[i];
            }
        }
        
        if(willGrow)
        {
            // Objects added after Awake are not parented to _locale and start active.
            GameObject obj = Instantiate(pooledObject);
            pooledObjects.Add(obj);
            return obj;
        } else
        {
            return null;
        }
    }
}

/*
 * Keeps a reusable set of instances of one prefab, where an inactive object counts as free. Awake
 * creates pooledAmount inactive copies, parented under _locale when one is set. GetPooledObject
 * returns the first inactive copy; if all are in use, it creates a new one when willGrow is set
 * and otherwise returns null. Callers activate what they receive.
 */
using UnityEngine;
using System.Collections.Generic;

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
            GameObject newObject = Instantiate(pooledObject);
            if(_locale != null)
            {
                newObject.transform.SetParent(_locale.transform);
            }
            newObject.SetActive(false);
            pooledObjects.Add(newObject);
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
            // Objects added here are not parented under _locale, unlike those made in Awake.
            GameObject newObject = Instantiate(pooledObject);
            pooledObjects.Add(newObject);
            return newObject;
        } else
        {
            return null;
        }
    }
}

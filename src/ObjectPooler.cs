using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler Current;
    public GameObject PooledObject;    //the level-list entry
    public int PooledAmount;    //entries made up front, one page of levels

    private List<GameObject> _pooledObjects;
    private GameObject _skippedObj;

    private void Awake()
    {
        Current = this;
    }

    /// <summary>
    /// The entries start inactive. The skip entry stays active under the pooler, away from the
    /// Canvas, so that it is never shown and a skipped level can always be opened through it.
    /// </summary>
    public void CreatePool()
    {
        _pooledObjects = new List<GameObject>();
        for (int i = 0; i < PooledAmount; i++)
        {
            GameObject obj = Instantiate(PooledObject);
            obj.SetActive(false);
            _pooledObjects.Add(obj);
        }
        _skippedObj = Instantiate(PooledObject);
        _skippedObj.transform.SetParent(transform, false);
    }

    public GameObject GetPooledObject()
    {
        foreach (var obj in _pooledObjects)
        {
            if (!obj.activeSelf)
            {
                return obj;
            }
        }
        GameObject newObj = Instantiate(PooledObject);
        newObj.SetActive(false);
        _pooledObjects.Add(newObj);
        return newObj;
    }

    public GameObject GetSkippedObj()
    {
        return _skippedObj;
    }
}

/*
 * Keeps one list of pooled GameObjects per prefab entry, filled in Awake with totalObject inactive
 * instances parented to the pool. GetPooledObject reactivates the first inactive object in the
 * given slot, or instantiates and keeps a new one when all are in use. Deactivate and
 * ResetObjectPools return objects by switching them off.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class ObjectPrefabs
{
    public GameObject objectPool;
    public int totalObject;
}

public class ObjectPools : Singleton<ObjectPools>
{
    [SerializeField]
    private ObjectPrefabs[] theObjectPrefabs;

    /// <summary>
    /// Indexed like theObjectPrefabs; callers pass ObjectPoolID values or
    /// ObjectGenerator.indexItemPool as the index.
    /// </summary>
    [SerializeField]
    private List<GameObject>[] listPool;

    void Awake()
    {
        listPool = new List<GameObject>[theObjectPrefabs.Length];
        for (int i = 0; i < theObjectPrefabs.Length; i++)
        {
            listPool[i] = new List<GameObject>();
            for (int j = 0; j < theObjectPrefabs[i].totalObject; j++)
            {
                GameObject oj = Instantiate(theObjectPrefabs[i].objectPool, Vector3.zero, Quaternion.identity);
                oj.SetActive(false);
                oj.transform.parent = transform;
                listPool[i].Add(oj);
            }
        }
    }

    public GameObject GetPooledObject(int index,Vector3 position, Quaternion rotation)
    {
        for (int i = 0; i < listPool[index].Count; i++)
        {
            if (!listPool[index][i].activeInHierarchy)
            {
                GameObject pooledObject = listPool[index][i];
                pooledObject.SetActive(true);
                pooledObject.transform.position = position;
                pooledObject.transform.rotation = rotation;
                return pooledObject;
            }

        }

        // When every object in the slot is active, the pool grows by one and keeps the new
        // instance.
        GameObject oj = Instantiate(theObjectPrefabs[index].objectPool, position, rotation);
        oj.transform.parent = transform;
        listPool[index].Add(oj);
        return oj;
    }



    public void Deactivate(GameObject oj)
    {
        oj.SetActive(false);
    }

    public void ResetObjectPools()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy)
            {
                Deactivate(transform.GetChild(i).gameObject);
            }
        }
    }


}

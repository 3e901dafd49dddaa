using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances of prefabs for reuse: an inactive instance is free.
/// </summary>
public class ObjectPool
{
    private readonly Dictionary<GameObject, List<GameObject>> instances = new Dictionary<GameObject, List<GameObject>>();

    /// <summary>
    /// A free instance of the prefab, made active, or a new one.
    /// </summary>
    public GameObject GetFreeObject(GameObject prefab)
    {
        List<GameObject> list;
        if (!instances.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            instances.Add(prefab, list);
        }

        foreach (GameObject item in list)
        {
            if (item != null && !item.activeSelf)
            {
                item.SetActive(true);
                return item;
            }
        }

        GameObject created = Object.Instantiate(prefab);
        list.Add(created);
        return created;
    }
}

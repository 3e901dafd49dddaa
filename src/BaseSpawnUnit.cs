/*
 * Base for spawn points that place pooled item prefabs and free them again.
 */
using UnityEngine;

public abstract class BaseSpawnUnit : MonoBehaviour {
    
    public abstract bool TrySpawnItem(GameObject prefab, ObjectPool pool, ElementSpawnManager manager);
    public abstract void FreeItem();
    public abstract void GetPositions();
}

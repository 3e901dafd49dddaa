using UnityEngine;

/// <summary>
/// Spawns the map's pooled items: every spawnInterval seconds each spawn unit may place one.
/// </summary>
public class ElementSpawnManager : MonoBehaviour
{
    public GameObject prefab;
    public BaseSpawnUnit[] spawnUnits;
    public float spawnInterval = 2f;

    private readonly ObjectPool pool = new ObjectPool();
    private float timer;

    void Start()
    {
        foreach (BaseSpawnUnit unit in spawnUnits)
        {
            unit.GetPositions();
        }
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer > 0)
            return;

        timer = spawnInterval;
        foreach (BaseSpawnUnit unit in spawnUnits)
        {
            unit.TrySpawnItem(prefab, pool, this);
        }
    }
}

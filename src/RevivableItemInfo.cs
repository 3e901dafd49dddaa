using UnityEngine;

/// <summary>
/// A pooled car: it drives from road point to road point and, eaten or at the road's end, goes
/// back to the pool and frees its place at its spawn unit.
/// </summary>
public class RevivableItemInfo : ItemInfo
{
    public float speed = 5f;

    internal int theNextRoadPointIndex;
    internal Transform[] roadRositions;
    internal BaseSpawnUnit owner;

    private int defaultRequireSize;

    void Awake()
    {
        defaultRequireSize = robotRequireSize;
    }

    /// <summary>
    /// Starts a new life: alive, unclaimed, its colliders back on the item's layer.
    /// </summary>
    public void InitInstance()
    {
        isDead = false;
        holeLocked = false;
        lockedOwner = null;
        robotRequireSize = defaultRequireSize;
        foreach (Collider collider in GetComponentsInChildren<Collider>())
        {
            collider.gameObject.layer = gameObject.layer;
        }
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (theNextRoadPointIndex >= roadRositions.Length)
        {
            Kill();
            return;
        }

        Vector3 point = roadRositions[theNextRoadPointIndex].position;
        transform.position = Vector3.MoveTowards(transform.position, point, speed * Time.deltaTime);
        if (transform.position == point)
        {
            theNextRoadPointIndex++;
        }
    }

    public override void Kill()
    {
        base.Kill();
        owner.FreeItem();
    }
}

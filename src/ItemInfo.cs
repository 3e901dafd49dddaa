using Ninja.Data;
using UnityEngine;

/// <summary>
/// An eatable item of the map (on its root, beside its AdsorbedItem; its colliders are children):
/// the level it takes to eat it, its reward, and the claims of robots. It registers with
/// LevelItemManager so robots can target it; eaten, it turns inactive.
/// </summary>
public class ItemInfo : MonoBehaviour, IEatableTarget, IItemsDataInfo
{
    public AdsorbedItem adsorbedItem;
    public EatableType itemType;
    public int eatLevel = 1;
    public int rewardExp = 10;
    /// <summary>
    /// The lowest robot level that targets it.
    /// </summary>
    public int robotRequireSize = 1;
    /// <summary>
    /// A locked item only gives the player a hint to unlock it.
    /// </summary>
    public bool unlocked = true;

    internal bool isDead;
    internal bool holeLocked;
    internal BaseRobot lockedOwner;

    public EatableType ItemType
    {
        get { return itemType; }
    }

    void Start()
    {
        LevelItemManager.Instance.elementContainer.Add(this);
    }

    public int GetItemLevel()
    {
        return eatLevel;
    }

    public int GetRewardExp()
    {
        return rewardExp;
    }

    public void LockTarget(bool locked)
    {
        holeLocked = locked;
    }

    public virtual void Kill()
    {
        isDead = true;
        if (lockedOwner != null)
        {
            lockedOwner.ForceCancelTaget(transform);
        }
        gameObject.SetActive(false);
    }
}

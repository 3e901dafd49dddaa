/*
 * On Awake, copies every descendant transform into CarRoadPointsPositions, skipping element 0,
 * which GetComponentsInChildren returns as this object's own transform.
 */
using UnityEngine;

public class CarRoadPositions : MonoBehaviour
{
    public Transform[] CarRoadPointsPositions;
    private Transform[] positions;

    void Awake()
    {
        this.positions = this.GetComponentsInChildren<Transform>();
        this.CarRoadPointsPositions = new Transform[this.positions.Length - 1];
        for(int i = 1; i<this.positions.Length; i++)
        {
            this.CarRoadPointsPositions[i - 1] = this.positions[i];
        }
    }
}

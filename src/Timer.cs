using UnityEngine;

/// <summary>
/// Counts duration seconds of frame time: real time when unscaled, else scaled time. IsEnd once
/// they have passed, until Reset.
/// </summary>
public class Timer
{
    private readonly float duration;
    private readonly bool unscaled;
    private float elapsed;

    public Timer(float duration, bool unscaled)
    {
        this.duration = duration;
        this.unscaled = unscaled;
    }

    public bool IsEnd
    {
        get { return elapsed >= duration; }
    }

    public void Update()
    {
        elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
    }

    public void Reset()
    {
        elapsed = 0;
    }
}

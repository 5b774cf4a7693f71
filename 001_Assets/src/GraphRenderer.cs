using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rolling graph of values between 0 and 1, newest last; FramesPerSecond feeds it its readings.
/// </summary>
public class GraphRenderer : MonoBehaviour
{
    /// <summary>How many values the graph shows before the oldest scrolls out.</summary>
    public int Length = 100;

    private readonly Queue<float> _values = new Queue<float>();

    public void DrawValue(float value)
    {
        _values.Enqueue(Mathf.Clamp01(value));
        while (_values.Count > Length)
            _values.Dequeue();
    }
}

/*
 * Measures frame rate over intervals of at least UpdateIntervalInSeconds using a Stopwatch and
 * Unity's frame counter, writes it to a text label and, when a graph is set, plots it scaled by
 * GraphMaxFPS.
 */
using System;
using System.Diagnostics;

using DravaRix;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class FramesPerSecond : MonoBehaviour
{
    [Multiline]
    public string Format = "{0:##0} FPS";
    public Text Text;
    public GraphRenderer Graph;
    public float UpdateIntervalInSeconds = 0.3f;
    public int GraphMaxFPS = 100;

    Stopwatch _watch;
    long _prevCheck;
    int _prevFrames;

    void OnValidate()
    {
        // Inspector edits are clamped so the interval is at least 0.1 s and the graph scale at
        // least 10 FPS.
        if (UpdateIntervalInSeconds < 0.1f)
        {
            UpdateIntervalInSeconds = 0.1f;
        }

        if (GraphMaxFPS < 10)
        {
            GraphMaxFPS = 10;
        }
    }

    void OnEnable()
    {
        if (_watch != null)
        {
            _watch.Stop();
        }

        // Resetting the baseline on enable keeps frames and time spent while disabled out of the
        // next reading.
        _watch       = Stopwatch.StartNew();
        _prevCheck   = _watch.ElapsedTicks;
        _prevFrames  = Time.frameCount;
    }

    void OnDisable()
    {
        _watch.Stop();
        _watch = null;
    }

    void Update()
    {
        int       currentFrames = Time.frameCount;
        int       diffFrames    = currentFrames - _prevFrames;
        long      currentTicks  = _watch.ElapsedTicks;

        double passedSeconds = TimeSpan.FromTicks(currentTicks - _prevCheck).TotalSeconds;
        if (passedSeconds >= UpdateIntervalInSeconds)
        {
            // For example, 18 frames over 0.3 s gives 60 FPS.
            double fps = Math.Round((diffFrames / passedSeconds));
            Text.text = string.Format(Format, fps);

            _prevCheck  = currentTicks;
            _prevFrames = currentFrames;

            if (Graph)
            {
                // With GraphMaxFPS 100, a reading of 60 FPS is drawn as 0.6.
                Graph.DrawValue((float)(fps / GraphMaxFPS).Clamp());
            }
        }
    }
}

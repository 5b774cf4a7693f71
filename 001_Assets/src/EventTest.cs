/*
 * Logs each Unity lifecycle callback, including the editor-side Reset and OnValidate, with the
 * frame count and whether the game is playing. Each log also shows the last event name held in a
 * private static, a private member, a public static and a public member field. Comparing the four
 * across play-mode changes and reloads shows which kinds of field keep their values.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class EventTest : MonoBehaviour
{
    static string _staticLastKnown;

    string _memberLastKnown;

    public static string StaticLastKnown;

    public string MemberLastKnown;

    void NewEvent(string eventName)
    {
        // Appends the low 36 bits of the current tick count so that repeated events with the same
        // name can be told apart in the log.
        eventName += " " + (DateTime.UtcNow.Ticks & 0xfffffffffL);
        // Printing before storing means each log shows the event that came before, not this one.
        PrintEvent(eventName);

        _staticLastKnown = StaticLastKnown = eventName;
        _memberLastKnown = MemberLastKnown = eventName;
    }

    void Reset()
    {
        NewEvent("Reset");
    }

    void OnValidate()
    {
        NewEvent("OnValidate");
    }

    void Awake()
    {
        NewEvent("Awake");
    }

    void Start()
    {
        NewEvent("Start");
    }

    void OnDestroy()
    {
        NewEvent("OnDestroy");
    }

    void OnEnable()
    {
        NewEvent("OnEnable");
    }

    void OnDisable()
    {
        NewEvent("OnDisable");
    }

    [ContextMenu("Clear")]
    void Clear()
    {
        _staticLastKnown = StaticLastKnown = _memberLastKnown = MemberLastKnown = null;
    }

    [ContextMenu("Print Status")]
    void PrintStatus()
    {
        PrintEvent("current status");
    }

    void PrintEvent(string eventName)
    {
        Debug.Log(string.Format("{0} while{1} playing\nFrame: {2}\nprivate static:      {3}\nprivate member: {4}\nPublic Static:        {5}\nPublic Member:   {6}",
                                eventName,
                                Application.isPlaying ? string.Empty : " not",
                                Time.frameCount,
                                _staticLastKnown,
                                _memberLastKnown,
                                StaticLastKnown,
                                MemberLastKnown));
    }
}

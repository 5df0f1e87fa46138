/*
 * Keeps a scene-wide table of named UnityEvents: listeners register under a name, and TriggerEvent
 * invokes every listener under that name. The single instance is found in the scene on first use,
 * and its table is created then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DiceEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static DiceEventManager eventManager;

    /// <summary>
    /// Searches the scene only while nothing is cached; with no DiceEventManager present it logs an
    /// error and returns null.
    /// </summary>
    public static DiceEventManager instance
    {
        get
        {
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(DiceEventManager)) as DiceEventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be on active DiceEventManager script on a GameObject in your scene.");
                }
                else
                {
                    eventManager.Init();
                }
            }

            return eventManager;
        }
    }

    void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        // The event for a name is created when its first listener registers.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Returns when no instance is cached, so unsubscribing never starts a scene search or its
        // error log.
        if (eventManager == null)
        {
            return;
        }

        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        // A name with no registered listeners is ignored.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}

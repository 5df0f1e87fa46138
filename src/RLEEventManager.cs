/*
 * String-keyed event hub. The static StartListening, StopListening and TriggerEvent go through
 * instance, which finds the scene's RLEEventManager on first use and creates its dictionary. An
 * event name gets its UnityEvent the first time someone listens to it. Triggering a name nobody
 * registered does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RLEEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEngine.Events.UnityEvent> eventDictionary;
    private static RLEEventManager eventManager;

    /// <summary>
    /// Searches with FindObjectOfType when the cached manager is null or destroyed. If none is
    /// found it logs an error and returns null, and the static methods then throw.
    /// </summary>
    public static RLEEventManager instance
    {
        get
        {
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(RLEEventManager)) as RLEEventManager;
                if (!eventManager)
                {
                    Debug.LogError("There needs to be on active " + "RLEEventManager script on a GameObject in your scene.");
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
            eventDictionary = new Dictionary<string, UnityEngine.Events.UnityEvent>();
        }
    }

    public static void StartListening(string eventName, UnityEngine.Events.UnityAction listener)
    {
        UnityEngine.Events.UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            // UnityEvent keeps duplicates, so registering the same listener twice makes it run
            // twice per trigger.
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEngine.Events.UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityEngine.Events.UnityAction listener)
    {
        // Checks the cached field instead of instance, so unsubscribing when no manager was ever
        // found or it is already destroyed returns without a scene search.
        if (eventManager == null) return;
        UnityEngine.Events.UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEngine.Events.UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }

}

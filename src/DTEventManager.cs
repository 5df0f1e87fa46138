/*
 * Provides a scene-wide event hub keyed by name: listeners register a UnityAction under a string,
 * and TriggerEvent invokes every action registered under that name. The static methods reach the
 * dictionary through a singleton found on first use, so an active DTEventManager must exist in the
 * scene before the first call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DTEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static DTEventManager eventManager;

    public static DTEventManager instance
    {
        get
        {
            // The first access searches the scene and initialises the dictionary; if no manager is
            // found it logs an error and returns null.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(DTEventManager)) as DTEventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be on active DTEventManager script on a GameObject in your scene.");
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
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            // The first listener for a name creates its UnityEvent, so a name no one has listened
            // to is never stored.
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Returns when no instance was ever resolved, so removing a listener does not start the
        // scene search.
        if (eventManager == null) return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        // Names with no registered listeners are ignored.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}

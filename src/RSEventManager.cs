/*
 * Keeps a scene-wide table from event name to UnityEvent behind a static lookup. instance finds
 * the RSEventManager once, creates the table and caches it, and the static methods add, remove and
 * fire listeners by name. An RSEventManager must be in the scene before StartListening or
 * TriggerEvent run, since both go through instance.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class RSEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static RSEventManager eventManager;

    public static RSEventManager instance
    {
        get
        {
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(RSEventManager)) as RSEventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be on active RSEventManager script on a GameObject in your scene.");
                }

                else
                {
                    eventManager.Init();
                }
            }

            return eventManager;
        }
    }

    private void Init()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;

        // The first listener for a name creates its UnityEvent and later ones are appended to it,
        // so triggering that name calls all of them.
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
        // Checks the cached field rather than instance, so unsubscribing when no manager was found
        // or it was destroyed returns without a scene search or error log.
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

        // Names that nobody has subscribed to are ignored.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}

/*
 * Keeps one table from event name to UnityEvent so components can subscribe to, unsubscribe from
 * and raise named events without holding references to each other. Every static call reaches the
 * table through the instance property, which finds the manager in the scene on first use and
 * creates its dictionary there. StopListening is the exception: it does nothing if no manager has
 * been found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class OSTTEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static OSTTEventManager eventManager;

    public static OSTTEventManager instance
    {
        get
        {
            // Unity's bool test also treats a destroyed manager as missing, so a new scene search
            // is made in that case.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(OSTTEventManager)) as OSTTEventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be on active OSTTEventManager script on a GameObject in your scene.");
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
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Checks the cached field instead of instance, so unsubscribing during teardown, when the
        // manager may already be gone, skips the scene search and its error log.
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
        // Unknown names are ignored, so raising an event nobody has subscribed to does nothing.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}

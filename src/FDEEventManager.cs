/*
 * Keeps named events that take no arguments, which callers subscribe to, unsubscribe from and fire
 * through static methods. All of them share one dictionary held by a component in the scene. That
 * component is found with FindObjectOfType on first use and then cached, and its dictionary is
 * created at that point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Events keyed by name for the FDE scene; the manager is found in the scene on first use.
/// </summary>
public class FDEEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;
    static FDEEventManager eventManager;

    public static FDEEventManager instance
    {
        get
        {
            // Unity's overloaded bool test treats a destroyed component as missing, so the scene
            // search runs again once the cached manager has been destroyed.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(FDEEventManager)) as FDEEventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be on active FDEEventManager script on a GameObject in your scene.");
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
        // The first listener for a name creates that name's UnityEvent, and later listeners are
        // added to the same event.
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
        // Checks the cached field rather than instance, so stopping while no manager is cached
        // returns without starting a scene search.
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
        // Triggering a name that no one has listened to does nothing.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}

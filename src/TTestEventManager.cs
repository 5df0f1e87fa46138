/*
 * Provides a name-keyed event hub. Static methods reach a single scene instance that is found
 * lazily and cached. StartListening creates a UnityEvent the first time a name gets a listener.
 * TriggerEvent invokes every listener for a name and does nothing for names with no listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TTestEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static TTestEventManager eventManager;

    /// <summary>
    /// The first access searches the scene and initialises the dictionary. If no component exists
    /// it logs an error and returns null, and callers that then read eventDictionary throw
    /// NullReferenceException.
    /// </summary>
    public static TTestEventManager instance
    {
        get
        {
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(TTestEventManager)) as TTestEventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be on active TTestEventManager script on a GameObject in your scene.");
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
        // Guards against replacing an existing dictionary, so listeners survive repeated Init
        // calls.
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
        // Checks the cached field rather than instance, so stopping never starts a scene search.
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
        // Unregistered names are ignored, so triggering before anyone listens is silently lost.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}

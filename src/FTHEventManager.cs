/*
 * Maps event names to no-argument UnityEvents so that objects can subscribe, unsubscribe and fire
 * events by string. The single manager is found in the scene on first access, and its dictionary
 * is created then. TriggerEvent on a name nobody has subscribed to does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;
 
 public class FTHEventManager: MonoBehaviour
 {
    private Dictionary<string, UnityEvent> eventDictionary;
    private static FTHEventManager eventManager;
    public static FTHEventManager instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed manager as missing, which
            // triggers a fresh search.
            if (!eventManager)
            {
                eventManager = FindObjectOfType (typeof(FTHEventManager)) as FTHEventManager;
                if (!eventManager)
                {
                    Debug.LogError ("There needs to be on active FTHEventManager script on a GameObject in your scene.");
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
        // Subscribing to an unknown name creates its event, so listeners can register before
        // anything fires it.
        if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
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
         // Checks the cached field rather than the property, so teardown never searches the scene
         // or logs an error when no manager was found.
         if (eventManager == null) return;
         UnityEvent thisEvent = null;
         if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
         {
             thisEvent.RemoveListener (listener);
         }
     }
     public static void TriggerEvent (string eventName)
     {
         UnityEvent thisEvent = null;
         if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
         {
             thisEvent.Invoke();
         }
     }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This manager allows for event-based function calling. The trigger must call the specified function.
/// </summary>
public class BDEEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;
    private static BDEEventManager eventManager;



    // Singleton property
    public static BDEEventManager instance
    {
        get
        {
            // The scene instance is found once and cached, and Init runs only when one is found,
            // so the dictionary exists before any listener is added.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(BDEEventManager)) as BDEEventManager;
                if (!eventManager)
                {
                    // The getter then returns null, and the callers below throw when they reach
                    // eventDictionary.
                    Debug.LogError("There needs to be on active BDEEventManager script on a GameObject in your scene.");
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



    // adds an event listener with call back function to the dictionary
    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        // The first listener for a name creates its UnityEvent and later ones join it. Names are
        // case-sensitive keys.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener); // this is the default unity function
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }




    /// <summary>
    /// Removes the event listener with the specified event name and listener.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    /// <param name="listener">Listener.</param>
    public static void StopListening(string eventName, UnityAction listener)
    {
        // This checks the cached field rather than instance, so stopping with no manager never
        // searches the scene or logs an error.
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

    /// <summary>
    /// Triggers the event with the given name.
    /// </summary>
    /// <param name="eventName">Event name.</param>
    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        // Unknown names are ignored, and all listeners run synchronously inside this call.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke(); // get all the functions that are attached to the event through the dictionary, and call their functions
        }
    }
}

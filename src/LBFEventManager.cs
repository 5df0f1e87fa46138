using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This class is mostly from https://www.reddit.com/r/gamedev/comments/2nbz5s/help_me_to_create_just_a_simple_event_system/
///    ... or, Infallible Code Academy has a similar event manager that swaps gameObjects
///    
/// </summary>
public class LBFEventManager : MonoBehaviour
{

    private Dictionary<string, UnityEvent> eventDictionary;

    private static LBFEventManager eventManager;

    public static LBFEventManager instance
    {
        get
        {
            // When no manager is in the scene, an error is logged and null is returned, so the
            // static calls below would then throw.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(LBFEventManager)) as LBFEventManager;

                if (!eventManager)
                {
                    Debug.LogError("There needs to be on active LBFEventManager script on a GameObject in your scene.");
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
        // The first listener for a name creates that event. Later listeners are added to the
        // existing event.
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

    /// <summary>
    /// previous version cut off the event dictionary, so when the scene was changed
    /// and we stopped listening we couldn't start listening for the same thing while
    /// staying in the same scene! Simply remove the listener now.
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="listener"></param>
    public static void StopListening(string eventName, UnityAction listener)
    {
        //if instance == null means the gameObject is destroyed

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
        // Triggering an unknown name does nothing.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}

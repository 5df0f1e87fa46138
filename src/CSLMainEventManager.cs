/*
 * Gives the scene a string-keyed event bus. A static accessor finds the single CSLMainEventManager
 * in the scene on first use and creates its dictionary. Each event name maps to one UnityEvent
 * that collects its parameterless listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class CSLMainEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;
    
    private static CSLMainEventManager eventManager;
    
    public static CSLMainEventManager instance
    {
        get
        {
            // The scene search runs only while the cached reference is null; if no manager exists,
            // an error is logged and null is returned, so callers need an active manager in the
            // scene.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof (CSLMainEventManager)) as CSLMainEventManager;
                
                if (!eventManager)
                {
                    Debug.LogError ("There needs to be on active CSLMainEventManager script on a GameObject in your scene.");
                }
                else
                {
                    eventManager.Init (); 
                }
            }
            
            return eventManager;
        }
    }

    void Init ()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    /// <summary>
    /// The first listener for a name creates that name's UnityEvent; later listeners are added to
    /// the same event, so one name can have many listeners.
    /// </summary>
    public static void StartListening (string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
        {
            thisEvent.AddListener (listener);
        } 
        else
        {
            thisEvent = new UnityEvent ();
            thisEvent.AddListener (listener);
            instance.eventDictionary.Add (eventName, thisEvent);
        }
    }

    public static void StopListening (string eventName, UnityAction listener)
    {
        // Returns early when no manager has been cached, so unsubscribing never starts the scene
        // search or logs the error.
        if (eventManager == null) return;
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
        {
            thisEvent.RemoveListener (listener);
        }
    }

    /// <summary>
    /// A name with no registered listeners is silently ignored; nothing is created for it.
    /// </summary>
    public static void TriggerEvent (string eventName)
    {
        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue (eventName, out thisEvent))
        {
            thisEvent.Invoke ();
        }
    }
}

/*
 * A scene-wide event hub keyed by string: listeners subscribe to a name, and TriggerEvent invokes
 * every listener under that name. The static instance property finds the XSEEventManager in the
 * scene on first use, creates its dictionary and caches it. StartListening and TriggerEvent go
 * through instance; StopListening first checks the cached field. A name's UnityEvent is created
 * the first time anyone listens to it and is kept after its last listener leaves. Triggering a
 * name with no listeners does nothing.
 */
#pragma warning disable 0649
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class XSEEventManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> eventDictionary;

    private static XSEEventManager eventManager;

    public static XSEEventManager instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed manager as missing, so a new search runs
            // once the cached one is gone.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(XSEEventManager)) as XSEEventManager;

                if (!eventManager)
                {
                    // When none is found, null is returned and the static methods below
                    // dereference it.
                    Debug.LogError("There needs to be on active XSEEventManager script on a GameObject in your scene.");
                }
                else
                {
                    eventManager.Init();
                }

            }

            return eventManager;
        }
    }

    /// <summary>
    /// Initializes the Event Dictionary
    /// </summary>
    void Init()
    {
        // The guard keeps existing subscriptions if Init runs again on the same manager.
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
        // Checks the cached field rather than instance, so unsubscribing during teardown does not
        // start a new search or log an error once the manager is gone.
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

        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }


    }
}
#pragma warning restore 0649

/*
 * A string-keyed event hub. The static StartListening, StopListening and TriggerEvent all go
 * through one TDEEventManager, found in the scene on first use. Its dictionary maps each name to a
 * single UnityEvent. The first listener for a name creates that name's event, and triggering a
 * name with no registered listener does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TDEEventManager : MonoBehaviour
{
    private Dictionary <string, UnityEvent> eventDictionary;

    private static TDEEventManager eventManager;

    public static TDEEventManager instance
    {
        get
        {
            // Unity's overloaded bool check also treats a destroyed instance as missing, which
            // starts a new scene search and Init.
            if ( !eventManager )
            {
                eventManager = FindObjectOfType ( typeof ( TDEEventManager ) ) as TDEEventManager;

                if ( ! eventManager )
                {
                    Debug.LogError ( "There needs to be on active TDEEventManager script on a GameObject in your scene." );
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
        if ( eventDictionary == null )
        {
            eventDictionary = new Dictionary<string, UnityEvent>();
        }
    }

    public static void StartListening ( string eventName, UnityAction listener )
    {
        UnityEvent thisEvent = null;
        if ( instance.eventDictionary.TryGetValue ( eventName, out thisEvent ) )
        {
            thisEvent.AddListener ( listener );
        }
        else
        {
            thisEvent = new UnityEvent ();
            thisEvent.AddListener ( listener );
            instance.eventDictionary.Add ( eventName, thisEvent );
        }
    }

    public static void StopListening ( string eventName, UnityAction listener )
    {
        // Returns early when no instance has been cached, so unsubscribing never starts the scene
        // search or logs the error.
        if ( eventManager == null ) return;
        UnityEvent thisEvent = null;
        if ( instance.eventDictionary.TryGetValue ( eventName, out thisEvent ) )
        {
            thisEvent.RemoveListener ( listener );
        }
    }

    public static void TriggerEvent( string eventName )
    {
        UnityEvent thisEvent = null;
        if ( instance.eventDictionary.TryGetValue ( eventName, out thisEvent ) )
        {
            thisEvent.Invoke ();
        }
    }
}

/*  Unity generic event manager based on observer pattern. NDE stands for 
 *  Normal Distribution Explorer.
 *  This works really well when there are no params passed with the event.*/

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Events are keyed by name string, and a listener only receives an event whose name matches
/// exactly.
/// </summary>
public class NDEEventManager : MonoBehaviour {
	private Dictionary <string, UnityEvent> eventDictionary;
	private static NDEEventManager eventManager;

    public static NDEEventManager instance
    {
		get
        {
			// On first access this searches the scene and initialises the dictionary. If no
			// manager is found, it logs an error and returns null.
			if (!eventManager){
				eventManager = FindObjectOfType (typeof (NDEEventManager)) as NDEEventManager;

				if (!eventManager) {
					Debug.LogError ("There needs to be on active NDEEventManager script on a GameObject in your scene.");
				} else {
					eventManager.Init (); 
				}
			}

			return eventManager;
		}
	}

	void Init(){
		if (eventDictionary == null){
			eventDictionary = new Dictionary<string, UnityEvent>();
		}
	}

	public static void StartListening(string eventName, UnityAction listener){
		UnityEvent thisEvent = null;
		// The first listener for a name creates that name's event, and later listeners are added
		// to the same event.
		if (instance.eventDictionary.TryGetValue (eventName, out thisEvent)) {
            thisEvent.AddListener (listener);
		} else {
            thisEvent = new UnityEvent ();
            thisEvent.AddListener (listener);
            instance.eventDictionary.Add(eventName, thisEvent);
		}
	}

	public static void StopListening(string eventName, UnityAction listener){
        // If the manager was never created or has already been destroyed, this returns without
        // touching it. That makes it usable from OnDisable during scene teardown.
        if (eventManager == null) {
            return;
        } else {
            UnityEvent thisEvent = null;
            if (instance.eventDictionary.TryGetValue (eventName, out thisEvent)) {
                thisEvent.RemoveListener (listener);
            }
        }
	}

	/// TRIGGER FUNCTIONS ///
	//Will call to all listeners *dependent on time in activity hierarchy. Might need to use parent tree call order to adjust timing.
	public static void TriggerEvent(string eventName){
		UnityEvent thisEvent = null;
		// Triggering a name that has no listeners does nothing.
		if(instance.eventDictionary.TryGetValue(eventName, out thisEvent)){
			thisEvent.Invoke();
		}
	}
}

/*
 * Routes named parameterless events between scene objects through one static dictionary of
 * UnityEvents that lives on the single CIEventManager found in the scene. The dictionary is
 * created the first time instance finds the manager.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;


public class CIEventManager : MonoBehaviour
{
	private Dictionary<string, UnityEvent> eventDictionary;
	
	private static CIEventManager eventManager;

	/// <summary>
	/// <para> Allows access to the eventManager by using 'CIEventManager.instance'.</para> 
	/// <para>For example, to start listening for an event, you would call:</para> 
	/// <example>CIEventManager.instance.StartListening("EventName", FunctionName);</example>
	///</summary>
	public static CIEventManager instance
	{
		get
		{
			if (!eventManager)
			{
				// The manager is looked up only on first access and then cached in the static
				// field.
				eventManager = FindObjectOfType(typeof(CIEventManager)) as CIEventManager;

				if (!eventManager)
				{
					Debug.LogError("There needs to be on active CIEventManager script on a GameObject in your scene.");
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
			// The first listener for a name creates that name's event. Adding the same listener
			// twice leaves it registered twice.
			thisEvent = new UnityEvent();
			thisEvent.AddListener(listener);
			instance.eventDictionary.Add(eventName, thisEvent);
		}
	}
	public static void StopListening(string eventName, UnityAction listener)
	{
		// Returns before instance is read, so unsubscribing never starts a scene search.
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
		// Names with no listeners registered are ignored.
		if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
		{
			thisEvent.Invoke();
		}
	}
	
}

/*
 * Broadcasts the Autofill event through FTHEventManager when doAutofill is called.
 */
using UnityEngine;

public class FTHAutofill: MonoBehaviour
{

	public void doAutofill()
	{
		FTHEventManager.TriggerEvent("Autofill");
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Autofill : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    public delegate void AutoFillEvent();

    /// <summary>
    /// The event is static, so listeners subscribe without a reference to any Autofill instance.
    /// </summary>
    public static event AutoFillEvent autoFill;

    public bool inFrequencyView;
    public bool waitingForAutofillCompletetion;

    public void callAutoFill()
    {
        if(autoFill != null)
        { // ensure that autoFill is not null
            autoFill();
        }
    }

    // Update is called once per frame
    public void Update()
    {
    }

    public void disableInteractable(float seconds)
    {
        StartCoroutine(disableInteractableCoroutine(seconds));
    }

    public IEnumerator disableInteractableCoroutine(float seconds)
    {
        // The flag stays true for the given number of seconds.
        waitingForAutofillCompletetion = true;
        yield return new WaitForSeconds(seconds);
        waitingForAutofillCompletetion = false;
    }
}

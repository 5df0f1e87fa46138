/*
 * Keeps the attached button disabled from Start until CLTEventManager raises "OnNewPopulation",
 * then enables it. The subscription exists only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TakeSampleButton : MonoBehaviour
{
    private Button _takeSampleButton;

    private void OnEnable()
    {
        CLTEventManager.StartListening("OnNewPopulation", setButtonInteractable);
    }

    private void OnDisable()
    {
        CLTEventManager.StopListening("OnNewPopulation", setButtonInteractable);
    }

    private void Start()
    {
        // The button is taken from this GameObject, so the component must sit beside a Button.
        _takeSampleButton = GetComponent<Button>();
        _takeSampleButton.interactable = false;
    }

    private void Update()
    { 
        
    }

    private void setButtonInteractable()
    {
        _takeSampleButton.interactable = true;
    }

}

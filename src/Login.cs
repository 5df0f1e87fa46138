/*
 * Collects the child input fields by name in Awake. Tab moves focus to the selectable below the
 * current one, and for an input field it also places the caret.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Login : MonoBehaviour {
    public CSLEngineU cslEngineU;
    EventSystem system;
    List<InputField> _inputFieldsList = new List<InputField>();
    public Dictionary<string, InputField> inputFieldsDictionary = new Dictionary<string, InputField>();
    public Dictionary<string, string> inputData = new Dictionary<string, string>();

    // Use this for initialization
    void Awake () {
        addInputFieldsToDictionary();
    }
	
	void Start () {
        system = EventSystem.current;
    }
	
	// Update is called once per frame
	void Update () {
        useTabToNavigate();
	}

    public void addInputFieldsToDictionary()
    {
        // Each field name becomes a key. Two fields with the same name, or a second call, make
        // Dictionary.Add throw.
        _inputFieldsList.AddRange(GetComponentsInChildren<InputField>());
        foreach (InputField field in _inputFieldsList)
        {        
            inputFieldsDictionary.Add(field.name, field);
        }
    }

    public void getInputData()
    {
        // Only empties inputData; nothing is read from the fields here.
        inputData.Clear();
    }

    private void useTabToNavigate()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            GameObject current = system.currentSelectedGameObject;
            Selectable currentSelectable = current != null ? current.GetComponent<Selectable>() : null;

            // Nothing happens when no object is selected or the selected one has no Selectable.
            if (currentSelectable != null)
            {
                // Navigation only goes down, so Tab on the bottom field, with nothing below it,
                // keeps the selection where it is.
                Selectable nextSelectable = currentSelectable.GetComponent<Selectable>().FindSelectableOnDown();

                if (nextSelectable != null)
                {
                    InputField inputfield = nextSelectable.GetComponent<InputField>();

                    if (inputfield != null)
                    {
                        inputfield.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret
                    }

                    system.SetSelectedGameObject(nextSelectable.gameObject, new BaseEventData(system));
                }
            }
        }
    }
}

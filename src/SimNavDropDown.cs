/*
 * Loads the locale prefab named by the text of the dropdown's currently selected option.
 */
using UnityEngine;

using UnityEngine.UI;

public class SimNavDropDown : MonoBehaviour
{
    [SerializeField] Dropdown _dropdown;

    [SerializeField] MasterDirector _masterDirector;

    public void loadLocale()
    {
        _masterDirector.loadLocalePrefab(_dropdown.options[_dropdown.value].text);
    }
}

/*
 * Loads the locale prefab named in the inspector through MasterDirector, then hides the navigation
 * buttons.
 */
using UnityEngine;

public class SimNavButton : MonoBehaviour
{
    [SerializeField] CloseNavigatonButton _closeNavButton;
    [SerializeField] MasterDirector _masterDirector;
    [SerializeField] string localeName;

    public void loadLocale()
    {
        _masterDirector.loadLocalePrefab(localeName);
        _closeNavButton.hideNavButtons();
    }
}

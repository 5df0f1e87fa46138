/*
 * At Start, adds this object's TextMeshProUGUI or Image to the matching list on a ThemeManager,
 * chosen by themeID, so that later theme changes recolour it. The manager is looked up by the
 * GameObject name "ThemeManager". If no object has that name, the serialized _themeManager field
 * is used as set. When that is also null, only a message is printed.
 */
#pragma warning disable 649
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ThemeRegisterer : MonoBehaviour
{
    public enum ThemeID
    {
        TEXT,
        BACKGROUND
    }
    [SerializeField] ThemeManager _themeManager;

    public ThemeID themeID;

    // Start is called before the first frame update
    void Start()
    {
        GameObject themeManagerGameObject = GameObject.Find("ThemeManager");

        if(themeManagerGameObject != null)
        {
            _themeManager = themeManagerGameObject.GetComponent<ThemeManager>();
        }

        if(_themeManager != null)
        {
            registerToThemeManager();
        }
        else
        {
            print("No theme manager in scene.");
        }
    }

    private void registerToThemeManager()
    {
        // Each call appends without checking for an existing entry; any other ThemeID value would
        // add nothing.
        switch(themeID)
        {
            case ThemeID.TEXT:
                _themeManager.textMeshProObjects.Add(GetComponent<TextMeshProUGUI>());
                break;
            // BACKGROUND entries go into backgroundPanelImages and take theme colour index 2
            // (ThemeColorKey.BACKGROUND).
            case ThemeID.BACKGROUND:
                _themeManager.backgroundPanelImages.Add(GetComponent<Image>());
                break;
        }
    }
}
#pragma warning restore 649

#pragma warning disable 649 // NEVER ASSIGNED WARNING
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recolours registered UI elements. Keys 1, 2 and 3 apply Theme1, Theme2 and Theme3.
/// </summary>
public class ThemeManager : MonoBehaviour
{
    // Themes
    public List<Color> Theme1, Theme2, Theme3;

    public List<Color> currentTheme;

    // Objects
    public List<TextMeshProUGUI> textMeshProObjects;
    public List<Image> panelImages; // SOME PANELS' IMAGES
    public List<Image> backgroundPanelImages; // BACKGROUND PANEL IMAGES (MOSTLY THE SUPPLEMENTAL GRAPHS)
    public List<Image> buttonBackgroundImages;
    public List<Image> buttonIconImages;

    void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            setTheme(Theme1);
        }

        if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            setTheme(Theme2);
        }

        if(Input.GetKeyDown(KeyCode.Alpha3))
        {
            setTheme(Theme3);
        }
    }

    /// <summary>
    /// A theme needs at least five colours: 0 text, 1 panels, 2 background panels, 3 button
    /// backgrounds, 4 button icons. A shorter list throws as soon as a non-empty group reaches a
    /// missing index.
    /// </summary>
    private void setTheme(List<Color> theme)
    {
        currentTheme = theme;

        // Text Objects
        foreach(var text in textMeshProObjects)
        {
            text.color = theme[(int)ThemeColorKey.TEXT]; // Text color

        }

        // Panel Objects
        foreach(var panel in panelImages)
        {
            panel.color = theme[(int)ThemeColorKey.PANEL]; // Panel color
        }

        // Background Panel
        foreach(var panel in backgroundPanelImages)
        {
            panel.color = theme[(int)ThemeColorKey.BACKGROUND];
        }

        // Button Backgrounds
        foreach(var button in buttonBackgroundImages)
        {
            button.color = theme[(int)ThemeColorKey.BUTTON_BG];
        }

        // Button Icons
        foreach(var icon in buttonIconImages)
        {
            icon.color = theme[(int)ThemeColorKey.BUTTON_ICON];
        }

        // Raised only after every colour is set, so listeners reading currentTheme see the new
        // theme.
        CLTEventManager.TriggerEvent("SetTheme");
    }

}

/*
 * Recolours a fixed set of texts and images whenever the "SetTheme" event is raised, taking each
 * colour from the ThemeManager's current theme. Awake looks for a scene object named
 * "ThemeManager"; if there is none, the inspector-assigned reference is kept.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalThemeManager : MonoBehaviour
{

    [SerializeField]
    private ThemeManager _themeManager;
    [SerializeField]
    private List<TextMeshProUGUI> textMeshProObjects;
    [SerializeField]
    private List<Image> panelImages;
    [SerializeField]
    private List<Image> backgroundPanelImages;
    [SerializeField]
    private List<Image> buttonBackgroundImages;
    [SerializeField]
    private List<Image> buttonIconImages;

    private void Awake()
    {

        GameObject themeManagerGameObject = GameObject.Find("ThemeManager");
        if(themeManagerGameObject != null)
            _themeManager = themeManagerGameObject.GetComponent<ThemeManager>();
    }

    private void OnEnable()
    {
        CLTEventManager.StartListening("SetTheme", setTheme);
    }

    private void Update()
    {

    }


    void setTheme()
    {
        // Each list gets the theme colour at its ThemeColorKey index, so currentTheme must have an
        // entry for every key used below.
        List<Color> currentTheme = _themeManager.currentTheme;

        foreach(TextMeshProUGUI tmpObject in textMeshProObjects)
        {
            // Every listed text gets the same TEXT colour; an empty list is simply skipped.
            tmpObject.color = currentTheme[(int)ThemeColorKey.TEXT];
        }
        foreach (Image panelImage in panelImages)
        {
            panelImage.color = currentTheme[(int)ThemeColorKey.PANEL];
        }
        foreach (Image backgroundImage in backgroundPanelImages)
        {
            backgroundImage.color = currentTheme[(int)ThemeColorKey.BACKGROUND];
        }
        foreach (Image bgImage in buttonBackgroundImages)
        {
            bgImage.color = currentTheme[(int)ThemeColorKey.BUTTON_BG];
        }
        foreach (Image bgIcon in buttonIconImages)
        {
            bgIcon.color = currentTheme[(int)ThemeColorKey.BUTTON_ICON];
        }
    }
}

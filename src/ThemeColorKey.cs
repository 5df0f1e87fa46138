/// <summary>
/// Index of each colour in a theme list; the values must match ThemeManager.setTheme's order.
/// </summary>
public enum ThemeColorKey
{
    TEXT,        // 0
    PANEL,       // 1
    BACKGROUND,  // 2
    BUTTON_BG,   // 3
    BUTTON_ICON  // 4
}

using UnityEngine;

/// <summary>
/// Switches between the frequency-table and histogram views and broadcasts each change.
/// </summary>
public class SimDirectorFTH : MonoBehaviour
{
    public delegate void ChangeViewEvent ( ViewMode ViewMode );
    public static event ChangeViewEvent OnChangeView;

    public enum ViewMode
    {
        FREQUENCY_TABLE,
        HISTOGRAM
    }

    /// <summary>
    /// Static, so every component reads the same mode; it starts as FREQUENCY_TABLE, the first enum
    /// value.
    /// </summary>
    public static ViewMode viewMode;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void changeViewMode()
    {
        if ( viewMode == ViewMode.FREQUENCY_TABLE )
            viewMode = ViewMode.HISTOGRAM;
        else
            viewMode = ViewMode.FREQUENCY_TABLE;
        
        // Throws when nothing is subscribed, because the event is invoked without a null check.
        OnChangeView ( viewMode );
    }
}

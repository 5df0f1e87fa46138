/*
 * Fills a fixed array of legend entries from label and color lists by index and shows each entry
 * it writes; hideAllEntries hides all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PieGraphLegend : MonoBehaviour
{
    [SerializeField] public PieGraphLegendEntry[] entries;

    public void setLabels(List<string> labelList)
    {
        // A list longer than entries throws; entries past the list's length keep their old text
        // and visibility.
        for(int i = 0; i < labelList.Count; i++)
        {
            entries[i].setEntryText(labelList[i]);
            entries[i].show();
        }
    }

    public void setColors(List<Color> colors)
    {
        for (int i = 0; i < colors.Count; i++)
        {
            entries[i].setEntryColor(colors[i]);
            entries[i].show();
        }
    }

    public void hideAllEntries()
    {
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i].hide();
        }
    }
}

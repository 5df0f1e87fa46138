/*
 * Holds a serialized mask Image and a url string, both set in the inspector.
 */
#pragma warning disable 649

using UnityEngine;
using UnityEngine.UI;

public class WebsitePanel : MonoBehaviour
{
    [SerializeField] private Image _websitePanelMask;
    [SerializeField] private string url;
}
#pragma warning restore 649

/*
 * Shows the chosen distribution on the gallery button: the image at the same index as a
 * switched-on toggle lends its sprite, and the button becomes fully opaque. With several toggles
 * on, the last one wins; with none on, the button is unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class CLTSaver : MonoBehaviour
{
    [SerializeField]
    private Toggle[] _distributionToggles;

    [SerializeField]
    private Image[] _distributionImages;

    [SerializeField]
    private Image _genericGalleryButtonImage;

    [SerializeField]
    private CanvasGroup __genericGalleryButtonCanvasGroup;

    public void saveData()
    {
        for(int i = 0; i < _distributionToggles.Length; i++)
        {
            if (_distributionToggles[i].isOn == true)
            {
                _genericGalleryButtonImage.sprite = _distributionImages[i].sprite;

                __genericGalleryButtonCanvasGroup.alpha = 1;
            }
        }
    }
}

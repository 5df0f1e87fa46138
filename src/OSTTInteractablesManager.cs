/*
 * Switches the sample-taking controls on and off and fades their canvas group. setAllInteractables
 * touches only the take-sample button and the sample-size slider. The fade changes only alpha and
 * leaves the group's interactable flag as it is.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


    public class OSTTInteractablesManager : MonoBehaviour
    {

        public List<OSTTDataItem> activeDatItems;
        [SerializeField] private Button _takeSampleButton;
        [SerializeField] private Button _moveCameraButton;
        [SerializeField] private Slider _sampleSizeSlider;
        [SerializeField] private CanvasGroup _takeSampleCanvasGroup;
        [SerializeField] private OSTTSamplesGroup _osttSamplesGroup;

        public void setAllInteractables(bool isInteractable)
        {
            _takeSampleButton.interactable = isInteractable;
            _sampleSizeSlider.interactable = isInteractable;
        }

        public void setTakeSampleGroupVisibility(float alphaToSet)
        {
            // Tweens from the current alpha over 0.1 s, so a repeated call starts from wherever
            // the last fade left off.
            LeanTween.value(_takeSampleCanvasGroup.gameObject, _takeSampleCanvasGroup.alpha, alphaToSet, 0.1f)
                .setOnUpdate((float _a) =>
                {
                    _takeSampleCanvasGroup.alpha = _a;
                });
        }

    }

/*
 * Turns the t-test outcome into the short and long results texts, and fades the results panel and
 * its long-text section in and out. getResultsData fills the texts from TTestManager, the target
 * bin's mean and the significance slider. showResultsPanel enables the more-info toggle.
 * hideResultsPanel, which also runs on the ClearResultsText and ClearSupplementalGraphs events,
 * fades both parts out and disables the toggle.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

    public class OSTTResultsTranslator : MonoBehaviour
    {

        [SerializeField] private TTestManager _tTestManager;
        [SerializeField] private TextMeshProUGUI _shortResultsText;
        [SerializeField] private TextMeshProUGUI _longResultsText;
        [SerializeField] private TextMeshProUGUI _rejectTextVeryShort;
        [SerializeField] private Slider _sigLevelSlider;
        [SerializeField] private Dropdown _equalityDropdown;
        [SerializeField] private CanvasGroup _resultsPanelCanvasGroup;
        [SerializeField] private CanvasGroup _longResultsCanvasGroup;
        private bool _moreInfoButtonIsEnabled = false;
        private bool _longResultsIsShowing = false;
        private string _sampleMean;
        private string _sigLevelPercentage;
        private string _rejectHypStringShort;
        private string _rejectHypStringLong;


        private void OnEnable()
        {
            // Both events map to the same handler. Subscribing goes through OSTTEventManager's
            // instance, so an active manager must exist in the scene.
            OSTTEventManager.StartListening("ClearResultsText", hideResultsPanel);
            OSTTEventManager.StartListening("ClearSupplementalGraphs", hideResultsPanel);
        }

        private void OnDisable()
        {
            OSTTEventManager.StopListening("ClearResultsText", hideResultsPanel);
            OSTTEventManager.StopListening("ClearSupplementalGraphs", hideResultsPanel);
        }

        public void getResultsData(bool rejectNullHypothesis)
        {
            // Rounds to two decimals: 12.3456 becomes 1234.56, rounds to 1235 and divides back to
            // 12.35. Mathf.Round sends exact halves to the even integer.
            _sampleMean = (Mathf.Round(_tTestManager.targetSampleBin.meanLineManager.realMean * 100f) / 100f).ToString();
            // Treats the slider value as a fraction and shows it as a percent with one decimal:
            // 0.025 × 1000 = 25, then 25 / 10 = 2.5, giving "2.5%".
            _sigLevelPercentage = (Mathf.Round(_sigLevelSlider.value * 1000f) / 10f).ToString() + "%";


            if (rejectNullHypothesis)
            {
                _rejectTextVeryShort.text = "REJECT";
                _rejectHypStringShort = "CAN reject the null hypothesis.";
                _rejectHypStringLong = "the result is significant, thus we CAN reject the null hypothesis";
            }
            else
            {
                _rejectTextVeryShort.text = "CANNOT \n REJECT";
                _rejectHypStringShort = "CANNOT reject the null hypothesis.";
                _rejectHypStringLong = "the result is not significant, thus we CANNOT reject the null hypothesis";
            }




            // The t-score and p-value are scaled as doubles, cast to float and rounded to two
            // decimals in the same way as the mean.
            string shortResult
                = "T-Score: " + Mathf.Round((float)(_tTestManager.TScore * 100d)) / 100f
                + "\nP-Value: " + Mathf.Round((float)(_tTestManager.PValue * 100d)) / 100f
                + "\n" + _rejectHypStringShort;

            // Uses TextMeshPro rich-text color tags, so the mean, the significance level and the
            // conclusion each show in their own color.
            string longResult
                = "If the probability that the " +
                "<color=#00B89BFF> sample mean equals " + _sampleMean + "</color> " +
                "given that the null hypothesis is true " +
                "<color=#FBAB18FF> is less than  " + _sigLevelPercentage + "</color>, " +
                "<color=#00ABC4FF>" + _rejectHypStringLong + "</color>";


            _shortResultsText.text = shortResult;
            _longResultsText.text = longResult;
        }

        public void resetText()
        {
            // Clears only the verdict and the long text; the short results text keeps its last
            // value.
            _rejectTextVeryShort.text = string.Empty;
            _longResultsText.text = string.Empty;
        }

        public void showResultsPanel()
        {
            LeanTween.value(_resultsPanelCanvasGroup.gameObject, _resultsPanelCanvasGroup.alpha, 1f, 0.1f)
                .setOnUpdate((float _a) =>
                {
                    _resultsPanelCanvasGroup.alpha = _a;
                });

            _moreInfoButtonIsEnabled = true;
        }

        public void hideResultsPanel()
        {
            LeanTween.value(_resultsPanelCanvasGroup.gameObject, _resultsPanelCanvasGroup.alpha, 0f, 0.1f)
                .setOnUpdate((float _a) =>
                {
                    _resultsPanelCanvasGroup.alpha = _a;
                });

            // Closing the panel also disables the more-info toggle and hides the long text, so the
            // long section cannot stay visible over a hidden panel.
            _moreInfoButtonIsEnabled = false;

            hideLongResults();
        }

        public void toggleLongResultsText()
        {
            // Acts only while the panel is shown, that is, after showResultsPanel and before the
            // next hideResultsPanel.
            if (_moreInfoButtonIsEnabled)
            {
                if (!_longResultsIsShowing)
                {
                    showLongResults();
                }
                else
                {
                    hideLongResults();
                }
            }

        }

        private void showLongResults()
        {
            LeanTween.value(_longResultsCanvasGroup.gameObject, _longResultsCanvasGroup.alpha, 1f, 0.1f)
                .setOnUpdate((float _a) =>
                {
                    _longResultsCanvasGroup.alpha = _a;
                });

            _longResultsIsShowing = true;
        }

        private void hideLongResults()
        {
            LeanTween.value(_longResultsCanvasGroup.gameObject, _longResultsCanvasGroup.alpha, 0f, 0.1f)
                .setOnUpdate((float _a) =>
                {
                    _longResultsCanvasGroup.alpha = _a;
                });

            _longResultsIsShowing = false;
        }
    }

/*
 * Holds one sample of data items and shows it either as the items themselves or as a bar-graph
 * histogram. A click while the bin is interactable hides the other bins, highlights this one, asks
 * its mean-line manager for the sample mean and switches to the bar view. It then builds the
 * t-distribution for the sample size and sets the null-hypothesis text. When the mean-line manager
 * raises OnSetMean, onSetMean computes the standard deviation and recentres the population-mean
 * slider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


    public class OSTTSampleBin : MonoBehaviour
    {
        TTestManager _tTestManager;
        [SerializeField] private OSTTTDistributionGenerator _tDistributionGenerator;
        public OSTTSamplesGroup _osttSamplesGroup;
        [SerializeField] private OSTTCameraMovement _osttCameraMovement;
        private OSTTInteractablesManager _interactablesManager;
        [SerializeField] private OSTTPopulationMeanSliderManager _popMeanSliderManager;
        [SerializeField] WMG_Axis_Graph _barGraph;
        public WMG_Series series;
        public OSTTSampleMeanLineManager meanLineManager;
        [SerializeField] ObveNex.FreqTable _frequencyTable;
        [SerializeField] CanvasGroup _canvasGroup;
        [SerializeField] CanvasGroup _barGraphCanvasGroup;
        [SerializeField] CanvasGroup _meanGraphCanvasGroup;
        [SerializeField] private Image _image;
        [SerializeField] private Outline _outline;
        public Slider popMeanSlider;
        public List<GameObject> sample = new List<GameObject>();
        /// <summary>
        /// Keys are the objects passed as clone to highlightOriginal and unhighlightOriginal;
        /// values are the items whose highlighter those methods switch.
        /// </summary>
        public Dictionary<GameObject, GameObject> clonesAndOriginals = new Dictionary<GameObject, GameObject>();
        /// <summary>
        /// Alpha restored on the sample's items when they fade back in.
        /// </summary>
        float dataItemOrigAlpha = 0.6f;
        /// <summary>
        /// Gates onPointerDown and is set through setInteractable.
        /// </summary>
        [SerializeField] bool _isInteractable = false;
        /// <summary>
        /// True while the bar graph is shown. analyzeBin does nothing then, so another click on an
        /// analysed bin goes straight to the t-distribution step.
        /// </summary>
        bool _isBarGraphView = false;
        public bool isHighlighted;
        public float standardDeviation;
        [SerializeField] private Color _highlightColor;
        [SerializeField] private Color _interactableColor;
        [SerializeField] private Color _notInteractableColor;
        public delegate void SetText();
        /// <summary>
        /// Must be assigned before the bin is clicked, because SetNullHypText invokes it directly
        /// and invoking an unassigned delegate throws NullReferenceException.
        /// </summary>
        public SetText setNullHypText;

        public ObveNex.FreqTable FrequencyTable { get => _frequencyTable; set => _frequencyTable = value; }

        private void OnEnable()
        {
            OSTTEventManager.StartListening("OnSetMean", onSetMean);
            // Finds the manager objects by scene name and replaces any inspector values.
            // GameObject.Find sees only active objects, so these objects must exist and be active
            // when the bin is enabled.
            _osttSamplesGroup = GetComponentInParent<OSTTSamplesGroup>();
            _tDistributionGenerator = GameObject.Find("tDistributionGroup").GetComponent<OSTTTDistributionGenerator>();
            _tTestManager = GameObject.Find("RunTTestButton").GetComponent<TTestManager>();
            _osttCameraMovement = GameObject.Find("MainPanel").GetComponent<OSTTCameraMovement>();
            _interactablesManager = GameObject.Find("InteractablesManager").GetComponent<OSTTInteractablesManager>();
        }

        private void OnDisable()
        {
            OSTTEventManager.StopListening("OnSetMean", onSetMean);
        }

        public void onPointerDown()
        {
            if (_isInteractable)
            {
                // Order matters: analyzeBin starts the mean calculation, then
                // generateTDistribution makes this bin the t-test target before the
                // null-hypothesis text is set.
                analyzeBin();
                generateTDistribution();
                SetNullHypText();
            }
        }

        private void analyzeBin()
        {
            if (!_isBarGraphView)
            {
                // Raising ClearSupplementalGraphs closes the results panel through
                // OSTTResultsTranslator's listener before the new bin is shown.
                OSTTEventManager.TriggerEvent("ClearSupplementalGraphs");
                OSTTEventManager.TriggerEvent("AnalyzingNewBin");
                _osttSamplesGroup.hideAllBinsExcept(gameObject);
                highlight();
                // Starts a coroutine. The mean goes into realMean, and OnSetMean is raised only
                // once the mean lines are placed, which is when onSetMean runs.
                meanLineManager.getGraphMean();
                setBarGraphView();
                _osttCameraMovement.moveCameraToPos2AndEnableButton();
                // The sampling controls are turned off and faded out while a bin is being
                // analysed.
                _interactablesManager.setAllInteractables(false);
                _interactablesManager.setTakeSampleGroupVisibility(0f);
            }
        }

        public void toggleView()
        {
            // Skipped for an inactive bin, so a hidden bin keeps its current view.
            if (gameObject.activeInHierarchy)
            {
                if (!_isBarGraphView)
                {
                    setBarGraphView();
                }
                else
                {
                    setBinView();
                }
            }
        }

        public void setBarGraphView()
        {
            // Counts are rebuilt before the graph fades in, so the graph shows the current sample.
            getBarGraphData();
            fadeOutDataItems();
            fadeInBarGraph();
            _isBarGraphView = true;
        }

        public void setBinView()
        {
            fadeOutBarGraph();
            fadeInDataItems();
            _isBarGraphView = false;
        }

        private void fadeOutDataItems()
        {
            for (int i = 0; i < sample.Count; i++)
            {
                // Each item is tweened on its own over 0.1 s; fadeInDataItems brings it back to
                // dataItemOrigAlpha, not to 1.
                LeanTween.alpha(sample[i], 0f, 0.1f);

            }
        }

        private void fadeInDataItems()
        {
            for (int i = 0; i < sample.Count; i++)
            {
                LeanTween.alpha(sample[i], dataItemOrigAlpha, 0.1f);
            }
        }

        public void fadeOutSampleBin()
        {
            LeanTween.value(_canvasGroup.gameObject, _canvasGroup.alpha, 0f, 0.1f)
                       .setOnUpdate((float _a) =>
                       {
                           _canvasGroup.alpha = _a;
                       });

            fadeOutDataItems();
        }

        public void fadeInSampleBin()
        {
            LeanTween.value(_canvasGroup.gameObject, _canvasGroup.alpha, 1f, 0.1f)
                       .setOnUpdate((float _a) =>
                       {
                           _canvasGroup.alpha = _a;
                       });

            fadeInDataItems();
        }

        private void fadeOutBarGraph()
        {
            LeanTween.value(_barGraphCanvasGroup.gameObject, _barGraphCanvasGroup.alpha, 0f, 0.1f)
                        .setOnUpdate((float _a) =>
                        {
                            _barGraphCanvasGroup.alpha = _a;
                        });

            // The mean graph fades together with the bar graph, so both graphs of the sample
            // appear and disappear as one.
            LeanTween.value(_barGraphCanvasGroup.gameObject, _meanGraphCanvasGroup.alpha, 0f, 0.1f)
                        .setOnUpdate((float _a) =>
                        {
                            _meanGraphCanvasGroup.alpha = _a;
                        });
        }

        private void fadeInBarGraph()
        {
            LeanTween.value(_barGraphCanvasGroup.gameObject, _barGraphCanvasGroup.alpha, 1f, 0.1f)
                        .setOnUpdate((float _a) =>
                         {
                             _barGraphCanvasGroup.alpha = _a;
                         });

            LeanTween.value(_barGraphCanvasGroup.gameObject, _meanGraphCanvasGroup.alpha, 1f, 0.1f)
                        .setOnUpdate((float _a) =>
                        {
                            _meanGraphCanvasGroup.alpha = _a;
                        });
        }

        private void getBarGraphData()
        {
            resetSeries();

            // Each item goes into the first bin where floor <= size < ceiling, adding 1 to that
            // point's y: a bin with floor 2 and ceiling 4 counts 3.4 but not 4. A size that fits
            // no bin is not counted, and series.pointValues needs an entry at every bin index.
            for (int i = 0; i < sample.Count; i++)
            {
                float itemSize = sample[i].GetComponent<OSTTDataItem>().size;

                for (int j = 0; j < _frequencyTable.bins.Count; j++)
                {
                    if (_frequencyTable.bins[j].floor <= itemSize && _frequencyTable.bins[j].ceiling > itemSize)
                    {
                        float currBinSeriesValue = series.pointValues[j].y + 1f;
                        series.pointValues[j] = new Vector2(series.pointValues[j].x, currBinSeriesValue);
                        break;
                    }
                }
            }
        }

        private void resetSeries()
        {
            for (int i = 0; i < series.pointValues.Count; i++)
            {
                // Keeps each point's x and sets its y to zero, so counts do not build up across
                // calls.
                series.pointValues[i] = new Vector2(series.pointValues[i].x, 0f);
            }
        }

        public void toggleHighlight()
        {
            // Clears every bin's highlight first so at most one bin stays highlighted; the flag is
            // read before, so a second click on a highlighted bin leaves it cleared.
            if (_osttSamplesGroup.canToggleHighlighters)
            {
                bool wasHighlighted = isHighlighted;

                for (int i = 0; i < _osttSamplesGroup.sampleBinsList.Count; i++)
                {
                    _osttSamplesGroup.sampleBinsList[i].GetComponent<OSTTSampleBin>().unhighlight();
                }

                if (!wasHighlighted)
                {
                    highlight();
                }
                else
                {
                    unhighlight();
                }
            }
        }

        public void highlight()
        {
            isHighlighted = true;
            highlightSampleBox();
            popMeanSlider.interactable = true;
        }

        public void unhighlight()
        {
            isHighlighted = false;
            unhighlightSampleBox();
            popMeanSlider.interactable = false;
        }

        private void highlightSampleBox()
        {
            _outline.effectColor = _highlightColor;
        }

        private void unhighlightSampleBox()
        {
            _outline.effectColor = Color.clear;
        }

        private void highlightOriginal(GameObject clone)
        {
            // The clone must be a key in clonesAndOriginals, or the dictionary indexer throws;
            // unhighlightOriginal checks with TryGetValue first.
            clonesAndOriginals[clone].GetComponent<OSTTDataItem>().turnOnHighlighter();
        }

        private void unhighlightOriginal(GameObject clone)
        {
            GameObject originalGameObject;

            if (clonesAndOriginals.TryGetValue(clone, out originalGameObject))
            {
                clonesAndOriginals[clone].GetComponent<OSTTDataItem>().turnOffHighlighter();
            }
        }

        public void setNotInteractableColor()
        {
            _image.color = _notInteractableColor;
        }

        public void setInteractableColor()
        {
            _image.color = _interactableColor;
        }

        void generateTDistribution()
        {
            _tDistributionGenerator.generateTDistribution(sample.Count);
            // Sets this bin as the t-test target before getCriticalTValues, so later reads of
            // targetSampleBin, such as the mean in the results text, refer to this bin.
            _tTestManager.targetSampleBin = this;
            _tTestManager.getCriticalTValues();
        }

        float getStandardDeviation(float mean)
        {
            // Sample standard deviation using n - 1. Sizes 2, 4 and 9 with mean 5 give squared
            // residuals 9, 1 and 16, a sum of 26, a variance of 13 and a result of about 3.61.
            float n = sample.Count;
            float sumOfResiduals = 0f;
            float sumOfResiduals_OverNminus1 = 0f;
            float standardDeviation = 0f;

            for (int i = 0; i < sample.Count; i++)
            {
                sumOfResiduals += Mathf.Pow(sample[i].GetComponent<OSTTDataItem>().size - mean, 2);
            }

            sumOfResiduals_OverNminus1 = (1f / (n - 1)) * sumOfResiduals;
            standardDeviation = Mathf.Sqrt(sumOfResiduals_OverNminus1);

            return standardDeviation;
        }

        void SetNullHypText()
        {
            setNullHypText();
        }

        void onSetMean()
        {
            // Runs on OnSetMean, after the mean-line manager has stored realMean, so the
            // deviation, the mean text and the slider all use the same mean.
            standardDeviation = getStandardDeviation(meanLineManager.realMean);
            meanLineManager.setMeanText(meanLineManager.realMean);
            _popMeanSliderManager.setPopMeanSliderAttributes(meanLineManager.realMean);
        }

        public void setInteractable(bool isInteractable)
        {
            // Only sets the flag that onPointerDown reads; the bin's color is changed separately
            // through setInteractableColor and setNotInteractableColor.
            _isInteractable = isInteractable;
        }
    }

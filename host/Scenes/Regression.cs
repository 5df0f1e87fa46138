using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static StatSims.Host.Builder;

namespace StatSims.Host
{
    /// <summary>
    /// The three scatter-plot sims' prefabs: Line of Best Fit (the learner drags two handles of a
    /// line and checks it), Correlation Coefficient (the learner guesses r on a slider) and
    /// Regression Line Live (fixed points dragged with a live regression and a data table).
    /// They share "ScatterPlotGraph" (axes), "ScatterPlot" (the sim's ScatterPlot subclass, the
    /// points' parent: its local origin is the graph's bottom-left corner) and "BestFitLine", the
    /// names PlotPoint finds by. The inspector values are the tables at the top.
    /// </summary>
    public static class Regression
    {
        // ---- inspector values ----
        // The plot: axes 0..10 both ways on a 500x500 rect, so one data unit is 50 units either way
        // (BestFitGraphLine draws with the data slope and a 0-based intercept: BestFitGraphLine.cs:22,33).
        static readonly Vector2 GraphSize = new Vector2(500, 500);
        const float AxisMin = 0f, AxisMax = 10f;
        // The canvas: 0.01 world units per rect unit, the graph's bottom-left at (-250, -250), so
        // data (x, y) sits at world (-2.5 + x / 2, -2.5 + y / 2).
        const float CanvasScale = 0.01f;
        static readonly Vector3 GraphCorner = new Vector3(-250, -250);
        const float LineWidth = 3f;
        // A line's image runs from its pivot at the left end, and GraphLine.cs:78 sizes it as world length x 10000,
        // counting on the sims' canvas scale (SimCanvasAttributes.canvasScale): its scale along the line makes up
        // for this canvas's, so the best-fit line's 2 plot units (BestFitGraphLine.cs:22) span the plot's width.
        static readonly Vector2 LinePivot = new Vector2(0f, 0.5f);
        static readonly float LineImageScale = SimCanvasAttributes.canvasScale / CanvasScale;

        // ScatterPlot (ScatterPlot.cs:38-48); the same for all three.
        static readonly object Plot = new
        {
            _acceptedColor = new Color(0.2f, 0.8f, 0.3f), _rejectedColor = new Color(0.9f, 0.2f, 0.2f),
            _neutralColor = Color.white, _plotPointsNeutralColor = new Color(0.3f, 0.5f, 0.9f),
            _maxYIntercept = 10f, _minYIntercept = 0f, _requiredR = 0.95f, _dataMinRange = 0.3f, _dataMaxRange = 9.5f,
        };
        const int PoolSize = 53, PointsPerProblem = 50;   // Next -> makePoints(50), as Start passes
        // LBF: the learner's handles start on a flat line at y = 5 (data x = 2 and 8).
        static readonly Vector3 HandleAStart = new Vector3(100, 250), HandleBStart = new Vector3(400, 250);
        const float StreakMax = 3f;
        // CC: the guess slider and the starting threshold.
        const float RSliderMin = -1f, RSliderMax = 1f, RequiredDifference = 0.2f;
        // RLL: the fixed points and their data-table rows.
        const int RLLPoints = 10;
        static readonly Color HighlightColor = new Color(1f, 0.85f, 0.2f), LabelColor = new Color(0.9f, 0.9f, 0.9f);
        static readonly object Row = new
        {
            _labelOrigColor = LabelColor, _labelHighlightColor = HighlightColor,
            _textOrigColor = Color.black, _textHighlightColor = new Color(0.1f, 0.1f, 0.5f),
        };
        const float ParticlesSeconds = 1f;

        // ---- prefabs ----
        [SimPrefab("stat_lineOfBestFit", "localeLineOfBestFit")]
        static GameObject BuildLineOfBestFit(Player p)
        {
            GameObject root = Root("LineOfBestFit", out GameObject canvas);
            Add<LBFEventManager>(Go("EventManager", root, false));
            GameObject plot = Plotting(canvas, out WMG_Axis_Graph graph, out BestFitGraphLine bestFit);
            var controls = Controls(root, canvas);

            GameObject lineGO = Go("DraggableLine", plot);
            DraggableGraphPoint a = Handle("HandleA", lineGO, HandleAStart), b = Handle("HandleB", lineGO, HandleBStart);
            DraggableGraphLine line = Add<DraggableGraphLine>(lineGO, new
            {
                _scatterPlotGraph = graph, pointA = a, pointB = b, _lineWidth = LineWidth,
                _lineImage = LineImage("DraggableLineImage", lineGO),
            });

            LBFScatterPlot lbf = Add<LBFScatterPlot>(plot, controls.fields);
            Set(lbf, Plot);
            Set(lbf, new
            {
                _bestFitGraphLine = bestFit, _objectPooler = Pool(root, true, null), rectTransform = plot, _scatterPlotGraph = graph,
                _draggableGraphLine = line, _streakSlider = Streak(canvas),
            });
            bestFit._scatterPlot = lbf;
            line._scatterPlot = lbf;
            foreach (DraggableGraphPoint h in new[] { a, b }) { Set(h, new { _graphRect = plot, bestFitGraphLine = bestFit }); h.onDrag.AddListener(line.setLinePointsAndDrawLine); }
            controls.check.onClick.AddListener(lbf.compareLines);
            controls.next.onClick.AddIntPersistentListener(lbf.makePoints, PointsPerProblem);
            return root;
        }

        [SimPrefab("stat_correlationCoefficient", "localeCorrelationCoefficient")]
        static GameObject BuildCorrelationCoefficient(Player p)
        {
            GameObject root = Root("CorrelationCoefficient", out GameObject canvas);
            GameObject plot = Plotting(canvas, out WMG_Axis_Graph graph, out BestFitGraphLine bestFit);
            var controls = Controls(root, canvas);
            GameObject particles = Go("PointParticles", null, false);
            Add<AutoDestroyer>(particles, new { secondsUntilDestroy = ParticlesSeconds });
            UnityEngine.Engine.MakePrefab(particles);

            CCScatterPlot cc = Add<CCScatterPlot>(plot, controls.fields);
            Set(cc, Plot);
            Set(cc, new
            {
                _bestFitGraphLine = bestFit, _objectPooler = Pool(root, false, particles), rectTransform = plot, _scatterPlotGraph = graph,
                _rSlider = Make<Slider>("RSlider", canvas, new { m_MinValue = RSliderMin, m_MaxValue = RSliderMax }),
                _requiredDifferenceThreshold = RequiredDifference,
                _requiredDifferenceThresholdText = Make<TextMeshProUGUI>("ThresholdText", canvas),
                _answerDifferenceText = Make<TextMeshProUGUI>("AnswerDifferenceText", canvas),
                _streakSlider = Streak(canvas),
            });
            bestFit._scatterPlot = cc;
            controls.check.onClick.AddListener(cc.checkR);
            controls.next.onClick.AddIntPersistentListener(cc.makePoints, PointsPerProblem);
            return root;
        }

        [SimPrefab("stat_regressionLineLive", "localeRegressionLineLive")]
        static GameObject BuildRegressionLineLive(Player p)
        {
            GameObject root = Root("RegressionLineLive", out GameObject canvas);
            Add<RLEEventManager>(Go("EventManager", root, false));
            GameObject plot = Plotting(canvas, out WMG_Axis_Graph graph, out BestFitGraphLine bestFit);
            RLLScatterPlot rll = Add<RLLScatterPlot>(plot);
            Set(rll, Plot);
            Set(rll, new
            {
                _bestFitGraphLine = bestFit, rectTransform = plot, _scatterPlotGraph = graph,
                _rText = Make<TextMeshProUGUI>("RText", canvas),
                _relationshipText = Make<TextMeshProUGUI>("RelationshipText", canvas),
                _regressionLineModelText = Make<TextMeshProUGUI>("RegressionLineModelText", canvas),
            });
            bestFit._scatterPlot = rll;

            GameObject table = Go("DataTable", canvas);
            for (int i = 1; i <= RLLPoints; i++)
            {
                GameObject rowGO = Go("Row" + i, table);
                Image xCell = Make<Image>("Row" + i + "XCell", rowGO, new { m_Color = LabelColor });
                Image yCell = Make<Image>("Row" + i + "YCell", rowGO, new { m_Color = LabelColor });
                TextMeshProUGUI x = Make<TextMeshProUGUI>("Row" + i + "X", xCell.gameObject), y = Make<TextMeshProUGUI>("Row" + i + "Y", yCell.gameObject);
                RLEDataRow row = Add<RLEDataRow>(rowGO, Row);
                Set(row, new { _labelBackgrounds = new[] { xCell, yCell }, _texts = new[] { x, y } });

                GameObject pointGO = Go("Point" + i, plot);
                RLLDraggableGraphPoint point = Add<RLLDraggableGraphPoint>(pointGO, new
                {
                    // RLLDraggableGraphPoint's own OnEnable hides PlotPoint's look-ups, so these come from the inspector.
                    _scatterPlot = rll, _scatterPlotGraphRect = graph.gameObject, _xText = x, _yText = y, image = Add<Image>(pointGO),
                    bestFitGraphLine = bestFit, _graphRect = plot,
                    _rllScatterPlot = rll, _highlightImage = Make<Image>("Highlight", pointGO, new { m_Color = Color.clear }),
                    _origHiglightColor = HighlightColor, _dataRow = row,
                });
                point.onPointerDown.AddListener(point.turnOnHighlight);
                point.onDrag.AddListener(point.updatePositionText);
                point.onDrag.AddListener(point.changeBestFitGraphLine);
                rll.plotPoints.Add(point);
            }
            return root;
        }

        // ---- parts ----
        static GameObject Root(string name, out GameObject canvas)
        {
            GameObject root = SimRoot(name, out _);
            canvas = Go("Canvas", root);
            canvas.transform.localScale = new Vector3(CanvasScale, CanvasScale, 1);
            return root;
        }

        /// <summary>The graph, the plot on it and the best-fit line with its two anchor points.</summary>
        static GameObject Plotting(GameObject canvas, out WMG_Axis_Graph graph, out BestFitGraphLine bestFit)
        {
            graph = Make<WMG_Axis_Graph>("ScatterPlotGraph", canvas);
            graph.xAxis.AxisMinValue = AxisMin; graph.xAxis.AxisMaxValue = AxisMax;
            graph.yAxis.AxisMinValue = AxisMin; graph.yAxis.AxisMaxValue = AxisMax;
            Corner((RectTransform)graph.transform, GraphCorner);
            GameObject plot = Go("ScatterPlot", graph.gameObject);
            Corner((RectTransform)plot.transform, Vector3.zero);

            GameObject lineGO = Go("BestFitLine", plot);
            bestFit = Add<BestFitGraphLine>(lineGO, new
            {
                _scatterPlotGraph = graph, _lineWidth = LineWidth,
                pointA = Make<PlotPoint>("BestFitPointA", lineGO), pointB = Make<PlotPoint>("BestFitPointB", lineGO),
                _lineImage = LineImage("BestFitLineImage", lineGO),
            });
            return plot;
        }

        static Image LineImage(string name, GameObject line)
        {
            Image image = Make<Image>(name, line);
            image.rectTransform.pivot = LinePivot;
            image.transform.localScale = new Vector3(LineImageScale, 1, 1);   // along the line only: its width stays _lineWidth
            return image;
        }

        static void Corner(RectTransform rt, Vector3 at)
        {
            rt.sizeDelta = GraphSize;
            rt.pivot = Vector2.zero;
            rt.localPosition = at;
        }

        /// <summary>The pool of plot points (LBF shows them as they come; CC reveals them).</summary>
        static ObjectPoolerScript Pool(GameObject root, bool shown, GameObject particles)
        {
            GameObject point = Go("PlotPoint", null);
            Image image = Add<Image>(point);
            image.enabled = shown;
            Add<PlotPoint>(point, new { image, _particlesPrefab = particles });
            UnityEngine.Engine.MakePrefab(point);
            return Make<ObjectPoolerScript>("PlotPointPool", root, new { _locale = root, pooledObject = point, pooledAmount = PoolSize });
        }

        static DraggableGraphPoint Handle(string name, GameObject line, Vector3 at)
        {
            DraggableGraphPoint h = Make<DraggableGraphPoint>(name, line);
            Set(h, new { image = Add<Image>(h.gameObject) });
            h.transform.localPosition = at;
            return h;
        }

        /// <summary>Check and Next with the score and level texts, and the fields they fill.</summary>
        static (Button check, Button next, object fields) Controls(GameObject root, GameObject canvas)
        {
            Button check = Make<Button>("CheckButton", canvas), next = Make<Button>("NextButton", canvas);
            var fields = new
            {
                _checkAnswerButton = check, _nextProblemButton = next, _nextProblemButtonCanvasGroup = Add<CanvasGroup>(next.gameObject),
                _scoreText = Make<TextMeshProUGUI>("ScoreText", canvas),
                _levelText = Make<TextMeshProUGUI>("LevelText", canvas, new { m_text = "1" }),
                _audioSource = Add<AudioSource>(root),
                _acceptedLineSFX = new AudioClip(), _rejectedLineSFX = new AudioClip(), _levelUpSFX = new AudioClip(),
            };
            return (check, next, fields);
        }

        static Slider Streak(GameObject canvas)
        {
            return Make<Slider>("StreakSlider", canvas, new { m_MinValue = 0f, m_MaxValue = StreakMax });
        }
    }
}

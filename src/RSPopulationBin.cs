/*
 * Holds a pool of data items, shows a chosen number of them as the current population, and offers
 * a pie-graph view of their attributes. Start builds poolSize hidden items with a random prefab,
 * colour and size. removeCurrentPopulation clears samples, slides the floor away (except the first
 * time), hides every item and starts showDataItems. showDataItems reveals the first N pool items
 * one by one while the population toggles and the sample taker are locked. The pie view counts
 * attributes over activePopulation and fills the graph and legend, and toggleView and the
 * NewPopulation event cross-fade between the two views.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RSPopulationBin : MonoBehaviour
{
    /// <summary>
    /// Caps every population size, because showDataItems takes items by index from the front of the
    /// pool, so a requested size must not exceed poolSize.
    /// </summary>
    [Range(10, 250)]
    public int poolSize = 150;

    [Range(1, 100)]
    public float spawnSize = 10f;
    [SerializeField] private UnityEngine.GameObject[] dataItemPrefabs;
    [SerializeField] private UnityEngine.GameObject _spawnPos;
    [SerializeField] private UnityEngine.GameObject _floor;
    [SerializeField] private RSSampleTaker _rsSampleTaker;
    [SerializeField] private Toggle[] _popToggles;
    /// <summary>
    /// Needs at least three entries, since the index 0 to 2 is both the sprite tint and the
    /// ItemColor value (BLUE, GREEN, YELLOW).
    /// </summary>
    public Color[] dataItemColors;
    /// <summary>
    /// Indexed by ItemSize (SMALL, MEDIUM, LARGE), so three entries are needed.
    /// </summary>
    public float[] scaleMultipliers;
    [SerializeField] private WMG_Pie_Graph _pieGraph;
    [SerializeField] private CanvasGroup _pieGraphCanvasGroup;
    [SerializeField] private PieGraphLegend _pieGraphLegend;
    [SerializeField] private CanvasGroup _pieGraphLegendCanvasGroup;
    [SerializeField] private Dropdown _rsAttributeDropdown;
    /// <summary>
    /// Graph colours per category, paired with pie slices by position; the colour and size lists
    /// need three entries for initDataDictionaries.
    /// </summary>
    [SerializeField] private List<Color> _itemColorGraphColors;
    [SerializeField] private List<Color> _itemShapeGraphColors;
    [SerializeField] private List<Color> _itemSizeGraphColors;
    private List<Color> _colorsToSet;
    [SerializeField] private WMG_Legend _wmgLegend;

    public List<RSDataItem> dataItemPool = new List<RSDataItem>();
    /// <summary>
    /// GameObjects of the items currently shown; the pie counts and the fades work over this list
    /// only.
    /// </summary>
    public List<GameObject> activePopulation = new List<GameObject>();
    private float dataItemOrigAlpha = 1;

    public Dictionary<RSDataItem.ItemColor, int> itemColorCount = new Dictionary<RSDataItem.ItemColor, int>();
    public Dictionary<RSDataItem.ItemShape, int> itemShapesCount = new Dictionary<RSDataItem.ItemShape, int>();
    public Dictionary<RSDataItem.ItemSize, int> itemSizeCount = new Dictionary<RSDataItem.ItemSize, int>();


    private int circleCount;
    private int squareCount;

    private int blueCount;
    private int yellowCount;
    private int greenCount;
    private bool _isPieGraphView;
    private List<string> _labelsList = new List<string>();
    bool _isFirstPopulation = true;

    [SerializeField]
    private Dictionary<RSDataItem.ItemColor, Color> _itemColorGraphColorsDict = new Dictionary<RSDataItem.ItemColor, Color>();
    [SerializeField]
    private Dictionary<RSDataItem.ItemSize, Color> _itemSizeGraphColorsDict = new Dictionary<RSDataItem.ItemSize, Color>();

    private void OnEnable()
    {
        // A new population sends the display back to the bin view before the items change.
        RSEventManager.StartListening("NewPopulation", setBinView);
        SwitchButton.onStateChange += toggleView;
    }

    private void OnDisable()
    {
        RSEventManager.StopListening("NewPopulation", setBinView);
        SwitchButton.onStateChange -= toggleView;
    }

    // Start is called before the first frame update
    void Start()
    {
        initDataItems();
    }

    private void initDataItems()
    {
        for (int i = 0; i < poolSize; i++)
        {
            // Random.Range with integer bounds excludes the upper bound, so only prefabs 0 and 1
            // are used, and colour and size each get 0, 1 or 2.
            GameObject dataPointGO = Instantiate(dataItemPrefabs[Random.Range(0,2)], this.transform.position, Quaternion.identity);
            RSDataItem rsDataItem = dataPointGO.GetComponent<RSDataItem>();

            int spriteColorIndex = Random.Range(0, 3);
            rsDataItem.spriteRenderer.color = dataItemColors[spriteColorIndex];
            // Shape is not assigned here, so itemShape keeps the value serialized on the chosen
            // prefab.
            rsDataItem.itemColor = (RSDataItem.ItemColor) spriteColorIndex;

            int itemSizeIndex = Random.Range(0, 3);
            rsDataItem.itemSize = (RSDataItem.ItemSize) itemSizeIndex;

            dataPointGO.transform.SetParent(this.transform);
            Vector2 origScale = dataPointGO.transform.localScale;
            // Scale is the prefab scale times the canvas scale times the size multiplier, e.g. 1 *
            // 0.8 * 1.5 = 1.2.
            dataPointGO.transform.localScale = origScale * SimCanvasAttributes.canvasScale * scaleMultipliers[(int)rsDataItem.itemSize];
            dataPointGO.transform.position = new Vector2(_spawnPos.transform.position.x, _spawnPos.transform.position.y);
            dataItemPool.Add(rsDataItem);
            dataPointGO.SetActive(false);
        }
    }

    private IEnumerator showDataItems(int populationSize)
    {
        setPopTogglesInteractable(false);
        _rsSampleTaker.setInteractablesInteractable(false);
        activePopulation.Clear();
        for (int i = 0; i < populationSize; i++)
        {
            // Takes the first populationSize pool items in order, so the same items reappear each
            // time and populationSize must not exceed dataItemPool.Count.
            RSDataItem di = dataItemPool[i];
            activePopulation.Add(di.gameObject);
            // Velocity and position are reset while the item is still inactive, so it starts again
            // at the spawn point at rest.
            di.rb2D.velocity = Vector2.zero;
            di.transform.position = _spawnPos.transform.position;
            // The wait comes before activation, so items appear 0.05 s apart; 100 items take about
            // 5 s, and the toggles stay locked the whole time.
            yield return new WaitForSeconds(0.05f);
            di.gameObject.SetActive(true);
        }
        setPopTogglesInteractable(true);
        _rsSampleTaker.setInteractablesInteractable(true);
    }

    public IEnumerator removeCurrentPopulation(int newPopSize)
    {
        // Samples are cleared and activePopulation is emptied first, so pie counts taken during
        // the transition are all zero.
        RSEventManager.TriggerEvent("ClearSamples");
        setPopTogglesInteractable(false);
        _rsSampleTaker.setInteractablesInteractable(false);
        activePopulation.Clear();

        if (!_isFirstPopulation)
        {
            Vector2 floorOrigPosition = _floor.transform.position;
            // Moves the floor left by its collider width over 1.5 s and waits 1.7 s. It then
            // tweens the floor back over 1 s, and the following 1 s wait covers that return.
            LeanTween.move(_floor, new Vector2(floorOrigPosition.x - _floor.GetComponent<BoxCollider2D>().size.x, floorOrigPosition.y), 1.5f).setEase(LeanTweenType.easeInOutExpo);
            yield return new WaitForSeconds(1.7f);
            LeanTween.move(_floor, floorOrigPosition, 1f).setEase(LeanTweenType.easeInOutExpo);
        }
        yield return new WaitForSeconds(1);

        foreach (RSDataItem di in dataItemPool)
        {
            di.gameObject.SetActive(false);
        }
        _isFirstPopulation = false;
        // Started on this component, so showDataItems runs on the bin even though
        // RSPopulationToggle starts this coroutine on itself.
        StartCoroutine(showDataItems(newPopSize));
    }

    /// <summary>
    /// Returns the first pool item whose GameObject is not active in the hierarchy; if every item
    /// is active, it logs an error and returns null.
    /// </summary>
    public GameObject getPooledDatItem()
    {
        for (int i = 0; i < dataItemPool.Count; i++)
        {
            if (!dataItemPool[i].gameObject.activeInHierarchy)
            {
                return dataItemPool[i].gameObject;
            }
        }

        Debug.LogError("Didn't make a data Item.");
        return null; 
    }

    /// <summary>
    /// Samples random points within spawnSize of this transform until one has no 2D collider within
    /// radius. After 0.5 s of real time it gives up and returns Vector2.zero.
    /// </summary>
    Vector2 GetSpawnPosition(float radius)
    {
        Vector2 position = new Vector2();
        float startTime = Time.realtimeSinceStartup;

        bool finished = false;
        while (!finished)
        {
            Vector2 randomPoint = (Vector2)this.transform.position + Random.insideUnitCircle * spawnSize;
            position = new Vector3(randomPoint.x, randomPoint.y);

            finished = !Physics2D.OverlapCircle(position, radius);

            if (Time.realtimeSinceStartup - startTime > 0.5f)
            {
                Debug.Log("Time out placing fish!");
                return Vector2.zero;
            }
        }

        return position;
    }

    public void setPopTogglesInteractable(bool isInteractable)
    {
        for (int i = 0; i < _popToggles.Length; i++)
        {
            _popToggles[i].interactable = isInteractable;
        }
    }

    #region Pie Graph
    public void toggleView()
    {
        // Ignored while this bin is inactive; otherwise flips between views, using the dropdown's
        // current label as the pie attribute.
        if (this.gameObject.activeInHierarchy)
        {
            if (!_isPieGraphView)
            {
                setPieGraphView(_rsAttributeDropdown.options[_rsAttributeDropdown.value].text);
            }
            else
            {
                setBinView();
            }
        }
    }

    private void fadeOutDataItems()
    {
        for (int i = 0; i < activePopulation.Count; i++)
        {
            LeanTween.alpha(activePopulation[i], 0, 0.1f);
        }
    }

    private void fadeInDataItems()
    {
        for (int i = 0; i < activePopulation.Count; i++)
        {
            LeanTween.alpha(activePopulation[i], dataItemOrigAlpha, 0.1f);
        }
    }

    private void fadeOutPieGraph()
    {
        // Starts from the pie group's current alpha, so an interrupted fade continues from where
        // it is, and the legend gets the same value each frame.
        LeanTween.value(_pieGraphCanvasGroup.gameObject, _pieGraphCanvasGroup.alpha, 0, 0.1f).setOnUpdate((float _a) =>
        {
            _pieGraphCanvasGroup.alpha = _a;
            _pieGraphLegendCanvasGroup.alpha = _a;
        }
    );
    }

    private void fadeInPieGraph()
    {
        LeanTween.value(_pieGraphCanvasGroup.gameObject, _pieGraphCanvasGroup.alpha, 1, 0.1f).setOnUpdate((float _a) =>
        {
            _pieGraphCanvasGroup.alpha = _a;
            _pieGraphLegendCanvasGroup.alpha = _a;
        }
    );
    }

    public void setPieGraphView(string attr)
    {
        // Counts are rebuilt before the fade, so the graph reflects the current activePopulation.
        setPieGraphData(attr);
        fadeOutDataItems();
        fadeInPieGraph();
        _isPieGraphView = true;
    }

    public void setBinView()
    {
        fadeOutPieGraph();
        fadeInDataItems();
        _isPieGraphView = false;
    }

    public void initDataDictionaries()
    {
        // Cleared before adding because Dictionary.Add throws on an existing key; each category is
        // then re-added with zero, so it gets a slice even when no item has it.
        itemColorCount.Clear();
        itemShapesCount.Clear();
        itemSizeCount.Clear();
        _itemColorGraphColorsDict.Clear();
        _itemSizeGraphColorsDict.Clear();

        itemColorCount.Add(RSDataItem.ItemColor.BLUE, 0);
        itemColorCount.Add(RSDataItem.ItemColor.GREEN, 0);
        itemColorCount.Add(RSDataItem.ItemColor.YELLOW, 0);

        itemShapesCount.Add(RSDataItem.ItemShape.CIRCLE, 0);
        itemShapesCount.Add(RSDataItem.ItemShape.SQUARE, 0);

        itemSizeCount.Add(RSDataItem.ItemSize.SMALL, 0);
        itemSizeCount.Add(RSDataItem.ItemSize.MEDIUM, 0);
        itemSizeCount.Add(RSDataItem.ItemSize.LARGE, 0);

        _itemColorGraphColorsDict.Add(RSDataItem.ItemColor.BLUE, _itemColorGraphColors[0]);
        _itemColorGraphColorsDict.Add(RSDataItem.ItemColor.GREEN, _itemColorGraphColors[1]);
        _itemColorGraphColorsDict.Add(RSDataItem.ItemColor.YELLOW, _itemColorGraphColors[2]);

        _itemSizeGraphColorsDict.Add(RSDataItem.ItemSize.SMALL, _itemSizeGraphColors[0]);
        _itemSizeGraphColorsDict.Add(RSDataItem.ItemSize.MEDIUM, _itemSizeGraphColors[1]);
        _itemSizeGraphColorsDict.Add(RSDataItem.ItemSize.LARGE, _itemSizeGraphColors[2]);
    }

    public void getData()
    {
        initDataDictionaries();
        for (int i = 0; i < activePopulation.Count; i++)
        {
            // Each active item adds one to its shape, colour and size counts, so 50 items might
            // give BLUE 20, GREEN 18 and YELLOW 12.
            itemShapesCount[activePopulation[i].GetComponent<RSDataItem>().itemShape] += 1;
            itemColorCount[activePopulation[i].GetComponent<RSDataItem>().itemColor] += 1;
            itemSizeCount[activePopulation[i].GetComponent<RSDataItem>().itemSize] += 1;
        }
    }

    public void setPieGraphData(string attr)
    {
        getData();
        _pieGraph.sliceValues.Clear();
        _pieGraph.sliceLabels.Clear();
        _pieGraph.sliceColors.Clear();
        _labelsList.Clear();
        _pieGraphLegend.hideAllEntries();

        // attr must match 'COLOR', 'SHAPE' or 'SIZE' exactly; any other text adds no slices and
        // keeps the colour list from the previous call.
        if (attr == "COLOR")
        {
            foreach (KeyValuePair<RSDataItem.ItemColor, int> element in itemColorCount)
            {
                _pieGraph.sliceValues.Add(element.Value);
                _pieGraph.sliceLabels.Add(element.Key.ToString());
                // Legend labels carry the count, e.g. 'BLUE (20)', while slice labels hold the
                // name only.
                _labelsList.Add(element.Key.ToString() + " (" + element.Value.ToString() + ")");
            }

            _colorsToSet = _itemColorGraphColors;
        }

        if (attr == "SHAPE")
        {
            foreach (KeyValuePair<RSDataItem.ItemShape, int> element in itemShapesCount)
            {
                _pieGraph.sliceValues.Add(element.Value);
                _pieGraph.sliceLabels.Add(element.Key.ToString());
                _labelsList.Add(element.Key.ToString() + " (" + element.Value.ToString() + ")");
            }

            _colorsToSet = _itemShapeGraphColors;
        }

        if (attr == "SIZE")
        {
            foreach (KeyValuePair<RSDataItem.ItemSize, int> element in itemSizeCount)
            {
                _pieGraph.sliceValues.Add(element.Value);
                _pieGraph.sliceLabels.Add(element.Key.ToString());
                _labelsList.Add(element.Key.ToString() + " (" + element.Value.ToString() + ")");
            }

            _colorsToSet = _itemSizeGraphColors;
        }

        // Colours pair with slices by position, so each colour list must follow the order in which
        // its dictionary yields entries.
        _pieGraph.sliceColors.SetList(_colorsToSet);

        _pieGraphLegend.setLabels(_labelsList);
        _pieGraphLegend.setColors(_colorsToSet);
    } 
    #endregion
}

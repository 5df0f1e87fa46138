/*
 * Shows one drawn sample either as a bin of cloned data items or as a pie graph of how those items
 * split by one attribute. The sample taker fills sample and clonesAndOriginals. getData recounts
 * the clones into the three count dictionaries, and setPieGraphData turns the counts chosen by an
 * attribute string into slices and legend entries. Highlighting a bin outlines it and turns on the
 * highlighter of each population item the clones were copied from, found through
 * clonesAndOriginals. toggleView flips between the two views and blocks clicks while the graph
 * shows, and the UnhighlightSamples and NewPopulation events clear the highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RSSampleBin : MonoBehaviour
{

    /// <summary>
    /// Cloned data item objects placed in this bin. Each needs an RSDataItem, which getData reads,
    /// and should be a key in clonesAndOriginals for highlight to reach its original.
    /// </summary>
    public List<GameObject> sample = new List<GameObject>();

    /// <summary>
    /// Maps each clone in sample to the population item it was copied from, so highlighting acts on
    /// the original rather than the clone.
    /// </summary>
    public Dictionary<GameObject, GameObject> clonesAndOriginals = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// Per-attribute tallies rebuilt by getData. initDataDictionaries seeds each listed value with
    /// 0, so increments never hit a missing key and zero-count values still get a slice.
    /// </summary>
    public Dictionary<RSDataItem.ItemColor, int> itemColorCount = new Dictionary<RSDataItem.ItemColor, int>();
    public Dictionary<RSDataItem.ItemShape, int> itemShapesCount = new Dictionary<RSDataItem.ItemShape, int>();
    public Dictionary<RSDataItem.ItemSize, int> itemSizeCount = new Dictionary<RSDataItem.ItemSize, int>();

    public RSSamplesGroup _rsSamplesGroup;

    [SerializeField]
    private WMG_Pie_Graph _pieGraph;
    [SerializeField]
    private CanvasGroup _pieGraphCanvasGroup;
    [SerializeField]
    private PieGraphLegend _pieGraphLegend;
    [SerializeField]
    private CanvasGroup _pieGraphLegendCanvasGroup;


    [SerializeField]
    private Dropdown _rsAttributeDropdown;
    /// <summary>
    /// Legend text with one "NAME (count)" entry per slice, rebuilt on each setPieGraphData call.
    /// </summary>
    private List<string> _labelsList = new List<string>();
    private List<Color> _colorsToSet = new List<Color>();

    [SerializeField]
    private Image _image;
    [SerializeField]
    private Outline _outline;

    public bool isHighlighted;

    [SerializeField]
    private Color _highlightColor;


    [SerializeField]
    private Color _interactableColor;

    [SerializeField]
    private Color _notInteractableColor;


    /// <summary>
    /// Slice colours matched to slices by list position. For colour, index 0 is blue, 1 is green
    /// and 2 is yellow, and initDataDictionaries reads exactly those three indices.
    /// </summary>
    [SerializeField]
    private List<Color> _itemColorGraphColors;

    [SerializeField]
    private Dictionary<RSDataItem.ItemColor, Color> _itemColorGraphColorsDict = new Dictionary<RSDataItem.ItemColor, Color>();

    [SerializeField]
    private List<Color> _itemShapeGraphColors;

    [SerializeField]
    private List<Color> _itemSizeGraphColors;

    [SerializeField]
    private Dictionary<RSDataItem.ItemSize, Color> _itemSizeGraphColorsDict = new Dictionary<RSDataItem.ItemSize, Color>();


    public bool isInteractable;

    private int circleCount;
    private int squareCount;

    private int blueCount;
    private int yellowCount;
    private int greenCount;

    private bool _isPieGraphView;

    /// <summary>
    /// Alpha restored when items fade back in; it equals the .6 alpha the sample taker gives each
    /// clone as it lands.
    /// </summary>
    private float dataItemOrigAlpha = .6f;
    
    

    private void OnEnable()
    {
        RSEventManager.StartListening("UnhighlightSamples", unhighlight);
        RSEventManager.StartListening("NewPopulation", unhighlight);


        // Found by scene object name on each enable; toggleView reads the dropdown's selected
        // option text as the attribute.
        _rsAttributeDropdown = GameObject.Find("RSAttributeDropdown").GetComponent<Dropdown>();
        // The owning group supplies canToggleHighlighters and the list of sibling bins that
        // toggleHighlight clears.
        _rsSamplesGroup = GetComponentInParent<RSSamplesGroup>();
    }

    private void OnDisable()
    {
        RSEventManager.StopListening("UnhighlightSamples", unhighlight);
        RSEventManager.StopListening("NewPopulation", unhighlight);
    }



    void Start()
    {
        initDataDictionaries();
    }

    public void toggleView()
    {
        // Inactive pooled bins ignore the toggle, so their _isPieGraphView keeps its previous
        // value.
        if (gameObject.activeInHierarchy)
        {
            if (!_isPieGraphView)
            {
                // Entering graph view clears this bin's highlight and blocks clicks;
                // setInteractable restores clicks only on the way back to bin view.
                unhighlight();
                setNotInteractable();
                setPieGraphView(_rsAttributeDropdown.options[_rsAttributeDropdown.value].text);

            }
            else
            {
                setInteractable();
                setBinView();
            }
        }

    }

    public void onPointerDown()
    {
        // Clicks do nothing while the bin is non-interactable, which covers graph view and the
        // whole of a draw in progress.
        if (isInteractable)
        {
            toggleHighlight();
            // Recounts the sample after each click, so the count dictionaries describe the bin
            // that was clicked last.
            getData();
        }


    }

    public void setPieGraphView(string attr)
    {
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

    

    /// <summary>
    /// Resets every tally to 0 and rebuilds both colour maps. Clearing first lets getData call this
    /// repeatedly, since Dictionary.Add throws on a key that is already present.
    /// </summary>
    public void initDataDictionaries()
    {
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

        // _itemColorGraphColors and _itemSizeGraphColors must each hold at least three entries, or
        // this indexing throws.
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

        for (int i = 0; i < sample.Count; i++)
        {

            // Each clone's shape, colour and size must be one of the seeded keys; the indexer
            // throws on any other value before ++ can apply.
            itemShapesCount[sample[i].GetComponent<RSDataItem>().itemShape]++;
            itemColorCount[sample[i].GetComponent<RSDataItem>().itemColor]++;
            itemSizeCount[sample[i].GetComponent<RSDataItem>().itemSize]++;
        }
    }

    

    /// <summary>
    /// Rebuilds the graph from scratch: recount, clear the slices and legend, fill from the
    /// dictionary matching attr, then apply colours by list position in the order the dictionary
    /// was enumerated.
    /// </summary>
    public void setPieGraphData(string attr)
    {
        getData();


        _pieGraph.sliceValues.Clear();
        _pieGraph.sliceLabels.Clear();
        _pieGraph.sliceColors.Clear();
        _labelsList.Clear();

        _pieGraphLegend.hideAllEntries();

        // attr must be exactly "COLOR", "SHAPE" or "SIZE". Any other text leaves the slices empty
        // and reapplies whatever _colorsToSet held before.
        if (attr == "COLOR")
        {
            foreach (KeyValuePair<RSDataItem.ItemColor, int> pair in itemColorCount)
            {
                _pieGraph.sliceValues.Add(pair.Value);
                _pieGraph.sliceLabels.Add(pair.Key.ToString());
                // For example, GREEN with 3 clones adds a slice of value 3 and the legend label
                // "GREEN (3)".
                _labelsList.Add(pair.Key.ToString() + " (" + pair.Value.ToString() + ")");
            }

            _colorsToSet = _itemColorGraphColors;
        }
        
        if (attr == "SHAPE")
        {
            foreach (KeyValuePair<RSDataItem.ItemShape, int> pair in itemShapesCount)
            {
                
                _pieGraph.sliceValues.Add(pair.Value);
                _pieGraph.sliceLabels.Add(pair.Key.ToString());
                _labelsList.Add(pair.Key.ToString() + " (" + pair.Value.ToString() + ")");



            }
            _colorsToSet = _itemShapeGraphColors;
        }

        if (attr == "SIZE")
        {
            foreach (KeyValuePair<RSDataItem.ItemSize, int> pair in itemSizeCount)
            {
                
                _pieGraph.sliceValues.Add(pair.Value);
                _pieGraph.sliceLabels.Add(pair.Key.ToString());
                _labelsList.Add(pair.Key.ToString() + " (" + pair.Value.ToString() + ")");



            }
            _colorsToSet = _itemSizeGraphColors;
        }



        _pieGraph.sliceColors.SetList(_colorsToSet);

        _pieGraphLegend.setLabels(_labelsList);
        _pieGraphLegend.setColors(_colorsToSet);


    }

    

    /// <summary>
    /// Does nothing while the group disallows highlighting; the sample taker turns this off for the
    /// length of a draw.
    /// </summary>
    public void toggleHighlight()
    {
        if (_rsSamplesGroup.canToggleHighlighters)
        {
            // Captured before the loop below, because that loop clears every bin, this one
            // included.
            bool wasHighlighted = isHighlighted;
            // Every bin is cleared first, including this one, so at most one bin is highlighted at
            // a time; a second click on a highlighted bin leaves it cleared.
            for (int i = 0; i < _rsSamplesGroup.sampleBinsList.Count; i++)
            {
                _rsSamplesGroup.sampleBinsList[i].GetComponent<RSSampleBin>().unhighlight();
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


    /// <summary>
    /// Every clone in sample must be a key in clonesAndOriginals, because highlightOriginal looks
    /// originals up with the indexer.
    /// </summary>
    public void highlight()
    {
        //Highlight the box
        isHighlighted = true;
        highlightSampleBox();
        //Highlight the Data Items
        for (int i = 0; i < sample.Count; i++)
        {

            highlightOriginal(sample[i]);

        }
    }



    /// <summary>
    /// Also called on inactive or empty bins through events and by the group; clones with no
    /// registered original are skipped.
    /// </summary>
    public void unhighlight()
    {
        //Unhighlight the box
        isHighlighted = false;
        unhighlightSampleBox();
        //Unhighlight the Data Items
        for (int i = 0; i < sample.Count; i++)
        {
            unhighlightOriginal(sample[i]);

        }
    }

    

    private void highlightSampleBox()
    {
        _outline.effectColor = _highlightColor;

    }

    private void unhighlightSampleBox()
    {
        // Color.clear is fully transparent, so the outline disappears while the component stays
        // enabled.
        _outline.effectColor = Color.clear;
    }

    private void highlightOriginal(GameObject clone)
    {
        clonesAndOriginals[clone].GetComponent<RSDataItem>().turnOnHighlighter();

    }

    private void unhighlightOriginal(GameObject clone)
    {
        
        GameObject original;
        // TryGetValue lets a clone with no registered original pass without throwing.
        if (clonesAndOriginals.TryGetValue(clone, out original))
        {
            clonesAndOriginals[clone].GetComponent<RSDataItem>().turnOffHighlighter();
        }

    }



    private void fadeOutDataItems()
    {
        for (int i = 0; i < sample.Count; i++)
        {
            // Tweens each item's alpha to 0 over 0.1 s; the items stay in sample and keep their
            // place in the bin.
            LeanTween.alpha(sample[i], 0, 0.1f); 
        }
    }

    private void fadeInDataItems()
    {
        for (int i = 0; i < sample.Count; i++)
        {
            LeanTween.alpha(sample[i], dataItemOrigAlpha, 0.1f);
        }
    }

    private void fadeOutPieGraph()
    {
        // Starts from the current alpha rather than a fixed value, so a fade reversed midway
        // continues from where it is. The legend's group gets the same value on every update.
        LeanTween.value(_pieGraphCanvasGroup.gameObject, _pieGraphCanvasGroup.alpha, 0, .1f)
            .setOnUpdate((float _a) =>
            {
                _pieGraphCanvasGroup.alpha = _a;
                _pieGraphLegendCanvasGroup.alpha = _a;
            });
    }

    private void fadeInPieGraph()
    {
        LeanTween.value(_pieGraphCanvasGroup.gameObject, _pieGraphCanvasGroup.alpha, 1, .1f)
            .setOnUpdate((float _a) =>
            {
                _pieGraphCanvasGroup.alpha = _a;
                _pieGraphLegendCanvasGroup.alpha = _a;
            });

    }


    public void setNotInteractable()
    {
        isInteractable = false;

        // The bin image colour shows whether clicks are accepted.
        _image.color = _notInteractableColor;
    }


    public void setInteractable()
    {
        isInteractable = true;


        _image.color = _interactableColor;

    }


}

/*
 * Generates a 500-item dataset, spawns one data item object per dataset entry and hands the
 * dataset's frequency table to the sample bins. Start disables the controls, builds the dataset
 * and spawns the items through a coroutine that re-enables the controls 3 s later, then sets up
 * five sample bins. removeDataItems slides the floor away, destroys the population, slides the
 * floor back and spawns a new set.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class OSTTPopulationBin : MonoBehaviour
    {

        [SerializeField]
        private OSTTSamplesGroup _osttSampleGroup;
        [SerializeField]
        private OSTTInteractablesManager _osttInteractablesManager;
        public GameObject dataItemPrefab;
        [Range(10, 250)]
        public int poolSize = 150;
        [SerializeField] private GameObject _spawnPos;
        [SerializeField] private GameObject _locale;
        [SerializeField] GameObject _floor;
        public List<GameObject> activePopulation = new List<GameObject>();
        public Color[] colors;
        private ObveNex.Dataset _ds1 = new ObveNex.Dataset();
        private ObveNex.FreqTable _ft1 = new ObveNex.FreqTable();

        private void OnEnable()
        {
            // Runs in OnEnable, before this component's Start, so the higher tween limit is
            // already set when the spawning and fading begin.
            LeanTween.init(6000);
        }



    private void Start()
        {
            _osttInteractablesManager.setAllInteractables(false);
            initDataSet();
            // The coroutine runs its loop up to the first yield straight away, so all items exist
            // before the sample bins are set up on the next lines.
            StartCoroutine(showDataItems());
            _osttSampleGroup.initSampleBins(5);
            _osttSampleGroup.setAllSampleBinFreqTables(_ft1);
        }

        private void initDataSet()
        {
            ObveNex.SetParam sp1 = new ObveNex.SetParam() { n = 500 };
            ObveNex.Attr a1 = new ObveNex.Attr() { keyName = "size", dataType = "n", distribution = "normal", min = .1, max = 20 };
            sp1.addAttr(a1);
            _ds1.generateNewSet(sp1);
            // Replaces the empty table from the field initializer. Start passes this table to the
            // sample bins, so initDataSet must run before that call.
            _ft1 = _ds1.getFreqTable("size", 10, 0d, 20d, false);
        }

        IEnumerator showDataItems()
        {
            for (int i = 0; i < _ds1.setLength; i++)
            {
                GameObject dataItemGO = Instantiate(dataItemPrefab, transform.position, Quaternion.identity);
                ObveNex.SetItem si = _ds1.itemByIndex(i);
                OSTTDataItem osttDataItem = dataItemGO.GetComponent<OSTTDataItem>();
                osttDataItem.setItem = si;
                osttDataItem.setSize((float)si.valueOf<double>("size"));

                // Each item is created at this object's position, then moved to a random spot up
                // to 1 unit left or right and 2 to 30 units above the spawn point.
                dataItemGO.transform.position = _spawnPos.transform.position +
                    new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(2f, 30f));


                osttDataItem.gameObject.name = "DataItem" + i;
                osttDataItem.gameObject.transform.SetParent(_locale.transform);
                activePopulation.Add(osttDataItem.gameObject);
            }
            yield return new WaitForSeconds(3f);
            _osttInteractablesManager.setAllInteractables(true);

        }

        IEnumerator removeDataItems()
        {
            float floorOrigXPos = _floor.transform.position.x;
            // Full width of the floor sprite: for example, extents.x of 5 gives 10, so the floor
            // slides exactly one width left and later returns to its saved x.
            float floorLength = _floor.GetComponent<SpriteRenderer>().bounds.extents.x * 2;

            LeanTween.moveX(_floor, (_floor.transform.position.x - floorLength), 0.8f)
                .setEase(LeanTweenType.easeInOutExpo);

            yield return new WaitForSeconds(1.45f);

            for (int i = 0; i < activePopulation.Count; i++)
            {
                Destroy(activePopulation[i]);
            }
            // showDataItems adds the new items to the list, so the destroyed ones leave it here.
            activePopulation.Clear();


            LeanTween.moveX(_floor, floorOrigXPos, 0.5f)
                .setEase(LeanTweenType.easeInOutExpo);

            yield return new WaitForSeconds(1.5f);
            StartCoroutine(showDataItems());

        }
    }

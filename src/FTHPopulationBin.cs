/*
 * Spawns and removes the numbered data items that form a population. removeCurrentPopulation fires
 * ClearSamples. On every call after the first, it slides the floor aside so the items fall out,
 * puts it back, destroys them and empties both item lists. It then starts showDataItems, which
 * spawns one item per dataset index every 0.1 s, gives it its number and finds its group. The
 * population toggles stay disabled until spawning ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DWMaths;

using UnityEngine.UI;

public class FTHPopulationBin: MonoBehaviour
{

	[SerializeField] FTHInteractablesManager _fthInteractablesManager;

	/// <summary>
	/// Only the first prefab in this array is instantiated.
	/// </summary>
	[SerializeField] GameObject[] dataItemPrefabs;
	[SerializeField] GameObject _spawnPos;

	public GameObject leftWall;
	public GameObject rightWall;
	public GameObject floor;
	public GameObject ceiling;

	[SerializeField] Toggle[] _popToggles;

	public List<GameObject> dataItemPool = new List<GameObject>();
	[Range(10,250)] public int poolSize = 250;
	[Range(1, 100)] public float spawnSize = 20f;

	public List<GameObject> activePopulation = new List<GameObject>();

	[SerializeField] FTHSampleGroupManager _fthSampleGroupManager;

    /// <summary>
    /// No items exist on the first call, so the floor animation and clean-up are skipped then.
    /// </summary>
    bool _isFirstPopulation = true;

    IEnumerator showDataItems(int populationSize, ObveNex.Dataset ds)
		{
		_fthInteractablesManager.setPopTogglesInteractable(false);
			for (int i = 0; i < populationSize; i ++)
			{
				_fthInteractablesManager.setAutofillButtonInteractable(false);
				GameObject di = Instantiate(dataItemPrefabs[0], transform.position, Quaternion.identity);
				// Reads indices 0 to populationSize - 1, so populationSize must not exceed the
				// dataset's item count.
				ObveNex.SetItem si = ds.itemByIndex(i);
                FTHDataItem fthDataItem = di.GetComponent<FTHDataItem>();
				fthDataItem.setItem = si;
				fthDataItem.setNumberAndNumberText(si.valueOf<int>("number"));
                _fthInteractablesManager.activeDataItems.Add(fthDataItem);

                di.transform.localScale *= SimCanvasAttributes.canvasScale;

				di.transform.position = new Vector2(_spawnPos.transform.position.x, _spawnPos.transform.position.y);
				// A random x offset of up to ±0.1 keeps items from stacking exactly on the spawn
				// point.
				di.transform.position = _spawnPos.transform.position + new Vector3(Random.Range(-0.1f,0.1f), 0f);
				Collider2D diCollider = di.GetComponent<Collider2D>();
				// The collider stays off until after the 0.1 s wait, when the item is activated
				// and added to the population.
				diCollider.enabled = false; // Need to make sure that OnCollider2D doesn't get triggered when not appropriate at start
				yield return new WaitForSeconds(0.1f);
				di.SetActive(true);
				activePopulation.Add(di);
				diCollider.enabled = true;
				_fthSampleGroupManager.dataset = ds;
				// Intervals are rebuilt from the new dataset before findCorrectGroup, so each item
				// is matched against the current groups.
				_fthSampleGroupManager.setSampleGroupIntervals(); // Need to call this after a new dataset has been assigned
				di.GetComponent<FTHDataItem>().findCorrectGroup();
			}

			_fthInteractablesManager.setAutofillButtonInteractable(true);
			_fthInteractablesManager.setPopTogglesInteractable(true);
	}

	public IEnumerator removeCurrentPopulation(int newPopSize, ObveNex.Dataset ds)
	{
		FTHEventManager.TriggerEvent("ClearSamples");
		_fthInteractablesManager.setPopTogglesInteractable(false);
        if (!_isFirstPopulation)
        {
		    Vector2 floorOrigPosition = floor.transform.position;
		    // Moves the floor left by its collider's width over 1.5 s. The 1.7 s wait covers that
		    // move plus time for items to drop, and then the floor returns over 1 s.
		    LeanTween.move(floor, new Vector2(floorOrigPosition.x - floor.GetComponent<BoxCollider2D>().size.x, floorOrigPosition.y), 1.5f).setEase(LeanTweenType.easeInOutExpo);
		    
		    yield return new WaitForSeconds(1.7f);
		    LeanTween.move(floor, floorOrigPosition, 1f).setEase(LeanTweenType.easeInOutExpo);
            
		    yield return new WaitForSeconds(1f);

		    foreach (GameObject di in activePopulation)
		    {
			    Destroy(di);
		    }
		    activePopulation.Clear();
		    _fthInteractablesManager.activeDataItems.Clear();
        }
		
		// Started as a separate coroutine, so this one finishes without waiting for spawning.
		StartCoroutine(
			showDataItems(newPopSize, ds));
		
        _isFirstPopulation = false;
	}




/// <summary>
/// Returns the first inactive pooled object, or logs an error and returns null when the pool is
/// empty or fully active.
/// </summary>
public GameObject getPooledDatItem()
	{ 
		for(int i = 0; i < dataItemPool.Count; i++)
			{
				if (!dataItemPool[i].activeInHierarchy)
				{
					return dataItemPool[i];
				}
			}
			
			Debug.LogError("Didn't make a data Item.");
    return null;
	}
}

/*
 * Keeps a tank of pooled fish sprites in step with a graph series. On the "MatchGraph" event, each
 * x bucket gains or loses fish until its count equals that point's y value. Added fish are sized
 * by bucket index and dropped at a random free spot near the tank. Removed fish shrink and are
 * deactivated 0.2 s later. After each match, an average fish is tweened to the mean scale of the
 * active fish. Start must run first, because it builds the pool and the per-bucket lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NDFishTank : MonoBehaviour {
    [SerializeField]
    private Canvas _canvas;
    /// <summary>
    /// One list per x bucket. Index i lines up with series point i.
    /// </summary>
    public List<List<GameObject>> fishList;
    public WMG_Axis_Graph graph;
    public WMG_Series series;
    private bool _removeFishCoroutineRunning = false;
    [SerializeField]
    private MeanLineManager _meanLineManager;
    [SerializeField]
    private GameObject _averageFish;
    private float sumOfScales;
    private int numActiveFish;
    private float meanFishScale;

    public GameObject fishPrefab;

	/// <summary>
	/// The pool size is fixed. getPooledFish logs an error and returns null once every fish is
	/// active.
	/// </summary>
	[SerializeField]
	private float _fishPoolSize = 256;
	public List<GameObject> fishPool = new List<GameObject>();
	public List<GameObject> walls = new List<GameObject>();

    [Range(1f, 100f)]
    public float spawnSize = 10f;

    void OnEnable()
    {
        HEEventManager.StartListening("MatchGraph", matchGraph);
    }

    void OnDisable()
    {
        HEEventManager.StopListening("MatchGraph", matchGraph);
    }

	// Use this for initialization
	void Start () {
		for (int i = 0; i < _fishPoolSize; i++){
			GameObject fish = Instantiate(fishPrefab, transform.position, Quaternion.identity);
			fish.transform.SetParent(transform);
			fishPool.Add(fish);
			fish.SetActive(false);
		}

        fishList = new List<List<GameObject>>();
        // One list is made per whole axis unit, e.g. a maximum of 5 gives lists 0 to 4.
        for (int i = 0; i < graph.xAxis.AxisMaxValue; i++)
        {
            fishList.Add(new List<GameObject>());
        }
	}

	public GameObject getPooledFish(){
		for (int i = 0; i < fishPool.Count; i++) {
            if (!fishPool[i].activeInHierarchy){
				return fishPool[i];
			}
		}

		Debug.LogError("Didn't make a fish.");
		return null;
	}

    /// <summary>
    /// Averages the x scale of active fish, or returns 0 when there are none. Shrinking fish still
    /// count until they are deactivated.
    /// </summary>
    public float getMeanFishScale()
    {
        sumOfScales = 0;
        numActiveFish = 0;
        meanFishScale = 0;
        for (int i = 0; i < fishPool.Count; i++)
        {
            if(fishPool[i].activeInHierarchy)
            {
                sumOfScales += fishPool[i].transform.localScale.x;
                numActiveFish++;
            }
        }
        if (numActiveFish > 0)
        {
            meanFishScale = sumOfScales / numActiveFish;
        }
        else
        {
            meanFishScale = 0f;
        }
        return meanFishScale;
    }

	public void matchGraph(){
        for (int i = 0; i < series.pointValues.Count; i++)
        { //goes through x axis
            // The cast truncates y, e.g. y = 3.7 with 1 fish present means 2 fish are added.
            int amount = (int)series.pointValues[i].y - fishList[i].Count; //compares to y value

			if (amount > 0) { //if they don't match, i.e. there's more or less fish than there should be

                for (int j = 0; j < amount; j++)
                {
					GameObject f = getPooledFish();
                    f.name = f + "-" + i + "-" + j;
					f.SetActive(true);
                    fishList[i].Add(f); //add a fish to the fishList
                    // Re-tweens every fish to 1 + 1.5 * bucket, e.g. bucket 2 goes to scale 4.
                    setFishSize();
                    //position fish
                    float outsideRadius = f.GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2 * f.transform.localScale.x * 0.025f;
                    f.transform.position = GetSpawnPosition(outsideRadius);
				}
                    
            }
            else if (amount < 0) //this equals 0 if the fish list count matches the y point values, so nothing happens then.
            {
                // Removes from the end of the list. For example, y = 1 with 3 fish gives indexes 2
                // then 1, so the remaining indexes stay valid.
                for (int j = -amount; j > 0; j--)
                {
                    int fishIndex = (int)series.pointValues[i].y + (j - 1);
                    GameObject f = fishList[i][fishIndex];
					LeanTween.scale(f, Vector3.zero, 0.2f);
                    fishList[i].Remove(f);
                    StartCoroutine(delayedTurnOffFish(f));
                }
            }
        }

        // The 0.3 s wait outlasts the 0.2 s removal delay, so removed fish are already inactive
        // when the mean is taken.
        StartCoroutine(setAverageFishSize());

    }

    IEnumerator setAverageFishSize()
    {
        yield return new WaitForSeconds(0.3f);
        float meanScale = getMeanFishScale();
        // Cancels the previous tween so that repeated matches do not compete over the average
        // fish's scale.
        LeanTween.cancel(_averageFish);
        LeanTween.scale(_averageFish, new Vector3(meanScale, meanScale), 1f)
            .setEase(LeanTweenType.easeInOutExpo);

    }
    
    IEnumerator delayedTurnOffFish(GameObject fish)
    {
		yield return new WaitForSeconds(0.2f);
        fish.SetActive(false);
    }

    void setFishSize()
    {

        for (int i = 0; i < fishList.Count; i++)
        {
            for (int j = 0; j < fishList[i].Count; j++)
            {
                LeanTween.scale(fishList[i][j], new Vector3(1 + (i * 1.5f), 1 + (i * 1.5f)), 0.2f);
            }
        }
    }

	/// <summary>
	/// Samples points within spawnSize of the tank until no 2D collider overlaps a circle of
	/// fRadius. After 0.5 s of real time it returns the world origin instead.
	/// </summary>
	Vector2 GetSpawnPosition(float fRadius){
		Vector2 vPlacementPosition = new Vector2();
		float fTime = Time.realtimeSinceStartup;

		bool bOutOfBounds = false;
		while(!bOutOfBounds){
            Vector2 randomPos = (Vector2)transform.position + Random.insideUnitCircle * spawnSize;
			vPlacementPosition = new Vector3(randomPos.x, randomPos.y);

            bOutOfBounds = Physics2D.OverlapCircle(vPlacementPosition, fRadius) == false;
            if (Time.realtimeSinceStartup - fTime > 0.5f){
				Debug.Log("Time out placing fish!");
				return Vector2.zero;
			}
		}
		return vPlacementPosition;
	}
}

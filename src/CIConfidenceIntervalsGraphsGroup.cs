/*
 * Animates a column of confidence-interval graphs drawn from a fixed pool of prefab instances.
 * Each showConfInt call takes an inactive graph and places it at the spawn point. It tests whether
 * the interval contains the population mean held by the mean-line manager, passes that result to
 * the graph's line manager, and slides every pooled graph down one slot. Graphs that end up below
 * the floor object are deactivated so the pool can reuse them. Running counts of intervals taken
 * and intervals that captured the mean feed three text fields; clearConfidencIntervals hides every
 * graph and resets those counts.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using TMPro;
using UnityEngine.UI;
using XCharts;

public class CIConfidenceIntervalsGraphsGroup : MonoBehaviour
{
	[SerializeField] GameObject _confIntGraphPrefab;

	[SerializeField] CIPopMeanLineManager _confIntervalPopMeanLineManager;
	[SerializeField] CISampleTaker _ciSampleTaker;

	public GameObject floor;
	public Transform confIntGraphSpawnPos;

	/// <summary>
	/// Number of slots the group's height is divided into; Start builds a pool of two more graphs
	/// than this.
	/// </summary>
	[SerializeField] int _maxNumConfIntervals = 1;
	bool _intervalCapturedMean = false;

	float _confIntGraphsGroupHeight;
	float _confIntGraphHeight;
	float _confIntGraphBuffer;

	public List<GameObject> confIntGraphsList = new List<GameObject>();

    float _totalIntervalsTaken;
	float _totalIntervalsThatCapturedMean;
	
	

	float _intervalsCapturedTotalRatio;

	[SerializeField] TextMeshProUGUI _totalIntervalsTakenText;
	[SerializeField] TextMeshProUGUI _totalIntervalsThatCapturedMeanText;
	[SerializeField] TextMeshProUGUI _intervalsCapturedTotalRatioText;

	
	

	// Start is called before the first frame update
	void Start()
	{
		initConfIntervalGraphs(_maxNumConfIntervals + 2);
	}

	public void initConfIntervalGraphs(int _confIntPoolAmount)
	{
		_confIntGraphHeight = _confIntGraphPrefab.GetComponent<RectTransform>().rect.height*SimCanvasAttributes.canvasScale;
		_confIntGraphsGroupHeight = gameObject.GetComponent<RectTransform>().rect.height* SimCanvasAttributes.canvasScale;
		// Fraction of the group height left over after all slots are filled, spread over one more
		// gap than there are slots: a graph height of 50, a group height of 300 and 4 slots give
		// dif = 1 - 200/300 ≈ 0.333 and a buffer of 0.333 / 5 * 300 = 20.
		float dif = 1f - ((_confIntGraphHeight * _maxNumConfIntervals) / _confIntGraphsGroupHeight);
		_confIntGraphBuffer = dif / (_maxNumConfIntervals + 1f) * _confIntGraphsGroupHeight;

		for (int i = 0; i < _confIntPoolAmount; i++)
		{
			GameObject confIntGraph = Instantiate(_confIntGraphPrefab, confIntGraphSpawnPos.position, Quaternion.identity);
			confIntGraph.transform.SetParent(gameObject.transform);
			confIntGraphsList.Add(confIntGraph);
			// Pooled graphs start inactive, because getPooledObject only hands out inactive ones.
			confIntGraphsList[i].SetActive(false);
		}
	}

    public IEnumerator showConfInt(double sampleMean, double marginOfError)
	{
		GameObject confIntGraphGO = getPooledObject();
        _totalIntervalsTaken += 1f;
        // The running count is appended to the existing name, so reused graphs gather one number
        // per use.
        confIntGraphGO.name = confIntGraphGO.name + _totalIntervalsTaken.ToString();
		ConfidenceIntervalLineManager confIntLineManager = confIntGraphGO.GetComponent<ConfidenceIntervalLineManager>();
		
		yield return new WaitForSeconds(0.4f);

		confIntGraphGO.SetActive(true);
		confIntGraphGO.transform.position = confIntGraphSpawnPos.position;

        yield return new WaitForSeconds(0.1f);

        double realPopulationMean = ((_confIntervalPopMeanLineManager.realMean * 100f) / 100f);

        double upperBound = sampleMean + marginOfError;
		double lowerBound = sampleMean - marginOfError;


		bool intervalCapturedMean;
		// Both bounds are inclusive: a sample mean of 5.2 with a margin of 0.5 gives 4.7 to 5.7,
		// and a real mean of 5.0 or 5.7 counts as captured.
		if(realPopulationMean <= upperBound && realPopulationMean >= lowerBound)
		{
			intervalCapturedMean = true;
		}
		else
		{
			intervalCapturedMean = false;
		}

		StartCoroutine(confIntLineManager.setConfidenceIntervalLines(intervalCapturedMean, (float)sampleMean, marginOfError));

		if (intervalCapturedMean)
		{
			_totalIntervalsThatCapturedMean += 1f;
		}

		// Both counts are floats, so this is a real-valued ratio, for example 19 / 20 = 0.95.
		_intervalsCapturedTotalRatio = (_totalIntervalsThatCapturedMean / _totalIntervalsTaken);
        setConfidenceIntervalAccuracyText();

        float moveDownTime = 0.6f;
		foreach (GameObject ci in confIntGraphsList)
		{
			// Every pooled graph moves, active or not, by one graph height plus one buffer, so the
			// graphs keep their spacing.
			LeanTween.moveY(ci, ci.transform.position.y - (_confIntGraphHeight + _confIntGraphBuffer), moveDownTime).setEase(LeanTweenType.easeOutQuart);
		}
		yield return new WaitForSeconds(moveDownTime);

		// Runs only after the tween time has passed, so the positions checked are the final ones.
		foreach (GameObject ci in confIntGraphsList)
		{
            if (ci.GetComponent<RectTransform>().localPosition.y < floor.GetComponent<RectTransform>().localPosition.y)
			{
				ci.SetActive(false);
			}
		}
	}
	public GameObject getPooledObject()
	{
		//loop through list to find an inactive one
		for (int i = 0; i < confIntGraphsList.Count; i++)
		{
			if (!confIntGraphsList[i].activeInHierarchy)
			{
				return confIntGraphsList[i];
			}
		}
		// When every pooled graph is active, this logs the error and returns null.
		Debug.LogError("Didn't make a confIntGraph.");
		return null;
	}
	public void clearConfidencIntervals()
	{
		foreach (GameObject ci in confIntGraphsList)
		{
			ci.SetActive(false);
		}
		clearIntervalCounter();
	}
    void clearIntervalCounter()
    {
        _totalIntervalsTaken = 0f;
        _totalIntervalsThatCapturedMean = 0f;
        _intervalsCapturedTotalRatio = 0f;
        setConfidenceIntervalAccuracyText();
    }
    public void setConfidenceIntervalAccuracyText()
	{
        _totalIntervalsTakenText.text = _totalIntervalsTaken.ToString();
        _totalIntervalsThatCapturedMeanText.text = _totalIntervalsThatCapturedMean.ToString();
        // Shows a percentage with one decimal place: a ratio of 0.9512 becomes round(951.2) / 10 =
        // 95.1, shown as "95.1%".
        _intervalsCapturedTotalRatioText.text = ((Mathf.Round(_intervalsCapturedTotalRatio * 1000f) / 10f)).ToString() + "%";
	}
}

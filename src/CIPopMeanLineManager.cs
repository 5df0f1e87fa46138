/*
 * Computes the population mean as the average size of the active items in the population bin. It
 * places the chart's mean bar and line at that mean, then triggers the OnSetMean event.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using XCharts;

public class CIPopMeanLineManager : MeanLineManager
{
	[SerializeField] CIPopulationBin _ciPopBin;
	
	public float realMean;
	
	public void setNSizeText(int n)
    {
		nSizeText.text = "n = " + n.ToString();
	}
	public override void Start()
	{
		base.Start();
		_populationMeanLine.color = _popMuOriginalColor;
	}
	public void setMeanText(float mean)
	{
		// Rounds to two decimal places: 3.14159 becomes round(314.159) / 100 = 3.14.
		float roundedMean = (Mathf.Round(mean * 100)/ 100f);
		
		meanText.text = (roundedMean).ToString();
	}
	public void setStandardDevText(float standardDev)
	{
		float sd = (Mathf.Round(standardDev * 100) / 100f);
		
		meanText.text = sd.ToString();
	}
	public override float getGraphMean()
	{
		float sum = 0;
        for(int i = 0; i < _ciPopBin.activePopulation.Count; i++)
        {
            sum += _ciPopBin.activePopulation[i].GetComponent<CIDataItem>().size;
        }
		// With an empty active population this is 0 / 0, which gives NaN in float arithmetic.
		float popMean = sum/ _ciPopBin.activePopulation.Count;

        // The line is placed by a coroutine, so it moves after this method returns; the computed
        // mean is returned straight away.
        StartCoroutine(setMeanLine(popMean));

        return popMean;
	}
	public IEnumerator setMeanLine(float mean)
	{
		realMean = mean;

		// The mean bar is half as tall as the y-axis maximum.
		_meanBarHeight = _targetMeanGraph.yAxis.AxisMaxValue * 0.5f;

		_targetMeanSeries.pointValues[0] = new Vector2(realMean, _meanBarHeight);

		StartCoroutine(getNodeParents());
		// Waits one frame at a time until getNodeParents reports that the mean series bars exist,
		// because the line is then attached to one of them.
		while (!_gotMeanSeriesBars)
		{
			yield return null;
		}

		_populationMeanLine.transform.SetParent(_meanSeriesPopMeanBar.transform);
		// A hidden line keeps its x scale but gets a y scale of 0, while a visible line is centred
		// across the bar's width at the stored y offset.
		if (!_hidingMeanLine)
		{
			_populationMeanLine.transform.localScale = new Vector2(_populationMeanLine.transform.localScale.x, _meanLineScale);
			Vector3 moveTo = new Vector3(_meanSeriesPopMeanBarImage.rectTransform.rect.width / 2f, _meanLineYOffset);

			_populationMeanLine.transform.localPosition = moveTo;
		}
		else
		{
			_populationMeanLine.transform.localScale = new Vector2(_populationMeanLine.transform.localScale.x, 0);
		}
		setMeanSymbols();
		// Triggered only after the line and symbols are set, so listeners see the new realMean.
		CIEventManager.TriggerEvent("OnSetMean");
	}
}

/*
 * Splits the range of a numeric data set into equal intervals. SetStartAndEndPoints widens the
 * data's minimum and maximum by half a unit of the finest decimal place seen. GetIntervals then
 * recursively appends (begin, end) pairs to the public intervals list, sized from startPoint and
 * endPoint. Every interval after the first begins 0.1 past the end of the previous one.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntervalDivider : MonoBehaviour {

    public List<float> dataSet;
    public float startPoint;
    public float endPoint;
    float _beginningOfInterval;
    float _endOfInterval;
    bool _firstIntervalAssigned = false;
    bool gotIntervalSize = false;
    float _intervalSize;
    public List<Vector2> intervals;
    float _intervalBuffer = 0.1f;
    public string arrayString = string.Empty;



    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
    public void SetStartAndEndPoints()
    {
        float smallestPoint = float.PositiveInfinity;
        float largestPoint = float.NegativeInfinity;

        float halfUnitPad = 0;
        float largestDecimal = 0;

        for (int i = 0; i < dataSet.Count; i++)
        {
            if (dataSet[i] < smallestPoint)
                smallestPoint = dataSet[i];
            if (dataSet[i] > largestPoint)
                largestPoint = dataSet[i];
            if (CountDigitsAfterDecimal(dataSet[i]) > largestDecimal)
            {
                largestDecimal = CountDigitsAfterDecimal(dataSet[i]);
                // Example: for data {1.25, 3.5} the finest place is 2 digits, so the pad is 5 ×
                // 10^-3 = 0.005, giving start 1.245 and end 3.505. Whole numbers alone leave the
                // pad at 0.
                halfUnitPad = 1 * Mathf.Pow(10, -(largestDecimal + 1));
                halfUnitPad *= 5;
            }
        }
        startPoint = smallestPoint - halfUnitPad;
        endPoint = largestPoint + halfUnitPad;
    }

    public List<Vector2> GetIntervals(float start, float end, int numIntervals)
    {
        if(!gotIntervalSize)
        {
            // The size comes from the fields, not from the start and end parameters. It is
            // computed once per top-level call and reset when the recursion reaches zero
            // intervals.
            _intervalSize = GetIntervalSize(startPoint, endPoint, numIntervals);
            gotIntervalSize = true;
        }

        //set beginning of interval 
        if (!_firstIntervalAssigned)
        {
            // Only the first interval begins exactly at start; deeper calls add _intervalBuffer.
            _beginningOfInterval = start;
            _firstIntervalAssigned = true;
        }
        else
        {
            _beginningOfInterval = start + _intervalBuffer;
        }

        _endOfInterval = (start + _intervalSize);

        if (numIntervals > 0)
        {
            intervals.Add(new Vector2(_beginningOfInterval, _endOfInterval));
            numIntervals--;

            // Example: with startPoint 0, endPoint 10 and 5 intervals, the size is 2 and the list
            // gets (0,2), (2.1,4), (4.1,6), (6.1,8), (8.1,10).
            GetIntervals(_endOfInterval, end, numIntervals);
        }
        else
            gotIntervalSize = false;

        // Each level resets the flag on return, so the next top-level call starts a fresh first
        // interval. The list itself is not cleared here, so each call appends to it.
        _firstIntervalAssigned = false;

        return intervals;
    }

    private float GetIntervalSize(float start, float end, float numBars)
    {
        return (end - start) / numBars;
    }

    private int CountDigitsAfterDecimal(float value)      //so 100.23 would return 2
    {
        char ch;
        int decimalDigitCount = 0;
        // The invariant culture makes '.' the separator. A value printed in exponent form, such as
        // 1E-05, has no '.' and counts 0.
        string val = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        bool pastDecimal = false;
        for (int i = 0; i < val.Length; ++i)
        {
            ch = val[i];
            if (ch == '.')
            {
                pastDecimal = true;
            }
            else if (pastDecimal)
            {
                decimalDigitCount++;
            }
        }
        return decimalDigitCount;
    }
}

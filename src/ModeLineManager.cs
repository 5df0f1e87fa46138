/* One of 3 managers which manages the behavior of the supplemental statisitcs 
 * within the data sets MVCS. ModeLineManger is responsible for showing, hiding, and moving
 * the red line indicating the mode of the sample. The other two are MeanLine manager
 * and MeasuresOfSpread manager.*/

using UnityEngine;

/// <summary>
/// Draws on everything in SupplementalGraph and adds no behaviour of its own.
/// </summary>
public class ModeLineManager : SupplementalGraph{
	
}

/*
 * Lets the user draw a bar chart's heights with the mouse when the chart is interactable. While
 * the button is held, each frame turns the tracker's local position into a bar number and a height
 * and writes that height into the series. Each changed bar fires the "Clear" and "OnNewPopulation"
 * events. When the button is released, the whole stroke is logged once as the old and new height
 * arrays plus the number of bar changes, and the stroke state is reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;
using System.Xml.Serialization;
using TMPro;


public class CLTDrawableBarChart : DrawableBarChart
{
	[SerializeField]
	Toggle _drawToggle;


    public override void  OnEnable() {
		base.OnEnable();
		// LeanTween.init takes the maximum number of simultaneous tweens, so this raises the pool
		// to 6000 after the base class has enabled.
		LeanTween.init(6000);
	}

	/// <summary>
	/// Fires "Clear" before turning drawing on, and shows the draw icon again only if a stroke had
	/// hidden it.
	/// </summary>
	public void setDrawableOn() {
		CLTEventManager.TriggerEvent("Clear");
		isInteractable = true;
		if (_drawIconIsHidden) {
			showDrawIcon();
		}
	}

	public void setDrawableOff() {
		isInteractable = false;
		hideDrawIcon();
	}

    public override void DrawOnClick(){
        _xValue = mouseTracker.transform.localPosition.x;
        _yValue = mouseTracker.transform.localPosition.y;
        
        // Mathf.Ceil makes bar n cover the mapped range (n-1, n], so a mapped x of 1.5 gives
        // _drawPosX 2 and, below, list index 1; heights are rounded up the same way.
        _drawPosX = Mathf.Ceil(ExtensionMethods.Remap(_xValue, 
                                                      -graphDrawPanel.rect.width / 2, 
                                                      graphDrawPanel.rect.width / 2, 
                                                      -graph.xAxis.AxisMaxValue,
                                                      graph.xAxis.AxisMaxValue
                                                      ));

        _drawPosY = Mathf.Ceil(ExtensionMethods.Remap(_yValue, 
                                                      -graphDrawPanel.rect.height / 2, 
                                                      graphDrawPanel.rect.height / 2, 
                                                      -graph.yAxis.AxisMaxValue,
                                                      graph.yAxis.AxisMaxValue
                                                      ));

		// Only the positive quadrant counts: bar 1..max, height 0..max. Points left of or below
		// the axes are ignored, but a release anywhere ends the stroke.
		if (!Input.GetMouseButton(0) || _drawPosX>= 1 && _drawPosX <= graph.xAxis.AxisMaxValue && _drawPosY >=0 && _drawPosY <= graph.yAxis.AxisMaxValue) {

			// On the first held frame of a stroke, the current heights are copied into
			// _drawStartHisto so the release branch can log the values from before the stroke.
			if (Input.GetMouseButton(0)) {
			
				if (!_drawIconIsHidden) {
					hideDrawIcon();
				}

				if (!_drawingHisto) {
					_drawStartHisto = new List<Vector2>();
					for (int i = 0; i < series.pointValues.Count; i++) {
						_drawStartHisto.Add(new Vector2(series.pointValues[i].x, series.pointValues[i].y));
					}

					_drawingHisto = true;
                }
                // Needs series.pointValues to hold at least AxisMaxValue entries, since _drawPosX
                // can reach that maximum and index equals _drawPosX - 1.
                int index = (int)(_drawPosX-1);
                Vector2 oldPoint = series.pointValues[index];

                // Dragging across a bar that already has this height changes nothing, so _increm
                // counts only real edits and the events fire only on change.
                if (oldPoint.y != _drawPosY){
                    _increm++;
                    series.pointValues[index] = new Vector2(_drawPosX,_drawPosY);
                    posText.text = _drawPosX + ", " + _drawPosY;
                    CLTEventManager.TriggerEvent("Clear");
                    CLTEventManager.TriggerEvent("OnNewPopulation");
                }
			}
			else {
				// Runs once per stroke: the release frame logs both height arrays as comma-joined
				// strings, then clears _increm and _drawingHisto so the next press takes a new
				// snapshot.
				if (_drawingHisto) {
                    string oldArray = String.Join(", ", (_drawStartHisto.Select(x => x.y.ToString()).ToArray()));
                    string newArray = String.Join(", ", (series.pointValues.Select(x => x.y.ToString()).ToArray()));

                    GameScribe.Sheet.jotDown(GScode.UPDATE_ARRAY, 
                                             _simDirector.gsWriter, 
                                             "histogram", 
                                             oldArray , 
                                             newArray,
                                             _increm
                                            );
                    _increm = 0;
					_drawingHisto = false;
				}
			}
		}
	}

}

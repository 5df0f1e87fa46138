/*
 * Connects a simulation scene to the MasterDirector object, which Start finds by name, and takes
 * from it the shared cslEngine, the learner record and the current sim tag. gsWriter gives that
 * tag to log entries, or "unsetDirector" when no MasterDirector exists. Start sends "dropMask"
 * through callJS. The first time the learner reaches a sim tag, the tooltip toggle switches on
 * after half a second and that tag is marked visited. SliderTracker reports drags through
 * sliderTrackerUp and times them with getTimer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using ObveNex;


public class SimDirector : MonoBehaviour
{
    public Camera simCamera;
    public GameObject simCameraParent;
    GameObject _masterGO;
    public CSLEngine cslEngine;
    MasterDirector _masterDirector;
    LearnerData _learnerData;	

    [SerializeField]
    Toggle _tooltipToggle;
    
    // Logging
    public string gsWriter{
    	get{
			if (_masterGO != null)
				return _masterDirector.currentSimTag;
			else
				return "unsetDirector";
    	}
    }


    void Start()
    {
        _masterGO = GameObject.Find("MasterDirector");
        if (_masterGO != null){
            _masterDirector = _masterGO.GetComponent<MasterDirector>();
			_learnerData = GameObject.Find("Learner").GetComponent<LearnerData>();

    		cslEngine = _masterDirector.cslEngine;
            cslEngine.callJS("dropMask");

            checkTooltips();
    	}
    }

    public IEnumerator fadeUICanvas(){
        yield return null;
    }

    public void sliderTrackerUp(SliderTracker st){
        // (Slider name, start value, end value, move count)
        GameScribe.Sheet.jotDown(GScode.MOVE_SLIDER, gsWriter, st.sliderName, st.startValue, st.endValue, st.slideCount);
    }

    public int getTimer(){
    	// Real time since startup in whole milliseconds, unaffected by Time.timeScale; e.g.
    	// 12.3456 s gives 12345.
    	return (int) (Time.realtimeSinceStartup*1000);
    }

    void checkTooltips(){
        StartCoroutine(checkTooltipsCoroutine());
    }

    IEnumerator checkTooltipsCoroutine(){
        bool hasBeenToThisLocale = _learnerData.tooltipViewTracker[_learnerData.masterDirector.currentSimTag];
        if (!hasBeenToThisLocale){
            yield return new WaitForSeconds(0.5f);
            _tooltipToggle.isOn = true;
            _learnerData.tooltipViewTracker[_learnerData.masterDirector.currentSimTag] = true;
        }        
    }
}

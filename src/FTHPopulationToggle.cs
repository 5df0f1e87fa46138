/*
 * Builds three datasets of 10, 20 and 30 integers under the key "number", all with the same
 * attribute settings, and loads one of them into the population bin when setPopulation is called.
 * Start loads the 10-item set. A call while the toggle is not interactable does nothing. Otherwise
 * the call fires NewPopulation, starts the bin's removal and respawn, logs the load and turns the
 * toggle on.
 */
using UnityEngine;
using UnityEngine.UI;

public class FTHPopulationToggle: MonoBehaviour
{	

	[SerializeField] Toggle _toggle;
	[SerializeField] FTHPopulationBin _fthPopulationBin;
    [SerializeField] protected SimDirector _simDirector;

    ObveNex.Dataset ds1 = new ObveNex.Dataset();
    ObveNex.Dataset ds2 = new ObveNex.Dataset();
    ObveNex.Dataset ds3 = new ObveNex.Dataset();

	/// <summary>
	/// Each size serves both as the generated set's n and as the spawn count passed to the bin, so
	/// the two always match.
	/// </summary>
	int _ds1Size = 10;
	int _ds2Size = 20;
    int _ds3Size = 30;

    /// <summary>
    /// Set so that the load made by Start is not logged.
    /// </summary>
    bool _firstNormal = true;

    public int[] hardCodedNumbers10;


    public int[] hardCodedNumbers20;
    public int[] hardCodedNumbers30;
	
	void Start()
    {
        initDatasets();
        setPopulation("normal");
    }

    void initDatasets()
    {
        // Generated values lie between 20 and 30 around a mean of 25, then are sorted on number.
        var sp1 = new ObveNex.SetParam();
		sp1.n = _ds1Size;
        var attr = new ObveNex.Attr();
		attr.keyName = "number";
		attr.dataType = "i";
		attr.distribution = "normal";
        attr.min = 20;
        attr.max = 30;
        attr.mean = 25;
        attr.stDev = 2;
        sp1.addAttr(attr);
        ds1.generateNewSet(sp1);
		ds1.sortOn("number");
        
		var sp2 = new ObveNex.SetParam();
		sp2.n = _ds2Size;
        var attr2 = new ObveNex.Attr();
		attr2.keyName = "number";
		attr2.dataType = "i";
		attr2.distribution = "normal";
        attr2.min = 20;
        attr2.max = 30;
        attr2.mean = 25;
        attr2.stDev = 2;
        sp2.addAttr(attr2);
        ds2.generateNewSet(sp2);
		ds2.sortOn("number");

		var sp3 = new ObveNex.SetParam();
		sp3.n = _ds3Size;
        var attr3 = new ObveNex.Attr();
		attr3.keyName = "number";
		attr3.dataType = "i";
		attr3.distribution = "normal";
        attr3.min = 20;
        attr3.max = 30;
        attr3.mean = 25;
        attr3.stDev = 2;
        sp3.addAttr(attr3);
        ds3.generateNewSet(sp3);
		ds3.sortOn("number");
    }


	/// <summary>
	/// Maps "normal", "exponential" and "random" to ds1, ds2 and ds3.
	/// </summary>
	public void setPopulation(string distType)
	{
		if (_toggle.interactable)
		{
			FTHEventManager.TriggerEvent("NewPopulation");
			
			int popSize = 0;
			bool isValid = true;
			switch(distType)
			{
			
				case "normal":
				{
					popSize = _ds1Size;
					setPopulationNormalDistribution();
					StartCoroutine(_fthPopulationBin.removeCurrentPopulation(_ds1Size, ds1));
					break;
				}
				case "exponential":
				{
					popSize = _ds2Size;
					setPopulationExponentialDistribution();
					StartCoroutine(_fthPopulationBin.removeCurrentPopulation(_ds2Size, ds2));
					break;
				}
				case "random":
				{
					popSize = _ds3Size;
					setPopulationRandomDistribution();
					StartCoroutine(_fthPopulationBin.removeCurrentPopulation(_ds3Size, ds3));
					break;
				}
				default:
				{
					isValid = false;
					// An unknown name skips the load and the logging, but NewPopulation has
					// already fired and the toggle is still turned on.
					print("You must identify a distribution type");
					break;
				}
				
			}
			 if( isValid) {
                // Start's "normal" call is not logged, but a later "normal" call is. Any other
                // valid type is always logged. Because any valid call clears the flag, a "normal"
                // that follows an earlier "random" is logged.
                if (distType != "normal" || (distType == "normal" && !_firstNormal)) { // don't record the first normal distribution load
                    GameScribe.Sheet.jotDown(GScode.LOAD_DATASET, _simDirector.gsWriter, popSize, 0, "main");
                }
                _firstNormal = false;
            }
			// Turning the toggle on keeps it in step with the population that was just loaded.
			_toggle.isOn = true;
		}
	}

	void setPopulationNormalDistribution()
	{
		
	}

	void setPopulationExponentialDistribution()
	{
	
	}

	void setPopulationRandomDistribution()
	{

	}

}

/*
 * A Unity component that, on its first Update, builds a SetParam with two normal ints, an
 * exponential number and a three-way string category, then generates a 10-item Dataset. WaitForWWW
 * instead downloads CSV text and loads it into _ds, with csvReturn as the ready callback.
 */
using UnityEngine;
using System.Collections;
using ObveNex;

public class TestingDataset : MonoBehaviour
{
	[SerializeField]
	private CSLEngine
		_csl;
	private bool _firstupdate = true;
	private Dataset _ds = new Dataset ();
	private string _parentDir = "http://localhost/AdHoc/externalDS/datasets.php";
	public string url;
	
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		// The flag makes setupDS run once, on the first frame.
		if (_firstupdate) {
			setupDS ();
			_firstupdate = false;
		}
	}
	
	void wwwDS ()
	{
		Debug.Log (url);
		WWW datasets = new WWW (_parentDir);
		
		StartCoroutine (WaitForWWW (datasets));
	}
	
	IEnumerator WaitForWWW (WWW www)
	{
		// Wait for download to complete
		yield return www;
		
		if (www.error == null) {
			CSV csv = new CSV (www.text);
			_ds.loadFromCSV (csv, new DsReadyDelegate (csvReturn));
		} else {
			Debug.Log ("didn't work: " + www.error);
		}
	}
	
	private void csvReturn (Dataset ds)
	{
		_ds = ds;
		Debug.Log ("ds length: " + _ds.setLength);
		Debug.Log ("mean.flanker_base10: " + _ds.mean ("flanker_base10"));
	}

	private void setupDS ()					
	{
		// create SetParam
		SetParam sp = new SetParam { n = 10 };
		
		// add Attribute to SetParam
		Attr attr = new Attr { keyName = "size", dataType = "i", distribution = "normal", min = 20, max = 30 };
		// With no mean or stDev given, the normal draw uses mean 25 and stDev 5/3, and redraws
		// until the value falls within 20..30.
		sp.addAttr (attr);

		sp.addAttr (new Attr { keyName = "weight", dataType = "i", units = "lbs", distribution = "normal", mean = 100, stDev = 15 });
		// The exponential mean becomes (50 - 0) * 0.5 = 25, and any draw above 50 is repeated.
		sp.addAttr (new Attr { keyName = "eyesight", dataType = "n", units = "goodness", distribution = "exponential", min = 0, max = 50 });
		
		Attr at = new Attr { keyName = "shape", dataType = "s", distribution = "uniform" };
		at.addCategory ("circle");
		at.addCategory ("square");
		at.addCategory ("triangle");
		sp.addAttr (at);

		Dataset ds = new Dataset();
		ds.onReady(dsReadyTest);
		
		ds.generateNewSet (sp);
	}
	
	private void dsReadyTest (Dataset ds)
	{
		
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;


namespace ObveNex
{
	/// <summary>
	/// Holds one Set plus its metadata. A Dataset is filled only once: generateNewSet, loadSet and
	/// loadFromCSV all refuse to run once the Set has items, and log a warning instead.
	/// </summary>
	public class Dataset
	{
		protected Set _set = new Set();
		
		// dataset
		protected string _dsID;
		protected string _title;
		protected string _source;
		protected string _uProp;
		protected string _setToken;
		protected DateTime _createdOn;

		// set
		protected string _setID;

		protected bool _ready = false;
		public bool ready {
			get {
				return _ready;
			}
		}
		public string title {
			get {
				return _title;
			}
		}

		/// <summary>
		/// Starts at 0. BOS and EOS let it sit one step outside the valid range (-1 or setLength),
		/// and reading currentItem there throws.
		/// </summary>
		private int _traverseIndex;

		// constructor
		public Dataset ()
		{
		}

		public string setID {
			get {
				return _setID;
			}
		}


		public void addItem (SetItem setItem)
		{
			// add a SetItem object to this Dataset
			_set.addSetItem (setItem);
		}

		/// <summary>
		/// Gets the total number of items in the set
		/// </summary>
		/// <returns>The count.</returns>
		public int setLength {
			get {
				return _set.setLength ();
			}
		}

		/// <summary>
		/// syntax sugar for Set.sum(keyName)
		/// </summary>
		/// <param name="keyName">Key name.</param>
		public double sum (string keyName)
		{ 
			return _set.sum (keyName); 
		}

		/// <summary>
		/// syntax sugar for Set.mean(keyName), which calculates arithmetic mean of values found by keyName
		/// </summary>
		/// <param name="keyName">Key name.</param>
		public double average (string keyName)
		{
			return _set.mean (keyName); 
		}
		public double mean (string keyName)
		{
			return _set.mean (keyName); 
		}
		/// <summary>
		/// syntax sugar for Set.median(keyName)
		/// </summary>
		/// <param name="keyName">Key name.</param>
		public double median (string keyName)
		{ 
			return _set.median (keyName); 
		}
		/// <summary>
		/// syntax sugar for Set.max(keyName), which finds the largest value referenced by keyname
		/// </summary>
		/// <param name="keyName">Key name.</param>
		public double max (string keyName)
		{ 
			return _set.max (keyName); 
		}
		/// <summary>
		/// syntax sugar fof Set.min(keyName)
		/// </summary>
		/// <param name="keyName">Key name.</param>
		public double min (string keyName)
		{ 
			return _set.min (keyName); 
		}

		/// <summary>
		/// Builds sp.n items. When sp.uniqueAttr is null, each item also gets a generated key
		/// holding 0, 1, 2... in creation order. If the Set already has items, nothing is
		/// generated.
		/// </summary>
		public void generateNewSet (SetParam sp)
		{
			// initializes a new Set with pseudorandom generated values

			if (!_set.populated) {
				// if the current set is not already populated, populate it now
				
				// setup distribution functions
				External.SimpleRNG.SetSeedFromSystemTime ();
				
				// setup uProp
				string uProp = (sp.uniqueAttr != null) ? sp.uniqueAttr : genID (); // if no uProp is supplied, generate one
				this._uProp = uProp;
				int intProp = 0;
				
				// add dataset info to the set
				this._set.uniqueAttr = uProp;
				
				// generate the set
				
				bool firstitem = true;
				// With sp.n of zero or less, no item is added, yet dsReady still runs and the
				// Dataset reports ready while empty.
				for (int i = 0; i < sp.n; i++) {
					// create the setItem
					SetItem si = new SetItem ();
					// This tests the caller's value, not uProp. A supplied uniqueAttr is recorded
					// as the unique key but never written into the items.
					if (sp.uniqueAttr == null) {
						si.newKeyValue (uProp, intProp++);
					}
		
					// for each defined attribute in sp, generate a random property
					foreach (Attr attr in sp.attr) {
						// if this is the first SetItem to be made, also applySetParam for this Set; 
						if (firstitem) {
							// Attributes are declared only while building the first item. If sp.n
							// is zero, no attributes are declared at all.
							this._set.setAttr (attr.keyName, attr.dataType, attr.units);
						}
		
						double randomNum = 0;
						string cat = string.Empty;
						switch (attr.dataType) {
						
						case "n":
							// number: random generated as per distribution (e.g. uniform) and min and max if they are defined
								si.newKeyValue (attr.keyName, randomFromAttr (attr));
								break;
						
						case "i":
							// integer: random number as per distribution (e.g. uniform) is rounded and min and max, if defined, are used to scale
								si.newKeyValue (attr.keyName,  (int)Math.Round (randomFromAttr (attr)));
								break;
						
						case "s":
							// GetUniform times the count, truncated, gives the index. For example,
							// 0.7 * 3 = 2.1 picks index 2. An empty categories list throws here.
							randomNum = External.SimpleRNG.GetUniform () * attr.categories.Count;
								cat = attr.categories [(int)randomNum];
								si.newKeyValue (attr.keyName, cat);
								break;
						}
					}
					// add setItem to set
					addItem (si);
					firstitem = false;
				}
				// declare dataset ready
				dsReady ();
			} else {
				logWarning ("setExists");
			}
		}

		public void loadSet (Set set)
		{
			// Only an empty current Set can be replaced. The passed Set is stored by reference,
			// not copied.
			if (!_set.populated) {
				this._set = set;
				dsReady ();
			} else {
				logWarning ("setExists");
			}
		}

		public void loadFromCSV (CSV csv)
		{
			// we will assume a set that has not been populated here, but we can increase the flexibility of this lib by creating new sets and trimming off the old sets here
			
			if (!_set.populated) {
				// ensure this is a blank Dataset
				this._set = new Set ();

				// process the csv object preparing to load
				Dictionary<string, string> header = getCSVgroupDict (csv, "Header");
				List<string[]> attrs = getCSVgroup (csv, "Attributes");
				List<string[]> data = getCSVgroup (csv, "Data");

				List<string> curAttrOrder = new List<string> ();
				
				// process and add the data in the CSV to the dataset
				
				// add all metadata to dataset
				if (header.ContainsKey ("title")) {
					this._title = header ["title"];
				}
				if (header.ContainsKey ("source")) {
					this._source = header ["source"];
				}
				if (header.ContainsKey ("uProp")) {
					this._uProp = header ["uProp"];
					this._set.uniqueAttr = _uProp;
				}
				
				// sort attribute list in the order presented in the csv file, assuming all properties have a sort_order value to sort on
				attrs.Sort (delegate(string[] x, string[] y) {
					int xOrder = 0;
					int yOrder = 0;
					try {
						xOrder = int.Parse (x [0]);
					} catch (FormatException e) {
						Console.WriteLine (e.Message);
					}
					try {
						yOrder = int.Parse (y [0]);
					} catch (FormatException e) {
						Console.WriteLine (e.Message);
					}
					
					if (x [0] == null && y [0] == null) {
						return 0;
					} else if (x [0] == null) {
						return -1;
					} else if (y [0] == null) {
						return 1;
					}
					return xOrder.CompareTo (yOrder);
				});
				
				// declare the attributes of this set and create a list of the attributes in the order they should appear in the SetItems
				for (int i = 0; i < attrs.Count; i++) {
					// Rows are laid out as order, keyName, dataType[:units], then optionally
					// fullName. Rows with fewer than 3 columns are skipped, and those attributes
					// get no column in the data.
					if (attrs [i].Length >= 4) {
						_set.setAttr (attrs [i] [1], attrs [i] [2], null, attrs [i] [3]);
						curAttrOrder.Add (attrs [i] [1]);
					} else if (attrs [i].Length == 3) {
						_set.setAttr (attrs [i] [1], attrs [i] [2]);
						curAttrOrder.Add (attrs [i] [1]);
					}
				}
				
				// remove top header row if applicable before loading the csv data into the set item properties
				if (data.Count > 0 && curAttrOrder.Count > 0 && data [0] [0] == curAttrOrder [0]) {
					data.RemoveAt (0);
				}
				
				foreach (string[] row in data) {
					SetItem si = new SetItem ();
					// populate a set item's properties in the order prescribed by curAttrOrder; empty cells become null values
					for (int i = 0; i < curAttrOrder.Count; i++) {
						// Cells are stored as strings, not parsed. Each row needs at least as many
						// columns as there are attributes, or indexing throws.
						if (row [i] == string.Empty) {
							si.newKeyValue (curAttrOrder [i], null);
						} else {
							si.newKeyValue (curAttrOrder [i], row [i]);
						}
					}
					// add setItems to _set as we go
					addItem (si);
				}
				
				// declare dataset ready
				dsReady ();
			} else {
				logWarning ("setExists");
			}
		}

		// For declaring a callback to alert when the dataset has been imported from a CSV file.
		// Optional. Can simply import the CSV using Dataset.importCSV and build other features when the import is complete
		public void loadFromCSV (CSV csv, DsReadyDelegate onReadyCallback)
		{
			// The callback must be set before loading, because dsReady fires synchronously inside
			// loadFromCSV.
			_onReadyDel = onReadyCallback;
			loadFromCSV (csv);
		}

		private DsReadyDelegate _onReadyDel;

		//#####################################################################
		// Basic Traversal //
		//###################
		// getters
		public SetItem itemByIndex (int i)
		{
			// get any setItem in the set by the index number provided (e.g. get the 7th item)
			return _set.siByIndex (i);
		}
		/// <summary>
		/// True only when the index is below 0. movePrevious can move from 0 to -1 and no further.
		/// </summary>
		public bool BOS {
			// true if the index is currently on the first item
			get {
				return _traverseIndex < 0;
			}
		}
		/// <summary>
		/// True only when the index is past the last item. moveNext can move from the last index to
		/// setLength and no further.
		/// </summary>
		public bool EOS {
			// true if the index is currently on the last item
			get {
				return _traverseIndex > _set.setLength () - 1; 
			}
		}
		
		
		public SetItem currentItem ()
		{
			// gets the current item where the items is traversal index is as reported by currentIndex()
			return itemByIndex (_traverseIndex);
		}
		public int currentIndex ()
		{
			// returns the value of the current item, which may change as the user traverses the items
			return _traverseIndex;
		}
		public SetItem firstItem ()
		{
			// gets the first item in the set
			return itemByIndex (0);
		}
		/// <summary>
		/// Calling this on the last item moves to setLength, so currentItem then throws.
		/// </summary>
		public SetItem nextItem ()
		{
			// advances the internal traversal index by nextIndex(), then returns the item at that index as reported by currentItem() 
			moveNext ();
			return currentItem ();
		}
		public SetItem previousItem ()
		{
			// reduces the internsal traversal index by one, then returns the item at that index as reported by currentItem() 
			movePrevious ();
			return currentItem ();
		}
		public SetItem lastItem ()
		{
			// gets the last item in the set as determined by Set.setLength() giving the total items in the set
			return itemByIndex (_set.setLength () - 1);
		}

		// setters
		public int moveFirst ()
		{
			// sets the traversal index to the first item in the set -- Index 0
			_traverseIndex = 0;
			return currentIndex ();
		}
		public int moveNext ()
		{
			// advances the traversal index by one item
			if (!EOS) {
				_traverseIndex++;
			}
			return currentIndex ();
		}
		public int movePrevious ()
		{
			// reduces the traversal index by one item
			if (!BOS) {
				_traverseIndex--;
			}
			return currentIndex ();
		}
		public int moveLast ()
		{
			// sets the traversal index to the last item in the set as reported by Set.setLength()
			_traverseIndex = _set.setLength () - 1;
			return currentIndex ();
		}


		//#############
		// Search and sort on a dataset //
		//######################
		public void sortOn (string keyName)
		{
			_set.sortOn (keyName);
		}
		
		//#### Data to frequency Tables #####
		public FreqTable getFreqTable (string keyName, int bins, double floor, double ceiling, bool wholeIncrements = false)
		{
			// detect datatype of keyName
			// submit the for a Set.freqTable on the selected keyName as per build specification for the datatype being transformed into a frequency table
			FreqTable fr = new FreqTable ();
			double range = ceiling - floor;
			double increm = range / bins;
			double ceil = floor + increm;
			
			string dt = _set.datatypeOf (keyName);
			// An unknown key or a string key returns an empty table.
			if (dt != null && (dt == "i" || dt == "n")) {
				// create freq for i or n
				for (int i = 0; i < bins - 1; i++) {
					Bin b = new Bin ();
					Set s = _set.between (keyName, floor, ceil, true, false);
					b.init (i, s.setLength (), floor, ceil);
					// initialize the Bin variables by direct reference (accessible within this Dataset)
					floor = ceil;
					ceil += increm;
					// Frequencies are computed only once, when the last bin is added, so that the
					// total covers every bin.
					fr.addBin (b, false); // false indicates that we should manually invoke the freq update after for the last item to be accurate
				}
				// for last item, include the ceiling to make sure the max item is included
				Bin bx = new Bin ();
				// This starts from the floor that has been advanced, not the original one. With
				// bins of 1, the loop is skipped and this single bin covers the whole range.
				Set sx = _set.between (keyName, floor, ceiling, true, true);
				bx.init (bins - 1, sx.setLength (), floor, ceiling);
				// initialize the Bin variables by direct reference (accessible within this Dataset)
				fr.addBin (bx);
			}
			
			return fr;
		}

		public FreqTable getFreqTable (string keyName)
		{
			// create a FreqTable of the Set that is divided by the categories of items found in keyName
			// detect datatype of keyName
			// submit the for a Set.freqTable on the selected keyName as per build specification for the datatype being transformed into a frequency table
			FreqTable fr = new FreqTable ();
			
			string dt = _set.datatypeOf (keyName);
			// Bins follow the order in which each category first appears in the Set. Items with a
			// null value are left out.
			if (dt != null && dt == "s") {
				// create freq for s
				List<Set> sets = _set.splitBy (keyName);
				// split the set offf into subsets based on keyName's values then assign freqs
				for (int i = 0; i < sets.Count; i++) {
					Bin b = new Bin ();
					b.init (i, sets [i].setLength (), sets [i].name);
					// initialize the Bin variables by direct reference (accessible within this Dataset)
					fr.addBin (b, (i == sets.Count - 1));
				}
			}
			
			return fr;
		}

		// supplimentary functions
		// utility/debug functions
		public void printKeys ()
		{
			// list the available keys (example: flanger_base10, type_nonword) in the console
			List<string> keys = _set.getAttributes ();
			Debug.Log ("-- keyNames for \"" + title + "\"");
			foreach (string key in keys) {
				Debug.Log (key);
			}
			Debug.Log ("-- end keyName list for \"" + title + "\"");
		}

		public void printKey (string keyName)
		{
			for (int i = 0; i < _set.setLength (); i++) {
				System.Object o = _set.getItemAt (i).value (keyName);
				if (o != null) {
					Debug.Log (i + ": " + o);
				}
			}
		}

		/// <summary>
		/// Sampled items are copies, so editing the sample does not change this Dataset's items.
		/// </summary>
		public Dataset sample (int sampleSize, bool withReplacement = true)
		{
			// create a new dataset using a random selection of data from the active set
			Dataset ds = new Dataset ();
			Set s = _set.sample (sampleSize, withReplacement);
			ds.loadSet (s);
			return ds;
		}

		public void onReady (DsReadyDelegate listener)
		{
			// define a callback for when the set is populated
			_onReadyDel = listener;
		}

		// internal functions not to be used usually by clients
		public void dsReady ()
		{
			if (!_ready) {
				_ready = true;
				if (_onReadyDel != null) {
					_onReadyDel.Invoke (this);
				}
			}
		}
		

		private string genID (bool full = false)
		{
			// generate an id from a new GUID
			System.Guid guid = System.Guid.NewGuid ();
			string gid = guid.ToString ();
			if (full)
				return gid;
			// A GUID string is 36 characters long, and its final group starts at index 24.
			return gid.Substring (24, 12); // return the last 12 characters, the last string after the final delineator in the guid string
		}

		private string dataTypeCross (string dt)
		{
			string o = null;
			switch (dt.ToLower ()) {
			case "i":
				o = typeof(int).ToString ();
				break;
			case "n":
				o = typeof(double).ToString ();
				break;
			case "s":
				o = typeof(string).ToString ();
				break;
			}
			return o;
		}
		
		private void logWarning (string warningType, object data = null)
		{
			string warning = null;
			switch (warningType) {
			case "setExists":
				warning = "Cannot generate a new set. This Dataset is already populated with " + _set.setLength () + " items.";
				break;
			default:
				warning = warningType;
				break;
			}
			UnityEngine.Debug.LogWarning (warning);
		}
		
		/// <summary>
		/// Returns -1 for an unrecognised distribution. Only uniform scales to min and max. Normal
		/// and exponential redraw until the value falls inside the bounds.
		/// </summary>
		private double randomFromAttr (Attr attr)
		{
			// will generate a random number based on the attribute setting provided in the sp SetParam argument

			// set dummy values
			double rand = -1;
			
			switch (attr.distribution.ToLower ()) {
			
			case "uniform":
				// get a randomized between 0 and 1
		rand = External.SimpleRNG.GetUniform ();
				// use min and max to scale the value accordingly
				if (attr.hasMin && attr.hasMax) {
					rand = (attr.min + rand * (attr.max - attr.min));
				}
				break;
			
			case "normal":
				// define mean, stdev
				if (attr.hasMean && attr.hasStDev) {
					// both are defined
				} else {	// need to build a normal dist
					// A mean at the midpoint with stDev a third of the half-range puts about 99.7%
					// of draws in bounds. For example, 20..30 gives mean 25 and stDev 5/3.
					if (attr.hasMin && attr.hasMax) {
						// normal dist from bounded values 
						attr.mean = attr.min + ((attr.max - attr.min) * 0.5f);
						attr.stDev = System.Math.Abs ((attr.mean - attr.min) / 3);
					} else {
						// no provided values.  Let's standardize on a Z value of i, centred on the one bound if only one is given
						attr.mean = attr.hasMin ? attr.min : (attr.hasMax ? attr.max : 0);
						attr.stDev = 1;
					}
				}
				// get value from normal dist
				do {
					do {
						// Bounds are enforced by rejection. The inner loop enforces min and the
						// outer loop max. A narrow or impossible range can loop for a long time or
						// forever.
						rand = External.SimpleRNG.GetNormal (attr.mean, attr.stDev);
						
					} while (attr.hasMin && rand < attr.min);
				} while (attr.hasMax && rand > attr.max);
				break;
			
			case "exponential":
				if (attr.hasMean) {
					// we have a mean -- proceed to calculate
				} else {
					if (attr.hasMin && attr.hasMax) {
						// The mean is half the width, above min. For example, 0..50 gives mean
						// 25.
						attr.mean = ((attr.max - attr.min) * 0.5f);
					} else {
						// no provided values, or one bound.  Let's take the standard exponential (a mean of 0 throws)
						attr.mean = 1;
					}
			    }
					// get value from exponential dist
					do {
						do {
							// The exponential is memoryless, so a draw above a positive min is min plus a fresh draw
							rand = (attr.hasMin && attr.min > 0 ? attr.min : 0) + External.SimpleRNG.GetExponential (attr.mean); // scaling happens in here (see attr.mean)
								
						} while (attr.hasMin && rand < attr.min);
					} while (attr.hasMax && rand > attr.max);
				break;
			}

			return rand;
		}

		private List<string[]> getCSVgroup (CSV csv, string group)
		{
			// obtain the respective excel worksheet group (e.g. "Headers", "Attributes", or "Data") as a list of string arrays (0 is row number, for all cases)
			List<string[]> csvGroup = new List<string[]> ();
			bool foundGroup = false;
			
			for (int i = 0; i < csv.rowCount; i++) {
				string[] row = csv.row(i);
				bool hasItems = row.Length > 1;
				// Each row from the start marker to the end marker is collected, skipping the
				// marker rows themselves. An end marker for a different group does not stop
				// collection.
				if (hasItems && row [0] == "<~" && row [1] == group) {
					foundGroup = true;
				}
				if (foundGroup && row [0] != "<~" && row [0] != "~>") {
					csvGroup.Add (row);
				}
				if (hasItems && row [0] == "~>" && row [1] == group) {
					break;
				}
			}
			return csvGroup;
		}

		private Dictionary<string, string> getCSVgroupDict (CSV csv, string group)
		{
			// obtain the respective excel worksheet group (e.g. "Headers", "Attributes", or "Data") as a list of string arrays (0 is row number, for all cases)
			Dictionary<string, string> csvGroup = new Dictionary<string, string> ();

			bool foundGroup = false;
			
			for (int i = 0; i < csv.rowCount; i++) {
				string[] row = csv.row(i);
				bool hasItems = row.Length > 1;
				if (hasItems && row [0] == "<~" && row [1] == group) {
					foundGroup = true;
				}
				if (foundGroup && row [0] != "<~" && row [0] != "~>") {
					// Each row needs at least 2 columns. A repeated key throws on Add.
					csvGroup.Add (row[0], row[1]);
				}
				if (hasItems && row [0] == "~>" && row [1] == group) {
					break;
				}
			}
			return csvGroup;
		}
	}
}

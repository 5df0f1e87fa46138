using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObveNex
{

	/// <summary>
	/// An ordered list of items plus an attribute schema. Attribute declarations ignore a key that
	/// already exists.
	/// </summary>
	public class Set
	{
		private List<SetItem> _items = new List<SetItem> (); // the items of the set
		private List<Attribute> _attr = new List<Attribute> (); // the defintion of the attributes in the set and the datatypes

		private string _setToken;
		private string _uProp;
		private string _name; // used internally for things like splitting sets into subsets

		// return true only if the set is populated
		public bool populated {
			get {
				return _items.Count > 0;
			}
		}

		public string uniqueAttr {
			get {
				return _uProp;
			}
			set {
				_uProp = value;
			}
		}

		/// <summary>
		/// The name can be set only once. Later assignments and null assignments are ignored.
		/// </summary>
		public string name {
			get {
				return _name;
			}
			set {
				if (_name == null && value != null) {
					_name = value;
				}
			}
		}
		
		public Set ()
		{
		}
		// do not declare setID() function. This is a Dataset/library level function that is reported via the Dataset and the data serve sets are only capable of generating UUIDs and tokens to reference themselves

		/// <summary>
		/// Setups the attr definition for this set and populates the _attr member, which is used in the generateNewSet function to properly assign values of the right datatypes. If units are provided (as a simple textual string) those are assigned.
		/// If an attribute already exists, modifications to name, datatype and units CANNOT BE MADE!!, to preserve integrity. Please create a new set to modify.
		///
		/// </summary>
		/// <param name="keyName">The name of the value/attribtue in every item in the Set</param>
		/// <param name="dataType">The datatype of the item; should be "i" for int, "n" for generic number (stored as double datatype), or "s" for string</param>
		/// <param name="units">The units that apply to the value (e.g. hz, ms, %, $ dollars, etc.)</param>
		internal void setAttr (string keyName, string dataType, string units = null, string fullName = null)
		{
			// a Set Attribute (attr) is a declaration/definition of an attribute that will be found in all setItems of this Set.
			// an attr declaration provides information about what datatype the items are and the units for the item
			// this setAttr function automatically adds the key to this Set and prevents duplicates. Only valid attributes definitions are added, to the _attr list, so this is like a schema.

			// CHECK if this is already defined
			if (!_attr.Exists (x => x.keyName == keyName)) {
				// ADD as an attribute
				string[] typeAndUnits = dataType.Split (new char[] { ':' });
				Attribute attr = new Attribute {
					keyName = keyName,
					dataType = typeAndUnits [0],
					fullName = fullName
				};
				
				// add units if applicable
				if (units != null) {
					attr.units = units;
				} else if (typeAndUnits.Length > 1) {
					attr.units = typeAndUnits [1];
				}
				
				// add the attribute to the list
				_attr.Add (attr);
			}
		}

		/// <summary>
		/// Datatypeof the specified keyName (e.g. "flanger_baseno").  No boolean yet, double check that a value is provided before applying to a variable or referencing the return value in boolean operations
		/// </summary>
		/// <returns>a string value indicating the datatype of the value referenced by the keyName; returns null if no attribute matching keyName is applied to the set</returns>
		/// <param name="keyName">Key name.</param>
		internal string datatypeOf (string keyName)
		{
			// An unknown key returns null rather than throwing, through the blank Attribute that
			// getAttribute returns.
			return getAttribute (keyName).dataType;
		}
		
		internal string unitsOf (string keyName)
		{
			return getAttribute (keyName).units;
		}
		
		
		// setter functions  <------------------
		internal void addSetItem (SetItem setItem)
		{
			// adds SetItems by reference to this Set's address
			_items.Add (setItem);
		}
		
		
		// getter functions  <------------------    	 	
		internal SetItem siByIndex (int i)
		{
			// returns the set item at the specified index
			return _items [i];
		}

		/// <summary>
		/// setLength gets the total number of items found in this set
		/// </summary>
		/// <returns>The length.</returns>
		internal int setLength ()
		{
			// setLength yields the total number of items in this set
			return _items.Count;
		}

		internal double count (string keyName)
		{
			// this reports the number of items found in this set that contain the keyName specified
			double count = 0;
			for (int i = 0; i < _items.Count; i++) {
				System.Object o = _items [i].value (keyName);
				if (o != null) {
					count++;
				}
			}
			return count;
		}

		internal double sum (string keyName)
		{
			// gets the sum total of all values found in keyName
			double total = 0;
			for (int i = 0; i < _items.Count; i++) {
				System.Object o = _items [i].value (keyName); // get the value on this iteration of keyName
				if (o != null) {
					// Values are converted with Convert.ChangeType, so numeric strings loaded from
					// CSV work, while text that is not numeric throws.
					total += (double)Convert.ChangeType (o, typeof(double));
				}
			}
			return total;
		} // end calculation for total

		internal double mean (string keyName)
		{
			// returns the arithmetic mean of all items found in keyName. To get the number of items, set setLength();
			double total = 0;
			int n = 0;

			for (int i = 0; i < _items.Count; i++) {
				System.Object o = _items [i].value (keyName); // get the value on this iteration of keyName
				if (o != null) {
					total += (double)Convert.ChangeType (o, typeof(double));
					n++;
				}
			}
			
			// When no item has the key, n is 0, and the result is NaN (0/0).
			return (total / n);
		} // end calculation for arithmetic mean

		internal double max (string keyName)
		{
			// returns the largest value found in keyName. To get the number of items, set setLength();
			double maxVal = 0;
			bool first = true;
			
			for (int i = 0; i < _items.Count; i++) {
				System.Object o = _items [i].value (keyName);
				if (o != null) {
					double val = (double)Convert.ChangeType (o, typeof(double));
					if (first) {
						maxVal = val;
						first = false;
					} else if (val > maxVal) {
						maxVal = val;
					}
				}
			}
			
			return maxVal;
		} // end max

		internal double min (string keyName)
		{
			// returns the smallest value found in keyName. To get the number of items, set setLength();
			double minVal = 0;
			bool first = true;
			
			for (int i = 0; i < _items.Count; i++) {
				System.Object o = _items [i].value (keyName);
				if (o != null) {
					double val = (double)Convert.ChangeType (o, typeof(double));
					if (first) {
						minVal = val;
						first = false;
					} else if (val < minVal) {
						minVal = val;
					}
				}
			}
			
			return minVal;
		} // end min

		internal double median (string keyName)
		{
			double median = 0;
			int count = 0;
			System.Object o;
			double val = 0;
			List<double> vals = new List<double> ();
			
			for (count = 0; count < _items.Count; count++) {
				o = _items [count].value (keyName);
				if (o != null) {
					val = (double)Convert.ChangeType (o, typeof(double));
					vals.Add (val);
				}
			}
			vals.Sort ();
			int n = vals.Count;
			// With 4 values the midpoint is 2, and the median is the mean of vals[1] and vals[2].
			// With no values, indexing throws.
			int midpoint = (int)(vals.Count * 0.5);
			if (n % 2 == 0) {
				median = (vals [midpoint] + vals [midpoint - 1]) * 0.5;
			} else {
				median = vals [midpoint];
			}
			return median;
		} // end calculation for median
		
		
		// CATEGORICAL DATA handling --------------<<
		//###########
		
		// Under consideration but not planned: getCategories -- Better integrated into FreqTable Class
		// Finds all unique instances in a list of values found in keyName; 
		// useful for presenting categories of unique finite cases of data e.g. color=[red, blue, green, yellow] to a user
		
		
		//SEARCHING KEYDATA VALUES
		//###########
		internal Set between (string keyName, double lower, double upper, bool includeLower = true, bool includeUpper = true)
		{
			// returns all members of this outer set that have keyName values between the lower and upper values specified per the operators >, <, >= and <= on either side of lower/upper values
			Set between = new Set ();
			for (int i = 0; i < _items.Count; i++) {
				System.Object o = _items [i].value (keyName);
				if (o != null) {
					double x = (double)Convert.ChangeType (o, typeof(double));
					// The three branches give open, closed or half-open intervals according to the
					// two flags.
					if (x > lower && x < upper) {
						between.addSetItem (_items [i]);
					} else if (includeLower && x == lower) {
						between.addSetItem (_items [i]);
					} else if (includeUpper && x == upper) {
						between.addSetItem (_items [i]);
					}
				}
			} // end search by value
			
			return between;
		}
		
		internal SetItem getItemAt (int i)
		{
			return _items [i];
		}
		
		//#####################################
		// internals for FreqTable generation  <<
		internal List<Set> splitBy (string keyName)
		{
			// used for FreqTable creation
// divides this set's items into multiple sets if keyName values are defined
// True Overlapping sets will happen with this function.
// Splitting a set by anything here you use for rendering a FreqTable makes new sets where attr values differ from set to set barring complete overlap
			List<Set> sets = new List<Set> ();
			string val = null;
			for (int i = 0; i < _items.Count; i++) {
			// this loop grabs the value at keyName at index i; then in the next code block, sifts the item into sets based on those values; creating new "sets" as they are found
				val = (string)_items [i].value (keyName);
				if (val != null) {			
					
					Set evalSet; // working with a set as an array of sets may require us to evaluate properties from one and not another? such that we don't want to create a copy that we can't reference...
					if (sets.Exists (x => x.name == val)) {
						evalSet = sets.Find (x => x.name == val);
					} else {
						evalSet = new Set ();
// this is another place in the library where "fake constructors" are built, which are useful for applying defaults
						applyAttributesToSet (evalSet); // apply the setAttr defaults for the current set to the new evalSet
						evalSet.name = val;
						sets.Add (evalSet);
					}
					
					evalSet.addSetItem (_items [i]);
				}
			}
			
			return sets;
		}
		
		//#############
		// sortOn
		internal void sortOn (string keyName)
		{
			// reorders the inner data of the set based upon the keyname, first checking to make sure the value is defined, then applying the _items.Sort uses a generic "delegate" to direct sorting for our machine
			_items.Sort (delegate(SetItem x, SetItem y) {
				// x and y don't include the key specified
				if (!x.hasKey (keyName) && !y.hasKey (keyName)) {
					return 0;
				} else if (!x.hasKey (keyName)) {
					return -1;
				} else if (!y.hasKey (keyName)) {
					return 1;
				}
				
				int compared = 0;
				switch (datatypeOf(keyName)){
					case "i":
						compared = x.valueOf<int>(keyName).CompareTo (y.valueOf<int>(keyName));
						break;
					case "n":
						compared = x.valueOf<double>(keyName).CompareTo (y.valueOf<double>(keyName));
						break;
					case "s":
						compared = x.valueOf<string>(keyName).CompareTo (y.valueOf<string>(keyName));
						break;
				}
				return compared;
			});
		}
		
		//#############
		// sampling at random with or without replacement
		internal Set sample (int sampleSize, bool withReplacement)
		{
			// returns a new Set with randomly selected items from its parent set
			Set sample = new Set ();
			
			// copy the attribute definitions into the new sample
			applyAttributesToSet (sample);
			
			// get a non-repetitive series of random indicies for the new set
			List<int> indices = new List<int> ();
			int tPopulation = setLength ();
			// Without replacement, n is capped at the population size. An empty Set gives an empty
			// sample, as no index can be produced.
			int n = ((withReplacement && tPopulation > 0) || sampleSize < tPopulation) ? sampleSize : tPopulation; // if withReplacement is false, and the sample size is greater than the population size, cut the process short at the population length
			while (indices.Count < n) {
				// generate random index
				int i = Math.Min ((int)(External.SimpleRNG.GetUniform () * tPopulation), tPopulation - 1);
				// if sampling with replacement, or the number has not been generated before, add it to the list; otherwise iterate again in the while loop
				if (withReplacement || !indices.Contains (i)) {
					indices.Add (i);
				}
			}
			
			for (int i = 0; i < indices.Count; i++) {
				sample.addSetItem (_items [indices [i]].clone ());
			}
			return sample;
		}

		
		internal List<string> getAttributes ()
		{
			List<string> attributes = new List<string> ();
			
			foreach (Attribute attr in _attr) {
				attributes.Add (attr.keyName);
			}
			
			return attributes;
		}
		
		//#####################################
		// for internal use only by other functions
		
		private void applyAttributesToSet (Set set)
		{
			// apples the attributes assigned to this set, namely _attr, to vacant set (sample(), splitBy...). Essentialyl treats the target set like a fake class constructor
			for (int i = 0; i < _attr.Count; i++) {
				set.setAttr (_attr [i].keyName, _attr [i].dataType, _attr [i].units, _attr [i].fullName);
			}
		}
		
		private Attribute getAttribute (string keyName)
		{
			Attribute match;
			
			if (_attr.Exists (x => x.keyName == keyName)) {
				match = _attr.Find (x => x.keyName == keyName);
			} else {
				// A placeholder with all fields null, so callers see null instead of an exception.
				match = new Attribute {
				keyName = null,
				    dataType = null,
				    units = null
				};
			}
			return match;
		}
		
		private string dataTypeCross (string dt)
		{
			string o = null;
			switch (dt) {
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

		private class Attribute
		{
			public Attribute ()
			{
			}

			public string keyName {
				get;
				set;
			}
			
			public string dataType {
				get;
				set;
			}
			
			public string units {
				get;
				set;
			}

			public string fullName {
				get;
				set;
			}

			public string toString (){
				return "keyName: " + keyName + ", dataType: " + dataType + ", units: " + units + ", fullName: " + fullName;
			}
		} // end of attribute declaration	
	}
}

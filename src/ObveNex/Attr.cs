/*
 * Describes one attribute to generate: a key name, a data type code, a distribution name, optional
 * min, max, mean, stDev and units, and a list of categories. Each setter stores its value and
 * raises a matching flag, and the hasX properties report that flag, because an unset double reads
 * as 0 and cannot show that it is absent. Dataset.randomFromAttr reads these flags to choose how
 * to scale a draw. When mean or stDev is missing, it writes derived values back here, which sets
 * their flags for later draws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObveNex
{
	public class Attr
	{
		private string _keyName;
		/// <summary>
		/// Each flag starts false and turns true only in its matching setter, and nothing clears
		/// it, so setting a value to 0 or null still counts as given.
		/// </summary>
		private bool _setKey = false;
		private string _dataType;
		private bool _setDataType = false;
		private string _distribution;
		private bool _setDist = false;
		private double _min;
		private bool _setMin = false;
		private double _max;
		private bool _setMax = false;
		private double _mean;
		private bool _setMean = false;
		private double _stDev;
		private bool _setStDev = false;
		private string _units;
		private bool _setUnits = false;
		private List<string> _categories = new List<string> ();
		
		public Attr ()
		{
		}
		
		public bool hasKeyName {
			get {	
				return _setKey;
			}
		}
		
		public bool hasDataType {
			get {
				return _setDataType;
			}
		}
		
		public bool hasDistribution {
			get {
				return _setDist;
			}
		}
		
		public bool hasMin {
			get {
				return _setMin;
			}
		}
		
		public bool hasMax {
			get {
				return _setMax;
			}
		}
		
		public bool hasMean {
			get {
				return _setMean;
			}
		}
		
		public bool hasStDev {
			get {
				return _setStDev;
			}
		}
		
		public bool hasUnits {
			get {
				return _setUnits;
			}
		}
		
		public string keyName {
			get {
				return _keyName;
			}
			set {
				_keyName = value;
				_setKey = true;
			}
		}
		
		public string dataType {
			get {
				return _dataType;
			}
			set {
				_dataType = value;
				_setDataType = true;
			}
		}
		
		public string distribution {
			get {
				return _distribution;
			}
			set {
				_distribution = value;
				_setDist = true;
			}
		}

		// setter/getter declarations

		public double min {
			get {
				return _min;
			}
			set {
				_min = value;
				_setMin = true;
			}
		}
		
		public double max {
			get {
				return _max;
			}
			set {
				_max = value;
				_setMax = true;
			}
		}
		
		public double mean {
			get {
				return _mean;
			}
			set {
				_mean = value;
				_setMean = true;
			}
		}
		
		
		public double stDev {
			get {
				return _stDev;
			}
			set {
				_stDev = value;
				_setStDev = true;
			}
		}
		
		public string units {
			get {
				return _units;
			}
			set {
				_units = value;
				_setUnits = true;
			}
		}

		public List<string> categories {
			get {
				return _categories;
			}
		}
		
		/// <summary>
		/// Duplicates are kept, so a repeated category wins more of the uniform pick; for example,
		/// [circle, circle, square] yields circle two times in three.
		/// </summary>
		public void addCategory (string category)
		{
			_categories.Add (category);
		}

	}
}

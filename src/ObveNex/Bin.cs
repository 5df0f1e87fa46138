using UnityEngine;

namespace ObveNex
{
	/// <summary>
	/// Size starts at -1 until init runs. Numeric bins use floor and ceiling, and categorical bins
	/// use category.
	/// </summary>
	public class Bin
	{
		private int _position = -1;
		private int _size = -1;
		private double _relFrequency;
		private double _cumFrequency;
		private double _floor = -1;
		private double _ceiling = -1;
		private string _category;

		public Bin ()
		{
		}
		
		public int position {
			get {
				return _position;
			}
		}

		public int size {
			get {
				return _size;
			}
		}

		public double floor {
			get {
				return _floor;
			}
		}
		
		public double ceiling {
			get {
				return _ceiling;
			}
		}

		public string category {
			get {
				return _category;
			}
		}

		public double relFrequency {
			get {
				return _relFrequency;
			}
		}

		public double cumFrequency {
			get {
				return _cumFrequency;
			}
		}
		
		public void init (int position, int size, double floor, double ceiling)
		{
			_position = position;
			_size = size;
			_floor = floor;
			_ceiling = ceiling;
		}
		
		/// <summary>
		/// target a set to populate the bin info for categorical set data, where we are classifying by non-numerical types
		/// </summary>
		/// <param name="position">Position.</param>
		/// <param name="size">Size.</param>
		/// <param name="category">Category.</param>
		public void init (int position, int size, string category)
		{
			_position = position;
			_size = size;
			_category = category;
		}

		
		public int incremSize ()
		{
			return _size += 1;
		}
		
		internal double updateFreqs (int total, double currentCumulative)
		{
			// calculate bin properties relative to the total number of items in all bins in the freq table
			_relFrequency = (double)_size / total;

			// because we are manipulating floating point numbers, cumulative frequency is capped at 1
			_cumFrequency = _relFrequency + currentCumulative;
			// Rounding can push the running sum slightly over 1, so the value is clamped.
			if (_cumFrequency > 1) {
				_cumFrequency = 1;
			}
			return _cumFrequency;
		}
	}
}

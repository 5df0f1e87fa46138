/*
 * Holds the ordered bins built by Dataset.getFreqTable and derives each bin's relative and
 * cumulative frequency from their sizes. A bin's relative frequency depends on the total across
 * all bins, so every addBin with runUpdate recomputes every bin. Callers adding several bins pass
 * false until the last one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObveNex
{
	public class FreqTable
	{
		private List<Bin> _bins = new List<Bin> ();
		
		public FreqTable ()
		{
		}

		public List<Bin> bins {
			get {
				return _bins;
			}
		}

		public void addBin (Bin bin, bool runUpdate = true)
		{
			_bins.Add (bin);
			
			if (runUpdate) {
				updateBinFreqs ();
			}
		}

		public int totalSize ()
		{
			// calculates the sum total of items recorded across all bins
			int total = 0;
			
			for (int i = 0; i < _bins.Count; i++) {
				total += _bins [i].size;
			}
			
			return total;
		}
		
		public int maxBinSize ()
		{
			int mbs = 0;
			
			for (int i = 0; i < _bins.Count; i++) {
				if (_bins [i].size > mbs) {
					mbs = _bins [i].size;
				}
			}
			
			return mbs;
		}

		public Bin maxBin ()
		{
			int mbs = 0;
			int index = 0;
			for (int i = 0; i < _bins.Count; i++) {
				if (_bins [i].size > mbs) {
					mbs = _bins [i].size;
					index = i;
				}
			}
			// With no bins, index 0 does not exist and this throws. If all sizes are 0, bin 0 is
			// returned, and ties keep the earliest bin because the comparison is strict.
			return _bins [index];
		}

		private void updateBinFreqs ()
		{
			// update bin frequencies
			int total = totalSize ();
			double cum = 0;
			for (int i = 0; i < _bins.Count; i++) {
				cum = _bins [i].updateFreqs (total, cum);
			}
		}
	}
}

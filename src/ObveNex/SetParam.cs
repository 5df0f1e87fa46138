/*
 * Bundles the item count n, an optional unique key name, and the Attr list that
 * Dataset.generateNewSet turns into random items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObveNex
{
	public class SetParam
	{
		private List<Attr> _attr = new List<Attr> ();
		
		public SetParam ()
		{
		}
		
		public int n {
			get; set;
		}
		
		public string uniqueAttr {
			get; set;
		}

		public List<Attr> attr {
			get {
				return _attr;
			}
		}

		
		public void addAttr (Attr attr)
		{
			_attr.Add (attr);
		}
	}
}

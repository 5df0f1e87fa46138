/*
 * Stores an item's named values in two parallel lists, and a key and its value always share an
 * index. Each lookup is a linear IndexOf over the keys.
 */
using System;
using System.Collections.Generic;

namespace ObveNex
{
	public class SetItem
	{
		private List<string> _keys = new List<string> ();
		private List<System.Object> _values = new List<System.Object> ();
		
		public SetItem ()
		{
		}

		public void newKeyValue (string key, System.Object value)
		{
			int kIndex = _keys.IndexOf (key);
			if (kIndex == -1) {
				_keys.Add (key);
				_values.Add (value);
			} else {
				// A repeated key overwrites its value in place and keeps the key's original
				// position.
				_values [kIndex] = value;
			}
		}
		
		public bool hasKey (string keyName)
		{
			int kIndex = _keys.IndexOf (keyName);
			return !(kIndex == -1);
		}
		
		public System.Object value (string keyName)
		{
			int kIndex = _keys.IndexOf (keyName);
			return (kIndex == -1) ? null : _values [kIndex];
		}
		
		public T valueOf<T> (string KeyName)
		{
			int kIndex = _keys.IndexOf (KeyName);
			System.Object o = (kIndex == -1) ? null : _values [kIndex];
			// A missing key passes null to Convert.ChangeType, which returns null for reference
			// types but throws for value types such as int or double.
			return (T)Convert.ChangeType (o, typeof(T));
		}
		
		public SetItem clone ()
		{
			// returns a copy of this SetItem, not this item! 
			SetItem clone = new SetItem ();
			
			for (int i = 0; i < _keys.Count; i++) {
				clone.newKeyValue (_keys [i], _values [i]);
			}
			return clone;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

namespace ObveNex {
	public class CSV  {
		int _rowCount;
		int _maxColumns;
		List<string[]> _set = new List<string[]>();

		public CSV() { }

		public CSV(string data) {
			// all OS flavors of newline chars like these port well between OS's
			string[] rows = data.Split(new string[] { "<br>", "\r\n", "\n" }, System.StringSplitOptions.None);
			_rowCount = rows.Length;

			// fill the sets
			for (int i = 0; i < rows.Length; i++) {
				// Plain comma split: quoted fields with commas are not joined, and rows may differ
				// in length.
				string[] columns = rows[i].Split(new string[] { "," }, System.StringSplitOptions.None);
				_set.Add(columns);
				if (columns.Length > _maxColumns)
					_maxColumns = columns.Length;
			}
		}

		// how many rows in the ds
		public int rowCount{
			get { return _rowCount;}
		}

		// max columns in any of the rows
		public int maxColumns{
			get {return _maxColumns;}
		}

		// the basic dataPointList
		public string[] row(int i) {
			return _set[i];
		}

	}
}

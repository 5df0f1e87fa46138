using UnityEngine;

// NOTE: this is a very basic stub for a more full featured engine
using RALNONO;
using ObveNex;

/// <summary>
/// Empty MonoBehaviour; the constructor does nothing.
/// </summary>
public class CSLEngineU : MonoBehaviour {

	// here for use by other domains as required
	public CSLEngineU() {
		
	}
}

using UnityEngine;

/// <summary>
/// Empty component with no logic.
/// </summary>
public class DayAndLevelRestricted : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

using System;
using UnityEngine;

public class DailyRewardManager : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Returns early when the install date was never stored; otherwise it computes nothing yet.
    /// </summary>
    public void checkIfUserShouldGetDailyReward() {

        if (!PlayerPrefs.HasKey("installedDate")) {
            return;
        }

        DateTime now = DateTime.Now;

    }
}

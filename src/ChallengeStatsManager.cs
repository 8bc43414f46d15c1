using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Best time per scene name; the table is only created in Start, so it is empty until then.
/// </summary>
public class ChallengeStatsManager : Persistent<ChallengeStatsManager> {
    public Dictionary<string, float> recordTable;

    public override void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
    }

    // Start is called before the first frame update
    void Start() {
        recordTable = new Dictionary<string, float>();
    }

    // Update is called once per frame
    void Update() {
    }
}

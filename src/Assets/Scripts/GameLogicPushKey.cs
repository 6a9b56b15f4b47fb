using UnityEngine;

/// <summary>
/// Empty behaviour; Start and Update do nothing.
/// </summary>
public class GameLogicPushKey : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

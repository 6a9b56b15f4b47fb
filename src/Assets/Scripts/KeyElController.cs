/*
 * Holds a flag that ElmenentEnter sets and ElmenentExit clears, reachable through a static
 * Instance assigned in Start.
 */
using UnityEngine;

public class KeyElController : MonoBehaviour {

	public static KeyElController Instance;
	public string waitID = null;
	public bool enter = false;



	void Start () {
		Instance = this;
	}
	

	void Update () {
		
	}

	public void ElmenentEnter(){
		enter = true;
	}

	public void ElmenentExit(){
		enter = false;
	}
}

using UnityEngine;

public class KeyInfo : MonoBehaviour 
{
	/// <summary>
	/// Values are fixed at 0, 1 and 2.
	/// </summary>
	public enum ColorType {red = 0, blue = 1, yellow = 2 }

	public ColorType type;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

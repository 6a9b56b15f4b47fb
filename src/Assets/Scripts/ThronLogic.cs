using UnityEngine;
using timetrap;
using timetrap.domain;

public class ThronLogic : MonoBehaviour {

	public static ThronLogic Instance;

	public GameObject light;
	public GameObject thron;
	public GameObject winWindow;
	public GameObject heart;
	public UnityEngine.UI.Text text;

	void Awake()
	{
		// The last instance to wake wins, and Instance is never cleared.
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		// text is already a Text, so this reads its own component.
		text.GetComponent<UnityEngine.UI.Text>().text = LocalizationManager.Instance.str;
	}
	
	// Update is called once per frame
	void Update () {
	}
}

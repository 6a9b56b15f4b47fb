using UnityEngine;
using timetrap;
using timetrap.domain;

/// <summary>
/// Start and Update are empty, so this component has no behaviour.
/// </summary>
public class MenuStaticSlider : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{	
	}

	// Update is called once per frame
	void Update () 
	{
	}
}

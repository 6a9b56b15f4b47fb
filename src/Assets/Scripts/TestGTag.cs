/*
 * On click, two Tag Manager values are read into fields and logged as errors; OnGUI draws both as
 * labels every frame.
 */
using UnityEngine;

public class TestGTag : MonoBehaviour 
{
	string s1;
	string s2;

	void OnGUI()
	{
		GUILayout.Label(s1);
		GUILayout.Label(s2);
	}

	public void ButtonClick()
	{
		s1 = GTM_Singleton<TagManagerObject>.Instance.GetString("TestDevicesID");
		s2 = GTM_Singleton<TagManagerObject>.Instance.GetLong("value") + "";
		Debug.LogError("GTAG TestDevicesID: " + s1);
		Debug.LogError("GTAG value: " + s2);
	}
}

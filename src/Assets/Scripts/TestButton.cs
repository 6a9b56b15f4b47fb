/*
 * Button handler that loads the scene at build index 58.
 */
using UnityEngine;

public class TestButton : MonoBehaviour {

	public void OnButtonTesrGUI()
	{
		Application.LoadLevel(58);
	}
}

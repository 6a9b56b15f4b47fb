/*
 * Button handler that sends a fixed sample event and a sample exception to the analytics
 * component.
 */
using UnityEngine;

public class TestAnalytics : MonoBehaviour {

	public GoogleAnalyticsV4 googleAnalytics;

	public void ButtonClick()
	{
		googleAnalytics.LogEvent("Category1", "Action1", "LabelOfEvent", 100);
		googleAnalytics.LogException("Handle exception", true);

	}

}

/*
 * A component whose only member is a public activity-indicator object reference.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour
{
	public GameObject activityIndicator;
}

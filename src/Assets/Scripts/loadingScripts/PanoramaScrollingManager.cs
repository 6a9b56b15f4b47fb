using System.Collections.Generic;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake stores this in Instance, so it points to the newest instance. The public fields are set in
/// the Inspector.
/// </summary>
public class PanoramaScrollingManager : MonoBehaviour {

	[HideInInspector]
	public static PanoramaScrollingManager Instance;

	public RectTransform scrollPanel; //to hold the scroll panel
	
	
	public List<GameObject> buttonsArray; //Fill this with the button gameobject
	public RectTransform center; // to find the center of the panel
	public Vector2 sizeBG;
	private float[] distance;
	private float currentZoom;
	private float kZoom = 1f;

	/// <summary>
	/// These lists start empty; only their initializers fill them here.
	/// </summary>
	private List<Vector2> buttonsStartPosition = new List<Vector2>();
	private List<Vector2> sizeStartValue = new List<Vector2>();

	private float deviceHeight;
	private float deviceWidth;

	public float offset;
	private float currentScaleFactor;

	private CanvasScaler scaler;

	private bool currentScreenState;

	private void Awake() {
		Instance = this;
	}
}

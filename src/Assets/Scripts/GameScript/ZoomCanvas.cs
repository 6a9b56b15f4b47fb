/*
 * Handles zoom and scroll for a canvas by changing its CanvasScaler.scaleFactor. The scale comes
 * from key presses, the mouse wheel or a two-finger pinch, and the wheel and pinch paths clamp it
 * between minScale and GUIParameters.MaxZoom. Setup is delayed one frame, after which minScale is
 * derived from screen and background aspect. When the screen size changes, Update recenters the
 * scroll view and animates back to the minimum zoom. During a pinch, scroll dragging is turned off
 * and turned on again once no fingers remain.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using timetrap.domain;

public class ZoomCanvas : MonoBehaviour {

	CanvasScaler canvasScaler;

	float deviceWidth;
	float deviceHeight;
	float minScale;
    /// <summary>
    /// Set by LateStart. Until then, Update ignores screen-size changes.
    /// </summary>
    private bool start = false;
	private bool ScrollIsEnabled = true;
	/// <summary>
	/// Compared against squared movement, so a finger must move more than 4 pixels in a frame to
	/// count.
	/// </summary>
	private int TOUCH_DELTA = 16;

	// Use this for initialization
	public void Start () {
		StartCoroutine (LateStart ());
	}

	/// <summary>
	/// Waits one frame before reading the CanvasScaler and screen size, then computes minScale.
	/// </summary>
	IEnumerator LateStart()
	{
		yield return null;

		start = true;

		canvasScaler = gameObject.GetComponent<CanvasScaler>();
		deviceHeight = Screen.height;
		deviceWidth = Screen.width;
		CalculateMinScale ();

	}
	
	/// <summary>
	/// In panorama or difference scenes the configured MinZoom is used as is. Otherwise the scale
	/// is chosen so the background fills the screen width. For example, if MinZoom were 1.0, a
	/// 1920x1080 screen (aspect 1.78) and a 2048x1536 background (aspect 1.33) give 1.33 &lt; 1.78,
	/// so minScale becomes 1.78/1.33 = 1.33. It is then capped at 1.0 and applied at once.
	/// </summary>
	private void CalculateMinScale(){

		if(PanoramaScrollingManager.Instance != null || GameLogicDifference.Instance != null){
			minScale = AppController.Instance.GUIParams.MinZoom;
		}else{

			float aspect = deviceWidth/deviceHeight;
			
			RectTransform theBackground = GameObject.Find ("BackgroundArt").GetComponent<RectTransform>();
			float heightImage = theBackground.sizeDelta.y; 
			float widthImage = theBackground.sizeDelta.x;
			float aspectImage = widthImage/heightImage;
			
			if(aspectImage * AppController.Instance.GUIParams.MinZoom < aspect){
				minScale = (aspect/aspectImage);
			}else{
				
				minScale = (AppController.Instance.GUIParams.MinZoom);
			}
			
			canvasScaler.scaleFactor = Mathf.Min( (1.0f), minScale );
			minScale = canvasScaler.scaleFactor;
		}
		
	}

	// Update is called once per frame
	void Update () {
		//This is for if the device is rotated
		if(deviceHeight != Screen.height || deviceWidth != Screen.width){
			
			if(start){
				deviceHeight = Screen.height;
				deviceWidth = Screen.width; 

				gameObject.GetComponentInChildren<ScrollRect>().normalizedPosition = new Vector2(0.5f, 0.5f);

				// Recenters first so the zoom-out animation ends on the middle of the content.
				StartCoroutine(ZoomToOrigine(0.5f));
			}
			
		}
		
		
		//if the keyboard is down
		//check for zoomOut
		if (Input.GetKeyUp (KeyCode.Z)) {
			canvasScaler.scaleFactor = Mathf.Clamp( canvasScaler.scaleFactor - 0.1f, 1.0f, GUIParameters.MaxZoom);
		}
		//or zoomIn
		else if (Input.GetKeyUp (KeyCode.X)) {

			canvasScaler.scaleFactor = Mathf.Clamp( canvasScaler.scaleFactor + 0.1f, 1.0f, GUIParameters.MaxZoom);
		}

		//if IOS or anderoid using touch to get start position
		if ( Input.mousePresent )
        {
			if (Input.GetButtonDown("Fire1")) {
				// Mouse input records the press position. Touch input instead totals how far
				// fingers travel from the moment a touch begins.
				AppController.Instance.mouseDownPosition = Input.mousePosition;
			}
		}else if ((Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began)
		    || (Input.touchCount > 1 && Input.GetTouch (1).phase == TouchPhase.Began)) {

			AppController.Instance.summaryTouchMoving = 0;

                
        }else if(Input.touchCount > 0){
			AppController.Instance.summaryTouchMoving += Input.GetTouch(0).deltaPosition.magnitude;
			if(Input.touchCount > 1){
		 		AppController.Instance.summaryTouchMoving += Input.GetTouch(1).deltaPosition.magnitude;
			}
		}
		
		
		//if on PC mouse - Zoomming with WheelMouse
		if ( Input.mousePresent )
        {
			float zoomMouseVal = Input.GetAxis ("Mouse ScrollWheel");
			
			if(zoomMouseVal!=0){
                
                NortevikUtils.NortevikDebugOut ("TIMETRAP ZoomCanvas : zoomMouseVal=" + zoomMouseVal + " current=" + canvasScaler.scaleFactor);

                // Wheel steps are damped by a factor of 20: a wheel value of 0.1 changes the scale
                // by 0.005.
                canvasScaler.scaleFactor = Mathf.Clamp( canvasScaler.scaleFactor + zoomMouseVal/20, minScale, GUIParameters.MaxZoom);
			}
		}else if(Input.touchCount == 2){

			SetScrollEnabled(false);

			//If the mode zoom finger has began to move
			if(Input.GetTouch (0).phase == TouchPhase.Moved){
				if(Input.GetTouch (1).phase == TouchPhase.Moved){

					Touch touchZero = Input.GetTouch (0);
					Touch touchOne = Input.GetTouch (1);

                    var prevTouchPositionZero = touchZero.position - touchZero.deltaPosition;
                    var prevTouchPositionOne = touchOne.position - touchOne.deltaPosition;

                    if ((touchZero.deltaPosition).sqrMagnitude > TOUCH_DELTA
                                  || (touchOne.deltaPosition).sqrMagnitude > TOUCH_DELTA)
                                {

						// Find the magnitude of the vector (the distance) between the touches in each frame.
						float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
                        float prevTouchDeltaMag = (prevTouchPositionZero - prevTouchPositionOne).magnitude;

                        // Find the difference in the distances between each frame.
                        float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;

						// Because Lerp clamps t, this adds deltaMagnitudeDiff times the frame
						// time. A 10-pixel spread at 0.016 s adds about 0.16.
						canvasScaler.scaleFactor = Mathf.Lerp(canvasScaler.scaleFactor, canvasScaler.scaleFactor + (deltaMagnitudeDiff*1.0f), Time.deltaTime);
						
						canvasScaler.scaleFactor = Mathf.Clamp(canvasScaler.scaleFactor, minScale, GUIParameters.MaxZoom);

						NortevikUtils.NortevikDebugOut ("TIMETRAP ZoomCanvas : deltaMagnitudeDiff - " + deltaMagnitudeDiff);
					}
				
				}
			}
		}else if(!ScrollIsEnabled && Input.touchCount == 0){
			
			SetScrollEnabled(true);
		}
		


		
	}

	void SetScrollEnabled(bool value){

		ScrollIsEnabled = value;

		gameObject.GetComponentInChildren<ScrollRect>().vertical = value;
		gameObject.GetComponentInChildren<ScrollRect>().horizontal = value;
		
	}

	public void SetScaleFactor(float scale){

		gameObject.GetComponent<CanvasScaler>().scaleFactor = scale;

	}

	/// <summary>
	/// currZoom is captured before CalculateMinScale runs, so the animation starts from the
	/// previous zoom even though that call may set scaleFactor itself. It ends exactly on minScale.
	/// </summary>
	public IEnumerator ZoomToOrigine(float zoomingTime){

		float currZoom = canvasScaler.scaleFactor;
		float elapsedTime = 0.0f;
		
		CalculateMinScale();
		
		while (elapsedTime < zoomingTime)
		{
			
			canvasScaler.scaleFactor = Mathf.Lerp(currZoom, minScale, (elapsedTime / zoomingTime));
			
			elapsedTime += Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		canvasScaler.scaleFactor = minScale;
	}

}

/*
 * Plays a scripted animation on a UI Image. Awake reads one "object" element of an XML text asset
 * from Resources into a list of keypoints, and sprite frames with their delays come from inspector
 * lists. Start and Update launch two independent coroutine chains. One swaps sprites; the other
 * tweens alpha, scale, rotation and anchored position toward each keypoint in turn. The chains
 * either loop from Start or run once when triggerActive is set. CalculateAspect stores a zoom
 * factor from the "BackgroundArt" object in kZoom, which the position tween multiplies into every
 * XML coordinate.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections;

public class AnimatedItemController : MonoBehaviour
{

	/// <summary>
	/// Position of the wanted element among all "object" elements of the XML; an index past the end
	/// yields no keypoints.
	/// </summary>
	public int objectIndex;

	/// <summary>
	/// Index of the keypoint being played; it reaches keypointsList.Count after the last one and is
	/// only reset to 0 when isLooped.
	/// </summary>
	private int currentKeypointIndex;
	/// <summary>
	/// Index of the shown sprite; frameDelayList is read at the same index, so it needs at least as
	/// many entries as animationSpritesList.
	/// </summary>
	private int currentSpriteIndex;
	private Image thisImage;
	private RectTransform thisRect;

	private float deviceHeight;
	private float deviceWidth;
	private List<Keypoint> keypointsList = new List<Keypoint>();
	public List<Sprite> animationSpritesList = new List<Sprite>();
	/// <summary>
	/// Delays in hundredths of a second per sprite: an entry of 5 waits 0.05 s.
	/// </summary>
	public List<int> frameDelayList = new List<int>();
	public string xmlPath = string.Empty;

	/// <summary>
	/// For non-looped items, setting this to true starts the sprite and keypoint animations from
	/// Update, which clears it again once they are running.
	/// </summary>
	public bool triggerActive;
	public bool isLooped = true;
	private bool isPanorama;

	/// <summary>
	/// Running target of the position tween, kept with x negated relative to anchoredPosition.x and
	/// y as is; each later keypoint's move is measured from it.
	/// </summary>
	Vector3 startPosition = Vector3.zero;
	/// <summary>
	/// Zoom factor applied to XML coordinates; starting at 1 makes the first division in
	/// CalculateAspect leave sizeDelta unchanged.
	/// </summary>
	private float kZoom = 1f;

	/////////////////////////////////////////////

	void Awake()
	{
		// Loading in Awake fills keypointsList before Start decides whether to start the looping
		// chain.
		TextAsset textAsset = (TextAsset)Resources.Load(xmlPath, typeof(TextAsset));

		//if xml file isn't empty => parse it and extract keypoints from it
		if (null != textAsset && xmlPath != string.Empty)
		{
			XmlDocument paramsXml = new XmlDocument();

	
			try
			{
				paramsXml.LoadXml(textAsset.text);
			}
			catch (Exception e)
			{
				Debug.LogError("In: " + xmlPath + " error: " + e.Message);
			}

			// GetElementsByTagName searches the whole document, so objectIndex counts "object"
			// elements at any depth.
			XmlNodeList objectsXml = paramsXml.GetElementsByTagName("object");

			// The XmlNodeList indexer returns null past the end, and CreateKeyPointList then
			// returns an empty list.
			XmlNode currentObjectXmlNode = objectsXml[objectIndex];

			keypointsList = new List<Keypoint>();

			keypointsList.AddRange(CreateKeyPointList(currentObjectXmlNode));
		}

		//if we don't assign some sprites and don't set an xml file
		//this object should has some keypoints to become animated
		thisImage = gameObject.GetComponent<Image>();
		// Both components are fetched before Start, because CalculateAspect and both coroutines
		// write through them.
		thisRect = gameObject.GetComponent<RectTransform>();
	}

	/////////////////////////////////////////////

	void Start()
	{
		if (PanoramaScrollingManager.Instance != null)
		{
			// isPanorama must be set before the CalculateAspect call below, which picks its branch
			// from it.
			isPanorama = true;
		}

		CalculateAspect();

		// Looping items start here at once; non-looped ones wait for triggerActive in Update.
		if (keypointsList.Count > 0 && isLooped)
		{
			StartAnimationCoroutine();
		}

		if (animationSpritesList.Count > 0 && isLooped)
		{
			StartCoroutine(AnimationCoroutine());
		}
	}

	/////////////////////////////////////////////

	void Update()
	{
		// Re-applies the zoom whenever the screen size changes, such as on rotation.
		if (deviceHeight != Screen.height || deviceWidth != Screen.width)
		{
			CalculateAspect();
		}

		// When there are no keypoints the flag is cleared here, so the sprite chain starts only
		// once per trigger.
		if (animationSpritesList.Count > 0 && !isLooped && triggerActive)
		{
			//the keypoints below take the same trigger
			triggerActive = keypointsList.Count > 0;
			StartCoroutine(AnimationCoroutine());
		}

		if (keypointsList.Count > 0 && !isLooped && triggerActive)
		{
			// Clearing the flag before starting keeps the next frame from launching a second
			// chain.
			triggerActive = false;
			StartAnimationCoroutine();
		}
	}

	//////////////////////////////////////////////

	/// <summary>
	/// Calculates the aspect of the device.
	/// </summary>
	private void CalculateAspect()
	{
		// Caching the screen size lets Update detect the next change.
		deviceHeight = Screen.height;
		deviceWidth = Screen.width;

		//for gameplay
		if (GameLogicPuzzle.Instance != null && GameObject.Find("BackgroundArt") != null)
		{
			// The old factor is divided out before the new one is multiplied in, so repeated calls
			// do not compound: sizeDelta 100 with kZoom going 1 to 1.5 gives 150, then 1.5 to 2
			// gives 150 / 1.5 × 2 = 200.
			thisRect.sizeDelta /= kZoom;
			kZoom = GameObject.Find("BackgroundArt").GetComponent<PuzzleResiser>().kZoom;
			thisRect.sizeDelta *= kZoom;
		}
		else if (!isPanorama && GameObject.Find("BackgroundArt") != null)
		{
			// Here the rect is multiplied by the level's factor on every call, and kZoom is
			// replaced without the old factor being divided out first.
			kZoom = GameObject.Find("BackgroundArt").GetComponent<LevelController>().kZoom;
			thisRect.sizeDelta *= kZoom;
		}
		else
		{
			if (GameObject.Find("BackgroundArt") != null)
			{
				// In panorama scenes the rect size is left alone and only kZoom is multiplied, so
				// each call compounds: two calls with a level factor of 2 give kZoom 4.
				kZoom *= GameObject.Find("BackgroundArt").GetComponent<LevelController>().kZoom;
			}
		}
	}

	///////////////////////////////////////////////

	/// <summary>
	/// Creates the key point list.
	/// </summary>
	/// <param name="currentXmlNode">Current xml node.</param>
	/// <returns>The key point list.</returns>
	private List<Keypoint> CreateKeyPointList(XmlNode currentXmlNode)
	{
		// stable counts "time" children in order and becomes each one's countStable; summ is the
		// running absolute time of fixed keypoints, used to turn absolute "time" values into
		// deltas.
		int stable = 0;
		float summ = 0;
		List<Keypoint> tempList = new List<Keypoint>();

		//if xml attribute was taken as 0 parameter we have to add
		//startposition of item immediately because we didn't
		//meet any xml attribute before

		if (currentXmlNode != null)
		{
			// The object's own attributes give the opening keypoint: fixed, zero duration, both
			// delta flags 0 so positions are absolute. A missing scale or alpha becomes -1,
			// meaning leave unchanged; a missing rotate becomes 0; a missing x or y stays -1.
			bool isFixed = true;
			int type = 0;
			int countStable = 0;
						
			float deltaTime = 0f;
			float scale = 0f;
			float rotate = 0;
			float alpha = 0f;
			float positionX = -1;
			float positionY = -1;
			float currentPositionX;
			float currentPositionY;
			Vector3 position;

			XmlAttribute idXmlAttribute;

			idXmlAttribute = currentXmlNode.Attributes["scale"];
			if (idXmlAttribute != null)
			{
				scale = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				scale = -1;
			}

			idXmlAttribute = currentXmlNode.Attributes["rotate"];
			if (idXmlAttribute != null)
			{
				rotate = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				rotate = 0;
			}

			idXmlAttribute = currentXmlNode.Attributes["alpha"];
			if (idXmlAttribute != null)
			{
				alpha = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				alpha = -1;
			}

			idXmlAttribute = currentXmlNode.Attributes["x"];
			if (idXmlAttribute != null)
			{
				currentPositionX = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
				positionX = currentPositionX;
			}

			idXmlAttribute = currentXmlNode.Attributes["y"];
			if (idXmlAttribute != null)
			{
				currentPositionY = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
				positionY = currentPositionY;
			}

			// An axis given alone keeps -1 on the other, which the tween reads as "keep current";
			// with neither, (-1,-1,-1) marks no move at all.
			if (positionX != -1f || positionY != -1f)
			{
				position = new Vector3(positionX, positionY, 0);
			}
			else
			{
				position = new Vector3(-1, -1, -1);
			}

			Keypoint newKeypoint = new Keypoint(deltaTime, scale, alpha, position, type, type, isFixed, countStable, rotate);
			tempList.Add(newKeypoint);
		}

		if (currentXmlNode == null)
		{
			return tempList;
		}

		//browse objects nodes and read their attribures
		foreach (XmlNode childXmlNode in currentXmlNode.ChildNodes)
		{
			// Text, whitespace and comment nodes are skipped.
			if (childXmlNode.NodeType != XmlNodeType.Element)
				continue;

			bool isFixed = false;
			int countStable = 0;
			int isDX = 0;
			int isDY = 0;
			float deltaTime = 0f;
			float scale = 0f;
			float rotate = 0f;
			float alpha = 0f;
			float positionX = -1;
			float positionY = -1;
			float pDeltaX = -1;
			float pDeltaY = -1;
			float currentPositionX;
			float currentPositionY;
			float currentDeltaPositionX;
			float currentDeltaPositionY;
			Vector3 position = Vector3.zero;
			Vector3 deltaPosition = Vector3.zero;

			XmlAttribute idXmlAttribute;

			// "dt" is a duration relative to the previous fixed keypoint and advances summ.
			idXmlAttribute = childXmlNode.Attributes["dt"];
			if (idXmlAttribute != null)
			{
				isFixed = true;
				deltaTime = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
				summ += deltaTime;
			}
			else
			{
				// "time" is read only when "dt" is absent.
				idXmlAttribute = childXmlNode.Attributes["time"];
				if (idXmlAttribute != null)
				{
					stable++;
					countStable = stable;
					isFixed = false;

					// A plain number is an absolute time: with summ 1.5, time "4" gives deltaTime
					// 2.5 and summ becomes 4. A value containing "wait" gives a zero-length,
					// non-fixed step.
					if (idXmlAttribute.Value.Split(',').Length <= 1)
					{
						if (idXmlAttribute.Value.Contains("wait"))
						{
							deltaTime = 0f;
						}
						else
						{
							isFixed = true;
							//fixed the translation point
							deltaTime = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) - summ;
							summ += deltaTime;
						}

					}
					else
					{
						// In comma form only the part after the comma is read, as the duration of
						// a non-fixed step; a "#" there sets deltaTime 30.
						if (idXmlAttribute.Value.Split(',')[1].Contains("#"))
						{
							deltaTime = 30f;
						}
						else
						{
							deltaTime = float.Parse(idXmlAttribute.Value.Split(',')[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
						}
					}

				}
			}
		
			idXmlAttribute = childXmlNode.Attributes["scale"];
			if (idXmlAttribute != null)
			{
				scale = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				scale = -1;
			}

			idXmlAttribute = childXmlNode.Attributes["rotate"];
			if (idXmlAttribute != null)
			{
				rotate = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				rotate = 0;
			}

			idXmlAttribute = childXmlNode.Attributes["alpha"];
			if (idXmlAttribute != null)
			{
				alpha = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				alpha = -1;
			}

			idXmlAttribute = childXmlNode.Attributes["x"];
			if (idXmlAttribute != null)
			{
				currentPositionX = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
				positionX = currentPositionX;
			}

			idXmlAttribute = childXmlNode.Attributes["y"];
			if (idXmlAttribute != null)
			{
				currentPositionY = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
				positionY = currentPositionY;
			}

			// dx and dy replace x and y and set the delta flags, which make the tween offset from
			// the previous target instead of placing the item absolutely.
			idXmlAttribute = childXmlNode.Attributes["dx"];
			if (idXmlAttribute != null)
			{
				isDX = 1;
				currentDeltaPositionX = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
				pDeltaX = currentDeltaPositionX;
			}

			idXmlAttribute = childXmlNode.Attributes["dy"];
			if (idXmlAttribute != null)
			{
				isDY = 1;
				currentDeltaPositionY = float.Parse(idXmlAttribute.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
				pDeltaY = currentDeltaPositionY;
			}

			if (isDX == 1)
			{
				positionX = pDeltaX;
			}
			if (isDY == 1)
			{
				positionY = pDeltaY;
			}

			// Same -1 convention as for the opening keypoint.
			if (positionX != -1 || positionY != -1)
			{
				position = new Vector3(positionX, positionY, 0);
			}
			else
			{
				position = new Vector3(-1, -1, -1);
			}

			Keypoint newKeypoint = new Keypoint(deltaTime, scale, alpha, position, isDX, isDY, isFixed, countStable, rotate);
			tempList.Add(newKeypoint);
		}

		return tempList;
	}

	/// <summary>
	/// Starts the animation coroutine.
	/// </summary>
	public void StartAnimationCoroutine()
	{
		//if list hasn't been end yet start coroutine
		if (currentKeypointIndex < keypointsList.Count)
		{
			// Every keypoint coroutine calls back here when done, so the chain only advances
			// through this method; a non-looped list stops once the index passes the last
			// keypoint.
			StartCoroutine(MoveToNextKeypoint(keypointsList[currentKeypointIndex]));
		}
			//if it has been end and isLooped = true restart the list
		else if (isLooped)
		{
			// Restarting at index 0 reapplies the opening keypoint's absolute alpha, scale and
			// position.
			currentKeypointIndex = 0;
			StartCoroutine(MoveToNextKeypoint(keypointsList[currentKeypointIndex]));
		}
	}

	/// <summary>
	/// Animation move coroutine.
	/// </summary>
	private IEnumerator AnimationCoroutine()
	{
		// Past the list only one frame is yielded; the index then keeps growing, so a non-looped
		// sprite chain started again after finishing ends at once.
		if (currentSpriteIndex < animationSpritesList.Count)
		{
			thisImage.sprite = animationSpritesList[currentSpriteIndex];

			yield return new WaitForSeconds(frameDelayList[currentSpriteIndex] * 0.01f);
		}
		else
		{
			yield return null;
		}

		currentSpriteIndex++;

		//if we get item to the end of sprite list start from the beginning if isLooped
		if (currentSpriteIndex >= animationSpritesList.Count)
		{
			if (isLooped)
			{
				currentSpriteIndex = 0;
				// Each frame schedules a new coroutine rather than looping inside this one.
				StartCoroutine(AnimationCoroutine());
			}
		}
		else
		{
			StartCoroutine(AnimationCoroutine());
		}
	}

	/// <summary>
	/// Animation coroutine.
	/// </summary>
	/// <param name="currentKeypoint">Current keypoint.</param>
	private IEnumerator MoveToNextKeypoint(Keypoint currentKeypoint)
	{
		// Sixty steps per unit of deltaTime: 0.5 gives 30 steps; zero is raised to one step so the
		// target is still applied.
		int countSteps = Mathf.CeilToInt(currentKeypoint.deltaTime * 60);

		if (countSteps == 0)
		{
			countSteps = 1;
		}

		float currentRotate = thisRect.eulerAngles.z;

		float currentAlpha = 0f;
		float currentScale = 0f;
		float alphaStep = 0f;
		float scaleStep = 0f;
		float rotateStep = 0f;

		//current item alpha and scale
		currentAlpha = thisImage.color.a;
		currentScale = thisRect.localScale.x;

		//if we got next xml alpha value doesn't equal "-1"
		//it means we should change alpha value to "alpha" value
		if (currentKeypoint.alpha != -1)	//alpha
		{
			// The change is spread evenly: alpha 0.2 to 1 over 4 steps adds 0.2 per step.
			alphaStep = (currentKeypoint.alpha - currentAlpha) / countSteps;
		}
		else
		{
			alphaStep = 0;
		}

		//if we got next xml scale value doesn't equal "-1"
		//it means we should change scale value to "scale" value
		if (currentKeypoint.scale != -1)	//scale
		{
			scaleStep = (currentKeypoint.scale - currentScale) / countSteps;
		}
		else
		{
			scaleStep = 0;
		}

		// Rotation is relative: rotate 90 over 30 steps turns 3 degrees per step on top of the
		// current angle.
		rotateStep = currentKeypoint.rotate / countSteps;
	


		Vector2 difference = new Vector2();

		//flag moving animation
		bool doMove = false;

		//move animation
		Vector3 toPosition;

		// The first keypoint snaps alpha, scale and position; the loop below still ramps from the
		// values read before the snap and ends on the target.
		if (currentKeypointIndex == 0)
		{
			//set alpha
			if (currentKeypoint.alpha != -1)	//alpha
			{
				thisImage.color = new Color(1f, 1f, 1f, currentKeypoint.alpha);
			}

			//set scale
			if (currentKeypoint.scale != -1)	//scale
			{
				thisRect.localScale = new Vector3(currentKeypoint.scale, currentKeypoint.scale, currentKeypoint.scale);
			}

			//set position
			//if current keypoint is dxdy we have to set current position
			if (currentKeypoint.pos == Vector3.zero)
			{
				toPosition = thisRect.anchoredPosition;
			}
			else
			{
				//an axis the xml leaves out (-1) keeps the current position
				toPosition = new Vector3(currentKeypoint.pos.x == -1 ? -thisRect.anchoredPosition.x : -1 * currentKeypoint.pos.x * kZoom,
					currentKeypoint.pos.y == -1 ? thisRect.anchoredPosition.y : -1 * currentKeypoint.pos.y * kZoom, 0);
				// With x 100, y 50 and kZoom 2, toPosition is (-200, -100), anchoredPosition
				// becomes (200, -100) and startPosition keeps (-200, -100).
				thisRect.anchoredPosition = new Vector2(-1 * toPosition.x, toPosition.y);
			}

			startPosition = toPosition;

		}
		else if (currentKeypoint.pos != new Vector3(-1, -1, -1))
		{
			doMove = true;
			// set position and rotation
			toPosition = new Vector3(currentKeypoint.pos.x == -1 ? startPosition.x : startPosition.x * currentKeypoint.isDeltaDistanceX - currentKeypoint.pos.x * kZoom,
				currentKeypoint.pos.y == -1 ? startPosition.y : startPosition.y * currentKeypoint.isDeltaDistanceY - currentKeypoint.pos.y * kZoom, 0);

			// With a delta flag of 1 the target is startPosition minus the scaled value; with 0
			// the startPosition term drops out. Start x -200, dx 10, kZoom 2, 20 steps: target
			// -220, difference -1, and the negation below moves anchoredPosition.x by +1 per step,
			// 20 in all.
			difference = new Vector2((toPosition.x - startPosition.x) / countSteps, (toPosition.y - startPosition.y) / countSteps);
			// startPosition advances here even for non-fixed keypoints, whose loop moves nothing.
			startPosition = toPosition;
		}

		for (int i = 0; i < countSteps; i++)
		{	
			// Non-fixed keypoints only wait out their steps. Fixed ones set the color to white
			// with the new alpha, replacing any tint.
			if (currentKeypoint.isFixed)
			{
				float scaleToApply = currentScale + scaleStep * (i + 1);

				//alpha
				thisImage.color = new Color(1f, 1f, 1f, currentAlpha + alphaStep * (i + 1));

				//rotate
				transform.Rotate(0, 0, rotateStep);

				//scale
					
				thisRect.localScale = new Vector3(scaleToApply, scaleToApply, scaleToApply);
					
				//move animation

				if (doMove)
				{
					thisRect.anchoredPosition += new Vector2(-difference.x, difference.y);
				}
				
				
			}

			// Each step waits 0.01 s or longer, since a wait ends on a frame, so run time follows
			// countSteps rather than deltaTime.
			yield return new WaitForSeconds(0.01f);
		}

		// Incremented before the call so StartAnimationCoroutine picks the following keypoint.
		currentKeypointIndex++;

		//start next keypoint
		StartAnimationCoroutine();
	}
}

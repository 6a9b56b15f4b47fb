/*
 * HolderAdjustment anchors this RectTransform to the top-right box of its parent, from 79% to 100%
 * across and 90% to 100% up. Zero size and position make it fill exactly that box.
 */
using UnityEngine;

public class HolderResizer : MonoBehaviour {

    public GameObject Score;
    public GameObject Multi;
    public GameObject TimerBar;

    public Vector2 BaseSize = new Vector2(200, 40);

    public float MultiBaseHeight = 5;

    private Vector2 RealSize;
	
	private float _ScreenWidth;
	private float _ScreenHeight;

    private void HolderAdjustment()
    {
		
        RectTransform trans = this.gameObject.GetComponent<RectTransform>();
		trans.anchorMin = new Vector2(0.79f, 0.900f);
		trans.anchorMax = new Vector2(1.0f, 1.0f);
		
		
		trans.sizeDelta = new Vector2(0f, 0f);
		trans.anchoredPosition = new Vector2(0f, 0f);
    }

}

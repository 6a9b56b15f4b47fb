/*
 * Shows the localized ending text moving upward while three images spin endlessly, then returns to
 * level 1 when the move completes or when Fire1 is held after the text has risen above -300.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using timetrap.domain;

public class End_all : MonoBehaviour {

    [SerializeField]
    private RectTransform _trash1;
    [SerializeField]
    private RectTransform _trash2;
    [SerializeField]
    private RectTransform _funnel;

    [SerializeField]
    private RectTransform _descr;

    private Vector2 endPos;

	// Use this for initialization
	void Start () {
        _descr.GetComponent<Text>().text = LanguageController.Instance.GetString("messageEND_all");
        // Each tween adds one full turn about local z and repeats without end (-1 loops) at linear
        // speed: one turn per 150 s here, per 200 s for the funnel.
        _trash1.DOLocalRotate(Vector3.forward*360, 150f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
        _trash1.DOPlay();
        _trash2.DOLocalRotate(Vector3.forward*360, 150f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
        _trash2.DOPlay();
        _funnel.DOLocalRotate(Vector3.forward*360, 200f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
        _funnel.DOPlay();
        endPos = new Vector2(_descr.anchoredPosition.x, 1000f);

		// The text reaches local y 600 after 75 s, and completing that move is the other route to
		// BackToMenu.
		_descr.DOLocalMoveY(600,75f).OnComplete(BackToMenu);
        _descr.DOPlay();
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetButton("Fire1"))
        {
            // An early press, while the anchored y is still at or below -300, does nothing.
            if(_descr.anchoredPosition.y > -300f)
            {
                BackToMenu();
            }
        }
	}

    void BackToMenu()
    {
		AppController.Instance.MoveToLevel(1, false);
    }
}

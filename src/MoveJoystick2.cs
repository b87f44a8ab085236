/*
 * Floating movement joystick. On press the background jumps to the touch point, clamped inside
 * accessMoveRect, and the knob is measured from there. Movement goes to the hero on the XZ plane,
 * and on release the background returns to its start position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoveJoystick2 : BaseJoystick {

	public RectTransform accessMoveRect;
    public Image bkgJoystick;

    private Vector3 startBkgPosition;
    private CanvasScaler canvasScaler;

    // Use this for initialization
    public void Start () {
        base.Start();
        startBkgPosition = bkgJoystick.rectTransform.position;
        // The radius is recomputed from the background image's width instead of this object's.
        rectTransform = bkgJoystick.GetComponent<RectTransform>();
        maxRadius = rectTransform.sizeDelta.x * rectTransform.lossyScale.x / 2;

        MenuInGame menuInGame = FindObjectOfType<MenuInGame>();
        if (menuInGame) {
            // TouchBegan uses this scaler's scale, so a MenuInGame with a CanvasScaler must be in
            // the scene.
            canvasScaler = menuInGame.GetComponent<CanvasScaler>();
        }
    }

    public override void TouchBegan(PointerEventData data) {
        float scaleCanvas = canvasScaler.transform.localScale.x;
        // Clamps the touch to the rectangle's half-size times the canvas scale. For example,
        // centre x 500, width 400 and scale 1 allow x from 300 to 700, so a touch at 900 lands at
        // 700.
        float x = Mathf.Min(Mathf.Max(data.position.x, accessMoveRect.position.x - accessMoveRect.sizeDelta.x * 0.5f * scaleCanvas), 
            (accessMoveRect.position.x + accessMoveRect.sizeDelta.x * 0.5f * scaleCanvas)
            );
        float y = Mathf.Min(Mathf.Max(data.position.y, accessMoveRect.position.y - accessMoveRect.sizeDelta.y * 0.5f * scaleCanvas), 
            (accessMoveRect.position.y + accessMoveRect.sizeDelta.y * 0.5f * scaleCanvas)
            );

        bkgJoystick.rectTransform.position = new Vector3(x, y, bkgJoystick.rectTransform.position.z);
        // Re-read after moving the background so drag offsets start from wherever the knob now is.
        startCenterPosition = centerJoystick.rectTransform.position;
        lastCenterPosition = Vector2.zero;
        if(GameManager.instance && GameManager.instance.hero) {
            GameManager.instance.hero.isJoystickActive = true;
        }

		OnDrag (data);
	}

    public override void TouchMoved(PointerEventData data, Vector2 axis) {
        if(GameManager.instance && GameManager.instance.hero) {
            GameManager.instance.hero.joystickDir = new Vector3(axis.x, 0, axis.y);
        }
    }

    public override void TouchEnded(PointerEventData data, Vector3 pos) {
        if(GameManager.instance && GameManager.instance.hero) {
            GameManager.instance.hero.joystickDir = Vector3.zero;
            GameManager.instance.hero.isJoystickActive = false;
        }
        bkgJoystick.rectTransform.position = startBkgPosition;
    }
}

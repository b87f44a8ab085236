/*
 * Fixed joystick that feeds the hero's movement. Pressing marks the joystick active and applies
 * the first drag at once, moves map the 2D axis onto the XZ plane, and release sets the direction
 * to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoveJoystick : BaseJoystick {

    public override void TouchBegan(PointerEventData data) {
        GameManager.instance.hero.isJoystickActive = true;
        OnDrag(data);
    }

    public override void TouchMoved(PointerEventData data, Vector2 axis) {
        GameManager.instance.hero.joystickDir = new Vector3(axis.x, 0, axis.y);
    }

    public override void TouchEnded(PointerEventData data, Vector3 pos) {
        GameManager.instance.hero.joystickDir = Vector3.zero;
        GameManager.instance.hero.isJoystickActive = false;
    }
}

/*
 * Shows the aiming markers for skills: one arrow image per skill slot and one shared area image.
 * The arrow is rotated to the touch direction and the area image is moved to the touch offset.
 * HideAll turns every marker off and runs at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDirection : MonoBehaviour
{
    public Image[] imageArrowDirection;
    public Image imageAreaDirection;

    Quaternion rightRotation = Quaternion.Euler(90, 0, 0);

    private void Start()
    {
        HideAll();
    }

    public void EnableArrowDirection(Vector2 direction, int skillSlot)
    {
        imageArrowDirection[skillSlot].gameObject.SetActive(true);
        RotateArrowDirection(direction, skillSlot);
    }

    public void RotateArrowDirection(Vector2 direction, int skillSlot)
    {
        // The touch vector maps x to world x and y to world z. The 90° X tilt lays the image flat
        // first, then the FromToRotation yaws it from +X to the touch direction. For example, (0,
        // 1) points the arrow along +Z.
        imageArrowDirection[skillSlot].rectTransform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(direction.x, 0, direction.y)) * rightRotation;
    }

    public void ShowAreaDirection(Vector2 distance)
    {
        imageAreaDirection.gameObject.SetActive(true);
        // The touch offset is used directly as the local x/z position, without scaling.
        imageAreaDirection.rectTransform.localPosition = new Vector3(distance.x, 0, distance.y);
    }

    public void HideAll()
    {
        foreach (var arrow in imageArrowDirection)
        {
            arrow.gameObject.SetActive(false);
        }
        imageAreaDirection.gameObject.SetActive(false);
    }
}

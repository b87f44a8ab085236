/*
 * A UI button that sends its part type and prefab to the scene's TankUpgradePreview, found once in
 * Start.
 */
using UnityEngine;

public class ButtonTankPart : MonoBehaviour
{
    public enum TypePart
    {
        head,
        body
    }
    public GameObject prefabPart;
    public TypePart type;

    private TankUpgradePreview tankPreview;

    private void Start()
    {
        tankPreview = FindObjectOfType<TankUpgradePreview>();
    }

    public void ClickButton()
    {
        tankPreview.UpdatePart(type, prefabPart);
    }
}

/*
 * Holds the skill for one skill button in the garage and shows the skill's icon on this object's
 * Image. The Garage reads the skill back when the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWithSkill : MonoBehaviour
{
    private BaseSkill skill;
    private Image img;

    private void Awake()
    {
        img = GetComponent<Image>();
    }

    public void SetSkill(BaseSkill value)
    {
        skill = value;

        // The sprite is replaced only when all three are present, so a null skill or icon leaves
        // the previous sprite in place.
        if(img && skill && skill.icon)
        {
            img.sprite = skill.icon;
        }
    }

    public BaseSkill GetSkill()
    {
        return skill;
    }
}

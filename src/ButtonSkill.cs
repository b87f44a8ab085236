/*
 * Binds one skill slot's UI button to the hero's skill. Touch start shows that slot's aiming
 * arrow, and touch move rotates the arrow or moves the area marker. Touch end tries to activate
 * the skill and hides all markers. A successful activation starts a reload: Update counts
 * reloadTime down, shows the remaining fraction on reloadImage and ends the reload at zero. Every
 * touch is ignored while reloading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSkill : BaseButtonSwipe
{
    public int skillSlot;
    public Text text;
    public Image iconImage;

    public Image reloadImage;

    private BaseSkill skill;
    private bool isReloading;
    private float reloadTime;
    private Selectable button;
    private CanvasDirection canvasDirection;

    void Start()
    {
        base.Start();

        skill = GameManager.instance.hero.skillSlots[skillSlot];
        ResetSkillIcon();

        button = GetComponent<Selectable>();

        canvasDirection = FindObjectOfType<CanvasDirection>();
        // Only direction skills that have a telegraph sprite replace this slot's arrow image,
        // sized to the sprite's native size.
        if (skill.typeActivate == TypeActivateSkill.Direction && skill.telegraphSprite != null)
        {
            canvasDirection.imageArrowDirection[skillSlot].sprite = skill.telegraphSprite;
            canvasDirection.imageArrowDirection[skillSlot].SetNativeSize();
        }

        reloadImage.gameObject.SetActive(false);
        text.text = skill.title;

        skill.ResetCooldown();
    }

    private void ResetSkillIcon()
    {
        if (iconImage && skill)
        {
            iconImage.sprite = skill.icon;
        }
    }

    void Update()
    {
        if (isReloading)
        {
            reloadTime -= Time.deltaTime;
            // The fill shows the remaining fraction. For example, a cooldown of 4 with 1 second
            // left gives 0.25.
            reloadImage.fillAmount = reloadTime / skill.cooldown;
            if (reloadTime <= 0)
            {
                isReloading = false;
                reloadImage.gameObject.SetActive(false);
                button.enabled = true;
            }
        }
    }

    public override void TouchBegan(Vector2 distance)
    {
        if (isReloading)
            return;

        EnableTelegraph(distance, skillSlot);
    }

    public override void TouchMoved(Vector2 distance)
    {
        if (isReloading)
            return;

        RefreshDirection(distance, skillSlot);
    }

    public override void TouchEnded(Vector2 distance)
    {
        if (isReloading)
            return;

        ActivateSkill(distance);
        HideDirection();
    }

    public void ActivateSkill(Vector2 distance)
    {
        // skill.Activate is evaluated before the reload check, so when this public method is
        // called during a reload the skill still gets the call. Only the new reload is skipped.
        if (skill.Activate(distance) && !isReloading)
        {
            AnalyticsManager.LogEvent("SkillActivated", new Dictionary<string, string> { { "Name", string.Empty + skill.name } });

            isReloading = true;
            reloadTime = skill.cooldown;
            reloadImage.gameObject.SetActive(true);
        }
    }

    void EnableTelegraph(Vector2 distance, int slot)
    {
        if (canvasDirection && skill.typeActivate == TypeActivateSkill.Direction)
        {
            canvasDirection.EnableArrowDirection(distance, slot);
        }
    }

    void RefreshDirection(Vector2 distance, int slot)
    {
        if (canvasDirection)
        {
            if (skill.typeActivate == TypeActivateSkill.Direction)
            {
                canvasDirection.RotateArrowDirection(distance, slot);
            }
            else if (skill.typeActivate == TypeActivateSkill.Area)
            {
                // The area marker first appears on a touch move, since EnableTelegraph handles
                // only direction skills.
                canvasDirection.ShowAreaDirection(distance);
            }
        }
    }

    void HideDirection()
    {
        if (canvasDirection)
        {
            canvasDirection.HideAll();
        }
    }
}

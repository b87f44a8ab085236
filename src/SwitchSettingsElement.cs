/*
 * A Button subclass that acts as an on/off switch bound to the one SettingsManager flag chosen by
 * switchType. Start reads the flag, ChangeValue flips it and writes it back, and ResetHandler
 * shows the state by toggling the fill image and snapping the handle to the right edge when on or
 * to the left edge when off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SwitchSettingsElement : Button
{
    public Image filledArea;

    public RectTransform handle;

    [Header("Type switch settings")]
    public SwitchSettingsType switchType;

    /// <summary>
    /// Defaults to true, which stays in effect if SettingsManager is missing at Start or switchType
    /// matches no case.
    /// </summary>
    private bool value = true;

    private void Start()
    {
        if (SettingsManager.instance)
        {
            switch (switchType)
            {
                case SwitchSettingsType.Graphic:
                    value = SettingsManager.instance.isLowGraphic;
                    break;
                case SwitchSettingsType.Music:
                    value = SettingsManager.instance.isMusic;
                    break;
                case SwitchSettingsType.Sound:
                    value = SettingsManager.instance.isSound;
                    break;
                case SwitchSettingsType.Everplay:
                    value = SettingsManager.instance.isEveryplay;
                    break;
				case SwitchSettingsType.ControlMirror:
					value = SettingsManager.instance.isControlMirror;
					break;
			}
        }
        ResetHandler();
    }

    public void ChangeValue()
    {
        // Flipping the local copy first means the settings flag and the view both get the same new
        // value.
        value = !value;
        switch (switchType)
        {
            case SwitchSettingsType.Graphic:
                SettingsManager.instance.isLowGraphic = value;
                break;
            case SwitchSettingsType.Music:
                SettingsManager.instance.isMusic = value;
                break;
            case SwitchSettingsType.Sound:
                SettingsManager.instance.isSound = value;
                break;
            case SwitchSettingsType.Everplay:
                SettingsManager.instance.isEveryplay = value;
                break;
			case SwitchSettingsType.ControlMirror:
				SettingsManager.instance.isControlMirror = value;
				break;
		}
        ResetHandler();
    }

    private void ResetHandler()
    {
        filledArea.enabled = value;
        if (value)
        {
            // Min and max anchors share x, so the handle spans the full height on the right edge,
            // and position (0, 0) puts it exactly on that anchor.
            handle.anchorMin = new Vector2(1f, 0f);
            handle.anchorMax = new Vector2(1f, 1f);
            handle.anchoredPosition = new Vector2(0f, 0f);
        }
        else
        {
            handle.anchorMin = new Vector2(0f, 0f);
            handle.anchorMax = new Vector2(0f, 1f);
            handle.anchoredPosition = new Vector2(0f, 0f);
        }
    }
}

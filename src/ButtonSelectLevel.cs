/*
 * A level number button in the pre-game level list. Click hands the button to PregameLevelsScroll,
 * and selecting it swaps the background and makes its number the current level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelectLevel : MonoBehaviour
{
    private int levelNumber;
    private bool isSelected;

    public Text textNumber;
    public Image imageBkg;
    public Sprite activeSprite;
    public Sprite passiveSprite;

    public void SetLevelNumber(int value)
    {
        levelNumber = value;
        textNumber.text = "" + levelNumber;
    }

    public void SetSelected(bool value)
    {
        isSelected = value;

        if (isSelected)
        {
            imageBkg.sprite = activeSprite;
        }
        else
        {
            imageBkg.sprite = passiveSprite;
        }

        // Only selecting, not deselecting, changes the current level; the null check lets the cell
        // work in scenes without a PlayerManager.
        if (isSelected && PlayerManager.instance != null)
        {
            PlayerManager.instance.SetCurrentLevel(levelNumber);
            Debug.Log("ButtonSelectLevel SetSelected = true");
        }
    }

    public void Click()
    {
        PregameLevelsScroll levelsScroll = FindObjectOfType<PregameLevelsScroll>();
        if (levelsScroll)
        {
            levelsScroll.SelectedCell(this);
        }
    }

    public bool IsSelected()
    {
        return isSelected;
    }
}

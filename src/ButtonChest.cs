/*
 * Opens an end-of-level reward chest once. It plays the open animation and particles, shows the
 * chest contents on the win screen, adds a chest for the current level to the inventory, and then
 * shrinks the chest out of view.
 */
using System.Collections;
using UnityEngine;

public class ButtonChest : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private ParticleSystem ps;

    [SerializeField]
    private RectTransform rTrans;

    [HideInInspector]
    private bool isOpen;

    public void Click()
    {
        // The flag stops repeated clicks from adding more chests.
        if (isOpen) return;

        isOpen = true;

        animator.SetTrigger("Open");
        ps.Play();
        StartCoroutine(ChestHiding());

        WinUI winUI = FindObjectOfType<WinUI>();
        if (winUI)
        {
            winUI.ShowChestsContent();
        }

        PlayerManager.instance.AddChestToInventory(TypeChest.Drop, -1, PlayerManager.instance.CurrentLevelIndex);
        if (winUI)
        {
            winUI.CloseStats();
        }
    }

    private IEnumerator ChestHiding()
    {
        yield return new WaitForSeconds(2);
        // After a two-second pause the scale drops 10% per frame; from scale 1 it takes 44 frames
        // to fall below 0.01.
        while (rTrans.localScale.x > 0.01f)
        {
            rTrans.localScale *= 0.9f;
            yield return null;
        }
        rTrans.gameObject.SetActive(false);
    }
}

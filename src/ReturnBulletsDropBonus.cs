/*
 * Sets the hero's isReflectBarrier flag for the bonus duration and spawns an effect that sticks to
 * the hero. Deactivate clears the flag, destroys the effect and then runs the base cleanup.
 */
using UnityEngine;

public class ReturnBulletsDropBonus : BaseDropBonus
{
    public GameObject fxPrefab;
    private GameObject fx;

    public virtual void Start()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.ReturnBullets;

        base.Start();
    }

    public override void Activate()
    {
        GameManager.instance.hero.heroParams.isReflectBarrier = true;

        // The effect is kept in a field so Deactivate can destroy this exact instance.
        fx = Instantiate(fxPrefab);
        fx.GetComponent<StickToTarget>().target = GameManager.instance.hero.transform;

        Debug.Log("ReturnBulletsDropBonus Activate");
    }

    public override void Deactivate()
    {
        GameManager.instance.hero.heroParams.isReflectBarrier = false;

        Destroy(fx);

        Debug.Log("ReturnBulletsDropBonus Deactivate");
        base.Deactivate();
    }
}

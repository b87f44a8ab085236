/*
 * Makes the hero immortal for the bonus duration and shows an effect stuck to the hero. Deactivate
 * clears the flag and removes the effect before the base cleanup.
 */
using UnityEngine;

public class ShieldImmortalDropBonus : BaseDropBonus
{
    public GameObject fxPrefab;
    private GameObject fx;

    public virtual void Start()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.ShieldImmortal;

        base.Start();
    }

    public override void Activate()
    {
        GameManager.instance.hero.heroParams.isImmortal = true;

        fx = Instantiate(fxPrefab);
        fx.GetComponent<StickToTarget>().target = GameManager.instance.hero.transform;
    }

    public override void Deactivate()
    {
        GameManager.instance.hero.heroParams.isImmortal = false;

        Destroy(fx);
        base.Deactivate();
    }
}

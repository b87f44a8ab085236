using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base class for AI of enemy tank.
/// </summary>
public abstract class EnemyTank : BaseTank {
    /// <summary>
    /// The available states for tank.
    /// </summary>
    public enum StatusEffect {
        emp, freeze, blind
    }

    /// <summary>
    /// The abstract method disorient.
    /// </summary>
    public abstract void Disorient();

    public BaseBullet bulletPrefab; //set in Editor

    [Space]
    public int startHealth = 1;
    public float damageMultiplier = 1f;
    public float reloadDuration = 1f;
    public float attackRadius = 10f;
    public int deadExpirience = 20;
    public int weight = 1000000;


    [HideInInspector]
    public NavMeshAgent agent;
    protected bool isRooted, isSilinced, isDisoriented;
    private bool isRootedBefore, isSilincedBefore, isDisorientedBefore;
    // counters of effects
    protected int emp, freeze, blind;

    /// <summary>
    /// The Unity method
    /// </summary>
    public void Start() {
        if (GameManager.instance) {
            GameManager.instance.AddEnemies(this);
        } else {
            Debug.LogError("GameManager.instance not found", this);
        }

        currentHealth = startHealth;
        agent = GetComponent<NavMeshAgent>();

        GetMeshRenders();
    }

    /// <summary>
    /// Set the specific parameters for this tank.
    /// </summary>
    /// <param name="info"></param>
    public void SetParams(EnemyInfo info) {
        bulletPrefab.damage = (int)info.damage;
        startHealth = (int)info.health;
        currentHealth = startHealth;
        reloadDuration = 1f / info.shootPerSecond;
    }

    /// <summary>
    /// Uninitialize this instance when is destoyed.
    /// </summary>
    public override void Dead() {
        GameManager.instance.RemoveEnemies(this);
        SuperWaveSpawner.DecreaseActiveEnemiesCounter(transform);
        Debug.Log("destroy " + gameObject.name, this);

        // update UI
        GameManager.instance.hero.heroInGameUI.AddExp(deadExpirience);

        // generate bonus
        if (DropBonusesManager.instance) {
            DropBonusesManager.instance.GenerateDropBonus(transform.position);
        }

        base.Dead();
    }

    public void AddStatusEffect(float duration, StatusEffect effect) {
        switch (effect) {
            case StatusEffect.emp:
                emp++;
                if (emp == 1) {
                    ReplaceTankMaterial(GameManager.instance.empMat);
                }
                break;
            case StatusEffect.freeze:
                freeze++;
                break;
            case StatusEffect.blind:
                blind++;
                break;
            default:
                Debug.LogError("Unknown StatusEffect " + effect, this);
                break;
        }
        CheckStatusEffects();
        // Run by the GameManager: the AI's StopAllCoroutines (on Disorient) must not cancel it.
        GameManager.instance.StartCoroutine(TakeOfStatusEffect(duration, effect));
    }

    private IEnumerator TakeOfStatusEffect(float duration, StatusEffect effect) {
        yield return new WaitForSeconds(duration);
        if (!this) {
            yield break;
        }
        switch (effect) {
            case StatusEffect.emp:
                if (emp > 0) {
                    emp--;
                }
                if (emp == 0) {
                    ReplaceTankMaterial(initialMat);
                }
                break;
            case StatusEffect.freeze:
                if (freeze > 0) {
                    freeze--;
                }
                break;
            case StatusEffect.blind:
                if (blind > 0) {
                    blind--;
                }
                break;
            default:
                Debug.LogError("Unknown StatusEffect " + effect, this);
                break;
        }
        CheckStatusEffects();
    }

    /// <summary>
    /// Called after change status effects for change AI state.
    /// </summary>
    public void CheckStatusEffects() {
        isRootedBefore = isRooted;
        isSilincedBefore = isSilinced;
        isDisorientedBefore = isDisoriented;

        isRooted = emp != 0 || freeze != 0;
        isSilinced = emp != 0;
        isDisoriented = blind != 0;

        if (isRooted && !isRootedBefore) {
            StopMovement();
        } else if (!isRooted && isRootedBefore) {
            ContinueMovement();
        }

        if (isDisoriented && !isDisorientedBefore || !isDisoriented && isDisorientedBefore) {
            Disorient();
        }
    }

    ///<summary>Stop moving on navmesh.</summary>
    public void StopMovement() {
        if (agent.enabled) agent.isStopped = true;
    }

    ///<summary>Continue moving on navmesh.</summary>
    public void ContinueMovement() {
        if (agent.enabled) agent.isStopped = false;
    }

    /// <summary>
    /// Player has been blind and the tank no longer look for player. 
    /// Moves on that randomly.
    /// </summary>
    public IEnumerator RandomDisorientMovement() {
        while (isDisoriented) {
            if (!isRooted) {
                agent.SetDestination(transform.position + Random.onUnitSphere * (10 + agent.stoppingDistance));
                yield return new WaitForSeconds(Random.Range(0.01f + 0.19f, 0.1f + 1.9f));
            } else {
                yield return new WaitForFixedUpdate();
            }
        }
    }
}

/*
 * Hero-side gameplay pieces: a drone that circles the hero and shoots the nearest visible enemy,
 * two follow cameras, two level and health overlays, the hero's stat block that perks change, a
 * bonus spawner that refills itself and an enemy spawn point. HeroParams is the hub: Awake reads
 * the chosen tank's health and power, IncreaseParam applies perks by name, and the drone scales
 * its damage by koefAttackDamage. The overlays and drone find the hero through
 * GameManager.instance.hero. Level gains are passed as a count to a LevelUpButton found in the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;





#region DroneHero
/// <summary>
/// Helper drone driven by UpdateFrame: each frame it tries to shoot, then wanders between random
/// points around the hero, rushing back at speed 10 when more than distanceLostTarget away.
/// </summary>
public class DroneHero : BaseGameElement {
    public ParticleSystem shootFX;

    [Header("Move parameters")]
    public float distanceLostTarget = 7;
    public float minDistanceRadius = 2;
    public float maxDistanceRadius = 4;
    [Header("Attack parameters")]
    public float attackSpeed = 1;
    public int damage = 1;
    public float attackRadius = 5;

    UnityEngine.AI.NavMeshAgent navMeshAgent;
    Transform target;
    Vector3 targetPosition;
    int lastAngleRandom;
    float reloadDuration;

    // Use this for initialization
    void Start () {
        navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        shootFX.Pause();
        // The hero is looked up 0.1 s after Start, so it must be set in GameManager by then.
        Invoke("InitTarget", 0.1f);
    }

    void InitTarget() {
        target = GameManager.instance.hero.transform;
        if (target) {
            targetPosition = target.position;
        }
    }

    public override void UpdateFrame () {
        TryShoot();
        if (target && navMeshAgent) {
            // Distances use only x and z, so height differences are ignored.
            Vector2 myPos = new Vector2(transform.position.x, transform.position.z);
            Vector2 taPos = new Vector2(targetPosition.x, targetPosition.z);
            Vector2 heroPos = new Vector2(target.position.x, target.position.z);
            if (Vector2.Distance(myPos, heroPos) > distanceLostTarget) {
                targetPosition = target.position;
                navMeshAgent.speed = 10;
            } else if (Vector2.Distance(myPos, taPos) < 1e-1f) {
                targetPosition = GenerateNextTargetPosition();
                navMeshAgent.speed = 5;
            }

            // A nearly stopped agent also gets a new point so it never idles, which can replace
            // the chase point, but the new point still lies near the hero.
            if (navMeshAgent.velocity.magnitude < 5e-2f) {
                targetPosition = GenerateNextTargetPosition();
            }

            navMeshAgent.SetDestination(targetPosition);
        }
    }

    public override void FixedUpdateFrame () {
    }

    Vector3 GenerateNextTargetPosition() {
        // The angle moves on by 90 to 269 degrees each time, e.g. from 0 to 150, so following
        // points land on other sides of the hero, between the min and max radius.
        lastAngleRandom += Random.Range(90, 270);
        float angle = lastAngleRandom * Mathf.Deg2Rad;
        float distance = Random.Range(minDistanceRadius, maxDistanceRadius);
        // The drone keeps its own height.
        return new Vector3(target.position.x + Mathf.Cos(angle) * distance, transform.position.y, target.position.z + Mathf.Sin(angle) * distance);
    }

    public void TryShoot() {
        // The timer keeps falling below zero while no enemy is found; a shot resets it to
        // attackSpeed seconds.
        if (reloadDuration <= 0) {
            if (GameManager.instance.hero) {
                // Targets are looked up through the hero with the drone's attackRadius, and only
                // objects with EnemyTank take damage.
                Transform visibleEnemyTank = GameManager.instance.hero.FindClosesVisible(this.attackRadius, false);
                if (visibleEnemyTank) {
                    EnemyTank enemyTank = visibleEnemyTank.GetComponent<EnemyTank>();
                    if (enemyTank) {
                        shootFX.Play();
                        // Damage is scaled by the hero's multiplier and truncated, e.g. 1 × 1.5
                        // deals 1.
                        enemyTank.TakeDamage((int) (this.damage * GameManager.instance.hero.heroParams.koefAttackDamage), null);
                        reloadDuration = attackSpeed;
                    }
                }
            }
        }

        reloadDuration -= Time.deltaTime;
    }

    void HideShootFX() {
    }
}
#endregion

#region FollowCamera
/// <summary>
/// Eases the camera toward a point at a fixed offset from the target, clamped to the level bounds
/// widened by 5 units, and fits the field of view to the screen shape.
/// </summary>
public class FollowCamera : MonoBehaviour {
    public GameObject target;
    public float bLeft, bRight, bTop, bBottom;

    private Vector3 offsetPosition;
    private Vector3 needCamera;
    private Vector3 currentCamera;

    void Start() {
        if (target) {
            offsetPosition = transform.position - target.transform.position;
        }
        // This fixed offset always replaces the one measured from the scene above.
        offsetPosition = new Vector3(22.8f, 50.8f, 0);
        if (target) {
            needCamera = target.transform.position + offsetPosition;
        }
        currentCamera = needCamera;
        // Dividing by width/height narrows the vertical view on wider screens, e.g. 16:9 gives
        // about 26 degrees.
        Camera.main.fieldOfView = 46.22222f / ((float)Camera.main.pixelWidth / Camera.main.pixelHeight);
    }

    void LateUpdate() {
        if (target) {
            int deltaCamera = 5;
            // x is clamped between bBottom and bTop and z between bLeft and bRight, each widened
            // by deltaCamera, while y follows the target unclamped.
            Vector3 newTargetCamera = new Vector3(Mathf.Clamp(target.transform.position.x + offsetPosition.x, bBottom - deltaCamera, bTop + deltaCamera),
                target.transform.position.y + offsetPosition.y,
                Mathf.Clamp(target.transform.position.z + offsetPosition.z, bLeft - deltaCamera, bRight + deltaCamera));
            needCamera = newTargetCamera;
            // Closes 0.1 × deltaTime × 50 of the gap per frame, e.g. 10% at 50 fps and 5% at 100
            // fps, so the ease takes the same time at any frame rate.
            currentCamera = currentCamera + (needCamera - currentCamera) * 0.1f * Time.deltaTime * 50;
            transform.position = currentCamera;
        }
    }
}
#endregion

#region FollowCameraTemplate
/// <summary>
/// Same follow and clamp logic as FollowCamera, but the fixed offset has no height, so the camera
/// keeps the target's y.
/// </summary>
public class FollowCameraTemplate : MonoBehaviour {
    public GameObject target;
    public float bLeft, bRight, bTop, bBottom;

    private Vector3 offsetPosition;
    private Vector3 needCamera;
    private Vector3 currentCamera;

    void Start() {
        if (target) {
            offsetPosition = transform.position - target.transform.position;
        }
        offsetPosition = new Vector3(22.8f, 0, 0);
        if (target) {
            needCamera = target.transform.position + offsetPosition;
        }
        currentCamera = needCamera;
        Camera.main.fieldOfView = 46.22222f / ((float)Camera.main.pixelWidth / Camera.main.pixelHeight);
    }

    void LateUpdate() {
        if (target) {
            int deltaCamera = 5;
            Vector3 newTargetCamera = new Vector3(Mathf.Clamp(target.transform.position.x + offsetPosition.x, bBottom - deltaCamera, bTop + deltaCamera),
                target.transform.position.y + offsetPosition.y,
                Mathf.Clamp(target.transform.position.z + offsetPosition.z, bLeft - deltaCamera, bRight + deltaCamera));
            needCamera = newTargetCamera;
            currentCamera = currentCamera + (needCamera - currentCamera) * 0.1f * Time.deltaTime * 50;
            transform.position = currentCamera;
        }
    }
}
#endregion

#region HeroUpgrade
public class HeroUpgrade : MonoBehaviour {
}
#endregion

#region HeroInGameUI
/// <summary>
/// Overlay held at a fixed offset from the hero that shows the level and progress to the next one
/// from total experience, and scales the health and overheat bars from percentages.
/// </summary>
public class HeroInGameUI : MonoBehaviour {
    public UnityEngine.UI.Text levelText;
    public UnityEngine.UI.Image percentageLevelBar;
    public UnityEngine.UI.Image healthBar;
    public UnityEngine.UI.Image overheatBar;
    public Transform targetMarker;

    int currentExp = 0;
    int currentLevel = 1;
    public Vector3 offsetHealthBar = new Vector3(0, 17.5f, -10);

    /// <summary>
    /// Extra experience for each next level, e.g. 40 for level 2 and 75 more for level 3; the level
    /// is capped at the table length, 19.
    /// </summary>
    int[] expsPlus = new int[] {
        40, 75, 100, 150, 200, 300, 400, 500, 600, 700, 800, 900, 1200, 1500, 1750, 2000, 2500, 3000, 4000
    };

    // Use this for initialization
    void Start() {
        // AddExp(0) draws the first level text and bar without changing experience.
        AddExp(0);
    }

    void LateUpdate() {
        if (GameManager.instance && GameManager.instance.hero) {
            transform.position = GameManager.instance.hero.transform.position + offsetHealthBar;
        }
    }

    public void AddExp(int value) {
        currentExp += value;

        int level = GetLevelFromExp(currentExp);
        int levelPercentage = GetPercentageForNextLevel(currentExp);

        // Several levels can be gained at once, and the number passed goes to LevelUpButton, e.g.
        // level 1 to 3 adds 2; with no button the level still rises.
        if (level > currentLevel) {
            int newLvlNumb = level - currentLevel;

            currentLevel = level;
            var levelUpButton = FindObjectOfType<LevelUpButton>();
            if (levelUpButton) {
                levelUpButton.AddNewUpgrades(newLvlNumb);
            }
            
        }

        percentageLevelBar.fillAmount = levelPercentage / 100f;
        levelText.text = string.Empty + currentLevel;
    }

    /// <summary>
    /// Subtracts each step until the rest is negative, e.g. 120 exp: 120-40=80 (level 2), 80-75=5
    /// (level 3), 5-100 is negative so it stops at 3.
    /// </summary>
    int GetLevelFromExp(int exp) {
        int level = 1;
        foreach (var lvlPlus in expsPlus) {
            exp -= lvlPlus;
            if (exp < 0)
                break;
            ++level;
        }

        // Paying off every step would give Length+1, so the level stops at Length.
        if (level > expsPlus.Length) { // Макс. уровень
            level = expsPlus.Length;
        }

        return level;
    }

    /// <summary>
    /// Returns how far the leftover exp is into the unfinished step, e.g. 120 exp leaves 5 of 100,
    /// so 5%; past the last step it returns 0.
    /// </summary>
    int GetPercentageForNextLevel(int exp) {
        int percent = 0;
        foreach (var lvlPlus in expsPlus) {
            exp -= lvlPlus;
            if (exp < 0) {
                exp += lvlPlus;
                percent = (exp * 100 / lvlPlus);
                break;
            }
        }

        return percent;
    }


    public void RefreshHealth(float percent) {
        if (healthBar) {
            // Only x is scaled, so percent is read as 0 to 100, e.g. 50 shows half width.
            healthBar.transform.localScale = new Vector3(percent / 100, 1f, 1f);
        }
    }

    public void RefreshOverheat(float percent) {
        if (overheatBar) {
            overheatBar.transform.localScale = new Vector3(percent / 100, 1f, 1f);
        }
    }
}
#endregion

#region HeroInGameUIPersp
/// <summary>
/// Same experience, level and bar logic as HeroInGameUI, with a nine-step table (cap level 9) and a
/// fixed offset not set in the inspector.
/// </summary>
public class HeroInGameUIPersp : MonoBehaviour {
    public UnityEngine.UI.Text levelText;
    public UnityEngine.UI.Image percentageLevelBar;
    public UnityEngine.UI.Image healthBar;
    public UnityEngine.UI.Image overheatBar;
    public Transform targetMarker;

    int currentExp = 0;
    int currentLevel = 1;
    Vector3 offsetHealthBar = new Vector3(-0.5f, 12f, -3);

    /// <summary>
    /// E.g. 50 exp reaches level 2 and 100 more (150 in total) level 3.
    /// </summary>
    int[] expsPlus = new int[] { 50, 100, 150, 200, 400, 600, 1000, 2500, 4000 };

    // Use this for initialization
    void Start() {
        AddExp(0);
    }

    void LateUpdate() {
        if (GameManager.instance && GameManager.instance.hero) {
            transform.position = GameManager.instance.hero.transform.position + offsetHealthBar;
        }
    }

    public void AddExp(int value) {
        currentExp += value;

        int level = GetLevelFromExp(currentExp);
        int levelPercentage = GetPercentageForNextLevel(currentExp);

        if (level > currentLevel) {

            int newLvlNumb = level - currentLevel;

            currentLevel = level;
            var levelUpButton = FindObjectOfType<LevelUpButton>();
            if (levelUpButton) {
                levelUpButton.AddNewUpgrades(newLvlNumb);
            }

        }

        percentageLevelBar.fillAmount = levelPercentage / 100f;
        levelText.text = string.Empty + currentLevel;
    }

    int GetLevelFromExp(int exp) {
        int level = 1;
        foreach (var lvlPlus in expsPlus) {
            exp -= lvlPlus;
            if (exp < 0)
                break;
            ++level;
        }

        if (level > expsPlus.Length) { // Макс. уровень
            level = expsPlus.Length;
        }

        return level;
    }

    int GetPercentageForNextLevel(int exp) {
        int percent = 0;
        foreach (var lvlPlus in expsPlus) {
            exp -= lvlPlus;
            if (exp < 0) {
                exp += lvlPlus;
                percent = (exp * 100 / lvlPlus);
                break;
            }
        }

        return percent;
    }


    public void RefreshHealth(float percent) {
        if (healthBar) {
            healthBar.transform.localScale = new Vector3(percent / 100, 1f, 1f);
        }
    }

    public void RefreshOverheat(float percent) {
        if (overheatBar) {
            overheatBar.transform.localScale = new Vector3(percent / 100, 1f, 1f);
        }
    }
}
#endregion

#region HeroParams
/// <summary>
/// Hero stat block: Awake sets health and the damage multiplier from the chosen tank, Start derives
/// moveSpeed and starts a regeneration tick each second, and IncreaseParam applies perk values by
/// name.
/// </summary>
public class HeroParams : MonoBehaviour {
    string tankId;

    [Header("Energy")]
    public float energyRecoveryInSecond = 100;
    public float currentEnergy = 100;
    public float maxEnergy = 200;

    [Header("Attack")]
    public float koefAttackDamage = 1;
    public float attackRadius = 5f;
    public float attackSpeed = 1;

    [Header("Others")]
    public float startMoveSpeed = 7.5f;
    public float reloadDuration = 1;
    public int health = 50;
    [HideInInspector]
    public int rapidFire = 1; // скорострельность

    public int energyShield = 0;
    public float koefSpeedEnemyBullets = 1; // скорость полета пули врагов
    public bool isImmortal = false;
    public bool isReflectBarrier = false;

    public float regenerationInSecond = 0; // частота регенерации за одну секунду 
    public float armor = 0;
    float chanceCritical = 0; // шанс критического удара 
    float magnetRadius = 0; // бонусы притягиваются магнитом в радиусе 
    public DroneHero droneHeroPrefab;


    float koefCriticalDamage = 1;

    float koefMoveSpeed = 1;

    public float koefAttackSpeed = 1;
    float koefRadiusBoom = 1;
    float koefHealthPerkValue = 1;
    float moreDamagePerkValue = 1;

    void Awake() {
        if (PlayerManager.instance != null) {
            tankId = PlayerManager.instance.garage.selectedPlayTankId;
            // Both values depend on the tank's saved level; power is read as a percentage, so 150
            // gives a 1.5 damage multiplier.
            TankInfo tankInfo = HeroTanksManager.instance.GetTankInfo(tankId);
            TankSavedData tankData = PlayerManager.instance.GetTankData(tankId);
            // HP задается здесь
            health = (int) HeroTanksManager.instance.GetTankHealth(tankInfo, tankData.level);
            // input умножителя над урон для выбранного танка 
            koefAttackDamage = HeroTanksManager.instance.GetTankPower(tankInfo, tankData.level) / 100f;
        } else {
            // Without PlayerManager the inspector health and multiplier stay in use.
            Debug.LogError("PlayerManager instance has no attribute, HeroParams", this);
        }
    }

    // Use this for initialization
    void Start() {
        InvokeRepeating("CallEverySecond", 1f, 1f);

        RefreshMoveSpeedHero();
    }

    void CallEverySecond() {
        if (regenerationInSecond > 0)
        {
            // Heals regenerationInSecond times max health each second, e.g. 0.02 with health 50
            // gives 1 point per tick.
            GameManager.instance.hero.IncCurrentHealth(regenerationInSecond * health); 
        }

    }

    /// <summary>
    /// Unknown names are ignored; MoveSpeed, AttackSpeed, CriticalChance, RadiusBoom and
    /// DecreaseEnemyBulletSpeed take percentages, while Regeneration, MoreHealth and MoreDamage add
    /// raw value.
    /// </summary>
    public void IncreaseParam(string name, float value) {
        Debug.Log("IncreaseParam = " + name + "    value = " + value);

        if (name == "Regeneration") {
            regenerationInSecond += value;
        } else if (name == "MoveSpeed") {
            koefMoveSpeed += value / 100f;
            RefreshMoveSpeedHero();
        } else if (name == "AttackSpeed") {
            // Attack speed perks lower the multiplier, e.g. 10 takes it from 1 to 0.9.
            koefAttackSpeed -= value / 100;
        } else if (name == "Armor") {
            armor += value;
        } else if (name == "Magnet") {
            magnetRadius += value;
        } else if (name == "CriticalChance") {
            chanceCritical += value / 100f;
        } else if (name == "RadiusBoom") {
            koefRadiusBoom += value / 100f;
        } else if (name == "MoreHealth") {
            int oldHealth = health; 
            // Base health is recovered by dividing out the current perk factor, e.g. health 50 at
            // factor 1 gives 0.5; value 0.2 makes the factor 1.2, health 60, and the hero gains
            // the 10 difference.
            float oldPureHealth = (float) health / (koefHealthPerkValue * 100);
            koefHealthPerkValue += value;
            health = (int) (oldPureHealth * koefHealthPerkValue * 100);
            GameManager.instance.hero.IncCurrentHealth(health - oldHealth);
        } else if (name == "MoreDamage") {
            // The old perk factor is divided out before the new one is applied, so boosts add up
            // rather than compound, e.g. 1.5 with 0.2 becomes 1.8, and another 0.2 gives
            // 1.8/1.2×1.4 = 2.1.
            koefAttackDamage /= moreDamagePerkValue;
            moreDamagePerkValue += (value);
            koefAttackDamage *= moreDamagePerkValue;
        } else if (name == "DecreaseEnemyBulletSpeed") {
            // The multiplier falls by value percent but never below 0.1.
            koefSpeedEnemyBullets = Mathf.Max(0.1f, koefSpeedEnemyBullets - value / 100f);
        } else if (name == "Drone" && droneHeroPrefab) {
            // Each Drone perk adds another drone at the hero's x and z, at the prefab's height.
            DroneHero heroDrone = Instantiate(droneHeroPrefab);
            heroDrone.transform.position = new Vector3(transform.position.x, heroDrone.transform.position.y, transform.position.z);
        }
    }

    void RefreshMoveSpeedHero() {
        // E.g. 7.5 with a 20% move perk gives 9.
        moveSpeed = startMoveSpeed * koefMoveSpeed;
    }

    /// <summary>
    /// Applies koefAttackDamage, multiplies by koefCriticalDamage with probability chanceCritical,
    /// then truncates, e.g. 10 × 1.5 gives 15.
    /// </summary>
    public int CalculateDamage(int damage) {
        float finalDamage = damage * koefAttackDamage;
        // chance critical //
        if (Random.value < chanceCritical) {
            finalDamage *= koefCriticalDamage;
        }
        return (int) finalDamage;
    }

    public float moveSpeed;
}
#endregion

#region InfiniteBonusSpawner
/// <summary>
/// Keeps one bonus as a child: every 0.5 s it checks for no children and then spawns a new bonus
/// spawnDelay seconds later.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class InfiniteBonusSpawner : MonoBehaviour {
        [SerializeField]
        private GameObject bonusPrefab;

        /// <summary>
        /// Stops the 0.5 s check from scheduling more spawns while one is pending.
        /// </summary>
        bool spawning;

        [SerializeField]
        float spawnDelay = 1;

        void Start() {
        StartCoroutine(CheckBonusPresence());
    }

        IEnumerator CheckBonusPresence() {
            while (true) {
                yield return new WaitForSeconds(0.5f);
                if (transform.childCount == 0 && spawning == false) {
                spawning = true;
                Invoke("SpawnBonus", spawnDelay);
            }
            }
        }

    void SpawnBonus() {
        // Parenting the bonus here means its removal drops childCount to 0 and brings the next
        // spawn; it sits at this x and z at the prefab's height.
        GameObject bonusInstance = Instantiate(bonusPrefab, new Vector3(transform.position.x, bonusPrefab.transform.position.y, transform.position.z), Quaternion.identity, transform);
        spawning = false;
    }
    }
#endregion

#region EnemyWave
public class EnemyWaves : MonoBehaviour {
        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
#endregion

#region NewRespawnEnemies
/// <summary>
/// Enemy spawn point: its own position is the start, and moveToPosition gives a second point.
/// </summary>
public class NewRespawnEnemies : MonoBehaviour {
    public Transform moveToPosition;
    
    // Use this for initialization
    void Start () {
    }

    // возвращает из своего положения
    public Vector3 GetStartPosition() {
        return transform.position;
    }

    // возвращает из своего положения
    public Vector3 GetMoveToPosition() {
        // moveToPosition must be assigned, or reading it throws.
        return moveToPosition.position;
    }
}
#endregion

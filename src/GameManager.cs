/*
 * Scene-level hub for a play session. Awake builds static layer masks. When a scene loads while
 * "Loading" is the active scene, it activates the new scene and spawns the player tank. It tracks
 * live enemies, refreshes the count label, and shows the win screen once WavesManager has finished
 * adding enemies and none remain. Pause works through timeScale. When the player dies, enemyTarget
 * is redirected to a static fake hero object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;
    
    public static LayerMask heroLayer;
    public static LayerMask enemyLayer;
    public static LayerMask enemyBullets;
    public static LayerMask maskAutoAimRaycast;
    public static LayerMask maskEnemyAimRaycast;

    public static bool isHeroAlive;

    public HeroTank hero;
    public HeroTank enemyTarget;

    public bool enableFloatingDamage;

    public Canvas floatingTextPrefab;
    public Canvas floatingTextPlayerPrefab;

    [Header("FX links")]
    public Material empMat;
    public Transform empMainFX;
    public ParticleSystem empElectrizedFX;
    public ParticleSystem tankFireFX;
    public Material invisibilityMat;
    public Material weaponsMat;

    //для скрипта пауза
    [HideInInspector]
    public bool isPauseGame;

    [HideInInspector]
    public int damageGiven = 0;

    public static bool keepTarget;

    private MenuInGame menuInGame;

    public List<EnemyTank> enemies = new List<EnemyTank>();

    void Awake()
    {
        instance = this;

        // Includes the Invisible layer, so the hero still matches heroLayer while on that layer.
        heroLayer = (1 << LayerMask.NameToLayer("Hero")) | (1 << LayerMask.NameToLayer("Invisible"));
        enemyLayer = 1 << LayerMask.NameToLayer("Enemies");
        enemyBullets = 1 << LayerMask.NameToLayer("EnemyBullets");
        maskAutoAimRaycast = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Enemies"));
        maskEnemyAimRaycast = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Hero")) | (1 << LayerMask.NameToLayer("FakeHero"));
    }
    
    /// <summary>
    /// Only instance is cleared; the static masks and isHeroAlive keep their values.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
    }

    void OnEnable()
    {
        //подписываемся на эвент загрузки уровня
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        //проверяем имя текущей сцены, если это сцена Loading, то делаем загруженную сцену активной и создаём игрока
        if (SceneManager.GetActiveScene().name == "Loading")
        {
            // New objects are created in the active scene, so the active scene is switched first
            // to place the spawned hero in the loaded scene rather than in Loading.
            SceneManager.SetActiveScene(scene);
            SpawnPlayer();
        }
    }

    private void SpawnPlayer()
    {
        // Without HeroTanksManager no hero is spawned and isHeroAlive is left unchanged.
        if (HeroTanksManager.instance)
        {
            var prefab = HeroTanksManager.instance.GetPrefabCurrentTank();
            // The HeroTank component is taken from the children of the instantiated prefab;
            // enemies initially aim at the same tank.
            hero = Instantiate(prefab).GetComponentInChildren<HeroTank>();
            enemyTarget = hero;
            isHeroAlive = true;
        }
    }

    public void PauseGame()
    {
        isPauseGame = true;
        // A time scale of 0 freezes deltaTime-driven motion and physics, but Update and OnGUI keep
        // running.
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        isPauseGame = false;
        Time.timeScale = 1;
    }

    public void SpawnFloatingDamageText(Vector3 position, int damage, bool crit = false)
    {
        // The label sits at the hit position, offset by the prefab's own position plus up to 0.5
        // of random X jitter. Only this method adds to damageGiven.
        Text text = Instantiate(floatingTextPrefab, position + floatingTextPrefab.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0f, 0f), floatingTextPrefab.transform.rotation).GetComponentInChildren<Text>();
        text.text = damage.ToString();

        damageGiven += damage;
    }

    public void SpawnPlayerFloatingDamageText(Vector3 position, int damage, bool crit = false)
    {
        Text text = Instantiate(floatingTextPlayerPrefab, position + floatingTextPlayerPrefab.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0f, 0f), floatingTextPlayerPrefab.transform.rotation).GetComponentInChildren<Text>();
        text.text = damage.ToString();
    }

    public void AddEnemies(EnemyTank enemy)
    {
        enemies.Add(enemy);

        RefreshCountEnemiesText();
    }

    public void RemoveEnemies(EnemyTank enemy)
    {
        // Removing an enemy that is not in the list changes nothing, but the label refresh and
        // end-of-level check still run.
        enemies.Remove(enemy);


        RefreshCountEnemiesText();

        if (WavesManager.instance)
        {
            WavesManager.instance.CheckEndWaveEnemies(enemies.Count); 

            if (WavesManager.instance.EndAddedEnemiesToThisLevel() && enemies.Count <= 0)
            {
                Debug.Log("END LEVEL");

                MenuInGame menu = FindObjectOfType<MenuInGame>();
                if (menu)
                {
                    menu.ShowWin();
                }
            }
        }
    }

    private void RefreshCountEnemiesText()
    {
        // The menu is looked up lazily and cached. The lookup repeats while none is found or after
        // the cached menu is destroyed, because a destroyed Unity object compares equal to null.
        if (menuInGame == null)
        {
            menuInGame = FindObjectOfType<MenuInGame>();
        }

        if (menuInGame)
        {
            menuInGame.SetTextCountEnemies(enemies.Count);
        }
    }

    /// <summary>
    /// Builds an empty object at enemyTarget's pose with a kinematic Rigidbody. Its turret is its
    /// own transform and the component is disabled. Only enemyTarget is redirected; hero and
    /// isHeroAlive are not changed. A second call copies the fake object's pose.
    /// </summary>
    public void PlayerIsDestroyed()
    {
        GameObject go = new GameObject();
        go.transform.SetPositionAndRotation(enemyTarget.transform.position, enemyTarget.transform.rotation);

        FakeHeroTank fakeHeroTank = go.AddComponent<FakeHeroTank>();
        fakeHeroTank.rigidBody = go.AddComponent<Rigidbody>();
        fakeHeroTank.rigidBody.isKinematic = true;
        fakeHeroTank.turret = fakeHeroTank.transform;

        fakeHeroTank.enabled = false;

        enemyTarget = fakeHeroTank;

    }
}

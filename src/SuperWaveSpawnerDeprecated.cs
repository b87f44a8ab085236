/*
 * Runs a level's enemy waves. Each wave picks a random WavePreset from its container and spawns
 * its groups at random points on NavMesh triangles of one area. A wave ends when all of its groups
 * are spawned and waveDuration has passed, or when no active enemy remains; a 5 s pause follows
 * before the next wave. Static counters and chest flags are shared with other code through
 * DecreaseActiveEnemiesCounter and ResetValues. The spawn triangles are computed 0.5 s after
 * Start, before the first spawn, which comes after a start delay of 1 s or 5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
public class WavesRandomizerContainer
{
    public float waveDuration = 1;
    public List<WavePreset> randomWavesContainer = new List<WavePreset>();
}

public class SuperWaveSpawner : MonoBehaviour
{
    /// <summary>
    /// Counts enemies alive or waiting to appear: Start seeds it from tanks already in the scene,
    /// Spawn raises it, and DecreaseActiveEnemiesCounter lowers it.
    /// </summary>
    public static int activeEnemies;
    public static SuperWaveSpawner instance = null;

    /// <summary>
    /// Static, so it keeps its value across scene loads until ResetValues sets it to 0.
    /// </summary>
    public static int startWaveIndex = 0;
    public static int currentWaveIndex = 0;
    [HideInInspector] public int lastWaveIndex;
    /// <summary>
    /// True while GroupsSpawner is still placing groups, so the current wave cannot end on time
    /// alone.
    /// </summary>
    private bool waitForGroupSpawner = false;

    public List<WavesRandomizerContainer> waves = new List<WavesRandomizerContainer>();
    [SerializeField] private bool startOnTrigger = false;
    [SerializeField] private bool canCallWin = false;
    [SerializeField] private ParticleSystem spawnFX;

    /// <summary>
    /// NavMesh area index whose triangles serve as spawn places.
    /// </summary>
    [SerializeField] private byte spawnArea = 3;
    private NavMeshTriangulation navMeshData;
    private List<int> spawnAreaTrianglesIndexes = new List<int>();
    /// <summary>
    /// Each triangle's share of the total spawn area, in the same order as
    /// spawnAreaTrianglesIndexes, so together they sum to 1.
    /// </summary>
    private List<float> spawnAreaTrianglesWeight = new List<float>();

    public static bool isGenerateFirstChest = false;
    public static bool isGenerateSecondChest = false;
    [HeaderAttribute("Chest drop in game")]
    public int percentageDropChest1 = 10;
    /// <summary>
    /// Counted from 1, so a value of 3 allows the first chest from currentWaveIndex 2 onward.
    /// </summary>
    public int numberWaveAccessDropChest1 = 3;
    [HideInInspector]
    public float timeSpent = 0;
    public static int killedEnemies = 0;
    [HideInInspector] public float hpMultiplier = 1;
    [HideInInspector] public float damageMultiplier = 1;
    [HideInInspector] public float expMultiplier = 1;

    public static int numberTryRepair = 0;
    private void Awake()
    {
        instance = this;
    }

    public static void ResetValues()
    {
        startWaveIndex = 0;
        isGenerateFirstChest = false;
        isGenerateSecondChest = false;
        numberTryRepair = 0;
        killedEnemies = 0;
    }

    // Use this for initialization
    private void Start()
    {
        if (PlayerManager.instance != null)
        {
            var currentInfo = PlayerManager.instance.GetCurrentLevelInfo();
            hpMultiplier = currentInfo.hpMultiplier;
            damageMultiplier = currentInfo.damageMultiplier;
            expMultiplier = currentInfo.expMultiplier;
        }
        else
        {
            Debug.LogError("PlayerManager instance has no attribute, SuperWaveSpawner", this);
        }
        var enemiesPresents = FindObjectsOfType(typeof(EnemyTank)) as EnemyTank[];
        activeEnemies = enemiesPresents.Length;
        currentWaveIndex = startWaveIndex;
        timeSpent = 0;
        killedEnemies = 0;

        // An empty wave list gives -1, so the wave loop never runs.
        lastWaveIndex = waves.Count - 1;
        Invoke(nameof(NavMeshTriangulateAndExcludeSpawnArea), 0.5f);
        if (!startOnTrigger)
        {
            StartCoroutine(SpawnAllWaves(5f));
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Hero" && startOnTrigger)
        {
            // Removing the box trigger makes the waves start only once.
            Destroy(GetComponent<BoxCollider>());
            StartCoroutine(SpawnAllWaves(1f));
        }
    }

    private IEnumerator SpawnAllWaves(float startWaitTime)
    {
        // Timer adds each frame's deltaTime to timeSpent until it is stopped after the last enemy.
        var timer = Timer();
        StartCoroutine(timer);
        
        WavesProgressBar.MoveWaveProgressBarTo(currentWaveIndex);
        yield return new WaitForSeconds(startWaitTime);
        var menu = FindObjectOfType<MenuInGame>();
        // Starts at currentWaveIndex, so a non-zero startWaveIndex skips the earlier waves.
        for (int w = currentWaveIndex; w <= lastWaveIndex; w++)
        {
            currentWaveIndex = w;
            Debug.Log("start wave " + currentWaveIndex + ", next wave in " + waves[w].waveDuration + "s");
            var thisWave = waves[w].randomWavesContainer[Random.Range(0, waves[w].randomWavesContainer.Count)];
            Debug.Log("loading preset " + thisWave.name + ", weight: " + thisWave.waveWeight);
            WavesProgressBar.ContinueWaveProgressBar();
            // GroupsSpawner runs up to its first yield right away, so the first group's spawns
            // already raise activeEnemies before the check below.
            StartCoroutine(GroupsSpawner(thisWave));
            float nextWaveSpawnTime = Time.time + waves[w].waveDuration;
            // For example, with waveDuration 30 and every enemy killed at 12 s, the loop exits
            // right away and the next wave follows after the 5 s pause.
            while ((waitForGroupSpawner || Time.time < nextWaveSpawnTime) && activeEnemies > 0)
            {
                yield return new WaitForSeconds(1f);
            }

            WavesProgressBar.StopWaveProgressBar();
            WavesProgressBar.MoveWaveProgressBarTo(currentWaveIndex+1);
            yield return new WaitForSeconds(5);
        }
        while (activeEnemies > 0)
        {
            yield return new WaitForSeconds(1f);
        }
        StopCoroutine(timer);
        if (canCallWin)
        {
            // menu is looked up once, after the start delay; nothing is shown when canCallWin is
            // false.
            menu.ShowWin();
        }
    }

    private IEnumerator GroupsSpawner(WavePreset thisWave)
    {
        waitForGroupSpawner = true;
        for (int g = 0; g < thisWave.presetGroups.Count; g++)
        {
            Debug.Log("wave " + currentWaveIndex + ", group " + g);
            foreach (var presetSlot in thisWave.presetGroups[g].presetGroup)
            {
                SpawnTanksFromWaveGroup(presetSlot.tank, presetSlot.count);
            }
            
            var nextGroupSpawnTime = Time.time + thisWave.presetGroups[g].groupSpawnPauseTime;
            // There is no pause after the last group, and a pause ends early once activeEnemies
            // reaches 0.
            if (g != thisWave.presetGroups.Count - 1)
            {
                while (activeEnemies > 0 && Time.time < nextGroupSpawnTime)
                {
                    yield return new WaitForSeconds(1);
                }
            }
        }
        waitForGroupSpawner = false;
    }

    private IEnumerator Timer()
    {
        while (true)
        {
            timeSpent += Time.deltaTime;
            yield return null;
        }
    }

    private void SpawnTanksFromWaveGroup(EnemyTank enemy, int count)
    {
        for (int c = 0; c < count; c++)
        {
            var position = RandomSpawnPoint();
            Instantiate(spawnFX, position, Quaternion.identity);
            StartCoroutine(Spawn(enemy, position));
        }
    }

    IEnumerator Spawn(EnemyTank enemyPrefab, Vector3 position)
    {
        // The counter rises before the 1 s delay, so tanks that are scheduled but not yet created
        // still hold the wave open.
        IncreaseActiveEnemiesCounter();
        yield return new WaitForSeconds(1f);
        EnemyTank tank = Instantiate(enemyPrefab, position, Quaternion.identity);
        // The int casts truncate: a startHealth of 150 with multiplier 1.25 becomes 187.
        tank.startHealth = (int)(tank.startHealth * hpMultiplier);
        tank.deadExpirience = (int)(tank.deadExpirience * expMultiplier);
        tank.damageMultiplier = (tank.damageMultiplier * damageMultiplier);
    }

    private void NavMeshTriangulateAndExcludeSpawnArea()
    {
        navMeshData = NavMesh.CalculateTriangulation();
        float totalArea = 0;
        for (int i = 0; i < navMeshData.areas.Length; i++)
        {
            if (navMeshData.areas[i] == spawnArea)
                spawnAreaTrianglesIndexes.Add(i);
        }

        foreach (int areaTri in spawnAreaTrianglesIndexes)
        {
            // indices holds three entries per triangle, so triangle i uses entries 3i, 3i+1 and
            // 3i+2.
            var p0 = navMeshData.vertices[navMeshData.indices[areaTri * 3]];
            var p1 = navMeshData.vertices[navMeshData.indices[areaTri * 3 + 1]];
            var p2 = navMeshData.vertices[navMeshData.indices[areaTri * 3 + 2]];
            var cross = Vector3.Cross(p0 - p1, p0 - p2);
            // Half of |cross.y| is the triangle's area projected onto the XZ plane; for (0,0,0),
            // (2,0,0), (0,0,2) the cross product is (0,-4,0), giving an area of 2.
            var area = Mathf.Abs(cross.y) * 0.5f;
            spawnAreaTrianglesWeight.Add(area);
            totalArea += area;
        }

        for (int i = 0; i < spawnAreaTrianglesWeight.Count; i++)
        {
            spawnAreaTrianglesWeight[i] = spawnAreaTrianglesWeight[i] / totalArea;
        }
    }

    private Vector3 RandomSpawnPoint()
    {
        int spawnTriangle = 0;
        float cumulativeWeight = 0;
        // Roulette pick: with weights 0.2, 0.5, 0.3 and a roll of 0.6, the running sums are 0.2
        // and 0.7, so the second triangle wins. If nothing is picked, spawnTriangle stays 0, the
        // mesh's first triangle.
        float roll = Random.value;
        for (int i = 0; i < spawnAreaTrianglesWeight.Count; i++)
        {
            cumulativeWeight += spawnAreaTrianglesWeight[i];
            if (cumulativeWeight >= roll)
            {
                spawnTriangle = spawnAreaTrianglesIndexes[i] * 3;
                break;
            }
        }

        // The first Lerp picks a point on edge p0-p1, and the second moves it toward p2; the
        // result always lies inside the triangle, though not evenly spread.
        var spawnPosition = Vector3.Lerp(navMeshData.vertices[navMeshData.indices[spawnTriangle]],
            navMeshData.vertices[navMeshData.indices[spawnTriangle + 1]], Random.value);
        spawnPosition = Vector3.Lerp(spawnPosition, navMeshData.vertices[navMeshData.indices[spawnTriangle + 2]],
            Random.value);

        return spawnPosition;
    }

    void IncreaseActiveEnemiesCounter()
    {
        activeEnemies++;
    }

    /// <summary>
    /// Other code calls this when an enemy dies; it also tries to drop a chest at that position.
    /// </summary>
    public static void DecreaseActiveEnemiesCounter(Transform tr)
    {
        killedEnemies += 1;
        activeEnemies--;
        Debug.Log("enemies left: " + activeEnemies);
        TryDropChest (tr.position);
    }

    private static void TryDropChest(Vector3 pos)
    {
        // First chest: once per run, from the access wave on, with a percentage chance. Its flag
        // is set even without a prefab, and the return means one kill drops at most one chest.
        if (!isGenerateFirstChest && currentWaveIndex >= instance.numberWaveAccessDropChest1 - 1
                                  && Random.Range (0, 100) < instance.percentageDropChest1) {
            isGenerateFirstChest = true;
            if (DropBonusesManager.instance.chestInGamePrefab) {
                var chest = Instantiate(DropBonusesManager.instance.chestInGamePrefab);
                chest.transform.position = pos;
                return;
            }
        }
        // Second chest: the first kill during the last wave that reaches here, so after a
        // first-chest drop it waits for a later kill.
        if (!isGenerateSecondChest && currentWaveIndex == instance.lastWaveIndex) {
            isGenerateSecondChest = true;
            if (DropBonusesManager.instance && DropBonusesManager.instance.chestInGamePrefab) {
                var chest = Instantiate(DropBonusesManager.instance.chestInGamePrefab);
                chest.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Returns 0, 1 or 2, one for each chest flag that is set.
    /// </summary>
    public static int GetCountChestDroped()
    {
        var count = 0;
        if (isGenerateFirstChest)
        {
            count += 1;
        }
        if (isGenerateSecondChest)
        {
            count += 1;
        }
        return count;
    }
}

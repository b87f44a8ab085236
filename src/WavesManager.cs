using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Класс управляющий волнами, отвечает за генерацию вражеских волн, добавления врагов на поле из волн, 
/// переход на следующие волны и окончание волн на уровне.
/// </summary>
public class WavesManager : MonoBehaviour
{
    //для оптимизации
    public static WavesManager instance;

    [HideInInspector]
    public int levelNumber = 1;

    [HideInInspector]
    public int waveNumber = 1;

    [HideInInspector]
    public int maxWaves = 1;

    //Power present for each level
    public float[] powerLevels;

    //Time after last enemy spawn for next wave
    public float delayNextWaveAfterLastEnemySpawn = 30;

    //Time after last enemy death for next wave
    public float delayNextWaveAfterLastEnemyDead = 5;

    //Time interval in respawn for next tank
    public float intervalBetweenTanks = 0.2f;

    //Power increase with each next wave
    public float constUpPowerWave = 1.5f;

    //Current power wave
    private float powerWave;

    public Animator currentWaveAnimator;
    public Text currentWaveText;

    private NewRespawnEnemies[] respawnes;
    private List<EnemyInfo> generateEnemies;
    private int indexRespawn;      

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        if (PlayerManager.instance)
        {
            levelNumber = PlayerManager.instance.GetCurrentLevel();
            waveNumber = 1;
            maxWaves = PlayerManager.instance.GetCountWavesInLevel(levelNumber);
            Debug.Log("levelNumber = " + levelNumber + "     waveNumber = " + waveNumber + "     maxWaves = " + maxWaves);
        }

        //стартуем
        Invoke("StartWave", 0.2f);
    }

    /// <summary>
    /// Generate next wave
    /// </summary>
    public void GenerateWave(int lvl, int wave)
    {
        levelNumber = lvl;
        waveNumber = wave;

        //Вычисление стоимости всех вражеских танков для волны
        powerWave = GetLevelPower() * Mathf.Pow(constUpPowerWave, waveNumber - 1);

        EnemiesManager.instance.SetLevelTanks(levelNumber);
        EnemiesManager.instance.CalculateTankLimits(powerWave, levelNumber, waveNumber);
    }

    /// <summary>
    /// Return current power wave
    /// </summary>
    /// <returns></returns>
    public float GetPowerWave()
    {
        return powerWave;
    }

    /// <summary>
    /// Get power for current level
    /// </summary>
    /// <returns></returns>
    public float GetLevelPower()
    {
        if (levelNumber >= 1 && levelNumber <= powerLevels.Length)
        {
            return powerLevels[levelNumber - 1];
        }
        return 0;
    }

    public List<EnemyInfo> GetAvailableEnemies()
    {
        List<EnemyInfo> availableTanks = new List<EnemyInfo>();

        //Удаляем все танки недоступные на текущем левеле (не учитывать бонусы)
        foreach (var enemy in EnemiesManager.instance.enemies)
        {
            if (enemy.accessOnLevel < levelNumber)
            {
                if (enemy.tankLimit > 0)
                {
                    //если танк доступен на текущем уровене и число танков в волне больше 0 - добавляем его в список
                    availableTanks.Add(enemy);
                    continue;
                }
            }
            else if (enemy.accessOnLevel == levelNumber)
            {
                if (enemy.accessOnWaveInLevel <= waveNumber)
                {
                    if (enemy.tankLimit > 0)
                    {
                        //если танк доступен на текущем уровене и числ торетов в волне больше 0 - добавляем его в список
                        availableTanks.Add(enemy);
                        continue;
                    }
                }
                else
                {
                    //если танк не доступен - убираем из списка
                    continue;
                }
            }
        }
        return availableTanks;
    }

    /// <summary>
    /// Generate wave from enemies
    /// </summary>
    /// <param name="enemies"></param>
    /// <returns></returns>
    public List<EnemyInfo> GetWaveEnemies(List<EnemyInfo> enemies)
    {
        //Result list
        List<EnemyInfo> result = new List<EnemyInfo>();

        //Вычисление суммы всех весов вражеских танков для волны
        int sumWeights = 0;
        foreach (var enemy in enemies)
        {
            sumWeights += (int)enemy.weightForSample;
        }

        while (enemies.Count > 0 && powerWave > 0)
        {
            //Выбор рандомного вражеского танка для волны 
            EnemyInfo enemy = GetRandomEnemy(enemies, sumWeights);

            if (enemy != null)
            {
                //добавляем турет в игру
                if (powerWave - enemy.powerTank >= 0)
                {
                    powerWave -= enemy.powerTank;
                    enemy.tankLimit--;
                    result.Add(enemy);

                    if (enemy.tankLimit <= 0)
                    {
                        enemies.Remove(enemy);
                    }
                }
                else
                {
                    //Удаляет танк, если его нельзя добавить в волну не превышая стоимости волны
                    enemies.Remove(enemy);
                }
                continue;
            }

            //no enemy left has a weight to be picked by
            if (!enemies.Exists(e => (int)e.weightForSample > 0))
            {
                break;
            }
        }

        return result;
    }

    private EnemyInfo GetRandomEnemy(List<EnemyInfo> enemies, int sumWeights)
    {
        int rnd = Random.Range(0, sumWeights);

        sumWeights = 0;
        foreach (var enemy in enemies)
        {
            sumWeights += (int)enemy.weightForSample;

            if (rnd < sumWeights)
            {
                return enemy;
            }
        }
        return null;
    }

    /// <summary>
    /// Invoke started enemy spawn wave (by default with delay)
    /// </summary>
    public void StartWave()
    {
        GenerateWave(levelNumber, waveNumber);

        indexRespawn = 0;
                                
        //Получаем доступные тталки начнного уровня
        List<EnemyInfo> availableEnemies = GetAvailableEnemies();

        //случайным образом выбираем танки для волны (без учета бонусов и карт)
        generateEnemies = GetWaveEnemies(availableEnemies);

        respawnes = FindObjectsOfType<NewRespawnEnemies>();

        RefreshMenuView();

        //спавним врага из волны
        AddEnemy();
    }

    /// <summary>
    /// Added enemy from wave on the level
    /// </summary>
    private void AddEnemy()
    {
        //если есть враги и респаун точки
        if (respawnes != null && respawnes.Length > indexRespawn && generateEnemies.Count > 0)
        {
            NewRespawnEnemies respawn = respawnes[indexRespawn];
            EnemyInfo enemyInfo = generateEnemies[0];
            generateEnemies.RemoveAt(0);
            if (enemyInfo.prefab)
            {
                EnemyTank tank = Instantiate(enemyInfo.prefab);
                tank.SetParams(enemyInfo);

                NavMeshAgent agent = tank.GetComponent<NavMeshAgent>();
                if (agent)
                {
                    agent.enabled = false;
                }
                tank.transform.position = new Vector3(respawn.GetStartPosition().x, tank.transform.position.y, respawn.GetStartPosition().z);
                if (agent)
                {
                    agent.enabled = true;
                }

                indexRespawn++;
                if (indexRespawn >= respawnes.Length)
                {
                    indexRespawn = 0;
                }
            }
            else
            {
                Debug.Log("enemy name = " + enemyInfo.name + "     prefab = " + enemyInfo.prefab);
            }
            Invoke("AddEnemy", intervalBetweenTanks);
        }
        // если волны закончились
        else
        {
            //если были добавлены не все враги, начинаем закидывать по таймеру
            if (waveNumber < maxWaves)
            {
                waveNumber++;
                CancelInvoke("StartWave");
                Invoke("StartWave", delayNextWaveAfterLastEnemySpawn);
                Debug.Log("StartWave 1 variant = " + waveNumber);
            }
            //подходит к концу последняя волна, используем переменные которые будут проверятся 
            //в методе обработчике ONDie в EnemyTank
            else
            {
                waveNumber++;
            }
        }
    }

    /// <summary>
    /// like ONDieTank method in EnemyTank class
    /// </summary>
    /// <param name="count"></param>
    public void CheckEndWaveEnemies(int count)
    {
        if (generateEnemies.Count <= 0 && count <= 0 && waveNumber <= maxWaves)
        {
            CancelInvoke("StartWave");
            Invoke("StartWave", delayNextWaveAfterLastEnemyDead);
            Debug.Log("StartWave 2 variant = " + waveNumber);
        }
    }

    /// <summary>
    /// View text for starting next wave
    /// </summary>
    private void RefreshMenuView()
    {
        //если есть текстовый объект
        if (currentWaveAnimator)
        {
            //запускаем анимацию
            currentWaveAnimator.SetTrigger("Show");
        }
        if (currentWaveText)
        {
            currentWaveText.text = "WAVE " + waveNumber;
        }
    }

    /// <summary>
    ///waveNumber может быть увеличен после последней волны
    /// </summary>
    /// <returns></returns>
    public bool EndAddedEnemiesToThisLevel()
    {
        return waveNumber > maxWaves && generateEnemies.Count <= 0;
    }
}

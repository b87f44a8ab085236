/*
 * Drives the game through the host's scenes with the commands a user would give (click, hold,
 * release, drag, wait, screen, objects) and checks both the text those commands print and the live
 * objects they leave behind. Most tests begin in Battle, which starts on a fresh save and enters a
 * chosen level with a chosen tank. ClearField empties the field so that a single enemy can be
 * placed and watched on its own. WaitUntil advances one second at a time until a condition holds.
 * Play keeps one running session: Run starts it and each More continues it, so a test's steps
 * depend on the state its earlier steps left behind.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The battle's jobs, each through the host's scenes and a user's commands, and the rules they rest on.</summary>
public class BattleTests
{
    /// <summary>
    /// The hero of whichever battle is currently loaded; read it again after each scene change,
    /// because a new battle has a new hero.
    /// </summary>
    static HeroTank Hero => GameManager.instance.hero;

    /// <summary>From the hub's start into a battle on the level of that number with that tank.</summary>
    static string Battle(int level, string tank, params string[] then)
    {
        // A fresh save folder keeps progress, currency and completed levels from leaking between
        // tests.
        Play.NewSaveFolder();
        Play.Run("wait 5", "click PlayButton", "wait 1");
        // Level and tank must be set before BattleButton is clicked, because the battle reads them
        // as it loads.
        PlayerManager.instance.SetCurrentLevel(level);
        PlayerManager.instance.garage.selectedPlayTankId = tank;
        // Only this output is returned, not the hub's, so callers can search it for what the
        // battle itself logged.
        return Play.More(new[] { "click BattleButton", "wait 1" }.Concat(then).ToArray());
    }

    /// <summary>
    /// Finds every loaded object of type T in any scene. It is called again after each wait,
    /// because objects come and go.
    /// </summary>
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>Stops the level's spawners and takes its enemies and bullets off the field.</summary>
    static void ClearField()
    {
        // Stopping the coroutines halts all three kinds of spawner, so no new enemies arrive while
        // a test places its own.
        foreach (MonoBehaviour spawner in All<SuperWaveSpawner>().Concat<MonoBehaviour>(All<tankSpawner>()).Concat(All<TankSpawnerZenmeza>()))
            spawner.StopAllCoroutines();
        foreach (RespawnEnemies respawn in All<RespawnEnemies>())
            respawn.enabled = false;
        // Destroys enemies and bullets together, so a shot still in flight cannot hit the enemy
        // the test places next.
        foreach (GameObject go in All<EnemyTank>().Select(e => e.gameObject).Concat(All<BaseBullet>().Select(b => b.gameObject)))
            Object.Destroy(go);
    }

    /// <summary>Waits a second at a time, at most max seconds, until done.</summary>
    static string WaitUntil(System.Func<bool> done, int max)
    {
        // Collects the output of every wait, so a caller can look for lines that were logged while
        // it waited.
        string output = string.Empty;
        // The condition is checked before each wait, so if it already holds this returns at once
        // with an empty string. It never asserts; callers assert after it returns.
        for (int i = 0; i < max && !done(); i++)
            output += Play.More("wait 1");
        return output;
    }

    [Fact]
    public void ABattleLoadsTheLevelAndMenuWithTheChosenTankAtItsLevel()
    {
        Play.NewSaveFolder();
        Play.Run("wait 5", "click PlayButton", "wait 1");
        PlayerManager.instance.GetTankData("Tank1").level = 3;
        // Splitting on "> screen" gives the text before the first screen in [0], the screen 0.1 s
        // after the click in [1], and the screen one second later in [2].
        string[] screens = Play.More("click BattleButton", "wait 0.1", "screen", "wait 1", "screen").Split("> screen");

        Assert.Contains("\"Loading...\"", screens[1]);
        Assert.True(SceneManager.GetSceneByName("Level1").isLoaded && SceneManager.GetSceneByName("InGameMenu").isLoaded);
        TankInfo info = HeroTanksManager.instance.GetTankInfo("Tank1");
        // Level 3 was set on Tank1's data before the battle began, so health and power must both
        // be read at level 3, not level 1.
        Assert.Equal((int)HeroTanksManager.instance.GetTankHealth(info, 3), Hero.currentHealth);
        // Power is stored in hundredths: 150 power would give an attack factor of 1.5, checked to
        // three decimals.
        Assert.Equal(HeroTanksManager.instance.GetTankPower(info, 3) / 100f, Hero.heroParams.koefAttackDamage, 3);
        Assert.Contains("HealthBar 100%", screens[2]);
        Assert.Contains("EnergyBar", screens[2]);
        Assert.Contains("\"0\"", screens[2]);
        Assert.Contains("\"Repair\"", screens[2]);
        // Level 1 offers no second skill and no level-up button; the waves test expects
        // Skill2Button to appear on level 2.
        Assert.DoesNotContain("Skill2Button", screens[2]);
        Assert.DoesNotContain("LevelUpButton", screens[2]);
    }

    [Fact]
    public void TheJoystickDrivesAndTurnsTheHero()
    {
        // A drag of (100, 0) points the stick east, so the hero moves toward +x and faces a yaw of
        // 90 degrees.
        Battle(1, "Tank1", "drag Joystick 100 0", "wait 1");
        Assert.True(Hero.transform.position.x > 3);
        Assert.Equal(90, Hero.transform.eulerAngles.y, 0);

        Play.More("release Joystick", "wait 1");
        Vector3 stopped = Hero.transform.position;
        // A drag of (0, -100) points south: after two seconds the hero is more than 3 units
        // further toward -z and faces 180 degrees.
        Play.More("wait 1", "drag Joystick 0 -100", "wait 2", "release Joystick");
        Assert.True(Hero.transform.position.z < stopped.z - 3);
        Assert.Equal(180, Hero.transform.eulerAngles.y, 0);

        // Driven on at the wall east of there (x 9 to 15), it stops in front of it.
        Play.More("drag Joystick 100 0", "wait 2", "release Joystick");
        // The hero stops one to two units short of the wall's edge at x 9 and stays on the ground
        // at y 0.
        Assert.InRange(Hero.transform.position.x, 7f, 8f);
        Assert.Equal(0f, Hero.transform.position.y, 3);
    }

    [Fact]
    public void HoldingFireShootsAtTheClosestEnemyWhileEnergyLasts()
    {
        Battle(1, "Tank1");
        // The turret turns to the closest enemy in sight.
        System.Func<bool> aimed = () => Hero.closestTarget != null && Hero.closestTarget.GetComponent<EnemyTank>() != null
            && Vector3.Angle(Hero.turret.forward, Hero.closestTarget.position - Hero.turret.position) < 10;
        // Gives the turret up to 20 seconds to turn within 10 degrees of its target before firing
        // begins.
        WaitUntil(aimed, 20);
        Assert.True(aimed());
        Transform target = Hero.closestTarget;
        Play.More("hold FireButton", "wait 0.4");

        Assert.Equal(0.2f, Hero.reloadDuration, 3);
        // After 0.4 s of holding fire, more than 50 energy has gone, so each shot costs energy.
        Assert.True(Hero.heroParams.currentEnergy < Hero.heroParams.maxEnergy - 50);
        Play.More("wait 2");
        // The target is either destroyed or left with less than 20 health after two more seconds
        // of fire.
        Assert.True(target == null || target.GetComponent<EnemyTank>().currentHealth < 20);

        Play.More("release FireButton", "wait 2");
        // Two seconds after release, energy is back at its maximum.
        Assert.Equal(Hero.heroParams.maxEnergy, Hero.heroParams.currentEnergy);

        // An enemy behind a wall is not aimed at, though it is the only one near.
        EnemyTank kind = All<EnemyTank>().First();
        ClearField();
        Hero.transform.position = new Vector3(4, 0, -10);
        EnemyTank hidden = Object.Instantiate(kind, new Vector3(18, 0, -10), Quaternion.identity);
        Play.More("wait 0.1");
        // Applying the emp effect after the enemy's first frame holds it at x 18, so it cannot
        // come out from behind the wall while the test waits.
        hidden.AddStatusEffect(5, EnemyTank.StatusEffect.emp);
        Play.More("wait 1");
        Assert.Null(Hero.closestTarget);
    }

    [Fact]
    public void EachGunShootsItsOwnPatternAndBullet()
    {
        var volleys = new Dictionary<string, string>();
        for (int tank = 1; tank <= 9; tank++)
        {
            // Tanks 1 to 8 each carry their own gun. The ninth pass takes Tank8 again and swaps in
            // the first drop weapon's gun, so nine guns are covered.
            Battle(1, "Tank" + System.Math.Min(tank, 8));
            if (tank == 9)
                Hero.SetGun(DropBonusesManager.instance.dropWeapons[0].gun);
            // 0.12 s is enough time for a single volley, so the count of bullets gives the number
            // of bullets in that volley.
            Play.More("hold FireButton", "wait 0.12");
            BaseBullet[] bullets = All<BaseBullet>();
            // Each result is keyed by the gun's type. Single() fails if one volley mixes bullet
            // types, for example "6 BaseBullet" for ShotGun.
            volleys[Hero.gun.GetType().Name] = bullets.Length + " " + bullets.Select(b => b.GetType().Name).Distinct().Single();
        }

        Assert.Equal("1 BaseBullet", volleys["OneGun"]);
        Assert.Equal("2 BaseBullet", volleys["DoubleGun"]);
        Assert.Equal("3 BaseBullet", volleys["TripleGun"]);
        Assert.Equal("6 BaseBullet", volleys["ShotGun"]);
        Assert.Equal("2 BaseBullet", volleys["BrowningGun"]);
        Assert.Equal("1 ExplosionBullet", volleys["ExplosiveGun"]);
        Assert.Equal("1 GaussBullet", volleys["GaussCannonGun"]);
        Assert.Equal("1 TimeDelayGrenade", volleys["GrenadeLaucher"]);
        Assert.Equal("1 HomingMissile", volleys["SeekerRocketsGun"]);

        // A missile that meets two tanks at once explodes once, and hurts each of them once.
        EnemyTank kind = All<SuperWaveSpawner>().SelectMany(w => w.waves).SelectMany(w => w.randomWavesContainer).SelectMany(p => p.presetGroups).SelectMany(g => g.presetGroup).First().tank;
        Play.More("release FireButton");
        ClearField();
        // Both enemies are spawned on the same point, so one explosion must reach them both at
        // once.
        EnemyTank[] pair = { Object.Instantiate(kind, new Vector3(0, 0, 10), Quaternion.identity), Object.Instantiate(kind, new Vector3(0, 0, 10), Quaternion.identity) };
        Play.More("wait 0.1");
        foreach (EnemyTank enemy in pair)
        {
            enemy.AddStatusEffect(5, EnemyTank.StatusEffect.emp);
            // With 1000 health neither enemy can die from the hit, so each loss can be compared
            // with the bullet's damage exactly.
            enemy.currentHealth = 1000;
        }
        // Hero.gun is still the gun the ninth pass set. Its bullet prefab is placed 1 unit above
        // the pair, so it meets both enemies within 0.1 s.
        Object.Instantiate(Hero.gun.bulletPrefab, new Vector3(0, 1, 10), Quaternion.identity);
        Play.More("wait 0.1");
        Assert.All(pair, enemy => Assert.Equal(1000 - Hero.gun.bulletPrefab.damage, enemy.currentHealth));
    }

    [Fact]
    public void TheCameraFollowsTheHero()
    {
        Battle(1, "Tank1", "drag Joystick 0 100", "wait 2", "release Joystick", "wait 1");
        CameraFollow rig = All<CameraFollow>().Single();
        Assert.True(Hero.transform.position.z > 5);
        // The rig sits within 0.5 units of the hero after it has moved more than 5 units north,
        // and the main camera hangs from the rig.
        Assert.True((rig.transform.position - Hero.transform.position).magnitude < 0.5f);
        Assert.Same(rig.transform, Camera.main.transform.parent);
    }

    [Fact]
    public void EveryEnemyKindFindsTheHeroAndHurtsIt()
    {
        var hurt = new List<string>();
        // Level 1's presets and the arena's spawners hold every kind between them.
        foreach (int level in new[] { 1, 3 })
        {
            // Level 1 uses SuperWaveSpawner presets and level 3 uses the arena's spawners;
            // together the two lists give the expected twelve types.
            Battle(level, "Tank1");
            var kinds = new List<EnemyTank>();
            foreach (SuperWaveSpawner waves in All<SuperWaveSpawner>())
            {
                waves.StopAllCoroutines();
                kinds.AddRange(waves.waves.SelectMany(w => w.randomWavesContainer).SelectMany(p => p.presetGroups).SelectMany(g => g.presetGroup).Select(s => s.tank));
            }
            foreach (tankSpawner spawner in All<tankSpawner>())
            {
                spawner.StopAllCoroutines();
                kinds.AddRange(new[] { spawner.enemy1, spawner.enemy2, spawner.enemy3, spawner.enemy4, spawner.enemy5 }.Select(e => e.GetComponent<EnemyTank>()));
            }
            foreach (TankSpawnerZenmeza spawner in All<TankSpawnerZenmeza>())
            {
                spawner.StopAllCoroutines();
                kinds.AddRange(new[] { spawner.enemy1, spawner.enemy2, spawner.enemy3, spawner.enemy4 }.Select(e => e.GetComponent<EnemyTank>()));
            }
            foreach (RespawnEnemies respawn in All<RespawnEnemies>())
            {
                respawn.enabled = false;
                kinds.Add(respawn.enemyPrefab);
            }
            // Where is evaluated lazily, once per kind, inside the loop. A second prefab of a type
            // that has already hurt the hero, in this pass or on the earlier level, is therefore
            // skipped.
            foreach (EnemyTank kind in kinds.Where(k => !hurt.Contains(k.GetType().Name)).Distinct())
            {
                ClearField();
                Play.More("wait 1");
                // Health is reset before each kind, so any drop below heroParams.health can only
                // come from this one enemy.
                Hero.currentHealth = Hero.heroParams.health;
                EnemyTank enemy = Object.Instantiate(kind, new Vector3(0, 0, 16), Quaternion.identity);
                WaitUntil(() => Hero.currentHealth < Hero.heroParams.health, 30);
                // A kind counts only if the hero was hurt and the enemy either moved more than 0.5
                // units from where it spawned or no longer exists, so it has to reach the hero,
                // not merely shoot from where it stands.
                if (Hero.currentHealth < Hero.heroParams.health && (enemy == null || (enemy.transform.position - new Vector3(0, 0, 16)).magnitude > 0.5f))
                    hurt.Add(kind.GetType().Name);
            }
        }

        Assert.Equal(new[] { "ArtemisTankEnemy", "ChargeBoss", "DamageDealerEnemyTank", "DamageDealerEnemyTankArena", "DynamiteTruckEnemy",
            "FastAndSmallEnemyTank", "GeneralEnemyTank", "GeneralEnemyTankArena", "MeleeEnemyTank", "MissileEnemyTank", "SimpleTankEnemy", "SniperTankEnemy" },
            hurt.OrderBy(n => n, System.StringComparer.Ordinal));
    }

    [Fact]
    public void KillsLowerTheCountRaiseExpAndDropBonusesChestsAndWrecksByTheirChances()
    {
        Battle(1, "Tank1");
        // Chances of 100 make the first kill drop both a bonus and a chest, so the single-object
        // asserts below cannot depend on chance.
        DropBonusesManager.instance.percentageDropBonus = 100;
        SuperWaveSpawner.instance.percentageDropChest1 = 100;
        SuperWaveSpawner.instance.numberWaveAccessDropChest1 = 1;
        // Fire is held until the first kill, then a screen is taken so the enemy counter shown can
        // be checked.
        string output = Play.More("hold FireButton") + WaitUntil(() => SuperWaveSpawner.killedEnemies == 1, 30) + Play.More("screen");

        Assert.Contains("destroy SimpleTank(Clone)", output);
        Assert.Single(All<ChestInGame>());
        Assert.Single(All<TankScrapGenerator>());
        Assert.True(All<BaseDropBonus>().Length == 1);
        Assert.True(All<HeroInGameUI>().Single().percentageLevelBar.fillAmount > 0);
        // The HUD counter shows how many enemies are left, quoted exactly as GameManager counts
        // them.
        Assert.Contains("\"" + GameManager.instance.enemies.Count + "\"", Play.LastScreen(output));

        DropBonusesManager.instance.percentageDropBonus = 0;
        // With the bonus chance at 0, the second kill adds a wreck but no bonus, and the hero's
        // level reaches 2.
        WaitUntil(() => SuperWaveSpawner.killedEnemies == 2, 30);
        Assert.True(All<BaseDropBonus>().Length == 1);
        Assert.Equal(2, All<TankScrapGenerator>().Length);
        Assert.Equal("2", All<HeroInGameUI>().Single().levelText.text);
    }

    [Fact]
    public void SuperWaveSpawnerWavesFollowThePresetsAndTheBarAndTheWinComesOnce()
    {
        Battle(1, "Tank1", "hold FireButton");
        Hero.heroParams.isImmortal = true;
        float bar = All<MenuInGame>().Single().waveProgressBarImage.fillAmount;
        string output = Play.More("wait 20");
        // The wave bar rises during 20 seconds of fire, so it tracks kills or time within the
        // wave.
        Assert.True(All<MenuInGame>().Single().waveProgressBarImage.fillAmount > bar);
        output += WaitUntil(() => All<WinUI>().Length > 0, 120) + Play.More("wait 5");

        Assert.Contains("loading preset Scouts", output);
        Assert.Matches("loading preset (Raiders|Flankers)", output);
        Assert.Contains("loading preset Heavies", output);
        // Five seconds after the win screen appears, the completion line has still been logged
        // only once.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "Level => Level1; CountChestDroped"));
        Assert.Equal(1, PlayerManager.instance.GetCountCompleteLevels());
        Assert.Equal(2, PlayerManager.instance.GetCurrentLevel());
    }

    [Fact]
    public void WavesManagerWavesShowTheirNumberAndKeepToTheirPowerBudget()
    {
        // Play goes back to the hub through the pause menu, so level 2 is started from the hub
        // with the same save.
        Battle(1, "Tank1", "wait 5", "click PauseButton", "click PauseMenuButton", "wait 3");
        PlayerManager.instance.SetCurrentLevel(2);
        string output = Play.More("click PlayButton", "wait 1", "click BattleButton", "wait 1", "screen", "objects");
        Assert.Contains("\"WAVE 1\"", Play.LastScreen(output));
        Assert.Equal(0, All<MenuInGame>().Single().waveProgressBarImage.fillAmount);
        var wave = System.Text.RegularExpressions.Regex.Match(output, @"WavesManager \[WavesManager, EnemiesManager\] at \(0.0, 0.0, 0.0\) wave (\d) of 5 budget (\d+)");
        // The budget grows by 20% a wave, rounded: wave 1 gives 300 and wave 2 gives round(360) =
        // 360.
        Assert.Equal(Mathf.RoundToInt(300 * Mathf.Pow(1.2f, int.Parse(wave.Groups[1].Value) - 1)), int.Parse(wave.Groups[2].Value));
        Assert.True(All<EnemyTank>().Length > 0);
        Assert.Contains("Skill2Button", Play.LastScreen(output));

        UnityEngine.UI.Text label = WavesManager.instance.currentWaveText;
        Hero.heroParams.isImmortal = true;
        Play.More("hold FireButton");
        WaitUntil(() => label.text == "WAVE 2", 60);
        Assert.Equal("WAVE 2", label.text);
        Assert.Contains(" wave 2 of 5 ", Play.More("wait 3", "objects"));
        // The Show trigger fires once per wave: once for wave 1 and once for wave 2.
        Assert.Equal(2, WavesManager.instance.currentWaveAnimator.setTriggers.Count(t => t == "Show"));
    }

    [Fact]
    public void TheBossChargesItsWholeDistanceAndAgainAfterBlindness()
    {
        Battle(3, "Tank1");
        ClearField();
        Hero.heroParams.isImmortal = true;
        ChargeBoss prefab = All<RespawnEnemies>().Select(r => r.enemyPrefab).OfType<ChargeBoss>().First();
        // inCharge is private, so it is read by reflection to tell when the boss is winding up or
        // charging.
        System.Func<ChargeBoss, bool> inCharge = b => (bool)typeof(ChargeBoss).GetField("inCharge", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(b);

        // Away from the origin, rooted, it goes the whole charge distance.
        Hero.transform.position = new Vector3(-10, 0, -20);
        ChargeBoss boss = Object.Instantiate(prefab, new Vector3(-20, 0, -20), Quaternion.identity);
        Play.More("wait 0.1");
        boss.AddStatusEffect(5, EnemyTank.StatusEffect.emp);
        // The emp effect roots the boss, so only the charge can move it: from x -20, toward +x, by
        // chargeDistance, within ±1.
        boss.chargeSkill.Activate(new Vector2(1, 0));
        Play.More("wait 2");
        Assert.InRange(boss.transform.position.x, -20 + boss.chargeSkill.chargeDistance - 1, -20 + boss.chargeSkill.chargeDistance + 1);
        Object.Destroy(boss.gameObject);

        // Blinded in its wind-up, it moves and shoots again, and once it sees again it charges again.
        Hero.transform.position = new Vector3(-8, 0, 0);
        boss = Object.Instantiate(prefab, new Vector3(-14, 0, 0), Quaternion.identity);
        WaitUntil(() => inCharge(boss), 10);
        Assert.True(inCharge(boss));
        boss.AddStatusEffect(2, EnemyTank.StatusEffect.blind);
        // Blindness cancels the charge at once and restarts the navigation agent.
        Assert.False(inCharge(boss));
        Assert.False(boss.agent.isStopped);
        // Waiting 2.1 s outlasts the 2 s blindness; the hero is then placed 6 units east of the
        // boss again, so it has a target to charge at.
        Play.More("wait 2.1");
        Hero.transform.position = boss.transform.position + new Vector3(6, 0, 0);
        WaitUntil(() => inCharge(boss), 10);
        Assert.True(inCharge(boss));
    }

    [Fact]
    public void WinningShowsTheStatsGivesTheChestsSavesTheLevelAndGoesOn()
    {
        Battle(1, "Tank1", "hold FireButton");
        Hero.heroParams.isImmortal = true;
        WaitUntil(() => All<WinUI>().Length > 0, 120);
        int chests = PlayerManager.instance.inventory.chests.Sum(c => c.count);
        string output = Play.More("release FireButton", "wait 1", "screen");

        WinUI win = All<WinUI>().Single();
        Assert.Equal(GameManager.instance.damageGiven.ToString(), win.damageText.text);
        // Level 1's waves add up to seven kills.
        Assert.Equal("7", win.killedEnemiesText.text);
        // The battle time must come to less than two minutes, shown as hh:mm:ss.
        Assert.Matches("\"00:00:[0-9]{2}\"|\"00:01:[0-9]{2}\"", Play.LastScreen(output));
        Assert.True(chests >= 1);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameProgress.gd")));

        int gold = PlayerManager.instance.inventory.gold;
        output = Play.More("click Chest2Button", "wait 1", "screen");
        Assert.Contains("[ChestLootCloseButton]", Play.LastScreen(output));
        Assert.True(PlayerManager.instance.inventory.gold > gold);
        // Opening one chest from the win screen adds gold and takes exactly one chest from the
        // inventory.
        Assert.Equal(chests - 1, PlayerManager.instance.inventory.chests.Sum(c => c.count));

        Play.More("click NextLevelButton", "wait 2");
        Assert.True(SceneManager.GetSceneByName("Level2").isLoaded);
        // The first-chest flag is cleared when a new level loads; with a 100 chance, the first
        // kill on level 2 sets it again.
        Assert.False(SuperWaveSpawner.isGenerateFirstChest);
        // Level 2's kills can drop a chest too.
        SuperWaveSpawner.instance.percentageDropChest1 = 100;
        All<EnemyTank>().First().TakeDamage(1000);
        Assert.True(SuperWaveSpawner.isGenerateFirstChest);
    }

    [Fact]
    public void DyingOpensGameOverAndContinueRestartAndMenuWork()
    {
        Battle(1, "Tank1", "hold FireButton");
        // Waiting until wave index 1 lets the repair check below see that the battle goes on from
        // that wave, not from the start.
        WaitUntil(() => SuperWaveSpawner.currentWaveIndex == 1, 60);
        int gems = PlayerManager.instance.inventory.gems;
        Hero.TakeDamage(1000);
        Hero.TakeDamage(1000);
        // A single FakeHeroTank remains after the second hit.
        Assert.Single(All<FakeHeroTank>());
        string output = Play.More("wait 1", "screen", "wait 1.5", "screen");
        // The repair offer is not there one second after death, but it is there 2.5 seconds after;
        // it costs 20 gems and time is stopped.
        Assert.DoesNotContain("RepairButton", output.Split("> screen")[1]);
        Assert.Contains("[RepairButton]", Play.LastScreen(output));
        Assert.Contains("\"20\"", Play.LastScreen(output));
        Assert.Equal(0, Time.timeScale);

        // Repairing spends 20 gems and resumes wave 1 with time running, whereas Restart starts
        // again from wave 0.
        output = Play.More("click RepairButton", "wait 8");
        Assert.Equal(gems - 20, PlayerManager.instance.inventory.gems);
        Assert.Contains("start wave 1", output);
        Assert.DoesNotContain("start wave 0", output);
        Assert.Equal(1, Time.timeScale);

        Hero.TakeDamage(1000);
        output = Play.More("wait 3", "click RestartButton", "wait 8");
        Assert.Contains("start wave 0", output);
        Hero.TakeDamage(1000);
        // Going back to the menu from game over loads MainMenu and unloads the level.
        Play.More("wait 3", "click GameOverMenuButton", "wait 3");
        Assert.True(SceneManager.GetSceneByName("MainMenu").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Level1").isLoaded);
    }

    [Fact]
    public void PauseStopsTimeAndPlayGoesOn()
    {
        // The drag is still held when the game pauses, so on Resume the hero keeps moving east
        // without a new drag.
        Battle(1, "Tank1", "drag Joystick 100 0", "click PauseButton");
        Vector3 paused = Hero.transform.position;
        string output = Play.More("wait 2", "screen");
        Assert.Equal(paused, Hero.transform.position);
        Assert.Contains("[ResumeButton]", Play.LastScreen(output));

        Play.More("click ResumeButton", "wait 1");
        Assert.True(Hero.transform.position.x > paused.x + 2);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheFireTrapBurnsWhoStandsInItAndTheWallBreaksUnderFire()
    {
        Battle(1, "Tank1", "hold FireButton", "wait 0.5");
        DestroyableWall wall = All<DestroyableWall>().Single();
        // Half a second of fire takes the wall below 60 health; two more seconds destroy it.
        Assert.True(wall.currentHealth < 60);
        Play.More("wait 2", "release FireButton");
        Assert.Empty(All<DestroyableWall>());

        // Driving east for 1.2 s brings the hero into the fire trap; standing there for six
        // seconds costs it at least 6 health.
        Play.More("drag Joystick 100 0", "wait 1.2", "release Joystick");
        int health = Hero.currentHealth;
        Play.More("wait 6");
        Assert.True(Hero.currentHealth <= health - 6);
    }

    [Fact]
    public void TheArenaSpawnersBringTheirEnemiesAndTheBonusComesBack()
    {
        Battle(3, "Tank1", "wait 3");
        Hero.heroParams.isImmortal = true;
        InfiniteBonusSpawner spawner = All<InfiniteBonusSpawner>().Single();
        // The spawner holds exactly one bonus as a child until it is picked up.
        Assert.Equal(1, spawner.transform.childCount);
        BaseDropBonus bonus = spawner.GetComponentInChildren<BaseDropBonus>();
        // Driven west, the hero goes on over the spawner's box and takes the bonus.
        Play.More("drag Joystick -100 0", "wait 2", "release Joystick");
        // Driven west past the spawner's box, the hero ends up more than 1 unit past it.
        Assert.True(Hero.transform.position.x < spawner.transform.position.x - 1);
        Assert.True(bonus == null);

        Assert.Contains(All<EnemyTank>(), e => e is SimpleTankEnemy);
        Assert.Contains(All<EnemyTank>(), e => e is DamageDealerEnemyTankArena);
        Assert.Contains(All<EnemyTank>(), e => e is ChargeBoss);
        Play.More("wait 12");
        Assert.Contains(All<EnemyTank>(), e => e is GeneralEnemyTankArena);
        Assert.Equal(1, spawner.transform.childCount);
        // Twelve seconds later a different bonus object sits under the spawner, so a new one was
        // spawned rather than the old one kept.
        Assert.NotSame(bonus, spawner.GetComponentInChildren<BaseDropBonus>());
    }

    [Fact]
    public void ArmourCutsDamageTheShieldSoaksItAndImmortalityTakesNone()
    {
        Battle(1, "Tank1");
        Hero.currentHealth = 100;
        Hero.heroParams.armor = 0.25f;
        Hero.heroParams.energyShield = 30;
        // The asserted numbers match armour first, then the shield: 100 × (1 − 0.25) = 75, the
        // shield soaks 30, so 45 is taken and 100 − 45 = 55.
        Hero.TakeDamage(100);
        Assert.Equal(55, Hero.currentHealth);
        Assert.Equal(0, Hero.heroParams.energyShield);
        Hero.heroParams.isImmortal = true;
        Hero.TakeDamage(100);
        Assert.Equal(55, Hero.currentHealth);
    }

    [Fact]
    public void AWaveTakesNoMoreThanItsPowerBudget()
    {
        Battle(2, "Tank1");
        WavesManager waves = WavesManager.instance;
        for (int wave = 1; wave <= 5; wave++)
        {
            // Each wave of level 2 is generated directly, without fighting, so all five budgets
            // can be checked: 300, 360, 432, 518.4, 622.08.
            waves.GenerateWave(2, wave);
            float budget = waves.GetPowerWave();
            List<EnemyInfo> enemies = waves.GetWaveEnemies(waves.GetAvailableEnemies());
            Assert.Equal(300 * Mathf.Pow(1.2f, wave - 1), budget, 2);
            Assert.NotEmpty(enemies);
            Assert.True(enemies.Sum(e => e.powerTank) <= budget);
            // Picking enemies spends from the budget that GetPowerWave reports, so what is left
            // equals the budget minus the chosen power.
            Assert.Equal(budget - enemies.Sum(e => e.powerTank), waves.GetPowerWave(), 2);
        }

        // Enemies with no weight to be picked by end the choice instead of hanging it.
        waves.GenerateWave(2, 1);
        var weightless = new List<EnemyInfo> { new EnemyInfo { weightForSample = 0.5f, powerTank = 10, tankLimit = 1 } };
        List<EnemyInfo> chosen = null;
        // The choice runs on a background thread, so a choice that never finishes fails the
        // five-second Join instead of blocking the test run.
        var choice = new System.Threading.Thread(() => chosen = waves.GetWaveEnemies(weightless)) { IsBackground = true };
        choice.Start();
        Assert.True(choice.Join(5000));
        Assert.Empty(chosen);
    }

    [Fact]
    public void ALevelIsCompletedOnceWhenItsLastWaveIsKilled()
    {
        Battle(2, "Tank1", "hold FireButton");
        Hero.heroParams.isImmortal = true;
        // Waiting 20 seconds after the win screen leaves time for any second END LEVEL line to
        // show up.
        string output = WaitUntil(() => All<WinUI>().Length > 0, 150) + Play.More("wait 20");

        Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "END LEVEL"));
        // After winning level 2 on a fresh save, the completed count is 2 and the current level
        // moves on to 3.
        Assert.Equal(2, PlayerManager.instance.GetCountCompleteLevels());
        Assert.Equal(3, PlayerManager.instance.GetCurrentLevel());
    }
}

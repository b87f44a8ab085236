using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Skills, perks, drop bonuses, ads, analytics and debug pieces in battle, and the rules they rest on.</summary>
public class SkillTests
{
    static HeroTank Hero => GameManager.instance.hero;

    /// <summary>Level 2 (both skill buttons, perks) with that tank; the waves are stopped and the field is cleared.</summary>
    static string Battle(string tank, params string[] then)
    {
        Play.NewSaveFolder();
        Play.Run("wait 5", "click PlayButton", "wait 1");
        // The level and tank are set on the manager after the pregame panel opens and before the
        // battle button is clicked.
        PlayerManager.instance.SetCurrentLevel(2);
        PlayerManager.instance.garage.selectedPlayTankId = tank;
        string output = Play.More("click BattleButton", "wait 1");
        // The wave manager's invokes and coroutines are stopped before the enemies are destroyed,
        // so no new wave refills the field.
        WavesManager.instance.CancelInvoke();
        WavesManager.instance.StopAllCoroutines();
        foreach (EnemyTank enemy in Object.FindObjectsOfType<EnemyTank>())
            Object.Destroy(enemy.gameObject);
        // The half-second wait runs before the caller's commands, and the battle start's output is
        // returned along with theirs.
        return output + Play.More(new[] { "wait 0.5" }.Concat(then).ToArray());
    }

    static T Enemy<T>(Vector3 at) where T : EnemyTank
    {
        // Takes the first enemy prefab of type T in the manager's list; First throws if there is
        // none.
        T prefab = (T)EnemiesManager.instance.enemies.Select(e => e.prefab).First(p => p is T);
        T enemy = Object.Instantiate(prefab, at, Quaternion.identity);
        // One step passes before the health is set, and tests then measure damage as a drop below
        // 1000.
        Play.More("wait 0.1");
        enemy.currentHealth = 1000;
        return enemy;
    }

    /// <summary>A status flag the enemy keeps to itself.</summary>
    static bool Is(EnemyTank enemy, string flag) => (bool)typeof(EnemyTank).GetField(flag, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(enemy);

    /// <summary>
    /// Refills the hero's health, then steps 0.1 s at a time for up to seconds × 10 steps, stopping
    /// at the first loss; true means the hero lost health. For example, 10 seconds allows up to 100
    /// steps.
    /// </summary>
    static bool Fights(EnemyTank enemy, int seconds)
    {
        Hero.currentHealth = Hero.heroParams.health;
        for (int i = 0; i < seconds * 10 && Hero.currentHealth == Hero.heroParams.health; i++)
            Play.More("wait 0.1");
        return Hero.currentHealth < Hero.heroParams.health;
    }

    [Fact]
    public void TapSkillsShowTheirCooldownAndRepairAndShieldWork()
    {
        Battle("Tank1");
        Hero.currentHealth = 10;
        string output = Play.More("click Skill1Button", "wait 1", "screen");
        // One second after the tap, the reload still shows 90%.
        Assert.Contains("Skill1ButtonReload 90%", Play.LastScreen(output));
        Assert.True(Hero.currentHealth > 10);
        Assert.Contains("Flurry: SkillActivated", output);

        // Not ready again until its cooldown has passed.
        Assert.False(Hero.skillSlots[0].isReady);
        // With 1 s already gone, 9.1 s more makes 10.1 s since the tap, by which time the slot is
        // ready and the reload bar is gone.
        Play.More("wait 9.1");
        Assert.True(Hero.skillSlots[0].isReady);
        Assert.DoesNotContain("Skill1ButtonReload", Play.LastScreen(Play.More("screen")));

        // This tank's second skill must stop damage: 10 taken right after it leaves health
        // unchanged.
        Play.More("click Skill2Button", "wait 0.1");
        int health = Hero.currentHealth;
        Hero.TakeDamage(10);
        Assert.Equal(health, Hero.currentHealth);
    }

    [Fact]
    public void EnrageWearsOffAndAirDropDropsBoxesNearTheHero()
    {
        Battle("Tank6", "click Skill2Button", "wait 0.1");
        // The damage-taken factor is 1.25 while the skill lasts and back to 1 after 10 s.
        Assert.Equal(1.25f, Hero.koefIncomeDamage, 3);
        Play.More("wait 10");
        Assert.Equal(1f, Hero.koefIncomeDamage, 3);

        // The laser drones settle over their target and destroy it within their time.
        EnemyTank enemy = Enemy<SimpleTankEnemy>(new Vector3(0, 0, 8));
        // Health is lowered to 20 after Enemy's 1000, so the drones can finish it within 8 s; a
        // destroyed object compares equal to null.
        enemy.currentHealth = 20;
        Play.More("click Skill1Button", "wait 8");
        Assert.True(enemy == null);

        Battle("Tank3");
        int boxes = Object.FindObjectsOfType<RepairDropBonus>().Length;
        Play.More("click Skill2Button", "wait 0.1");
        RepairDropBonus[] dropped = Object.FindObjectsOfType<RepairDropBonus>();
        Assert.Equal(boxes + 2, dropped.Length);
        // The boxes past the earlier count are taken as the new ones, and each must be within 20
        // units of the hero.
        Assert.All(dropped.Skip(boxes), box => Assert.True((box.transform.position - Hero.transform.position).magnitude <= 20));
    }

    [Fact]
    public void DirectionSkillsGoWhereTheyAreDragged()
    {
        // A drag of 0, 100 aims the skill along +z, and the hero must end up past z = 3.
        Battle("Tank3", "drag Skill1Button 0 100", "release Skill1Button", "wait 0.5");
        Assert.True(Hero.transform.position.z > 3);
        Assert.False(Hero.skillSlots[0].isReady);

        Battle("Tank7");
        EnemyTank enemy = Enemy<SimpleTankEnemy>(new Vector3(0, 0, 8));
        Play.More("drag Skill1Button 0 100", "release Skill1Button", "wait 3");
        Assert.True(enemy.currentHealth < 1000);

        // PowerWave's front widens as it goes: a tank beside its line is pushed too.
        Battle("Tank5");
        // At x = 1.9 the tank is off the straight line ahead, and it is frozen for 1 s so it stays
        // put until the wave reaches it.
        enemy = Enemy<SimpleTankEnemy>(new Vector3(1.9f, 0, 6));
        enemy.AddStatusEffect(1, EnemyTank.StatusEffect.freeze);
        Play.More("drag Skill2Button 0 100", "release Skill2Button", "wait 1");
        Assert.True(enemy.transform.position.z > 8);
    }

    [Fact]
    public void PowerWavePushesAnEnemyIntoAWallThatStunsAndHurtsIt()
    {
        Battle("Tank5");
        // The hero is moved to z = −10, and the drag of 100, 0 sends the wave along +x toward the
        // enemy 4 units away.
        Hero.transform.position = new Vector3(0, 0, -10);
        EnemyTank enemy = Enemy<SimpleTankEnemy>(new Vector3(4, 0, -10));
        Play.More("drag Skill2Button 100 0", "release Skill2Button", "wait 0.5");
        // The wall spans x 9 to 15; the tank reaches about 1 out from its centre.
        Assert.InRange(enemy.transform.position.x, 7f, 8f);
        Assert.True(Is(enemy, "isSilinced"));
        // The expected health is 1000 less the wall's damage as the hero's params scale it; for
        // this tank, slot 1 holds the PowerWaveSkill.
        Assert.Equal(1000 - Hero.heroParams.CalculateDamage(((PowerWaveSkill)Hero.skillSlots[1]).wallDamage), enemy.currentHealth);
    }

    [Fact]
    public void BlindedAndEmpStruckEnemiesStopThenFightAgain()
    {
        Battle("Tank4");
        EnemyTank enemy = Enemy<SimpleTankEnemy>(new Vector3(0, 0, 7));
        // A baseline first: unhindered, the enemy hits the hero within 10 s.
        Assert.True(Fights(enemy, 10));

        Play.More("click Skill2Button", "wait 0.1");
        Assert.True(Is(enemy, "isDisoriented"));
        Play.More("wait 5");
        Assert.False(Is(enemy, "isDisoriented"));
        // The enemy is put back at z = 7, so the next check starts from the first one's distance.
        enemy.transform.position = new Vector3(0, 0, 7);
        Assert.True(Fights(enemy, 10));

        Play.More("click Skill1Button", "wait 0.1");
        Assert.True(Is(enemy, "isSilinced") && Is(enemy, "isRooted"));
        // Silenced and rooted, the enemy lands no hit in 3 s; two more seconds end the silence.
        Assert.False(Fights(enemy, 3));
        Play.More("wait 2");
        Assert.False(Is(enemy, "isSilinced"));
        Assert.True(Fights(enemy, 10));
        Object.Destroy(enemy.gameObject);
        // The hero is made immortal so that the artillery and missile tanks cannot end the battle.
        Hero.heroParams.isImmortal = true;

        // Blinded while it deploys its gun, the artillery tank gives back the deploy's range.
        ArtemisTankEnemy artemis = Enemy<ArtemisTankEnemy>(new Vector3(0, 0, -14));
        // Steps 0.1 s at a time, for up to 10 s, until GunDeployed has been invoked, so the blind
        // lands mid-deploy.
        for (int i = 0; i < 100 && !artemis.IsInvoking("GunDeployed"); i++)
            Play.More("wait 0.1");
        artemis.AddStatusEffect(1, EnemyTank.StatusEffect.blind);
        // The private squared radius must equal attackRadius squared, to two places.
        Assert.Equal(artemis.attackRadius * artemis.attackRadius, (float)typeof(ArtemisTankEnemy).GetField("sqrAttakRadius", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(artemis), 2);
        Object.Destroy(artemis.gameObject);

        // A blinded missile tank's bursts leave its seeking to the end of the blindness, which starts it once.
        MissileEnemyTank missile = Enemy<MissileEnemyTank>(new Vector3(0, 0, -10));
        // The blind lasts 2 s: at 1 s no MainState coroutine runs, and at 2.1 s exactly one does.
        missile.AddStatusEffect(2, EnemyTank.StatusEffect.blind);
        Play.More("wait 1");
        Assert.Equal(0, Running(missile, "MainState"));
        Play.More("wait 1.1");
        Assert.Equal(1, Running(missile, "MainState"));
    }

    /// <summary>How many coroutines of that method the behaviour runs, as the engine stand-in keeps them.</summary>
    static int Running(MonoBehaviour behaviour, string method)
    {
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        var coroutines = (System.Collections.IEnumerable)typeof(MonoBehaviour).GetField("m_Coroutines", flags).GetValue(behaviour);
        return coroutines.Cast<object>().Count(c => (string)c.GetType().GetField("name", flags).GetValue(c) == method);
    }

    [Fact]
    public void StatusEffectsStackAndWearOffOneByOne()
    {
        Battle("Tank1");
        EnemyTank enemy = Enemy<SimpleTankEnemy>(new Vector3(0, 0, 15));
        enemy.AddStatusEffect(1, EnemyTank.StatusEffect.freeze);
        // Freezes of 1 s and 2 s stack: the tank is still rooted at 1.1 s and free at 2.1 s.
        enemy.AddStatusEffect(2, EnemyTank.StatusEffect.freeze);
        Assert.True(Is(enemy, "isRooted") && !Is(enemy, "isSilinced"));
        Play.More("wait 1.1");
        Assert.True(Is(enemy, "isRooted"));
        Play.More("wait 1");
        Assert.False(Is(enemy, "isRooted"));

        // Blindness stops what the tank was doing, but not the EMP wearing off.
        EnemyTank truck = Enemy<DynamiteTruckEnemy>(new Vector3(0, 0, 25));
        // EMP for 1 s and blind for 2 s; at 1.1 s neither the silence nor the root remains.
        truck.AddStatusEffect(1, EnemyTank.StatusEffect.emp);
        truck.AddStatusEffect(2, EnemyTank.StatusEffect.blind);
        Play.More("wait 1.1");
        Assert.False(Is(truck, "isSilinced") || Is(truck, "isRooted"));
    }

    [Fact]
    public void ALevelUpOffersThreePerksWhilePausedAndAPickApplies()
    {
        // Key L is expected to fill the level-up meter.
        Battle("Tank1", "key L", "wait 0.1");
        string output = Play.More("screen", "click LevelUpButton", "wait 0.1", "screen");
        // Splitting at the first click keeps the output before it, so LastScreen reads the screen
        // taken before LevelUpButton; \r is stripped so the line break matches.
        Assert.Contains("LevelUpReady 100%\n  \"1\"", Play.LastScreen(output.Split("> click")[0]).Replace("\r", ""));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("[Perk3]", Play.LastScreen(output));

        PerkUpgradeButton perk = Object.FindObjectsOfType<PerkUpgradeButton>().First();
        string name = PerksManager.instance.perksForNextLevel[0].name;
        output = Play.More("click Perk1", "wait 0.1", "screen");
        Assert.Contains("IncreaseParam = " + name, output);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("[Perk1]", Play.LastScreen(output));
    }

    [Fact]
    public void PerksAddUpAndTheDronePerkShootsEnemies()
    {
        Battle("Tank2");
        HeroParams p = Hero.heroParams;
        // Regeneration is given its first option's value, and 1.1 s later the hero, set to 10
        // health, must have healed.
        p.IncreaseParam("Regeneration", PerksManager.instance.perks.Single(k => k.name == "Regeneration").options[0].value);
        Hero.currentHealth = 10;
        Play.More("wait 1.1");
        Assert.True(Hero.currentHealth > 10);

        int health = p.health;
        p.IncreaseParam("MoreHealth", 0.2f);
        p.IncreaseParam("MoreHealth", 0.2f);
        // Stacks add rather than multiply: two +0.2 give ×1.4, not 1.44, and the result is
        // truncated to int.
        Assert.Equal((int)(health * 1.4f), p.health);
        float damage = p.koefAttackDamage;
        p.IncreaseParam("MoreDamage", 0.2f);
        p.IncreaseParam("MoreDamage", 0.4f);
        // Likewise, 0.2 + 0.4 gives ×1.6 on the attack factor, and armor 0.1 + 0.2 gives 0.3.
        Assert.Equal(damage * 1.6f, p.koefAttackDamage, 3);
        p.IncreaseParam("Armor", 0.1f);
        p.IncreaseParam("Armor", 0.2f);
        Assert.Equal(0.3f, p.armor, 3);

        // A drone perk of 1 is expected to spawn one DroneHero, which damages the EMP-held enemy
        // within 3 s.
        p.IncreaseParam("Drone", 1);
        EnemyTank enemy = Enemy<SimpleTankEnemy>(new Vector3(0, 0, 4));
        enemy.AddStatusEffect(10, EnemyTank.StatusEffect.emp);
        Play.More("wait 3");
        Assert.Single(Object.FindObjectsOfType<DroneHero>());
        Assert.True(enemy.currentHealth < 1000);
    }

    [Fact]
    public void ABonusDrivenOntoShowsOnThePanelUntilItEndsAndAgainNextTime()
    {
        Battle("Tank1");
        ShieldImmortalDropBonus shield = Object.FindObjectsOfType<ShieldImmortalDropBonus>().Single();
        // Joystick drags move the hero down, then left, onto the level's single shield bonus.
        string output = Play.More("drag Joystick 0 -100", "wait 1", "release Joystick", "drag Joystick -100 0", "wait 2.2", "release Joystick", "wait 0.1", "screen");
        Assert.True(Hero.heroParams.isImmortal);
        // The bonus timer shows a two-digit percentage, from 10% to 99%.
        Assert.Matches("BonusTime [1-9][0-9]%", Play.LastScreen(output));
        output = Play.More("wait 6", "screen");
        Assert.False(Hero.heroParams.isImmortal);
        Assert.DoesNotContain("BonusTime", Play.LastScreen(output));
        Assert.True(shield == null);

        // A second one of the same kind shows again.
        ShieldImmortalDropBonus again = Object.Instantiate(DropBonusesManager.instance.dropBonuses.Select(b => b.bonus).OfType<ShieldImmortalDropBonus>().Single(), Hero.transform.position, Quaternion.identity);
        Assert.Matches("BonusTime [1-9][0-9]%", Play.LastScreen(Play.More("wait 1", "screen")));
        Assert.True(Hero.heroParams.isImmortal);
    }

    [Fact]
    public void AGunBoxChangesTheGunSlowTimeEndsAndReturnBulletsSendsThemBack()
    {
        Battle("Tank1");
        GunBoxDropBonus box = Object.FindObjectsOfType<GunBoxDropBonus>().Single();
        Hero.transform.position = box.transform.position;
        Play.More("wait 0.5");
        Assert.IsType<GaussCannonGun>(Hero.gun);

        SlowTimeDropBonus slow = Object.FindObjectsOfType<SlowTimeDropBonus>().Single();
        Hero.transform.position = slow.transform.position;
        Play.More("wait 0.5");
        // The time scale is 0.7 right after pickup and back to 1 within 5.5 s.
        Assert.Equal(0.7f, Time.timeScale, 3);
        Play.More("wait 5");
        Assert.Equal(1, Time.timeScale);

        ReturnBulletsDropBonus mirror = Object.FindObjectsOfType<ReturnBulletsDropBonus>().Single();
        Hero.transform.position = mirror.transform.position;
        // The enemy stands 8 units past the mirror and is held by EMP for 3 s.
        EnemyTank enemy = Enemy<SimpleTankEnemy>(mirror.transform.position + new Vector3(0, 0, 8));
        enemy.AddStatusEffect(3, EnemyTank.StatusEffect.emp);
        // An enemy bullet 5 units ahead of the hero, turned 180° about y so that it travels toward
        // −z, at the hero.
        Object.Instantiate(enemy.bulletPrefab, Hero.transform.position + new Vector3(0, 1, 5), Quaternion.Euler(0, 180, 0));
        Play.More("wait 1");
        Assert.True(enemy.currentHealth < 1000);
        // The bullet is sent back: the enemy is hurt and the hero stays at full health.
        Assert.Equal(Hero.heroParams.health, Hero.currentHealth);
    }

    [Fact]
    public void WeightedDropsFollowTheirWeights()
    {
        Battle("Tank1");
        DropBonusesManager drops = DropBonusesManager.instance;
        int first = Enumerable.Range(0, 3000).Count(i => drops.GetRandomGun() == drops.dropWeapons[0].gun);
        // Out of 3000 draws, the first gun must come up 1800 to 2200 times, a share of 60% to
        // about 73%.
        Assert.InRange(first, 1800, 2200);
        drops.dropWeapons[0].weight = 0;
        // With its weight at 0 the first gun no longer comes up; all 100 draws give the second.
        Assert.All(Enumerable.Range(0, 100), i => Assert.Same(drops.dropWeapons[1].gun, drops.GetRandomGun()));
    }

    [Fact]
    public void AnInterstitialShowsOnDeathOnlyAfterItsCooldown()
    {
        Battle("Tank1");
        string first = Die();
        Assert.Contains("HeroTank Dead", first);
        Assert.DoesNotContain("interstitial ad shown", first);

        // The cooldown kept in PlayerPrefs has run out.
        PlayerPrefs.SetInt("interyear", 2000);
        // (Enemies may kill the hero first: the death is the one in the output either way.)
        Assert.Contains("Heyzap: interstitial ad shown", Play.More("wait 3", "click RestartButton", "wait 8") + Die());
        // Showing the ad restarts the cooldown, so the next death shows none.
        Assert.False(AdsManager.InterstitialAdsTimeRestored());
        Assert.DoesNotContain("interstitial ad shown", Play.More("wait 3", "click RestartButton", "wait 8") + Die());
    }

    static string Die()
    {
        // Engine.log points at a local writer so the lines logged during TakeDamage are caught;
        // More then swaps in its own writer for the wait, and the two outputs are joined.
        System.IO.StringWriter log = new System.IO.StringWriter();
        Engine.log = log;
        Hero.TakeDamage(1000);
        return log + Play.More("wait 1");
    }

    [Fact]
    public void DoubleCardsShowsARewardedAdAndDoublesTheLoot()
    {
        Battle("Tank1");
        // Forcing the first chest to be generated ensures the win panel has a chest to open.
        SuperWaveSpawner.isGenerateFirstChest = true;
        Object.FindObjectOfType<MenuInGame>().ShowWin();
        Play.More("wait 1", "click Chest1Button", "wait 1");
        ChestLoot loot = Object.FindObjectsOfType<ChestLoot>().First(c => c.gameObject.activeInHierarchy);
        DoubleCards twice = Object.FindObjectsOfType<DoubleCards>().First();
        // The count text reads +N, and the double button must make it +2N.
        int count = int.Parse(twice.textCount.text.TrimStart('+'));
        string output = Play.More("click DoubleButton", "wait 0.5");
        Assert.Contains("Heyzap: incentivized ad watched", output);
        Assert.Equal("+" + count * 2, twice.textCount.text);
        Assert.True(loot.rewarded);
    }

    [Fact]
    public void AnalyticsEventsReachEveryStandInWithTheirParameters()
    {
        string output = Battle("Tank1");
        // Run in the same folder relaunches, and the splash starts the analytics session.
        Assert.Contains("Flurry: session started", Play.Run("wait 5"));
        output = Battle("Tank2");
        Assert.Contains("Firebase: GameStarted Level=Level2, Tank=Tank2", output);
        Assert.Contains("Answers: GameStarted Level=Level2, Tank=Tank2", output);
        Assert.Contains("Flurry: GameStarted Level=Level2, Tank=Tank2", output);
        Assert.Contains(Analytics.MonoSingleton<Analytics.Flurry>.Instance.loggedEvents, e => e.Key == "GameStarted" && e.Value["Tank"] == "Tank2");
        Assert.Contains("Flurry: DropedGun Name=GaussCannonGun", output);
        Assert.Contains("Flurry: DropedBonus Name=ShieldImmortal", output);

        // Back to the hub: analytics started once, at the splash.
        output = Play.More("click PauseButton", "click PauseMenuButton", "wait 3");
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("MainScene").isLoaded);
        Assert.DoesNotContain("login", output);
        Assert.DoesNotContain("session started", output);
        Assert.Single(Object.FindObjectsOfType<AnalyticsManager>());
    }

    [Fact]
    public void TheDebugPiecesShowWavesParamsAndFrameRate()
    {
        Play.NewSaveFolder();
        string output = Play.Run("wait 5", "click DebugWavesButton", "wait 0.1", "pick LevelDropdown 2", "pick WaveDropdown 3", "click GenerateWavesButton", "screen");
        Assert.Contains("<WaveDropdown> \"3\"", Play.LastScreen(output));
        Assert.Contains("\"Level = 2    Wave = 3 Level power = 300", Play.LastScreen(output));
        Assert.Contains("WAVE TANKS:", Play.LastScreen(output));

        output = Battle("Tank1", "click PauseButton", "click DebugParamsButton", "wait 0.1", "screen");
        Assert.Contains("\"Hero params:  move speed = 5", Play.LastScreen(output));
        // The frame-rate text must be a decimal time in ms followed by a whole fps count in
        // brackets.
        Assert.Matches("\"[0-9.]+ ms \\([0-9]+ fps\\)\"", Play.LastScreen(output));
    }
}

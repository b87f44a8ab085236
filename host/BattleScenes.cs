/*
 * The battle's scenes, as their scene files would hold them: "InGameMenu" (the menus, the HUD over
 * the hero, the fire and skill buttons, perks, the waves bar and the camera) and one scene a level
 * named in PlayerManager.levels (GameManager, DropBonusesManager, the walkable area, the level's own
 * HUD with its joystick, bonuses panel and wave label, the spawners, hazards and walls), with the
 * hero tank, enemy, bullet, bonus and FX prefabs they use. Art is blank; FX are blank objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// Turns a layer name into its index; Unity's LayerMask.NameToLayer gives -1 for a name the
    /// project does not define, so every layer named in this file has to exist in the project's
    /// layer list.
    /// </summary>
    static int L(string layer) => LayerMask.NameToLayer(layer);

    static GameObject Prefab(string name, string layer = "Default")
    {
        // The object is passed through Engine.Prefab first and only then given its layer, so the
        // layer argument decides where the prefab sits, with "Default" when none is given.
        GameObject go = Engine.Prefab(Build.Obj(name));
        go.layer = L(layer);
        return go;
    }

    /// <summary>An effect: a blank particle system that goes away by itself.</summary>
    static ParticleSystem Fx(string name)
    {
        // Each call builds a separate effect prefab, so two effects asked for under the same name
        // are still two distinct objects; AutoDestroy gets a time of 5.
        ParticleSystem fx = Prefab(name).AddComponent<ParticleSystem>();
        fx.gameObject.AddComponent<AutoDestroy>().time = 5;
        return fx;
    }

    /// <summary>A blank effect that stays on its target.</summary>
    static GameObject Sticky(string name)
    {
        GameObject fx = Prefab(name);
        fx.AddComponent<StickToTarget>();
        return fx;
    }

    /// <summary>
    /// Each model gets its own new Mesh and Material, both named after the object, so art can be
    /// told apart by name even though it is empty; position is local to parent, or to the scene
    /// root when parent is null.
    /// </summary>
    static GameObject Model(string name, Transform parent, Vector3 position = default)
    {
        GameObject go = Build.Obj(name, parent);
        go.transform.localPosition = position;
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = name };
        return go;
    }

    /// <summary>A box collider standing on the ground, size units wide and high.</summary>
    static BoxCollider Box(GameObject go, float size, bool trigger = false)
    {
        // The collider is raised by half its size so its bottom rests on y = 0; for size 2 the
        // center is (0, 1, 0) and the box spans heights 0 to 2.
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0, size / 2, 0);
        box.size = Vector3.one * size;
        box.isTrigger = trigger;
        return box;
    }

    static T Child<T>(string name, Transform parent, Vector3 position) where T : Component
    {
        // Build.Obj adds the component type T, and T is handed back so callers can assign
        // Transform, ParticleSystem or LaserBeam parts directly; the position is local to parent.
        T part = Build.Obj<T>(name, parent);
        part.transform.localPosition = position;
        return part;
    }

    // ---- bullets ----

    /// <summary>A bullet prefab: a body without gravity and a ball collider (a trigger, solid, or none).</summary>
    static T Bullet<T>(string name, bool hero, float speed, int damage, float range, bool? trigger = true) where T : BaseBullet
    {
        // The layer follows the side: hero bullets go on "BulletHero" and enemy bullets on
        // "EnemyBullets", so collisions are told apart by layer.
        GameObject go = Prefab(name, hero ? "BulletHero" : "EnemyBullets");
        T bullet = go.AddComponent<T>();
        // The Rigidbody is read from the object only after the bullet component has been added,
        // and gravity is turned off here for every bullet; the grenade turns it back on
        // afterwards.
        bullet.m_rb = go.GetComponent<Rigidbody>();
        bullet.m_rb.useGravity = false;
        // trigger chooses the collider: true (the default) gives a trigger ball of radius 0.3,
        // false a solid one (the grenade), and null no collider at all (the Gauss ray and the
        // Blast strikes).
        if (trigger != null)
        {
            SphereCollider collider = go.AddComponent<SphereCollider>();
            collider.radius = 0.3f;
            collider.isTrigger = trigger.Value;
        }
        bullet.startSpeed = speed;
        bullet.damage = damage;
        bullet.radiusAttack = range;
        // Every bullet prefab gets its own hit effect named after it, for example "ShellHit" for
        // the explosive gun's shell.
        bullet.explosionFX = Fx(name + "Hit");
        return bullet;
    }

    static ArtilleryStrike Blast(string name, int damage, float telegraph, float radius)
    {
        // A strike goes through Bullet with speed 0, range 0 and no collider; its damage falls
        // inside damageRadius around where it lands after the telegraph delay, and only objects on
        // the layers set in mask below are hit.
        ArtilleryStrike blast = Bullet<ArtilleryStrike>(name, false, 0, damage, 0, null);
        blast.telegraphTiming = telegraph;
        blast.damageRadius = radius;
        blast.artilleryStrikeFX = Fx(name + "FX").transform;
        // The field is set by name through Build.Field; the mask holds the "Hero" and "Invisible"
        // layers.
        Build.Field(blast, "mask", (LayerMask)LayerMask.GetMask("Hero", "Invisible"));
        return blast;
    }

    static Mine MinePrefab(string name, bool hero)
    {
        // The mine gets a trigger collider like any bullet, which is then disabled; its effect
        // comes through aoeRadius 3 and damage 25 instead.
        Mine mine = Bullet<Mine>(name, hero, 0, 25, 0);
        mine.GetComponent<SphereCollider>().enabled = false;
        mine.aoeRadius = 3;
        return mine;
    }

    /// <summary>Energy a shot and reload of each gun kind.</summary>
    static readonly Dictionary<Type, float[]> guns = new Dictionary<Type, float[]>
    {
        { typeof(OneGun), new[] { 45f, 0.2f } }, { typeof(DoubleGun), new[] { 50f, 0.25f } }, { typeof(TripleGun), new[] { 55f, 0.3f } },
        { typeof(ShotGun), new[] { 70f, 0.5f } }, { typeof(BrowningGun), new[] { 20f, 0.08f } }, { typeof(ExplosiveGun), new[] { 60f, 0.5f } },
        { typeof(GaussCannonGun), new[] { 90f, 0.8f } }, { typeof(GrenadeLaucher), new[] { 60f, 0.6f } }, { typeof(SeekerRocketsGun), new[] { 50f, 0.4f } },
    };

    /// <summary>A gun of the given kind on go, with its own kind of bullet.</summary>
    static BaseGun Gun(Type type, GameObject go)
    {
        // type must be a BaseGun subclass or the cast throws, and it must be a key of guns or the
        // lookups below throw KeyNotFoundException; index 0 is the energy one shot costs and index
        // 1 the reload time, for example 20 and 0.08 for BrowningGun.
        BaseGun gun = (BaseGun)go.AddComponent(type);
        gun.energyOneShoot = guns[type][0];
        gun.reloadDuration = guns[type][1];
        gun.gunModel = new Mesh { name = type.Name };
        gun.iconGun = new Texture2D(1, 1);
        // Every call builds a new bullet prefab for the gun, so two guns of the same kind never
        // share one.
        if (gun is ExplosiveGun)
            gun.bulletPrefab = Bullet<ExplosionBullet>("Shell", true, 15, 15, 18);
        else if (gun is GaussCannonGun)
        {
            // The Gauss ray has no collider and speed 0; what it hits is found by casting against
            // the "Default" layer and drawn with its LineRenderer.
            GaussBullet ray = Bullet<GaussBullet>("GaussRay", true, 0, 30, 20, null);
            ray.lineRenderer = ray.gameObject.AddComponent<LineRenderer>();
            ray.rayHitLayer = LayerMask.GetMask("Default");
            gun.bulletPrefab = ray;
        }
        else if (gun is GrenadeLaucher)
        {
            // The only solid bullet, with gravity on again and drag 1, so it falls and rolls to a
            // stop rather than flying straight.
            TimeDelayGrenade grenade = Bullet<TimeDelayGrenade>("Grenade", true, 10, 20, 0, false);
            grenade.m_rb.useGravity = true;
            grenade.m_rb.drag = 1;
            grenade.aoeRadius = 3;
            gun.bulletPrefab = grenade;
        }
        else if (gun is SeekerRocketsGun)
        {
            HomingMissile rocket = Bullet<HomingMissile>("Rocket", true, 10, 15, 25);
            rocket.maxSpeed = 15;
            rocket.aoeRadius = 2;
            gun.bulletPrefab = rocket;
        }
        else
            gun.bulletPrefab = Bullet<BaseBullet>(type.Name.Replace("Gun", "Bullet"), true, 25, gun is BrowningGun || gun is ShotGun ? 4 : 10, 20);
        return gun;
    }

    // ---- tanks ----

    /// <summary>A tank's wreck: base and turret that fall apart and then touch nothing.</summary>
    static GameObject Wreck()
    {
        // Each tank gets a wreck of its own, since every call builds a new one.
        TankScrapGenerator wreck = Prefab("Wreck").AddComponent<TankScrapGenerator>();
        // The base is kinematic so it stays in place, while the turret, one unit above it, has a
        // free body that can be thrown off; the chance is 50 and the force is drawn from 3 to 6.
        wreck.tankBase = Model("WreckBase", wreck.transform).AddComponent<Rigidbody>();
        wreck.tankBase.isKinematic = true;
        wreck.turret = Model("WreckTurret", wreck.transform, Vector3.up).AddComponent<Rigidbody>();
        Box(wreck.tankBase.gameObject, 2);
        Box(wreck.turret.gameObject, 1);
        wreck.turretExplodeProbability = 50;
        wreck.explosionForceRandomRange = new Vector2(3, 6);
        // The wreck removes itself after 30 seconds.
        wreck.gameObject.AddComponent<AutoDestroy>().time = 30;
        return wreck.gameObject;
    }

    /// <summary>
    /// A hero tank prefab: the root the garage shows, the tank (HeroTank, HeroParams, body, gun and,
    /// from Data, its skills) and its turret beside it, which the tank turns.
    /// </summary>
    public static GameObject TankPrefab(string id, float speed, Type gunType)
    {
        GameObject root = Prefab(id);
        // An empty hideObjects array, so the garage preview has nothing to hide.
        root.AddComponent<PreviewGarageTank>().hideObjects = new GameObject[0];
        GameObject go = Build.Obj("Hero", root.transform);
        go.tag = "Hero";
        go.layer = L("Hero");
        Box(go, 2);
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.drag = 5;
        // Height is frozen, and so is rotation about X and Z, so the hull only slides over the
        // plane and turns about the vertical axis; drag 5 makes it stop soon after input ends.
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        HeroParams heroParams = go.AddComponent<HeroParams>();
        heroParams.startMoveSpeed = speed;
        // The drone is a model of its own at the scene root, raised 2 units, made into a prefab
        // before its NavMeshAgent (speed 5) and shoot effect are added.
        heroParams.droneHeroPrefab = Model("PerkDrone", null, new Vector3(0, 2, 0)).AddComponent<DroneHero>();
        Engine.Prefab(heroParams.droneHeroPrefab.gameObject);
        heroParams.droneHeroPrefab.gameObject.AddComponent<NavMeshAgent>().speed = 5;
        heroParams.droneHeroPrefab.shootFX = Child<ParticleSystem>("PerkDroneFX", heroParams.droneHeroPrefab.transform, Vector3.zero);
        HeroTank hero = go.AddComponent<HeroTank>();
        hero.isHero = true;
        hero.rigidBody = rb;
        hero.baseAnimator = go.AddComponent<Animator>();
        // An empty array, so the prefab itself has no skills.
        hero.skillSlots = new BaseSkill[0];
        // Auto-aim casts against "Default" and "Enemies", so walls can block a target.
        hero.maskAutoAimRaycast = LayerMask.GetMask("Default", "Enemies");
        hero.deathEffect = Wreck();
        Model("Hull", go.transform);
        // The turret hangs from the root next to the hull, not under it, so turning the hull does
        // not turn the turret.
        hero.turret = Model("Turret", root.transform).transform;
        // Shots leave from 1 up and 1.5 ahead of the turret's pivot.
        hero.spawnerBulletTransform = Child<Transform>("Muzzle", hero.turret, new Vector3(0, 1, 1.5f));
        hero.shootFX = Child<ParticleSystem>("ShootFX", hero.turret, Vector3.zero);
        hero.gunModel = Model("Gun", hero.turret);
        // The gun component sits on the gun model object, and its bullet prefab comes with it from
        // Gun.
        hero.gun = Gun(gunType, hero.gunModel);
        return root;
    }

    /// <summary>What each hero skill brings along, as its prefab holds it.</summary>
    public static void SkillParts(BaseSkill skill)
    {
        // Type patterns pick the case; a skill of any kind not listed keeps its fields as they
        // were.
        switch (skill)
        {
            case RepairSkill s: s.effectRepairPrefab = Fx("RepairFX").gameObject; break;
            // The shield effect sticks to its target, with healthKoef 0.5 for 5 seconds.
            case AbsorbShieldSkill s: s.fxPrefab = Sticky("ShieldFX"); s.healthKoef = 0.5f; s.timeDuration = 5; break;
            case DamageX2Skill s: s.timeDuration = 5; s.doubleDamageMat = new Material(); s.doubleDamageAura = Fx("AuraFX"); s.doubleDamageGunFX = Fx("GunFX"); break;
            case MineSkill s: s.minePrefab = MinePrefab("HeroMine", true); break;
            // Direction-type activation, with one effect where the tank arrives and another for
            // its trail.
            case TeleportSkill s: s.typeActivate = TypeActivateSkill.Direction; s.teleportationPlaceFX = Fx("TeleportFX"); s.teleportationTrailFX = Fx("TeleportTrailFX"); break;
            // Each air drop brings 2 Repair boxes, and every call builds a new Repair prefab for
            // it.
            case AirDropSkill s: s.dropBox = Repair().transform; s.dropBoxesCount = 2; break;
            case BlindnessSkill s:
                s.iconSpawner = Prefab("BlindAura").AddComponent<BlindAuraSpawner>();
                s.iconSpawner.explosionFX = Fx("BlindFX").gameObject;
                s.iconSpawner.blindIcon = Prefab("BlindIcon");
                break;
            // The hero's charge, with the shorter distance of 12 set in Charge.
            case PowerChargeSkill s: Charge(s, false); break;
            case PowerWaveSkill s:
                s.typeActivate = TypeActivateSkill.Direction;
                s.wallDamage = 20; s.pushDistance = 5; s.stunDuration = 2;
                s.ejectorPrefab = Prefab("PowerWave").AddComponent<PowerWaveEjector>();
                // A body without gravity, so the wave slides flat and its trigger capsule can
                // touch what lies in its path.
                s.ejectorPrefab.gameObject.AddComponent<Rigidbody>().useGravity = false;
                s.ejectorPrefab.col = s.ejectorPrefab.gameObject.AddComponent<CapsuleCollider>();
                s.ejectorPrefab.col.isTrigger = true;
                s.ejectorPrefab.col.direction = 0; // the growing height runs across the wave's front
                s.ejectorPrefab.fxContainer = Child<ParticleSystem>("PowerWaveFX", s.ejectorPrefab.transform, Vector3.zero).transform;
                // Only "Default" counts as an obstacle for pushed enemies.
                s.ejectorPrefab.obstaclesForEnemy = LayerMask.GetMask("Default");
                break;
            case LaserDronesSkill s:
                s.timeDuration = 8;
                s.scriptPrefab = Prefab("LaserDrones").AddComponent<LaserDroneSquadron>();
                s.scriptPrefab.squadronSize = 2;
                s.scriptPrefab.damagePerDrone = 2;
                // A drone prefab of its own with a floating body (no gravity, drag 2); its laser
                // hits "Default" and "Enemies".
                DroneSystems drone = Model("Drone", null).AddComponent<DroneSystems>();
                Engine.Prefab(drone.gameObject);
                drone.rb = drone.gameObject.AddComponent<Rigidbody>();
                drone.rb.useGravity = false;
                drone.rb.drag = 2;
                drone.weapon = Child<Transform>("DroneWeapon", drone.transform, Vector3.zero);
                drone.trigger = Laser("DroneLaser", drone.weapon, "Enemies");
                s.scriptPrefab.dronePrefab = drone;
                break;
            case EnrageSkill s: s.berserkerAura = Fx("BerserkFX"); break;
            case AirSupportSkill s:
                s.typeActivate = TypeActivateSkill.Direction;
                s.missileCount = 4;
                s.airSupportSpawnerPrefab = Prefab("AirSupport").AddComponent<AirSupportManager>();
                s.airSupportSpawnerPrefab.missilePrefab = Bullet<ExplosionBullet>("AirMissile", true, 20, 20, 20);
                break;
            case TurretSkill s:
                // The sentry shoots as the hero's (isHero) every 0.5 seconds with 5-damage
                // bullets, and AutoDestroy gets a time of 15.
                Turret turret = Prefab("SentryTurret").AddComponent<Turret>();
                turret.isHero = true;
                turret.reloadDuration = 0.5f;
                turret.turret = Model("SentryHead", turret.transform).transform;
                turret.spawnerBulletTransform = Child<Transform>("SentryMuzzle", turret.turret, new Vector3(0, 1, 1));
                turret.bulletPrefab = Bullet<BaseBullet>("SentryBullet", true, 25, 5, 15);
                turret.maskAutoAimRaycast = LayerMask.GetMask("Default", "Enemies");
                turret.gameObject.AddComponent<AutoDestroy>().time = 15;
                s.turrel = turret;
                break;
            case InvisibilitySkill s:
                // The decoy is on layer "FakeHero" but carries the "Hero" tag, the same tag as the
                // real hero.
                FakeHeroTank fake = Prefab("FakeHero", "FakeHero").AddComponent<FakeHeroTank>();
                fake.tag = "Hero";
                Box(fake.gameObject, 2);
                fake.gameObject.AddComponent<NavMeshAgent>().speed = 5;
                fake.rigidBody = fake.gameObject.AddComponent<Rigidbody>();
                // Kinematic, so the NavMeshAgent moves it rather than physics.
                fake.rigidBody.isKinematic = true;
                fake.turret = Build.Obj("FakeTurret", fake.transform).transform;
                // The decoy exposes its turret and body MeshFilters so their meshes can be
                // swapped.
                fake.turretModelMesh = Model("FakeTurretModel", fake.turret).GetComponent<MeshFilter>();
                fake.baseModelMesh = Model("FakeBody", fake.transform).GetComponent<MeshFilter>();
                s.clonePrefab = fake;
                break;
        }
    }

    /// <summary>A charge that stuns and hurts what it meets, for the hero's skill or the boss's.</summary>
    static void Charge(PowerChargeSkill skill, bool enemy)
    {
        // The same setup serves both sides; enemy decides the distance (24 against the hero's 12)
        // and the ejector's layer.
        skill.isEnemy = enemy;
        skill.typeActivate = TypeActivateSkill.Direction;
        skill.damage = 20;
        skill.stunDuration = 2;
        skill.chargeDistance = enemy ? 24 : 12;
        skill.obstacles = LayerMask.GetMask("Default");
        skill.ejectorPrefab = Model("ChargeFX", null).AddComponent<PowerChargeEjector>();
        // The ejector is made a prefab before its layer and collider are set, so they end up in
        // the prefab.
        Engine.Prefab(skill.ejectorPrefab.gameObject);
        skill.ejectorPrefab.gameObject.layer = L(enemy ? "EnemyBullets" : "BulletHero");
        // A trigger box 2 units high, standing on the ground.
        Box(skill.ejectorPrefab.gameObject, 2, true);
    }

    static LaserBeam Laser(string name, Transform parent, string hits)
    {
        // The laser starts 1 up and 1 ahead of its parent, for example the melee tank's or
        // sniper's muzzle.
        LaserBeam laser = Child<LaserBeam>(name, parent, new Vector3(0, 1, 1));
        // The LineRenderer starts disabled, so no beam shows until the laser is used.
        laser.gameObject.AddComponent<LineRenderer>().enabled = false;
        // The beam stops on "Default" as well as on the target layer passed in hits, so walls
        // block it.
        laser.laserHitLayer = LayerMask.GetMask("Default", hits);
        laser.laserHitEmitter = Child<ParticleSystem>(name + "Hit", laser.transform, Vector3.zero);
        laser.laserHitEmitterGlow = Child<ParticleSystem>(name + "Glow", laser.transform, Vector3.zero);
        laser.laserAfterDeactivate = Child<ParticleSystem>(name + "Soot", laser.transform, Vector3.zero);
        laser.laserMeltEmitter = Child<ParticleSystem>(name + "Melt", laser.transform, Vector3.zero);
        return laser;
    }

    /// <summary>An enemy tank prefab: body, turret with its muzzle, agent, its own bullet and wreck. A Rigidbody only
    /// when asked: a skill that pushes the tank adds its own, and an object takes one only.</summary>
    static T Enemy<T>(string name, int health, float speed, float attackRadius, float reload, int damage, bool body = false) where T : EnemyTank
    {
        // The layer "Enemies" and the tag "Enemy" are what the hero's auto-aim mask and other
        // scripts look for.
        GameObject go = Prefab(name, "Enemies");
        go.tag = "Enemy";
        Box(go, 2);
        // When asked for, the body is kinematic, so it does not fall or get pushed around by
        // collisions.
        if (body)
            go.AddComponent<Rigidbody>().isKinematic = true;
        NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
        agent.speed = speed;
        // Agents stop 1 unit short of their destination.
        agent.stoppingDistance = 1;
        T tank = go.AddComponent<T>();
        Model("Body", go.transform);
        tank.turret = Model("Turret", go.transform).transform;
        tank.spawnerBulletTransform = Child<Transform>("Muzzle", tank.turret, new Vector3(0, 1, 1.5f));
        tank.shootFX = Child<ParticleSystem>("ShootFX", tank.turret, Vector3.zero);
        tank.deathEffect = Wreck();
        tank.startHealth = health;
        tank.attackRadius = attackRadius;
        tank.reloadDuration = reload;
        tank.turretRotationSpeed = 180;
        tank.deadExpirience = 20;
        // health and damage are ints, so the division truncates before the floor of 1: the simple
        // tank gives 20*3/50 = 1, the fast one 15*2/50 = 0 raised to 1, the general 60*3/50 = 3,
        // and the boss 200*4/50 = 16.
        tank.weight = Mathf.Max(1, health * damage / 50);
        // The default bullet flies 5 further than the attack radius, for example 15 for the simple
        // tank's radius 10; some enemies replace it afterwards.
        tank.bulletPrefab = Bullet<BaseBullet>(name + "Bullet", false, 15, damage, attackRadius + 5);
        return tank;
    }

    static Transform[] Wheels(EnemyTank tank, int count)
    {
        Transform[] wheels = new Transform[count];
        for (int i = 0; i < count; i++)
            wheels[i] = Child<Transform>("Wheel" + (i + 1), tank.transform, new Vector3(i % 2 == 0 ? -1 : 1, 0.3f, i / 2 - count / 4f));
        return wheels;
    }

    /// <summary>Every enemy kind, by name.</summary>
    static Dictionary<string, EnemyTank> Enemies()
    {
        // Every call builds a whole new set of enemy prefabs, so each level gets its own.
        var enemies = new Dictionary<string, EnemyTank>();

        // Arguments in order: prefab name, health, move speed, attack radius, reload and bullet
        // damage.
        enemies["Simple"] = Enemy<SimpleTankEnemy>("SimpleTank", 20, 4, 10, 1.5f, 3);
        enemies["Fast"] = Enemy<FastAndSmallEnemyTank>("FastTank", 15, 6, 9, 2, 2);
        ((FastAndSmallEnemyTank)enemies["Fast"]).burstBulletsQuantity = 3;
        ((FastAndSmallEnemyTank)enemies["Fast"]).burstBulletsInterval = 0.1f;

        // The same general and damage-dealer setup is built twice, once with the plain classes and
        // once with the arena classes, which are stored under keys ending in "Arena".
        foreach (bool arena in new[] { false, true })
        {
            EnemyTank general = arena ? (EnemyTank)Enemy<GeneralEnemyTankArena>("GeneralTankArena", 60, 3, 12, 2, 3) : Enemy<GeneralEnemyTank>("GeneralTank", 60, 3, 12, 2, 3);
            // The main gun's shell takes its name from the tank object, one for each variant.
            BaseBullet shell = Bullet<GravityBullet>(general.name + "Shell", false, 15, 8, 15);
            // These fields are set by name through Build.Field; the main gun fires every 3 seconds
            // and the tank may have at most 2 slaves.
            Build.Field(general, "mainGunBulletPrefab", shell);
            Build.Field(general, "mainGunCD", 3f);
            Build.Field(general, "mainGunShootFx", Child<ParticleSystem>("MainGunFX", general.transform, Vector3.zero));
            Build.Field(general, "maxSlaves", 2);
            enemies[arena ? "GeneralArena" : "General"] = general;

            EnemyTank dealer = arena ? (EnemyTank)Enemy<DamageDealerEnemyTankArena>("DamageDealerArena", 40, 3.5f, 10, 2.5f, 2) : Enemy<DamageDealerEnemyTank>("DamageDealer", 40, 3.5f, 10, 2.5f, 2);
            // The pellet does 1 damage with a range of 8.
            Build.Field(dealer, "shotgunBulletPrefab", Bullet<GravityBullet>(dealer.name + "Pellet", false, 15, 1, 8));
            enemies[arena ? "DamageDealerArena" : "DamageDealer"] = dealer;
        }

        // Attack radius 6; the hurt comes mostly from the laser, 4 damage over a 1-second shot.
        MeleeEnemyTank melee = Enemy<MeleeEnemyTank>("MeleeTank", 30, 5, 6, 2, 1);
        Build.Field(melee, "laser", Laser("Laser", melee.spawnerBulletTransform, "Hero"));
        melee.laserDamage = 4;
        melee.shootTime = 1;
        enemies["Melee"] = melee;

        // Bullet damage 0 here, because the default bullet is replaced by the homing missile
        // below.
        MissileEnemyTank missile = Enemy<MissileEnemyTank>("MissileTank", 25, 3.5f, 14, 4, 0);
        EnemyHomingMissile homing = Bullet<EnemyHomingMissile>("EnemyMissile", false, 8, 8, 20);
        homing.maxSpeed = 10;
        // The missile is slower than the hero's (max speed 10, drag 2) and explodes over a radius
        // of 2.
        homing.m_rb.drag = 2;
        homing.aoeRadius = 2;
        homing.engine = Child<Transform>("Engine", homing.transform, Vector3.zero);
        homing.engineFire = Child<ParticleSystem>("EngineFire", homing.engine, Vector3.zero);
        missile.bulletPrefab = homing;
        missile.wheels = Wheels(missile, 4);
        enemies["Missile"] = missile;

        SniperTankEnemy sniper = Enemy<SniperTankEnemy>("SniperTank", 20, 3, 18, 4, 0);
        sniper.bulletPrefab = Bullet<PiercerBullet>("SniperBullet", false, 40, 12, 25);
        ((PiercerBullet)sniper.bulletPrefab).col = sniper.bulletPrefab.GetComponent<Collider>();
        sniper.chargeTime = 1.5f;
        // The sniper's scope is a laser that hits the hero layer; it charges for 1.5 seconds and
        // has 8 wheels.
        sniper.laserScope = Laser("Scope", sniper.spawnerBulletTransform, "Hero");
        sniper.wheels = Wheels(sniper, 8);
        enemies["Sniper"] = sniper;

        ArtemisTankEnemy artemis = Enemy<ArtemisTankEnemy>("ArtemisTank", 40, 3, 20, 3, 0);
        // An artillery strike of 10 damage over a radius of 3, falling 1.5 seconds after it is
        // marked.
        artemis.bulletPrefab = Blast("ArtilleryStrike", 10, 1.5f, 3);
        artemis.wheels = Wheels(artemis, 2);
        artemis.gunDeploymentTime = 1;
        // The artillery tank stays at least 6 away and backs off at speed 6; the carriage is the
        // turret itself and spent shells leave from the muzzle.
        artemis.minAttackRaduis = 6;
        artemis.runawaySpeed = 6;
        artemis.animator = artemis.gameObject.AddComponent<Animator>();
        artemis.gunCarriage = artemis.turret;
        artemis.shellContainer = artemis.spawnerBulletTransform;
        artemis.shellPrefab = Prefab("ShellCase").AddComponent<Rigidbody>();
        enemies["Artemis"] = artemis;

        // The truck's body sets it rolling when it dies.
        DynamiteTruckEnemy truck = Enemy<DynamiteTruckEnemy>("DynamiteTruck", 10, 6, 4, 1, 0, true);
        // Near-instant dynamite, 0.05 seconds, of 20 damage over a radius of 4.
        truck.bulletPrefab = Blast("Dynamite", 20, 0.05f, 4);
        enemies["Dynamite"] = truck;

        ChargeBoss boss = Enemy<ChargeBoss>("ChargeBoss", 200, 3, 12, 2, 4);
        boss.shotgunBulletPrefab = Bullet<GravityBullet>("BossPellet", false, 15, 2, 8);
        // The charge skill is added to the boss's own object and recharges every 2.5 seconds;
        // Charge then gives it the enemy distance of 24 and the enemy bullet layer.
        boss.chargeSkill = boss.gameObject.AddComponent<PowerChargeSkill>();
        boss.chargeSkill.cooldown = 2.5f;
        Charge(boss.chargeSkill, true);
        // The boss also drops mines on the enemy side, using a mine prefab of its own; the field
        // is set by name.
        MineSkill mines = boss.gameObject.AddComponent<MineSkill>();
        mines.isEnemy = true;
        mines.minePrefab = MinePrefab("BossMine", false);
        Build.Field(boss, "minesSkill", mines);
        enemies["ChargeBoss"] = boss;
        return enemies;
    }

    // ---- bonuses ----

    static T Bonus<T>(string name, float duration, bool inScene = false) where T : BaseDropBonus
    {
        // inScene builds a plain object that stays in the scene, as for the ready-placed gun
        // boxes; otherwise the bonus is a prefab.
        GameObject go = inScene ? Build.Obj(name) : Prefab(name);
        // Bonuses go on the "Bonus" layer, replacing the layer Prefab set, and get a trigger box
        // 1.5 high to be driven over.
        go.layer = L("Bonus");
        Box(go, 1.5f, true);
        Model(name + "Box", go.transform);
        T bonus = go.AddComponent<T>();
        bonus.duration = duration;
        return bonus;
    }

    static GunBoxDropBonus GunBox(BaseGun gun, bool inScene = false)
    {
        // A gun box has duration 0; gun may be null, as for the drop manager's gunBoxPrefab.
        GunBoxDropBonus box = Bonus<GunBoxDropBonus>("GunBox", 0, inScene);
        box.gun = gun;
        return box;
    }

    /// <summary>
    /// Each dropped gun sits on a new prefab named after its type, with its own bullet prefab.
    /// </summary>
    static BaseGun DropGun(Type type) => Gun(type, Prefab(type.Name));

    // ---- levels ----

    /// <summary>The level's HUD canvas and drop tables, while its scene is built.</summary>
    static Transform levelHud;
    /// <summary>
    /// Set by Level each time it runs and read afterwards by Level2, so they always refer to the
    /// level built last.
    /// </summary>
    static DropBonusesManager levelDrops;

    /// <summary>
    /// What every level holds: the walkable area (a square field in a band of area "Spawn"), the
    /// GameManager with its FX, the DropBonusesManager with its tables, the level's HUD (joystick,
    /// active bonuses) and the SuperWaveSpawner that counts kills and drops chests.
    /// </summary>
    static SuperWaveSpawner Level(bool floatingJoystick)
    {
        // A 44 by 44 field (±22) inside a band reaching ±32.
        Ground(22, 32);

        GameManager game = Build.Obj<GameManager>("GameManager");
        game.enableFloatingDamage = true;
        // Separate floating damage text prefabs for enemies and for the hero.
        game.floatingTextPrefab = FloatingText("DamageText");
        game.floatingTextPlayerPrefab = FloatingText("HeroDamageText");
        game.empMat = new Material { name = "Emp" };
        game.empMainFX = Fx("EmpFX").transform;
        game.empElectrizedFX = Fx("ElectrizedFX");
        game.tankFireFX = Fx("TankFireFX");
        game.invisibilityMat = new Material { name = "Invisibility" };
        game.weaponsMat = new Material { name = "Weapons" };

        // Assigned to levelDrops in the same step so that Level2 can read its drop table later.
        DropBonusesManager drops = levelDrops = Build.Obj<DropBonusesManager>("DropBonusesManager");
        ShieldImmortalDropBonus shield = Bonus<ShieldImmortalDropBonus>("ShieldBonus", 5);
        shield.fxPrefab = Sticky("ImmortalFX");
        ExpirienceDropBonus exp = Bonus<ExpirienceDropBonus>("ExpBonus", 0);
        exp.countExp = 50;
        exp.expirienceFX = Fx("ExpFX");
        FreezeDropBonus freeze = Bonus<FreezeDropBonus>("FreezeBonus", 4);
        freeze.fxPrefab = Fx("FreezeFX").gameObject;
        freeze.frostbitPrefab = Fx("FrostbitFX").gameObject;
        ReturnBulletsDropBonus mirror = Bonus<ReturnBulletsDropBonus>("ReturnBulletsBonus", 5);
        mirror.fxPrefab = Sticky("ReflectFX");
        // The barrier round the hero: enemy bullets that reach it come back as the hero's.
        mirror.fxPrefab.tag = "ReflectBarrier";
        mirror.fxPrefab.layer = L("ReflectBarrier");
        SphereCollider barrier = mirror.fxPrefab.AddComponent<SphereCollider>();
        // A trigger sphere of radius 2.5 round the hero.
        barrier.radius = 2.5f;
        barrier.isTrigger = true;
        // The reflected bullets are hero bullets: speed 25, damage 10, range 20.
        mirror.fxPrefab.AddComponent<ReflectBarrier>().reflectedBulletPrefab = Bullet<BaseBullet>("ReflectedBullet", true, 25, 10, 20);
        FireRainDropBonus rain = Bonus<FireRainDropBonus>("FireRainBonus", 3);
        rain.fxSpawner = Prefab("FireRain");
        // The rain is its own prefab: a spawner of fire effects that removes itself after 5
        // seconds, while the bonus deals 2 damage every 0.5 seconds over 2 seconds.
        rain.fxSpawner.AddComponent<FireRainFXSpawner>().prefab = Fx("FireRainFX").transform;
        rain.fxSpawner.AddComponent<AutoDestroy>().time = 5;
        rain.damage = 2;
        rain.dotDuration = 2;
        rain.dotInterval = 0.5f;
        DoubleDamageDropBonus twice = Bonus<DoubleDamageDropBonus>("DoubleDamageBonus", 5);
        twice.doubleDamageMat = new Material { name = "DoubleDamage" };
        twice.doubleDamageAura = Fx("DoubleDamageAuraFX");
        twice.doubleDamageGunFX = Fx("DoubleDamageGunFX");
        // The weights add up to 14, so repair comes out 3 times in 14 and attack speed 2 times in
        // 14.
        drops.dropBonuses = new[]
        {
            new BonusInfo { weight = 3, bonus = Repair() },
            new BonusInfo { weight = 2, bonus = Bonus<AttackSpeedDropBonus>("AttackSpeedBonus", 5) },
            new BonusInfo { weight = 1, bonus = shield },
            new BonusInfo { weight = 2, bonus = exp },
            new BonusInfo { weight = 1, bonus = freeze },
            new BonusInfo { weight = 1, bonus = Bonus<FireBulletsDropBonus>("FireBulletsBonus", 5) },
            new BonusInfo { weight = 1, bonus = Bonus<SlowTimeDropBonus>("SlowTimeBonus", 5) },
            new BonusInfo { weight = 1, bonus = mirror },
            new BonusInfo { weight = 1, bonus = rain },
            new BonusInfo { weight = 1, bonus = twice },
        };
        ((AttackSpeedDropBonus)drops.dropBonuses[1].bonus).rapidFireFX = Fx("RapidFireFX");
        // The gun box template carries no gun.
        drops.gunBoxPrefab = GunBox(null);
        drops.dropWeapons = new[]
        {
            new WeaponInfo { weight = 2, gun = DropGun(typeof(SeekerRocketsGun)) },
            new WeaponInfo { weight = 1, gun = DropGun(typeof(BrowningGun)) },
        };
        drops.percentageDropBonus = 25;
        drops.weightDropBonuses = 3;
        drops.weightDropWeapons = 1;
        drops.chestInGamePrefab = Prefab("ChestInGame").AddComponent<ChestInGame>();
        drops.chestInGamePrefab.animatorChest = drops.chestInGamePrefab.gameObject.AddComponent<Animator>();
        drops.chestInGamePrefab.goldPilePrefab = Prefab("GoldPile");

        // The HUD is 1080 by 1920 at the scene root and is kept in levelHud so Level2 can put the
        // wave label under it.
        RectTransform hud = Build.Ui("LevelHud", null, 1080, 1920);
        levelHud = hud;
        hud.gameObject.AddComponent<Canvas>();
        // A floating joystick (used by the arena) gets a 500 by 600 touch area with a 200 by 200
        // pad inside; the fixed one is a single 200 by 200 image.
        if (floatingJoystick)
        {
            MoveJoystick2 stick = Build.Ui<MoveJoystick2>("Joystick", hud, 500, 600);
            stick.gameObject.AddComponent<EventTrigger>();
            stick.accessMoveRect = stick.GetComponent<RectTransform>();
            stick.bkgJoystick = Build.Image("JoystickBkg", stick.transform);
            stick.bkgJoystick.rectTransform.sizeDelta = new Vector2(200, 200);
            stick.centerJoystick = Build.Image("Stick", stick.bkgJoystick.transform);
        }
        else
        {
            MoveJoystick stick = Build.Ui<MoveJoystick>("Joystick", hud, 200, 200);
            stick.gameObject.AddComponent<EventTrigger>();
            stick.gameObject.AddComponent<Image>();
            stick.centerJoystick = Build.Image("Stick", stick.transform);
        }
        drops.panelActiveBonuses = Build.Ui<PanelActiveBonuses>("ActiveBonuses", hud, 140, 600);
        // One active-bonus cell made as a prefab, 140 square, with a bar for the time left.
        ActiveBonus cell = Build.Prefab(Build.Ui<ActiveBonus>("ActiveBonus", null, 140, 140));
        cell.percentageBar = Build.Image("BonusTime", cell.transform);
        drops.panelActiveBonuses.prefabActiveBonus = cell;

        SuperWaveSpawner spawner = Build.Obj<SuperWaveSpawner>("SuperWaveSpawner");
        Build.Field(spawner, "spawnFX", Fx("SpawnFX"));
        // The chest settings: 30 percent, and 2 for numberWaveAccessDropChest1; Level2 and the
        // arena set the latter to 1.
        spawner.percentageDropChest1 = 30;
        spawner.numberWaveAccessDropChest1 = 2;

        BoxCollider ground = Build.Obj<BoxCollider>("Ground");
        // An 80 by 80 floor whose top face is at y = 0, since a thickness of 1 centred at -0.5
        // spans from -1 to 0.
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(80, 1, 80);
        // Two walls of size 6 placed at opposite corners of the field.
        Wall("Wall", new Vector3(-12, 0, 10), 6);
        Wall("Wall", new Vector3(12, 0, -10), 6);
        return spawner;
    }

    static RepairDropBonus Repair()
    {
        // A new repair prefab on each call, lasting 0.5.
        RepairDropBonus repair = Bonus<RepairDropBonus>("RepairBonus", 0.5f);
        repair.healFX = Fx("HealFX");
        return repair;
    }

    static Canvas FloatingText(string name)
    {
        Canvas canvas = Build.Prefab(Build.Ui<Canvas>(name, null, 100, 50));
        // The text canvas is raised 3 above its anchor and AutoDestroy gets a time of 1.
        canvas.transform.position = new Vector3(0, 3, 0);
        canvas.gameObject.AddComponent<AutoDestroy>().time = 1;
        Build.Text(name + "Value", canvas.transform);
        return canvas;
    }

    static GameObject Wall(string name, Vector3 position, float size)
    {
        // A wall is a blank model at the scene root with a box collider of the given size.
        GameObject wall = Model(name, null, position);
        Box(wall, size);
        return wall;
    }

    /// <summary>Walkable triangles with area ids: a square field inside a band of area 3, "Spawn".</summary>
    static void Ground(float inner, float outer)
    {
        List<Vector3> vertices = new List<Vector3>();
        List<int> indices = new List<int>();
        List<int> areas = new List<int>();
        // Each quad adds 4 vertices and two triangles (i, i+2, i+1 and i, i+3, i+2), and one area
        // id for each triangle.
        void Quad(float x0, float z0, float x1, float z1, int area)
        {
            int i = vertices.Count;
            vertices.AddRange(new[] { new Vector3(x0, 0, z0), new Vector3(x1, 0, z0), new Vector3(x1, 0, z1), new Vector3(x0, 0, z1) });
            indices.AddRange(new[] { i, i + 2, i + 1, i, i + 3, i + 2 });
            areas.AddRange(new[] { area, area });
        }
        // Four strips make the band: the top and bottom ones run the full width from -outer to
        // outer, and the side ones fill the gap between them, so no strip overlaps another; that
        // gives 5 quads, 20 vertices and 10 triangles.
        Quad(-inner, -inner, inner, inner, 0);
        Quad(-outer, inner, outer, outer, 3);
        Quad(-outer, -outer, outer, -inner, 3);
        Quad(-outer, -inner, -inner, inner, 3);
        Quad(inner, -inner, outer, inner, 3);
        // Area names are listed by index, so id 3 in the band is "Spawn" and id 0 is "Walkable".
        NavMesh.SetAreaNames(new[] { "Walkable", "Not Walkable", "Jump", "Spawn" });
        NavMesh.SetTriangulation(vertices.ToArray(), indices.ToArray(), areas.ToArray());
    }

    /// <summary>A wave preset: slots of (tank, count); a null starts the next group.</summary>
    static WavePreset Preset(string name, Transform parent, float pause, params object[] slots)
    {
        WavePreset preset = Build.Obj<WavePreset>(name, parent);
        // Every group in the preset shares the same pause.
        PresetGroup group = new PresetGroup { groupSpawnPauseTime = pause };
        preset.presetGroups.Add(group);
        // Slots are read in pairs (tank, count) and a null starts the next group; for example
        // General, 1, null, DamageDealer, 1, Simple, 1 gives {General ×1} and then {DamageDealer
        // ×1, Simple ×1}. A tank with no count after it makes slots[++i] run past the end and
        // throw.
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] == null)
                preset.presetGroups.Add(group = new PresetGroup { groupSpawnPauseTime = pause });
            else
                group.presetGroup.Add(new PresetSlot { tank = (EnemyTank)slots[i], count = (int)slots[++i] });
        }
        // The weight the editor works out on each change (OnValidate) and keeps in the scene.
        typeof(WavePreset).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(preset, null);
        return preset;
    }

    /// <summary>Level 1: SuperWaveSpawner waves from presets (the bar follows them), a fire trap and a wall to break.</summary>
    static void Level1()
    {
        // A fresh set of enemy prefabs for this level.
        var enemies = Enemies();
        SuperWaveSpawner spawner = Level(false);
        // The presets hang under the spawner's own object.
        Transform presets = spawner.transform;
        // randomWavesContainer = { ... } is a collection initializer, so it adds to the list
        // already there instead of making a new one; each wave picks among its presets, and the
        // waves last 20, 25 and 30 seconds.
        spawner.waves = new List<WavesRandomizerContainer>
        {
            new WavesRandomizerContainer { waveDuration = 20, randomWavesContainer = { Preset("Scouts", presets, 5, enemies["Simple"], 2) } },
            new WavesRandomizerContainer { waveDuration = 25, randomWavesContainer =
            {
                Preset("Raiders", presets, 5, enemies["Simple"], 1, enemies["Fast"], 1),
                Preset("Flankers", presets, 5, enemies["Fast"], 2),
            } },
            new WavesRandomizerContainer { waveDuration = 30, randomWavesContainer =
            {
                Preset("Heavies", presets, 5, enemies["General"], 1, null, enemies["DamageDealer"], 1, enemies["Simple"], 1),
            } },
        };
        // A private field set by name, so that this level can call the win.
        Build.Field(spawner, "canCallWin", true);

        FireTrap trap = Build.Obj<FireTrap>("FireTrap");
        trap.transform.position = new Vector3(7, 0, 0);
        // On "Ignore Raycast", so auto-aim casts and lasers pass over the trap.
        trap.gameObject.layer = L("Ignore Raycast");
        // A body of its own, so that tanks without one burn in it too.
        trap.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // A trigger box of 3 set as the trap's collider; it waits 2 seconds, warns for 1, burns
        // for 3, and leaves burns of 3 every 0.5 seconds for 2 seconds.
        Build.Field(trap, "m_col", Box(trap.gameObject, 3, true));
        Build.Field(trap, "firePS", Child<ParticleSystem>("Fire", trap.transform, Vector3.zero));
        Build.Field(trap, "pause", 2f);
        Build.Field(trap, "warning", 1f);
        Build.Field(trap, "duration", 3f);
        Build.Field(trap, "dotDuration", 2f);
        Build.Field(trap, "dotInterval", 0.5f);
        Build.Field(trap, "dotDps", 3);

        DestroyableWall wall = Wall("DestroyableWall", new Vector3(0, 0, 8), 3).AddComponent<DestroyableWall>();
        // The "Enemy" tag lets the wall take the hero's hits; at 60 health it changes through
        // three meshes, from cracked to ruined.
        wall.tag = "Enemy";
        wall.currentHealth = 60;
        Build.Field(wall, "mf", wall.GetComponent<MeshFilter>());
        Build.Field(wall, "meshes", new[] { new Mesh { name = "Cracked" }, new Mesh { name = "Broken" }, new Mesh { name = "Ruined" } });
    }

    /// <summary>Level 2: WavesManager waves from EnemiesManager's power table, spawned at NewRespawnEnemies points; a row of bonuses.</summary>
    static void Level2()
    {
        // Level must run first, since it sets levelHud and levelDrops, which are used below.
        SuperWaveSpawner spawner = Level(false);
        // Here it only counts the kills and drops the chests: its waves never start, so the first
        // chest is let in from the first wave.
        Build.Field(spawner, "startOnTrigger", true);
        spawner.numberWaveAccessDropChest1 = 1;
        // The WavesManager gets its wave label under this level's HUD; the value it returns is not
        // kept.
        Level2Waves(levelHud);

        for (int i = 0; i < 3; i++)
        {
            // Three points at 0, 120 and 240 degrees on a radius of 20: (0, 0, 20), about (17.3,
            // 0, -10) and about (-17.3, 0, -10).
            float angle = i * 120 * Mathf.Deg2Rad;
            NewRespawnEnemies respawn = Build.Obj<NewRespawnEnemies>("Respawn" + (i + 1));
            respawn.transform.position = new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)) * 20;
            respawn.moveToPosition = Build.Obj("MoveTo", respawn.transform).transform;
            // Set in world space after parenting, so each point's target lies halfway to the
            // centre, for example (0, 0, 10).
            respawn.moveToPosition.position = respawn.transform.position * 0.5f;
        }

        // A row of every drop bonus and a gun box south of the start, to drive over one by one.
        BonusInfo[] bonuses = levelDrops.dropBonuses;
        // The bound is <= so that one extra entry follows the ten bonuses: the Gauss gun box. The
        // 11 items run at 3.6 apart from x = -18 to x = 18.
        for (int i = 0; i <= bonuses.Length; i++)
        {
            // The bonus prefabs are copied into the scene with Instantiate, while the gun box is
            // built straight in the scene.
            BaseDropBonus bonus = i < bonuses.Length ? UnityEngine.Object.Instantiate(bonuses[i].bonus) : GunBox(DropGun(typeof(GaussCannonGun)), true);
            bonus.transform.position = new Vector3(-18 + i * 3.6f, 0, -5);
        }
    }

    /// <summary>Level 2's WavesManager with its EnemiesManager and power tables, its wave label under hud.</summary>
    static WavesManager Level2Waves(Transform hud)
    {
        // A fresh set of enemy prefabs, whose keys must match the names in the table below or the
        // lookup throws.
        var enemies = Enemies();
        WavesManager waves = Build.Obj<WavesManager>("WavesManager");
        // Three power levels, with constUpPowerWave 1.2; the next wave comes 30 seconds after the
        // last enemy is spawned or 3 seconds after the last one dies.
        waves.powerLevels = new float[] { 200, 300, 400 };
        waves.constUpPowerWave = 1.2f;
        waves.delayNextWaveAfterLastEnemySpawn = 30;
        waves.delayNextWaveAfterLastEnemyDead = 3;
        waves.intervalBetweenTanks = 0.5f;
        Text label = Build.Text("WaveText", hud);
        waves.currentWaveText = label;
        waves.currentWaveAnimator = label.gameObject.AddComponent<Animator>();

        EnemiesManager manager = waves.gameObject.AddComponent<EnemiesManager>();
        // name, health, damage, shots a second, level and wave it comes from
        object[,] table =
        {
            { "Simple", 20f, 5f, 1f, 1f, 1f }, { "Melee", 30f, 4f, 1f, 2f, 1f }, { "Dynamite", 10f, 20f, 1f, 2f, 2f },
            { "Missile", 25f, 8f, 0.5f, 2f, 2f }, { "Sniper", 20f, 15f, 0.5f, 2f, 3f }, { "Artemis", 40f, 10f, 0.5f, 2f, 4f },
        };
        // One EnemyInfo for each table row, six in all.
        manager.enemies = new EnemyInfo[table.GetLength(0)];
        for (int i = 0; i < manager.enemies.Length; i++)
        {
            // Each row gives the prefab, health, damage and shots per second, plus the level and
            // wave from which it may appear; the curve and weight constants are the same for every
            // enemy.
            manager.enemies[i] = new EnemyInfo
            {
                name = (string)table[i, 0], prefab = enemies[(string)table[i, 0]],
                health = (float)table[i, 1], damage = (float)table[i, 2], shootPerSecond = (float)table[i, 3], specialAbilityEffects = 1,
                constHealth1 = 1.1f, constHealth2 = 5, constDamage1 = 1.1f, constDamage2 = 1,
                weightForSample = 10, accessOnLevel = (float)table[i, 4], accessOnWaveInLevel = (float)table[i, 5], weightLimit = 1,
            };
        }
        return waves;
    }

    /// <summary>The arena: the fixed-script spawners, a respawn point for the boss, a bonus that refills, a gun box.</summary>
    static void Arena1()
    {
        var enemies = Enemies();
        // true asks for the floating joystick.
        SuperWaveSpawner waves = Level(true);
        // As in Level2, this spawner is only started by trigger, and chests are let in from the
        // first wave.
        Build.Field(waves, "startOnTrigger", true);
        waves.numberWaveAccessDropChest1 = 1;

        // The five enemy slots are filled by assignment; the arena general goes in slot 2.
        tankSpawner spawner = Build.Obj<tankSpawner>("TankSpawner");
        spawner.spawnFX = Fx("SpawnFX");
        spawner.enemy1 = enemies["Simple"].gameObject;
        spawner.enemy2 = enemies["GeneralArena"].gameObject;
        spawner.enemy3 = enemies["Fast"].gameObject;
        spawner.enemy4 = enemies["Missile"].gameObject;
        spawner.enemy5 = enemies["Sniper"].gameObject;

        // Its script brings only enemy1; the others are set as for the other spawner.
        TankSpawnerZenmeza zenmeza = Build.Obj<TankSpawnerZenmeza>("TankSpawnerZenmeza");
        // Both spawners share one spawn effect prefab.
        zenmeza.spawnFX = spawner.spawnFX;
        // Slot 1 holds the arena damage dealer, the one enemy the script brings.
        zenmeza.enemy1 = enemies["DamageDealerArena"].gameObject;
        zenmeza.enemy2 = enemies["Melee"].gameObject;
        zenmeza.enemy3 = enemies["Dynamite"].gameObject;
        zenmeza.enemy4 = enemies["Artemis"].gameObject;
        zenmeza.enemy5 = enemies["Simple"].gameObject;

        RespawnEnemies respawn = Build.Obj<RespawnEnemies>("BossRespawn");
        respawn.enemyPrefab = enemies["ChargeBoss"];
        // The boss respawns 3 seconds after death.
        respawn.durationTimeRespawn = 3;
        // The boss's point lies 18 units south of the respawn object and carries a mark as its
        // child.
        Child<Transform>("BossPointMark", Child<Transform>("BossPoint", respawn.transform, new Vector3(0, 0, -18)), Vector3.zero);

        InfiniteBonusSpawner bonuses = Build.Obj<InfiniteBonusSpawner>("InfiniteBonusSpawner");
        // On the "Bonus" layer, with its BoxCollider turned into a trigger so tanks can drive into
        // it.
        bonuses.gameObject.layer = L("Bonus");
        bonuses.transform.position = new Vector3(-6, 0, 0);
        bonuses.GetComponent<BoxCollider>().isTrigger = true;
        // It hands out a repair prefab every 2 seconds, set by name.
        Build.Field(bonuses, "bonusPrefab", Repair().gameObject);
        Build.Field(bonuses, "spawnDelay", 2f);

        // A rocket gun box lying ready in the scene, 6 north of the centre.
        GunBox(DropGun(typeof(SeekerRocketsGun)), true).transform.position = new Vector3(0, 0, 6);
    }

    // ---- the menu over a level ----

    static void InGameMenu()
    {
        // The menu is its own full-screen canvas at the scene root, with a CanvasScaler.
        MenuInGame menu = Build.Ui<MenuInGame>("InGameMenu", null, 1080, 1920);
        menu.gameObject.AddComponent<Canvas>();
        menu.gameObject.AddComponent<CanvasScaler>();
        Transform root = menu.transform;

        RectTransform main = Build.Ui("MainPanel", root, 1080, 1920);
        menu.mainPanel = main.gameObject;
        // Buttons are wired directly to the menu's click methods through Build.Button, with the
        // label as the last argument.
        Build.Button("PauseButton", main, menu.ClickPause, "Pause");
        Build.Text("EnemiesLabel", main, "Enemies");
        menu.textCountEnemies = Build.Text("EnemiesCount", main, "0");

        Image bar = Build.Image("WavesProgressBar", main);
        bar.gameObject.AddComponent<WavesProgressBar>();
        // The bar's two end colours are private fields set by name: green on the left and red on
        // the right.
        Build.Field(bar.GetComponent<WavesProgressBar>(), "left", Color.green);
        Build.Field(bar.GetComponent<WavesProgressBar>(), "right", Color.red);
        menu.waveProgressBarAnimator = bar.gameObject.AddComponent<Animator>();
        menu.waveProgressBarImage = Build.Image("WavesProgress", bar.transform);
        menu.waveProgressBarPoint = Build.Image("WavePoint", bar.transform);
        menu.waveProgressBarPoint.gameObject.AddComponent<Animation>();
        menu.waveProgressBarText = Build.Text("WavesText", bar.transform);

        Image fire = Build.Image("FireButton", main);
        fire.gameObject.AddComponent<EventTrigger>();
        // Firing is handled by AimAttack on an image with an EventTrigger.
        fire.gameObject.AddComponent<AimAttack>();

        // Slots 0 and 1 line up with the two arrow images of CanvasDirection below.
        menu.buttonSkill1 = SkillButton("Skill1Button", 0, main);
        menu.buttonSkill2 = SkillButton("Skill2Button", 1, main);

        RectTransform perks = Build.Ui("UpgradePanel", root, 1000, 800);
        perks.gameObject.AddComponent<Animator>();
        menu.upgradePanel = perks.gameObject;
        // No listener is passed to Build.Button here; the LevelUpButton is added afterwards and
        // its open method hooked up then.
        Button levelUp = Build.Button("LevelUpButton", main, null);
        LevelUpButton upgrades = levelUp.gameObject.AddComponent<LevelUpButton>();
        levelUp.onClick.AddListener(upgrades.ClickOpenUpgradeWindow);
        menu.buttonPerkUpgrade = levelUp.gameObject;
        // The panel that opens is the same object the menu holds as upgradePanel.
        upgrades.upgradePanel = perks.gameObject;
        upgrades.img1 = Build.Image("LevelUpIdle", levelUp.transform);
        upgrades.img2 = Build.Image("LevelUpReady", levelUp.transform);
        upgrades.countUpgradesText = Build.Text("UpgradesCount", levelUp.transform);
        // A second count label, on the upgrade panel itself.
        upgrades.countUpgradesText2 = Build.Text("UpgradesLeft", perks);
        upgrades.perkUpgradeButton1 = Perk("Perk1", perks);
        upgrades.perkUpgradeButton2 = Perk("Perk2", perks);
        upgrades.perkUpgradeButton3 = Perk("Perk3", perks);
        Build.Button("PerksCloseButton", perks, upgrades.ClickCloseUpgradeWindow, "Close");

        RectTransform pause = Build.Ui("PausePanel", root, 800, 800);
        menu.pausePanel = pause.gameObject;
        Build.Button("ResumeButton", pause, menu.ClickPlay, "Resume");
        Build.Button("PauseRestartButton", pause, menu.ClickRestart, "Restart");
        Build.Button("PauseMenuButton", pause, menu.ClickMenu, "Menu");
        // Resume and the debug panel's close button both call ClickPlay.
        Build.Button("DebugParamsButton", pause, menu.ClickDebugParams, "Params");

        menu.gameOverPanel = Build.Ui<GameOverUI>("GameOverPanel", root, 1080, 1200);
        Transform over = menu.gameOverPanel.transform;
        Build.Text("GameOverTitle", over, "DEFEAT");
        Button repairButton = Build.Button("RepairButton", over, null);
        // The repair button is wired to its ButtonRepair component after that component is added;
        // its active and passive sprites are blank.
        ButtonRepair repair = repairButton.gameObject.AddComponent<ButtonRepair>();
        repairButton.onClick.AddListener(repair.Click);
        repair.spriteBkgActive = new Sprite();
        repair.spriteBkgPassive = new Sprite();
        repair.spriteIconActive = new Sprite();
        repair.spriteIconPassive = new Sprite();
        repair.textName = Build.Text("RepairName", repairButton.transform, "Continue");
        repair.textPrice = Build.Text("RepairPrice", repairButton.transform);
        repair.imageIcon = Build.Image("RepairGems", repairButton.transform);
        Build.Button("RestartButton", over, menu.ClickRestart, "Restart");
        Build.Button("GameOverMenuButton", over, menu.ClickMenu, "Menu");

        menu.winPanel1 = WinPanel(root, menu);

        RectTransform debug = Build.Ui("DebugParamsPanel", root, 800, 800);
        menu.debugParamsPanel = debug.gameObject;
        debug.gameObject.AddComponent<TankParamsDebug>().debugText = Build.Text("DebugParamsText", debug);
        Build.Button("DebugCloseButton", debug, menu.ClickPlay, "Close");

        // The hero's HUD is a separate canvas at the scene root, not under the menu.
        HeroInGameUI heroHud = Build.Ui<HeroInGameUI>("HeroHud", null, 300, 100);
        heroHud.gameObject.AddComponent<Canvas>();
        heroHud.levelText = Build.Text("HeroLevel", heroHud.transform);
        heroHud.percentageLevelBar = Build.Image("ExpBar", heroHud.transform);
        heroHud.healthBar = Build.Image("HealthBar", heroHud.transform);
        heroHud.overheatBar = Build.Image("EnergyBar", heroHud.transform);
        heroHud.targetMarker = Build.Obj("TargetMarker", heroHud.transform).transform;

        CanvasDirection direction = Build.Ui<CanvasDirection>("CanvasDirection", null, 300, 300);
        // One arrow for each skill slot, in slot order, plus a shared area image.
        direction.imageArrowDirection = new[] { Build.Image("Skill1Arrow", direction.transform), Build.Image("Skill2Arrow", direction.transform) };
        direction.imageAreaDirection = Build.Image("SkillArea", direction.transform);

        PerksManager perksManager = Build.Obj<PerksManager>("PerksManager");
        // Six perks offer two levels each and the drone offers one; see PerkOf for how the text is
        // built.
        perksManager.perks = new[]
        {
            PerkOf("Armor", "Takes {0} less damage", 0.1f, 0.2f), PerkOf("MoveSpeed", "Moves {0}% faster", 10, 20),
            PerkOf("AttackSpeed", "Shoots {0}% faster", 10, 20), PerkOf("Regeneration", "Heals {0} of health a second", 0.03f, 0.06f),
            PerkOf("MoreHealth", "{0} more health", 0.2f, 0.4f), PerkOf("MoreDamage", "{0} more damage", 0.2f, 0.4f),
            PerkOf("Drone", "A drone that shoots enemies", 1),
        };

        // A camera rig that follows the hero.
        Build.Obj<FPSManager>("FPSManager");
        CameraFollow rig = Build.Obj<CameraFollow>("CameraRig");
        Camera camera = Build.Obj<Camera>("MainCamera", rig.transform);
        camera.tag = "MainCamera";
        // 20 up and 12 back, pitched down 60 degrees: the view centre reaches the ground about 20
        // / tan 60° ≈ 11.5 ahead, close to the rig's own position.
        camera.transform.localPosition = new Vector3(0, 20, -12);
        camera.transform.localRotation = Quaternion.Euler(60, 0, 0);
    }

    static GameObject SkillButton(string name, int slot, Transform parent)
    {
        Image image = Build.Image(name, parent);
        // The image gets a Selectable and an EventTrigger, and ButtonSkill reads touches through
        // them; slot picks which of the hero's skills the button uses.
        image.gameObject.AddComponent<Selectable>();
        image.gameObject.AddComponent<EventTrigger>();
        ButtonSkill skill = image.gameObject.AddComponent<ButtonSkill>();
        skill.skillSlot = slot;
        skill.text = Build.Text(name + "Title", image.transform);
        skill.iconImage = Build.Image(name + "Icon", image.transform);
        skill.reloadImage = Build.Image(name + "Reload", image.transform);
        return image.gameObject;
    }

    static PerkUpgradeButton Perk(string name, Transform parent)
    {
        // Wired after the PerkUpgradeButton is added, so the click goes to perk.Click.
        Button button = Build.Button(name, parent, null);
        PerkUpgradeButton perk = button.gameObject.AddComponent<PerkUpgradeButton>();
        button.onClick.AddListener(perk.Click);
        perk.iconImage = Build.Image(name + "Icon", button.transform);
        perk.titleText = Build.Text(name + "Title", button.transform);
        perk.descriptionText = Build.Text(name + "Description", button.transform);
        return perk;
    }

    static PerkInfo PerkOf(string name, string description, params float[] values)
    {
        // One option for each value, named with a 1-based number ("Armor 1", "Armor 2"), and each
        // description formatted with that value using the current culture, for example "Takes 0.1
        // less damage". A description with no {0}, as for the drone, stays as written.
        PerkOption[] options = new PerkOption[values.Length];
        for (int i = 0; i < values.Length; i++)
            options[i] = new PerkOption { name = name + " " + (i + 1), description = string.Format(description, values[i]), value = values[i] };
        // Each perk gets a blank icon.
        return new PerkInfo { name = name, options = options, icon = new Sprite() };
    }

    static WinUI WinPanel(Transform parent, MenuInGame menu)
    {
        WinUI win = Build.Ui<WinUI>("WinPanel", parent, 1080, 1600);
        Transform root = win.transform;
        Build.Text("WinTitle", root, "VICTORY");
        RectTransform stats = Build.Ui("Stats", root, 800, 400);
        // The stats panel and the buttons are private fields of WinUI, set by name.
        Build.Field(win, "stats", stats.gameObject);
        win.damageText = Build.Text("DamageText", stats);
        win.timeText = Build.Text("TimeText", stats);
        win.killedEnemiesText = Build.Text("KillsText", stats);
        Build.Button("CloseStatsButton", stats, win.CloseStats, "OK");
        Build.Field(win, "statsButton", Build.Button("StatsButton", root, win.ShowStats, "Stats").gameObject);
        // Two chest buttons built the same way by WonChest.
        Build.Field(win, "buttonChest1", WonChest("Chest1Button", root));
        Build.Field(win, "buttonChest2", WonChest("Chest2Button", root));

        RectTransform content = Build.Ui("ChestsContent", root, 1080, 1000);
        Build.Field(win, "chestsContentObject", content.gameObject);
        // The loot panel lives in its own content object, and closing the loot hides that object.
        win.chestLoot = ChestLootPanel(content, () => content.gameObject.SetActive(false));
        win.chestLoot.typeChest = TypeChest.Drop;
        // The x2 button goes into the loot cell prefab, and DoubleCards reads that cell's count
        // text.
        LootFromChestCell cell = win.chestLoot.prefabLootChestCell.GetComponent<LootFromChestCell>();
        Button twice = Build.Button("DoubleButton", cell.transform, null, "x2");
        DoubleCards doubleCards = twice.gameObject.AddComponent<DoubleCards>();
        doubleCards.textCount = cell.textCount;
        doubleCards.lootFromChestCell = cell;
        twice.onClick.AddListener(doubleCards.OnClick);

        Build.Button("NextLevelButton", root, win.ClickNextLevel, "Next");
        Build.Button("WinMenuButton", root, menu.ClickMenu, "Menu");
        return win;
    }

    static GameObject WonChest(string name, Transform parent)
    {
        // Wired after ButtonChest is added, with its animator, particle system and RectTransform
        // set as private fields by name.
        Button button = Build.Button(name, parent, null);
        ButtonChest chest = button.gameObject.AddComponent<ButtonChest>();
        button.onClick.AddListener(chest.Click);
        Build.Field(chest, "animator", button.gameObject.AddComponent<Animator>());
        Build.Field(chest, "ps", Child<ParticleSystem>(name + "FX", button.transform, Vector3.zero));
        Build.Field(chest, "rTrans", button.GetComponent<RectTransform>());
        return button.gameObject;
    }
}

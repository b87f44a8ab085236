using UnityEngine;

/// <summary>
/// Base class for gun
/// </summary>
public abstract class BaseGun : MonoBehaviour {
    public BaseBullet bulletPrefab; // set in inspector

    /// <summary>
    /// Energy required for one shoot
    /// </summary>
    public float energyOneShoot = 45f;
    public float reloadDuration = 0.2f;
    public Texture iconGun;
    public Mesh gunModel;

    /// <summary>
    /// Spawn new bullet
    /// </summary>
    /// <param name="spawner">Transform of spawner</param>
    public abstract void Shoot(Transform spawner);


    public virtual void Start() { }

    /// <summary>
    /// Called when player is touching on joystick. 
    /// Especially used for FlameGun.
    /// </summary>
    public void BeginAttack() {
    }

    /// <summary>
    /// Called when player have stopped touching on joystick. 
    /// Especially used for FlameGun.
    /// </summary>
    public void EndAttack() {
    }

    /// <summary>
    /// Especially used for FlameGun
    /// </summary>
    private void Update() {
    }
}

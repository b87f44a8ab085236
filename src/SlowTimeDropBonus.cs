/*
 * Slows game time to koefSlowTime while active. Deactivate restores the time scale to 1.
 */
using UnityEngine;

public class SlowTimeDropBonus : BaseDropBonus
{
    public float koefSlowTime = 0.7f;

    public virtual void Start()
    {
        typeBonus = DropBonusesManager.TypeDropBonus.SlowTime;

        base.Start();
        // Invoke counts scaled time, so shrinking the duration by the same factor keeps the real
        // length. For example, 10 becomes 7 game seconds, which takes about 10 real seconds at a
        // 0.7 time scale.
        duration = duration * koefSlowTime;
    }

    public override void Activate()
    {
        Time.timeScale = koefSlowTime;
    }

    public override void Deactivate()
    {
        Time.timeScale = 1;
        base.Deactivate();
    }
}

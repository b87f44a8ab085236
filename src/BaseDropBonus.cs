/*
 * Base class for pickup bonuses. The first trigger contact disables the collider, runs the
 * subclass Activate, hides child visuals and schedules Deactivate after duration. While the bonus
 * is active, timeActive counts down each frame. The default Deactivate clears the active flag and
 * destroys the object. Start logs typeBonus, so subclasses assign it before calling base.Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseDropBonus : MonoBehaviour
{
    [HideInInspector] public DropBonusesManager.TypeDropBonus typeBonus;
    private Collider coll;

    public float duration;
    public float timeActive;

    private bool isActivate;

    public virtual void Start()
    {
        coll = GetComponent<Collider>();

        AnalyticsManager.LogEvent("DropedBonus", new Dictionary<string, string> { { "Name", string.Empty + typeBonus } });
    }

    public abstract void Activate();

    private void OnTriggerEnter(Collider col)
    {
        // This guard and the disabled collider make sure Activate runs at most once per bonus
        // object.
        if (isActivate)
            return;

        isActivate = true;
        coll.enabled = false;
        Activate();
        HideVisual();
        // timeActive counts down from the full duration, so it holds the remaining time while the
        // coroutine runs.
        timeActive = duration;
        StartCoroutine(ActiveState());
        // Deactivate is called by name, which runs the subclass override when there is one.
        Invoke("Deactivate", duration);
        if (DropBonusesManager.instance)
        {
            DropBonusesManager.instance.AddBonus(this);
        }
    }

    private void HideVisual()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
    }

    IEnumerator ActiveState()
    {
        while(isActivate)
        {
            timeActive -= Time.deltaTime;
            yield return null;
        }
    }

    public virtual void Deactivate()
    {
        isActivate = false;
        Destroy(gameObject);
    }
}

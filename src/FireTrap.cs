/*
 * Looping fire hazard: a coroutine cycles through an off phase of pause seconds, a warning phase,
 * and an active phase of duration seconds with its trigger enabled. Any Enemy or Hero that enters
 * the trigger gets a damage-over-time effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireTrap : MonoBehaviour
{
    [SerializeField] private float duration;
    [SerializeField] private float warning;
    [SerializeField] private float pause;
    [SerializeField] private float dotDuration;
    [SerializeField] private float dotInterval;
    [SerializeField] private int dotDps;
    [SerializeField] private BoxCollider m_col;
    [SerializeField] private ParticleSystem firePS;

    private void Start()
    {
        StartCoroutine(MainState());
    }

    private IEnumerator MainState()
    {
        while (true)
        {
            m_col.enabled = false;
            firePS.Stop();
            yield return new WaitForSeconds(pause);
            // Play(false) starts only this particle system, not its children, as the warning; the
            // later Play() includes the children.
            firePS.Play(false);
            yield return new WaitForSeconds(warning);
            firePS.Play();
            m_col.enabled = true;
            yield return new WaitForSeconds(duration);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other);
        if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "Hero")
        {
            other.gameObject.GetComponent<BaseTank>().AddDoT(dotDps, dotDuration, dotInterval);
        }
    }
}

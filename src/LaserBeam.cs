/*
 * Draws a LineRenderer laser from this transform along its forward axis to the first collider on
 * laserHitLayer within maxLaserLength. Hit particles follow the hit point. ActivateLaser starts
 * the melt particles and, a frame later, shows and widens the line. DeactivateLaser hides it,
 * stops the particles and stretches a soot effect over the last hit distance, which Update keeps
 * in heading.
 */
using System.Collections;
using UnityEngine;

public class LaserBeam : MonoBehaviour {

    public LayerMask laserHitLayer;
    [Space]
    public ParticleSystem laserHitEmitter;
    public ParticleSystem laserHitEmitterGlow;
    public ParticleSystem laserAfterDeactivate;
    public ParticleSystem laserMeltEmitter;
    public bool laserOn;
    public float maxLaserLength = 30f;
    public float growTime = 0.1f;
    LineRenderer lineRenderer;
    float maxWidth;
    float workTime;
    Vector3 heading;

    void Start() {
        lineRenderer = GetComponent<LineRenderer>();
        // The inspector width is kept as the target that GrowWidth ramps up to.
        maxWidth = lineRenderer.widthMultiplier;
    }

    void Update() {
        if (!laserOn) {
            return;
        }
        lineRenderer.SetPosition(0, transform.position);
        RaycastHit hit;
        // A miss leaves hit at its default, so hit.collider is null and the else branch runs.
        Physics.Raycast(transform.position, transform.forward, out hit, maxLaserLength, laserHitLayer);
        if (hit.collider != null) {
            heading = hit.point - transform.position;
            lineRenderer.SetPosition(1, hit.point);
            laserHitEmitter.transform.position = hit.point;
            if (!laserHitEmitterGlow.isEmitting) {
                laserHitEmitter.Play(false);
            }
            if (!laserHitEmitterGlow.isPlaying) {
                laserHitEmitter.Play();
            }
        } else {
            laserHitEmitter.Stop();
            laserHitEmitterGlow.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            // With no hit the line runs its full length and heading keeps the last hit distance.
            lineRenderer.SetPosition(1, transform.position + transform.forward * maxLaserLength);
        }
    }

    public void ActivateLaser() {
        laserOn = true;
        laserMeltEmitter.Play();
        StartCoroutine(EnableLineRenderer());
    }

    IEnumerator EnableLineRenderer() {
        // Waiting one frame lets Update set both line points first; if DeactivateLaser ran
        // meanwhile, the line stays hidden.
        yield return null;
        if (laserOn) {
            lineRenderer.enabled = true;
            StartCoroutine(GrowWidth());
        }
    }

    IEnumerator GrowWidth() {
        lineRenderer.widthMultiplier = 0.1f;
        while (lineRenderer.widthMultiplier < maxWidth) {
            // Width grows by maxWidth/growTime per second, e.g. maxWidth 1 and growTime 0.1 reach
            // full width in about 0.1 s, then it is clamped to exact.
            lineRenderer.widthMultiplier += (maxWidth / growTime) * Time.deltaTime;
            yield return null;
        }
        lineRenderer.widthMultiplier = maxWidth;
    }

    public void DeactivateLaser() {
        if (!laserOn) {
            return;
        }
        laserOn = false;
        lineRenderer.enabled = false;
        laserMeltEmitter.Stop();
        laserHitEmitter.Stop(false);
        laserHitEmitterGlow.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);

        // The soot effect is centred halfway along the beam and scaled to its length, e.g. a 10
        // unit hit gives z position 5 and z scale 10.
        float soot = heading.magnitude;
        laserAfterDeactivate.transform.localPosition = new Vector3(0, 0, soot / 2);
        laserAfterDeactivate.transform.localScale = new Vector3(1f, 1f, soot);
        laserAfterDeactivate.Play();
    }
}

/*
 * Moves the camera after the hero. A coroutine polls each frame until GameManager has a hero and
 * then stores its transform. LateUpdate smooth-damps the camera toward the hero's position, which
 * can be shifted toward the hero's closest target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField] protected float m_ForwardThreshold = 5f;                
    [SerializeField] protected float m_DampTime = 0.2f;

    public Transform playerToFollowTransform;
    public bool useAimOffset;

    private Transform aimTarget;
    private Vector3 followPoint;
    private Vector3 moveVelocity;

    void Start()
    {
        StartCoroutine(SearchPlayer());
    }

    void LateUpdate()
    {
        if (playerToFollowTransform == null)
            return;

        followPoint = playerToFollowTransform.position;
        if (useAimOffset && GameManager.instance.hero.closestTarget != null)
        {
            // The offset takes 20% of the x gap, the full y gap and 12% of the z gap. For example,
            // a target (10, 0, 5) away adds (2, 0, 0.6).
            followPoint += Vector3.Scale(GameManager.instance.hero.closestTarget.position - playerToFollowTransform.position, new Vector3(0.2f, 1, 0.12f));
        }

        // Unscaled delta time keeps the camera speed independent of Time.timeScale, including when
        // it is lowered.
        transform.position = Vector3.SmoothDamp(transform.position, followPoint, ref moveVelocity, m_DampTime, Mathf.Infinity, Time.unscaledDeltaTime);
    }

    private IEnumerator SearchPlayer()
    {
        while (playerToFollowTransform == null)
        {
            if (GameManager.instance && GameManager.instance.hero)
            {
                playerToFollowTransform = GameManager.instance.hero.transform;
            }
            yield return null;
        }
    }
}

/*
 * Keeps a frost effect on its parent for duration seconds, then unparents it so it stays put in
 * the world, and destroys it one second later.
 */
using System.Collections;
using UnityEngine;

public class FrostbiteFXController : MonoBehaviour {
    private float offset;
    public float duration = 6.0f;

    private void Start() {
        Invoke("Separate", duration);
        Destroy(gameObject, duration + 1.0f);
    }

    private IEnumerator Icing() {
        transform.localScale = new Vector3(1.0f, 0.1f, 1.0f);
        // Height grows 10% per frame, so from 0.1 it passes 1 after about 25 frames.
        while (transform.localScale.y < 1) {
            transform.localScale =
                new Vector3(1.0f, transform.localScale.y * 1.1f, 1.0f);
            yield return null;
        }
    }

    private void Melting() {
        transform.Translate(new Vector3(0, -offset, 0));
    }

    private void Separate() {
        transform.SetParent(null);
    }
}

/*
 * Base for pausable scene objects: frame and physics work run through UpdateFrame and
 * FixedUpdateFrame, which are skipped while the GameManager reports a pause, and OnPause and
 * OnResume freeze and restore the Rigidbody.
 */
using UnityEngine;

public abstract class BaseGameElement : MonoBehaviour
{
    protected Rigidbody rigBody;
    private Vector3 prePauseVel;

	void Awake ()
    {
        rigBody = GetComponent<Rigidbody>();
	}
	
	private void Update ()
    {
        if (GameManager.instance && GameManager.instance.isPauseGame) return;
        UpdateFrame();
    }

    private void FixedUpdate()
    {
        if (GameManager.instance && GameManager.instance.isPauseGame) return;
        FixedUpdateFrame();
    }

    public abstract void UpdateFrame();
    public abstract void FixedUpdateFrame();

    public virtual void OnPause()
    {
        if (rigBody)
        {
            // Velocity is saved before going kinematic so OnResume can put it back; resuming
            // without an earlier pause sets the zero vector.
            prePauseVel = rigBody.velocity;
            rigBody.isKinematic = true;
        }
    }

    public virtual void OnResume()
    {
        if (rigBody)
        {
            rigBody.isKinematic = false;
            rigBody.velocity = prePauseVel;
        }
    }
}

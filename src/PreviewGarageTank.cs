/*
 * Turns a spawned tank into a still garage preview. Enabled hides hideObjects and disables the
 * HeroParams, the HeroTank and its base animator found in children, while Start switches off this
 * component itself.
 */
using UnityEngine;

public class PreviewGarageTank : MonoBehaviour
{
	public GameObject[] hideObjects;
	private void Start()
	{
		Disabled();
	}

	public void Enabled()
	{
		foreach (GameObject hideObject in hideObjects)
		{
			if (hideObject)
			{
				hideObject.SetActive(value: false);
			}
		}
		HeroParams heroParams = GetComponentInChildren<HeroParams>();
		if (heroParams)
		{
			heroParams.enabled = false;
		}
		HeroTank heroTank = GetComponentInChildren<HeroTank>();
		if (heroTank)
		{
			heroTank.enabled = false;
            heroTank.baseAnimator.enabled = false;
		}
	}

	public void Disabled()
	{
		base.enabled = false;
	}
}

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
		GameObject[] array = hideObjects;
		foreach (GameObject gameObject in array)
		{
			if ((bool)gameObject)
			{
				gameObject.SetActive(value: false);
			}
		}
		HeroParams componentInChildren = GetComponentInChildren<HeroParams>();
		if ((bool)componentInChildren)
		{
			componentInChildren.enabled = false;
		}
		HeroTank componentInChildren2 = GetComponentInChildren<HeroTank>();
		if ((bool)componentInChildren2)
		{
			componentInChildren2.enabled = false;
            componentInChildren2.baseAnimator.enabled = false;
		}
	}

	public void Disabled()
	{
		base.enabled = false;
	}
}

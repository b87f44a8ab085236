using System;
using UnityEngine;

public class ButtonBuy : MonoBehaviour
{
	private void Start()
	{
	}

	public void Click()
	{
		Shop shop = UnityEngine.Object.FindObjectOfType<Shop>();
		if ((bool)shop)
		{
			shop.ClickButtonBuy(this);
		}
	}
}

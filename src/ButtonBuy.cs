/*
 * Click hands this button to the scene's Shop, which highlights it.
 */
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
		if (shop)
		{
			shop.ClickButtonBuy(this);
		}
	}
}

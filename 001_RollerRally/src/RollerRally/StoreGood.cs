/*
 * A shop slot dialog whose picture and price label can be swapped, as Store does for sold-out
 * goods.
 */
using UnityEngine;

namespace RollerRally
{
	public class StoreGood : Dlg
	{
		[SerializeField] private Renderer goodImage;
		[SerializeField] private TextMesh goodPrice;
		
		public void InitStoreGood(Texture image, string price)
		{
			goodImage.material.mainTexture = image;
			goodPrice.text = price;
		}
	}
}

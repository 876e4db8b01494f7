/*
 * Shows the store's localized price for the product named by ShopID once, at start, or "-" when no
 * product is found.
 */
using TMPro;
using UnityEngine;

public class PriceText : MonoBehaviour
{
	public TextMeshProUGUI TextPrice;
	public string ShopID;

	public void Start()
	{
		var product = PurchaseManager.Instance.GetProduct(ShopID);

		TextPrice.text = product == null ? "-" : product.metadata.localizedPriceString;
	}
}

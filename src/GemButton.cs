using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// A gem pack of the shop, bought through the store; the gems are given only when the store answers
/// paid.
/// </summary>
public class GemButton : MonoBehaviour
{
	public Button Button;
	public TextMeshProUGUI TextGems;
	public PriceText Price;
	public ActorViewUIStandAlone ShineView;

	private string m_productId;
	private int m_gems;

	/// <summary>
	/// The index picks the pack among PurchaseManager.ProductGems.
	/// </summary>
	public void Initialize(int index)
	{
		m_productId = PurchaseManager.ProductGems[index];
		m_gems = PurchaseManager.GemsPerProduct[index];
		Price.ShopID = m_productId;
		TranslationBase.SetTextAlreadyTranslated(TextGems, m_gems.ToString());
	}

	public void Shine()
	{
		ShineView.PlayAction("Shine", false);
	}

	public void SetInteractable(bool interactable)
	{
		Button.interactable = interactable;
	}

	public void OnClickBuy()
	{
		PurchaseManager.Instance.BuyProductID(m_productId, BuySuccess, BuyFailed);
	}

	private void BuySuccess(PurchaseEventArgs args)
	{
		PlayerGameplay.Instance.AddGems(m_gems, true);
		SaveManager.Instance.SaveGlobal();
	}

	private void BuyFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("Fail product " + product);
	}
}

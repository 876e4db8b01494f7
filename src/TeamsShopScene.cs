using UnityEngine;

/// <summary>
/// Controller of the TeamsShop scene: Escape and the back click lead back to the menu.
/// </summary>
public class TeamsShopScene : MonoBehaviour
{
	void Start()
	{
		CanvasLoading.Instance.SetBlack();
		CanvasLoading.Instance.UnFade();
		BackbtnManager.Instance.RegisterBackAction(ApplyBack);
	}

	public void OnClickBack()
	{
		BackbtnManager.Instance.OnBack();
	}

	public void ApplyBack()
	{
		GameTools.LoadScene("MainMenu");
	}
}

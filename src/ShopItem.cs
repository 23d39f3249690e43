/*
 * One in-app product row in the shop: Init fills name, price and background colour from its CSV
 * row, and a click hands that row to the parent PageShop to buy.
 */
using UnityEngine;

// 상점의 인앱 상품
public class ShopItem : MonoBehaviour
{
	public UILabel m_goName;
	public UILabel m_goPrice;
	public UISprite m_goCoinBg;
	public BoxCollider m_goCollider;
	public BoxCollider goCollider { get { return m_goCollider; } }

	private CSVInAppPurchaseInfo m_csv;
	private PageShop m_parent;

	public void Init(int index, CSVInAppPurchaseInfo csv, PageShop parent, Color coinBgColor)
	{
		m_csv = csv;
		m_parent = parent;
		m_goName.SetKey(csv.nameKey.ToString());
		m_goPrice.text = csv.price;
		m_goCoinBg.color = coinBgColor;
	}

	public void OnClicked()
	{
		m_parent.OnClickedPurchaseInApp(m_csv);
	}
}

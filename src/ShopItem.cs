using UnityEngine;

// 상점의 인앱 상품
public class ShopItem : MonoBehaviour
{
	public BoxCollider m_goCollider;
	public BoxCollider goCollider { get { return m_goCollider; } }

	public void Init(int index, CSVInAppPurchaseInfo csv, PageShop parent, Color coinBgColor) { }
}

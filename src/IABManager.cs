/*
 * Google Play purchases through a singleton: Purchase remembers the matching shop row, the store's
 * success event sends the receipt to the server, and coins are granted only after the server
 * answers Ok. The row sits in one shared field, so a second Purchase before verification ends
 * replaces it.
 */
using UnityEngine;

namespace Prime31
{
	// 인앱 결제 : 결제가 되면 서버에서 영수증을 확인한 뒤에 지급한다
	public class IABManager
	{
		private static IABManager m_inst = null;
		public static IABManager Inst
		{
			get
			{
				if (m_inst == null)
				{
					m_inst = new IABManager();
					// Store events are subscribed once, when the instance is first created.
					GoogleIABManager.purchaseSucceededEvent += m_inst.OnPurchaseSucceeded;
					GoogleIABManager.purchaseFailedEvent += m_inst.OnPurchaseFailed;
				}
				return m_inst;
			}
		}

		private const int TextKey_PurchaseFailed = 21;
		private CSVInAppPurchaseInfo m_purchase;

		public void Purchase(string sku)
		{
			m_purchase = null;
			foreach (CSVInAppPurchaseInfo csv in CSVManager.Inst.inAppPurchaseInfo.Values)
			{
				// No break, so if several rows share the sku the last one wins; no match leaves
				// the field null.
				if (csv.googleKey == sku)
				{
					m_purchase = csv;
				}
			}
			GoogleIAB.purchaseProduct(sku);
		}

		private void OnPurchaseFailed(string error, int response)
		{
			Debug.Log("[IABManager] Purchase failed : " + error);
			PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, TextKey_PurchaseFailed);
		}

		private void OnPurchaseSucceeded(GooglePurchase purchase)
		{
			ProtocolManager.Inst.StartCoroutine(ProtocolManager.Inst.VerifyReceipt_google(purchase.productId, purchase.packageName, purchase.purchaseToken, OnVerifyReceipt));
		}

		// 서버가 확인한 영수증만 지급
		private void OnVerifyReceipt(int ret, ProtocolError error, int errorCode)
		{
			if ((ProtocolState)ret != ProtocolState.Ok || m_purchase == null)
			{
				PopupManager.Inst.AddProtocolErroNotice((int)Const.NoticeString.Cant_Purchase_Placement, (int)error, errorCode);
				return;
			}
			// Coins are added, then saved, then reported with USD as the currency.
			UserData.Inst.AddCoin(m_purchase.coin, Const.LogCoin.GetPurchase);
			UserData.Inst.Save();
			UserData.Inst.TrackPurchase(m_purchase.googleKey, "USD", m_purchase.priceValue, m_purchase.coin, NetworkManager.Inst.Market);
		}
	}
}

/*
 * Builds the shop page: the character gacha price label and a vertical list of in-app purchase
 * items, taken in shopOrder from the table rows flagged for the shop. Each Reload destroys and
 * recreates every item, then stretches a coin background behind them and moves its bottom piece
 * down by one grid cell per row. Clicks are forwarded to UserData for in-app purchases; a
 * character purchase first checks coins, then opens the gacha popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageShop : PageListPage {
    public UILabel m_shopCharPrice;
    public GameObject m_prefabShopItem;
    public GameObject m_parentShopItem;
    public UIPanel m_goScrollPanel;
    private Vector3 m_panelPos;
    public UIScrollView m_goScrollView;
    public UISprite m_goShopItemCoinBg00;
    public UISprite m_goShopItemCoinBg01;
    /// <summary>
    /// Base height and position are captured in Awake, so repeated Reloads size from the originals
    /// instead of stacking.
    /// </summary>
    private int m_shopItemCoinBg00Height;
    private float m_shopItemCoinBg01PosY;
    public Color[] m_shopItemCoinBgColor;
    public Color[] shopItemCoinBgColor {
        get { return m_shopItemCoinBgColor; }
    }

    private List<ShopItem> m_shopItemList = new List<ShopItem>();

    void Awake() {
        m_shopItemCoinBg00Height = m_goShopItemCoinBg00.height;
        m_shopItemCoinBg01PosY = m_goShopItemCoinBg01.transform.localPosition.y;
        m_panelPos = m_goScrollPanel.transform.localPosition;
    }

    public override void Reload() {
        base.Reload();

        int shopPrice = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaCoinPrice);
        m_shopCharPrice.SetParam(shopPrice);

        for (int i = 0; i < m_shopItemList.Count; ++i) {
            NGUITools.DestroyImmediate(m_shopItemList[i].gameObject);
        }
        m_shopItemList.Clear();

        // Keyed by shopOrder for ordering; a duplicate shopOrder makes Add throw.
        SortedList<int, CSVInAppPurchaseInfo> csv = new SortedList<int, CSVInAppPurchaseInfo>();
        foreach (KeyValuePair<int, CSVInAppPurchaseInfo> purchaseInfoPair in CSVManager.Inst.inAppPurchaseInfo) {
            CSVInAppPurchaseInfo purchaseInfo = purchaseInfoPair.Value;
            if (purchaseInfo.showShop) {
                csv.Add(purchaseInfo.shopOrder, purchaseInfo);
            }
        }

        int index = 0;
        foreach (KeyValuePair<int, CSVInAppPurchaseInfo> purchaseInfoPair in csv) {
            CSVInAppPurchaseInfo purchaseInfo = purchaseInfoPair.Value;

            GameObject shopItemPref = NGUITools.AddChild(m_parentShopItem, m_prefabShopItem);
            ShopItem shopItem = shopItemPref.GetComponent<ShopItem>();
            // A prefab without ShopItem is skipped: its object stays and index does not advance.
            if (shopItem == null) {
                continue;
            }

            UIDragScrollViewDouble dragScroll = shopItem.goCollider.gameObject.GetComponent<UIDragScrollViewDouble>();
            if (dragScroll == null) {
                dragScroll = shopItem.goCollider.gameObject.AddComponent<UIDragScrollViewDouble>();
            }
            dragScroll.scrollViewVertical = m_goScrollView;

            Color coinBgColor = Color.white;
            // Colors cycle by item index: with 3 colors, item 4 uses color 1.
            if (m_shopItemCoinBgColor.Length > 0) {
                coinBgColor = m_shopItemCoinBgColor[index % m_shopItemCoinBgColor.Length];
            }
            shopItem.Init(index, purchaseInfo, this, coinBgColor);
            shopItem.gameObject.SetActive(true);

            m_shopItemList.Add(shopItem);

            index += 1;
        }

        UIGrid grid = m_parentShopItem.GetComponent<UIGrid>();
        if (grid) {
            // Sizes use csv.Count, which counts every listed row. With a cellHeight of 200 and 5
            // rows, the background grows by 1000 and the bottom piece moves down by 1000.
            m_goShopItemCoinBg00.height = m_shopItemCoinBg00Height + (int)grid.cellHeight * csv.Count;
            Vector3 bg01Pos = m_goShopItemCoinBg01.transform.localPosition;
            bg01Pos.y = m_shopItemCoinBg01PosY - grid.cellHeight * csv.Count;
            m_goShopItemCoinBg01.transform.localPosition = bg01Pos;
            grid.repositionNow = true;
        }

        if (m_shopItemCoinBgColor.Length > 0) {
            // The bottom piece continues the color cycle: 5 rows with 3 colors gives color 2.
            int colorIndex = csv.Count % m_shopItemCoinBgColor.Length;
            m_goShopItemCoinBg01.color = m_shopItemCoinBgColor[colorIndex];
        }
    }

    public override void SetPageMyself(bool myself) {
        base.SetPageMyself(myself);
        if (myself == false) {
            // Started by name. The scroll reset waits one frame, then springs the panel to its
            // Awake position.
            StartCoroutine("InitScrollView");
        }
    }

    IEnumerator InitScrollView() {
        yield return null;

        m_goScrollView.ResetPosition();
        SpringPanel.Begin(m_goScrollPanel.gameObject, m_panelPos, 35);
    }

    public void OnClickedPurchaseInApp(CSVInAppPurchaseInfo csv) {
        UserData.Inst.PurchaseInApp(csv);
    }

    public void OnClickedPurchaseChar() {
        int shopPrice = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaCoinPrice);
        // Too few coins shows a notice and stops. Otherwise the gacha popup opens, with this page
        // passed to it.
        if (shopPrice > UserData.Inst.coin) {
            PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, (int)Const.NoticeString.Cant_Use_Coin, null, false);
            return;
        }
        PopupManager.Inst.AddPopup(new CharGachaParam(PopupManager.PopupType.CharGacha, this, null), false);
    }
}

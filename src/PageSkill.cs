using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 스킬 페이지 : 스킬 목록, 구매와 레벨업, 장착과 해제
public class PageSkill : PageListPage
{
	/// <summary>
	/// Skill types 1 to 15; None (0) is skipped, so this is the last type plus one.
	/// </summary>
	private const int SkillTypeCount = 16;
	private const int TextKey_NoEmptySlot = 69;

	public GameObject m_parentInvenSkill;
	public GameObject m_prefabInvenSkill;
	public UIScrollView m_goScrollView;
	public SkillButton[] m_goSkillSlot;

	public GameObject m_goShowInfo;
	public UILabel m_goInfoName;
	public UILabel m_goInfoPrice;
	public SkillLevel m_goInfoLevel;
	public GameObject m_goInfoPurchase;
	public GameObject m_goInfoEquip;
	public GameObject m_goInfoUnequip;
	public GameObject m_goTutorialSkillEquip;

	private List<InvenSkill> m_invenSkill = new List<InvenSkill>();
	private Const.SkillType m_showSkillType = Const.SkillType.None;

	public override void Reload()
	{
		base.Reload();
		InitSkillList();
		ResetShowInfo();
	}

	public override void SetPageMyself(bool myself)
	{
		base.SetPageMyself(myself);
		if (myself)
		{
			InitSkillList();
			m_goTutorialSkillEquip.SetActive(UserData.Inst.IsEnableTutorialSkillEquip());
		}
		ResetShowInfo();
	}

	private void InitSkillList()
	{
		for (int i = 1; i < SkillTypeCount; i++)
		{
			// Rows are made once and reused; row i-1 shows skill type i.
			if (i > m_invenSkill.Count)
			{
				InvenSkill invenSkill = NGUITools.AddChild(m_parentInvenSkill, m_prefabInvenSkill).GetComponent<InvenSkill>();
				UIDragScrollViewDouble dragScroll = invenSkill.goCollider.gameObject.AddComponent<UIDragScrollViewDouble>();
				dragScroll.scrollViewVertical = m_goScrollView;
				m_invenSkill.Add(invenSkill);
			}
			CSVSkillInfo csv;
			Const.InvenSkillStatus status = UserData.Inst.GetInvenSkillStatus((Const.SkillType)i, out csv);
			m_invenSkill[i - 1].Init(status, csv, this);
		}
		UIGrid grid = m_parentInvenSkill.GetComponent<UIGrid>();
		if (grid)
		{
			// The grid lays the new rows out on its next update.
			grid.repositionNow = true;
		}

		for (int i = 0; i < m_goSkillSlot.Length; i++)
		{
			CSVSkillInfo csv;
			// Slot i reads its opening stage from the i-th key after SkillSlotOpenStageNum0, so
			// those keys must be consecutive.
			int openStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.SkillSlotOpenStageNum0 + i);
			Const.SkillSlotStatus status = UserData.Inst.GetSkillSlotStatus(i, openStageNum, out csv);
			m_goSkillSlot[i].InitSkill(i, status, csv);
		}
	}

	public void OnClickedInvenSkill(Const.SkillType skillType)
	{
		m_showSkillType = skillType;
		for (int i = 0; i < m_invenSkill.Count; i++)
		{
			// Rows without table data are never selected.
			m_invenSkill[i].SetSelect(m_invenSkill[i].csv != null && m_invenSkill[i].csv.skillType == (int)skillType);
		}
		UpdateShowInfo();
	}

	private void ResetShowInfo()
	{
		m_showSkillType = Const.SkillType.None;
		m_goShowInfo.SetActive(false);
	}

	// 다음에 살 레벨 (최고 레벨이면 null)
	private CSVSkillInfo GetNextSkillInfo(Const.InvenSkillStatus status, CSVSkillInfo csv)
	{
		switch (status)
		{
		case Const.InvenSkillStatus.NoPurchased:
			return csv;
		case Const.InvenSkillStatus.LevelUpAndEquip:
		case Const.InvenSkillStatus.LevelUpAndUnequip:
			return CSVManager.Inst.GetSkillInfo(csv.skillType, csv.level + 1);
		default:
			return null;
		}
	}

	private void UpdateShowInfo()
	{
		CSVSkillInfo csv;
		Const.InvenSkillStatus status = UserData.Inst.GetInvenSkillStatus(m_showSkillType, out csv);
		CSVSkillInfo next = GetNextSkillInfo(status, csv);
		bool purchased = status != Const.InvenSkillStatus.Locked && status != Const.InvenSkillStatus.NoPurchased;
		bool equipped = status == Const.InvenSkillStatus.LevelUpAndEquip || status == Const.InvenSkillStatus.LevelMaxAndEquip;

		m_goShowInfo.SetActive(true);
		m_goInfoName.SetKey(csv.nameKey.ToString());
		m_goInfoLevel.InitSkillLevel(purchased ? csv.level : 0, csv.levelMax);
		m_goInfoPrice.SetParam(next == null ? "-" : next.price.ToString());
		m_goInfoPurchase.SetActive(next != null && status != Const.InvenSkillStatus.Locked);
		m_goInfoEquip.SetActive(purchased && equipped == false);
		m_goInfoUnequip.SetActive(equipped);
	}

	private void Refresh()
	{
		// Saves, then rebuilds the lists and the info panel from UserData.
		UserData.Inst.Save();
		InitSkillList();
		UpdateShowInfo();
	}

	// 구매 또는 레벨업 : 코인이 모자라면 알림
	public void OnClickedPurchase()
	{
		CSVSkillInfo csv;
		Const.InvenSkillStatus status = UserData.Inst.GetInvenSkillStatus(m_showSkillType, out csv);
		CSVSkillInfo next = GetNextSkillInfo(status, csv);
		if (next == null || status == Const.InvenSkillStatus.Locked)
		{
			return;
		}
		// Too few coins: notice only, nothing is bought.
		if (UserData.Inst.coin < next.price)
		{
			PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, (int)Const.NoticeString.Cant_Use_Coin, null);
			return;
		}
		UserData.Inst.PurchaseSkill(next);

		// 장착된 스킬은 새 레벨로 바꿔 끼운다
		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
		{
			CSVSkillInfo slot = UserData.Inst.GetSkillSlot(i);
			if (slot != null && slot.skillType == next.skillType)
			{
				UserData.Inst.SetSkillSlot(i, next);
			}
		}
		Refresh();
	}

	// 빈 슬롯에 장착
	public void OnClickedEquip()
	{
		SkillData data = UserData.Inst.inven.GetSkillData((int)m_showSkillType);
		if (data == null)
		{
			return;
		}
		// Takes the first Open slot by index; Locked and Equipped slots are passed over.
		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
		{
			CSVSkillInfo csv;
			int openStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.SkillSlotOpenStageNum0 + i);
			if (UserData.Inst.GetSkillSlotStatus(i, openStageNum, out csv) == Const.SkillSlotStatus.Open)
			{
				UserData.Inst.SetSkillSlot(i, data.csv);
				// Equipping counts as having seen the equip tutorial and hides its marker.
				UserData.Inst.userStuff.showTutorialSkillEquip = true;
				m_goTutorialSkillEquip.SetActive(false);
				Refresh();
				return;
			}
		}
		PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, TextKey_NoEmptySlot, null);
	}

	public void OnClickedUnequip()
	{
		// Clears every slot holding this skill; Refresh runs even when none matched.
		for (int i = 0; i < GameUserData.EquippedSkillMaxSlot; i++)
		{
			CSVSkillInfo slot = UserData.Inst.GetSkillSlot(i);
			if (slot != null && slot.skillType == (int)m_showSkillType)
			{
				UserData.Inst.ResetSkillSlot(i);
			}
		}
		Refresh();
	}
}

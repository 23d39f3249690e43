using UnityEngine;

// 스킬 페이지
public class PageSkill : PageListPage
{
	public void OnClickedInvenSkill(Const.SkillType skillType) { }
}

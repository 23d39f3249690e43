/*
 * Lazily created singleton that loads the CSV tables from Resources into dictionaries and lists,
 * and offers lookups and weighted random picks over them. Load clears each collection before
 * refilling it, so it can be called again to reload; it must run before any lookup, since the
 * collections start empty. In the keyed dictionaries a duplicate key overwrites the earlier row,
 * except stageFixedTable, which gathers such rows; list tables keep every row in file order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// Resources/CSV 의 테이블 로드
public class CSVManager
{
	private static CSVManager m_inst = null;
	public static CSVManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				// A plain class, not a MonoBehaviour, so creating it needs no scene object.
				m_inst = new CSVManager();
			}
			return m_inst;
		}
	}

	public Dictionary<int, float> systemValue = new Dictionary<int, float>();
	public SortedDictionary<int, CSVStageTable> stageTable = new SortedDictionary<int, CSVStageTable>();
	public Dictionary<int, List<CSVStageTable>> stageTableGroup = new Dictionary<int, List<CSVStageTable>>();
	public List<CSVStageChallengeTable> stageChallengeTable = new List<CSVStageChallengeTable>();
	public Dictionary<int, CSVStageFixedTable> stageFixedTable = new Dictionary<int, CSVStageFixedTable>();
	public int stageNumMax;
	public Dictionary<int, CSVChapterInfo> chapterInfo = new Dictionary<int, CSVChapterInfo>();
	public Dictionary<int, CSVCharInfo> charInfo = new Dictionary<int, CSVCharInfo>();
	public Dictionary<int, CSVCharInfo> charInfoCharOnly = new Dictionary<int, CSVCharInfo>();
	public Dictionary<int, CSVSkillInfo> skillInfo = new Dictionary<int, CSVSkillInfo>();
	public Dictionary<int, CSVBlockInfo> blockInfo = new Dictionary<int, CSVBlockInfo>();
	public Dictionary<Const.BlockType, List<CSVBlockInfo>> blockGroup = new Dictionary<Const.BlockType, List<CSVBlockInfo>>();
	public List<CSVGamePointMultiTable> gamePointMultiTable = new List<CSVGamePointMultiTable>();
	public List<CSVAchievementInfo> achiInfo = new List<CSVAchievementInfo>();
	public Dictionary<int, CSVInAppPurchaseInfo> inAppPurchaseInfo = new Dictionary<int, CSVInAppPurchaseInfo>();
	private List<CSVStageTutorialInfo> m_stageTutorialInfo = new List<CSVStageTutorialInfo>();
	private List<CSVGachaProb> m_gachaProb = new List<CSVGachaProb>();

	public void Load()
	{
		systemValue.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/SystemValue"))
		{
			// Enum.Parse throws if a name in SystemValue.csv is not a CSVSystemValue.Key member,
			// which stops the load; values are stored under the key's int value.
			systemValue[(int)Enum.Parse(typeof(CSVSystemValue.Key), row.Str("name"))] = row.Float("value");
		}

		stageTable.Clear();
		stageTableGroup.Clear();
		stageNumMax = 0;
		foreach (CSVRow row in CSVRow.Load("CSV/StageTable"))
		{
			CSVStageTable csv = new CSVStageTable(row);
			// Every stage row goes into stageTable, but only Normal stages enter the per-chapter
			// groups and count toward stageNumMax.
			stageTable[csv.stageNum] = csv;
			if (csv.type != (int)Const.StageType.Normal)
			{
				continue;
			}
			if (stageTableGroup.ContainsKey(csv.chapterNum) == false)
			{
				stageTableGroup[csv.chapterNum] = new List<CSVStageTable>();
			}
			stageTableGroup[csv.chapterNum].Add(csv);
			// stageNumMax is the highest Normal stage number: normal stages 1 to 60 plus a
			// higher-numbered special stage still give 60.
			stageNumMax = Mathf.Max(stageNumMax, csv.stageNum);
		}

		stageChallengeTable.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/StageChallengeTable"))
		{
			stageChallengeTable.Add(new CSVStageChallengeTable(row));
		}

		stageFixedTable.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/StageFixedTable"))
		{
			int stageNum = row.Int("stageNum");
			if (stageFixedTable.ContainsKey(stageNum) == false)
			{
				// Rows sharing a stageNum are gathered into one fixed table, one map line per row
				// in file order.
				stageFixedTable[stageNum] = new CSVStageFixedTable { stageNum = stageNum };
			}
			stageFixedTable[stageNum].AddRow(row);
		}

		chapterInfo.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/ChapterInfo"))
		{
			CSVChapterInfo csv = new CSVChapterInfo(row);
			chapterInfo[csv.chapterNum] = csv;
		}

		charInfo.Clear();
		charInfoCharOnly.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/CharInfo"))
		{
			CSVCharInfo csv = new CSVCharInfo(row);
			charInfo[csv.key] = csv;
			// Rows with shopOrder 0 or below stay out of charInfoCharOnly but remain in charInfo.
			if (csv.shopOrder > 0)
			{
				charInfoCharOnly[csv.key] = csv;
			}
		}

		skillInfo.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/SkillInfo"))
		{
			CSVSkillInfo csv = new CSVSkillInfo(row);
			skillInfo[csv.key] = csv;
		}

		blockInfo.Clear();
		blockGroup.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/BlockInfo"))
		{
			CSVBlockInfo csv = new CSVBlockInfo(row);
			blockInfo[csv.key] = csv;
			if (blockGroup.ContainsKey(csv.blockType) == false)
			{
				blockGroup[csv.blockType] = new List<CSVBlockInfo>();
			}
			// Each row is appended to its type's group, even one whose key replaced an earlier row
			// in blockInfo.
			blockGroup[csv.blockType].Add(csv);
		}

		gamePointMultiTable.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/GamePointMultiTable"))
		{
			gamePointMultiTable.Add(new CSVGamePointMultiTable(row));
		}

		m_stageTutorialInfo.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/StageTutorialInfo"))
		{
			m_stageTutorialInfo.Add(new CSVStageTutorialInfo(row));
		}

		achiInfo.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/AchievementInfo"))
		{
			achiInfo.Add(new CSVAchievementInfo(row));
		}

		inAppPurchaseInfo.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/InAppPurchaseInfo"))
		{
			CSVInAppPurchaseInfo csv = new CSVInAppPurchaseInfo(row);
			inAppPurchaseInfo[csv.key] = csv;
		}

		m_gachaProb.Clear();
		foreach (CSVRow row in CSVRow.Load("CSV/GachaProb"))
		{
			m_gachaProb.Add(new CSVGachaProb(row));
		}
	}

	public CSVSkillInfo GetSkillInfo(int skillType, int level)
	{
		// Linear scan that returns the first match in dictionary enumeration order, or null when
		// no row has that type and level.
		foreach (CSVSkillInfo csv in skillInfo.Values)
		{
			if (csv.skillType == skillType && csv.level == level)
			{
				return csv;
			}
		}
		return null;
	}

	public CSVBlockInfo GetBlockInfoRandom(Const.BlockType type)
	{
		List<CSVBlockInfo> list;
		if (blockGroup.TryGetValue(type, out list) == false || list.Count == 0)
		{
			Debug.LogError("[CSVManager] GetBlockInfoRandom, No BlockInfo : " + type);
			return null;
		}
		// Uniform pick; the int Range excludes list.Count.
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	// 항상 새 리스트 (GameStage 가 비운다)
	public List<CSVStageTutorialInfo> GetStageTutorialInfo(int stageNum)
	{
		// FindAll builds a new list, so callers can change it without touching the cached table.
		return m_stageTutorialInfo.FindAll(csv => csv.stageNum == stageNum);
	}

	// prob 가중치로 하나 선택
	public CSVGachaProb GetRandomGacha(CSVGachaProb.GachaType type)
	{
		// Weights 10, 30, 60 give total 100 and pick 0..99: 0-9 selects the first, 10-39 the
		// second, 40-99 the third.
		List<CSVGachaProb> list = m_gachaProb.FindAll(csv => csv.gachaType == type);
		int total = 0;
		foreach (CSVGachaProb csv in list)
		{
			total += csv.prob;
		}
		// With no rows or all weights 0, total is 0, Range(0, 0) returns 0, no row matches and
		// null is returned.
		int pick = UnityEngine.Random.Range(0, total);
		foreach (CSVGachaProb csv in list)
		{
			if (pick < csv.prob)
			{
				return csv;
			}
			pick -= csv.prob;
		}
		return null;
	}

	public GameObject GetEffectPrefab(Const.EffectType type)
	{
		// Loads by the enum name under Prefabs/Effect on each call; gives null if no such prefab
		// exists.
		return Resources.Load("Prefabs/Effect/" + type, typeof(GameObject)) as GameObject;
	}
}

/*
 * Runs the player's ball launcher: a pool of regular balls plus one iron ball and one preview
 * ball, guide dots and drag bars that show the aim, and the ball-count label. SetGuideBallForce
 * stores the aim directions in m_force. It then either places guide dots and bars or fires the
 * preview ball with an added time scale. ShotBall picks the count and character from the active
 * skill, sizes the pool and arms the tick counters. FixedUpdate then releases one volley every
 * m_waitTick physics ticks, one ball per direction, until m_leftCount reaches zero, and Update
 * then notifies GameStage once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UserBall : MonoBehaviour {
  public GameObject m_goBallCount;
  public UISprite m_goBallCountBg;
  public UILabel m_goBallCountLabel;
  public UISprite m_goBallSprite;
  /// <summary>
  /// Character id applied to every ball launched in the current shot; set by InitBall.
  /// </summary>
  int m_charId;
  /// <summary>
  /// Count last passed to InitBall; start value of the count-up animation and base of the pool
  /// size.
  /// </summary>
  int m_ballCount;
  Coroutine m_ballCountIncCoroutine;

  public GameObject m_parentGuideBall;
  public GameObject m_prefabGuideBall;
  /// <summary>
  /// Number of CreateGuideBallGroup calls so far; each adds GuideBallCount dots, one group per aim
  /// direction.
  /// </summary>
  int m_guideBallGroupCount;
  List<GameObject> m_guideBallList = new List<GameObject>();

  public GameObject m_parentGuideBar;
  public GameObject m_prefabGuideBar;
  List<GuideBar> m_guideBarList = new List<GuideBar>();
  Ball m_showPreBall;

  public GameObject m_parentBall;
  public GameObject m_prefabBall;
  public GameObject m_prefabBallIron;
  public GameObject m_prefabBallShowPreBall;
  Ball m_ballIron;
  List<Ball> m_ballList = new List<Ball>();
  /// <summary>
  /// Next unused slot in m_ballList, shared by volleys and AddBall; ResetBall and InitBall set it
  /// back to 0.
  /// </summary>
  int m_shotBallIdx;

  /// <summary>
  /// Physics-tick clock; m_lastTick holds the tick of the last volley, m_waitTick the gap between
  /// volleys, m_leftCount the volleys still to fire.
  /// </summary>
  int m_currTick;
  bool m_shotBall;
  int m_waitTick;
  int m_lastTick;
  int m_leftCount;

  /// <summary>
  /// Value m_timeScaleAdd takes while the preview ball flies; Const.Inst.UpdateTimeScale is called
  /// after each change.
  /// </summary>
  static float TimeScaleAddAtShowPreBall = 1.0f;
  float m_timeScaleAdd;

  /// <summary>
  /// Launch directions for the current aim, one ball per entry in each volley; filled by copying in
  /// SetForce.
  /// </summary>
  List<Vector2> m_force = new List<Vector2>();
  float m_forceLength;
  Transform m_trans, m_transBallSprite;

  public GameObject ballCount    { get { return m_goBallCount; } }
  public GameObject parentBall { get { return m_parentBall; } }
  public float timeScaleAdd {
    get { return m_timeScaleAdd; }
    set { m_timeScaleAdd = value; }
  }

  public List<Vector2> force { get { return m_force; } }

  /// <summary>
  /// The transforms are cached on the first call. The result is this object's local position plus
  /// the sprite's local offset.
  /// </summary>
  public Vector2 GetBallStartPos() {
    if (m_trans == null) {
      m_trans = transform;
    }

    if (m_transBallSprite == null) {
      m_transBallSprite = m_goBallSprite.transform;
    }

    return m_trans.localPosition + m_transBallSprite.localPosition;
  }

  /// <summary>
  /// Builds one guide-dot group, the guide bars, the iron ball and the preview ball once; regular
  /// balls are created only on demand.
  /// </summary>
  void Start()
  {
    CreateGuideBallGroup();
    CreateGuideBar();
    CreateIronBall();
    CreatePreBall();
  }

  /// <summary>
  /// Unity calls OnEnable before Start, so on the first enable the pools are still empty and the
  /// null checks on the preview and iron balls skip them.
  /// </summary>
  void OnEnable()
  {
    ResetGuideBall();
    ResetBall();
  }

  int GetGuideBallCount() {
    return (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.GuideBallCount);
  }

  void CreateIronBall()
  {
    var go = NGUITools.AddChild(m_parentBall, m_prefabBallIron);
    go.layer = m_prefabBall.layer;
    go.name = "Ball_IronBall";

    m_ballIron = go.GetComponent<Ball>();
    m_ballIron.gameObject.SetActive(false);
  }

  void CreatePreBall()
  {
    var go = NGUITools.AddChild(m_parentBall, m_prefabBallShowPreBall);
    go.layer = m_prefabBallShowPreBall.layer;
    go.name = "Ball_ShowPreBall";

    m_showPreBall = go.GetComponent<Ball>();
    m_showPreBall.isPreviewBall = true;
    m_showPreBall.gameObject.SetActive(false);
  }

  void CreateGuideBallGroup()
  {
    int guideBallCount = GetGuideBallCount();
    for (int i = 0; i < guideBallCount; ++i) {
      var go = NGUITools.AddChild(m_parentGuideBall, m_prefabGuideBall);
      go.layer = m_prefabBall.layer;
      // Numbered by the running list size, so names stay unique across groups, e.g. GuideBall_012.
      go.name = string.Format("GuideBall_{0:000}", m_guideBallList.Count);
      m_guideBallList.Add(go);
    }
    m_guideBallGroupCount++;
  }

  void CreateGuideBar()
  {
    // The bar count comes from ObjectPoolBallMultiple, the same value InitBallGameObject uses as
    // its pool multiplier.
    int addCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ObjectPoolBallMultiple);
    for (int i = 0; i < addCount; ++i) {
      var go = NGUITools.AddChild(m_parentGuideBar, m_prefabGuideBar);
      go.SetActive(false);
      m_guideBarList.Add(go.GetComponent<GuideBar>());
    }
  }

  public void ResetGuideBall()
  {
    for (int i = 0; i < m_guideBallList.Count; ++i) {
      m_guideBallList[i].transform.localPosition = Vector2.zero;
      m_guideBallList[i].SetActive(false);
    }

    for (int i = 0; i < m_guideBarList.Count; ++i) {
      m_guideBarList[i].gameObject.SetActive(false);
    }

    if (m_showPreBall != null) {
      m_showPreBall.trans.localPosition = Vector2.zero;
      m_showPreBall.gameObject.SetActive(false);
    }

    // 볼 준비 시간을 정상적으로 되돌린다.
    if (m_timeScaleAdd > 0) {
      // The time scale is recomputed only when the preview ball had raised it.
      m_timeScaleAdd = 0;
      Const.Inst.UpdateTimeScale();
    }
  }

  public void ResetBall()
  {
    for (int i = 0; i < m_ballList.Count; ++i) {
      m_ballList[i].trans.localPosition = Vector2.zero;
      m_ballList[i].gameObject.SetActive(false);
    }
    if (m_ballIron) {
      m_ballIron.trans.localPosition = Vector2.zero;
      m_ballIron.gameObject.SetActive(false);
    }
    m_shotBall = false;
    m_shotBallIdx = 0;

    m_currTick = 0;
    m_waitTick = 0;
    m_lastTick = 0;
    m_leftCount = 0;
  }

  /// <summary>
  /// All comparisons are exact, for floats and vectors alike. Any difference in length, count or an
  /// element returns false.
  /// </summary>
  bool IsEqualForce(List<Vector2> force, float forceLength)
  {
    if (m_forceLength != forceLength) {
      return false;
    }

    if (m_force.Count != force.Count) {
      return false;
    }

    for (int i = 0; i < m_force.Count; ++i) {
      if (m_force[i] != force[i]) {
        return false;
      }
    }
    return true;
  }

  public void ResetForce()
  {
    m_forceLength = 0;
    m_force.Clear();
    m_goBallSprite.transform.localRotation = Quaternion.identity;
  }

  /// <summary>
  /// Copies element by element, so m_force never aliases the caller's list.
  /// </summary>
  public void SetForce(List<Vector2> force, float forceLength)
  {
    m_forceLength = forceLength;
    m_force.Clear();
    for (int i = 0; i < force.Count; ++i) {
      m_force.Add(force[i]);
    }
  }

  public void SetGuideBallForce(List<Vector2> force, List<Vector2> preForcePos, float forceLength)
  {
    int guideBallCount = GetGuideBallCount();
    int forceCount = force.Count;

    // Needs guideBallCount dots per direction. With 10 dots, 3 directions and 1 existing group: 10
    // < 30, so 3 - 1 = 2 groups are added, giving 30.
    if (m_guideBallList.Count < forceCount * guideBallCount) {
      for (int i = forceCount - m_guideBallGroupCount; i > 0; --i) {
        CreateGuideBallGroup();
      }
    }

    // Only logs; the method continues.
    if (m_guideBallList.Count < forceCount * guideBallCount) {
      Debug.LogError(string.Format("[UserBall] Invalid m_guideBallList.Count : {0}, forceCount : {1}, GuideBallCount : {2}"
                                   , m_guideBallList.Count, forceCount, guideBallCount));
    }

    // Pool growth above runs before this early return. An identical aim skips the redraw.
    if (IsEqualForce(force, forceLength)) {
      return;
    }
    SetForce(force, forceLength);

    // 이펙트 시간에 보정이 필요한 아이템을 장착중이라면 예상 궤적 대신 궤적공 발사 미리보기를 노출한다.
    if (Const.Inst.showPreBall || GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.ShowPreBall) {
      SetShowPreBall();
    } else {
      SetShowGuideBall(preForcePos, forceLength);
    }

    if (GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.IronBall) {
      if (force.Count == 1) {
        // Vector2.Angle is unsigned, so the sign is taken from x. For force (1,1) the angle to up
        // is 45, which becomes -45 and turns the sprite clockwise toward the aim.
        float angle = Vector2.Angle(force[0], new Vector2(0, 1));
        if (force[0].x > 0) {
          angle = -angle;
        }
        m_goBallSprite.transform.localRotation = Quaternion.identity;
        m_goBallSprite.transform.Rotate(new Vector3(0, 0, angle));
      } else {
        // With zero or several directions the sprite is left unrotated.
        m_goBallSprite.transform.localRotation = Quaternion.identity;
      }
    }
  }

  /// <summary>
  /// Fires the preview ball from the launcher origin along the first direction, or along the
  /// tutorial bar's force when that bar is enabled. Guide dots are moved to zero here but not
  /// hidden.
  /// </summary>
  void SetShowPreBall()
  {
    m_timeScaleAdd = TimeScaleAddAtShowPreBall;
    Const.Inst.UpdateTimeScale();

    // Expects exactly one direction and only logs otherwise.
    if (m_force.Count != 1) {
      Debug.LogError("[UserBall] ShowPreBall, m_force error. m_force.Count : " + m_force.Count);
    }
    m_showPreBall.gameObject.transform.localPosition = Vector2.zero;
    m_showPreBall.gameObject.SetActive(true);
    m_showPreBall.Reset(m_charId, 0, false);

    var force = m_force[0];
    if (GameStage.Inst.goTutorialBar.isEnable) {
      force = GameStage.Inst.goTutorialBar.force;
    }
    m_showPreBall.Shot(force);

    for (int i = 0; i < m_guideBallList.Count; ++i) {
      m_guideBallList[i].transform.localPosition = Vector2.zero;
    }
  }

  /// <summary>
  /// Direction i fills dot slots i*guideBallCount onward. Dot j sits at preForcePos[i] scaled by
  /// GuideBar.Length + 5 + 31*j. With a length of 100 and a unit direction, that gives 105, 136,
  /// 167 and so on.
  /// </summary>
  void SetShowGuideBall(List<Vector2> preForcePos, float dragLength)
  {
    float gap = 5.0f;
    float length = GuideBar.Length + gap;
    int guideBallCount = GetGuideBallCount();
    int forceCount = preForcePos.Count;

    // 예상 궤적 셋팅
    int guideIdx = 0;
    for (int i = 0; i < forceCount; ++i) {
      for (int j = 0; j < guideBallCount; ++j) {
        m_guideBallList[guideIdx].SetActive(true);
        float scale = Const.Inst.GetSystemValue(CSVSystemValue.Key.GuideBallDistanceScale);
        m_guideBallList[guideIdx].transform.localPosition = preForcePos[i] * (length + 31.0f * j);
        guideIdx++;
      }
    }

    // 예상 궤적보기 드래그 가이드 셋팅
    for (int i = 0; i < m_guideBarList.Count; ++i) {
      // Bars past the number of directions are hidden.
      if (i >= preForcePos.Count) {
        m_guideBarList[i].gameObject.SetActive(false);
        continue;
      }

      float minAngle = Const.Inst.GetSystemValue(CSVSystemValue.Key.DragAngleMin);
      // Angles are kept in [DragAngleMin, 180 - DragAngleMin]. A minimum of 10 gives 10 to 170, so
      // a nearly flat aim at 3 degrees is drawn at 10.
      float maxAngle = 180.0f - minAngle;

      // Every visited index sets all bars k below the direction count, each rotated by its
      // direction's angle from +x.
      for (int k = 0; k < preForcePos.Count; ++k) {
        Vector2 vDir = preForcePos[k];
        Vector2 vBase = new Vector2(1, 0.0f);

        float angle = Vector2.Angle(vBase, vDir);

        if(angle < minAngle) {
          angle = minAngle;
        }

        if(angle > maxAngle) {
          angle = maxAngle;
        }

        m_guideBarList[k].transform.localRotation = Quaternion.identity;
        m_guideBarList[k].transform.Rotate(new Vector3(0, 0, angle));
        m_guideBarList[k].SetLength(dragLength);
        m_guideBarList[k].gameObject.SetActive(true);
      }
    }
  }

  /// <summary>
  /// Percent parameters use integer math, so a count of 3 at 150 gives 4. The shot flag is set only
  /// after InitBall and the tick setup.
  /// </summary>
  public void ShotBall(int charId, int count, CSVSkillInfo csvSkillInfo)
  {
    // 볼 준비 시간을 정상적으로 되돌린다.
    m_timeScaleAdd = 0;
    Const.Inst.UpdateTimeScale();

    // 스킬 발동 여부에 따라 발사되는 볼의 개수 조정
    if (csvSkillInfo.skillType == (int)Const.SkillType.MultiShot) {
      // 보상형 더블 볼
      count = (count * csvSkillInfo.param[2].Data / 100);
    }
    else if (csvSkillInfo.skillType == (int)Const.SkillType.DoubleBall) {
      // 멀티 어텍 볼
      count = (count * csvSkillInfo.param[0].Data / 100);
    }
    else if (csvSkillInfo.skillType == (int)Const.SkillType.ClaymoreBall) {
      // 시간제 해금 볼
      charId = csvSkillInfo.param[1].Data;
      // These skills fire a single ball of the character given by the skill parameter.
      count = 1;
    }
    // 특수볼 유지
    else if (csvSkillInfo.skillType == (int)Const.SkillType.IronBall) {
      charId = csvSkillInfo.param[0].Data;
      count = 1;

      SoundManager.Inst.PlaySfx(Const.SoundType.SkillIronBallShot);
    }
    // 특수볼 지속시간
    else if (csvSkillInfo.skillType == (int)Const.SkillType.Berserker) {
      // These skills change only the character and keep the count.
      charId = csvSkillInfo.param[2].Data;
    }
    // 특수볼 1회
    else if (csvSkillInfo.skillType == (int)Const.SkillType.EnhancePower) {
      charId = csvSkillInfo.param[1].Data;
    }

    InitBall(charId, count, false);
    InitBallShotTick();
    m_shotBall = true;

    // Only logs; the shot still starts.
    if (m_force.Count == 0) {
      Debug.LogError("[UserBall] ShotBall force.Count == 0");
    } else if (m_force.Count == 1) {
      float angle = Vector2.Angle(m_force[0], new Vector2(1.0f, 0));
      Debug.Log(string.Format("[debug] ShotBall Angle : {0:f2}", angle));
    }
  }

  /// <summary>
  /// Steps by diff/20, at least 1, per frame. For 0 to 45 the step is 2, so the label can briefly
  /// read 46. The final call always sets the exact target.
  /// </summary>
  IEnumerator ShowBallCountInc(int from, int to) {
    int diff = to - from;
    int delta = Mathf.Max(1, diff / 20);
    int curr = from;
    while (curr < to) {
      curr += delta;
      SetBallCountUI(curr);
      yield return null;
    }
    SetBallCountUI(to);
  }
  /// <summary>
  /// Any running count-up is stopped first so two coroutines never write the label. The count-up
  /// runs only when growing with showInc; otherwise the label updates at once.
  /// </summary>
  public void InitBall(int charId, int count, bool showInc)
  {
    m_charId = charId;
    m_shotBallIdx = 0;

    if (m_ballCountIncCoroutine != null) {
      StopCoroutine(m_ballCountIncCoroutine);
      m_ballCountIncCoroutine = null;
    }
    if (showInc && m_ballCount < count) {
      m_ballCountIncCoroutine = StartCoroutine(ShowBallCountInc(m_ballCount, count));
    } else {
      SetBallCountUI(count);
    }
    m_ballCount = count;
    m_leftCount = count;

    CSVCharInfo csvCharInfo;
    if (!CSVManager.Inst.charInfo.TryGetValue(charId, out csvCharInfo)) {
      Debug.LogError("[Ball] Init Invalid CharInfoKey : " + charId);
    }
    m_goBallSprite.spriteName = csvCharInfo.ballSpriteName;
    m_goBallSprite.SetDimensions(csvCharInfo.size, csvCharInfo.size);

    // Grows the pool for the new count.
    InitBallGameObject();
  }

  /// <summary>
  /// Pool size is ballCount times ObjectPoolBallMultiple, raised to the LineClear ball total, plus
  /// the Divide ball total from enabled special blocks. For count 20, multiple 2, clear 5 and
  /// divide 3: max(40,5) + 3 = 43. The pool only grows.
  /// </summary>
  void InitBallGameObject() {
    int addCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ObjectPoolBallMultiple);
    int maxBallCount = m_ballCount * addCount;
    int divideCnt = 0;
    int clearCnt = 0;
    List<BlockInfo> blockInfoList = GameStage.Inst.BlockList.GetBlockBoxEnableList(0, 6, 0, 8);
    for (int i = 0; i < blockInfoList.Count; ++i) {
      if (!Const.Inst.IsBlockBoxSpecial(blockInfoList[i].blockType)) {
        continue;
      }

      var block = (BlockBoxSpecial)blockInfoList[i].block;
      var csvBlockInfo = blockInfoList[i].csvBlockInfo;

      // 가로로 분리되는 블럭은 한 개만 날아가기때문에 카운트 하지 않는다
      // 세로, 대각선
      if (csvBlockInfo.blockIndex == (int)Const.SpecialBlockType.Divide) {
        divideCnt += block.GetCreateBallCount();
      }
      // 한줄 삭제 (가로,세로,대각선)
      else if (csvBlockInfo.blockIndex == (int)Const.SpecialBlockType.LineClear) {
        clearCnt += block.GetCreateBallCount();
      }
    }
    // BlockBoxSpecial에 의해 생성되는 볼만큼 미리 count 를 늘려둔다
    maxBallCount = Mathf.Max(maxBallCount, clearCnt) + divideCnt;

    if (m_ballList.Count < maxBallCount) {
      AddBallGameObject(maxBallCount - m_ballList.Count);
    }
  }

  /// <summary>
  /// BallWaitTick is divided by BallTimeScale when that is positive, truncated, and kept at 1 or
  /// more. For 3 and 2.0, 1.5 gives 1. m_lastTick = m_currTick makes the first volley wait a full
  /// gap.
  /// </summary>
  void InitBallShotTick()
  {
    m_waitTick = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.BallWaitTick);
    if (Const.Inst.GetSystemValue(CSVSystemValue.Key.BallTimeScale) > 0.0f) {
      m_waitTick = (int)(m_waitTick / Const.Inst.GetSystemValue(CSVSystemValue.Key.BallTimeScale));
    }

    // 볼이 시간 보정으로 인해 0틱에 걸릴 경우, 볼 발사시 한꺼번에 날아가는 문제 발생
    // 그래서 0틱이 나올 경우 1틱으로 보정
    if (m_waitTick < 1) {
      m_waitTick = 1;
    }

    m_lastTick = m_currTick;
  }

  public void Update() {
    // Clearing the flag makes the GameStage notification happen once per shot.
    if (m_shotBall && m_leftCount == 0) {
      m_shotBall = false;
      GameStage.Inst.EndShotBall();
    }
  }

  void FixedUpdate() {
    // The tick counts on even while idle, since gaps are measured from m_lastTick.
    m_currTick++;
    FixedUpdateShotBall();
  }

  void FixedUpdateShotBall()
  {
    if (!m_shotBall) {
      return;
    }

    if (m_leftCount <= 0) {
      return;
    }

    if (m_currTick - m_lastTick < m_waitTick) {
      return;
    }

    m_lastTick = m_currTick;
    // One count is used per volley, however many directions it has.
    m_leftCount--;
    SetBallCountUI(m_leftCount);

    for (int i = 0; i < m_force.Count; ++i) {
      Ball ball = null;
      if (GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.IronBall) {
        // The iron-ball skill relaunches the same object for every direction, while m_shotBallIdx
        // still advances.
        ball = m_ballIron;
      } else {
        if (m_ballList.Count <= m_shotBallIdx) {
          Debug.LogError(string.Format("[UserBall] Invalid BallIdx({0}/{1})", m_shotBallIdx, m_ballList.Count));
          // A missing slot stops the rest of the volley.
          return;
        }
        ball = m_ballList[m_shotBallIdx];
      }

      if (ball == null) {
        Debug.LogError(string.Format("[UserBall] Invalid Ball List[{0}], ListCount: {1}", m_leftCount-1, m_ballList.Count));
        return;
      }

      // Power is 1, multiplied by param[0] under EnhancePower.
      var ballPower = 1;
      if (GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.EnhancePower) {
        ballPower *= GameStage.Inst.csvSkillInfo.param[0].Data;
      }

      // Each ball restarts from the launcher origin and is activated before Reset and Shot.
      ball.trans.localPosition = Vector2.zero;
      ball.trans.localRotation = Quaternion.identity;
      ball.gameObject.SetActive(true);
      ball.Reset(m_charId, ballPower, false);
      ball.Shot(m_force[i]);
      m_shotBallIdx++;
    }
  }

  /// <summary>
  /// Every ball starts inactive; an object without a Ball component is created but not pooled.
  /// </summary>
  void AddBallGameObject(int count) {
    for (int i = 0; i < count; ++i) {
      var go = NGUITools.AddChild(m_parentBall, m_prefabBall);
      go.layer = m_prefabBall.layer;
      go.name = string.Format("Ball_{0:00}", m_ballList.Count);
      Ball ball = go.GetComponent<Ball>();
      if (ball) {
        m_ballList.Add(ball);
      }
      go.SetActive(false);
    }
  }

  public void SetBallCountUI(int count)
  {
    // Only zero hides the label and sprite; any other value shows them.
    if(count == 0) {
        m_goBallCount.gameObject.SetActive(false);
        m_goBallSprite.gameObject.SetActive(false);
    }
    else {
      m_goBallCount.gameObject.SetActive(true);
      m_goBallSprite.gameObject.SetActive(true);
      m_goBallCountLabel.SetParam(count);
    }
  }

  public void ResetBallCollisionCnt()
  {
    for (int i = 0; i < m_ballList.Count; ++i) {
      m_ballList[i].ResetCollisionCnt();
    }
  }

  /// <summary>
  /// Counts active pooled balls plus the iron ball; the preview ball is not counted.
  /// </summary>
  public int GetEnableBallCount()
  {
    int cnt = 0;
    for (int i = 0; i < m_ballList.Count; ++i) {
      if (m_ballList[i].gameObject.activeSelf) {
        cnt += 1;
      }
    }
    if (m_ballIron && m_ballIron.gameObject.activeSelf) {
      cnt += 1;
    }
    return cnt;
  }

  /// <summary>
  /// Converts the world position into m_parentBall space and takes pool slots from m_shotBallIdx,
  /// which volleys use too. It grows the pool, with a log, when short, and each ball gets a random
  /// direction.
  /// </summary>
  public void AddBall(Vector3 worldPos, int charId, int ballCount, int ballPower)
  {
    Vector3 vPos = m_parentBall.transform.InverseTransformPoint(worldPos);

    int maxBallIdx = m_shotBallIdx + ballCount;
    if (m_ballList.Count < maxBallIdx) {
      Debug.LogError( string.Format("[UserBall] ballList.Count:{0} shotBallIdx:{1} ballCount:{2} ballListMax{3}",
          m_ballList.Count, m_shotBallIdx, ballCount, maxBallIdx) );

      AddBallGameObject(maxBallIdx - m_ballList.Count);
    }

    for (int i = 0; i < ballCount; ++i) {
      if (m_ballList.Count <= m_shotBallIdx) {
        Debug.LogError(string.Format("[UserBall] Invalid BallIdx({0}/{1})", m_shotBallIdx, m_ballList.Count));
        return;
      }

      Ball ball = m_ballList[m_shotBallIdx];
      if (ball == null) {
        Debug.LogError(string.Format("[UserBall] Invalid Ball List[{0}], ListCount: {1}", m_leftCount - 1, m_ballList.Count));
        return;
      }

      ball.trans.localPosition = vPos;
      ball.trans.localRotation = Quaternion.identity;
      ball.gameObject.SetActive(true);
      ball.Reset(charId, ballPower, true);
      ball.ShotRandomForce();
      ball.SetEnableCollisionWallBottom(); // 볼이 화면안에 포지셔닝 되어있지 않을 수 있으므로 여기서도 호출해줌
      m_shotBallIdx++;
    }
  }
}

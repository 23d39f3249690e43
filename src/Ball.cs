/*
 * Drives one shot ball. Reset loads its look, speed and spin from the character table and sets its
 * power and skill immunity. Shot launches it through the Rigidbody2D, and BallCollider children
 * pass each physics contact to CollisionGameObject. That handler applies the active stage skill
 * and counts repeated side-wall bounces and blackhole hits to spawn a random-bounce item through
 * GameStage. On a floor hit it records the ball position and deactivates the object. Floor hits
 * only count after SetEnableCollisionWallBottom, and Awake and Reset both turn them off again.
 * Preview balls share this path but stop after the skill's collision limit instead.
 */
using UnityEngine;

// 공
public class Ball : MonoBehaviour
{
	public UISprite m_goBallSprite;
	public CircleCollider2D[] m_colliderList;
	float m_speed;
	Transform m_transBallSprite;
	public GameObject m_goColliderWithBlockBoxGuard;
	Vector3 m_rotation = new Vector3();
	
	private Rigidbody2D m_rigid;
	public Rigidbody2D rigid{ get{
		return m_rigid;
	} }

	/// <summary>
	/// Read once in Awake from the CircleCollider2D on this object; Reset resizes the colliders in
	/// m_colliderList but leaves this value as it is.
	/// </summary>
	float m_radius;
	public float radius{ get{
		return m_radius;
	} }
	
	int m_power = 1;
	public int power{ get{
		return m_power;
	} }

	/// <summary>
	/// True until SetEnableCollisionWallBottom is called; while set, floor contacts are dropped at
	/// once.
	/// </summary>
	bool m_ignoreCollisionWallBottom;
	bool m_ignoreSkill;						   // skill 영향 받지 않음
	public bool ignoreSkill{ get{
		return m_ignoreSkill;
	} }

	int m_collisionWallCnt;
	/// <summary>
	/// Local position of the previous hit in an unbroken run of side-wall hits; Vector3.zero means
	/// there is no such hit.
	/// </summary>
	Vector3 m_lastCollisionWallPos = new Vector3();

	int m_collisionBlackholeCnt;
	/// <summary>
	/// Screen position stored one hit before the bounce-loop count is reached, later used to place
	/// the spawned item.
	/// </summary>
	Vector2 m_lastCollisionWallScreenPos = new Vector2();

	int m_collisionCnt;

	// trajectory line
	bool m_isPreviewBall;
	public bool isPreviewBall{ 
		get{
			return m_isPreviewBall;
		}
		set{
			m_isPreviewBall = value;
		}
	}
	
	Transform m_transform;
	public Transform trans{ get {
		return m_transform;
	} }
	
	
	//-------------------------------------------------------------------------
	// Life Cycle
	//-------------------------------------------------------------------------
	protected virtual void Awake()
	{
		CircleCollider2D collider = base.gameObject.GetComponent<CircleCollider2D>();
		if( collider ){
			m_radius = collider.radius;
		}

		m_rigid = base.gameObject.GetComponent<Rigidbody2D>();
		m_ignoreCollisionWallBottom = true;
		m_goColliderWithBlockBoxGuard.SetActive (false);
		
		m_transBallSprite = m_goBallSprite.transform;

		m_ignoreSkill = false;

		m_transform = transform;
	}
	
	//-------------------------------------------------------------------------
	// 초기화
	//-------------------------------------------------------------------------
	public virtual void Reset( int charId, int power, bool ignoreSkill )
	{
		CSVCharInfo csv;
		if (CSVManager.Inst.charInfo.TryGetValue (charId, out csv)==false) {
			Debug.LogError("[Ball] Init Invalid CharInfoKey : "+charId);
		}
		m_goBallSprite.spriteName = csv.ballSpriteName;
		m_goBallSprite.SetDimensions (csv.size, csv.size);
		m_goBallSprite.transform.localRotation = Quaternion.identity;

		// Every collider gets half the sprite size as its radius, so a size of 40 gives a radius
		// of 20, matching the sprite dimensions set above.
		for( int i = 0 ; i < m_colliderList.Length ; ++i ){
			m_colliderList [i].radius = csv.size / 2.0f;
		}


		m_speed = csv.speed;
		m_rotation.z = csv.rotation;

		m_transBallSprite.localRotation = Quaternion.identity;
		m_ignoreCollisionWallBottom = true;
		m_goColliderWithBlockBoxGuard.SetActive (false);
		m_power = power;
		m_ignoreSkill = ignoreSkill;
	}
	
	//-------------------------------------------------------------------------
	// Disable
	// - InActive 처리
	//-------------------------------------------------------------------------
	protected virtual void SetDisable()
	{
		base.gameObject.SetActive(false);
	}
	
	//-------------------------------------------------------------------------
	// 슛
	//-------------------------------------------------------------------------
	public virtual void Shot( Vector2 force )
	{
		// Counters from the previous flight must not carry into the new one, or a loop or preview
		// stop could trigger on the first bounces.
		ResetCollisionCnt();

		m_lastCollisionWallPos = Vector3.zero;

		float speed = m_speed;


		// A positive BallTimeScale multiplies the table speed, and zero or negative leaves it
		// unchanged; speed 500 with scale 1.5 gives 750.
		if (Const.Inst.GetSystemValue(CSVSystemValue.Key.BallTimeScale)>0) {
			speed *= Const.Inst.GetSystemValue(CSVSystemValue.Key.BallTimeScale);
		}

		// Velocity is cleared so the impulse acts from rest and the launch depends only on force
		// times speed.
		m_rigid.velocity = new Vector2(0,0);
		m_rigid.AddForce( force * speed );

		if (GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.IronBall) 
		{
			Vector2 dir = new Vector2(0,1);
			// Vector2.Angle is unsigned, so the sign is set here: force (1,1) gives 45, flipped to
			// -45, which turns the sprite clockwise toward the right.
			float angle = Vector2.Angle(force, dir);
			if(force.x > 0.0f){
				angle *= -1.0f;
			}
			
			m_goBallSprite.transform.localRotation = Quaternion.identity;
			m_goBallSprite.transform.Rotate(new Vector3(0,0,angle));
		
		} else {
			m_goBallSprite.transform.localRotation = Quaternion.identity;
		}
	}
	

	//-------------------------------------------------------------------------
	// 바닥 충돌 체크 On
	//-------------------------------------------------------------------------
	public void SetEnableCollisionWallBottom()
	{
		m_ignoreCollisionWallBottom = false;



		if (GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.GuardBlock) {
			m_goColliderWithBlockBoxGuard.SetActive (true);
		}
	}
	
	//-------------------------------------------------------------------------
	// 바닥 충돌
	//-------------------------------------------------------------------------
	protected virtual void CollisionWallBottom()
	{
		base.gameObject.SetActive(false);
	}
	
	//-------------------------------------------------------------------------
	// 충돌 처리
	//-------------------------------------------------------------------------
	public void CollisionGameObject(Collision2D other)
	{
		// Before the floor is enabled the contact is dropped with no further handling; after that,
		// CollisionWallBottom runs and handling continues below.
		if(other.gameObject.tag == "WallBottom"){
			if( m_ignoreCollisionWallBottom ){
				return;
			}
			CollisionWallBottom();
		}

		// Preview balls return here and never reach the power, floor-recording or loop steps
		// below; with ShowPreBall they halt once block and wall hits reach param[0].
		if (m_isPreviewBall) {
			if(GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.ShowPreBall){
				if(other.gameObject.tag == "BlockBox" ||
				   other.gameObject.tag == "WallLeft" || 
				   other.gameObject.tag == "WallRight" ||
				   other.gameObject.tag == "WallTop" ){
					
					m_collisionCnt++;
					
					if( m_collisionCnt >= GameStage.Inst.csvSkillInfo.param[0].Data ){
						m_rigid.velocity = new Vector2(0,0);
						m_rigid.AddForce( new Vector2(0.0f, 0.0f) );
					}
				}
			}
			return;
		}

		if(!m_ignoreSkill)
		{
			// Berserker adds param[0] to power on each contact, capped at param[1]: power 1 with
			// increment 2 and cap 4 goes to 3, then 4. Floor contacts also reach this step.
			if(GameStage.Inst.csvSkillInfo.skillType == (int)Const.SkillType.Berserker)
			{
				int skillParam_Increment= GameStage.Inst.csvSkillInfo.param[0].Data;//증가량
				int skillParam_Max= GameStage.Inst.csvSkillInfo.param[1].Data;//최대치
				
				m_power += skillParam_Increment;
				if(m_power > skillParam_Max)
				{
					m_power = skillParam_Max;
				}
			}
		}

		//////////////////////////////////////////////////
		// 바닥 충돌
		// - Position 저장
		// - Disable 처리
		//////////////////////////////////////////////////
		if (other.gameObject.tag == "WallBottom") {
			// The stage records where this ball landed before the ball is turned off.
			GameStage.Inst.OnSetBallShotPos(this);
			SetDisable();
			return;
		}

		else if ( other.gameObject.tag == "BlockBox" )
		{
			// Touching a block ends a run of blackhole hits.
			m_collisionBlackholeCnt = 0;
		}
		
		
		//////////////////////////////////////////////////
		//  Wall Left Right Collision
		//////////////////////////////////////////////////
		if ( other.gameObject.tag == "WallLeft" || other.gameObject.tag == "WallRight" )
		{
			
			// Side-wall hits close in height count toward a bounce loop. The first hit only stores
			// its position, and each later one within CreateRandomCollisionWallHeight adds one. A
			// hit outside that height only moves the stored position. With a count of 4, the
			// fourth hit stores the screen position and the fifth spawns the item. Later hits
			// spawn nothing, since both checks use equality.
			if( m_lastCollisionWallPos != Vector3.zero ){
				Vector3 currentPos = m_transform.localPosition;
				Vector3 lastPos = m_lastCollisionWallPos;
				
				float diffY = Mathf.Abs( lastPos.y - currentPos.y );
				
				if( diffY <= Const.Inst.GetSystemValue(CSVSystemValue.Key.CreateRandomCollisionWallHeight) ){
					
					m_collisionWallCnt += 1;
					
					int collisionCnt = (int) Const.Inst.GetSystemValue(CSVSystemValue.Key.CreateRandomCollisionWallCount);
					
					if( m_collisionWallCnt == ( collisionCnt - 1 ) ){
						
						Vector3 currentWorld = m_transform.position;
						Vector2 current = UICamera.currentCamera.WorldToScreenPoint( currentWorld );
						
						m_lastCollisionWallScreenPos = current;
						
					}else if( m_collisionWallCnt == collisionCnt )
					{
						
						
						Vector3 currentWorld = m_transform.position;
						Vector2 last = m_lastCollisionWallScreenPos;
						Vector2 current = UICamera.currentCamera.WorldToScreenPoint( currentWorld );
						
						Vector2 pivotPos = new Vector2();
						pivotPos.x = last.x;
						// The pivot mirrors the last point's height about the current one, at the
						// last x. Last (100,200) and current (500,260) give pivot (100,320) and
						// midpoint (300,290), which is converted back to world space for the item.
						pivotPos.y = current.y + (current.y - last.y);
						
						Vector2 centerPos = ( current + pivotPos ) / 2.0f;
						
						Vector3 customWorldPos = UICamera.currentCamera.ScreenToWorldPoint( centerPos );
						
						GameStage.Inst.CreateItemRandomBounceLooping( customWorldPos );
						
						
					}
				}
			}
			
			m_lastCollisionWallPos = m_transform.localPosition;
 
		}else
		{
			// Any other contact ends the run of side-wall hits.
			m_collisionWallCnt = 0;
			m_lastCollisionWallPos = Vector3.zero;
		}

	}
	
	
	
	public void ShotRandomForce()
	{
		// The angle is picked in degrees between min and 180 minus min, then converted to radians;
		// with min 10 the shot leaves between 10 and 170 degrees, always with an upward component.
		float min = Const.Inst.GetSystemValue(CSVSystemValue.Key.DragAngleMin);
		float max = 180.0f - min;
		float rnd = Random.Range( min, max );
		
		Vector2 force = new Vector2(Mathf.Cos((2.0f * Mathf.PI * rnd) / 360.0f), Mathf.Sin((2.0f * Mathf.PI * rnd) / 360.0f));
		Shot( force.normalized );
	}
	
	
	public void ResetCollisionCnt()
	{
		m_collisionWallCnt = 0;
		m_collisionBlackholeCnt = 0;
		m_collisionCnt = 0;
	}
	
	
	public void CollideBlackhole()
	{
		// Each hit at or beyond CreateRandomCollisionWallCount spawns an item at the ball, until a
		// block contact or ResetCollisionCnt clears the count.
		++m_collisionBlackholeCnt;
		
		if( m_collisionBlackholeCnt >= Const.Inst.GetSystemValue(CSVSystemValue.Key.CreateRandomCollisionWallCount) ){
			
			GameStage.Inst.CreateItemRandomBounceLooping( gameObject.transform.position );	
		} 
	}	
	
	
	
	void FixedUpdate()
	{
		// Spins only the sprite, by the table's rotation in degrees on each physics step; the body
		// and colliders are not rotated.
		if( m_rotation.z != 0 ){
			m_transBallSprite.Rotate(m_rotation);
		}
	}
	
}

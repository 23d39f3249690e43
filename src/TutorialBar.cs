/*
 * Draws a tutorial aiming bar at a given angle and length. The bar lights up while the player's
 * single aim direction lies within the system angle range of the bar's direction.
 */
using UnityEngine;

public class TutorialBar : MonoBehaviour
{
	public	GameObject	m_parent;
	public	UISprite	m_goBarDisable;
	public	UISprite	m_goBarEnable;

	private	bool		m_isEnable	= false;
	public	bool		isEnable	{ get{return m_isEnable && gameObject.activeSelf;} }

	private	Vector2		m_force = new Vector2(0, 0);
	public	Vector2		force	{ get{return m_force;} }

	public	void InitAngle(float angle, float length)
	{
		// Converts degrees to radians to get a unit direction; for example, 90 gives about (0, 1).
		m_force.Set( Mathf.Cos( angle * Mathf.PI * 2.0f / 360.0f ), Mathf.Sin( angle * Mathf.PI * 2.0f / 360.0f ) );
		m_force.Normalize();
		
		m_parent.transform.localRotation = Quaternion.identity;
		m_parent.transform.Rotate(0, 0, angle);

		m_goBarDisable.height = (int)length;
		m_goBarEnable.height = (int)length;

		m_isEnable = false;

		UpdateEnable();

		// 업데이트를 하지 않는 상태일 경우에만 기존 값을 저장
		if(!Const.Inst.tutorialBarUpdate)
		{
			// The angle and length are stored on Const only while tutorialBarUpdate is off.
			Const.Inst.tutorialBarAngle = angle;
			Const.Inst.tutorialBarLength = length;
		}
	}

	void LateUpdate()
	{
		UpdateEnable();
	}
	
	private	void UpdateEnable()
	{
		m_isEnable = false;
		// 적어도 버튼을 누른상태에서만 업데이트
		if(m_force != Vector2.zero && GameStage.Inst.force.Count == 1)
		{
			// Lights only when GameStage holds exactly one aim vector. For example, a bar at 90, a
			// range of 10 and an aim at 95 give a difference of 5, so the bar lights.
			float angleRange = Const.Inst.GetSystemValue( CSVSystemValue.Key.TutorialBarAngleRange );	
			var angleDiff = Vector2.Angle(GameStage.Inst.force[0], m_force);

			if(Mathf.Abs(angleDiff) <= angleRange)
			{
				m_isEnable = true;
			}
		}

		m_goBarDisable.gameObject.SetActive(!m_isEnable);
		m_goBarEnable.gameObject.SetActive(m_isEnable);
	}
	
	public	float	GetAngleDiff(Vector2 pos)
	{
		// Both angles are unsigned and measured from +x, so vectors mirrored across the x axis
		// give the same value. For example, (0, 1) against a 45 degree bar gives 45.
		var posAngle = Vector2.Angle(pos, new Vector2(1,0));
		var forceAngle = Vector2.Angle(m_force, new Vector2(1,0));
		return posAngle - forceAngle;
	}
}

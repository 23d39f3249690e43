/// <summary>
/// Equipped skill slot limit; GameTurnData sizes its skillStep array as this plus one.
/// </summary>
public static class GameUserData
{
	public const int EquippedSkillMaxSlot = 3;
}

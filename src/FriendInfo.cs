// 페이스북 친구 (FriendListParsing 결과)
public class FriendInfo
{
	public string id;
	public string name;
}

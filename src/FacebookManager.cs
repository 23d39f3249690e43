/*
 * Facebook SDK access through a lazily created singleton that logs in, then loads the user's name
 * and friend list into UserData. Init and LoginFacebook set isWaiting, which clears when the
 * friend-list reply arrives or when no session is restored, so callers can poll it. The accepted
 * user id is kept in facebookUniqueId.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

// 페이스북 : 로그인, 이름과 친구 목록, 이벤트 로그, 친구 초대
public class FacebookManager
{
	public delegate void CallbackLogin(bool ok);

	// 프로필 사진 주소 (이 기기에서 받는다)
	public static string ProfileUrlFormat = "http://localhost/graph/{0}/picture?width=130&height=130";

	private static FacebookManager m_inst = null;
	public static FacebookManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				m_inst = new FacebookManager();
			}
			return m_inst;
		}
	}

	private bool m_isWaiting = false;
	private string m_facebookUniqueId = string.Empty;

	public bool isWaiting { get { return m_isWaiting; } }
	public string facebookUniqueId { get { return m_facebookUniqueId; } }

	// 연결된 계정이면 이름과 친구 목록을 다시 받는다
	public void Init()
	{
		m_isWaiting = true;
		FB.Init(OnInitComplete);
	}

	private void OnInitComplete()
	{
		// A session is restored only when UserData already marks the account as Facebook-linked
		// and the SDK token belongs to that same stored id; otherwise waiting ends here with
		// nothing loaded.
		if (UserData.Inst.isFacebookId && FB.IsLoggedIn && AccessToken.CurrentAccessToken.UserId == UserData.Inst.facebookUniqueID)
		{
			m_facebookUniqueId = AccessToken.CurrentAccessToken.UserId;
			LoadUserInfo();
			return;
		}
		m_isWaiting = false;
	}

	// 취소되면 아무것도 바꾸지 않는다
	public void LoginFacebook(CallbackLogin callback)
	{
		m_isWaiting = true;
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, (ILoginResult result) =>
		{
			// On cancel or error the callback is never invoked and no id is stored.
			if (result.Cancelled || string.IsNullOrEmpty(result.Error) == false)
			{
				Debug.Log("[FacebookManager] Login cancelled : " + result.Error);
				m_isWaiting = false;
				return;
			}
			m_facebookUniqueId = AccessToken.CurrentAccessToken.UserId;
			// The callback runs before the name and friends are fetched, so UserData is not yet
			// updated when it fires.
			callback(true);
			LoadUserInfo();
		});
	}

	private void LoadUserInfo()
	{
		FB.API("me?fields=name", HttpMethod.GET, (IGraphResult result) =>
		{
			Dictionary<string, object> me = string.IsNullOrEmpty(result.Error) ? Json.Deserialize(result.RawResult) as Dictionary<string, object> : null;
			if (me != null && me.ContainsKey("name"))
			{
				UserData.Inst.SetFacebookName((string)me["name"]);
			}
		});
		FB.API("me/friends?fields=name", HttpMethod.GET, (IGraphResult result) =>
		{
			if (string.IsNullOrEmpty(result.Error))
			{
				List<FriendInfo> friends = FriendListParsing.Parsing(result.RawResult);
				// A null parse result is replaced by an empty list.
				UserData.Inst.SetFacebookFriend(friends ?? new List<FriendInfo>());
			}
			// Clears waiting even when the friends request failed.
			m_isWaiting = false;
		});
	}

	public string GetProfileUrl(string facebookId)
	{
		return string.Format(ProfileUrlFormat, facebookId);
	}

	public void AddEventLog(string eventName, string param0, string param1, string param2, float value)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["param0"] = param0;
		parameters["param1"] = param1;
		parameters["param2"] = param2;
		FB.LogAppEvent(eventName, value, parameters);
	}

	public void InviteFriends()
	{
		FB.AppRequest(ExLocalization.Instance.GetString("72"), ExLocalization.Instance.GetString("73"), null);
	}
}

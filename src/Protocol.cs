/// <summary>
/// Result codes for server calls: ProtocolError kinds, ProtocolState request states, LoginState
/// sharing the first four values with ProtocolState and adding login-only outcomes,
/// GetVersionState, Protocol request names, and MarketCode where APP aliases APPLE (2).
/// </summary>
public enum ProtocolError
{
	None,
	Err_WWWErr,
	Err_WWWXml,
	Err_TimeOut,
	Err_ResponseFail,
	Err_NoGetVersion,
	Err_AlreadyRequest,
	Err_SaveWaitTimeOut,
}

public enum ProtocolState
{
	None,
	Waiting,
	Ok,
	Error,
}

// ProtocolManager 는 LoginState.Error 를 ProtocolState.Error 로 넘겨준다
public enum LoginState
{
	None = ProtocolState.None,
	Waiting = ProtocolState.Waiting,
	Ok = ProtocolState.Ok,
	Error = ProtocolState.Error,
	Join,
	OkDiffTimestamp,
	ErrorDiffVersionNum,
}

public enum GetVersionState
{
	None,
	Waiting,
	Ok,
	OkBinaryUpdate,
	Error,
}

public enum Protocol
{
	LoadData,
	LoadStage,
	GetReward,
	GetFriendStageNum,
	GetFriendStageRank,
	GetFriendChallengeRank,
	SaveStage,
	SaveData,
	VerifyReceipt,
	SaveActionLog,
	SavePurchaseLog,
	SaveFriend,
	None,
}

public enum MarketCode
{
	GOOGLE = 1,
	APPLE = 2,
	APP = APPLE,
	TSTORE = 3,
}

/*
 * Sends the game's server requests as Unity coroutines and returns their results through
 * callbacks. Most request methods follow the same steps: mark their slot Waiting, wait for a
 * successful version check through WaitGetVersion, build a Post, and yield on a NetworkManager
 * send that runs a static response handler. The handler parses the XML reply, updates UserData or
 * LoginStage, and writes Ok or Error into the shared state through Inst. The request then reads
 * that value, sets the slot back to None and calls the callback. If a slot is not None, a second
 * call of the same request fails at once.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

/// <summary>
/// The request coroutines read this instance's fields, but the static handlers write through Inst.
/// Results therefore reach a request only when the instance running it is the one Inst finds.
/// </summary>
public class ProtocolManager : MonoBehaviour
{
	/// <summary>
	/// ret carries the result enum cast to int: GetVersionState, LoginState or ProtocolState,
	/// depending on the request. error and errorCode are usually copied from NetworkManager after
	/// the send.
	/// </summary>
	public delegate void Callback( int ret, ProtocolError error = ProtocolError.None, int errorCode = 0 );
	/// <summary>
	/// Used only by WaitProtocol. ok tells whether every request went idle before the time limit.
	/// </summary>
	public delegate void CallbackWait( bool ok, ProtocolError error = ProtocolError.None, int errorCode = 0 );

	private static ProtocolManager m_inst = null;
	/// <summary>
	/// Looked up once by GameObject name and cached. The static response handlers depend on it to
	/// reach the request state, because they have no instance of their own.
	/// </summary>
	public static ProtocolManager Inst {
		get {
			if( m_inst == null ) {
				GameObject obj = GameObject.Find( "ProtocolManager" );
				m_inst = obj.GetComponent<ProtocolManager>();
			}
			return m_inst;
		}
	}

	/// <summary>
	/// GetVersionState.None means idle and Waiting means a request is in flight. OnResGetVersion
	/// writes the result, and GetVersion puts it back to None after reading it.
	/// </summary>
	private GetVersionState m_getVersion = GetVersionState.None;
	/// <summary>
	/// The setter is public because the static handler OnResGetVersion sets the result through
	/// Inst.
	/// </summary>
	public GetVersionState getVersion {
		get { return m_getVersion; }
		set { m_getVersion = value; }
	}
	/// <summary>
	/// Works like m_getVersion for Login: Waiting while in flight, set by OnResLogin, returned to
	/// None by Login.
	/// </summary>
	private LoginState m_login = LoginState.None;
	public LoginState login {
		get { return m_login; }
		set { m_login = value; }
	}
	/// <summary>
	/// One slot per Protocol value below Protocol.None, which serves as the count. Each request
	/// method owns the slot named by its const protocol. Two methods, VerifyReceipt_google and
	/// VerifyReceipt_apple, share the VerifyReceipt slot, so only one of them can run at a time.
	/// </summary>
	private ProtocolState[] m_state = new ProtocolState[(int)Protocol.None];
	/// <summary>
	/// Returns the array itself, not a copy, so handlers that write Inst.state[...] change the same
	/// slots the request coroutines read.
	/// </summary>
	public ProtocolState[] state { get { return m_state; } }
	/// <summary>
	/// Cleared when GetVersion starts and set true only by a successful OnResGetVersion. Reset does
	/// not clear it, so a version check that already succeeded still counts after Reset.
	/// </summary>
	private bool m_isGetVersion = false;
	public bool isGetVersion {
		get { return m_isGetVersion; }
		set { m_isGetVersion = value; }
	}
	/// <summary>
	/// Set true by the three accepting branches of OnResLogin. Cleared by login failures and by
	/// failed GetUserDataAll and GetUserStage replies.
	/// </summary>
	private bool m_isLogin = false;
	public bool isLogin {
		get { return m_isLogin; }
		set { m_isLogin = value; }
	}
	/// <summary>
	/// Reports whether any request is in flight: the version check, login or any protocol slot.
	/// WaitProtocol polls this every frame.
	/// </summary>
	public bool isWaiting {
		get {
			if( m_getVersion == GetVersionState.Waiting ) {
				return true;
			}
			if( m_login == LoginState.Waiting ) {
				return true;
			}
			for( int i = 0; i < (int)Protocol.None; ++i ) {
				if( m_state[i] == ProtocolState.Waiting ) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Returns every request state to None and clears isLogin. A coroutine still running after
	/// Reset will still write its result and then reset its own slot when it finishes.
	/// </summary>
	public void Reset() {
		m_getVersion = GetVersionState.None;
		m_login = LoginState.None;
		for( int i = 0; i < (int)Protocol.None; ++i ) {
			m_state[i] = ProtocolState.None;
		}
		m_isLogin = false;
	}

	/// <summary>
	/// 서버 버전 확인
	/// </summary>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator GetVersion( Callback func )
	{
		// A state other than None means another GetVersion is running. The caller gets Error with
		// no error code, and the running request is left alone.
		if( m_getVersion != GetVersionState.None ) {
			Debug.LogError( "[Protocol] GetVersion Already : " + m_getVersion );
			if( func != null ) {
				func( (int)GetVersionState.Error );
			}
			yield break;
		}

		// Waiting is set before the first yield so that isWaiting and WaitGetVersion see the
		// request at once. isGetVersion is cleared so a stale success is not read while this check
		// runs.
		m_getVersion = GetVersionState.Waiting;
		Inst.isGetVersion = false;

		Debug.Log( "[Protocol] GetVersion" );
		Post message = new Post( "get_version.php" );
		// SendGetVersion calls OnResGetVersion, which writes the outcome into m_getVersion through
		// Inst.
		yield return StartCoroutine( NetworkManager.Inst.SendGetVersion( message, OnResGetVersion ) );

		// The result is read before the state returns to None. A callback that starts a new
		// GetVersion is therefore accepted.
		GetVersionState ret = m_getVersion;
		m_getVersion = GetVersionState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// A response of false means the transport failed, and the handler falls straight to Error.
	/// With a reply, response/code must be 0. The platform node is then chosen from
	/// NetworkManager.Market: APPLE reads binary-version/ios and GOOGLE reads
	/// binary-version/android.
	/// </summary>
	public static void OnResGetVersion( bool response )
	{
		Debug.Log( string.Format( "[Protocol] OnResGetVersion response={0}", response ) );
		if( response == true ) {
			Debug.Log( "[Protocol] OnResGetVersion" );
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				XmlNode node = null;
				switch( (MarketCode)NetworkManager.Inst.Market ) {
					case MarketCode.APPLE:
						node = xml.SelectSingleNode( "response/binary-version/ios" );
						break;
					case MarketCode.GOOGLE:
						node = xml.SelectSingleNode( "response/binary-version/android" );
						break;
					default:
						Debug.LogError( "[login] Invalid MarketCode : " + NetworkManager.Inst.Market );
						break;
				}

				// An unknown market or a missing platform node ends the check as Error.
				// isGetVersion stays false, so every request waiting on the version is refused.
				if( node == null ) {
					Debug.LogError( "[login] GetVersion Invalid Node" );
					Debug.Log( "[login] GetVersion Invalid Node" );
					Inst.getVersion = GetVersionState.Error;
					return;
				}

				int majorVersion = node.GetInnerValue( "major" ).ToInt();
				int binaryVersionMin = node.GetInnerValue( "binarymin" ).ToInt();
				int binaryVersion = node.GetInnerValue( "binary" ).ToInt();
				string url = node.GetInnerValue( "binaryurl" );
				// The store URL from the reply is unescaped and kept on NetworkManager whatever
				// the comparison result is.
				NetworkManager.Inst.MarketURL = WWW.UnEscapeURL( url );

				// Only the first matching comparison below sets these flags. For example, client
				// major 2 against server major 1 gives major=true. Client major 1 against server
				// major 2 gives binary=true. With equal majors, client binary 7 above server
				// binary 6 gives major=true, and client binary 3 below binarymin 4 gives
				// binary=true. Otherwise both flags stay false.
				bool major = false;
				bool binary = false;

				// Major Update
				if( Version.Inst.MajorVersion > majorVersion ) {
					major = true;
					binary = false; // 추가 체크 하지 않음
				}
				else if( Version.Inst.MajorVersion < majorVersion ) {
					major = false;
					binary = true; // 추가 체크 하지 않음
				}
				// Binary Update
				else if( Version.Inst.BinaryVersion > binaryVersion ) {
					major = true;
					binary = false; // 추가 체크 하지 않음
				}
				else if( Version.Inst.BinaryVersion < binaryVersionMin ) {
					major = false;
					binary = true; // 추가 체크 하지 않음
				}
				else {
					major = false;
					binary = false; // 추가로 체크
				}

				// Review 서버로 업데이트 필요 여부
				if( false == major ) {
					// A Review server type is switched to Release unless major is true, that is,
					// unless the client major or binary version is above the server's.
					if( NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review ) {
						NetworkManager.Inst.ServerType = NetworkManager.GameServerType.Release;
					}
				}

				// Both Ok and OkBinaryUpdate count as a successful check, so isGetVersion is set
				// before choosing between them.
				Inst.isGetVersion = true;

				if( binary == true ) {
					Inst.getVersion = GetVersionState.OkBinaryUpdate;
				}
				else {
					Inst.getVersion = GetVersionState.Ok;
				}
				return;
			}
			else {
				// A non-zero code is passed to ResponseFail, and the handler then falls through to
				// the Error assignment below.
				NetworkManager.Inst.ResponseFail( code );
			}

		}

		Inst.getVersion = GetVersionState.Error;
	}
	/// <summary>
	/// Started by name from the request coroutines. It does nothing when a version is already held.
	/// It starts GetVersion only when none is Waiting, so concurrent requests share one check.
	/// Unity runs the started coroutine up to its first yield at once, so the loop sees Waiting and
	/// polls once per frame until it changes. The caller must check isGetVersion afterwards.
	/// </summary>
	private IEnumerator WaitGetVersion()
	{
		if( isGetVersion == false ) {
			if( m_getVersion != GetVersionState.Waiting ) {
				StartCoroutine( Inst.GetVersion( null ) );
			}

			while( true ){
				if( m_getVersion != GetVersionState.Waiting ) {
					break;
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// 로그인
	/// </summary>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator Login( Callback func )
	{
		// If a login is already in progress or unread, this call is refused with Error and the
		// first login carries on.
		if( m_login != LoginState.None ) {
			Debug.LogError( "[Protocol] Login Already : " + m_login );
			if( func != null ) {
				func( (int)LoginState.Error );
			}
			yield break;
		}
		m_login = LoginState.Waiting;

		// Login waits for a successful version check first. If the check fails, m_login goes back
		// to None and the callback gets Err_NoGetVersion.
		yield return StartCoroutine( "WaitGetVersion" );

		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, Login" );
			
			m_login = LoginState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] Login" );
		Post message = new Post( "login.php" );
		// The guest ID is always sent. facebookId is added only when the user has a Facebook ID,
		// followed by the version number, device name, language index and market.
		message.AddField( "androidId", UserData.Inst.guestUniqueID );
		if( UserData.Inst.isFacebookId == true ) {
			message.AddField( "facebookId", UserData.Inst.facebookUniqueID );
		}
		message.AddField( "versionNum", Version.Inst.VersionNum );
		message.AddField( "device", UserData.Inst.account.deviceName );
		message.AddField( "lan", (int)ExLocalization.Instance.CurrentLanguage );
        	message.AddField("market", NetworkManager.Inst.Market);
		yield return StartCoroutine( NetworkManager.Inst.SendLogin( message, OnResLogin ) );

		// OnResLogin has written the outcome by now. It is returned, and the state is reset to
		// None so a later Login is accepted.
		LoginState ret = m_login;
		m_login = LoginState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// Reply code 0 maps to Ok, 10 to Join and -6 to OkDiffTimestamp. Each of these stores userkey
	/// and memberno and sets isLogin. Code -8 gives ErrorDiffVersionNum without calling
	/// ResponseFail. Any other code, or a failed transport, gives Error and clears isLogin.
	/// </summary>
	public static void OnResLogin( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResLogin response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				NetworkManager.Inst.Userkey = xml.GetInnerValue( "response/userkey" );
				UserData.Inst.account.memberNo = xml.GetInnerValue( "response/memberno" ).ToInt();
				Inst.login = LoginState.Ok;
				Inst.isLogin = true;
				return;
			}
			else if( code == 10 ) {
				// Same stores as code 0, but the state is Join, so the caller can tell this case
				// from a normal Ok.
				NetworkManager.Inst.Userkey = xml.GetInnerValue( "response/userkey" );
				UserData.Inst.account.memberNo = xml.GetInnerValue( "response/memberno" ).ToInt();
				Inst.login = LoginState.Join;
				Inst.isLogin = true;
				return;
			}
			else if( code == -6 ) {
				NetworkManager.Inst.Userkey = xml.GetInnerValue( "response/userkey" );
				UserData.Inst.account.memberNo = xml.GetInnerValue( "response/memberno" ).ToInt();
				Inst.login = LoginState.OkDiffTimestamp;
				Inst.isLogin = true;
				return;
			}
			else if( code == -8 ) {
				// The version-mismatch reply skips ResponseFail and returns its own state, so the
				// caller handles it separately.
				Inst.login = LoginState.ErrorDiffVersionNum;
				Inst.isLogin = false;
				return;
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}
		Inst.login = LoginState.Error;
		Inst.isLogin = false;
	}

	/// <summary>
	/// 로컬 데이터를 서버와 동기화
	/// 초기화 때 동기화
	/// </summary>
	/// <param name="func">Func.</param>
	public IEnumerator GetUserDataAll( Callback func )
	{
		// Each slot request starts the same way. The const protocol picks the slot, and a slot
		// that is not None means the same request is still running. In that case the caller gets
		// Err_AlreadyRequest and the slot is left unchanged.
		const Protocol protocol = Protocol.LoadData;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] GetUserDataAll Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		// Waiting is set before any yield. A second call made while this one waits for the version
		// check is therefore rejected, and isWaiting reports true.
		m_state[(int)protocol] = ProtocolState.Waiting;

		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			// The slot is returned to None before the callback so the caller may retry straight
			// away. ret is cast from LoginState.Error here.
			Debug.Log( "[Protocol] No GetVersion, GetUserDataAll" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] GetUserDataAll" );
		Post message = new Post( "get_userdata_all.php" );

		// The loading popup is opened once around all attempts and closed after the last one.
		PopupManager.Inst.AddLoading();
		// Up to two sends of the same message. With Ok the loop breaks at once. With Error it
		// waits one second and tries again. If both fail, the second one-second wait runs too, and
		// then tryCount reaches 0 and the loop ends with the slot at Error.
		for( int tryCount = 2; tryCount > 0; --tryCount ) {

			yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResGetUserDataAll ) );

			if( m_state[(int)protocol] == ProtocolState.Error ) {
				yield return new WaitForSeconds( 1f );
				continue;
			}
			break;
		}
		PopupManager.Inst.CloseLoading();

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// response/ts is read before the code check but stored only on success. The get_userdata node
	/// feeds both serverdynamic and serverchallenge, and the inventory and bonus-stage containers
	/// load from their own nodes.
	/// </summary>
	public static void OnResGetUserDataAll( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResGetUserDataAll response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			int ts = xml.GetInnerValue( "response/ts" ).ToInt();

			if( code == 0 ) {
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( node != null ) {
					XmlNode nodeDynamic = node.SelectSingleNode( "get_userdata" );
					XmlNode nodeInven = node.SelectSingleNode( "get_userinven" );
					XmlNode nodeBonusStage = node.SelectSingleNode( "get_userbonusstage" );

					// All four server-side containers are reset before any loading, so each load
					// starts from empty containers.
					LoginStage.Inst.serverdynamic.Reset();
					LoginStage.Inst.serverchallenge.Reset();
					LoginStage.Inst.serverbonusStage.Reset();
					LoginStage.Inst.serverinven.Reset();

					// The && chain stops at the first loader that returns false, and later
					// containers stay in their reset state. Only when all four succeed is the
					// timestamp stored and the slot set to Ok.
					bool dynamicLoadOK =
						LoginStage.Inst.serverdynamic.LoadFromServer( nodeDynamic ) &&
						LoginStage.Inst.serverchallenge.LoadFromServer(nodeDynamic) &&
						LoginStage.Inst.serverbonusStage.LoadFromServer( nodeBonusStage ) &&
						LoginStage.Inst.serverinven.LoadFromServer( nodeInven );
					if( dynamicLoadOK == true ) {
						LoginStage.Inst.serverTimeStamp = ts;
						Inst.state[(int)Protocol.LoadData] = ProtocolState.Ok;
						return;
					}
				}
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}

		Debug.Log( "[Protocol] OnResGetUserDataAll Failed!!" );
		// Reached for transport failure, a non-zero code, a missing data node or a failed loader.
		// Every one of these also clears isLogin.
		Inst.state[(int)Protocol.LoadData] = ProtocolState.Error;
		Inst.isLogin = false;
	}



	/// <summary>
	/// 로컬 데이터를 서버와 동기화, specific stage
	/// 초기화 때 동기화
	/// </summary>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator GetUserStage( Callback func, int offset, int count )
	{
		// Requests one page of stage records: offset and count are posted as given. It uses the
		// same guard, version wait and two-try loop as GetUserDataAll.
		const Protocol protocol = Protocol.LoadStage;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] GetUserStage Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, GetUserStage" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] GetUserStage" );
		Post message = new Post( "get_userstage.php" );
		message.AddField( "offset", offset );
		message.AddField( "count", count );

		PopupManager.Inst.AddLoading();
		for( int tryCount = 2; tryCount > 0; --tryCount ) {

			yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResGetUserStage ) );

			if( m_state[(int)protocol] == ProtocolState.Error ) {
				yield return new WaitForSeconds( 1f );
				continue;
			}
			break;
		}
		PopupManager.Inst.CloseLoading();

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// Only AddFromServer decides success here. Its true result sets LoadStage to Ok, while a
	/// missing data node or a false result gives Error and clears isLogin without calling
	/// ResponseFail.
	/// </summary>
	public static void OnResGetUserStage( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResGetUserStage response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();

			if( code == 0 ) {
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( node != null ) {
					// 주의 : 이후 stage가 갱신 되었는지 체크하므로 동기화 필드는 stage만 갱신해 줘야 한다.
					if( LoginStage.Inst.serverStage.AddFromServer( node ) ) {
						Inst.state[(int)Protocol.LoadStage] = ProtocolState.Ok;
						return;
					}
				}
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}

		Debug.Log( "[Protocol] OnResGetUserDataAll Failed!!" );
		Inst.state[(int)Protocol.LoadStage] = ProtocolState.Error;
		Inst.isLogin = false;
	}



	/// <summary>
	/// 보상 획득
	/// </summary>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator GetUserReward( Callback func )
	{
		// Sends one request with no retry and no loading popup. Its handler credits every listed
		// reward to the local user data.
		const Protocol protocol = Protocol.GetReward;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] GetUserReward Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, GetUserReward" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] GetUserReward" );
		Post message = new Post( "get_userreward.php" );

		yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResGetUserReward ) );

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// Each reward element gives category, id and count attributes. Coin and Heart add count to the
	/// user's totals and post a localized notice. Unknown categories are logged and skipped. The
	/// slot still becomes Ok once the data node is present, even when it has no reward elements.
	/// </summary>
	public static void OnResGetUserReward( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResGetReward response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( node != null ) {
					XmlNodeList nodes = node.SelectNodes( "reward" );
					foreach( XmlNode nodeReward in nodes ) {
						int itemCategory = nodeReward.GetAttrValue( "category" ).ToInt();
						int itemId = nodeReward.GetAttrValue( "id" ).ToInt();
						int itemCount = nodeReward.GetAttrValue( "count" ).ToInt();
						switch( (Const.ItemCategory)itemCategory ) {
							case Const.ItemCategory.Coin:
								{
									UserData.Inst.AddCoin( itemCount, Const.LogCoin.GetServerReward );
									LobbyStage.Inst.AddNotice( string.Format( ExLocalization.Instance.GetString( "82" ), itemCount ) );
								}
								break;
							case Const.ItemCategory.Heart:
								{
									UserData.Inst.AddHeart( itemCount, Const.LogHeart.GetServerReward );
									LobbyStage.Inst.AddNotice( string.Format( ExLocalization.Instance.GetString( "83" ), itemCount ) );
								}
								break;
							// 동료 캐릭터 획득 : 동료 캐릭터면 보존된 미리보기가 있기때문에 락해제만 하면 된다
							case Const.ItemCategory.Character:
								{
									//데이터 체크
									Const.InvenCharStatus status = UserData.Inst.inven.GetInvenCharStatus(itemId);
									// The character is added only while its status is Lock, so a
									// reward for an owned character adds nothing. The notice is
									// still posted if the character's info is found.
									if(status == Const.InvenCharStatus.Lock)
									{
										UserData.Inst.inven.AddChar(itemId);
										UserData.Inst.userStuff.newPageChar = true;
									}

									CSVCharInfo companionData;
									if (CSVManager.Inst.charInfo.TryGetValue(itemId, out companionData))
									{
										LobbyStage.Inst.AddNotice(string.Format(ExLocalization.Instance.GetString("84"), ExLocalization.Instance.GetString(companionData.nameKey.ToString())));
									}
								}
								break;
							default:
								Debug.LogError( string.Format( "[ProtocolManager] Invalid reward itemCategory, itemCategory={0}, itemId={1}, itemCount={2}", itemCategory, itemId, itemCount ) );
								break;
						}
					}
					Debug.Log( "[Protocol] OnResGetReward Ok!!" );
					Inst.state[(int)Protocol.GetReward] = ProtocolState.Ok;
					return;
				}
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}

		Debug.Log( "[Protocol] OnResGetReward Failed!!" );
		Inst.state[(int)Protocol.GetReward] = ProtocolState.Error;
	}





	/// <summary>
	/// 친구들의 진행 Stege 정보
	/// </summary>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator GetFriendStageNum( Callback func )
	{
		// Fetches the stage numbers friends have reached. No request fields are added beyond the
		// endpoint.
		const Protocol protocol = Protocol.GetFriendStageNum;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] GetFriendStageNum Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, GetFriendStageNum" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] GetFriendStageNum" );
		Post message = new Post( "get_friendstagenum.php" );

		yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResGetFriendStageNum ) );

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// On success the friend data is loaded and saved locally, and the refresh time is stored as
	/// the current Unix time. A missing data node gives Error without calling ResponseFail.
	/// </summary>
	public static void OnResGetFriendStageNum( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResGetFriendStageNum response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( node != null ) {
					UserData.Inst.friend.LoadFromServerStageNum( node ); // StageNum
					UserData.Inst.friend.Save();

					UserData.Inst.userStuff.friendStageNumTime = Help.GetUnixTimeNow(); // 갱신시간
					UserData.Inst.userStuff.Save();

					Inst.state[(int)Protocol.GetFriendStageNum] = ProtocolState.Ok;
					return;
				}
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}

		Debug.Log( "[Protocol] OnResGetFriendStageNum Failed!!" );
		Inst.state[(int)Protocol.GetFriendStageNum] = ProtocolState.Error;
	}



	/// <summary>
	/// 친구들의 Rank 정보
	/// </summary>
	/// <param name="stageNum"></param>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator GetFriendStageRank( int stageNum, Callback func )
	{
		// Asks for friend ranks over a window of up to five consecutive stages, starting at
		// stageNum.
		const Protocol protocol = Protocol.GetFriendStageRank;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] GetFriendStageRank Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, GetFriendStageRank" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] GetFriendStageRank" );

		// For example, with 3 chapterInfo entries StageNumMax is 60. With stageNum 10, to is 15
		// and count is 5, posting stagenum[0] to stagenum[4] as 10 to 14. With stageNum 58, to is
		// 60 and count is 2. When stageNum is at or above StageNumMax, count is zero or negative
		// and no stagenum fields are added.
		int StageNumMax = CSVManager.Inst.chapterInfo.Count * 20;
		int from = stageNum;
		int to = Mathf.Min( StageNumMax, ( stageNum + 5 ) );
		int count = to - from;
		Post message = new Post( "get_friendstagerank.php" );
		message.AddField( "stagecount", count ); // stagecount
		for( int i = 0; i < count; ++i ) {
			message.AddField( string.Format( "stagenum[{0}]", i ), ( stageNum + i ) ); // stagenum[]
		}
		// The rank page is fixed at offset 0 and 10 entries, whatever stageNum is.
		message.AddField( "offset", 0 );
		message.AddField( "count", 10 );

		yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResFriendStageRank ) );

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// The rank data is written into the friend data and saved. Unlike the stage-number reply, no
	/// refresh time is stored.
	/// </summary>
	public static void OnResFriendStageRank( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResFriendStageRank response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( node != null ) {
					UserData.Inst.friend.LoadFromServerStageRank( node ); // StageRank
					UserData.Inst.friend.Save();

					Inst.state[(int)Protocol.GetFriendStageRank] = ProtocolState.Ok;
					return;
				}
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}

		Debug.Log( "[Protocol] OnResFriendStageRank Failed!!" );
		Inst.state[(int)Protocol.GetFriendStageRank] = ProtocolState.Error;
	}



	/// <summary>
	/// Fetches friend challenge ranks with a fixed page of offset 0 and count 23, using the same
	/// guard and version wait as the other slot requests.
	/// </summary>
	public IEnumerator GetFriendChallengeRank( Callback func )
	{
		const Protocol protocol = Protocol.GetFriendChallengeRank;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] GetFriendChallengeRank Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, GetFriendChallengeRank" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] GetFriendChallengeRank" );

		Post message = new Post( "get_friendstagechallenge.php" );
		message.AddField( "offset", 0 );
		message.AddField( "count", 23 ); // 20 + 3

		yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResFriendChallengeRank ) );

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// Stores the ranks and saves them, then records challengeRankTime as the current Unix time.
	/// </summary>
	public static void OnResFriendChallengeRank( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResFriendStageRank response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( node != null ) {
					UserData.Inst.friend.LoadFromServerChallengeRank( node ); // StageRank
					UserData.Inst.friend.Save();

					UserData.Inst.userStuff.challengeRankTime = Help.GetUnixTimeNow(); // 갱신 시간
					UserData.Inst.userStuff.Save();

					Inst.state[(int)Protocol.GetFriendChallengeRank] = ProtocolState.Ok;
					return;
				}
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}

		Debug.Log( "[Protocol] OnResFriendChallengeRank Failed!!" );
		Inst.state[(int)Protocol.GetFriendChallengeRank] = ProtocolState.Error;
	}



	/// <summary>
	/// 유저 스테이지 기록 동기화
	/// StageInfo가 수정된 경우에만 전송된다.
	/// </summary>
	public IEnumerator SaveUserStageModified( Callback func )
	{
		// Posts the stage records only when the local stage data reports a change. Otherwise it
		// reports Ok without any network call.
		const Protocol protocol = Protocol.SaveStage;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] SaveUserStageModified Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		// StageModified가 갱신된 상태에서 Version에 의해서 오류가 발생하면 연결 정보가 잘못된 상태 일 수 있으므로 체크해 줘야 한다.
		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, SaveUserStageModified" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] SaveUserStageModified" );
		// SaveToServer writes the stage fields into the message. OnResSaveUserStage then applies
		// the server's result.
		if( UserData.Inst.stage.isModified == true ) {
			Post message = new Post( "save_userstage.php" );
			UserData.Inst.stage.SaveToServer( message );
			yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResSaveUserStage ) );

			ProtocolState ret = m_state[(int)protocol];
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
			}
		}
		else {
			// 보낼 필요 없음
			m_state[(int)protocol] = ProtocolState.Ok;

			// The slot is set to Ok and then back to None at once, so the callback gets Ok. The
			// error values passed are whatever NetworkManager currently holds.
			ProtocolState ret = m_state[(int)protocol];
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
			}
		}
	}
	/// <summary>
	/// With code 0 the slot is set to Ok first. Then the result data is applied if present, the
	/// reply timestamp is stored and UserData is saved. Codes -6 and -8 reload the user data from
	/// the server before ResponseFail. Every non-zero code ends in Error.
	/// </summary>
	public static void OnResSaveUserStage( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResSendUserDataModified response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				Debug.Log( "[Protocol] OnResSaveUserStageModified Ok!!" );
				Inst.state[(int)Protocol.SaveStage] = ProtocolState.Ok;

				// 성공완료 데이터
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( node != null ) {
					UserData.Inst.stage.SaveResultFromServer( node );
				}

				UserData.Inst.timestamp = xml.GetInnerValue( "response/ts" ).ToInt();

				UserData.Inst.Save();

				return;
			}
			if( code == -6 ) {
				UserData.Inst.ReloadByServer();
				NetworkManager.Inst.ResponseFail( code );
			}
			else if( code == -8 ) {
				UserData.Inst.ReloadByServer();
				NetworkManager.Inst.ResponseFail( code );
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}
		Debug.Log( "[Protocol] OnResSaveUserStageModified Failed!!" );

		Inst.state[(int)Protocol.SaveStage] = ProtocolState.Error;
	}



	/// <summary>
	/// 유저 데이터 동기화
	/// UserData가 수정된 경우에만 전송된다.
	/// </summary>
	public IEnumerator SaveUserDataModified( Callback func )
	{
		// Posts a single message only when isModifiedNormal is true. It holds four sections in
		// order: dynamic, challenge, inventory and bonus stage.
		const Protocol protocol = Protocol.SaveData;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] SaveUserDataModified Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		// DataModified가 갱신된 상태에서 Version에 의해서 오류가 발생하면 연결 정보가 잘못된 상태 일 수 있으므로 체크해 줘야 한다.
		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, SaveUserDataModified" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] SaveUserDataModified" );
		if( UserData.Inst.isModifiedNormal == true ) {
			Post message = new Post( "save_userdata_all.php" );
			UserData.Inst.dynamic.SaveToServer( message );
			UserData.Inst.challenge.SaveToServer( message );
			UserData.Inst.inven.SaveToServer( message );
			UserData.Inst.bonusStage.SaveToServer( message );
			yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResSaveUserData ) );


			ProtocolState ret = m_state[(int)protocol];
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
			}
		}
		else {
			// 보낼 필요 없음
			m_state[(int)protocol] = ProtocolState.Ok;

			ProtocolState ret = m_state[(int)protocol];
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
			}
		}
	}
	/// <summary>
	/// The modified flags of the four sections are cleared only on code 0. After any failure they
	/// stay set, so the next SaveUserDataModified sends the same data again.
	/// </summary>
	public static void OnResSaveUserData( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResSendUserDataModified response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				Debug.Log( "[Protocol] OnResSaveUserDataModified Ok!!" );
				Inst.state[(int)Protocol.SaveData] = ProtocolState.Ok;

				UserData.Inst.dynamic.SetModifiedFalse();
				UserData.Inst.challenge.SetModifiedFalse();
				UserData.Inst.inven.SetModifiedFalse();
				UserData.Inst.bonusStage.SetModifiedFalse();
				UserData.Inst.timestamp = xml.GetInnerValue( "response/ts" ).ToInt();

				UserData.Inst.Save();
				return;
			}
			if( code == -6 ) {
				UserData.Inst.ReloadByServer();
				NetworkManager.Inst.ResponseFail( code );
			}
			else if( code == -8 ) {
				UserData.Inst.ReloadByServer();
				NetworkManager.Inst.ResponseFail( code );
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}
		Debug.Log( "[Protocol] OnResSaveUserDataModified Failed!!" );

		Inst.state[(int)Protocol.SaveData] = ProtocolState.Error;
	}




	/// <summary>
	/// 윈도우가 닫히면서 저장하면 데이터가 날라갈 수 있으므로 대기해 준다.
	/// CloseWindow에서 대기 시킬 수 가 없으므로.
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	public IEnumerator WaitProtocol( CallbackWait callback )
	{
		// Shows the loading popup, skips one frame, then polls isWaiting each frame for up to 10
		// seconds. For example, if every request is idle after 3 seconds, the callback gets true
		// with None. If something is still waiting at 10 seconds, it gets false with
		// Err_SaveWaitTimeOut.
		PopupManager.Inst.AddLoading();

		yield return null;

		float time = Time.time;
		bool isOk = false;

		while( Time.time - time < 10f ) {
			if( Inst.isWaiting == false ) {
				Debug.Log( "[debug] WaitSaveToPurchase Server Waiting End!!" );
				isOk = true;
				break;
			}
			
			yield return null;
		}

		PopupManager.Inst.CloseLoading();

		// The error code is chosen from the elapsed time measured after the loop, not from isOk.
		if( Time.time - time >= 10f ) {
			if( callback != null ) {
				callback( isOk, ProtocolError.Err_SaveWaitTimeOut );
			}
		}
		else {
			if( callback != null ) {
				callback( isOk, ProtocolError.None );
			}
		}
	}





	// 영수증 데이터 검사
	public IEnumerator VerifyReceipt_google( string productId, string packageName, string purchaseToken, Callback func )
	{
		// Google receipt check. It posts the product ID, package name and purchase token, and uses
		// the VerifyReceipt slot it shares with the Apple check.
		const Protocol protocol = Protocol.VerifyReceipt;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] VerifyReceipt_google Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, VerifyReceipt_google" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}


		Post message = new Post( "verify_receipt_google.php" );
		message.AddField( "pId", productId );
		message.AddField( "pPn", packageName );
		message.AddField( "pPt", purchaseToken );

		// The loading popup stays open for the whole send and any one-second pause after an Error.
		PopupManager.Inst.AddLoading();
		for( int tryCount = 2; tryCount > 0; --tryCount ) {

			yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResVerifyReceipt_google ) );

			if( m_state[(int)protocol] == ProtocolState.Error ) {
				yield return new WaitForSeconds( 1f );
			}
			break;
		}
		PopupManager.Inst.CloseLoading();

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// Ok needs both reply code 0 and response/ret 0. A non-zero code goes through ResponseFail and
	/// ends in Error, as does a failed transport.
	/// </summary>
	public static void OnResVerifyReceipt_google( bool response )
	{
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				int ret = xml.GetInnerValue( "response/ret" ).ToInt();
				if( ret == 0 ) {
					Inst.state[(int)Protocol.VerifyReceipt] = ProtocolState.Ok;
				}
				return;
			}

			NetworkManager.Inst.ResponseFail( code );
		}

		Inst.state[(int)Protocol.VerifyReceipt] = ProtocolState.Error;
	}


	// 영수증 데이터 검사
	public IEnumerator VerifyReceipt_apple( string productId, string productJson, Callback func )
	{
		// Apple receipt check. It posts the product ID and the receipt JSON text, and holds the
		// VerifyReceipt slot, so a Google check started meanwhile is refused.
		const Protocol protocol = Protocol.VerifyReceipt;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] VerifyReceipt_google Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, VerifyReceipt_apple" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}


		Post message = new Post( "verify_receipt_apple.php" );
		message.AddField( "pId", productId );
		message.AddField( "pJs", productJson ); // Transfer base64Text

		PopupManager.Inst.AddLoading();
		for( int tryCount = 2; tryCount > 0; --tryCount ) {

			yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResVerifyReceipt_apple ) );

			if( m_state[(int)protocol] == ProtocolState.Error ) {
				yield return new WaitForSeconds( 1f );
			}
			break;
		}
		PopupManager.Inst.CloseLoading();

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// Handled the same way as the Google reply: code 0 with ret 0 gives Ok, and a non-zero code
	/// goes through ResponseFail to Error.
	/// </summary>
	public static void OnResVerifyReceipt_apple( bool response )
	{
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				int ret = xml.GetInnerValue( "response/ret" ).ToInt();
				if( ret == 0 ) {
					Inst.state[(int)Protocol.VerifyReceipt] = ProtocolState.Ok;
				}
				return;
			}

			NetworkManager.Inst.ResponseFail( code );
		}

		Inst.state[(int)Protocol.VerifyReceipt] = ProtocolState.Error;
	}



	/// <summary>
	/// 행동 로그 저장
	/// </summary>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator SaveActionLog( Callback func )
	{
		// Sends the locally stored action log. UserData.Inst.log fills the message fields.
		const Protocol protocol = Protocol.SaveActionLog;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] SaveActionLog Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		// DataModified가 갱신된 상태에서 Version에 의해서 오류가 발생하면 연결 정보가 잘못된 상태 일 수 있으므로 체크해 줘야 한다.
		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, SaveActionLog" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}


		Post message = new Post( "save_actionlog.php" );
		UserData.Inst.log.SaveToServer( message );
		yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResSaveActionLog ) );

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// Success needs code 0 and SaveResultFromServer returning true. Then the log is saved locally
	/// and actionLogTime is set to the current Unix time before the slot becomes Ok.
	/// </summary>
	public static void OnResSaveActionLog( bool response )
	{
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( UserData.Inst.log.SaveResultFromServer( node ) ) {
					UserData.Inst.log.Save();

					UserData.Inst.userStuff.actionLogTime = Help.GetUnixTimeNow();
					UserData.Inst.userStuff.Save();

					Inst.state[(int)Protocol.SaveActionLog] = ProtocolState.Ok;
					return;
				}
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}

		Inst.state[(int)Protocol.SaveActionLog] = ProtocolState.Error;
	}




	/// <summary>
	/// 결제 로그 저장
	/// </summary>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator SavePurchaseLog( Callback func )
	{
		// Sends the stored purchase log. The message fields come from purchaseLog.SaveToServer.
		const Protocol protocol = Protocol.SavePurchaseLog;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] SavePurchaseLog Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		// DataModified가 갱신된 상태에서 Version에 의해서 오류가 발생하면 연결 정보가 잘못된 상태 일 수 있으므로 체크해 줘야 한다.
		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, SavePurchaseLog" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}


		Post message = new Post( "save_purchaselog.php" );
		UserData.Inst.purchaseLog.SaveToServer( message );
		yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResSavePurchaseLog ) );

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// Ok only when code is 0 and purchaseLog accepts the result data. The log is then saved
	/// locally. No timestamp is recorded, unlike the action log.
	/// </summary>
	public static void OnResSavePurchaseLog( bool response )
	{
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( UserData.Inst.purchaseLog.SaveResultFromServer( node ) ) {
					UserData.Inst.purchaseLog.Save();

					Inst.state[(int)Protocol.SavePurchaseLog] = ProtocolState.Ok;
					return;
				}
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}

		Inst.state[(int)Protocol.SavePurchaseLog] = ProtocolState.Error;
	}


	/// <summary>
	/// 기타 정보 친구정보 서버 전송
	/// </summary>
	/// <param name="func"></param>
	/// <returns></returns>
	public IEnumerator SaveUserFriendModified( Callback func )
	{
		// Unlike the stage and user-data saves, this sends the friend data every time, without
		// checking a modified flag.
		const Protocol protocol = Protocol.SaveFriend;
		if( m_state[(int)protocol] != ProtocolState.None ) {
			Debug.LogError( "[Protocol] SaveUserFriendModified Already : " + m_state[(int)protocol] );
			if( func != null ) {
				func( (int)ProtocolState.Error, ProtocolError.Err_AlreadyRequest );
			}
			yield break;
		}

		m_state[(int)protocol] = ProtocolState.Waiting;

		//완료 상태에서 하기 상태로 바뀔수도 있는 문제는 로그인시 친구정보 불러오기로 수정되었으니 상관없음
		//로컬 값을 바로 설정하기 때문에 위 상황에서 문제가 생길 뻔 하였음.(되돌리기전 값이 ok값이 될 수 있음)

		// 갱신된 상태에서 Version에 의해서 오류가 발생하면 연결 정보가 잘못된 상태 일 수 있으므로 체크해 줘야 한다.
		yield return StartCoroutine( "WaitGetVersion" );

		// 먼저 나온뒤에 바꾸도록 한다.
		if( isGetVersion == false ) {
			Debug.Log( "[Protocol] No GetVersion, SaveUserFriendModified" );

			// Reset
			m_state[(int)protocol] = ProtocolState.None;
			if( func != null ) {
				func( (int)LoginState.Error, ProtocolError.Err_NoGetVersion );
			}
			yield break;
		}

		Debug.Log( "[Protocol] SaveUserFriendModified" );
		Post message = new Post( "save_userfriend.php" );
		UserData.Inst.friend.SaveToServer( message );
		yield return StartCoroutine( NetworkManager.Inst.Send( message, OnResSaveUserFriend ) );

		ProtocolState ret = m_state[(int)protocol];
		m_state[(int)protocol] = ProtocolState.None;
		if( func != null ) {
			func( (int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode );
		}
	}
	/// <summary>
	/// With code 0 the slot is set to Ok before the result data is applied. A reply without a data
	/// node still counts as Ok.
	/// </summary>
	public static void OnResSaveUserFriend( bool response )
	{
		Debug.Log( string.Format( "[Login] OnResSaveUserFriend response={0}", response ) );
		if( response == true ) {
			XmlDocument xml = NetworkManager.Inst.GetResponseXml();
			int code = xml.GetInnerValue( "response/code" ).ToInt();
			if( code == 0 ) {
				Debug.Log( "[Protocol] OnResSaveUserFriend Ok!!" );
				Inst.state[(int)Protocol.SaveFriend] = ProtocolState.Ok;

				// 성공완료 데이터
				XmlNode node = xml.SelectSingleNode( "response/data" );
				if( node != null ) {
					UserData.Inst.friend.SaveResultFromServer( node );
				}

				return;
			}
			else {
				NetworkManager.Inst.ResponseFail( code );
			}
		}
		Debug.Log( "[Protocol] OnResSaveUserDataModified Failed!!" );

		Inst.state[(int)Protocol.SaveFriend] = ProtocolState.Error;
	}
}

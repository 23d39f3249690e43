/*
 * Gives a singleton for friend requests to the server. Inst returns an existing instance or builds
 * one on a new GameObject. Send adds the user key from NetworkManager to each message, then hands
 * it to the base SendToURL with NetworkManager's server URL.
 */
using System.Collections;
using CodeStage.AntiCheat.Storage;
using System.Collections.Generic;

using UnityEngine;

public class FriendNetworkManager : NetworkManagerBase
{
	static FriendNetworkManager m_instance = null;
	public static FriendNetworkManager Inst {
		get {
			if (m_instance == null) {
				
				m_instance = FindObjectOfType (typeof(FriendNetworkManager)) as FriendNetworkManager;
				
				if (m_instance == null) {
					GameObject container = new GameObject ("FriendNetworkManager");
					m_instance = container.AddComponent (typeof(FriendNetworkManager)) as FriendNetworkManager;
					Debug.Log ("Not Find FriendNetworkManager!!! Create!!!!");
				}
			}
			return m_instance;
		}
	}

	public override void Awake()
	{
		base.Awake ();
		// Only the first instance to wake becomes the singleton; a later duplicate still runs base
		// Awake.
		if (m_instance == null) {
			m_instance = this;
			
			Debug.Log ("FriendNetworkManager Awake!!!");
		}
	}
	
	public void OnDestroy () {
		if (m_instance == this) {
			m_instance = null;
		}
	}

	public IEnumerator Send(Post message, Callback CallbackFunc)
	{
		message.AddField("userkey", NetworkManager.Inst.Userkey);
		yield return SendToURL(message, CallbackFunc, NetworkManager.Inst.ServerURL);
	}
}

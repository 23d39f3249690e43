/*
 * Turns a JSON friend list into FriendInfo entries. The text must be an object whose data array
 * holds objects with name and id strings, and each name is cut before its last space. Returns null
 * when data is missing or empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

//-------------------------------------------------------------------------
// parsing
//-------------------------------------------------------------------------
public class FriendListParsing
{
	public FriendListParsing()
	{
	}

	//-------------------------------------------------------------------------
	// Parsing
	//-------------------------------------------------------------------------
	public static List<FriendInfo> Parsing(string text)
	{
		Debug.Log ("parsing " + text);
		List<FriendInfo> resultlist = null;
		var resultDic = (Dictionary<string, object> )Json.Deserialize(text);
		object dataObj;
		List<object> dataList = new List<object>();
		Dictionary<string, string> names = new Dictionary<string, string>();

		if(resultDic.TryGetValue ("data", out dataObj))
		{
			dataList = (List<object>) resultDic["data"];
			if(dataList.Count > 0){

				resultlist = new List<FriendInfo>();

				for( int i = 0 ; i < dataList.Count ; ++i ){
					var dataDic = (Dictionary<string, object> )dataList[i];
					names[ (string) dataDic["name"]] = (string) dataDic["name"];

					string fullName = (string) dataDic["name"];
					// Text before the last space is kept: 'Ann Marie Lee' gives 'Ann Marie', while
					// 'Cher', or a name whose only space is at index 0, stays whole.
					int index = fullName.LastIndexOf(' ');
					string name = null;
					if(index > 0)
						name = fullName.Substring(0, index);
					else
						name = fullName;

					string id = (string) dataDic["id"];

					Debug.Log( string.Format("[debug] Friend FullName : '{0}', Name : '{1}', Id : '{2}'", fullName, name, id) );

					var friendInfo = new FriendInfo();	
					friendInfo.id = id;
					friendInfo.name = name;
					resultlist.Add( friendInfo );
				}

			}
		}

		return resultlist;
	}
}

/*
 * Serializable container for a server list: an array of entries, each holding name, port, state
 * and IP as strings.
 */
using UnityEngine;

[System.Serializable]
public class ServerDataListFromWeb 
{
	public class BaseServerData
	{
		public enum ServerState
		{
			ST_MAINTENANCE=1,
			ST_NORMAL =2,
			ST_NEW=3,
			ST_HOT=4,
			TYPE_LOGINSERVER=100,
			TYPE_PAYSERVER=101,
			/// <summary>
			/// These three follow TYPE_PAYSERVER, so they take 102, 103 and 104.
			/// </summary>
			SS_HALFFULL,
			SS_FULL,
			SS_TOBEMANTAIN,
			SS_IDLE=ST_NORMAL,
			SS_HOT=ST_HOT,
			SS_INMANTAIN=ST_MAINTENANCE,
		}
		public string Name;
		public string Port;
		public string State;
		public string IP;
	}
	
	public BaseServerData[] List;
}

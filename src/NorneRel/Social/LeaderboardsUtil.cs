using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

using JsonFx.Json;

namespace NorneRel.Social
{
	public class LeaderboardsUtil
	{
		private const string levelIDKey = "level_id";
		private const string leaderboardKey = "leaderboard";
		private const string leaderboardsKey = "leaderboards";
		private const string userKey = "users";

		private JsonReader reader;
		private JsonReaderSettings readerSettings;

		public LeaderboardsUtil()
		{
			readerSettings									= new JsonReaderSettings();
			readerSettings.AllowUnquotedObjectKeys			= true;
			readerSettings.AllowNullValueTypes				= true;
		}

		public void Dispose()
		{
			readerSettings 									= null;
			reader											= null;
		}

		// JSON Encoding/Decoding Stuffs ==========================================================
		/// <summary>
		/// Converts object to JSON string.
		/// </summary>
		public string Encode(object obj)
		{
			var strBuilder									= new StringBuilder();
			var writer										= new JsonWriter(strBuilder);

			writer.Write(obj);

			return strBuilder.ToString();
		}

		/// <summary>
		/// Converts JSON string to object.
		/// </summary>
		public T Decode<T>(string serializedData)
		{
			reader											= new JsonReader(serializedData, readerSettings);

			return reader.Deserialize<T>();
		}

		// Build and Calculate Meta Data Stuffs ===================================================
		/// <summary>
		/// Builds the request parameters to get all rankings.
		/// </summary>
		/// <returns>The get rankings request parameters.</returns>
		/// <param name="offset">Offset.</param>
		/// <param name="limit">Limit.</param>
		/// <param name="length">Length.</param>
		/// <param name="rankingType">Ranking type. See Leaderboard.RankingType.</param>
		public IJsonSerializable BuildRankingsRequestParams(int offset, int limit, int length, Leaderboard.RankingType rankingType)
		{
			var requestBody									= new AllRankingsRequest(offset, limit, length, rankingType);
			return requestBody;
		}

		/// <summary>
		/// Builds the request for user info.
		/// </summary>
		/// <returns>The list of identifiers.</returns>
		/// <param name="rankData">Single ranking data.</param>
		public IJsonSerializable BuildListOfIDs(RankData rankData)
		{
			var list										= new List<string>{rankData.id};
			var requestBody 								= new SocialInfoRequest(list);
			return requestBody;
		}

		/// <summary>
		/// Builds the request for user info.
		/// </summary>
		/// <returns>The list of identifiers.</returns>
		/// <param name="rankDataBoard">Ranking data process.</param>
		public IJsonSerializable BuildListOfIDs(RankDataBoard rankDataBoard)
		{
			var list										= new List<string>();

			for(int i = 0; i < rankDataBoard.rankings.Count; i++)
			{
				string id									= rankDataBoard.rankings[i].id;

				if(list.Contains(id)) { continue; }

				list.Add(id);
			}

			var requestBody 								= new SocialInfoRequest(list);
			return requestBody;
		}

		/// <summary>
		/// Builds the request for user info.
		/// </summary>
		/// <returns>The list of identifiers.</returns>
		/// <param name="rankDataBoard">Ranking data process list.</param>
		public IJsonSerializable BuildListOfIDs(List<RankDataBoard> rankDataBoard)
		{
			var list										= new List<string>();

			for(int i = 0; i < rankDataBoard.Count; i++)
			{
				var rankDataBoards 							= rankDataBoard[i];

				for(int j = 0; j < rankDataBoards.rankings.Count; j++)
				{
					string id								= rankDataBoards.rankings[j].id;

					if(list.Contains(id)) { continue; }

					list.Add(id);
				}
			}

			var requestBody 								= new SocialInfoRequest(list);
			return requestBody;
		}

		/// <summary>
		/// Builds the request for user info.
		/// </summary>
		/// <returns>The list of identifiers.</returns>
		/// <param name="rankDataList">Ranking data list.</param>
		public IJsonSerializable BuildListOfIDs(List<RankData> rankDataList)
		{
			var list										= new List<string>();

			for(int i = 0; i < rankDataList.Count; i++)
			{
				list.Add(rankDataList[i].id);
			}

			var requestBody 								= new SocialInfoRequest(list);
			return requestBody;
		}


		public IJsonSerializable BuildUpdateScoreRequestBody(string ixraRexID, string token, int score)
		{
			var updateRankRequest 							= new UpdateRankRequest(ixraRexID, token, score);
			return updateRankRequest;
		}
		

		// Decode Data Stuffs =====================================================================
		/// <summary>
		/// Decodes the info request and returns it in the form of raw social data.
		/// </summary>
		/// <returns>The raw social data.</returns>
		/// <param name="serializedData">Serialized data.</param>
		public RawSocialData DecodeUserData(string serializedData)
		{
			var jsonDataDict								= Decode<Dictionary<string, object>>(serializedData);

			// [Incorrect Data] Check if jsonDataDict includes key for userKey -------------------
			if(!jsonDataDict.ContainsKey(userKey))
			{
				Debug.LogError("LeaderboardsUtil.DecodeUserData | Something went wrong decoding raw data '" + serializedData + "'");
				return new RawSocialData();
			}

			string dataString								= Encode(jsonDataDict[userKey]);
			var dataDictArray								= Decode<Dictionary<string, string>[]>(dataString);

			// [Incorrect Data] Check if data user info list has anything -----------------------
			if((dataDictArray == null) || (dataDictArray.Length <= 0))
			{
				Debug.LogError("LeaderboardsUtil.DecodeUserData | Something went wrong decoding user data '" + dataString + "'");
				return new RawSocialData();
			}

			return ConvertToObject<RawSocialData>(dataDictArray[0]);
		}

		/// <summary>
		/// Decodes the info request and returns it in the form of raw social data list.
		/// </summary>
		/// <returns>The raw social data list.</returns>
		/// <param name="serializedData">Serialized data.</param>
		public List<RawSocialData> DecodeUserDataList(string serializedData)
		{
			var jsonDataDict								= Decode<Dictionary<string, object>>(serializedData);

			// [Incorrect Data] Check if jsonDataDict includes key for userKey -------------------
			if(!jsonDataDict.ContainsKey(userKey))
			{
				Debug.LogError("LeaderboardsUtil.DecodeUserDataList | Something went wrong decoding raw data '" + serializedData + "'");
				return null;
			}

			string dataString								= Encode(jsonDataDict[userKey]);
			var dataDictList 								= new List<Dictionary<string, string>>();
			var dataDictArray 								= Decode<Dictionary<string, string>[]>(dataString);

			// [Incorrect Data] Check if data user info list has anything -----------------------
			if((dataDictArray == null) || (dataDictArray.Length <= 0))
			{
				Debug.LogError("LeaderboardsUtil.DecodeUserDataList | Something went wrong decoding user data '" + dataString + "'");
				return null;
			}

			dataDictList.AddRange(dataDictArray);
			return ConvertToListOfObjects<RawSocialData>(dataDictList);
		}

		/// <summary>
		/// Decodes the rank request and returns it in the form of rank data.
		/// </summary>
		/// <returns>The rank data.</returns>
		/// <param name="serializedData">Serialized data.</param>
		public RankData DecodeRankData(string serializedData)
		{
			var jsonDataDict								= Decode<Dictionary<string, string>>(serializedData);
			return ConvertToObject<RankData>(jsonDataDict);
		}

		/// <summary>
		/// Decodes the rank request and returns it in the form of rank data board.
		/// </summary>
		/// <returns>The rank data board.</returns>
		/// <param name="serializedData">Serialized data.</param>
		public RankDataBoard DecodeRankDataBoard(string serializedData)
		{
			var jsonDataDict								= Decode<Dictionary<string, object>>(serializedData);
			int boardLevelID								= -1;
			List<RankData> dataList 						= null;
			string dataString 								= null;

			try
			{
				dataString 									= Encode(jsonDataDict[leaderboardKey]);
				boardLevelID								= int.Parse(jsonDataDict[levelIDKey].ToString());
				dataList 									= DecodeRankDataList(dataString);
			}
			catch(Exception e)
			{
				Debug.LogError("LeaderboardsUtil.DecodeRankDataBoard | Something went horribly wrong decoding '" + serializedData + ". Exception: " + e);
				return new RankDataBoard();
			}

			return new RankDataBoard(boardLevelID, dataList);
		}

		/// <summary>
		/// Decodes the rank request and returns it in the form of rank data list.
		/// </summary>
		/// <returns>The rank data list.</returns>
		/// <param name="serializedData">Serialized data.</param>
		public List<RankData> DecodeRankDataList(string serializedData)
		{
			var dataDictList 								= new List<Dictionary<string, string>>();
			dataDictList.AddRange(Decode<Dictionary<string, string>[]>(serializedData));
			return ConvertToListOfObjects<RankData>(dataDictList);
		}

		/// <summary>
		/// Decodes the rank request and returns it in the form of rank data board list.
		/// </summary>
		/// <returns>The rank data board list.</returns>
		/// <param name="serializedData">Serialized data.</param>
		public List<RankDataBoard> DecodeRankDataBoardList(string serializedData)
		{
			var dataList 									= new List<RankDataBoard>();
			var jsonDataDict								= Decode<Dictionary<string, object>>(serializedData);

			// [Incorrect Data] Check if jsonDataDict includes key for leaderboardsKey ----
			if(!jsonDataDict.ContainsKey(leaderboardsKey))
			{
				Debug.LogError("LeaderboardsUtil.DecodeRankDataBoard | Something went wrong decoding '" + serializedData + "'. Key 'leaderboards' not found.");
				return null;
			}

			var dataDictArrayList 							= new List<Dictionary<string, object>>();
			string dataString 								= Encode(jsonDataDict[leaderboardsKey]);

			dataDictArrayList.AddRange(Decode<Dictionary<string, object>[]>(dataString));

			for(int i = 0; i < dataDictArrayList.Count; i++)
			{
				var dataDict 								= dataDictArrayList[i];

				// [Incorrect Data] Check if data is null ---------------------------------
				if(dataDict == null)
				{
					Debug.LogError("LeaderboardsUtil.DecodeRankDataBoard | Something went wrong decoding '" + serializedData + "' at index '" + i + "'");
					continue;
				}

				// [Incorrect Data] Check if dataDict includes key for levelIDKey ---------
				if(!dataDict.ContainsKey(levelIDKey))
				{
					Debug.LogError("LeaderboardsUtil.DecodeRankDataBoard | Data at index '" + i.ToString() + "' did not contain a 'level_id' key");
					continue;
				}

				// [Incorrect Data] Check if data list includes key for leaderboardKey ----
				if(!dataDict.ContainsKey(leaderboardKey))
				{
					Debug.LogError("LeaderboardsUtil.DecodeRankDataBoard | Data at index '" + i.ToString() + "' did not contain a 'leaderboard' key");
					continue;
				}

				int levelId									= -1;
				List<RankData> dataList2 					= null;
				string dataStringLevelData 					= Encode(dataDict[leaderboardKey]);

				try
				{
					levelId									= int.Parse(dataDict[levelIDKey].ToString());
					dataList2 								= DecodeRankDataList(dataStringLevelData);
				}
				catch(Exception e)
				{
					Debug.LogError("LeaderboardsUtil.DecodeRankDataBoard | Something went horribly wrong decoding '" + serializedData + "' at index '" + i + "'. Exception: " + e);
					continue;
				}

				dataList.Add(new RankDataBoard(levelId, dataList2));
			}

			return dataList;
		}

		public Participant[] ReconcileRankAndUserData(RankData[] rankDataList, Dictionary<string, RawSocialData> userTable, IFriendStore friendStore)
		{
			var participants 								= new List<Participant>();

			for(int i = 0; i < rankDataList.Length; i++)
			{
				var participant 							= ReconcileRankAndUserData(rankDataList[i], userTable, friendStore);

				if(string.IsNullOrEmpty(participant.ixraRexID)) {continue;}

				participants.Add(participant);
			}

			return participants.ToArray();
		}

		public Participant ReconcileRankAndUserData(RankData rankData, Dictionary<string, RawSocialData> userTable, IFriendStore friendStore)
		{
			if(friendStore == null)
			{
				Debug.LogError("LeaderboardsUtil.ReconcileRankAndUserData | friendStore cannot be null.");
			}

			if(userTable.ContainsKey(rankData.id))
			{
				var socialInfo 					= userTable[rankData.id];

				FriendData friendData 			= null;

				if(friendStore != null)
				{
					friendData = friendStore.GetFriendDataBySocialId(socialInfo.facebook_id);
				}

				return new Participant( socialInfo.id, 
										socialInfo.facebook_id, 
										socialInfo.facebook_name, 
										rankData.rank, 
										rankData.score,
										friendData != null
									  );
			}

			Debug.LogWarning("LeaderboardsUtil.ReconcileRankAndUserData | Passport data for id:" + rankData.id + " doesn't seem to exist.");
			return new Participant();
		}

		public Dictionary<string, T> ConvertToDictionary<T>(string fieldAsKey, List<T> list) where T : new()
		{
			var newDict								= new Dictionary<string, T>();

			for(int i = 0; i < list.Count; i++)
			{
				var obj 							= list[i];
				var value 							= obj.GetType().GetField(fieldAsKey).GetValue(obj).ToString();

				newDict.Add(value, obj);
			}

			return newDict;
		}

		public List<CustomSerializationDataModel.LeaderboardDataModel> ConvertToSerializableLeaderboardsList(List<Leaderboard> nonSerializableList)
		{
			var serializableLeaderboardsList = new List<CustomSerializationDataModel.LeaderboardDataModel>();

			for(int i = 0; i < nonSerializableList.Count; i++)
			{
				var leaderboard = nonSerializableList[i];
				serializableLeaderboardsList.Add(new CustomSerializationDataModel.LeaderboardDataModel(leaderboard));
			}

			return serializableLeaderboardsList;
		}

		public List<Leaderboard> ConvertToLeaderboardsList(CustomSerializationDataModel.LeaderboardDataModel[] deserializedLeaderboardsList)
		{
			var leaderboardsList = new List<Leaderboard>();

			for(int i = 0; i < deserializedLeaderboardsList.Length; i++)
			{
				var leaderboardDataModel = deserializedLeaderboardsList[i];
				var attributes = new LeaderboardAttributes(leaderboardDataModel.attributes);
				leaderboardsList.Add(new Leaderboard(attributes));
			}

			return leaderboardsList;
		}

		// Private Stuffs =========================================================================
		private class UpdateRankRequest : IJsonSerializable
		{
			public string user_id							= string.Empty;
			public string token								= string.Empty;
			public int score;

			public UpdateRankRequest(string ixraRexID, string token, int score)
			{
				this.user_id 								= ixraRexID;
				this.token									= token;
				this.score 									= score;
			}

			public string ToJson()
			{
				var returnResult							= JsonWriter.Serialize(this);

				return returnResult;
			}
		}

		private class SocialInfoRequest : IJsonSerializable
		{
			public List<string> ids;

			public SocialInfoRequest(List<string> ids)
			{
				this.ids 									= ids;
			}

			public string ToJson()
			{
				var returnResult							= JsonWriter.Serialize(this);

				return returnResult;
			}
		}

		private class AllRankingsRequest : IJsonSerializable
		{
			public int offset;
			public int limit;
			public int length;
			public string ranking;

			public AllRankingsRequest(int offset, int limit, int length, Leaderboard.RankingType rankingType)
			{
				this.offset 								= offset;
				this.limit									= limit;
				this.length 								= length;
				this.ranking								= rankingType == Leaderboard.RankingType.Dense ? "dense" : "standard";
			}

			public string ToJson()
			{
				var returnResult							= JsonWriter.Serialize(this);

				return returnResult;
			}
		}

		private List<T> ConvertToListOfObjects<T>(List<Dictionary<string, string>> list) where T : new()
		{
			var newList 									= new List<T>();

			for(int i = 0; i < list.Count; i++)
			{
				newList.Add(ConvertToObject<T>(list[i]));
			}

			return newList;
		}

		private T ConvertToObject<T>(IDictionary<string, string> dict) where T : new()
		{
			object newObj 									= default(T) == null ? Activator.CreateInstance<T>() : default(T); 
			var fields 										= newObj.GetType().GetFields();

			for (int i = 0; i < fields.Length; i++)
			{
				var field 									= fields [i];

				if (dict.Any(x => x.Key.Equals(field.Name, StringComparison.OrdinalIgnoreCase)))
				{
					var pair 								= dict.First (x => x.Key.Equals (field.Name, StringComparison.OrdinalIgnoreCase));
					var objFieldType 						= newObj.GetType ().GetField (field.Name).FieldType;
					var t 									= Nullable.GetUnderlyingType (objFieldType) ?? objFieldType;
					var v 									= Convert.ChangeType (pair.Value, t);

					newObj.GetType ().GetField (field.Name).SetValue (newObj, v);
				}
			}
				
			return (T)newObj;
		}
	}
}

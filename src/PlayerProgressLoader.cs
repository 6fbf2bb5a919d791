/*
 * Fetches the current user's saved progress from the backend and turns the JSON reply into a
 * PlayerProgress. The request URL is fixed at construction from the user id. loadFromServer stores
 * the callback and issues a GET, and backendCallback later maps levels, chapters and charms into
 * the result and hands it to that stored callback. Only one callback is kept, so a second load
 * before the first reply replaces it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
 
public class PlayerProgressLoader
{
	private IBackendHandler backendHandler;
	private Action<PlayerProgress> callback;
	public string ServerCallURL { get; private set;}
	
	#region core methods
	public PlayerProgressLoader(IBackendHandler backendHandler) {
		this.backendHandler = backendHandler;
		ServerCallURL = string.Format( BackendURL.GameProgress, backendHandler.GetUserID() );
	}

	public void loadFromServer(Action<PlayerProgress> callback) {
		this.callback = callback;
		backendHandler.MakeBackendRequest(ServerCallURL, new BackendCallback(backendCallback), (string)null, IWWW2_HttpMethod.GET);
	}
	#endregion
	
	#region callback
	/// <summary>
	/// The callback receives the built progress on success, and null on a failed request or on any
	/// exception while parsing, including a missing array in the reply that makes its foreach
	/// throw.
	/// </summary>
	private void backendCallback(BackendResult backendResult) {
		try {
			if (backendResult.Success) {
				var gameProgress = JsonFx.Json.JsonReader.Deserialize<GameProgressJSON>(backendResult.Body);
				
				PlayerProgress effectiveProgress = new PlayerProgress();
				
				int maximumLevelId = 0;
				foreach (LevelDataJSON levelData in gameProgress.levelData) {
					LevelProgressData levelProgressData = new LevelProgressData(levelData.levelID, levelData.score);
					effectiveProgress.AddLevelProgressData(levelProgressData);
					
					// LastLevelUnlocked ends as the highest level id seen, or 0 when levelData is
					// empty; for example ids 3, 7, 5 give 7.
					if (levelData.levelID > maximumLevelId) {
						maximumLevelId = levelData.levelID;
					}
				}
				
				// Each chapter becomes a gate entry keyed by the chapter's levelID; its status
				// field is not read.
				foreach (ChapterDataJSON chapterData in gameProgress.chapterData) {
					GateProgressData gateProgressData = new GateProgressData();
					gateProgressData.GateId = chapterData.levelID;
					gateProgressData.BoughtMapPieces = chapterData.boughtMapPieces;
					gateProgressData.FriendList = chapterData.friends.ToList();
					
					effectiveProgress.AllGateData.Add(gateProgressData);
				}
				
				effectiveProgress.PermanentBoosterList = new List<string>();
				foreach (var charm in gameProgress.charms) {
					// Charm ids lose every "_124" substring and are then de-duplicated, so "x_124"
					// and "x" both yield a single "x".
					string charmId = charm.Replace("_124", string.Empty);
					if (!effectiveProgress.PermanentBoosterList.Contains(charmId)) {
						effectiveProgress.PermanentBoosterList.Add(charmId);
					}
				}
				effectiveProgress.LastLevelUnlocked = maximumLevelId;
				
                this.callback(effectiveProgress);
				return;
			}
		} catch (Exception e) {
			UnityEngine.Debug.LogError("Bad player progress data! Deserialization failed : " + e.ToString() + " trace " + e.StackTrace);
		}

        this.callback(null);
	}
	#endregion

    #region json parse classes
    internal class LevelDataJSON {
        public int levelID;

		public int score;

        public LevelDataJSON() {
        }
    }

    internal class ChapterDataJSON {
        public int levelID;

        public string status;

        public string[] friends;

        public int boughtMapPieces;

        public ChapterDataJSON() {

        }
    }

    internal class GameProgressJSON {
        public string[] charms;

        public LevelDataJSON[] levelData;
        public ChapterDataJSON[] chapterData;
        

        public GameProgressJSON() {

        }
    }
    #endregion
} // PlayerProgressLoader

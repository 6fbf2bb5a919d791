/*
 * Turns a PlayerProgress into a flat list of typed events and posts it as JSON to the user's
 * progress URL. SaveToServer builds the LevelEvents payload and keeps the callback.
 * backendCallback then reports true only for a successful 200 reply. PlayerProgressStore hands it
 * its pending queue rather than the full progress, so only queued changes are sent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerProgressSaver
{
    #region json parse class
    public enum ActionType {
        finishLevel,

        unlockLevel,

        unlockChapter,

        buyCharm,
        
        unlockGate,
        
        addFriendMapPiece,
        
        buyMapPiece
    }

	public class LevelAction
	{
        public ActionType eventType;

		/// <summary>
		/// Positional string arguments whose meaning depends on eventType. unlockLevel, unlockGate
		/// and buyMapPiece take one id. finishLevel takes level id then score. addFriendMapPiece
		/// takes gate id then friend id.
		/// </summary>
		public string[] attr;

		public LevelAction() { }

		public LevelAction(ActionType eventType, string[] attributes) {
            this.eventType = eventType;
			this.attr = attributes;
		}
	}

	public class LevelEvents : IJsonSerializable
	{
		public List<LevelAction> events = new List<LevelAction>();

		public LevelEvents() { }

		public string ToJson() {
			return JsonFx.Json.JsonWriter.Serialize(this);
		}

		/// <summary>
		/// Returns null; no parsing is done.
		/// </summary>
		public object CreateFromJson(string data) {
            return null;
		}
	}
    #endregion

    private IBackendHandler backendHandler;
    private Action<bool> requestCallback;
    public string ServerCallURL { get; private set;}
    #region core methods
    public PlayerProgressSaver() {}
    
    public PlayerProgressSaver(IBackendHandler backendHandler = null) {
        this.backendHandler = backendHandler;
		ServerCallURL = string.Format(BackendURL.GameProgress, backendHandler.GetUserID());
    }

    public void SaveToServer(PlayerProgress playerProgress, Action<bool> requestCallback) {
        this.requestCallback = requestCallback;

        LevelEvents events = new LevelEvents();

		// A null progress still posts, with an empty events list.
		if (playerProgress != null) {
			if (playerProgress.LastLevelUnlocked > 0) {
				string[] eventAttr = new string[] { playerProgress.LastLevelUnlocked.ToString()};
            	events.events.Add(new LevelAction(ActionType.unlockLevel, eventAttr));
			}
			
			if (playerProgress.AllLevelsData != null && playerProgress.AllLevelsData.Count > 0) {
				foreach (KeyValuePair<int, LevelProgressData> levelProgressDataPair in playerProgress.AllLevelsData) {
					string[] eventAttr = new string[] { levelProgressDataPair.Value.LevelID.ToString(), levelProgressDataPair.Value.Score.ToString() };
					events.events.Add(new LevelAction(ActionType.finishLevel, eventAttr));
				}
			}
			
			if (playerProgress.AllGateData != null && playerProgress.AllGateData.Count > 0) {
				foreach (GateProgressData gatePrgressData in playerProgress.AllGateData) {
					// A gate with no bought pieces and no friends is sent as one unlockGate.
					// Otherwise it is sent only as its pieces: for example, gate 3 with two bought
					// pieces and friend f yields buyMapPiece [3] twice and addFriendMapPiece [3,
					// f], with no unlockGate.
					if (gatePrgressData.BoughtMapPieces == 0 && gatePrgressData.FriendList.Count == 0) {
						events.events.Add(new LevelAction(ActionType.unlockGate, new string[] { gatePrgressData.GateId.ToString() }));
					}
					else {
						for (int i = 0; i < gatePrgressData.BoughtMapPieces; i++) {
							events.events.Add(new LevelAction(ActionType.buyMapPiece, new string[] { gatePrgressData.GateId.ToString() }));
						}
						
						foreach (string friendId in gatePrgressData.FriendList) {
							events.events.Add(new LevelAction(ActionType.addFriendMapPiece, new string[] { gatePrgressData.GateId.ToString(), friendId }));
						}
					}
				}
			}
		}

        // all done. submit now!
        backendHandler.MakeBackendRequest(ServerCallURL, new BackendCallback(backendCallback), events, IWWW2_HttpMethod.POST);
    }
    #endregion
    
    #region callback
    private void backendCallback(BackendResult backendResult) {
        try {
            // A successful result with any status other than 200 counts as failure; exceptions are
            // logged and also end in false.
            if (backendResult.Success && (int)backendResult.StatusCode == 200) {
                requestCallback(true);
                return;
            }
        } catch (Exception e) {
			UnityEngine.Debug.Log(e.ToString());
        }
            
        requestCallback(false);
    }
    #endregion
} // PlayerProgressSaver

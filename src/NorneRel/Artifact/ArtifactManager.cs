/*
 * Keeps remote configuration artifacts current. Each check or load starts a backend request for an
 * id and client revision, and that request is tracked as a private node until its response
 * arrives. A successful response is parsed for its revision and config, which are handed to the
 * subclass through SaveUpdatedConfig. LoadConfig returns whatever LoadCachedConfig gives right
 * after starting the request. backendHandler must be set before any call, because every request
 * goes through it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;

namespace NorneRel.Artifact
{
	public abstract class ArtifactManager
	{
		public IBackendHandler backendHandler
		{
			private get;set;
		}

		/// <summary>
		/// Number of requests started and not yet answered; a node leaves the list on any status
		/// code, not just OK.
		/// </summary>
		public int NodesInWorkCount
		{
			get { return _NodesInWork.Count;}
		}
		private List<ArtifactNode> _NodesInWork = new List<ArtifactNode>();

		public void CheckConfig(string id, string revision)
		{
			UpdateConfig(id, revision);
		}

		public string LoadConfig(string id, string revision)
		{
			UpdateConfig(id, revision);
			return LoadCachedConfig(id, revision);
		}

		private void UpdateConfig(string id, string revision)
		{
			ArtifactNode node = new ArtifactNode(id, revision);
			node.TryUpdateData(DataRequestComplete, backendHandler);
			_NodesInWork.Add(node);
		}

		public abstract string LoadCachedConfig(string id, string revision);

		private void DataRequestComplete(ArtifactNode node, HttpStatusCode code)
		{
			if(code == HttpStatusCode.OK)
			{
				// Format: {"revision": "1234567890", "config": {...}}
				JSONObject responseObject = new JSONObject(node.Data);
				// Both keys must be present; a response lacking either is logged as an error and
				// nothing is saved.
				if(responseObject.GetField("revision") == null || responseObject.GetField("config") == null)
				{
					Debug.LogError("[Services][Artifact] Artifact request failed: Unsupported response format");
				}
				else
				{
					string recievedRevision = responseObject.GetField("revision").str;
					// The config object is turned back into JSON text, so subclasses receive it as
					// a string rather than a parsed object.
					string recievedConfigData = responseObject.GetField("config").ToString();

					OnConfigUpdated(node.ID, recievedRevision, recievedConfigData);
				}
			}

			// NOTE: if(code != HttpStatusCode.OK), the request is dropped;
			//       Update _NodesInWork anyway.

			_NodesInWork.Remove(node);
		}

		private void OnConfigUpdated(string id, string revision, string data)
		{
			SaveUpdatedConfig(id, revision, data);
		}

		public abstract void SaveUpdatedConfig(string id, string revision, string new_data);

		private class ArtifactNode
		{
			private string _Id;
			public string ID { get { return _Id;} }

			private string _Revision;
			public string Revision { get { return _Revision;} }

			private string _Data;
			public string Data { get { return _Data;} }

			private System.Action<ArtifactNode, HttpStatusCode> _Callback;

			public ArtifactNode(string id, string revision)
			{
				_Id = id;
				_Revision = revision;
			}

			public void TryUpdateData(System.Action<ArtifactNode, HttpStatusCode> callback, IBackendHandler backendHandler)
			{
				backendHandler.MakeBackendRequest(FormRequest(_Id, _Revision), 
				                            new BackendCallback(OnRequestComplete));
				_Callback = callback;
			}

			private string FormRequest(string id, string revision)
			{
				// For id "levels" and revision "42", the request becomes the Artifact server URL
				// followed by "/levels/config?client_revision=42".
				string request = ServicesConfig.inst.GetURL(ServicesConfigData.Server.Artifact);
				// Format: [url]/[id]/config?client_revision=1234567890
				request += "/"+ id +"/config?client_revision="+ revision;
				return request;
			}

			private void OnRequestComplete(BackendResult result)
			{
				if(_Callback != null)
				{
					// The response body is stored before the owner's callback runs, so
					// DataRequestComplete can read it through Data.
					_Data = result.Body;
					_Callback(this, result.StatusCode);
				}
			}
		}
	}
}

/*
 * Forwards each logged exception to Raygun. Init creates the client and registers HandleException
 * as Unity's log callback, and SetApplicationVersion has no effect until Init has created the
 * client.
 */
using UnityEngine;
using System;
using Mindscape.Raygun4Unity;

public class RaygunExceptionHandlerObject {
	private RaygunClient RaygunClient;

	public void Init(string RaygunApplicatoinKey) {
		RaygunClient = new RaygunClient(RaygunApplicatoinKey);
		Application.RegisterLogCallback (HandleException);
	}

	public void SetApplicationVersion(string Version) {
		if (RaygunClient != null) {
			RaygunClient.ApplicationVersion = Version;
		}
	}

	private void HandleException(string message, string stackTrace, LogType type) {
		if(type == LogType.Exception) {
			// check for Nullpointer and send additiona information if possible
			string nullPointerDescription = CheckNullPointer(message, stackTrace);
			// An empty result means the message was not a null reference, so the original message
			// is sent instead.
			if(nullPointerDescription.Length > 0){
				RaygunClient.Send(nullPointerDescription, stackTrace);
			}
			else{
				// send using the orignal message
				RaygunClient.Send(message, stackTrace);
			}
		}
	}

	private string CheckNullPointer(string message, string stackTrace) {
		string nullPointerDescription = string.Empty;
		if (message.Contains("NullReferenceException:") == true) {


			string[] errorLines = stackTrace.Split('\n');
			// Only the first line is kept, so a trace that starts "A.B ()\nC.D ()" gives
			// "NullReferenceException: A.B ()".
			string scriptName = errorLines[0];

			nullPointerDescription = "NullReferenceException: " + scriptName; 
		}
		return nullPointerDescription;
	}
}

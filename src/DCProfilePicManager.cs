/*
 * Keeps one shared cache of profile textures keyed by social id. Pictures come from memory first,
 * then from a "<id>.jpg" file on disk, and last from an FB.API picture request. A downloaded
 * picture is cached in memory, shown on the optional RawImage, passed to the callback and saved to
 * disk in a coroutine.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using UnityEngine;
using Facebook;
using System;

public class DCProfilePicManager {
    private static DCProfilePicManager SINGLE_INSTANCE = null;

	private Dictionary<string, Texture> pictureProfileDics = new Dictionary<string, Texture>();
    public DCProfilePicManager() {
        pictureProfileDics = new Dictionary<string, Texture>();
    }

    public static DCProfilePicManager GetInstance() {
        if (SINGLE_INSTANCE == null) {
            SINGLE_INSTANCE = new DCProfilePicManager();
        }
        return SINGLE_INSTANCE;
    }

    public Texture LoadProfilePicture(string socialId, RawImage target = null, Action<string, Texture> onLoadComplete = null) {
		int dimensionSize = PPLSDKConfig.inst.FacebookProfileSize;
		Texture pic = pictureProfileDics.ContainsKey(socialId) ? pictureProfileDics[socialId] : null;

		// Get from Persistent Data Path
		if(pic == null) {
            pic = UserProfilePicManager.LoadPicture(socialId + ".jpg");
            // A missing file, a file flagged for update, or one 50 px wide or less all lead to a
            // download. In that case null is returned now and the picture arrives later through
            // target and onLoadComplete.
            if (pic == null || UserProfilePicManager.IsFBImageNeededUpdate(socialId + ".jpg") || pic.width <= 50) {
				loadImageUrl(socialId, target, dimensionSize, dimensionSize, onLoadComplete);
				return null;
			}
            // A picture read from disk is returned without being put in the dictionary.
            pic.anisoLevel = 0;
		}

		AttachPicture(target, pic);
		if(onLoadComplete != null) {
			onLoadComplete(socialId, pic);
		}
		return pic;
	}

    /// <summary>
    /// Uses only the memory cache and disk and never starts a download, so it can return null.
    /// </summary>
    public Texture QuickLoadProfilePicture(string socialId) {
		int dimensionSize = PPLSDKConfig.inst.FacebookProfileSize;
		Texture pic = pictureProfileDics.ContainsKey(socialId) ? pictureProfileDics[socialId] : null;

		// Get from Persistent Data Path
		if(pic == null) {
            pic = UserProfilePicManager.LoadPicture(socialId + ".jpg");
            if (pic != null) {
                pic.anisoLevel = 0;
                return pic;
			}
		}
        return pic;
    }

	private void loadImageUrl(string socialId, RawImage target, int width, int height, Action<string, Texture> onLoadComplete) {
		APICall(socialId + "/picture", HttpMethod.GET, delegate(FBResult result) {
			// If the request fails or the texture is 50 px wide or less, only a log line follows,
			// and onLoadComplete is never called.
			if (result.Texture && result.Texture.width > 50) {
				var friendPic = result.Texture;
				if (pictureProfileDics.ContainsKey(socialId)) {
					pictureProfileDics[socialId] = friendPic;
				}else {
					pictureProfileDics.Add(socialId, friendPic);
				}
				AttachPicture(target, friendPic);
				if(onLoadComplete != null) {
					onLoadComplete(socialId, friendPic);
				}
				PPLSDK.StartCoroutine(UserProfilePicManager.SavePicture(socialId + ".jpg", friendPic));
			} else {
				Debug.Log("DCProfilePicManager: Error fetching profile pic on FB");
			}
		}, new Dictionary<string, string>(){{"width", width.ToString() },{"height", height.ToString() }});
	}

	void APICall(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null) {
		FB.API("v2.0/"+query, method, callback, formData);
	}

	private void AttachPicture(RawImage target, Texture pic) {
		if(target == null)
			return;
        
        if(pic != null && pic.width > 50)
            target.texture = pic;
        target.gameObject.name = pic.name + ".jpg";
	}
}

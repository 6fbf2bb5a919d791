/*
 * Registers a bridge ID with BunchManager on construction. Share joins text and url with a space,
 * leaving a trailing space when url is empty, and sends the result to the native shareText call.
 */
using UnityEngine;
using System.Collections.Generic;
using NorneRel;

namespace NorneRel.Sharing
{
    public class SharingContent : ISharingContent
    {
        private const string ID = "ShareBunch";

        public SharingContent()
        {
            BunchManager.registerBunch(ID);
        }

        public void Share(string text, string url = "")
        {
            var dictParams = new Dictionary<string, object>();
            dictParams.Add("text", text + ' ' + url);

            NativeGateway.dispatchNativeGateway(ID, "shareText", dictParams);
        }
    }
}

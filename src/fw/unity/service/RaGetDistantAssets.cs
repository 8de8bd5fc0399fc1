/*
 * Requests the distant assets that the assets manager reports as missing, and hands the server's
 * answer or error back to that manager. The answer arrives under "response" as a compressed JSON
 * string. OnResult uncompresses it, decodes it and loads it into a DistantAssetData.
 */
using System;
using System.Collections;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.view.display;

using StringUtils = com.nordevo.fw.unity.utils.StringUtils;

namespace com.nordevo.fw.unity.service
{
    public class RaGetDistantAssets : RemoteAction
    {
        #region Constructor

        public RaGetDistantAssets()
            : base()
        {

        }

        #endregion

        #region Overridden methods

        override public Hashtable GetParams()
        {
            Hashtable rparams = new Hashtable();
            // Copied into an ArrayList so the id collection can be encoded as a JSON array.
            rparams.Add("assets", new ArrayList(scene.AssetsManager.GetMissingDistantAssetsIds()));
            rparams.Add("isHD", scene.Config.ShouldPromptHdAssets);
            rparams.Add("isHDIPad", scene.Config.IsHdIPad);

            return rparams;
        }

        override public void OnError(Error error)
        {
            // Reports the failure to the manager instead of logging it as the base does.
            scene.AssetsManager.SetMissingDistantAssetsCallError(error);
        }

        override public void OnResult(System.Object result)
        {
            // A result, or a "response" value, of any other type throws InvalidCastException here.
            Hashtable htResult = (Hashtable)result;
            string compressedJsonResult = (string)htResult["response"];

            Hashtable htResultDecoded = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(com.nordevo.fw.unity.utils.StringUtils.Uncompress(compressedJsonResult));

            DistantAssetData data = new DistantAssetData();

            data.InitWithJson(htResultDecoded);

            // read result :
            scene.AssetsManager.SetMissingDistantAssetsCallResult(data);
        }

        // json params reading support :
        private class ParamsJsonHelper
        {
            public string[] assets;
            public bool isHD;
            public bool debugDoNotUseBundles;
        }

        #endregion
    }
}

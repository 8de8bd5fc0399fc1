using System;
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;

#if UNITY_IPHONE
using Twitter;
using MiniJSON;
#endif

namespace com.nordevo.project.phonefight.service.social
{
    public class RaSendToMobi : RaBasic
    {
        public RaSendToMobi() { }

        private MobiManager mobiManager { get { return MainScene.Scene.MobiManager; } }

        public override Hashtable GetParams()
        {
            Hashtable param = getBasicParams();

            param.Add("midRecipient", mobiManager._____socialSendingRecipient);
            param.Add("message", mobiManager._____socialSendingMessage);
            param.Add("type", mobiManager._____socialSendingType);

            return param;
        }

        public override void OnError( Error error)
        {
            base.OnError( error);
            mobiManager._____onSocialSendingError( error);
        }

        public override void OnResult( System.Object result)
        {
            mobiManager._____onSocialSendingSuccess();
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.model.fights;

#if UNITY_IPHONE
using Twitter;
using MiniJSON;
#endif

namespace com.nordevo.project.phonefight.service.social
{
    public class RaSendCreatedTournamentToMobiFriends : RaBasic
    {
        public RaSendCreatedTournamentToMobiFriends() { }

        private MobiManager mobiManager { get { return MainScene.Scene.MobiManager; } }
        private FightsManager fightsManager { get { return MainScene.Scene.FightsManager; } }

        public override Hashtable GetParams()
        {
            Hashtable param = getBasicParams();
            List<Tournament> createdTournaments = fightsManager.GetTournamentsWithType(FightsManager.TournamentType.Created);
            if (createdTournaments.Count > 0)
            {
                param.Add("tid", createdTournaments[0].ID);
            }
            
            return param;
        }

        public override void OnError( Error error)
        {
            base.OnError( error);
            mobiManager._____onSendCreatedTournError( error);
        }

        public override void OnResult( System.Object result)
        {
            mobiManager._____onSendCreatedTournSuccess();
        }
    }
}

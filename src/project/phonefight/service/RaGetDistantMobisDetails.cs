/*
 * Requests full details for the mobi ids that the mobi manager reports as requested, parses each
 * returned record and hands it back to the manager. The server reply is held in tmpRes and
 * processed on the next frame through the framer, then cleared. Errors go through RaBasic first,
 * then to the manager.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.service
{
		public class RaGetDistantMobisDetails:RaBasic
		{
			MainScene mainScene
			{
				get{
				return this.scene as MainScene;
        }
			}

			MobiManager mobiManager
			{
				get{
				return mainScene.MobiManager;
        }
			}
			
			DbManager dbManager
			{
				get{
				return mainScene.DbManager;
				}
			}

			public override Hashtable GetParams ()
			{
				Hashtable p = getBasicParams ();
				ArrayList list = new ArrayList (mobiManager.GetRequestedDistantMobisIDs().ToArray());
                p.Add("mobisIDs", list);

            return p;
        }
			
			public override void  OnError (Error error)
			{
				base.OnError (error);
				mobiManager.SetDistantMobisDetailsError(error);
			}
			
			/// <summary>
			/// Holds one reply between OnResult and the deferred call; it is set back to null once
			/// processed.
			/// </summary>
			object tmpRes = null;
			public override void  OnResult (object result)
			{
				tmpRes = result;
                MainScene.Scene.Framer.DeferCallForNextFrame(new NotifHandler(this.onResultDefered));
            }

        private void onResultDefered(Notif n){
            onResult(tmpRes);
            tmpRes = null;
        }

        /// <summary>
        /// Walks the details from last to first, merging each record into the cached description
        /// for its mid, or into a new one when GetCacheDataLightOrFull returns null. For three
        /// entries, indices 2, 1 and 0 are processed, and only the final one, index 0, passes true;
        /// an empty list makes no call at all.
        /// </summary>
        private void onResult(object result){
            ArrayList ms = (ArrayList)((Hashtable)result) ["details"];
            int i = ms.Count;
            while (i > 0) {
                Hashtable mobi = (Hashtable)ms [--i];
                DistantMobiDescription dmd;
                string mid = (string)mobi["mid"];
                dmd = mobiManager.GetCacheDataLightOrFull(mid);
                mobiManager.AddDistantMobiDetailsResult(MobiJsonParser.ParseMobi (mobi, dmd), i == 0);
            }
        }
	}
}

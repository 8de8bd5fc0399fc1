/*
 * Sends the basic parameters plus a fixed table of five mobi ids with ratings, and passes the
 * hotornot array of the reply to the hot-or-not manager. On error it does not call RaBasic's
 * handler. Instead it decodes a built-in JSON list of nine mid and thumburl entries and routes it
 * through OnResult, so the manager receives a list in the same shape as a server reply.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.hotornot;

namespace com.nordevo.project.phonefight.service
{
	public class RaGetHotOrNot : RaBasic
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
		
		HotOrNotManager hotornotManager
		{
			get{
			return mainScene.HotOrNotManager;
			}
		}
		
		public override Hashtable GetParams ()
		{
			Hashtable p = getBasicParams ();
			
			Hashtable notations = new Hashtable();
			notations.Add("1", 5);// MidID, value donné entre 1 et 10
			notations.Add("2", 7);
			notations.Add("3", 3);
			notations.Add("4", 1);
			notations.Add("5", 8);
			
			p.Add("notations", notations);
			return p;
		}
		
		public override void  OnError (Error error)
		{
			string jsonTest = "{\"hotornot\":[";
			jsonTest += "{\"mid\":\"1\",\"thumburl\":\"A\"},";
			jsonTest += "{\"mid\":\"2\",\"thumburl\":\"B\"},";
			jsonTest += "{\"mid\":\"3\",\"thumburl\":\"C\"},";
			jsonTest += "{\"mid\":\"4\",\"thumburl\":\"D\"},";
			jsonTest += "{\"mid\":\"5\",\"thumburl\":\"E\"},";
			jsonTest += "{\"mid\":\"6\",\"thumburl\":\"F\"},";
			jsonTest += "{\"mid\":\"7\",\"thumburl\":\"G\"},";
			jsonTest += "{\"mid\":\"8\",\"thumburl\":\"H\"},";
			jsonTest += "{\"mid\":\"9\",\"thumburl\":\"I\"}";
			jsonTest += "]}";
			
			Hashtable result = MainScene.Scene.JsonParser.DecodeToHashtable(jsonTest);
			OnResult(result);
		}
		/// <summary>
		/// The reply must be a Hashtable whose hotornot entry is an ArrayList, or the casts throw.
		/// </summary>
		public override void  OnResult (object result)
		{
			hotornotManager.setHorOrNotData((ArrayList)((Hashtable)result) ["hotornot"]);
		}
	}
}

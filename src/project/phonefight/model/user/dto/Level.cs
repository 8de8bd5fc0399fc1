/*
 * A level has a name, a description, an index, an XP threshold, flags and a list of gains, and it
 * converts to and from a Hashtable and to and from JSON through the scene's parser. The server
 * methods use the same format as the local ones. Once a level is achieved, CollectableGains wraps
 * cloned copies of its gains, and CollectGains collects each of them. CollectGains then destroys
 * the level, which sets IsDestroyed and dispatches ON_DESTROYED before the base teardown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.user.dto {

	public class Level : NotifDispatcher, IJsonable, IServerJsonable {

		// Notifs
		public const string ON_DESTROYED = "ON_DESTROYED";

		// Properties
		public string Name;
		public string Desc;
		public int Index;
		public int XpToAchieve;
		public bool IsByXpProgressForbidden;
		public bool IsAchieved;
		public List<GainLoss> Gains;
		
		// Memory properties
		private List<CollectableGain> collectableGains;
		
		public Level() {}
		public Level(Hashtable json) {
			FromHashtable(json);
		}

		/// <summary>
		/// Returns null until the level is achieved. The list is built on the first read and then
		/// cached, so later edits to Gains are not reflected. Each gain is cloned, so collecting it
		/// leaves the level's own Gains untouched.
		/// </summary>
		public List<CollectableGain> CollectableGains {
			get {
				if (!IsAchieved) {
					return null;
				}
				
				if (collectableGains == null) {
					collectableGains = new List<CollectableGain>();
					CollectableGain cg;
					foreach (GainLoss g in Gains) {
						cg = new CollectableGain();
						cg.Gain = (GainLoss) g.Clone();
						cg.SourceLabel = Name;
						cg.SourcePicto = null;
						cg.CheckCareBonus();
						collectableGains.Add(cg);
					}
				}
				
				return collectableGains;
			}
		}
		
		/// <summary>
		/// Returns false with no side effects when the level is not achieved. Otherwise it collects
		/// every wrapped gain and then destroys the level.
		/// </summary>
		public bool CollectGains() {
			if (!IsAchieved) {
				return false;
			}
			
			foreach (CollectableGain g in CollectableGains) {
				g.Collect();
			}
			
			Destroy();
			return true;
		}
		
		private bool isDestroyed;
		public bool IsDestroyed {
			get {
				return isDestroyed;
			}
		}
		public override void Destroy ()
		{
			// This is set before the notif is sent, so listeners that react to ON_DESTROYED
			// already see IsDestroyed as true.
			isDestroyed = true;
			DispatchNotif(new Notif(ON_DESTROYED));
			base.Destroy ();
		}

		private IStringToObject jsonParser {
			get {
				return MainScene.Scene.JsonParser;
			}
		}
		public string ToJson() {
			return jsonParser.EncodeHashtable(ToHashtable());
		}
		public bool FromJson(string json) {
			return FromHashtable(jsonParser.DecodeToHashtable(json));
		}
		public Hashtable ToHashtable() {
			Hashtable o = new Hashtable();
			o.Add("Name", Name);
			o.Add("Desc", Desc);
			o.Add("Index", Index);
			o.Add("XpToAchieve", XpToAchieve);
			o.Add("IsByXpProgressForbidden", IsByXpProgressForbidden);
			o.Add("IsAchieved", IsAchieved);
			ArrayList gainsA = new ArrayList();
			// A null Gains is written as an empty array, so reading it back gives an empty list,
			// not null.
			if (Gains != null) {
				foreach (GainLoss g in Gains) {
					gainsA.Add(g.ToHashtable());
				}
			}
			o.Add("Gains", gainsA);
			return o;
		}
		/// <summary>
		/// A null table returns false and leaves every field as it was. A missing Index or
		/// XpToAchieve becomes 0 through Convert.ToInt32, but a missing boolean key makes the
		/// unboxing cast throw.
		/// </summary>
		public bool FromHashtable(Hashtable ht) {
			if (ht == null) {
				return false;
			}
			Name = (string)ht["Name"];
			Desc = (string)ht["Desc"];
			Index = Convert.ToInt32(ht["Index"]);
			XpToAchieve = Convert.ToInt32(ht["XpToAchieve"]);
			IsByXpProgressForbidden = (bool)ht["IsByXpProgressForbidden"];
			IsAchieved = (bool)ht["IsAchieved"];
			// Gains is always replaced with a fresh list, so an absent "Gains" key leaves it
			// empty, not null. Each array entry must be a Hashtable.
			Gains = new List<GainLoss>();
			if (ht["Gains"] != null) {
				ArrayList gainsA = (ArrayList)ht["Gains"];
				for (int i=0, c=gainsA.Count; i<c; i++ ) {
					Gains.Add(new GainLoss((Hashtable) gainsA[i]));
				}
			}
			return true;
		}
		/// <summary>
		/// The server form delegates to the local JSON form, so both use identical keys.
		/// </summary>
		public bool FromServerJson(string json) {
			return FromJson(json);
		}
		public bool FromServerHashtable(Hashtable ht) {
			return FromHashtable(ht);
		}
		public string ToServerJson() {
			return ToJson();
		}
		public Hashtable ToServerHashtable() {
			return ToHashtable();
		}
		
		private void debug(string m) {
			DebugUtils.Channel("jdoe").Log("Level : "+Index.ToString() + " : " + m);
		}
	}
}

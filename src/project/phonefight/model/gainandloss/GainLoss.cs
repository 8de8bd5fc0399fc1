/*
 * Describes one change to one property of a game object and runs it as a command. The target is
 * addressed by a combined target-prop id; the target object, property name and target ID are
 * derived from it through GainLossUtilities and kept in sync. Execute resolves random item or skin
 * ids, may swap an already-owned ownable gain for its alternative, checks that the result is not
 * negative, and then writes the property by reflection. Cancel applies the reverse. Values are
 * either added or assigned. Cumulate merges lists of gains, and JSON uses short keys.
 */
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.gainandloss;
using System.Collections;
using System;
using System.Reflection;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.project.phonefight.model.common.ownable;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.fw.unity.utils.parsing;
using com.nordevo.fw.unity.file;

namespace com.nordevo.project.phonefight.model.gainandloss
{
	public class GainLoss : ICommand, ICloneable, global::com.nordevo.fw.unity.utils.IJsonable, IPromptable, global::com.nordevo.project.phonefight.model.purchase.IPrice, global::com.nordevo.project.phonefight.utils.IAchievable
	{
		#region instance variable

		/// <summary>
		/// target, targetID and property are lazy caches derived from targetPropId, or the other
		/// way round, through the property setters below.
		/// </summary>
		protected object target;
		protected string targetID;
		protected string property;

		protected string targetPropId;

		protected object gainValue;

		protected GainLossOperation operation;

		protected bool isCareBonusAware;

		/// <summary>
		/// This flag is serialized only when false, under "substit"; a missing key reads back as
		/// true.
		/// </summary>
		protected bool isSubstitutionAllowed = true;
        
		protected SpriteAssetID spriteAssetIdBig;
		protected SpriteAssetID spriteAssetIdMedium;
		protected SpriteAssetID spriteAssetIdGrouped;

        // Contains the object value of the target property before the gain is executed
        protected object initialValue;

        #endregion

        #region constructor

        public GainLoss ()
		{

		}

		/// <summary>
		/// Target is set before Property, so targetPropId is recomputed after each of the three
		/// setters, and the final id uses all three values.
		/// </summary>
		public GainLoss (object target, string property, GainLossOperation operation, bool isCareBonusAware, object gainValue, string targetID)
		{
			Operation = operation;
			IsCareBonusAware = isCareBonusAware;
			GainValue = gainValue;
			Target = target;
			Property = property;
			TargetID = targetID;

		}

		public GainLoss (object target, string property, GainLossOperation operation, bool isCareBonusAware, object gainValue)
		{
			Operation = operation;
			IsCareBonusAware = isCareBonusAware;
			GainValue = gainValue;
			Target = target;
			Property = property;
			TargetID = null;
		}

		public GainLoss (string targetPropId, GainLossOperation operation, bool isCareBonusAware, object gainValue)
		{
			Operation = operation;
			IsCareBonusAware = isCareBonusAware;
			GainValue = gainValue;
			TargetPropId = targetPropId;
		}

		public GainLoss (string jsInit)
		{
			FromJson (jsInit);
		}

		public GainLoss (Hashtable jsInit)
		{
			FromHashtable (jsInit);
		}
		#endregion

		#region mystique.json

		private IStringToObject jsonParser {
			get {
				return MainScene.Scene.JsonParser;
			}
		}

		public string ToJson ()
		{
			return jsonParser.EncodeHashtable (ToHashtable());
		}

		/// <summary>
		/// Sprite overrides and initialValue are not serialized. Reading TargetPropId may compute
		/// the id from target, property and targetID.
		/// </summary>
		public Hashtable ToHashtable ()
		{
			Hashtable ret = new Hashtable();
			ret.Add ("t", TargetPropId);
			ret.Add ("cb", IsCareBonusAware);
			if (!isSubstitutionAllowed)
			{
				ret.Add ("substit", isSubstitutionAllowed);
			}
			if (operation != null)
			{
				ret.Add ("o", operation.ID);
			}
			if (gainValue != null)
			{
				ret.Add ("v", gainValue);
			}
			return ret;
		}

		public bool FromHashtable(Hashtable ht)
		{
			InitWithJsonHashtable (ht);
			return true;
		}

		public bool FromJson (string jsonString)
		{
			InitWithJson (jsonString);
			return true;
		}

        public string ToServerJson() {
            return ToJson();
        }
        #endregion

        #region substitution
        public bool ________________checkSubstitution ()
		{
			return this.checkSubstitution ();
		}

		/// <summary>
		/// Rewrites this gain in place into the owned target's alternative gain. Clearing target
		/// makes the Target getter resolve the new id. isSubstitutionAllowed is kept from this
		/// gain, not copied from the alternative.
		/// </summary>
		private bool checkSubstitution ()
		{
			if (!isSubstitutionAllowed)
            {
                return false;
            }

            if (!shouldBeSubstituted())
            {
                return false;
            }

            // The cast holds because shouldBeSubstituted has already checked for IOwnable.
            gainandloss.GainLoss glAlternative = ((common.ownable.IOwnable)Target).AlternativeGain;
            if (glAlternative == null)
            {
                return false;
            }

            TargetPropId = glAlternative.TargetPropId;
            target = null;
            operation = glAlternative.operation;
			isCareBonusAware = glAlternative.isCareBonusAware;
			gainValue = glAlternative.gainValue;
			return true;
        }

        /// <summary>
        /// True only for a gain that assigns IsOwned = true to an IOwnable that is already owned,
        /// meaning the reward would be a duplicate.
        /// </summary>
        private bool shouldBeSubstituted ()
        {
			if (Target == null || Property == null)
			{
				return false;
			}

			if (!(Target is IOwnable))
			{
				return false;
			}

			if (Property != "IsOwned")
			{
				return false;
			}

			if (gainValue.GetType () != typeof(bool))
			{
				return false;
			}

			if (!(bool)gainValue)
			{
				return false;
			}

			if (!((IOwnable)Target).IsOwned)
			{
				return false;
			}


			return true;
		}
		#endregion

		#region view

		/// <summary>
		/// Numeric amounts are shown without sign, so a loss of -5 reads "5". A bool assignment
		/// shows the target's text. Anything invalid or unsupported gives an empty string.
		/// </summary>
		public virtual string Label { 
			get {
				string txt = string.Empty;
				if (!isValid ())
				{
                    
					return txt;
				}

				PropertyInfo info = getPropertyInfo ();
				if (info == null)
				{
					
					return txt;
				}
				Type t = info.PropertyType;
				if (operation == GainLossOperation.ADDITION)
				{
					if (t == typeof(int))
					{
						return ((int)gainValue < 0 ? string.Empty + System.Convert.ToString (Math.Abs ((int)gainValue)) : string.Empty + System.Convert.ToString ((int)gainValue));
					}
					else if (t == typeof(double))
					{
						return ((double)gainValue < 0 ? string.Empty + System.Convert.ToString (Math.Abs ((double)gainValue)) : string.Empty + System.Convert.ToString ((double)gainValue));
					}
					else if (t == typeof(float))
					{
						return ((float)gainValue < 0 ? string.Empty + System.Convert.ToString (Math.Abs ((float)gainValue)) : string.Empty + System.Convert.ToString ((float)gainValue));
					}
					else
					{
						return txt;
					}
				}
				else if (operation == GainLossOperation.ASSIGNMENT)
				{
					if (t == typeof(int))
					{
						return ((int)gainValue < 0 ? string.Empty + System.Convert.ToString (Math.Abs ((int)gainValue)) : string.Empty + System.Convert.ToString ((int)gainValue));
					}
					else if (t == typeof(double))
					{
						return ((double)gainValue < 0 ? string.Empty + System.Convert.ToString (Math.Abs ((double)gainValue)) : string.Empty + System.Convert.ToString ((double)gainValue));
					}
					else if (t == typeof(float))
					{
						return ((float)gainValue < 0 ? string.Empty + System.Convert.ToString (Math.Abs ((float)gainValue)) : string.Empty + System.Convert.ToString ((float)gainValue));
					}
					else if (t == typeof(bool))
					{
						return Target.ToString ();
					}
					else
					{
						return txt;
					}
				}
				else
				{
					return txt;
				}

			} 
		}
		#endregion

		#region getter/setter
		/// <summary>
		/// For random item or skin ids with no resolvable property, the raw value is converted. For
		/// non-int properties, Convert.ToInt32 rounds, so 2.5 becomes 2.
		/// </summary>
		public virtual int GainValueToInt {
			get {
				if (!isValid ())
				{
					return 0;
				}
				PropertyInfo info = getPropertyInfo ();
				// isValid lets a random item or skin through with no property info; its value is
				// then converted as it is.
				if (info == null)
				{
					return System.Convert.ToInt32 (gainValue);
				}
				Type t = info.PropertyType;
				if (t == typeof(int))
				{
					return (int)gainValue;
				}
				return System.Convert.ToInt32 (gainValue);
			}
		}

		/// <summary>
		/// The getter resolves and caches the object from targetPropId. The setter recomputes the
		/// id from the current target, property and targetID.
		/// </summary>
		public virtual object Target {
			get {
				if (target != null)
				{
					return target;
				}
				target = GainLossUtilities.GetGainTarget (targetPropId);
				return target;
			}
			set {
				target = value;
				targetPropId = GainLossUtilities.GetGainTargetPropId (target, property, targetID);
			}
		}

		public virtual string TargetID {
			get {
				if (targetID != null)
				{
					return targetID;
				}
				targetID = GainLossUtilities.GetGainTargetID (targetPropId);
				return targetID;
			}
			set {
				targetID = value;
				targetPropId = GainLossUtilities.GetGainTargetPropId (target, property, targetID);
			}
		}

		public virtual string Property {
			get {
				if (property != null)
				{
					return property;
				}
				property = GainLossUtilities.GetGainProperty (targetPropId);
				return property;
			}
			set {
				property = value;
				targetPropId = GainLossUtilities.GetGainTargetPropId (target, property, targetID);
			}
		}

		/// <summary>
		/// The setter re-derives targetID and property but keeps any cached target. Code that
		/// changes the id after resolving, such as checkSubstitution, clears target itself.
		/// </summary>
		public virtual string TargetPropId {
			get {
				if (targetPropId != null)
				{
					return targetPropId;
				}
				targetPropId = GainLossUtilities.GetGainTargetPropId (target, property, targetID);
				return targetPropId;
			}
			set {
				targetPropId = value;
				targetID = GainLossUtilities.GetGainTargetID (targetPropId);
				property = GainLossUtilities.GetGainProperty (targetPropId);
			}
		}

		public virtual object GainValue { 
			get {
				return gainValue;
			} 
			set {
				gainValue = value;
			} 
		}

		public virtual bool IsCareBonusAware { 
			get {
				return isCareBonusAware;
			} 
			set {
				isCareBonusAware = value;
			} 
		}

		public virtual bool IsSubstitutionAllowed {
			get {
				return isSubstitutionAllowed;
			} 
			set {
				isSubstitutionAllowed = value;
			} 
		}

		public virtual GainLossOperation Operation { 
			get {
				return operation;
			} 
			set {
				operation = value;
			} 
		}
		#endregion

		/// <summary>
		/// Gains with the same id, operation and care-bonus flag merge into one clone, so the
		/// inputs are not modified. Additions are summed, so two +50 coin gains give one +100. For
		/// assignments, the last value wins. Values AddValue cannot add are dropped without notice.
		/// </summary>
		public static List<GainLoss> Cumulate (List<GainLoss> gainsAndLosses)
		{

			Dictionary<string, GainLoss> dico = new Dictionary<string, GainLoss> ();
			foreach (GainLoss gl in gainsAndLosses)
			{
				string key = gl.TargetPropId + "_" + gl.Operation.ID + "_" + gl.IsCareBonusAware;
				if (!dico.ContainsKey (key))
				{
					dico.Add (key, (GainLoss)gl.Clone ());
				}
				else
				{
					GainLoss agl = dico [key];
                    if (agl.operation == GainLossOperation.ADDITION)
                    {
                        agl.AddValue(gl.gainValue);
                    }
                    else if (agl.operation == GainLossOperation.ASSIGNMENT)
                    {
                        agl.gainValue = gl.gainValue;
                    }
				}
			}
			return new List<GainLoss> (dico.Values);
        }

		/// <summary>
		/// The runtime types must match exactly. int 3 plus double 2.0 returns false and leaves the
		/// value unchanged.
		/// </summary>
		public virtual bool AddValue(object addVal)
		{
			Type t = gainValue.GetType ();
			if (addVal.GetType () != t)
			{
				return false;
			}
			if (t == typeof(int))
			{
				gainValue = (int)gainValue + (int)addVal;
			}
			else if (t == typeof(double))
			{
				gainValue = (double)gainValue + (double)addVal;
			}
			else if (t == typeof(float))
			{
				gainValue = (float)gainValue + (float)addVal;
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only int, double and float values are scaled; a bool value returns false unchanged.
		/// </summary>
		public virtual bool ApplyMultiplier (int multiplier)
		{
			Type t = gainValue.GetType ();
			if (t == typeof(int))
			{
				gainValue = (int)gainValue * multiplier;
			}
			else if (t == typeof(double))
			{
				gainValue = (double)gainValue * multiplier;
			}
			else if (t == typeof(float))
			{
				gainValue = (float)gainValue * multiplier;	
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Spaces are stripped from the id, and "state.SkillPoint" is mapped to "state.SkillPoints"
		/// before the id setter derives targetID and property.
		/// </summary>
		public virtual void InitWithJsonHashtable (Hashtable js)
		{
			string t = (string)js ["t"];
			t = t.Replace (" ", string.Empty);
			if (t == "state.SkillPoint")
			{
				t = "state.SkillPoints";
			}
			TargetPropId = t;
			Operation = GainLossOperation.GetOperation ((string)js ["o"]);
			IsCareBonusAware = js ["cb"] == null ? false : (bool)js ["cb"];
			isSubstitutionAllowed = js ["substit"] == null ? true : (bool)js ["substit"];
			if (js ["v"] != null)
			{
				object val = js ["v"];
				Type t2 = val.GetType ();
				// JSON numbers decoded as double become int; Convert.ToInt32 rounds half to even,
				// so 3.7 gives 4 and 2.5 gives 2. A value of any other type leaves gainValue
				// unchanged.
				if (t2 == typeof(double))
				{
					gainValue = System.Convert.ToInt32 ((double)val);
				}
				else if (t2 == typeof(int))
				{
					gainValue = (int)val;
				}
				else if (t2 == typeof(bool))
				{
					gainValue = (bool)val;
				}
				// The operation is inferred only when a value is present: bool means assignment,
				// and anything else means addition.
				if (Operation == null)
				{
					if (gainValue is bool)
					{
						Operation = GainLossOperation.ASSIGNMENT;
					}
					else
					{
						Operation = GainLossOperation.ADDITION;
					}
				}
			}
			else
			{
				gainValue = null;
			}
		}

		public virtual void InitWithJson(string jsonString)
		{
			InitWithJsonHashtable (jsonParser.DecodeToHashtable (jsonString));
		}

		#region ICloneable
		/// <summary>
		/// The id is copied through its setter, which derives targetID and property. The target is
		/// left to resolve lazily. Sprite overrides are shared by reference.
		/// </summary>
		public virtual object Clone ()
		{
			GainLoss result = new GainLoss ();
			result.TargetPropId = TargetPropId;
			result.operation = operation;
			result.isCareBonusAware = isCareBonusAware;
			result.isSubstitutionAllowed = isSubstitutionAllowed;
			result.gainValue = gainValue;
			if (spriteAssetIdMedium != null)
			{
				result.SpriteAssetIdMedium = spriteAssetIdMedium;
			}
			if (spriteAssetIdBig != null)
			{
				result.SpriteAssetIdBig = spriteAssetIdBig;
			}
			if (spriteAssetIdGrouped != null)
			{
				result.SpriteAssetIdGrouped = spriteAssetIdGrouped;
			}
			return result;
		}

		#endregion


		/// <summary>
		/// Numbers are multiplied by -1 and bools are inverted. The result is null when the
		/// property is missing or its type is not handled. Sprite overrides are not carried over.
		/// </summary>
		public virtual GainLoss Negate ()
		{
			PropertyInfo info = getPropertyInfo ();
			if (info == null)
			{
				return null;
			}
			Type t = info.PropertyType;
			object val = null;
			if (t == typeof(int))
			{
				val = (int)gainValue * (-1);
			}
			else
			if (t == typeof(double))
			{
				val = (double)gainValue * (-1);
			}
			else
			if (t == typeof(float))
			{
				val = (float)gainValue * (-1);
			}
			else
			if (t == typeof(bool))
			{
				val = !(bool)gainValue;
			}
			if (val == null)
			{
				return null;
			}
			return new GainLoss {
				TargetPropId = TargetPropId,
				operation = operation,
				isCareBonusAware = isCareBonusAware,
				isSubstitutionAllowed = isSubstitutionAllowed,
				gainValue = val
			};
		}

		/// <summary>
		/// Looks up a public property, by name, on the runtime type of Target, and logs an error
		/// when the target or property cannot be resolved.
		/// </summary>
		protected virtual PropertyInfo getPropertyInfo ()
		{
			if (Target == null || Property == null)
			{
				DebugMM.BEN.LogError ("GainLoss.getPropertyInfo() return null !! TargetPropId = '" + targetPropId + "'");
				return null;
			}
			return Target.GetType ().GetProperty (Property);
		}

		protected virtual bool isRandomItem ()
		{
			return GainLossUtilities.TargetPropIds.Item.AllRandoms.Contains (TargetPropId);
		}

		protected virtual bool isRandomSkin ()
		{
			return GainLossUtilities.TargetPropIds.Skin.AllRandoms.Contains (TargetPropId);
		}

		/// <summary>
		/// Random item and skin ids pass without checks. Otherwise the property type must equal the
		/// value's runtime type exactly, so an int property with a double value is invalid.
		/// </summary>
		protected virtual bool isValid ()
		{
			if (isRandomItem ())
			{
				return true;
			}
			if (isRandomSkin ())
			{
				return true;
			}
			PropertyInfo info = getPropertyInfo ();
			if (info == null)
			{
				return false;
			}

			if (info.PropertyType != gainValue.GetType ())
			{
				return false;
			}

			return true;

		}

		protected virtual object getCurrentValue ()
		{
			PropertyInfo info = getPropertyInfo ();
			if (info == null)
			{
				return null;
			}
			return info.GetValue (Target, null);
		}

		protected virtual object getResultValue()
		{
			return getResultValue (false);
		}

		/// <summary>
		/// reverse is used by Cancel. Invalid or random gains return the current value, which makes
		/// them a no-op. For an addition with coins at 100 and a gain of +30, forward gives 130,
		/// and reverse from 130 gives 100.
		/// </summary>
		protected virtual object getResultValue (bool reverse)
		{
			if (!isValid () || isRandomItem () || isRandomSkin ())
			{
				return getCurrentValue ();
			}
			PropertyInfo info = getPropertyInfo ();
			if (operation == GainLossOperation.ASSIGNMENT)
			{
				if (!reverse)
				{
					return gainValue;
				}
				else
				{
					// This relies on Execute having set initialValue first.
					return initialValue;
				}
			}
			int signM = reverse ? -1 : 1;
			
			Type t = info.PropertyType;
			if (t == typeof(int))
			{
				return (int)getCurrentValue () + (signM * (int)gainValue);
			}
			else
			if (t == typeof(double))
			{
				return (double)getCurrentValue () + (signM * (double)gainValue);
			}
			else
			if (t == typeof(float))
			{
				return (float)getCurrentValue () + (signM * (float)gainValue);
			}
			else
			{
				return getCurrentValue ();
			}
		}
		#region implementation of ICommand

		public virtual bool IsAchievable()
		{
			return IsAchievable (false);
		}

		/// <summary>
		/// A numeric result must be at least 0: coins at 20 with a gain of -30 give -10, which is
		/// not achievable. Bool results always pass. When substitution applies, this gain is
		/// rewritten and checked again with its new values.
		/// </summary>
		public virtual bool IsAchievable (bool reverse)
		{

			if (isRandomItem ())
			{
				return true;
			}
			if (isRandomSkin ())
			{
				return true;
			}

			bool res = true;
			if (!isValid ())
			{
				res = false;

			}
			else
			{
				object resultVal = getResultValue (reverse);
				Type t = resultVal.GetType ();
				if (t == typeof(int))
				{
					res = (int)resultVal >= 0;
				}
				else
				if (t == typeof(double))
				{
					res = (double)resultVal >= 0;
				}
				else
				if (t == typeof(float))
				{
					res = (float)resultVal >= 0;
				}

			}
            if (checkSubstitution())
            {
                return IsAchievable(reverse);
            }
			return res;
		}

		/// <summary>
		/// Random item and skin ids are resolved to a concrete id only while no target is cached,
		/// and the call returns false when nothing is available. The gain is refused when not
		/// achievable, or when it would re-grant an owned ownable that has no alternative.
		/// </summary>
		public virtual bool Execute (Notif n = null)
		{
			bool reeach = true;
			// Each random flavour picks from a different ItemsManager pool; any other random item
			// id falls to the shop-visible pool.
			if (isRandomItem () && target == null)
			{
				global::com.nordevo.project.phonefight.model.item.ItemsManager im = MainScene.Scene.ItemsManager;
				string randomIsOwned = GainLossUtilities.TargetPropIds.Item.IsOwned ("random");
				string randomPackIsOwned = GainLossUtilities.TargetPropIds.Item.IsOwned ("randomPack");
				string randomVisibleIsOwned = GainLossUtilities.TargetPropIds.Item.IsOwned ("randomVisible");
				ItemDto dto;
				if (TargetPropId == randomIsOwned)
				{
					dto = im.GetGainRandomItem (true, null);
				}
				else if (TargetPropId == randomPackIsOwned)
				{
					dto = im.GetPackRandomItem ();
				}
				else
				{
					dto = im.GetRandomItemVisibleInShop (null);
				}
				if (dto == null)
				{
					return false;
				}
                TargetPropId = GainLossUtilities.TargetPropIds.Item.IsOwned (dto.Id);
                reeach = checkSubstitution();
            }

			if (isRandomSkin () && target == null)
			{
				skins.SkinItem skinRandom = null;
				string randomId = null;
				// An unmatched random skin id leaves randomId null when it is passed to the
				// SkinManager.
				if (TargetPropId == GainLossUtilities.TargetPropIds.Skin.IsOwned ("randomEyes"))
				{
					randomId = "eye";
				}
				else if (TargetPropId == GainLossUtilities.TargetPropIds.Skin.IsOwned ("randomHair"))
				{
					randomId = "hair";
				}
				else if (TargetPropId == GainLossUtilities.TargetPropIds.Skin.IsOwned ("randomMouth"))
				{
					randomId = "mouth";
				}
				else if (TargetPropId == GainLossUtilities.TargetPropIds.Skin.IsOwned ("randomNose"))
				{
					randomId = "nose";
				}
				else if (TargetPropId == GainLossUtilities.TargetPropIds.Skin.IsOwned ("randomBg"))
				{
					randomId = "bg";
				}
                skinRandom = MainScene.Scene.SkinManager.GetRandomSkinInUnlockedAndUnowned(randomId);
				if (skinRandom == null)
				{
					return false;
				}
				TargetPropId = GainLossUtilities.TargetPropIds.Skin.IsOwned (skinRandom.Id);
                reeach = checkSubstitution();
            }

			if (Target is ItemDto || Target is skins.SkinItem)
			{
				reeach = checkSubstitution ();
			}
            

            if (!IsAchievable() || (!reeach && shouldBeSubstituted()))
            {
                return false;
            }
            // Saved before the write so that Cancel can restore an assigned value.
            initialValue = getCurrentValue();

			PropertyInfo info = getPropertyInfo ();
			info.SetValue (Target, getResultValue (), null);
			return true;
		}

		/// <summary>
		/// Substitution is switched off for the check so that cancelling cannot rewrite this gain,
		/// and the flag is restored afterwards.
		/// </summary>
		public virtual bool Cancel (Notif n)
		{
			bool substitutionAllowed = isSubstitutionAllowed;
			isSubstitutionAllowed = false;
			bool achievable = IsAchievable(true);
			isSubstitutionAllowed = substitutionAllowed;
			if (!achievable)
			{
				return false;
			}
			PropertyInfo info = getPropertyInfo ();
			info.SetValue (Target, getResultValue (true), null);
			return true;
		}

		public bool IsAsynchrone ()
		{
			return false;
		}

		public bool ShouldBeOnTime ()
		{
			return false;
		}

		/// <summary>
		/// The care-bonus and substitution flags are not compared.
		/// </summary>
		public override bool Equals (object obj)
		{
			if (!(obj is GainLoss))
			{
				return false;
			}
			GainLoss gl = (GainLoss)obj;
			return this.Operation == gl.Operation && this.TargetPropId == gl.TargetPropId && object.Equals (this.GainValue, gl.GainValue);
		}
		#endregion

		/// <summary>
		/// Name and Subtitle both show Label, and their setters ignore the value.
		/// </summary>
		public string Name {
			get {
				return Label;
			}
			set {
			}
		}

		public string Desc {
			get {
				return GainLossUtilities.GetGainDescription (this);
			}
			set {
			}
		}

		public string Subtitle {
			get {
				return Label;
			}
			set {
			}
		}

		/// <summary>
		/// Each sprite size falls back to the same computed pictogram when no override is set.
		/// </summary>
		public SpriteAssetID SpriteAssetIdBig {
			get {
				if (spriteAssetIdBig != null)
				{
					return spriteAssetIdBig;
				}
				return GainLossUtilities.GetGainPicto (this);
			}
			set {
				spriteAssetIdBig = value;
			}
		}

		public SpriteAssetID SpriteAssetIdMedium {
			get {
				if (spriteAssetIdMedium != null)
				{
					return spriteAssetIdMedium;
				}
				return GainLossUtilities.GetGainPicto (this);
			}
			set {
				spriteAssetIdMedium = value;
			}
		}

		public SpriteAssetID SpriteAssetIdGrouped {
			get {
				if (spriteAssetIdGrouped != null)
				{
					return spriteAssetIdGrouped;
				}
				return GainLossUtilities.GetGainPicto (this);
			}
			set {
				spriteAssetIdGrouped = value;
			}
		}
        
    }
}

/*
 * Translates dotted target-property ids such as "state.WeakCurrency" or "item.<id>.IsOwned" into
 * UI text, icon sprites and the live game objects they refer to, and builds such ids back from an
 * object, a property and an optional id. Every parse splits on "." with empty entries removed. The
 * first segment names the target kind, a middle segment (when present) names an item, skin or
 * skill, and the last segment names the property. The nested TargetPropIds classes hold the id
 * strings that the switch statements here match against, so an id added there is only recognised
 * where a case or prefix check here handles it.
 */
using System;
using System.Collections.Generic;

using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.skills;

namespace com.nordevo.project.phonefight.model.gainandloss
{
    /// <summary>
    /// Has only static members; the private constructor keeps it from being instantiated.
    /// </summary>
    public class GainLossUtilities
    {
        private GainLossUtilities()
        {
        }

        #region UI
		
		/// <summary>
		/// Returns exactly what GetGainPicto returns, including null for unrecognised ids and the
		/// coin sprite for a null gain.
		/// </summary>
		public static fw.unity.file.SpriteAssetID GetMediumPicto(GainLoss gl)
		{
			return GetGainPicto(gl);
		}
		
        /// <summary>
        /// Localises the amount text for five counted values of the mobi state. It picks the plural
        /// key when GainValueToInt is above 1 and the singular key otherwise, so 2 coins uses
        /// GAIN_LOSS_VALUE_COINS while 1, 0 or a negative value uses GAIN_LOSS_VALUE_COIN. Any
        /// other id, XP included, gets gl.Name unchanged.
        /// </summary>
        public static String GetGainDescription(GainLoss gl)
        {
			if(gl == null) return string.Empty;
			
        	fw.unity.model.AssetsManager a = MainScene.Scene.AssetsManager;
			string txtID;
			
        	if(gl.TargetPropId == TargetPropIds.MobiState.WeakCurrency)
				txtID = (gl.GainValueToInt>1) ? "GAIN_LOSS_VALUE_COINS" : "GAIN_LOSS_VALUE_COIN";
			else if(gl.TargetPropId == TargetPropIds.MobiState.StrongCurrency)
				txtID = (gl.GainValueToInt>1) ? "GAIN_LOSS_VALUE_SIMS" : "GAIN_LOSS_VALUE_SIM";
			else if(gl.TargetPropId == TargetPropIds.MobiState.LotteryTickets)
				txtID = (gl.GainValueToInt>1) ? "GAIN_LOSS_VALUE_TICKETS" : "GAIN_LOSS_VALUE_TICKET";
			else if(gl.TargetPropId == TargetPropIds.MobiState.ActionNRJ)
				txtID = (gl.GainValueToInt>1) ? "GAIN_LOSS_VALUE_NRJS" : "GAIN_LOSS_VALUE_NRJ";
			else if(gl.TargetPropId == TargetPropIds.MobiState.SkillPoints)
				txtID = (gl.GainValueToInt>1) ? "GAIN_LOSS_VALUE_SKILLPOINTS" : "GAIN_LOSS_VALUE_SKILLPOINT";
			else
				return gl.Name;
			
			// gl.Name is passed as the only substitution argument to the chosen key in the
			// txt_shared_wording table.
			return a.GetString("txt_shared_wording", txtID, false, new String[]{gl.Name});
        }
		
		#endregion
		
		#region Picto
		
		/// <summary>
		/// Exact ids are matched first. Ids not in that list fall through to prefix checks on item
		/// and skin ownership ids, and anything else yields null, so callers must handle a missing
		/// icon. A null gain gets the coin sprite built without the "shared" second argument that
		/// every other branch passes.
		/// </summary>
		public static fw.unity.file.SpriteAssetID GetGainPicto(GainLoss gl)
		{
			if(gl == null) return new fw.unity.file.SpriteAssetID("shared_icon_coin");
			
			// Split ahead of the switch but used only after it; RemoveEmptyEntries makes "item..x"
			// read as two segments, not three.
			String[] arrTargetPropId = gl.TargetPropId.Split(new String[]{"."}, StringSplitOptions.RemoveEmptyEntries);
			switch(gl.TargetPropId)
			{
				case TargetPropIds.MobiState.WeakCurrency: return new fw.unity.file.SpriteAssetID("shared_icon_coin", "shared");
				case TargetPropIds.MobiState.StrongCurrency: return new fw.unity.file.SpriteAssetID("shared_icon_sim", "shared");
				case TargetPropIds.MobiState.ActionNRJ: return new fw.unity.file.SpriteAssetID("shared_icon_energy", "shared");
				case TargetPropIds.MobiState.XP: return new fw.unity.file.SpriteAssetID("shared_icon_xp", "shared");
				case TargetPropIds.MobiState.SkillPoints: return new fw.unity.file.SpriteAssetID("shared_skillpoint_icon", "shared");
				case TargetPropIds.MobiState.LotteryTickets: return new fw.unity.file.SpriteAssetID("shared_icon_ticket", "shared");
				case TargetPropIds.MobiState.Power: return new fw.unity.file.SpriteAssetID("shared_icon_power", "shared");
				case TargetPropIds.MobiState.Resistance: return new fw.unity.file.SpriteAssetID("shared_icon_resistance", "shared");
				case TargetPropIds.MobiState.Agility: return new fw.unity.file.SpriteAssetID("shared_icon_agility", "shared");
				case TargetPropIds.MobiState.Intelligence: return new fw.unity.file.SpriteAssetID("shared_icon_intelligence", "shared");
				case TargetPropIds.MobiState.Luck: return new fw.unity.file.SpriteAssetID("shared_icon_luck", "shared");
				// All three IsLocked ids, for feeding, affection and fun, share the plus icon.
				case TargetPropIds.Need.Feeding.IsLocked: return new fw.unity.file.SpriteAssetID("shared_icon_plus", "shared");
				case TargetPropIds.Need.Feeding.Minutes: return new fw.unity.file.SpriteAssetID("shared_icon_feeding_mini", "shared");
				case TargetPropIds.Need.Affection.IsLocked: return new fw.unity.file.SpriteAssetID("shared_icon_plus", "shared");
				case TargetPropIds.Need.Affection.Minutes: return new fw.unity.file.SpriteAssetID("shared_icon_affection_mini", "shared");
				case TargetPropIds.Need.Fun.IsLocked: return new fw.unity.file.SpriteAssetID("shared_icon_plus", "shared");
				case TargetPropIds.Need.Fun.Minutes: return new fw.unity.file.SpriteAssetID("shared_icon_fun_mini", "shared");
			}
			
			// For example "item.sword01.IsOwned" splits into item, sword01 and IsOwned. With
			// gl.Target set, the item's own medium sprite is used; otherwise the generic item icon
			// is used.
			if(arrTargetPropId[0]=="item")
			{
				// Fewer than three segments, such as "item.IsOwned", leave no property segment to
				// test and yield no icon.
				if(arrTargetPropId.Length < 3) return null;
				switch(arrTargetPropId[2])
				{
					case TargetPropIds.Item.__Prop_IsOwned:
						return ((gl.Target==null) ? new fw.unity.file.SpriteAssetID("shared_icon_item", "shared") : (gl.Target as ItemDto).SpriteAssetIdMedium);
				}
			}
			else if(arrTargetPropId[0]=="skin")
            {
				// Skins follow the same rule as items, falling back to the generic skin icon when
				// gl.Target is null.
				if(arrTargetPropId.Length < 3) return null;
                switch(arrTargetPropId[2])
                {
                    case TargetPropIds.Skin.__Prop_IsOwned:
						return ((gl.Target==null) ? new fw.unity.file.SpriteAssetID("shared_icon_skin", "shared") : (gl.Target as SkinItem).SpriteAssetIdMedium);
                }                
			}
			
			return null;
		}
		
		#endregion
		
        #region GainTarget / GainTargetID / GainProperty <-> TargetPropId
        #region targetPropId to target/id/prop

        /// <summary>
        /// Resolves an id to the live object its first segment names. That is the scene's current
        /// MobiState, one of its three needs, or an item, skin or skill looked up by the second
        /// segment. Unknown kinds, and ids missing a second segment where one is needed, yield
        /// null.
        /// </summary>
        public static System.Object GetGainTarget(String targetPropId)
        {
            if (targetPropId == null) return null;

            String[] arrTargetPropId = targetPropId.Split(new String[]{"."},StringSplitOptions.RemoveEmptyEntries);

            String type = arrTargetPropId[0];

            switch (type)
            {
                case TargetPropIds.MobiState.TargetID:
                    return MainScene.Scene.MobiManager.MobiState;

                case TargetPropIds.Need.Feeding.TargetID:
                    return MainScene.Scene.MobiManager.MobiState.Feeding;

                case TargetPropIds.Need.Affection.TargetID:
                    return MainScene.Scene.MobiManager.MobiState.Affection;

                case TargetPropIds.Need.Fun.TargetID:
                    return MainScene.Scene.MobiManager.MobiState.Fun;

                case TargetPropIds.Item.TargetID:
                    if (arrTargetPropId.Length < 2) return null;
                    ItemDto itemDto = MainScene.Scene.ItemsManager.GetItem(arrTargetPropId[1]);
                    // The items manager returns an ItemDtoUnknownDefault for unknown ids; turning
                    // it into null makes an unknown item look the same as a missing one. The skin
                    // and skill lookups below return whatever their managers give, without this
                    // filter.
                    if (itemDto is ItemDtoUnknownDefault) return null;
                    return itemDto;

                case TargetPropIds.Skin.TargetID:
                    if (arrTargetPropId.Length < 2) return null;
                    return MainScene.Scene.SkinManager.GetSkinItem(arrTargetPropId[1]);
                case TargetPropIds.Skill.TargetID:
                    if (arrTargetPropId.Length < 2) return null;
                    return MainScene.Scene.SkillsManager.GetSkillDto(arrTargetPropId[1]);

            }

            return null;
        }

        /// <summary>
        /// Same lookup keyed by need type; values other than the three handled ones return null.
        /// </summary>
        public static System.Object GetGainTarget(CareNeed.Type needType)
        {
            switch (needType)
            {
                case CareNeed.Type.FEEDING:
                    return MainScene.Scene.MobiManager.MobiState.Feeding;
                case CareNeed.Type.AFFECTION:
                    return MainScene.Scene.MobiManager.MobiState.Affection;
                case CareNeed.Type.FUN:
                    return MainScene.Scene.MobiManager.MobiState.Fun;
            }

            return null;
        }

        /// <summary>
        /// Returns the middle segment only when there are at least three, so "item.sword01.IsOwned"
        /// gives "sword01" while "state.XP" and "feeding.Minutes" give null.
        /// </summary>
        public static String GetGainTargetID(String targetPropId)
        {
            if (targetPropId == null) return null;

            String[] arrTargetPropId = targetPropId.Split(new String[]{"."}, StringSplitOptions.RemoveEmptyEntries);
            if (arrTargetPropId.Length < 3) return null;
            return arrTargetPropId[1];
        }

        /// <summary>
        /// Returns the last segment once there are two or more: "state.XP" gives "XP",
        /// "item.sword01.IsOwned" gives "IsOwned", and a bare "state" gives null.
        /// </summary>
        public static String GetGainProperty(String targetPropId)
        {
            if (targetPropId == null) return null;

            String[] arrTargetPropId = targetPropId.Split(new String[]{"."}, StringSplitOptions.RemoveEmptyEntries);
            if (arrTargetPropId.Length < 2) return null;
            return arrTargetPropId[arrTargetPropId.Length - 1];
        }

        #endregion

        #region target/id/prop to targetPropId 
        /// <summary>
        /// Inverse of the parsers above. An ItemDto with property "IsOwned" and id "sword01"
        /// becomes "item.sword01.IsOwned", and the MobiState with "XP" and a null id becomes
        /// "state.XP". A null target or property returns null.
        /// </summary>
        public static String GetGainTargetPropId(System.Object target, String property, String targetID)
        {
            if (target == null || property == null) return null;

            String targetPropId = getGainTargetId(target) + ".";
            if (targetID != null) targetPropId += targetID + ".";
            targetPropId += property;


            return targetPropId;
        }

        /// <summary>
        /// Type tests come first. Needs are recognised only by reference equality with the current
        /// scene's MobiState need objects, so a need object held by any other MobiState instance is
        /// not matched.
        /// </summary>
        private static String getGainTargetId(System.Object target)
        {
            if (target is user.MobiState) return TargetPropIds.MobiState.TargetID;
            if (target is ItemDto) return TargetPropIds.Item.TargetID;
            if (target is SkillDto) return TargetPropIds.Skill.TargetID;
            if (target is SkinItem) return TargetPropIds.Skin.TargetID;
			
			if(target == MainScene.Scene.MobiManager.MobiState.Feeding) return TargetPropIds.Need.Feeding.TargetID;
			if(target == MainScene.Scene.MobiManager.MobiState.Affection) return TargetPropIds.Need.Affection.TargetID;
			if(target == MainScene.Scene.MobiManager.MobiState.Fun) return TargetPropIds.Need.Fun.TargetID;
			
            return null;
        }
		
		
		// shortword = sim, sims, coin, coins, xp, nrj, etc.
		public static String GetGainTargetPropIdFromShortWord(String shortWord)
		{
			shortWord = shortWord.ToLower();

            if (shortWord.Contains("sim")) return TargetPropIds.MobiState.StrongCurrency;
            if (shortWord.Contains("coin")) return TargetPropIds.MobiState.WeakCurrency;
            if (shortWord.Contains("xp")) return TargetPropIds.MobiState.XP;
            if (shortWord.Contains("nrj")) return TargetPropIds.MobiState.ActionNRJ;
            if (shortWord.Contains("ticket") || shortWord.Contains("lottery")) return TargetPropIds.MobiState.LotteryTickets;
            if (shortWord.Contains("skill")) return TargetPropIds.MobiState.SkillPoints;
			return shortWord;
		}
		
        #endregion
        #endregion

		/// <summary>
		/// Holds the id strings as constants so the switch statements above can use them as case
		/// labels; the private constructors keep these holder classes from being instantiated.
		/// </summary>
		public class TargetPropIds
		{
            private TargetPropIds()
            {
            }
			
			public class MobiState
			{
				public const String TargetID = "state";

				private const String weakCurrency = "WeakCurrency";
				private const String strongCurrency = "StrongCurrency";
				private const String actionNRJ = "ActionNRJ";
				private const String xp = "XP";
				private const String skillPoints = "SkillPoints";
				private const String lotteryTickets = "LotteryTickets";
				private const String power = "RealPower";
				private const String resistance = "RealResistance";
				private const String agility = "RealAgility";
				private const String intelligence = "RealIntelligence";
				private const String luck = "LuckyLevel";
				
				/// <summary>
				/// Written out as literals rather than built from TargetID and the private names,
				/// so changing TargetID or a property name means editing these strings too.
				/// </summary>
				public const String WeakCurrency = "state.WeakCurrency";
				public const String StrongCurrency = "state.StrongCurrency";
				public const String ActionNRJ = "state.ActionNRJ";
				public const String XP = "state.XP";
				public const String SkillPoints = "state.SkillPoints";
				public const String LotteryTickets = "state.LotteryTickets";
				/// <summary>
				/// Property segments do not always match the constant name: Power maps to RealPower
				/// and Luck to LuckyLevel.
				/// </summary>
				public const String Power = "state.RealPower";
				public const String Resistance = "state.RealResistance";
				public const String Agility = "state.RealAgility";
				public const String Intelligence = "state.RealIntelligence";
				public const String Luck = "state.LuckyLevel";
				
				private MobiState()
				{}
			}
			public class Item
			{
				public const String TargetID = "item";
				public const String __Prop_IsOwned = "IsOwned";
				
				/// <summary>
				/// Also the id that IsOwned substitutes for a null item id.
				/// </summary>
				public const String RandomItemID = "random";
				
				public const String RandomItemIdPack = "randomPack";
				
				public const String RandomItemIdVisibleInShop = "randomVisible";

				/// <summary>
				/// Ownership ids of the three random item ids, e.g. "item.randomVisible.IsOwned",
				/// in the order visible, random, pack; built once when the type is initialised.
				/// </summary>
				public static List<String>  AllRandoms = new List<String>{
                                                                     IsOwned(RandomItemIdVisibleInShop),
                                                                     IsOwned(RandomItemID),
                                                                     IsOwned(RandomItemIdPack)};
				public static String IsOwned(String itemId)
				{
					// A null itemId becomes "item.random.IsOwned".
					return TargetID + "." + (itemId!=null?itemId:RandomItemID) + "." + __Prop_IsOwned;
				}

				private Item()
				{}
			}

            public class Skin
            {
				public const String TargetID = "skin";
				public const String __Prop_IsOwned = "IsOwned";
				
				public const String RandomSkinIdEyes = "randomEyes";
				public const String RandomSkinIdHair = "randomHair";
				public const String RandomSkinIdNose = "randomNose";
				public const String RandomSkinIdMouth = "randomMouth";
				public const String RandomSkinIdBg = "randomBg";
				/// <summary>
				/// Same string as the item random id; only the "skin" prefix tells the two
				/// ownership ids apart.
				/// </summary>
				public const String RandomSkinId = "random";

                /// <summary>
                /// Ownership ids for the six random skin ids, e.g. "skin.randomBg.IsOwned", built
                /// once when the type is initialised.
                /// </summary>
                public static List<String> AllRandoms = new List<String>{
                                                                     IsOwned(RandomSkinIdBg),
                                                                     IsOwned(RandomSkinIdEyes),
                                                                     IsOwned(RandomSkinIdHair),
                                                                     IsOwned(RandomSkinIdNose),
                                                                     IsOwned(RandomSkinIdMouth),
                                                                     IsOwned(RandomSkinId)};
				public static String IsOwned(String skinItemId)
				{
					return TargetID + "." + (skinItemId!=null?skinItemId:RandomSkinId) + "." + __Prop_IsOwned;
				}
				
				private Skin()
				{}
			}
			/// <summary>
			/// The helpers below concatenate skillId as given between "skill" and the property, so
			/// "fire" gives "skill.fire.RarityScore", which GetGainTarget resolves through the
			/// skills manager.
			/// </summary>
			public class Skill
			{
				public const String TargetID = "skill";
				public const String __Prop_RarityScore = "RarityScore";
				public const String __Prop_Frequency = "FrequencyInMinutes";
				public const String __Prop_GainValue = "GainValue";
				
				public static String RarityScore(String skillId)
				{
					return TargetID + "." + skillId + "." + __Prop_RarityScore;
				}
				public static String Frequency(String skillId)
				{
					return TargetID + "." + skillId + "." + __Prop_Frequency;
				}
				public static String GainValue(String skillId)
				{
					return TargetID + "." + skillId + "." + __Prop_GainValue;
				}

				private Skill()
				{}
			}

			/// <summary>
			/// Need ids have only two segments, e.g. "feeding.Minutes", so GetGainTargetID returns
			/// null for them while GetGainProperty returns the last segment.
			/// </summary>
			public class Need
			{
				private Need()
				{}
				
				public class Feeding
				{
					private const String isLocked = "IsLocked";
					private const String minutes = "Minutes";
					public const String TargetID = "feeding";
					/// <summary>
					/// Concatenating const strings yields a compile-time constant,
					/// "feeding.IsLocked", which is what lets it appear as a case label in
					/// GetGainPicto.
					/// </summary>
					public const String IsLocked = TargetID + "." + isLocked;
					public const String Minutes = TargetID + "." + minutes;
					private Feeding()
					{}
				}
				public class Affection
				{
					private const String isLocked = "IsLocked";
					private const String minutes = "Minutes";
					public const String TargetID = "affection";
					public const String IsLocked = TargetID + "." + isLocked;
					public const String Minutes = TargetID + "." + minutes;
					private Affection()
					{}
				}
				public class Fun
				{
					private const String isLocked = "IsLocked";
					private const String minutes = "Minutes";
					public const String TargetID = "fun";
					public const String IsLocked = TargetID + "." + isLocked;
					public const String Minutes = TargetID + "." + minutes;
					private Fun()
					{}
				}
			}
		}
    }
}

/*
 * Checks a list of equipped items against required criteria of one kind: category, family, gold
 * flag, item id, or none. Each criterion must be matched by its own item. To do this,
 * CheckProgress works on a copy of Values and checkItem removes every criterion it matches. The
 * constraint loads from and saves to a hashtable with "type" and "values" keys, and Progress
 * always reads 1 and ignores writes.
 */
namespace com.nordevo.project.phonefight.model.missions.checkers.fight {
	
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using static com.nordevo.project.phonefight.MainScene;
	using com.nordevo.fw.unity.utils;
	using com.nordevo.project.phonefight.model.item.dto;
	
	public class MCConstraintFightsItem : IJsonable, IMissionChecker
	{
		public FightMissionItemType ItemType;
		public ArrayList Values;
		
		public MCConstraintFightsItem(String js) {
			FromJson(js);
		}
		public MCConstraintFightsItem(Hashtable js) {
			FromHashtable(js);
		}
		public MCConstraintFightsItem() {}
		
		
		public bool FromJson (string json)
		{
			return FromHashtable(Scene.JsonParser.DecodeToHashtable(json));
		}

		public bool FromHashtable (Hashtable ht)
		{
			// The type name must equal an enum member's name exactly, case included; a missing or
			// unknown name leaves None.
			this.ItemType = FightMissionItemType.None;
			if (ht["type"] != null) {
				foreach (FightMissionItemType val in Enum.GetValues(typeof(FightMissionItemType))) {
					if ((String)ht["type"] == val.ToString()) {
						ItemType = val;
						break;
					}
				}
			}
			this.Values = new ArrayList();
			if (ht["values"] != null) {
				// The decoded list is kept by reference, not copied, and ToHashtable hands that
				// same list back.
				this.Values = (ArrayList) ht["values"];
			}
			return true;
		}
		
		public String ToJson() {
			return Scene.JsonParser.EncodeHashtable(ToHashtable());
		}
		public Hashtable ToHashtable() {
			Hashtable ret = new Hashtable();
			ret.Add("type", ItemType.ToString());
			ret.Add("values", Values);
			return ret;
		}
		
		
		public bool CheckProgress(Object param) {
			// Any other kind of argument is treated as passing.
			if (!(param is List<ItemDto>)) {
				return true;
			}
			
			List<ItemDto> battlerItems = param as List<ItemDto>;
			// With no criteria, None and Id mean no items may be equipped; other types fall
			// through and pass, as 0 matches equals 0 criteria.
			if (Values.Count == 0) {
				if (this.ItemType == FightMissionItemType.None || this.ItemType == FightMissionItemType.Id) {
					return battlerItems.Count == 0;
				}
			}
			// Each criterion needs a distinct item, so fewer items than criteria can never pass.
			if (Values.Count > battlerItems.Count) {
				return false;
			}
			// Working on a copy lets matched criteria be removed without changing Values between
			// calls.
			ArrayList copy = new ArrayList(Values.ToArray());
			int nValuesOk = 0;
			// Example: type Categ, criteria ["a","a"], items in categories a and b: the first item
			// consumes one "a", the second matches nothing, so 1 of 2 fails.
			foreach (ItemDto item in battlerItems) {
				if (checkItem(item, copy)) {
					nValuesOk++;
				}
			}
			
			return nValuesOk == Values.Count;
		}

		public double Progress {
			get {
				return 1;
			}
			set {}
		}
		
		private bool checkItem(ItemDto item, ArrayList values) {
			String valueItem;
			bool valueItemBool;
			Object found = null;
			foreach (Object value in values) {
				switch (ItemType) {
					case FightMissionItemType.Categ:
						valueItem = (String)value;
						if (item.CategoryId == valueItem) {
							found = value;
						}
						break;
					case FightMissionItemType.Family:
						valueItem = (String)value;
						if (item.FamiliyId == valueItem) {
							found = value;
						}
						break;
					case FightMissionItemType.Gold:
						// A string gold flag counts as true when empty or "true" in any case; any
						// other string means false, and a non-string value must be a boxed bool.
						if (value is String) {
							valueItemBool = (String)value == "" || ((String)value).ToLower() == "true";
						} else {
							valueItemBool = (Boolean)value;
						}
						if (item.IsGold == valueItemBool) {
							found = value;
						}
						break;
					case FightMissionItemType.Id:
						valueItem = (String)value;
						if (item.Id == valueItem) {
							found = value;
						}
						break;
					case FightMissionItemType.None:
						found = value;
						break;
					default:
						break;
				}
				// The first matching criterion wins; for None that is simply the first remaining
				// one, so each item uses up one criterion.
				if (found != null) {
					break;
				}
			}
			
			if (found != null) {
				// Removing the match stops the same criterion being counted for a second item;
				// ArrayList.Remove drops the first equal entry.
				values.Remove(found);
			}
			
			return found != null;
		}
	}
}

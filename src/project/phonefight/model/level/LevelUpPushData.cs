/*
 * Collects level-up pushes of a single kind: items, care actions or skins. The first accepted push
 * fixes the kind, and initPushesData creates only that kind's list, leaving the other two null.
 * AddPush then accepts only objects of exactly that type not already present, and Pushes exposes
 * them as a new list of objects.
 */
using System;
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.model.care;
using Hashtable = System.Collections.Hashtable;
using com.nordevo.project.phonefight.model.skins;
using System.Linq;

namespace com.nordevo.project.phonefight.model.level {
	public class LevelUpPushData {
		
		/// <summary>
		/// Stays None until the first valid push and never changes after that.
		/// </summary>
		private LevelUpPushType pushType = LevelUpPushType.None;

		/// <summary>
		/// Only the list matching pushType is created, so the typed getters return null for the
		/// other kinds and before any push.
		/// </summary>
		private List<ItemDto> pushesItem = null;
		private List<CareActionDto> pushesCare = null;
		private List<SkinItem> pushesSkin = null;

		/// <summary>
		/// Builds a new copy on each call, so changes to it do not reach the stored list; null
		/// while no push has been added.
		/// </summary>
		public List<object> Pushes {
			get {
				switch (pushType) {
				case LevelUpPushType.Item:
					return new List<object>(pushesItem.Cast<object>());
				
				case LevelUpPushType.Care:
					return new List<object>(pushesCare.Cast<object>());

				case LevelUpPushType.Skin:
					return new List<object>(pushesSkin.Cast<object>());

				default:
					return null;
				}
			}

		}

		public List<ItemDto> PushesItem {
			get { return pushesItem; }
		}

		public List<CareActionDto> PushesCare {
			get { return pushesCare; }
		}

		public List<SkinItem> PushesSkin {
			get { return pushesSkin; }
		}

		/// <summary>
		/// 0 before the first push; each call builds a fresh copy through Pushes.
		/// </summary>
		public int PushesNum {
			get {
				List<object> pushes = Pushes;
				return pushes == null ? 0 : pushes.Count;
			}
		}

		public LevelUpPushType PushType {
			get { return pushType; }
		}

		/// <summary>
		/// Example: after an ItemDto fixes the kind to Item, a SkinItem is rejected, and adding an
		/// item that Contains already finds is rejected too. Types are compared exactly, so
		/// subclasses of the three types are refused.
		/// </summary>
		public bool AddPush(object push) {

			if (!isValidPush(push)) {
				return false;
			}

			if (pushType == LevelUpPushType.None) {
				pushType = getPushTypeFromPush(push);
				if (pushType == LevelUpPushType.None) {
					return false;
				}
				initPushesData();
			}

			Type t = push.GetType();

			if (pushType == LevelUpPushType.Item && t == typeof(ItemDto)) {
				if (pushesItem.Contains(push as ItemDto)) {
					return false;
				}

				pushesItem.Add(push as ItemDto);
				return true;
			}

			if (pushType == LevelUpPushType.Care && t == typeof(CareActionDto)) {
				if (pushesCare.Contains(push as CareActionDto)) {
					return false;
				}

				pushesCare.Add(push as CareActionDto);
				return true;
			}

			if (pushType == LevelUpPushType.Skin && t == typeof(SkinItem)) {
				if (pushesSkin.Contains(push as SkinItem)) {
					return false;
				}

				pushesSkin.Add(push as SkinItem);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Lists each push on its own line, by Name for items and care actions and by Id for skins.
		/// </summary>
		public string ToString() {
			string str = "LevelUpPushData - push type = " + PushType.ToString() + " - pushes num = " + PushesNum;
			if (PushesNum == 0) {
				return str;
			}

			foreach (object o in Pushes) {
				if (o is ItemDto) {
					str += "\n - " + (o as ItemDto).Name;
				}
				else if (o is CareActionDto) {
					str += "\n - " + (o as CareActionDto).Name;
				}
				else if (o is SkinItem) {
					str += "\n - " + (o as SkinItem).Id;
				}
			}

			return str;
		}

		#region PRIVATE_METHODS

		private bool isValidPush(object push) {
			if (push == null) {
				return false;
			}

			Type t = push.GetType();
			return  t == typeof(ItemDto) ||
					t == typeof(CareActionDto) ||
					t == typeof(SkinItem);
		}

		/// <summary>
		/// Same exact-type test as isValidPush, mapped to a kind.
		/// </summary>
		private LevelUpPushType getPushTypeFromPush(object push) {
			if (push == null) {
				return LevelUpPushType.None;
			}

			Type t = push.GetType();
			if (t == typeof(ItemDto)) {
				return LevelUpPushType.Item;
			}
			if (t == typeof(CareActionDto)) {
				return LevelUpPushType.Care;
			}
			if (t == typeof(SkinItem)) {
				return LevelUpPushType.Skin;
			}

			return LevelUpPushType.None;
		}

		/// <summary>
		/// Called once, when the first valid push fixes the kind.
		/// </summary>
		private void initPushesData() {
			pushesItem = null;
			pushesCare = null;
			pushesSkin = null;

			switch (pushType) {
				case LevelUpPushType.Item:
					pushesItem = new List<ItemDto>();
					break;

				case LevelUpPushType.Care:
					pushesCare = new List<CareActionDto>();
					break;

				case LevelUpPushType.Skin:
					pushesSkin = new List<SkinItem>();
					break;
			}
		}
		#endregion

	}

}

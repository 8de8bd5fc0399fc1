/*
 * Carries level-up data with a level index that is capped at the database's last level. An index
 * that is unset or below 1 is resolved from the player's current level on first read.
 */
using System;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.level;

namespace com.nordevo.project.phonefight.notif {
	public class LevelUpNotif : Notif {
		public LevelUpPushData PushData;

		public LevelUpNotif(LevelUpPushData levelUpPushData) : this(levelUpPushData, -1) {
		}

		public LevelUpNotif (LevelUpPushData levelUpPushData, int levelIndex) : this("NTF_CMD_LEVEL_UP_FILL_DATA", levelUpPushData, levelIndex) {}

		/// <summary>
		/// -1 marks the index as unset; this initializer runs before the constructor calls the
		/// setter.
		/// </summary>
		int levelIndex = -1;

		public LevelUpNotif (string type, LevelUpPushData levelUpPushData, int levelIndex) : base(type, true) {
			PushData = levelUpPushData;
			LevelIndex = levelIndex;
		}

		public int LevelIndex {
			get {
				if (levelIndex < 1) {
					levelIndex = MainScene.Scene.MobiManager.MobiState.LevelIndex;
				}
				return levelIndex;
			}
			set {
				// For example, if the last level is 20, a value of 25 is stored as 20, while -1
				// stays -1.
				levelIndex = Math.Min(MainScene.Scene.DbManager.GetLastLevelIndex(), value);
			}
		}

		public override Notif Clone () {
			return new LevelUpNotif(Type, PushData,LevelIndex);
		}
	}
}

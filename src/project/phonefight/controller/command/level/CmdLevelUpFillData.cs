/*
 * Fills the push list shown at a level-up by walking a configured sequence of push types and
 * stopping at the first type that yields pushes. The sequence is a JSON array of LevelUpPushType
 * names read from game settings. Entries are tried in turn, wrapping around, for at most as many
 * attempts as there are entries. The index of the entry that succeeded is saved to player prefs,
 * and each filler adds at most four candidates to the LevelUpPushData from the notif.
 */
namespace com.nordevo.project.phonefight.controller.command.level
{
	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.project.phonefight.model.care;
    using com.nordevo.project.phonefight.model.db;
	using com.nordevo.project.phonefight.model.item;
	using com.nordevo.project.phonefight.model.level;
	using com.nordevo.project.phonefight.model.skins;
	using com.nordevo.project.phonefight.notif;
	using com.nordevo.fw.unity.utils.parsing;
	using System.Collections;
    using System;

    public class CmdLevelUpFillData : Command 
	{
		public override bool Execute(Notif n) 
		{
			if(!(n is LevelUpNotif)) return false;
			base.Execute(n);

			LevelUpNotif notif = (LevelUpNotif)n;
			int lvlIndex = notif.LevelIndex;
			LevelUpPushData levelUpPushData = notif.PushData;

            // The setting holds LevelUpPushType names as a JSON array; for example, a value of
            // ["Skin","Item"] gives two entries.
            string ppTypes = mDb.GameSettings.GetString("LevelUpPushesTypesSequence");
            ArrayList ppTypesList = jsParser.DecodeToArrayList(ppTypes);
            int lastUsedInd = MainScene.Scene.PPHelper.GetInt("MIL_MM_LVLUP_PUSHES_SEQ_LAST_USED_IND", ppTypesList.Count - 1);
            lastUsedInd = ppTypesList.Count - 1;
            // Step to the next entry and wrap: with three entries, index 2 becomes 3 and wraps to
            // 0.
            lastUsedInd++;
            lastUsedInd %= ppTypesList.Count;
            int numOfPushesFilled = 0;
            // numOfPushesFilled counts attempts, not pushes, and limits the loop to one pass over
            // the sequence.
            while (numOfPushesFilled < ppTypesList.Count)
            {
                DebugMM.BEN.LogError("test num = " + numOfPushesFilled);
                string strPType;
                LevelUpPushType pType = LevelUpPushType.None;
                strPType = (string)ppTypesList[lastUsedInd];
                // Matching is by exact, case-sensitive enum name; a name that matches nothing
                // leaves pType at None.
                foreach (LevelUpPushType val in Enum.GetValues(typeof(LevelUpPushType)))
                {
                    if (val.ToString() == strPType)
                    {
                        pType = val;
                        break;
                    }
                }
                // None and unknown names are skipped but still count as an attempt.
                if (pType == LevelUpPushType.None)
                {
                    lastUsedInd++;
                    lastUsedInd %= ppTypesList.Count;
                    numOfPushesFilled++;
                    continue;
                }
                switch (pType)
                {
                    // When a filler adds nothing, the break leads to the advance below and the
                    // next type is tried.
                    case LevelUpPushType.Item:
                        if(fillItems(levelUpPushData, lvlIndex))
                        {
                            saveLastUsedSeqInd(lastUsedInd);
                            return true;
                        }
                    break;
                    case LevelUpPushType.Care:
                        if(fillCare(levelUpPushData, lvlIndex))
                        {
                            saveLastUsedSeqInd(lastUsedInd);
                            return true;
                        }
                    break;
                    case LevelUpPushType.Skin:
                        if(fillSkins(levelUpPushData, lvlIndex))
                        {
                            saveLastUsedSeqInd(lastUsedInd);
                            return true;
                        }
                    break;
                }
                lastUsedInd++;
                lastUsedInd %= ppTypesList.Count;
                numOfPushesFilled++;
            }
            return false;
		}

        /// <summary>
        /// Stores the sequence position of the type that produced pushes and saves player prefs at
        /// once.
        /// </summary>
        private void saveLastUsedSeqInd(int index)
        {
            MainScene.Scene.PPHelper.SetInt("MIL_MM_LVLUP_PUSHES_SEQ_LAST_USED_IND", index);
            MainScene.Scene.PPHelper.Save();
        }

		private bool fillItems(LevelUpPushData lvlData, int lvlIndex) 
		{
			var bestVisibleItems = mItems.GetBestVisibleUnlockedUnownedItems(false, false, lvlIndex);
			if(bestVisibleItems == null) return false;

			// At most four pushes: a list of 10 items adds the first 4, and a list of 2 adds both.
			int numOfPushes = System.Math.Min(4, bestVisibleItems.Count);
			for(int i=0; i<numOfPushes; i++) {
				lvlData.AddPush(bestVisibleItems[i]);
			}
			// Success is judged on the push data's total count, not only on the pushes added by
			// this call.
			return lvlData.PushesNum > 0;
		}

		private bool fillCare(LevelUpPushData lvlData, int lvlIndex) 
		{
			var careActions = mCare.GetListableActionsUnlockedAtLevelIndex(lvlIndex, true);
			if(careActions == null) return false;

			int numOfPushes = System.Math.Min(4, careActions.Count);
			for(int i=0; i<numOfPushes; i++) {
				lvlData.AddPush(careActions[i]);
			}
			return lvlData.PushesNum > 0;
		}

		private bool fillSkins(LevelUpPushData lvlData, int lvlIndex) 
		{
			var skinItems = mSkins.GetSkinItemsUnlockedAtLevelIndex(lvlIndex, SkinManager.Filter.Unowned, SkinManager.Sorter.Categ);
			if(skinItems == null) return false;

			int numOfPushes = System.Math.Min(4, skinItems.Count);
			for(int i=0; i<numOfPushes; i++) {
				lvlData.AddPush(skinItems[i]);
			}
			return lvlData.PushesNum > 0;
		}

        private ItemsManager mItems { get { return MainScene.Scene.ItemsManager; } }
		private CareActionsManager mCare { get {return MainScene.Scene.CareActionsManager;} }
		private SkinManager mSkins { get {return MainScene.Scene.SkinManager;} }
        private DbManager mDb { get { return MainScene.Scene.DbManager; } }
        private IStringToObject jsParser {get {return MainScene.Scene.JsonParser;}}
	}
}

/*
 * Builds the request for launching a fight against the current opponent and passes the server's
 * reply to the fights manager. GetParams keeps the parameter table in a field so that OnError can
 * later append it, JSON-encoded, to the error description. On success, OnResult decompresses the
 * "fight" string, logs it, and hands it to ParseFight. ParseFight resolves runtime placeholders,
 * decodes the JSON, registers the opponent's description with MobiManager, and then sets the
 * parsed fight as the launch result.
 */
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.fights;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.service.fight
{
    public class RaLaunchFight : RaBasic
    {
        /// <summary>
        /// Filled by GetParams and read back by OnError, so it only holds a table once GetParams
        /// has run.
        /// </summary>
        private Hashtable param;

        private MainScene mainScene { get { return MainScene.Scene; } }
        private MobiManager mobiManager { get { return mainScene.MobiManager; } }
        private DbManager dbManager { get { return mainScene.DbManager; } }
        private FightsManager fightsManager { get { return mainScene.FightsManager; } }

        public override Hashtable GetParams()
        {
            param = getBasicParams();

            param.Add("midOpponent", mainScene.FightsManager.OpponentID);

            MobiState mobistate = mobiManager.MobiState;
            param.Add("equipment", new ArrayList(mobistate.EquipedItemIds.ToArray()));
            // The server reads this list by position, so the order must stay as it is: care bonus,
            // real power, real resistance, real agility, real intelligence, level index, XP.
            param.Add("cprailx", new ArrayList { mobistate.CareBonus, mobistate.RealPower, mobistate.RealResistance, mobistate.RealAgility, mobistate.RealIntelligence, mobistate.LevelIndex, mobistate.XP });

            return param;
        }

        public override void OnError(Error error)
        {
            base.OnError(error);
            // Appends the exact parameters that were sent, encoded as JSON after a "| IN = "
            // separator, so the stored error records the request that failed.
            error.Description = error.Description + "| IN = " + mainScene.JsonParser.EncodeHashtable(param);
            fightsManager.SetLaunchFightError(error);
        }

        public override void OnResult(System.Object result)
        {
            Hashtable ht = (Hashtable)result;
            string serviceResult = (string)ht["fight"];
            string fightString = StringUtils.Uncompress(serviceResult);

            // Writes the full decompressed fight payload as a warning on the DebugMM.BEN channel.
            DebugMM.BEN.LogWarning(fightString);

            ParseFight(fightString);
        }

        public void ParseFight(string jsFight)
        {
            // Runs the raw text through MobiString.RuntimeString, which uses the shared
            // MobiStringEvaluator, so any placeholders in the payload are replaced before the JSON
            // is decoded.
            jsFight = MobiString.RuntimeString(jsFight);
            Hashtable jFight = mainScene.JsonParser.DecodeToHashtable(jsFight);
            Hashtable opponent = (Hashtable)jFight["opponent"];
            string opponentId = (string)opponent["mid"];

            // Builds the opponent's description from its JSON section, starting from whatever
            // light or full data MobiManager already holds in its cache for that id.
            DistantMobiDescription light = MobiJsonParser.ParseMobi(opponent, mobiManager.GetCacheDataLightOrFull(opponentId));
            mobiManager.AddDistantMobiDetailsResult(light, false);
            // The opponent is added to MobiManager before the parsed fight is handed to
            // FightsManager.
            fightsManager.SetLaunchFightResult(FightJsonParser.ParseFight(jFight));
        }

    }
}

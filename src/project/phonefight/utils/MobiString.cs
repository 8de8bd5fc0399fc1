/*
 * Two helpers for text. MobiString looks up wording in the assets manager under a stored asset id;
 * its static helpers fetch single strings or string lists and format distances in the metric or
 * imperial system set in the config. MobiStringEvaluator implements IStringRuntimeEvaluator. Each
 * call receives a whole string and one matched token in braces, and replaces that token with a
 * value taken from the player state, the player DTO, the user, the game settings or the config.
 * RuntimeString sends text through the evaluator, as RaLaunchFight does with fight payloads before
 * decoding them.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.utils
{
    public class MobiString
    {
        /// <summary>
        /// One shared evaluator instance used by the one-argument RuntimeString.
        /// </summary>
        private static IStringRuntimeEvaluator stringRuntimeEvaluator = new MobiStringEvaluator();
        static private AssetsManager assetsManager { get { return MainScene.Scene.AssetsManager; } }

        /// <summary>
        /// This initial value never survives, because the only constructor always overwrites it
        /// with the given asset id.
        /// </summary>
        private string stringAssetID = "txt_shared_wording";

        public MobiString(string assetId)
        {
            StringAssetID = assetId;
        }

        public string Get(string stringId)
        {
            // The instance overloads only add the stored asset id and then call the static
            // GetString overloads.
            return GetString(stringAssetID, stringId);
        }

        public string Get(string stringId, params string[] vars)
        {
            return GetString(stringAssetID, stringId, vars);
        }

        public static string RuntimeString(string s)
        {
            // Uses the shared MobiStringEvaluator; the overload below lets a caller supply a
            // different evaluator for the same matching.
            return StringUtils.MatchRuntimeVariable(s, stringRuntimeEvaluator);
        }

        public static string RuntimeString(string s, IStringRuntimeEvaluator se)
        {
            return StringUtils.MatchRuntimeVariable(s, se);
        }

        public static string GetString(string assetId, string stringPath)
        {
            return assetsManager.GetString(assetId, stringPath, true);
        }

        public static string GetString(string assetId, string stringPath, params string[] vars)
        {
            return assetsManager.GetString(assetId, stringPath, true, vars);
        }

        public static List<string> GetStringList(string assetId, string stringPath, params string[] vars)
        {
            // Returns the list built by GetStringsFromXml for that path, with the vars passed
            // through.
            List<string> strings = assetsManager.GetStringsFromXml(assetId, stringPath, true, vars);
            return strings;
        }

        /// <summary>
        /// méthode permettant de formatter les distances pour information Displayer en fonction du systeme d'unités
        /// </summary>
        /// <returns></returns>
        public static string GetMobiDistanceForInfoDisplayer( int metres)
        {
            // Imperial distances are rounded up at each unit step, while the metric branch further
            // down truncates kilometres.
            if( MainScene.Scene.Config.UnitSystem == UnitSystem.Imperial)
            {
                // Example: 30 m is about 98.4 ft and rounds up to 99, which gives "<100 ft"; 100 m
                // is about 328.08 ft and gives "329 ft".
                Measure DistanceFeet = new Measure((double)metres, Units.Distance.Metre).ConvertTo(Units.Distance.Feet).Ceil();
                // A negative input produces negative feet and is shown as out of range, matching
                // the metric ">99 km".
                if( DistanceFeet.Value < 0)
                {
                    return ">99 mi";
                }
                if( DistanceFeet.Value <= 99)
                {
                    return "<100 ft";
                }
                if( DistanceFeet.Value <= 999)
                {
                    return DistanceFeet.Value+" ft";
                }

                // Yards are taken from feet that are already rounded up, then rounded up again.
                // Example: 500 m gives 1641 ft, which gives "547 yd".
                Measure DistanceYard = DistanceFeet.ConvertTo(Units.Distance.Yard).Ceil();
                if( DistanceYard.Value <= 999)
                {
                    return DistanceYard.Value+" yd";
                }
                // Because of the ceiling, any distance over 999 yd shows at least "1 mi". For
                // example, 1000 m gives 3281 ft, then 1094 yd, then about 0.62 mi, shown as "1
                // mi".
                Measure DistanceMiles = DistanceFeet.ConvertTo(Units.Distance.Miles).Ceil();
                if( DistanceMiles.Value <= 99)
                {
                    return DistanceMiles.Value+" mi";
                }
                return ">99 mi";
            }
            
            // Unit System is Metric
            if( metres < 0)
            {
                return ">99 km";
            }
            // Values from 0 to 100 inclusive all read "<100 m".
            if( metres <= 100)
            {
                return "<100 m";
            }
            if( metres <= 999)
            {
                return metres.ToString()+" m";
            }
            if( metres <= 99000)
            {
                // Integer division truncates: 1500 gives "1 km" and 99000 gives "99 km". Anything
                // from 99001 up falls through to ">99 km".
                return (metres/1000).ToString()+" km";
            }
        
            return ">99 km";
        }

        public string StringAssetID
        {
            get { return stringAssetID; }
            set { stringAssetID = value; }
        }
    }
    
    public class MobiStringEvaluator : IStringRuntimeEvaluator
    {
        /// <summary>
        /// These static properties read MainScene again on each access, so they always reflect the
        /// current player, DTO, user and database.
        /// </summary>
        private static MobiState mobistate { get { return MainScene.Scene.MobiManager.MobiState; } }
        private static MobiDto mobidto { get { return MainScene.Scene.MobiManager.Dto; } }
        private static User user { get { return MainScene.Scene.UserModel.User; } }
        private static DbManager dbManager { get { return MainScene.Scene.DbManager; } }

        /// <summary>
        /// Drops the first and last character, meaning the braces, and splits the rest on ':'.
        /// Example: "{UNIT:5:km}" becomes ["UNIT", "5", "km"].
        /// </summary>
        private string[] getSplitMatch(string match)
        {
            if (match == null) return null;
            match = match.Remove(0, 1);
            match = match.Remove(match.Length - 1);
            return match.Split(':');
        }

        public string GetStringMeasure( double measure, string unit)
        {
            // Joins the number and the unit with one space, e.g. 12.5 and "km" give "12.5 km".
            string stringMeasure = measure + " "+unit;
			return stringMeasure;
        }
        
        public string MatchRuntimeVariable(string s, string match)
        {
            string[] split = getSplitMatch(match);
            // Only a three-part token whose first part is "UNIT" takes the conversion path; every
            // other token, including other three-part ones, falls through to the named cases.
            switch (split.Length)
                {
                    default: break;
                    case 3:
                        if( split[0] == "UNIT")
                        {
                            // Parses the number in the second part, treats the third part as its
                            // unit, and converts the result to the configured unit system.
                            Measure value = new Measure( System.Convert.ToDouble( split[1]), split[2]).ConvertTo( MainScene.Scene.Config.UnitSystem);
                            // Regex.Replace substitutes every match of the token in s with the
                            // converted value rounded up.
                            return System.Text.RegularExpressions.Regex.Replace(s, match, value.Ceil().ToString());
                        }
                        break;
                }
            // In each case below, when the value's source is null the case breaks and s is
            // returned with the token left in place.
            switch (match)
            {
                case "{LEVEL}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.LevelIndex.ToString());
                    break;

                case "{WEAK_CURRENCY}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.WeakCurrency.ToString());
                    break;

                case "{STRONG_CURRENCY}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.StrongCurrency.ToString());
                    break;

                case "{ACTION_NRJ}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.ActionNRJ.ToString());
                    break;

                case "{XP}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.XP.ToString());
                    break;

                case "{SKILL_POINTS}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.SkillPoints.ToString());
                    break;

                case "{LOTERIE_TICKETS}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.LotteryTickets.ToString());
                    break;

                case "{POWER}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.Power.ToString());
                    break;

                case "{RESISTANCE}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.Resistance.ToString());
                    break;

                case "{AGILITY}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.Agility.ToString());
                    break;

                case "{INTELLIGENCE}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.Intelligence.ToString());
                    break;

                case "{REAL_POWER}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.RealPower.ToString());
                    break;

                case "{LUCKY_LEVEL}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.LuckyLevel.ToString());
                    break;

                case "{CARE_BONUS_PERCENT}":
                    // The multiplier is multiplied by 25 and shown as a percentage, so a
                    // multiplier of 2 reads "50%".
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, (mobistate.CareBonusMultiplier * 25).ToString() + "%");
                    break;

                case "{COUNT_FRIENDS}":
                    // Replaced by the number of entries in the DTO's friends list.
                    if (mobidto != null && mobidto.GetFriends() != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobidto.GetFriends().Count.ToString());
                    break;

                case "{COUNT_ITEMS}":
                    if (mobistate != null && mobistate.OwnedItems != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.OwnedItems.Count.ToString());
                    break;

                case "{COUNT_SKINS}":
                    // This reads the skin count from the player state.
                    if (mobistate != null && mobistate.OwnedSkins != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.OwnedSkins.Count.ToString());
                    break;

                case "{REAL_RESISTANCE}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.RealResistance.ToString());
                    break;

                case "{REAL_AGILITY}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.RealAgility.ToString());
                    break;

                case "{REAL_INTELLIGENCE}":
                    if (mobistate != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobistate.RealIntelligence.ToString());
                    break;

                case "{MOBI_NAME}":
                    // These cases test only the field itself and read mobidto directly.
                    if (mobidto.Name != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobidto.Name);
                    break;

                case "{MOBI_STATUS}":
                    if (mobidto.Status != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobidto.Status);
                    break;

                case "{MOBI_ID}":
                    if (mobidto.MobiIdOrDefaultIfNull != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobidto.MobiIdOrDefaultIfNull);
                    break;

                case "{MOBI_UDID}":
                    if (mobidto.UDID != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobidto.UDID);
                    break;

                case "{MOBI_APNS_TOKEN}":
                    if (mobidto.DeviceToken != null) return System.Text.RegularExpressions.Regex.Replace(s, match, mobidto.DeviceToken);
                    break;

                case "{MOBI_TOKEN}":
                    // The value comes from the "token" entry of the game settings and is cast to
                    // string.
                    if (dbManager.GameSettings.Get("token") != null) return System.Text.RegularExpressions.Regex.Replace(s, match, (string)dbManager.GameSettings.Get("token"));
                    break;

                // Uses the first non-empty name among first name, nickname and last name. If all
                // three are empty it uses the localized WORD_MASTER word; if there is no user, the
                // token stays.
                case "{MASTER_NAME}":
                    if (user != null)
                    {
                        if (user.Firstname != string.Empty && user.Firstname != null) { return System.Text.RegularExpressions.Regex.Replace(s, match, user.Firstname); }
                        if (user.Nickname != string.Empty && user.Nickname != null) { return System.Text.RegularExpressions.Regex.Replace(s, match, user.Nickname); }
                        if (user.Lastname != string.Empty && user.Lastname != null) { return System.Text.RegularExpressions.Regex.Replace(s, match, user.Lastname); }
                        else { return System.Text.RegularExpressions.Regex.Replace(s, match, MobiString.GetString("txt_shared_wording", "WORD_MASTER")); }
                    }
                    break;

                case "{APP_NAME}":
                    // Always substituted with a fixed application name and needs no state.
                    return System.Text.RegularExpressions.Regex.Replace(s, match, "Phone Fight");

                default:
                    // Any other token is looked up as a config variable named by the text inside
                    // the braces, e.g. "{FOO}" becomes GetVar("FOO"). A null result leaves s
                    // unchanged.
                    string repl = MainScene.Scene.Config.GetVar(match.Substring(1, match.Length - 2));
                    if (repl != null)
                        return System.Text.RegularExpressions.Regex.Replace(s, match, repl);
                    break;
            }

            return s;
        }
    }
}

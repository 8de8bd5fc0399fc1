/*
 * Holds one fight's data: both fighters' starting life points and equipment, the rounds as text,
 * the item pushes the player chose, and the gains to show. Rounds are added with AddRound and then
 * read forward once through HasNextRound and NextRound, which share the cursor curRoundInd that
 * starts at -1. Pushes can be set aside with SaveServerPushes and restored with LoadServerPushes.
 * The purchase, rank and news members return fixed values, except Price, which falls back to the
 * single-fight price.
 */
using System.Collections.Generic;
using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.user.dto;
using UnityEngine;

namespace com.nordevo.project.phonefight.model.fights.dto {
    public class Fight : INew, IRankable, IPurchasable {
        /// ID du combat.
        public string FightID;
        /// ID du mobi opposant
        public string OpponentMID;
        /// True si le mobi du joueur a gagné.
        public bool IsWon;
        public int LifePointsMeAtStart;
        public int LifePointsOpponentAtStart;
        public List<string> EquipmentMeAtStart;
        public List<string> EquipmentOpponentAtStart;
        // Les rounds du combat sont sous format texte
        public string PushesLabel;
        /// <summary>
        /// Item IDs pushed for this fight. AddPush keeps them free of duplicates, but the Pushes
        /// setter can replace the whole list without that check.
        /// </summary>
        private List<string> pushes = new List<string>();
        /// <summary>
        /// Copy of pushes made by the first SaveServerPushes call. It stays null until then, and
        /// later saves never overwrite it.
        /// </summary>
        private List<string> savedServerPushes;
        // Les gains du combat sont sous format objet (GainLoss)
        private List<GainLoss> gains = new List<GainLoss>();
        // les gains à afficher dans la bulle de fin de combat.
        private List<GainLoss> gainsBubble = new List<GainLoss>();

        // utilisé dans le cadre du vaincre "x" mobis...
        private IPrice price;

        // utilisé dans les xp/nrj gagnées pour l'opposant.
        private FacebookFriend unknownFacebookFriend;

        // à partir de pushes, les rounds du combat sont parcourables en FightRound
        private List<FightRound> rounds = new List<FightRound>();
        /// <summary>
        /// Index of the last round returned by NextRound. The value -1 means none has been read
        /// yet, so the first call returns rounds[0]. Nothing here moves the cursor back.
        /// </summary>
        private int curRoundInd = -1;

        public Fight() {
        }

        public FacebookFriend UnknownFacebookFriend{
            get { return this.unknownFacebookFriend; }
        }
        public FacebookFriend _____________________unknownFacebookFriend{
            set { unknownFacebookFriend = value; }
        }
        /// <summary>
        /// Returns false and adds nothing when the item ID is already listed, so each ID appears at
        /// most once.
        /// </summary>
        public bool AddPush(string itemID) {
            if ( pushes.Contains(itemID) ) return false;

            pushes.Add(itemID);
            return true;
        }

        public void LoadServerPushes() {
            // Does nothing until a save has happened. After that it replaces pushes with a fresh
            // copy, so later AddPush calls leave the saved copy unchanged.
            if ( savedServerPushes == null ) return;
            pushes = new List<string>(savedServerPushes.ToArray());
        }

        public void SaveServerPushes() {
            // Only the first save is kept, and pushes is emptied in either case.
            if ( savedServerPushes == null ) savedServerPushes = new List<string>(pushes.ToArray());
            pushes = new List<string>();
        }

        public void ResetPushes() {
        }

        public List<string> Pushes{
            get { return pushes; }
            set { pushes = value; }
        }

        public void AddRound(FightRound round ) {
            rounds.Add(round);
        }
        public bool HasNextRound() {
            // With 3 rounds and curRoundInd at 1, this is 1 < 2 and so true. After the third
            // NextRound, curRoundInd is 2 and the test becomes false.
            return curRoundInd < rounds.Count - 1;
        }
        public FightRound NextRound() {
            if ( !HasNextRound() ) return null;
            // The cursor moves before the read, so the round returned is the one after the
            // previous call's round.
            FightRound fr = rounds[curRoundInd += 1];
            return fr;
        }
        public int GetRoundIndex(FightRound round) {
            // Position in the order the rounds were added, or -1 when the round was never added to
            // this fight.
            return rounds.IndexOf(round);
        }

        public List<GainLoss> Gains{
            get { return gains; }
            set { gains = value; }
        }

        /// <summary>
        /// Merges gl into the first bubble entry it can be cumulated with, or appends it when none
        /// matches. For each existing entry it passes the pair to GainLoss.Cumulate. A one-element
        /// result means the two merged, and the loop stops with i pointing at that entry.
        /// </summary>
        public void AddGainBubble(GainLoss gl) {
            List<GainLoss> cum = null;
            int gainsBubbleCount = gainsBubble.Count;
            int i;
            for (i = 0; i < gainsBubbleCount; ++i) {
                GainLoss gainBubble = gainsBubble[i];

                cum = new List<GainLoss>() {gainBubble, gl};
                cum = GainLoss.Cumulate(cum);
                // si les deux gainLoss sont cumulables alors le tour est joué,
                // on peut stop la boucle.
                if ( cum.Count == 1 ) break;
                // Cleared so that, when the loop ends without a merge, cum is null and gl is
                // appended. With an empty list the loop never runs, and gl is appended as well.
                cum = null;
            }

            if ( cum != null ) gainsBubble[i] = cum[0];
            else gainsBubble.Add(gl);
        }

        public List<GainLoss> GainsBubble{
            get { return gainsBubble; }
        }
        public IPrice Price{
            get{
                // Falls back to the single-fight price and stores it, so assigning null brings the
                // default back on the next read.
                if ( price == null ) price = PurchaseManager.SINGLE_FIGHT_PRICE;
                return price;
            }
            set { price = value; }
        }

        public bool IsNew{
            get { return false; }
            set { }
        }

        public bool IsPromo {
            // PromoPrice is fixed at null here, so this is always false.
            get { return PromoPrice != null; }
        }

        public int Ranking{
            get { return 0; }
            set { }
        }

        public IPrice PromoPrice{
            get { return null; }
            set { }
        }

        public string PromoString{
            get { return null; }
        }

        public bool IsDirectPurchase {
            get { return false; }
        }
    }
}

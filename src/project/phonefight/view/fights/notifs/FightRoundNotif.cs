/*
 * Notification for fight-round events that carries an item, a target ID and a round. Its type is
 * one of five string constants, and Clone rebuilds it with the same type, bubbles flag and
 * payload.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.item.dto;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.fights.notifs
{
	public class FightRoundNotif : Notif
	{
        public ItemDto Item;

        public string TargetID;
        public ui.fights.FightRoundBase Round;

        /// <summary>
        /// Creates a notification that does not bubble.
        /// </summary>
        public FightRoundNotif (string type) : base (type, false)
		{
		}

        public FightRoundNotif (string type, bool bubbles) : base (type, bubbles)
        {
        }

        public static string USE_ITEM = "fightRoundNotifUseItem";
        public static string APPLY_GAINLOSS = "fightRoundNotifApplyGainLoss";
        public static string SHAKE = "fightRoundNotifShake";
        public static string START = "fightRoundNotifStart";
        public static string ROUND_START = "fightRoundNotifRoundStart";

        /// <summary>
        /// Copies the three payload fields into the new notification.
        /// </summary>
        public override Notif Clone () {
            return new FightRoundNotif (type, bubbles) { 
                Item = Item, 
                TargetID = TargetID,
                Round = Round
            };
        }
    }
}

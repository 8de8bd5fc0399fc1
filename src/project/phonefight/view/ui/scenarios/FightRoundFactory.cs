/*
 * Builds the view object for one fight round from its RoundType, passing along the faces and
 * models dictionaries it is given. ATTACK yields FightRoundAttack, EFFECT yields FightRoundEffect,
 * and any other type returns null.
 */
using UnityEngine;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.project.phonefight.model.fights.dto;
using System.Collections.Generic;
using com.nordevo.project.phonefight.view.ui.fights;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.use;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims.impact;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.fights.notifs;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.project.phonefight.view.ui.scenarios
{
    public class FightRoundFactory
    {
        public FightRoundFactory()
        {
        }

        /// <summary>
        /// The round view's constructor looks up the round's attacker and defender IDs, so both
        /// must already be in the dictionaries.
        /// </summary>
        public static FightRoundBase CreateRound(Dictionary<string,Face> facesByID, Dictionary<string,FightMobiModel> modelsByID, FightRound round)
        {
            // Stays null when the switch below matches neither case.
            FightRoundBase roundView = null;

            switch(round.RoundType) {
                case FightRound.Type.ATTACK:
                    roundView = new FightRoundAttack(facesByID, modelsByID, round);
                    break;
                case FightRound.Type.EFFECT:
                    roundView = new FightRoundEffect(facesByID, modelsByID, round);
                    break;
            }

            return roundView;
        }
    }
}

/*
 * Prepares the tournament state with the fight loading background sound. It resolves a
 * TournamentUIParam from the "TournamentUI" hashtable or stateParam, or creates a default one, and
 * stacks no assets before base.prepare().
 */
using System.Collections;

namespace com.nordevo.project.phonefight.controller.command.states.preparators
{
	public class StatePreparator_tournament : StatePreparator
	{
		public StatePreparator_tournament(object param) : base("tournament", param)
		{
			BgSoundId = "sound_bg_fight_loading";
		}

		override public bool prepare()
		{
			com.nordevo.project.phonefight.view.ui.tournaments.TournamentUIParam p = null;
			if (stateParam != null)
			{
				Hashtable p_dataObj = getHashtableForUI(stateParam, "TournamentUI");
				if (p_dataObj != null)
				{
					p = new com.nordevo.project.phonefight.view.ui.tournaments.TournamentUIParam(p_dataObj);
				}
				else if (stateParam is com.nordevo.project.phonefight.view.ui.tournaments.TournamentUIParam)
				{
					p = (com.nordevo.project.phonefight.view.ui.tournaments.TournamentUIParam)stateParam;
				}
			}
			if (p == null)
			{
				p = new com.nordevo.project.phonefight.view.ui.tournaments.TournamentUIParam();
			}
			// stateParam always ends up as a typed TournamentUIParam, never null.
			stateParam = p;

			return base.prepare();
		}
	}
}

/*
 * Tournament contract that combines IDestroyable, INew, IRankable and IPurchasable with an ID and
 * join code, the next fight's details (time until it, opponent ID, the Fight and a last-fight
 * flag), the total and registered fighter counts, the current round and a GainLoss gain. Each of
 * its own members is a get/set property.
 */
using System;

using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;

using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;

namespace com.nordevo.project.phonefight.model.fights.dto
{
	public interface ITournament : IDestroyable, INew, IRankable, IPurchasable
	{
		String ID {
			get;
			set;
		}
		
		String JoinCode {
			get;
			set;
		}

		TimeSpan TimeToNextFight {
			get;
			set;
		}

		String NextFightOpponentID {
			get;
			set;
		}

		Fight NextFight {
			get;
			set;
		}

		bool IsNextFightLastOneForMe {
			get;
			set;
		}

		int NumFightersTotal {
			get;
			set;
		}

		int NumFightersRegistered {
			get;
			set;
		}

		int CurrentRound {
			get;
			set;
		}

		GainLoss Gain {
			get;
			set;
		}
	}
}

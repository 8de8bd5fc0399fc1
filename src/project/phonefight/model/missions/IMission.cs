/*
 * Mission contract that is also a notif dispatcher, destroyable, new-flagged, promptable,
 * JSON-convertible and rankable. Its operations are Init, CheckProgress with an arbitrary object,
 * CollectGains and UpdateWithMission with another mission, each except Init returning a bool.
 * Progress, IsAchieved, IsProgressiveMission, IsBlocking and IsDestroyed expose state.
 * CollectableGains, GainsStart, SmartFace and Id are read-only.
 */
using System;
using System.Collections.Generic;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

using com.nordevo.project.phonefight.model.common.news;
using com.nordevo.project.phonefight.model.common.prompt;
using com.nordevo.project.phonefight.model.common.rank;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.view.ui.smartface;

namespace com.nordevo.project.phonefight.model.missions
{
	public interface IMission : INotifDispatcher, IDestroyable, INew, IPromptable, IJsonable, IRankable
	{
		String Id {
			get;
		}

		void Init ();

		bool CheckProgress (Object param);

		bool IsProgressiveMission {
			get;
		}

		bool IsBlocking {
			get;
		}

		double Progress {
			get;
		}

		bool IsAchieved {
			get;
		}

		List<CollectableGain> CollectableGains {
			get;
		}

		bool CollectGains ();

		List<GainLoss> GainsStart {
			get;
		}

		bool IsDestroyed {
			get;
		}

		SmartFaceParam SmartFace {
			get;
		}

		bool UpdateWithMission (IMission missionUpdate);
	}
}

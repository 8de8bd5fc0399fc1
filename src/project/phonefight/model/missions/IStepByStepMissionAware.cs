/*
 * Dispatcher contract with a read-only UniqueName, a SetMissionStep that takes a MissionStepNotif,
 * and setup from a list of mission ID strings.
 */
using System;
using System.Collections.Generic;

using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.model.missions
{
	public interface IStepByStepMissionAware : INotifDispatcher
	{
		String UniqueName {
			get;
		}

		void SetMissionStep (MissionStepNotif ntf);

		void InitWithMissionsHistory (List<string> successSbsMissionsIds);
	}
}

/*
 * A notice about a mission event. Mission prefers the notice's Target when it is an IMission and
 * otherwise falls back to the stored mission.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.missions;

namespace com.nordevo.project.phonefight.notif {
	public class MissionNotif : Notif {
		public const string ON_NEW_MISSION = "ON_NEW_MISSION";
		public const string ON_NEW_MISSION_ACCEPTED = "ON_NEW_MISSION_ACCEPTED";
		public const string ON_TUTO_PHASE_COMPLETE = "ON_TUTO_PHASE_COMPLETE";
		public const string ON_MISSION_PROGRESS = "ON_MISSION_PROGRESS";
		public const string ON_MISSION_SUCCESS = "ON_MISSION_SUCCESS";
		public const string ON_MISSION_DESTROYED = "ON_MISSION_DESTROYED";

		IMission mission;

		public MissionNotif (string type, IMission mission) : base(type) {
			this.mission = mission;
		}

		public MissionNotif (string type) : base(type) {}

		public override Notif Clone () { 
			// The mission resolved from Target is stored in the clone, so the copy keeps it even
			// when its own Target is unset.
			return new MissionNotif(Type, mission != null ? mission : Target as IMission);
		}

		public IMission Mission {
			get { return Target is IMission ? Target as IMission : mission; }
			set { mission = value; }
		}
	}
}

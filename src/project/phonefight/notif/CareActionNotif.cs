/*
 * A notice about a care action that can carry the running action, its DTO, or both. The getters
 * prefer what the notice's Target holds over the stored fields, and the DTO is taken from the
 * running action whenever one is found.
 */
using com.nordevo.fw.unity.model;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.service;

namespace com.nordevo.project.phonefight.notif {
	public class CareActionNotif : Notif {
		public const string ON_AVAILABLE = "ON_CARE_ACTION_AVAILABLE";
		public const string ON_APPLYING_END = "ON_CARE_ACTION_APPLYING_END";
		public const string ON_DESTROY = "ON_CARE_ACTION_DESTROY";
		public const string ON_APPLYING_START = "ON_CARE_ACTION_APPLYING_START";
		public const string ON_APPLYING_ERROR = "ON_CARE_ACTION_APPLYING_ERROR";
		public const string ON_NEW_CHANGED = "ON_CARE_ACTION_NEW_CHANGED";
		public const string ON_LISTABLE_CHANGED = "ON_CARE_ACTION_LISTABLE_CHANGED";

		private CareActionRunning actionRunning;
		private CareActionDto actionDto;
	
		public CareActionNotif (string type) : base(type) {}

		public CareActionRunning CareActionRunning {
			// Target wins when it is a CareActionRunning; the setter only changes the fallback
			// field.
			get { return Target is CareActionRunning ? Target as CareActionRunning : actionRunning; }
			set { actionRunning = value; }
		}

		public CareActionDto CareActionDto {
			get { return CareActionRunning != null ? CareActionRunning.CareActionDto : actionDto; }
			set { actionDto = value; }
		}

		/// <summary>
		/// Only the stored fields are copied, so values the getters read from Target reach the
		/// clone only if the clone's Target is also set.
		/// </summary>
		public override Notif Clone() {
			CareActionNotif n = new CareActionNotif(Type);
			n.actionRunning = actionRunning;
			n.actionDto = actionDto;

			return n;
		}
	}
}

/*
 * Carries a Fight under a given notice type, and Clone hands the same Fight to the copy.
 */
using com.nordevo.fw.unity.notif;
using System;
using com.nordevo.project.phonefight.model.fights.dto;

namespace com.nordevo.project.phonefight.notif {
	public class FightNotif : Notif {
		public Fight Fight;

		public FightNotif (string type, Fight fight) : base(type, true) {
			Fight = fight;
		}

		public override Notif Clone () {
			FightNotif f = new FightNotif(Type, Fight);
			return f;
		}
	}
}

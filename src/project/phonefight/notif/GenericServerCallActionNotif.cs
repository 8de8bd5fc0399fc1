/*
 * Carries a GenericServerCallParam under a given type, with CALL as the type constant defined
 * here; Clone gives the copy the same parameter.
 */
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.model.service;

namespace com.nordevo.project.phonefight.notif {
	public class GenericServerCallActionNotif : Notif {
		public const string CALL = "genericservercallactionnotif_call";
		public GenericServerCallParam CallParam;

		public GenericServerCallActionNotif(string type, GenericServerCallParam p) : base(type, true) {
			CallParam = p;
		}

		public override Notif Clone() {
			GenericServerCallActionNotif n = new GenericServerCallActionNotif(Type, CallParam);
			return n;
		}
	}
}

/*
 * Carries FooterData. The one-argument constructor sets the type to NTF_CMD_FOOTER_SELECT_ITEM,
 * and Clone keeps whichever type was used.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.footer;

namespace com.nordevo.project.phonefight.notif {
	public class FooterDataNotif : Notif {
		public FooterData FooterData;

		public FooterDataNotif (FooterData footerData) : this("NTF_CMD_FOOTER_SELECT_ITEM", footerData) {}

		public FooterDataNotif (string type, FooterData footerData) : base(type, true) {
			FooterData = footerData;
		}

		public override Notif Clone () {
			return new FooterDataNotif(Type, FooterData);
		}
	}
}

/*
 * Footer whose default tap action sends NTF_CMD_MAILTO_MIL with the MAIL_FEEDBACK_SUBJECT wording
 * from txt_shared_wording, looked up again on each read. An action set in params overrides it.
 */
using System.Collections;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataFeedback:FooterData
	{
		public FooterDataFeedback():base(FooterType.FEEDBACK)
		{
		}
		public FooterDataFeedback(Hashtable htJson):base(htJson)
		{
		}

		public override Notif ActionNotif {
			get {
				if (base.ActionNotif != null) {
					return base.ActionNotif;
				}
				return new StringNotif(
					"NTF_CMD_MAILTO_MIL",
					true,
					MobiString.GetString("txt_shared_wording", "MAIL_FEEDBACK_SUBJECT")
				);
			}
		}
	}
}

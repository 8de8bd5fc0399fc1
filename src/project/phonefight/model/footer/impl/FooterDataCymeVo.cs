using System.Collections;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	/// <summary>
	/// Collection event footer that sends "cymeVoCompleteCollec" unless params define another
	/// action.
	/// </summary>
	public class FooterDataCymeVo:FooterData
	{
		public FooterDataCymeVo():base(FooterType.CYMEVO)
		{
		}
		public FooterDataCymeVo(Hashtable htJson):base(htJson)
		{
		}
		/// <summary>
		/// This notification carries no payload.
		/// </summary>
		public override Notif ActionNotif {
			get {
				if (base.ActionNotif != null) {
					return base.ActionNotif;
				}
				return new Notif (
					"cymeVoCompleteCollec"
				);
			}
		}
	}
}

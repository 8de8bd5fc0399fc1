/*
 * Footer entry for the leader board whose action falls back to opening a web page. A customized
 * action from the base class always wins; otherwise a URL is looked up by key and wrapped in a
 * navigation notification.
 */
using System.Collections;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class FooterDataLeaderBoard : FooterData
	{
		public FooterDataLeaderBoard () : base (FooterType.LEADER_BOARD)
        {

        }

        public FooterDataLeaderBoard (Hashtable htJson) : base (htJson)
        {

        }

		public override global::com.nordevo.fw.unity.notif.Notif ActionNotif {
			get {
				bool isActionCustomized = base.ActionNotif != null;
				if (isActionCustomized)
				{
					return base.ActionNotif;
				}
				else
				{
					// The URL is read again on every access of the getter and is not cached.
					string url = MainScene.Scene.DbManager.GetSmartURL ("WebViewUrl_leaderboard");
					return new global::com.nordevo.fw.unity.notif.StringNotif ("navToUrl", true, url);
				}

			}
		}
	}
}

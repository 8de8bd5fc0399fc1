using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.controller.command.stats
{
	/**
	 * Cette commande doit permettre d'initialiser les stats pour les joueurs qui
	 * passent d'une version précédente à la version actuelle.
	 * 
	 *  Elle lance (une seule fois) les events analytics qui se sont passés avant la mise à jour :
	 *   - FbFirstConnection : le joueur s'est déjà connecté à Fb
	 *   - TutoLinComplete : le joueur a fini le tuto
	 * 
	 */
	public class CmdInitStatsForPreviousVersionsUsers : Command
	{
		/*//-------------------------------------
		//	PUBLIC
		//-------------------------------------*/
		
		public CmdInitStatsForPreviousVersionsUsers()
		{
		}
		
		/// <summary>
		/// Runs at most once per install: the stored flag is set before any check, so even users
		/// with no update never run it again.
		/// </summary>
		override public bool Execute(Notif n) {
			bool notifValidated = (MainScene.Scene.PPHelper.GetInt("MIL_INITSTATS_PREVUSERS_V_1_4", 0) == 1);
			if (notifValidated) {
				return false;
			}

			MainScene.Scene.PPHelper.SetInt("MIL_INITSTATS_PREVUSERS_V_1_4", 1);
			// Saved at once so the flag survives a crash before the events are sent.
			MainScene.Scene.PPHelper.Save();

			// Fresh installs have no earlier history to replay, so they send nothing.
			if (! MainScene.Scene.BundleVersionManager.HasUpdatedFromPreviousVersion) {
				return false;
			}
			base.Execute (n);

			if (MainScene.Scene.MobiManager.MobiState.HasPurchasedInApp)
			{
			}

			// Replays events that happened before the update, which those users would otherwise
			// never send.
			if (MainScene.Scene.UserModel.HasAlreadyBeenFbConnected)
			{
				AnalyticsNotif theNotif = new AnalyticsNotif();
				theNotif.InitSimpleEvent("FbFirstConnection");
				MainScene.Scene.DispatchNotif(theNotif);
			}
			
			if (MainScene.Scene.MissionsManager.IsTutoPhaseComplete)
			{
				AnalyticsNotif theNotif = new AnalyticsNotif();
				theNotif.InitSimpleEvent("TutoLinComplete");
				MainScene.Scene.DispatchNotif(theNotif);
			}
			
			return true;
		}
		/*//-------------------------------------
		//	PRIVATE & PROTECTED SECTION
		//-------------------------------------*/
		
		private MainScene scene
		{
			get
			{
				return MainScene.Scene;
			}
		}
	}
}

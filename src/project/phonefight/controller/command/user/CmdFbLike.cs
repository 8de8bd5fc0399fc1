/*
 * Handles any notif by running the base command and asking the user model to like the Fb page,
 * always returning true; the notif's type and content are not checked.
 */
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.user;

namespace com.nordevo.project.phonefight.controller.command.user
{
	/**
	 * Lance le "like" de la page Fb
	 */
	public class CmdFbLike : Command
	{
		/*//-------------------------------------
		//	PUBLIC
		//-------------------------------------*/
		
		public CmdFbLike() : base()
		{
		}
		
		override public bool Execute(Notif n) {
			base.Execute (n);

			MainScene.Scene.UserModel.LikeFbPage();

			return true;
		}
		
	}
}

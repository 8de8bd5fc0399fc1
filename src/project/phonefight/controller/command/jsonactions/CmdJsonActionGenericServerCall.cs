/*
 * Passes the raw JSON of a JsonNotif, without parsing it, to a generic server call by dispatching
 * a GenericServerCallActionNotif that wraps it; returns false if the notif carries no JSON.
 */
namespace com.nordevo.project.phonefight.controller.command.jsonactions
{
	using com.nordevo.fw.unity.controller.command.impl;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.project.phonefight.model.service;
	using com.nordevo.project.phonefight.notif;

	public class CmdJsonActionGenericServerCall : Command 
	{
		public override bool Execute(Notif n) 
		{
			if(!(n is JsonNotif)) return false;

			base.Execute(n);

			string json = (n as JsonNotif).JsonData;
			if(json == null) return false;
         
			MainScene.Scene.DispatchNotif(new GenericServerCallActionNotif("genericservercallactionnotif_call", new GenericServerCallParam(json)));
			return true;
		}
	}
}

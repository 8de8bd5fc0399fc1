/*
 * Turns an AnalyticsUseCurrenciesNotif into two currency spend events. The first is TagBase
 * suffixed with PurchasedType, carrying Amount. The second is plain TagBase, carrying both Amount
 * and Purchased.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.controller.command;
using com.nordevo.fw.unity.controller.command.impl;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.controller.command.stats
{
	public class CmdSendAnalyticsUseCurrencies : Command
	{
		/*//-------------------------------------
		//	PUBLIC
		//-------------------------------------*/
		
		public CmdSendAnalyticsUseCurrencies()
		{
		}
		
		override public bool Execute(Notif n) {
			if (n is AnalyticsUseCurrenciesNotif == false) {
				return false;
			}
			string tagBase = ((AnalyticsUseCurrenciesNotif)n).TagBase;
			
			// A null TagBase, or an Amount of exactly "0", sends nothing and returns false before
			// base.Execute runs.
			if (tagBase == null) {
				return false;
			}
			
			string amount = ((AnalyticsUseCurrenciesNotif)n).Amount;
			
			// Amount is compared as text, so a value such as "00" still passes.
			if (amount == "0") {
				return false;
			}

			base.Execute (n);

			string purchasedType = ((AnalyticsUseCurrenciesNotif)n).PurchasedType;

			Dictionary<string, string> eventDictParams = new Dictionary<string, string>();
			eventDictParams.Add("Amount", amount);
			
			AnalyticsNotif someNotif = new AnalyticsNotif();
			someNotif.InitSimpleEvent(tagBase + purchasedType, eventDictParams);
			MainScene.Scene.DispatchNotif(someNotif);
			
			// Purchased is added only after the first event is dispatched; the second event is
			// built with both keys.
			eventDictParams.Add("Purchased", purchasedType);
			
			someNotif = new AnalyticsNotif();
			someNotif.InitSimpleEvent(tagBase, eventDictParams);
			MainScene.Scene.DispatchNotif(someNotif);
			
		    return true;
		}
	}
}

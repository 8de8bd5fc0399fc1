/*
 * Footer data for a reward reached through a purchasable helper. Subclasses supply a game-settings
 * key and a helper type, and this class turns them into the footer's amount, gain, text and
 * default tap action. ValueToWin reads an integer from the scene's game settings under that key.
 * BubbleGain prefers the gain reported by the helper that PurchaseUtilities finds. Text injects
 * the gain description into the base text, or ValueToWin when there is no gain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.model.purchase.helpers;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.footer.impl
{
	public class AbstractFooterDataAsynPurch:FooterData
	{
		public AbstractFooterDataAsynPurch(FooterType footerType):base (footerType)
		{
		}
		public AbstractFooterDataAsynPurch(Hashtable htJson):base(htJson)
		{
		}

		/// <summary>
		/// Throws InvalidOperationException unless a subclass overrides it, so ValueToWin,
		/// ActionNotif and BubbleGain all fail on this class itself.
		/// </summary>
		protected virtual String gameSettingsKey {
			get{
				throw new InvalidOperationException (
					"override required !"
				);
			}
		}
		protected virtual PurchasableHelperType purchasableHelperType{
			get{
				throw new InvalidOperationException (
					"override required !"
				);
			}
		}

		public virtual int ValueToWin {
			get {
				return MainScene.Scene.DbManager.GameSettings.GetInt (gameSettingsKey);
			}
		}

		public override Notif ActionNotif {
			get {
				if (base.ActionNotif != null) {
					return base.ActionNotif;
				}
				
				// Used only when the params give no action; the payload is built by concatenation,
				// e.g. {"id":"X"} when the helper type's ToString() returns X.
				return new JsonNotif (
					"purchaseHelper",
					true,
					"{\"id\":\"" + purchasableHelperType.ToString () + "\"}"
					);
			}
		}

		public override string Text {
			get {
				String extra;
				if (BubbleGain != null) {
					extra = GainLossUtilities.GetGainDescription (BubbleGain);
				} else {
					extra = ValueToWin.ToString ();
				}
				return base.Text.InjectVars (
					new List<String> (){ extra });
			}
		}

		public override GainLoss BubbleGain {
			get {
				InGamePurchasableHelper purch = PurchaseUtilities.GetPurchasableHelper (purchasableHelperType);
				if (purch != null && purch.GetGain () != null) {
					return purch.GetGain ();
				}
				return base.BubbleGain;
			}
		}
	}
}

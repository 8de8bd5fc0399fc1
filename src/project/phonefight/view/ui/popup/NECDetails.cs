/*
 * Lays out the NEC popup body: up to two buy buttons side by side and a centred message chosen by
 * the price type. The buttons come from the param's NecPack and NecPackFree, and the second one is
 * shifted 270 units only when the first exists. For energy prices, a chrono counts down to the
 * next energy recovery, rewrites the message on each tick, and asks to close the popup once energy
 * reaches its maximum. update passes asset-loaded refreshes on to the buttons, and Destroy stops
 * the timer before releasing its children.
 */
using System;
using com.nordevo.fw.unity.file;
using UnityEngine;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;
using System.Text;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.view.display;

using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.purchase;


namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class NECDetails : Container
	{
		public MobiTextField message;
		public NECBuyBt buyBt;
		public NECBuyBt buyBtFree;
		public Container btContainer;
		public Chrono timer;
		private PopupNECParam param;

		public NECDetails(PopupNECParam p)
		{
			param=p;
			btContainer = Pools.Container.Create();
			float xButton = MobiDisplay.Get(0);
			// Reading NecPack can trigger a database lookup through the param's getter when no
			// pack was set explicitly.
			if (param.NecPack != null)
			{
				buyBt = new NECBuyBt(param.NecPack);
				buyBt.X=xButton;
				btContainer.AddChild(buyBt);
				xButton=MobiDisplay.Get(270);
			}
			if (param.NecPackFree != null)
			{
				buyBtFree = new NECBuyBt(param.NecPackFree);
				buyBtFree.X=xButton;
				btContainer.AddChild(buyBtFree);
			}

			AddChild(btContainer);
			// Centring uses the container width after both buttons are added, so one button or two
			// are centred within ForcedWidth.
			btContainer.X=(param.ForcedWidth - btContainer.Width) / 2;
			message = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
			// Price types other than these three get no message text assigned here.
			if (param.PriceType == "state.WeakCurrency")
			{
				message.Text = MobiString.GetString("txt_shared_wording", "NEC_COIN_TITLE");
			}
			if (param.PriceType == "state.StrongCurrency")
			{
				message.Text = MobiString.GetString("txt_shared_wording", "NEC_SIM_TITLE");
			}
			if (param.PriceType == "state.ActionNRJ")
			{
				// The time left until the next energy recovery is recomputed from the current UTC
				// time on each tick rather than counted down.
				TimeSpan timespanNextNrjDate = MainScene.Scene.MobiManager.MobiState.GetNrjRecoveryNextDate() - DateTime.UtcNow;
				timer = new Chrono("font_tekton_38");
				timer.AddNotifListener("chrono_need_update", onTimerUpdate);
				timer.setTime(timespanNextNrjDate);
				// The chrono's formatted text fills the localized string's argument, so setTime
				// has to run before timer.Text is read.
				message.Text = MobiString.GetString("txt_shared_wording", "NEC_ENERGY_TITLE", new string[] { timer.Text });
				timer.start();
			}
			message.Y = MobiDisplay.Get(350f);
			message.X = (param.ForcedWidth - message.Width) / 2;
			message.ForcedZValue = -1380;
			AddChild(message);
		}

		protected void onTimerUpdate(Notif n)
		{
			TimeSpan timespanNextNrjDate = MainScene.Scene.MobiManager.MobiState.GetNrjRecoveryNextDate() - DateTime.UtcNow;
			timer.setTime(timespanNextNrjDate);
			message.UpdateTextWithoutRedraw(MobiString.GetString("txt_shared_wording", "NEC_ENERGY_TITLE", new string[] { timer.Text }));
			message.X = (param.ForcedWidth - message.Width) / 2;
			// Once energy equals its maximum the countdown no longer applies, so the popup asks to
			// close.
			if (MainScene.Scene.MobiManager.MobiState.ActionNRJ == MainScene.Scene.MobiManager.MobiState.ActionNRJMax)
			{
				this.DispatchNotif(new Notif("close_popup", true));
			}
		}

		public void update()
		{
			if (buyBt != null)
				buyBt.update();
			if (buyBtFree != null)
				buyBtFree.update();
		}

		public override void Destroy()
		{
			if (timer != null)
			{
				// The chrono is stopped first so no further update notif reaches onTimerUpdate
				// while children are being destroyed.
				timer.stop();
				timer.Destroy();
				timer = null;
			}
			if (message != null)
			{
				message.Destroy();
				message = null;
			}
			if (buyBt != null)
			{
				buyBt.Destroy();
				buyBt = null;
			}
			if (buyBtFree != null)
			{
				buyBtFree.Destroy();
				buyBtFree = null;
			}
			if (btContainer != null)
			{
				btContainer.Destroy();
				btContainer = null;
			}

			base.Destroy();
		}
	}
}

/*
 * A buy button for one care action that switches between two looks depending on whether the care
 * action manager reports the action as available. When it is available, a price or subtitle is
 * shown over the button. When it is not, the button is dimmed and a countdown runs instead. Each
 * "chrono_need_update" tick from the timer re-reads the remaining time. Once the action becomes
 * available again the tick handler calls update, which swaps the countdown back for the price. A
 * press only dispatches the try-buy notif while the action is available.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class BuyAcBt : Container
	{
		public MobiBt bar;
		public CareActionDto action;
		public Chrono timer;
		public PriceDisplayer pd;
		
		/// <summary>
		/// Builds the button, price displayer and countdown once, then calls update to pick the
		/// first look; later switches reuse the same three children.
		/// </summary>
		public BuyAcBt(CareActionDto a)
		{
			action = a;

			bar = new MobiBt("shared_popup_collect_bt");
			bar.AddNotifListener(BtNotif.ACTIVATE, onBuyUp);

			pd = new PriceDisplayer(action);

			timer = new Chrono("font_tekton_38");

			update();
		}

		private CareActionsManager careActionManager
		{
			get
			{
				return MainScene.Scene.CareActionsManager;
			}
		}
		
		/// <summary>
		/// Safe to call repeatedly: it first removes both the price displayer and the timer,
		/// unsubscribes the tick handler and stops the timer, so only one look is shown and the
		/// listener is never registered twice.
		/// </summary>
		public void update()
		{
			Alpha = 1f;

			RemoveChild(pd);
			RemoveChild(timer);

			AddChild(bar);

			timer.RemoveNotifListener("chrono_need_update", onTimerUpdate);
			timer.stop();

			if (careActionManager.IsCareActionAvailable(action.ID))
			{
				// A non-null Subtitle is shown as the displayer's name in place of the action's
				// price.
				if (action.Subtitle != null)
				{
					pd.Name = action.Subtitle;
				}
				else
				{
					pd.Purchasable = action;
				}
				// Centres the price on the button, then shifts it down by 6 scaled units.
				UDisplay.align(pd, bar, DisplayAlign.Center).Y += MobiDisplay.Get(6);
				AddChild(pd);
			}
			else
			{
				Alpha = 0.5f;

				timer.AddNotifListener("chrono_need_update", onTimerUpdate);
				timer.start();
				AddChild(timer);
				UDisplay.align(timer, bar, DisplayAlign.Center);
			}
		}
		
		/// <summary>
		/// Runs on each timer tick. While the action is still unavailable it refreshes the
		/// remaining time and re-centres the timer, because the text width can change; otherwise it
		/// restores the price look.
		/// </summary>
		void onTimerUpdate(Notif n)
		{
			if (!careActionManager.IsCareActionAvailable(action.ID))
			{
				var t = careActionManager.GetUnavailableRunningCareAction(action.ID).GetUnavailableRemainingTime();
				timer.setTime(t);
				UDisplay.align(timer, bar, DisplayAlign.Center);
			}
			else
			{
				timer.RemoveNotifListener("chrono_need_update", onTimerUpdate);
				update();
			}
		}

		/// <summary>
		/// Ignores presses while the action is unavailable, so the dimmed button cannot start a
		/// purchase.
		/// </summary>
		void onBuyUp(Notif n)
		{
			if (careActionManager.IsCareActionAvailable(action.ID)) 
			{
				DispatchNotif(new Notif("popup_buy_details_try_buy", true));
			}
		}
		
		/// <summary>
		/// Unsubscribes the tick handler before destroying the timer so no late tick calls update
		/// on destroyed children.
		/// </summary>
		public override void Destroy()
		{
			if (bar != null) 
			{
				bar.Destroy();
				bar = null;
			}
			
			if (pd != null)
			{
				pd.Destroy();
				pd = null;
			}
			
			if (timer != null)
			{
				timer.RemoveNotifListener("chrono_need_update", onTimerUpdate);
				timer.Destroy();
				timer = null;
			}
			
			base.Destroy();
		}
	}
}

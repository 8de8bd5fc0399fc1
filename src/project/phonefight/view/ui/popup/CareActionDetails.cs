/*
 * Builds a popup body for one care action (title bar, big image, centered description, buy button)
 * and turns a buy attempt into analytics events plus a request to the care actions manager. The
 * constructor places the buy button first and positions each other element relative to one already
 * placed. Then it adds all of them as children. When this container receives
 * "popup_buy_details_try_buy", onTryBuy tracks the click, lets the manager try in-game actions
 * first, otherwise registers the action, and closes the popup.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class CareActionDetails : Container
	{
		/// <summary>
		/// Layout width; every horizontal centering uses (WIDTH - child width) / 2. For example,
		/// with WIDTH at 610 a 410-wide child gets X = 100.
		/// </summary>
		public float WIDTH = MobiDisplay.Get(610f);

		public Shape titleBg;
		public TextField titleTxt;

		public MobiTextField infosTxt;
		public BuyAcBt buyBt;
		public CareActionDto action;
		public Shape img;

		public CareActionDetails(PopupBuyDetailsParam param)
		{
			this.action = param.CareAction;
			this.buyBt = new BuyAcBt(this.action);
			this.titleBg = Pools.Shape.Create(new object[]
			{
				"shared_popup_title_bg"
			});
			this.titleTxt = Pools.TextField.Create(new object[]
			{
				"font_tekton_38"
			});
			this.titleTxt.Text = this.action.Name.ToUpper();
			this.infosTxt = new MobiTextField("font_tekton_38", MobiTextField.MobiTextFieldAlign.Center);
			this.infosTxt.Text = this.action.Desc;
			this.img = Pools.Shape.Create(new object[]
			{
				this.action.SpriteAssetIdBig.SpriteID,
				this.action.SpriteAssetIdBig.AssetID
			});
			// The title background is centered first because the buy button is aligned on it. Each
			// later step places infosTxt, img and then titleBg relative to the element placed just
			// before, so this order matters.
			this.titleBg.X = (this.WIDTH - this.titleBg.Width) / 2f;
			UDisplay.alignH(this.buyBt, this.titleBg, DisplayAlign.Center);
			// The element returned by juxtV is shifted by a scaled 40. The next steps read
			// infosTxt's position, so this shift carries into the image and title placement.
			UDisplay.juxtV(this.infosTxt, this.buyBt, DisplayAlign.Top).Y += MobiDisplay.Get(40f);
			this.infosTxt.X = (this.WIDTH - this.infosTxt.Width) / 2f;
			UDisplay.juxt(this.img, this.infosTxt, DisplayAlign.Top).Y += MobiDisplay.Get(60f);
			UDisplay.juxtV(this.titleBg, this.img, DisplayAlign.Top).Y += MobiDisplay.Get(80f);
			// Title text and image are aligned to titleBg only after titleBg has its final
			// position.
			UDisplay.align(this.titleTxt, this.titleBg, DisplayAlign.Center);
			UDisplay.alignH(this.img, this.titleBg, DisplayAlign.Center);
			this.AddChild(this.titleBg);
			this.AddChild(this.titleTxt);
			this.AddChild(this.infosTxt);
			this.AddChild(this.img);
			this.AddChild(this.buyBt);
			// Buy attempts reach onTryBuy through this notification on this container.
			this.AddNotifListener("popup_buy_details_try_buy", new NotifHandler(this.onTryBuy));
		}

		/// <summary>
		/// Looked up from the scene on every access rather than kept in a field.
		/// </summary>
		private CareActionsManager careActionManager
		{
			get
			{
				return MainScene.Scene.CareActionsManager;
			}
		}

		private void onTryBuy(Notif n)
		{
			if(this.action != null)
			{
				// Analytics are sent only for actions that are not direct purchases. A generic
				// click event is always sent. If the action has an in-game type, a second event is
				// sent whose name is the generic one suffixed with that type, for example
				// "CarePopupClickYes" plus the type name, with the same Need/Id/InGameType data.
				if(!this.action.IsDirectPurchase )
				{
					AnalyticsNotif notifTrack = new AnalyticsNotif();
					System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
					dic.Add("Need", action.NeedType.ToString());
					dic.Add("Id", action.ID);
					dic.Add("InGameType", action.InGameType.ToString());
					notifTrack.InitSimpleEvent("CarePopupClickYes", dic);
					this.DispatchNotif(notifTrack);
					if(this.action.InGameType != CareActionDto.InGameCareActionType.None)
					{
						notifTrack = new AnalyticsNotif();
						notifTrack.InitSimpleEvent("CarePopupClickYes"+this.action.InGameType.ToString(), dic);
						this.DispatchNotif(notifTrack);
					}
				}
				if (this.action.IsInGameCareAction)
				{
					// If the manager handles the in-game action, the popup closes without
					// registering it. If it fails, execution falls through to the normal
					// registration below.
					bool success = this.careActionManager.ProcessInGameCareAction(this.action.InGameType);
					if (success)
					{
						this.DispatchNotif(new Notif("close_popup", true));
						return;
					}
				}
				int idx = this.careActionManager.RegisterCareAction(this.action);
				
				this.DispatchNotif(new Notif("close_popup", true));
			}
		}

		/// <summary>
		/// Unlocks the view for the asynchronous care purchase id and detaches both manager
		/// listeners so neither fires again. Then it closes the popup.
		/// </summary>
		private void onCareActionApplyingError(Notif n)
		{
			SetStateNotif setState = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", ("ActionCareItem_CARE_ACTION_ASYNCH_PURCHASE"));
			MainScene.Scene.DispatchNotif(setState);
			this.careActionManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_ERROR", new NotifHandler(this.onCareActionApplyingError));
			this.careActionManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", new NotifHandler(this.onCareActionApplyingStart));
			this.DispatchNotif(new Notif("close_popup", true));
		}

		/// <summary>
		/// Same steps as the error handler: unlock the view, detach both manager listeners, close
		/// the popup.
		/// </summary>
		private void onCareActionApplyingStart(Notif n)
		{
			SetStateNotif setState = new SetStateNotif("NTF_CMD_UNLOCK_VIEW_FOR_ACTION_ID", ("ActionCareItem_CARE_ACTION_ASYNCH_PURCHASE"));
			MainScene.Scene.DispatchNotif(setState);
			this.careActionManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_ERROR", new NotifHandler(this.onCareActionApplyingError));
			this.careActionManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", new NotifHandler(this.onCareActionApplyingStart));
			this.DispatchNotif(new Notif("close_popup", true));
		}

		/// <summary>
		/// Detaches from the manager before the base teardown so the manager keeps no handler bound
		/// to a destroyed popup.
		/// </summary>
		public override void Destroy()
		{
			this.careActionManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_ERROR", new NotifHandler(this.onCareActionApplyingError));
			this.careActionManager.RemoveNotifListener("ON_CARE_ACTION_APPLYING_START", new NotifHandler(this.onCareActionApplyingStart));
			base.Destroy();
		}

		public void debug (string m)
		{
			DebugUtils.Channel("jordan").Log("PopupBuyDetails : "+m);
		}
	}
}

/*
 * Builds a tutorial panel at a fixed width, vertical margin and z depth, framed by white rounded
 * strips above and below its background so it reads like a popup. The constructor stores these
 * values and the param, then runs init, SetParams, messageNext and loadContents in that order.
 * place positions the buttons and builds both strips, which Destroy releases before the base
 * teardown. The action button fires whatever OK handlers the param holds, then closes.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.utils;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.smartface
{
	public class FloatingSmartFace : SmartFace
	{
		private Container footerCnt;
		private Container headerCnt;

		public FloatingSmartFace(SmartFaceParam param)
		{
			relatedUiId = "uiTuto";

			smartfaceWidth = MobiDisplay.Get(500);
			YMarge = MobiDisplay.Get(90f);
			forcedZValue = -1220;

			// Stored before the setup calls so overrides such as dimensioning find smartfaceParam
			// set.
			smartfaceParam = param;

			init();
			SetParams(param);
			messageNext();
			loadContents();
		}

		protected override void dimensioning()
		{
			base.dimensioning();

			// A ForcedHeight of -1 keeps the base height. Otherwise scale resets to 1 so the
			// background's height is exactly the forced value.
			if (smartfaceParam.ForcedHeight != -1)
			{
				smartfaceHeight = System.Convert.ToInt32(smartfaceParam.ForcedHeight);
				background.Scale = 1;
				background.Height = smartfaceParam.ForcedHeight;
			}
		}
		protected override void place()
		{
			base.place();

			btNextMessage.Scale = 1;
			// For example, a 60-unit button gives a rest position of 60 + 30 = 90.
			btNextMessageYZero = (btNextMessage.Height + MobiDisplay.Get(30));
			// Aligns right to the background, then moves 20 units inward.
			UDisplay.align(btNextMessage, background, DisplayAlign.Right).X -= MobiDisplay.Get(20);
			btNextMessage.Y = btNextMessageYZero;

			btAction.Y = MobiDisplay.Get(10f);
			btAction.X = background.Width - btAction.Width;
			UDisplay.align(txtAction, btAction, DisplayAlign.Center);

			// Runs after base.place because the header's Y reads the background's placed Y and
			// Height.
			initPopupLikeFooter();
			initPopupLikeHeader();
		}

		override protected void btActionActivateHandler(Notif n)
		{
			soundManager.PlayFX("sound_fx_click");
			programHelpFinger(false);

			// The three OK handlers are independent: any set of them runs, in this order, and
			// Close follows in every case.
			if (smartfaceParam.OkTouchJson != null)
			{
				DispatchNotif(new JsonNotif(
						"NTF_CMD_PROCESS_JSON_ACTION",
						true,
						smartfaceParam.OkTouchJson
					)
				);
			}
			if (smartfaceParam.OkTouchNotif != null)
				DispatchNotif(smartfaceParam.OkTouchNotif);
			if (smartfaceParam.OkTouchAction != null)
				smartfaceParam.OkTouchAction();

			Close();
		}

		override protected void touchUpHandler(Notif ntf)
		{
			DebugUtils.Channel("missionAlsarex").Log("FloatingSmartFace : touchUpHandler");
			base.touchUpHandler(ntf);
		}

		public override void Destroy()
		{
			if (footerCnt != null)
			{
				footerCnt.Destroy();
			}

			if (headerCnt != null)
			{
				headerCnt.Destroy();
			}

			base.Destroy();
		}

		override public void Open()
		{
		}

		override public void Close()
		{
			soundManager.PlayFX("sound_fx_smartface_close");
			// Only detaches from the parent and does not call Destroy.
			if (parent != null) parent.RemoveChild(this);
		}

		protected void initPopupLikeFooter()
		{
			footerCnt = Pools.Container.Create();

			Shape footerBLCorner = Pools.Shape.Create("shared_bg_corner_bl_mini");
			Shape footerBRCorner = Pools.Shape.Create("shared_bg_corner_br_mini");
			// The middle strip spans the width minus both corners. With width 500 and 20-unit
			// corners it is 460 wide at X 20, and the right corner sits at 480.
			Shape footerM = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), smartfaceWidth - footerBLCorner.Width * 2, footerBLCorner.Height);
			footerM.X = footerBLCorner.Width;
			footerBRCorner.X = footerM.X + footerM.Width;

			footerCnt.AddChild(footerBLCorner);
			footerCnt.AddChild(footerM);
			footerCnt.AddChild(footerBRCorner);

			// Puts the footer's top edge at Y 0.
			footerCnt.Y = -footerBLCorner.Height - MobiDisplay.Get(0);

			AddChild(footerCnt);
		}

		protected void initPopupLikeHeader()
		{
			headerCnt = Pools.Container.Create();

			Shape headerTLCorner = Pools.Shape.Create("shared_bg_corner_tl_mini");
			Shape headerTRCorner = Pools.Shape.Create("shared_bg_corner_tr_mini");
			Shape headerM = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), smartfaceWidth - headerTLCorner.Width * 2, headerTLCorner.Height);
			headerM.X = headerTLCorner.Width;
			headerTRCorner.X = headerM.X + headerM.Width;

			headerCnt.AddChild(headerTLCorner);
			headerCnt.AddChild(headerM);
			headerCnt.AddChild(headerTRCorner);

			headerCnt.Y = background.Y + background.Height;

			AddChild(headerCnt);
		}
	}
}

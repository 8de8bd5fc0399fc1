/*
 * Shows the mobi's status on a white expandable bar. In care mode a tap on the bar opens an input
 * bound to the status text, limited to 30 characters, and a pen icon and a share button are shown.
 * The share button dispatches "NTF_CMD_FB_SHARE_STATUS". The pen sits after the end of the text,
 * and updatePos moves it again whenever the input reports a change. Lock switches the share button
 * and the bar's interactivity together.
 */
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using UnityEngine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using TouchNotif = com.nordevo.fw.unity.notif.TouchNotif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.care
{
	public class StatusModul:Container
	{

		public ExpandableBar bg;
		public Shape pen;
		public MobiBt fbBt;
		public TextField txtStatus;
		
		public StatusModul (CareUIParam param)
		{			
			// The bar is 630 scaled units wide, with its ending graphic on the left.
			bg=new ExpandableBar(Color.white,MobiDisplay.Get(630),"care_status_bg_ending",ExpandableBar.ExpandableBarEndingSide.Left);
			if(param.ViewMode==CareUIParam.MODE_CARE){
				bg.Interactive=true;
				bg.AddNotifListener(TouchNotif.UP, onBgUp);
			}
			pen=Pools.Shape.Create("care_icon_pen");
			fbBt=new MobiBt("care_fb_bt");
			fbBt.ForcedZValue = -600;
			fbBt.AddNotifListener (BtNotif.ACTIVATE, onClickFbBtn);
			txtStatus=Pools.TextField.Create("font_tekton_25");
			txtStatus.ForcedZValue = -800;
			// The text comes from param.MobiDto, so a visited pet shows its own status.
			txtStatus.Text=param.MobiDto.Status;

			AddChild(bg);
		// The pen and the share button are built in both modes but only attached in care mode.
		if(param.ViewMode==CareUIParam.MODE_CARE)
		{
			AddChild(pen);						
			AddChild(fbBt);
		}
			AddChild(txtStatus);
						
			// Flips the pen horizontally; to make up for this, updatePos adds the pen's own width
			// to its X.
			pen.ScaleX=-1;
			pen.Y=bg.Height/2-pen.Height/2;
			txtStatus.X=MobiDisplay.Get(16);
			txtStatus.Y=bg.Height/2-txtStatus.Height/2;
			
			// Puts the share button flush with the bar's right edge, centred vertically.
			fbBt.X=bg.Width-fbBt.Width;
			fbBt.Y=bg.Height/2-fbBt.Height/2;

			
			updatePos();			
		}


		private void onStatusUpdate(Notif n){			
			updatePos ();			
		}

		private void updatePos(){			
			// For example, with txtStatus.X at 16, a text width of 200, a pen width of 30 and
			// Get(10) equal to 10, X comes out as 256.
			pen.X=txtStatus.X+txtStatus.Width+pen.Width+MobiDisplay.Get(10);
		}

		//Event Handlers
		
		private void onClickFbBtn(Notif n){

		    
			DispatchNotif(new Notif ("NTF_CMD_FB_SHARE_STATUS",
			                    true));			
			 
		}

		private void onBgUp(Notif n){	
			
			FillInputFieldNotif fillNotif =new FillInputFieldNotif("NTF_CMD_FILL_INPUT_MOBI_STATUS",true);
			fillNotif.TextField=txtStatus;
			fillNotif.OnTfChangedHandler=onStatusUpdate;
			fillNotif.MaxChar=30;
			DispatchNotif(fillNotif);			
		}
		
		public override void Destroy ()
		{
			
			pen.Destroy();
			if(fbBt!=null){
				fbBt.RemoveNotifListener(BtNotif.ACTIVATE,onClickFbBtn);
				fbBt.Destroy();
			}
			
		
			base.Destroy ();
		}

		public void Lock(bool isLocked = true){
			// Unlocking makes the bar interactive in either mode, although a TouchNotif.UP
			// listener was added to it only in care mode.
			if(isLocked){
				fbBt.Lock(true);
				bg.Interactive=false;
			}else{
				fbBt.Lock(false);
				bg.Interactive=true;
			}
		}


	}
}

/*
 * Shows the mobi's name in a navigation bar whose back action dispatches a SetStateNotif to
 * "main". In care mode a tap on the bar's background opens an input bound to the name text,
 * limited to 20 characters, and a pen icon is shown. In visit mode the name can only be read.
 * updatePos right-aligns the name and the pen, and it runs again each time the input changes the
 * text.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.notif;
using TouchNotif=com.nordevo.fw.unity.notif.TouchNotif;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.care
{
	public class NameModul:NavigationBar
	{
		public Shape pen;
		public Shape editBt;
		public TextField txt;
		
		public NameModul(CareUIParam param):base(true,false)
		{			
			AddNotifListener(NavigationBar.NAVIGATION_BAR_BACK, onNavBack);			
			pen=Pools.Shape.Create("care_icon_pen");
			txt=Pools.TextField.Create("font_tekton_38");			
			txt.Text=param.MobiDto.Name;
			txt.ForcedZValue = -900;
			
			// The pen is created in both modes but added only in care mode; updatePos still sets
			// its position.
			if(param.ViewMode==CareUIParam.MODE_CARE)
				AddChild(pen);
			AddChild(txt);
			
			// Centres the text and the pen vertically in the bar's background.
			txt.Y=bg.Height/2-txt.Height/2;
			pen.Y=bg.Height/2-pen.Height/2;

			if(param.ViewMode==CareUIParam.MODE_CARE){
				bg.Interactive=true;
				bg.AddNotifListener(TouchNotif.UP, onBgUp);
			}

			updatePos();
		}

		public void onBgUp(Notif n){			
			FillInputFieldNotif fillNotif =new FillInputFieldNotif("NTF_CMD_FILL_INPUT_MOBI_NAME",true);
			fillNotif.TextField=txt;
			fillNotif.MaxChar=20;
			fillNotif.OnTfChangedHandler=onNameUpdate;
			DispatchNotif(fillNotif);		
		}

		private void onNameUpdate(Notif n){
			updatePos();
		}

		private void updatePos(){

			// The name ends 5 scaled units from the bar's right edge, and the pen sits 10 units to
			// its left, so a longer name pushes the pen further left.
			txt.X=bg.Width-txt.Width-MobiDisplay.Get(5);
			pen.X=txt.X-pen.Width-MobiDisplay.Get(10);

		}

		private void onNavBack(Notif n){
			DispatchNotif(new SetStateNotif("NTF_CMD_SET_STATE","main"));
		}

		public override void Destroy(){
			
			bg.RemoveNotifListener(TouchNotif.UP, onBgUp);

			// The pen is destroyed directly, which also covers visit mode, where it was never
			// added as a child.
			pen.Destroy();			
			base.Destroy();
		}


	}
}

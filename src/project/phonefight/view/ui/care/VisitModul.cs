/*
 * Builds the visit panel for a distant mobi. Its background is a transition shape joined to an
 * expandable bar, and it holds a two-by-two grid of buttons for an energy gift, a surprise gift, a
 * fight and a message. One ACTIVATE listener on the module itself handles all four buttons by
 * comparing each notification's target. It dispatches a MobiDistantActionNotif carrying the ID
 * taken from the shared CareUIParam.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using UnityEngine;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.care
{
	public class VisitModul:Container
	{	
		public Container bg;
		public ExpandableBar bgExp;
		
		public Shape bgTrans;

		protected MobiBt btFight;
		protected MobiBt btMessage;
		
		protected MobiBt btEnergy;
		protected MobiBt btSurprise;
		
		private CareUIParam uiParam;
		
		/// <summary>
		/// Field initializers run before the constructor body, so the spacing is set before the
		/// grid is laid out.
		/// </summary>
		protected float btSpacing=MobiDisplay.Get(20);

		protected Container btContainer;

	

		public VisitModul(CareUIParam uip){

			Name="VisitModul";

			uiParam=uip;
			this.bg=Pools.Container.Create();
			AddChild(bg);				
		
			bgTrans=Pools.Shape.Create("care_needs_needs_bg_transition");			
			bg.AddChild(bgTrans);
		
			bgExp=new ExpandableBar(Color.white,MobiDisplay.Get(370),"care_needs_needs_bg_ending",ExpandableBar.ExpandableBarEndingSide.Right);
		
			bg.AddChild(bgExp);

			UDisplay.juxt(bgExp,bgTrans,DisplayAlign.Right);

			btContainer=Pools.Container.Create();
			btContainer.Name="btContainer";
			
			// In the first row, energy sits at the origin and surprise sits one energy width plus
			// btSpacing to its right. The second row starts at energy's height with no gap: fight
			// sits under energy and message under surprise.
			btEnergy=new MobiBt("care_visit_bt_energy");	
			btContainer.AddChild(btEnergy);
			
			
			btSurprise=new MobiBt("care_visit_bt_surprise");		
			btContainer.AddChild(btSurprise);
			btSurprise.X=btEnergy.X+btEnergy.Width+btSpacing;
			
			btFight=new MobiBt("care_visit_bt_fight");			
			btContainer.AddChild(btFight);
			btFight.Y=btEnergy.Y+btEnergy.Height;
			
			btMessage=new MobiBt("care_visit_bt_message");			
			btContainer.AddChild(btMessage);			
			btMessage.X=btSurprise.X;
			btMessage.Y=btFight.Y;				
	
			AddChild(btContainer);
			
			
			
			//bt as button
			AddNotifListener (BtNotif.ACTIVATE, onBtActivate);
			
			
			
			// The arguments to Pos are read after align has run, so the grid is first centred on
			// the background and then moved 16 scaled units right and 16 down.
			UDisplay.align(btContainer,bg, DisplayAlign.Center).Pos(btContainer.X+MobiDisplay.Get(16),btContainer.Y+MobiDisplay.Get(16));
			
			
			
		}
		
		private void onBtActivate (Notif n)
		{
			// The ID is read from uiParam at the moment of dispatch. A target that matches none of
			// the four buttons dispatches nothing.
			if (n.Target == btEnergy)
				DispatchNotif (new MobiDistantActionNotif ("mobiDistantActionNotifGiftEnergy", uiParam.MobiID));
			if (n.Target == btSurprise)
				DispatchNotif (new MobiDistantActionNotif ("mobiDistantActionNotifGiftSurprise", uiParam.MobiID));
			if (n.Target == btFight)
				DispatchNotif (new MobiDistantActionNotif ("mobiDistantActionNotifFight", uiParam.MobiID));
			if (n.Target == btMessage)
				DispatchNotif (new MobiDistantActionNotif ("mobiDistantActionNotifMessage", uiParam.MobiID));
		}



	}

}

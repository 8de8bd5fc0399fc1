/*
 * Builds the header piece of a PopupNEC: a background sprite placed 600 scaled units down and an
 * icon centred on it. The icon is chosen by the price type in the param. It first takes the same
 * sprite as the background and is switched only for the three price types it recognises.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.user.dto;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.utils ;
using com.nordevo.fw.unity.utils ;
using com.nordevo.fw.unity.collections.pools ;
using com.nordevo.fw.unity.view.display ;
using com.nordevo.fw.unity.file ;
using com.nordevo.fw.unity.view ;
using com.nordevo.fw.unity.view.display.materials;
using UnityEngine;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.view.ui.popup ;
using com.nordevo.project.phonefight.view.shared ;

namespace com.nordevo.project.phonefight.view.ui.popup {
	public class NECHeader : Container
	{
		public Shape bg;
		public Shape icon;
		
		public NECHeader(PopupNECParam param) 
		{
			//bg and icon
			bg 			= Pools.Shape.Create();
			bg.SetSpriteIDAndAssetID("popup_nec_header","nec");
			bg.Y = MobiDisplay.Get (600);
			AddChild(bg);
			
			icon 		= Pools.Shape.Create();
			icon.SetSpriteIDAndAssetID("popup_nec_header","nec");
			// These are exact string matches, so any other PriceType, including null, leaves the
			// icon with the background sprite.
			if(param.PriceType == "state.WeakCurrency")
			{
				icon.SetSpriteIDAndAssetID("popup_nec_header_coin","nec");	
			}
			
			if(param.PriceType == "state.StrongCurrency")
			{
				icon.SetSpriteIDAndAssetID("popup_nec_header_sim","nec");	
			}
			
			if(param.PriceType == "state.ActionNRJ")
			{
				icon.SetSpriteIDAndAssetID("popup_nec_header_energy","nec");	
			}
			
			// Centring happens after the sprite is chosen, so the icon's final size is the one
			// used.
			UDisplay.align (icon, bg, DisplayAlign.Center);
			
			AddChild(icon);
		}

		public override void Destroy ()
		{
			if(bg != null)
			{
				bg.Destroy();
			}
			if(icon != null)
			{
				icon.Destroy();
			}
			base.Destroy ();
		}
	}	
}

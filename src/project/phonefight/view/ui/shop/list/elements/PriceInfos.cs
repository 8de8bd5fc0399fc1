/*
 * Builds a shop row's buy button from a button background, a price displayer and a promo badge.
 * All of these are laid out to the left of the container's origin, so the owner right-aligns it by
 * setting X. Setting ItemDto triggers the layout, and Bg exposes the button so the row can listen
 * for activation.
 */
using System.IO;

using UnityEngine;
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.view.ui.shop.list.elements
{
	public class PriceInfos:Container
	{		
		private MobiBt bg;
		private Container cntContent;	
		private PriceDisplayer pd;
		private PriceInfosBullet bullet;
		private IShopItem itemDto;

	
		public PriceInfos ():base()
		{
			initBg();
			
			cntContent = Pools.Container.Create();
			AddChild(cntContent);
			
			pd = new PriceDisplayer();
			pd.icon.ForcedZValue = -811;
			pd.name.ForcedZValue = -750;
			cntContent.AddChild(pd);
			
			bullet = new PriceInfosBullet();
			AddChild(bullet);
			bullet.ForcedZValue = -860;
			
			cntContent.X = -MobiDisplay.Get(5);
			cntContent.Y = MobiDisplay.Get(13);
		}	
		

		public MobiBt Bg
		{
			get
			{
				return  bg;
			}
		}
		
		private void initBg()
		{
			bg = new MobiBt("shop_buy_bt");
			AddChild(bg);
			bg.ForcedZValue = -630;
		}

		/// <summary>
		/// Order matters: the price displayer is sized after its item is set, the button is then
		/// placed to cover cntContent, and the badge follows the displayer. For example, with
		/// MobiDisplay.Get(30) at 30 and cntContent 200 wide, bg.X is -230.
		/// </summary>
		private void update ()
		{
			pd.Purchasable = itemDto;		
			pd.X = -pd.Width- MobiDisplay.Get(5);		
			bg.X = -MobiDisplay.Get(30) - cntContent.Width;		
			bullet.Update(itemDto);
			bullet.Y = pd.Y+MobiDisplay.Get(16);
			bullet.X = pd.X - bullet.Width/2f - MobiDisplay.Get(14);
		}
		
		public override void Destroy()
		{
			if (bullet != null)
			{
				bullet.Destroy();
				bullet = null;
			}
			
			base.Destroy();
		}

		public IShopItem ItemDto
		{
			get
			{
				return  itemDto;
			}
			set
			{
				itemDto = value;
				update();
			}
		}
	}
}

/*
 * Shows a promotional percentage badge next to a price, or hides it when there is no promotion.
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
	public class PriceInfosBullet:CenteredContent
	{		
		
		protected Shape bullet;
		
		public PriceInfosBullet ():base()
		{
			bullet = Pools.Shape.Create();
			AddChild(bullet);
		}
		
		/// <summary>
		/// The badge appears only when the item is a promo and the computed percent is above zero.
		/// The asset id is built from that number, so 20 gives smartfooter_bullet_promo_20; every
		/// other case removes the shape.
		/// </summary>
		public void Update (IPurchasable purchase)
		{
			if (purchase.IsPromo)
			{
				int val = PurchaseUtilities.GetPromoPercent(purchase);
				if (val > 0)
				{
					bullet.AssetId = "smartfooter_bullet_promo_"+val;
					AddChild(bullet);
					
					return ;
				}
			}	
			RemoveChild(bullet);
		}


		public override void Destroy ()
		{	
			if (bullet != null)
			{
				bullet.Destroy();
				bullet = null;
			}			
			base.Destroy ();
		}
	}
}

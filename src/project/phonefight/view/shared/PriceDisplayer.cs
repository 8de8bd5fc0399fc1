/*
 * Shows a price as an icon followed by its name text. A price, or a purchasable's promo price when
 * IsPromo is set, becomes a name and picto through PurchaseUtilities. The Name and Icon setters
 * add or remove each child depending on null, then lay the name out to the right of the icon.
 */
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.@file;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.purchase;

namespace com.nordevo.project.phonefight.view.shared
{
	public class PriceDisplayer : Container
	{

		public Shape icon;
		public TextField name;

		public PriceDisplayer()
		{
			init(null);
		}

		public PriceDisplayer( IPrice price )
		{
			init(price);
		}

		public PriceDisplayer( IPurchasable purchasable )
		{
			// init creates the children first, so the Purchasable setter has fields to fill.
			init(null);
			Purchasable = purchasable;
		}

		private void init( IPrice price )
		{
			name = Pools.TextField.Create("font_tekton_38");
			AddChild(name);

			icon = Pools.Shape.Create();
			AddChild(icon);

			if (price != null) {
				Price = price;
			}
		}

		public void redraw()
		{
			draw ();
		}

		/// <summary>
		/// Detaches both children and empties the text; a later Price, Name or Icon set re-adds
		/// them.
		/// </summary>
		public void reset()
		{
			RemoveChild(name);
			RemoveChild(icon);
			name.Text = string.Empty;
		}

		private void draw()
		{
			// Places the name to the right of the icon, then adds a further 6 scaled units as a
			// gap.
			UDisplay.juxt( icon, name, DisplayAlign.Right).X += MobiDisplay.Get( 6 );
		}

		public override void Destroy ()
		{
			name.Destroy();
			icon.Destroy();
			base.Destroy ();
		}

		public IPrice Price
		{
			set
			{
				if (value != null)
				{
					Name=PurchaseUtilities.GetPriceName(value);
					Icon=PurchaseUtilities.GetPricePicto(value);

				} else
				{
					// A null price hides both parts rather than leaving the previous values on
					// screen.
					Name=null;
					Icon = null;
				}


			}
		}

		public IPurchasable Purchasable
		{
			set
			{
				// A null purchasable leaves the current display unchanged.
				if (value != null)
				{
					if(value.IsPromo)
					{
						Price=value.PromoPrice;
					} else
					{
						Price=value.Price;
					}
				}
			}
		}

		public string Name
		{
			set
			{
				if (value != null)
				{
					name.Text = value;
					AddChild(name);
				} else{
					RemoveChild(name);
				}

				redraw();
			}
		}

		public SpriteAssetID Icon
		{
			set
			{
				if (value != null)
				{
					icon.SpriteAssetID = value;
					AddChild(icon);
				}
				else{
					RemoveChild(icon);
				}

				redraw();
			}
		}

	}
}

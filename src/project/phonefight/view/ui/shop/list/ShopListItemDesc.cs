/*
 * Extends the shop row with a DescInfos text block near the top of the content area that shows the
 * item's subtitle.
 */
using UnityEngine;
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;

using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.shop.list.elements;
using com.nordevo.project.phonefight.notif;

namespace com.nordevo.project.phonefight.view.ui.shop.list
{
	public class ShopListItemDesc : ShopListItem
	{	

		private DescInfos descInfos;

		public ShopListItemDesc ()
		{
			descInfos = new DescInfos();
			descInfos.X = MobiDisplay.Get(130);			
			descInfos.Y = MobiDisplay.Get(5);			
			AddChild(descInfos);
		}

		protected	override	void updateData ()
		{
			// The base call must come first, because it assigns itemDto from the row data that the
			// next line reads.
			base.updateData();
			descInfos.Text = itemDto.Subtitle;
		}
	}
}

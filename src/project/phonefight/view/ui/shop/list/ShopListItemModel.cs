/*
 * Holds a name, four integer stats and a price as public fields, with no behaviour of its own.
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

namespace com.nordevo.project.phonefight.view.ui.shop.list
{
	public class ShopListItemModel 
	{	
		
		public string Name;
		public int Str;
		public int Res;
		public int Dex;
		public int Intel;
		public int Price;
		/// <summary>
		/// The constructor fills only the name and the four stats; Price keeps its default of 0
		/// until it is set directly.
		/// </summary>
		public ShopListItemModel(string name, int str, int res, int dex, int intel)
		{
			Name = name;
			Str = str;
			Res = res;
			Dex = dex;
			Intel = intel;
		}
	}
}

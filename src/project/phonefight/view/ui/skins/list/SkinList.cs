/*
 * Lists the owned skins of one category ("part") in a horizontal scroller. The scroller sits over
 * a white band with a separator on top, and a foreground machine shape is added after it. grabData
 * copies the skin manager's owned items for the current part into an ArrayList for the scroller.
 * It also keeps that list in skinItems, which Close uses to clear each item's IsNew flag. Update
 * rebuilds the scroller data.
 */
using System.Collections;
using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.geom;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.model.missions;
using com.nordevo.project.phonefight.model.skins;
using com.nordevo.project.phonefight.model.purchase;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.view.shared;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.skins.list
{
    public class SkinList : Container
    {
        private string part;
        Container bg;
        Shape fg;
        Shape bgShape;
        Shape bgSeparator ;
        ScrollerH scroll;
        
        List<SkinItem> skinItems;
        Scroller scroller;
		
		/**
		 * Constructor
		 */
		public SkinList(string part) : base()
		{
            this.part = part;  
            init();
		}
		
		/**
		 * Life Cycle
		 */
		private void init()
		{
		    // The children are added in this order: background, then scroller, then foreground.
		    initBg();
		    initScroll();
		    initFg();
		}
		
		private void initBg()
		{
		    bg = Pools.Container.Create();
		    // The background container is raised by MobiDisplay.Get(40) relative to the list.
		    bg.Y = MobiDisplay.Get(-40);
		    
		    AddChild(bg);
		    bgShape = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MainScene.WIDTH, MobiDisplay.Get(210));
		    bg.AddChild(bgShape);
		    
		    bgSeparator = Pools.Shape.Create("smartfooter_top_separator");
		    // The separator is placed against the top edge of the white band.
		    UDisplay.juxt(bgSeparator, bgShape, DisplayAlign.Top);
		    bg.AddChild(bgSeparator);
		}
		
		private void initScroll()
		{
		    ArrayList items = grabData();
		    
		    // The scroller builds its entries as SkinScrollerItem from the ArrayList assigned to
		    // Data.
		    scroller = new ScrollerH(new Vector2(MobiDisplay.Get(475f), MobiDisplay.Get(170f)), MobiDisplay.Get(146), 10, typeof(SkinScrollerItem));
		    
		    scroller.X = MobiDisplay.Get(162);
		    scroller.Y = MobiDisplay.Get(10);
		    
		    AddChild(scroller);
		    scroller.Data = items;
		}
		
		private void initFg()
		{
		    fg = Pools.Shape.Create("skin_machine_bg");
		    AddChild(fg);
		}
		
		
		
		
		
		/**
		 * Private Functions
		 */
		 
		private ArrayList grabData()
		{
		    ArrayList arr = new ArrayList();
		    
		    // The manager's list is kept, not the copy, so Close flags exactly the items shown by
		    // the last grabData.
		    skinItems = MainScene.Scene.SkinManager.GetSkinItemsForCateg(part, SkinManager.Filter.Owned);
                
            int length = skinItems.Count;
            // The items are copied one by one because the scroller takes an ArrayList; an empty
            // category gives an empty list.
            for (int i = 0; i < length; i++)
            {
                arr.Add(skinItems[i]);
            }
            
		    return arr;
		}
		
		private void onPart()
		{
		}
		
		
		
		
		
		/**
		 * Public functions
		 */
		 public void Close()
		 {
             // IsNew is cleared on every item last loaded; an empty list does nothing.
             if(skinItems != null)
             {
                foreach(SkinItem skinItem in skinItems)
                {
                    skinItem.IsNew = false;
                }
            }
         }


         public void Show()
		 {
		 }
		 
		 public void Update()
		 {
    		    // The data is re-read for whatever part is current, replacing the previous items
    		    // and skinItems.
    		    scroller.Data = grabData();
		 }
		
		/**
		 * Accessors
		 */
		public string Part
		{
		    get {return part;}
		    set 
		    {
		        // The setter stores the part and calls onPart. The scroller's items follow the new
		        // part only after the next Update.
		        part = value; 
		        onPart();
		    }
		}
	}
}

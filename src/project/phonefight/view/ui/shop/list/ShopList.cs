/*
 * Shows a category's shop items in one vertical scroller. The scroller is built on the first call
 * and reused afterwards, getting fresh data and a fresh item type on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components.scrolls;

namespace com.nordevo.project.phonefight.view.ui.shop.list
{
    public class ShopList : Container
    {
        //scroller
        private ScrollerV scroller;

        //props
        private List<IShopItem> shopItems;

        //constructor

        public ShopList()
        {

        }

        public void CreateNewList(List<IShopItem> shopItems, Type typeItem)
        {
            ArrayList dataArr = new ArrayList();
            // Copies the items into an ArrayList, the form the scroller's Data takes. A null list
            // throws here.
            for (int i = 0, len = shopItems.Count; i < len; i++)
            {
                dataArr.Add(shopItems[i]);
            }

            // The scroll area and row sizes are fixed when the scroller is first built. Later
            // calls change only its data, item type and position.
            if (scroller == null)
            {
                Vector2 scrollArea = new Vector2(MobiDisplay.Get(634),MobiDisplay.Get(495));
                scroller = new ScrollerV(scrollArea, MobiDisplay.Get(133), MobiDisplay.Get(5), typeItem);
            }
            scroller.X = MobiDisplay.Get(6);
            scroller.Y = MobiDisplay.Get(607);
            scroller.Data = dataArr;
            scroller.ScrollerItemType = typeItem;
            AddChild(scroller);
        }

    }
}

/*
 * Shows four equipment slots in a full-width white band 160 display units high, and adds a
 * transparent lock cover on Lock(true). It listens on itself for ItemDisplayer_click_change, takes
 * the clicked item from the notification's Target, and keeps that item marked as selected. update
 * refreshes each item from the current Mobi state.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.utils;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.shared
{
	public class EquipmentDisplayer : Container
	{
	
		public enum EquipmentDisplayMode
		{
			Static,
			Changeable
		}
		
		private EquipmentDisplayMode displayMode;
		
		public Shape bg;
		private SimpleLockCover lockCover;

		public EquipmentDisplayer(EquipmentDisplayMode dm)
		{
			displayMode = dm;
			
			bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.WHITE), MainScene.WIDTH, MobiDisplay.Get(160f));
			AddChild(bg);

			lockCover = new SimpleLockCover (MainScene.WIDTH, MobiDisplay.Get(160f));
			lockCover.Alpha = 0;

			items = new List<EquipmentItem>();
			for (int i = 0; i < 4; i++)
			{
				EquipmentItem ei = new EquipmentItem(i, displayMode);
				// Centres item i in the i-th quarter of the band: for a band 640 wide, the centres
				// are at 80, 240, 400 and 560.
				ei.X = bg.Width / 4f * (i + 0.5f) - ei.Width / 2f;
				ei.Y = bg.Height / 2 - ei.Height / 2;
				items.Add(ei);
				AddChild(ei);
			}

			AddNotifListener("ItemDisplayer_click_change", onItemClickChange);

			update();
		}
		
		/// <summary>
		/// Clears the previous selection before marking the clicked item, so at most one item shows
		/// as selected.
		/// </summary>
		private void onItemClickChange(Notif n)
		{
			DebugUtils.Channel("bugJordan").LogError("EquipmentDisplayMode onItemClickChange");
			EquipmentItem item = n.Target as EquipmentItem;
			if (selectedItem != null) {
				selectedItem.IsSelected = false;
			}
			selectedItem = item;
			selectedItem.IsSelected = true;
		}

		protected List<EquipmentItem> items;
		protected EquipmentItem selectedItem;

		public virtual void update()
		{
			DebugUtils.Channel("bugJordan").LogError("EquipmentDisplayMode Update");
			for (int i = 0; i < 4; i++)
			{
				items[i].update();
			}
		}

		public void Lock(bool isLocked)
		{
			if (isLocked)
				AddChild(lockCover);
			else
				RemoveChild(lockCover);
		}

		public override void Destroy ()
		{
			DebugUtils.Channel("bugJordan").LogError("EquipmentDisplayMode Destroy");
			for (int i = 0; i < 4; i++)
			{
				EquipmentItem ei = items[i];
				ei.Destroy();
			}		
			RemoveNotifListener("ItemDisplayer_click_change", onItemClickChange);
			lockCover.Destroy();
			bg.Destroy();
			base.Destroy ();
		}
	}
}

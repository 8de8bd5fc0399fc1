/*
 * Pairs an item ID with the sprite asset ID a wheel menu item displays.
 */
using UnityEngine;

namespace com.nordevo.project.phonefight.view.shared
{
	public class WheelMenuData
	{
		public string ID;
		public string SpriteID;

		public WheelMenuData(string id, string spriteID)
		{
			ID = id;
			SpriteID = spriteID;
		}
	}
}

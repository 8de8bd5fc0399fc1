/*
 * Draws a strip of four stat columns, each an icon followed by a value, over a background split by
 * three separators. The constructor builds the background, a content container and the fixed icon
 * and text pairs, which iconsByStat and tfByIcon link by stat property id. Assigning Data calls
 * Update, which resets every value to "0", overlays the values from the GainLoss list and then
 * rebuilds the column layout.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using com.nordevo.fw.unity;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.shop.list.elements
{
	public class StatsInfos :Container
	{
		
		private Container bg;
		private Container cnt;
		/// <summary>
		/// Three separators, one between each pair of the four columns.
		/// </summary>
		private List<Shape> separators;


		private Shape iconStr;
		private Shape iconRes;
		private Shape iconDex;
		private Shape iconIntel;
		
		private TextField tfStr;
		private TextField tfRes;
		private TextField tfDex;
		private TextField tfIntel;
		
		/// <summary>
		/// Maps each displayed stat property id to its icon; only the keys in this map are ever
		/// shown.
		/// </summary>
		private Dictionary<string, Shape> iconsByStat;
		/// <summary>
		/// Scratch table of the text shown for each stat id, refilled on each Update.
		/// </summary>
		private Dictionary<string, string> tmpDatas;
		private Dictionary<Shape, TextField> tfByIcon;
		private List<GainLoss> data;
		
		public StatsInfos ():base()
		{
			initBackground	();
			initContainer();
			initIconsAndTf();
		}

		private void initBackground ()
		{
			bg = Pools.Container.Create();			
			AddChild(bg);

			Shape sideBg = Pools.Shape.Create("shop_stats_bg");
			sideBg.ForcedZValue = -500;
			bg.AddChild(sideBg);

			Shape bkg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREY_243), MobiDisplay.Get(373), MobiDisplay.Get(58));
			bkg.X = sideBg.Width;
			bg.ForcedZValue=-490;
			bg.AddChild(bkg);
			
			
			separators = new List<Shape>();
			Shape line;
			int lineX = MobiDisplay.Get(99);
			// Separators land at 99, 198 and 297 scaled units, matching the column pitch that
			// Update uses.
			for	(int i = 0; i < 3; i++)
			{
				line = Pools.Shape.Create("shop_itemstats_separator");
				line.X = lineX;
				line.ForcedZValue = -500;
				bg.AddChild(line);
				separators.Add (line);
				lineX += MobiDisplay.Get(99);
			}
		}
		
		private void initContainer ()
		{
			cnt = Pools.Container.Create();
			cnt.ForcedZValue = -500;
			AddChild(cnt);
		}
		
		private void initIconsAndTf ()
		{
			iconStr = Pools.Shape.Create("shop_itemstats_icon_attack");
			iconStr.ForcedZValue = -501;
			
			iconRes = Pools.Shape.Create("shop_itemstats_icon_defense");
			iconRes.ForcedZValue = -501;
			
			iconDex = Pools.Shape.Create("shop_itemstats_icon_agility");
			iconDex.ForcedZValue = -501;
			
			iconIntel = Pools.Shape.Create("shop_itemstats_icon_intel");
			iconIntel.ForcedZValue = -501;
			
			tfStr = Pools.TextField.Create("font_tekton_25");
			tfStr.ForcedZValue = -700;
			
			tfRes = Pools.TextField.Create("font_tekton_25");
			tfRes.ForcedZValue = -700;
			
			tfDex = Pools.TextField.Create("font_tekton_25");
			tfDex.ForcedZValue = -700;
			
			tfIntel = Pools.TextField.Create("font_tekton_25");
			tfIntel.ForcedZValue = -700;
			
			tfByIcon = new Dictionary<Shape, TextField>();
			
			tfByIcon.Add(iconStr, tfStr);
			tfByIcon.Add(iconRes, tfRes);
			tfByIcon.Add(iconDex, tfDex);
			tfByIcon.Add(iconIntel, tfIntel);
			
			
			iconsByStat = new Dictionary<string, Shape>();
			
			iconsByStat["state.RealPower"] = iconStr;
			iconsByStat["state.RealResistance"] = iconRes;
			iconsByStat["state.RealAgility"] = iconDex;
			iconsByStat["state.RealIntelligence"] = iconIntel;		
			
			tmpDatas = new Dictionary<string, string>();
			
			tmpDatas.Add("state.RealPower", "0");
			tmpDatas.Add("state.RealResistance", "0");
			tmpDatas.Add("state.RealAgility", "0");
			tmpDatas.Add("state.RealIntelligence", "0");
		}
		
		public void Update ()
		{	
			cnt.RemoveChildren();
			
			int curX = 0;
			int curNumChildren = 0;
			
			Shape icon;
			TextField tf;
				
			// Update needs Data to have been set first, because it reads data.Count.
			int len =data.Count;
			// Values are reset to "0" so that stats missing from the new data do not keep an
			// earlier item's value.
			tmpDatas["state.RealPower"] = "0";
			tmpDatas["state.RealResistance"] = "0";
			tmpDatas["state.RealAgility"] = "0";
			tmpDatas["state.RealIntelligence"] = "0";
			for	(int i = 0; i < len; i++)
			{
				// Entries are matched by TargetPropId. A later entry with the same id overwrites
				// an earlier one, and an id not listed in iconsByStat is stored but never
				// displayed.
				tmpDatas[data[i].TargetPropId] = data[i].Label;
				MainAlsarex.Debug(data[i].TargetPropId+":"+data[i].Label);
			}
		
			int index = 0;
			// Columns follow the enumeration order of iconsByStat, and curX advances by 99 scaled
			// units per column.
			foreach (KeyValuePair<string, Shape> entry in iconsByStat) 
			{
				icon = iconsByStat[entry.Key];

				// The first icon sits 15 units in and each later one sits 10 units past its column
				// start. With unscaled units the icons land at 15, 109, 208 and 307, each just
				// right of a separator.
				icon.X = index == 0? MobiDisplay.Get(15) : curX+ MobiDisplay.Get(10);
				// Centres the icon vertically in the 58-unit band of the grey fill; the int cast
				// drops the fraction.
				icon.Y = (int)((MobiDisplay.Get(58)-icon.Height)*0.5f);
				cnt.AddChild(icon);
				
				tf = tfByIcon[icon];
				tf.Text = tmpDatas[entry.Key];
				MainAlsarex.Debug(entry.Key+" : "+tmpDatas[entry.Key]);
				// The value text starts 16 units to the right of its icon.
				tf.X = icon.X+icon.Width+MobiDisplay.Get(16);
				tf.Y = (int)((MobiDisplay.Get(58)-tf.Height)*0.5f);
				cnt.AddChild(tf);
				
				// Only the first three columns re-attach a separator, since there are only three.
				if (index < 3)
				{
					bg.AddChild(separators[index]);					
				}
				
				curX += MobiDisplay.Get(99);
				curNumChildren++;
				index++;
			}
		}

		public List<GainLoss> Data
		{
			get
			{
				return  data;
			}
			set
			{
				data = value;
				Update();
			}
		}
		
		public override void Destroy ()
		{
			iconStr.Destroy();
			iconIntel.Destroy();
			iconDex.Destroy();
			iconRes.Destroy();
			
			tfStr.Destroy();
			tfIntel.Destroy();
			tfDex.Destroy();
			tfRes.Destroy();
			
			// Null entries are skipped; the list is the one filled in initBackground.
			if (separators != null)
			{
				int len = separators.Count;			
				Shape separator = null;				
				
				for	(int i = 0; i < len; i++)
				{			
					separator = separators[i];
					if (separator != null)
					{
						separator.Destroy();
					}
				}
			}
			base.Destroy();
		}
	}
}

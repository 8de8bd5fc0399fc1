/*
 * Extends the shop row with a second line that shows either the item's subtitle or its stat
 * effects, plus a small row of icons marking a family and a special effect. After base.updateData
 * assigns itemDto, each of the three update steps decides again what is visible. The family step
 * must run before the special-effect step, which checks whether the family icon is attached to
 * work out its own position.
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
using com.nordevo.project.phonefight.model.shop;
using com.nordevo.project.phonefight.model.item.dto;
using com.nordevo.project.phonefight.view.components.scrolls;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.ui.shop.list.elements;

namespace com.nordevo.project.phonefight.view.ui.shop.list
{
	public class ShopListItemStats : ShopListItem
		{		
			private StatsInfos statsInfos;
			private Container cntIcons;
			private Shape iconFamily;
			private Shape iconSpecialEffect;
			private TextField tfSub;
			
			public ShopListItemStats ():base()
			{		
				statsInfos = new StatsInfos();
				statsInfos.X = MainScene.WIDTH - statsInfos.Width;
				statsInfos.Y = MobiDisplay.Get(5);
				AddChild(statsInfos);
				
				// Created here but added to the row only when the item has a subtitle.
				tfSub = Pools.TextField.Create("font_tekton_25");
				tfSub.ForcedZValue = -700;
				
				initIcons();
				
			
			}

			private void initIcons()
			{
				cntIcons = Pools.Container.Create();
				cntIcons.X = MobiDisplay.Get(130);
				AddChild(cntIcons);

				iconFamily = Pools.Shape.Create("shop_icon_collection");
				iconFamily.ForcedZValue = -500;
				iconSpecialEffect = Pools.Shape.Create("shop_icon_specialeffect");
				// Default position after the family icon with a three-unit gap;
				// updateSpecialEffectInfo recomputes it for each item.
				iconSpecialEffect.X = iconFamily.Width + MobiDisplay.Get(3);
				iconSpecialEffect.ForcedZValue= -500;
			}

			protected	override	void updateData ()
			{	
				base.updateData();

				updateStatsInfos();
				updateFamilyInfo();
				updateSpecialEffectInfo();
			}	
			

			
			private void updateStatsInfos()
			{			
				// Both candidates are removed first, so a recycled row never keeps the previous
				// item's line.
				RemoveChild(statsInfos);
				RemoveChild(tfSub);
				if (itemDto.Subtitle!=null && itemDto.Subtitle != string.Empty)
				{
					tfSub.Text = itemDto.Subtitle;
					tfSub.X =  MobiDisplay.Get(140);
					tfSub.Y = MobiDisplay.Get(40);
					AddChild(tfSub);

				}
				else if (itemDto is ItemDto && ((ItemDto)itemDto).UseEffects != null && ((ItemDto)itemDto).UseEffects.Count > 0)
				{
					statsInfos.Data = ((ItemDto)itemDto).UseEffects;

					if (!(itemDto as ItemDto).IsLocked)
					{
						AddChild(statsInfos);	
					}
				}			
			}

			private void updateFamilyInfo ()
			{
				if (!(itemDto is ItemDto) || ((ItemDto)itemDto).FamiliyId == null || ((ItemDto)itemDto).FamiliyId == string.Empty)
				{
					cntIcons.RemoveChild(iconFamily);
				}
				else
				{
					cntIcons.AddChild(iconFamily);
				}
			}

			private void updateSpecialEffectInfo ()
			{
				if (itemDto is ItemDto && ((ItemDto)itemDto).HasSpecialEffect)
				{
					// When the family icon is absent its Parent is null and the special-effect
					// icon moves to X 0; otherwise it follows the family icon.
					iconSpecialEffect.X = iconFamily.Parent==null ? 0 : iconFamily.Width + MobiDisplay.Get(3);
					cntIcons.AddChild(iconSpecialEffect);
				}
				else
				{
					cntIcons.RemoveChild(iconSpecialEffect);
				}
			}

			public override void Destroy ()
			{
				tfSub.Destroy();
				statsInfos.Destroy();
				iconSpecialEffect.Destroy();
				iconFamily.Destroy();
				base.Destroy ();
			}
	}
}

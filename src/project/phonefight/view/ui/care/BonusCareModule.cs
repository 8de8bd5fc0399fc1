/*
 * Builds the care-bonus panel from a background, a vertical bar and a gauge bubble, all driven by
 * CareBonusMultiplier on the mobi state held by MainScene. BonusCareModul stacks the three
 * children, and its update forwards to the gauge and then the bar. Each of those re-reads the
 * multiplier itself rather than receiving it. The bar shows one of four pooled shapes by
 * flattening all of them and restoring only the one that matches. The gauge swaps the mobi icon
 * asset and the percentage text, then recentres the bubble contents to the sizes that result.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.care;
using com.nordevo.project.phonefight.model.user;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.shared;
using com.nordevo.project.phonefight.view.ui.actioncarelist;
using com.nordevo.project.phonefight.view.ui.awakening;
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using UnityEngine;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.ui.care
{
	public class BonusCareModul : Container
	{
		public Shape bg;
		public BonusCareColorBar colorBar;
		public BonusCareGauge gauge;

		public BonusCareModul()
		{
			this.bg = Pools.Shape.Create("care_needs_bonuscare_bg");
			colorBar = new BonusCareColorBar();
			// ForcedZValue fixes the bar's depth, and its value relative to the gauge's parts
			// (-600 to -800) decides which of them draws over which.
			colorBar.ForcedZValue = -500;
			gauge = new BonusCareGauge();

			AddChild(this.bg);
			AddChild(colorBar);
			AddChild(gauge);

			colorBar.X = MobiDisplay.Get(25);

			// One refresh at the end of construction makes the bar and gauge match the current
			// multiplier at once; later changes need an explicit update call.
			update();
		}

		public void update()
		{
			gauge.update();
			colorBar.update();
		}
	}

	public class BonusCareColorBar : Container
	{
		public Shape needsBarRed;
		public Shape needsBarOrange;
		public Shape needsBarGreen;
		public Shape needsBarBlue;

		public BonusCareColorBar()
		{
			float barWidth = MobiDisplay.Get(26);
			float barHeight = MobiDisplay.Get(204);
			needsBarRed = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.RED), barWidth, barHeight);
			needsBarOrange = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.ORANGE), barWidth, barHeight);
			needsBarGreen = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.ORANGE), barWidth, barHeight);
			needsBarBlue = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREEN), barWidth, barHeight);
			AddChild(needsBarRed);
			AddChild(needsBarOrange);
			AddChild(needsBarGreen);
			AddChild(needsBarBlue);
		}

		public void update()
		{
			// All four shapes are flattened first so that at most one stays visible. A multiplier
			// outside 0 to 3 matches no case and leaves the bar fully hidden.
			needsBarRed.ScaleY = 0f;
			needsBarOrange.ScaleY = 0f;
			needsBarGreen.ScaleY = 0f;
			needsBarBlue.ScaleY = 0f;
			int careBonus = MainScene.Scene.MobiManager.MobiState.CareBonusMultiplier;
			DebugUtils.LOG("Care bonus : " + careBonus);
			// Each higher multiplier shows the next shape and gives it a taller height. For
			// example, a multiplier of 2 shows needsBarGreen with Height MobiDisplay.Get(150).
			switch (careBonus)
			{
				case 0:
					needsBarRed.ScaleY = 1f;
					needsBarRed.Height = MobiDisplay.Get(50);
					break;
				case 1:
					needsBarOrange.ScaleY = 1f;
					needsBarOrange.Height = MobiDisplay.Get(100); ;
					break;
				case 2:
					needsBarGreen.ScaleY = 1f;
					needsBarGreen.Height = MobiDisplay.Get(150); ;
					break;
				case 3:
					needsBarBlue.ScaleY = 1f;
					needsBarBlue.Height = MobiDisplay.Get(200); ;
					break;
			}
		}
	}

	public class BonusCareGauge : Container
	{
		public Container mobiContainer;
		public Container bonuscareBubble;
		public Shape needsBarFG;
		public Shape bonuscareBubbleBG;
		public Shape mobi;
		public TextField txtBonuscare;

		public BonusCareGauge()
		{
			needsBarFG = Pools.Shape.Create("care_bonuscare_fg");
			needsBarFG.ForcedZValue = -600;
			AddChild(needsBarFG);

			bonuscareBubble = Pools.Container.Create();
			bonuscareBubbleBG = Pools.Shape.Create("care_bonus_care_bubble");
			bonuscareBubbleBG.ForcedZValue = -700;
			mobi = Pools.Shape.Create();
			mobi.ForcedZValue = -703;

			mobiContainer = Pools.Container.Create();
			txtBonuscare = Pools.TextField.Create("font_tekton_25");
			txtBonuscare.ForcedZValue = -800;

			mobiContainer.AddChild(mobi);
			bonuscareBubble.AddChild(bonuscareBubbleBG);
			bonuscareBubble.AddChild(mobiContainer);
			bonuscareBubble.AddChild(txtBonuscare);
			AddChild(bonuscareBubble);

			// The gauge refreshes itself once here, so the bubble is filled and positioned before
			// its first display.
			update();
		}

		public void update()
		{
			int careBonus = MainScene.Scene.MobiManager.MobiState.CareBonusMultiplier;
			// Multipliers 0 to 3 pick the icon asset and the label; for example, 3 gives
			// shared_icon_mobi_75p and "100%". Any other value keeps the previous asset and text
			// but still runs the layout below.
			switch (careBonus)
			{
				case 0:
					mobi.AssetId = "shared_icon_mobi_25p";
					txtBonuscare.Text = "0%";
					break;
				case 1:
					mobi.AssetId = "shared_icon_mobi_50p";
					txtBonuscare.Text = "25%";
					break;
				case 2:
					mobi.AssetId = "shared_icon_mobi_50p";
					txtBonuscare.Text = "75%";
					break;
				case 3:
					mobi.AssetId = "shared_icon_mobi_75p";
					txtBonuscare.Text = "100%";
					break;
			}

			// Centring reads the bubble's current width, so it has to run after the asset and text
			// above have resized the children. The bubble itself is then centred horizontally on
			// needsBarFG and placed MobiDisplay.Get(165) below its top.
			mobiContainer.X = bonuscareBubble.Width / 2 - mobiContainer.Width / 2;
			mobiContainer.Y = MobiDisplay.Get(65);
			txtBonuscare.X = bonuscareBubble.Width / 2 - txtBonuscare.Width / 2;
			txtBonuscare.Y = MobiDisplay.Get(40);
			bonuscareBubble.X = needsBarFG.X + needsBarFG.Width / 2 - bonuscareBubble.Width / 2;
			bonuscareBubble.Y = needsBarFG.Y + MobiDisplay.Get(165);
		}
	}
}

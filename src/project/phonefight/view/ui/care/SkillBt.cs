/*
 * Displays one skill of a mobi as an icon and a number, both chosen by a skill id string. The
 * constructor maps the id to an icon asset. update reads the matching Real value from the
 * MobiState carried in CareUIParam, writes it as text and lays out the icon and text again. An id
 * outside the four handled strings leaves the icon without an asset and the text unset.
 */
namespace com.nordevo.project.phonefight.view.ui.care
{
	using Container = com.nordevo.fw.unity.view.display.Container;
	using Shape = com.nordevo.fw.unity.view.display.Shape;
	using TextField = com.nordevo.fw.unity.view.display.TextField;
	using Pools = com.nordevo.fw.unity.collections.pools.Pools;
	using Material = UnityEngine.Material;
	using MobiState = com.nordevo.project.phonefight.model.user.MobiState;
	using MobiDisplay = com.nordevo.project.phonefight.utils.MobiDisplay;

	public class SkillBt : Container
	{
		private CareUIParam param;

		public float btWidth = MobiDisplay.Get(110);
		public float btHeight = MobiDisplay.Get(80);
		public Shape btSkill;
		public Shape iconSkill;
		public TextField txtSkill;
		public string skillID;
		public Material invisibleBtMaterial;

		public SkillBt(string id, CareUIParam p)
		{
			param = p;
			skillID = id;

			iconSkill = Pools.Shape.Create();

			txtSkill = Pools.TextField.Create("font_tekton_38");
			txtSkill.ForcedZValue = -900;

			switch (skillID)
			{
				case "state.RealPower":
					iconSkill.AssetId = "shared_icon_power";
					break;
				case "state.RealResistance":
					iconSkill.AssetId = "shared_icon_resistance";
					break;
				case "state.RealAgility":
					iconSkill.AssetId = "shared_icon_agility";
					break;
				case "state.RealIntelligence":
					iconSkill.AssetId = "shared_icon_intelligence";
					break;
			}

			AddChild(iconSkill);
			AddChild(txtSkill);
			// The icon is centred on btHeight and raised by MobiDisplay.Get(2). The text is
			// right-aligned so its right edge sits at MobiDisplay.Get(90).
			iconSkill.Y = btHeight / 2 - iconSkill.Height / 2 - MobiDisplay.Get(2);
			txtSkill.X = MobiDisplay.Get(90) - txtSkill.Width;
			txtSkill.Y = MobiDisplay.Get(6);
			update();
		}

		MobiState mobiState
		{
			get
			{
				return MainScene.Scene.MobiManager.MobiState;
			}
		}

		public void update()
		{
			switch (skillID)
			{
				case "state.RealPower":
					txtSkill.Text = param.MobiState.RealPower.ToString();
					break;
				case "state.RealResistance":
					txtSkill.Text = param.MobiState.RealResistance.ToString();
					break;
				case "state.RealAgility":
					txtSkill.Text = param.MobiState.RealAgility.ToString();
					break;
				case "state.RealIntelligence":
					txtSkill.Text = param.MobiState.RealIntelligence.ToString();
					break;
			}

			// Layout is redone after each text change because the text width follows the digit
			// count; going from 9 to 10, for example, moves the text left by one digit's width.
			iconSkill.Y = btHeight / 2 - iconSkill.Height / 2 - MobiDisplay.Get(2);
			txtSkill.X = MobiDisplay.Get(90) - txtSkill.Width;
			txtSkill.Y = MobiDisplay.Get(6);
		}
	}
}

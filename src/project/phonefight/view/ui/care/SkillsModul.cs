/*
 * Shows four SkillBt entries for power, resistance, agility and intelligence in a row over a white
 * strip MainScene.WIDTH wide. The module listens on the global mobi state for the four
 * skill-change notifications, and on any of them re-runs update on every child. Destroy removes
 * the same four listeners. Each SkillBt reads its value from the CareUIParam's state, not from the
 * global state the listeners are attached to.
 */
namespace com.nordevo.project.phonefight.view.ui.care
{
	using MobiState = com.nordevo.project.phonefight.model.user.MobiState;
	using Container = com.nordevo.fw.unity.view.display.Container;
	using Shape = com.nordevo.fw.unity.view.display.Shape;
	using Pools = com.nordevo.fw.unity.collections.pools.Pools;
	using ColorMaterialManager = com.nordevo.fw.unity.view.display.materials.ColorMaterialManager;
	using Color = UnityEngine.Color;
	using MobiDisplay = com.nordevo.project.phonefight.utils.MobiDisplay;

	public class SkillsModul : Container
	{
		public Shape bg;
		public SkillBt forceContainer;
		public SkillBt defenseContainer;
		public SkillBt speedContainer;
		public SkillBt intelligenceContainer;

		public SkillsModul(CareUIParam param)
		{
			this.bg = Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MainScene.WIDTH, MobiDisplay.Get(83));

			forceContainer = new SkillBt("state.RealPower", param);
			defenseContainer = new SkillBt("state.RealResistance", param);
			speedContainer = new SkillBt("state.RealAgility", param);
			intelligenceContainer = new SkillBt("state.RealIntelligence", param);

			AddChild(this.bg);
			AddChild(forceContainer);
			AddChild(defenseContainer);
			AddChild(speedContainer);
			AddChild(intelligenceContainer);

			// update runs before positioning so each SkillBt already has its text and size. All
			// four are centred vertically on the strip using forceContainer's height, and the
			// other three reuse its Y.
			update();

			forceContainer.X = MobiDisplay.Get(185);
			forceContainer.Y = this.bg.Height / 2 - forceContainer.Height / 2;
			defenseContainer.X = MobiDisplay.Get(300);
			defenseContainer.Y = forceContainer.Y;
			speedContainer.X = MobiDisplay.Get(420);
			speedContainer.Y = forceContainer.Y;
			intelligenceContainer.X = MobiDisplay.Get(540);
			intelligenceContainer.Y = forceContainer.Y;

			// A change to any one of these skills refreshes all four buttons, not only the skill
			// that changed.
			mobiState.AddNotifListener("ON_POWER_CHANGED", onSkillChange);
			mobiState.AddNotifListener("ON_RESISTANCE_CHANGED", onSkillChange);
			mobiState.AddNotifListener("ON_INTELLIGENCE_CHANGED", onSkillChange);
			mobiState.AddNotifListener("ON_AGILITY_CHANGED", onSkillChange);
		}

		private MobiState mobiState
		{
			get { return MainScene.Scene.MobiManager.MobiState; }
		}

		private void onSkillChange(com.nordevo.fw.unity.notif.Notif n)
		{
			update();
		}

		public void update()
		{
			forceContainer.update();
			defenseContainer.update();
			speedContainer.update();
			intelligenceContainer.update();
		}

		public override void Destroy()
		{
			// The four removals must match the four subscriptions, with the same handler, or the
			// global state keeps a reference to this destroyed module.
			mobiState.RemoveNotifListener("ON_POWER_CHANGED", onSkillChange);
			mobiState.RemoveNotifListener("ON_RESISTANCE_CHANGED", onSkillChange);
			mobiState.RemoveNotifListener("ON_INTELLIGENCE_CHANGED", onSkillChange);
			mobiState.RemoveNotifListener("ON_AGILITY_CHANGED", onSkillChange);
			
			base.Destroy();
		}
	}
}

/*
 * Overlays a face with cracked-glass art that grows worse as a linked fight model loses life.
 * LinkTo stores the model, listens for its life-change notification and keeps the starting life as
 * the 100% reference. Each notification divides current life by that reference and picks one of
 * four glass assets by band. A smash sound plays when the asset changes. Destroy removes the
 * listener from the model stored by LinkTo before releasing the glass.
 */
using com.nordevo.project.phonefight.view.ui.mobis.faces;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements
{
	public class FightFace : Face
	{
		private FightMobiModel model;
		/// <summary>
		/// Life at link time, used as the divisor in lifeChangeHandler. It does not change later,
		/// even if life rises above it.
		/// </summary>
		private float totalLifePoints;

		private Container cnt;
		private Shape damageGlass;
		private string currentDamageGlassAssetId;
		private float currentPercent;

		public FightFace (float w, float h) : base (w, h)
		{
			cnt = Pools.Container.Create();
			AddChild(cnt);

			damageGlass = Pools.Shape.Create(null);
			cnt.AddChild(damageGlass);

			// Seeds the last-shown asset. While it is null, updateDamageGlass does not play the
			// sound for the first change.
			currentDamageGlassAssetId = damageGlass.AssetId;
		}

		public void SetRelativeScale (float f)
		{
			ScaleX *= f;
			ScaleY *= f;
		}

		/// <summary>
		/// Bands: above 0.66 and below 0.95 gives glass1, above 0.33 up to 0.66 gives glass2, above
		/// 0 up to 0.33 gives glass3, and 0 or less gives glass4. At 0.95 or above no branch runs
		/// and the shown asset stays. Example: 40 / 100 = 0.4 picks glass2.
		/// </summary>
		private void updateDamageGlass (float percent)
		{
			if (percent > 0.66f && percent < 0.95f) {
				damageGlass.AssetId = "fight_damage_glass1";
				damageGlass.X = MobiDisplay.Get (350);
				damageGlass.Y = MobiDisplay.Get (550);
			}
			if (percent > 0.33f && percent <= 0.66f) {
				damageGlass.AssetId = "fight_damage_glass2";
				damageGlass.X = MobiDisplay.Get (330);
				damageGlass.Y = MobiDisplay.Get (530);
			}
			if (percent > 0.00f && percent <= 0.33f) {
				damageGlass.AssetId = "fight_damage_glass3";
				damageGlass.X = MobiDisplay.Get (140);
				damageGlass.Y = MobiDisplay.Get (250);
			}
			if (percent <= 0.00f) {
				damageGlass.AssetId = "fight_damage_glass4";
				damageGlass.X = MobiDisplay.Get (0);
				damageGlass.Y = MobiDisplay.Get (0);
			}

			// Plays the sound only when the band actually changed, so repeated hits inside one
			// band stay silent.
			if (currentDamageGlassAssetId != damageGlass.AssetId && currentDamageGlassAssetId != null) {
				MainScene.Scene.SoundManager.PlayFX ("sound_fx_fight_screen_smash");
			}
			currentDamageGlassAssetId = damageGlass.AssetId;
		}

		#region Events
		private void lifeChangeHandler (Notif n)
		{
			float percent = model.LifePoints / totalLifePoints;
			updateDamageGlass (percent);
		}
		#endregion

		public void LinkTo (FightMobiModel model)
		{
			this.model = model;
			model.AddNotifListener ("mobiNotifLifeChange", lifeChangeHandler);

			LinkTo (model.Skin);

			totalLifePoints = model.LifePoints;
			// A starting life of zero would make every later percent a division by zero, so 100 is
			// used as the reference instead.
			if (totalLifePoints == 0) {
				totalLifePoints = 100;
			}
		}

		public override void Destroy ()
		{
			this.model.RemoveNotifListener ("mobiNotifLifeChange", lifeChangeHandler);
			this.model = null;
			damageGlass.Destroy ();
			base.Destroy ();
		}
	}
}

/*
 * Plays a countdown of three number images by spinning each into view and out again, then
 * dispatches "animNotifComplete". Play shows the first number in cntA and queues a
 * SwitchNumberCommand that loads the second number into cntB. That command's spin-in ends with a
 * LastStepCommand, whose NextStep call reuses cntA for the last number. The last number's spin-out
 * ends with a second LastStepCommand, whose NextStep call dispatches the notification. The step
 * field counts NextStep calls, so Play must run before NextStep is first reached.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.project.phonefight.view.ui.fights.ui.anims {

	public class CountdownAnim : Container {

		private DisplayObject tweenHandler;

		/// <summary>
		/// Two layers take turns, so one number can spin out while the next spins in; each
		/// container is rotated and scaled while its shape stays centred inside it.
		/// </summary>
		private Container cntB;
		private Shape numberB;

		private Container cntA;
		private Shape numberA;

		/// <summary>
		/// Counts NextStep calls: at 0 the last number is loaded, at 1 completion is dispatched,
		/// and later calls only increment it.
		/// </summary>
		private int step;

		public CountdownAnim() {
			tweenHandler = new DisplayObject();

			cntB = Pools.Container.Create();
			numberB = Pools.Shape.Create();
			cntB.AddChild(numberB);
			AddChild(cntB);

			cntA = Pools.Container.Create();
			numberA = Pools.Shape.Create();
			cntA.AddChild(numberA);
			AddChild(cntA);

			// Both layers start invisible; every tween fades them in.
			cntA.Alpha = cntB.Alpha = 0;
		}

		public void Play() {
			numberA.AssetId = "fight_vs_3";
			// Centring needs the size of the new asset, so AssetId is set first; a width of 121
			// gives X = -60, putting the pivot of cntA's rotation and scale at the shape's centre.
			numberA.X = -(int)(numberA.Width * 0.5f);
			numberA.Y = -(int)(numberA.Height * 0.5f);

			// Starts at rotation -3000 and scale 1.5, so the tween unwinds it to 0 while shrinking
			// it to 1 and fading it in.
			cntA.Rotation = -3000;
			cntA.ScaleX = cntA.ScaleY = 1.5f;

			// The SwitchNumberCommand is constructed here, so its constructor loads and hides the
			// next number at once; its Execute runs when the chain reaches the Apply step after
			// the spin-in, and the spin-out follows the 0.6 s delay.
			Tween.Create(cntA).
					To(0.25f, TweenParams.Create().
								  Rotation(0).
								  Scale(1).
								  Alpha(1)).
					Apply(TweenParams.Create().OnComplete(new SwitchNumberCommand(this, numberB, "fight_vs_2"))).
					Delay(0.6f).
					To(0.25f, TweenParams.Create().
								  Rotation(3000).
								  Alpha(0));
		}

		public void NextStep() {
			// Reached from the LastStepCommand queued by SwitchNumberCommand; cntA takes the last
			// number and waits 0.75 s before spinning in.
			if(step == 0) {
				numberA.AssetId = "fight_vs_1";
				cntA.Alpha = 0;

				cntA.Rotation = -3000;
				cntA.ScaleX = cntA.ScaleY = 1.5f;

				Tween.Create(cntA).
						Delay(0.75f).
						To(0.25f, TweenParams.Create().
									  Rotation(0).
									  Alpha(1).
									  Scale(1)).
						Delay(0.6f).
						To(0.25f, TweenParams.Create().
									  Rotation(3000).
									  Alpha(0).
									  OnComplete(new LastStepCommand(this)));
			} else if(step == 1) {
				// Reached from the LastStepCommand at the end of the last number's spin-out.
				DispatchNotif(new Notif("animNotifComplete"));
			}

			step++;
		}
	}

	public class SwitchNumberCommand : TweenCommand {

		private CountdownAnim countdownAnim;

		private Shape number;
		private Container cnt;

		/// <summary>
		/// number must already have a parent, because cnt is read from it; the asset is loaded and
		/// centred when the command is created, and the container stays hidden until Execute.
		/// </summary>
		public SwitchNumberCommand(CountdownAnim countdownAnim, Shape number, string id) {
			this.countdownAnim = countdownAnim;
			this.number = number;
			cnt = number.Parent;

			number.AssetId = id;
			number.X = -(int)(number.Width * 0.5f);
			number.Y = -(int)(number.Height * 0.5f);
			cnt.Alpha = 0;
		}

		public override void Execute() {
			cnt.Rotation = -3000;
			cnt.ScaleX = cnt.ScaleY = 1.5f;

			// Completion is attached to the spin-in, not the spin-out, so NextStep starts the last
			// number's delayed entry while this number is still on screen.
			Tween.Create(cnt).
					Delay(0.75f).
					To(0.25f, TweenParams.Create().
								  Rotation(0).
								  Scale(1).
								  Alpha(1).
								  OnComplete(new LastStepCommand(countdownAnim))).
					Delay(0.6f).
					To(0.25f, TweenParams.Create().
								  Rotation(3000).
								  Alpha(0));
		}

		public override void Dispose() {
			number = null;
			cnt = null;
		}
	}

	public class LastStepCommand : TweenCommand {

		private CountdownAnim countdownAnim;

		public LastStepCommand(CountdownAnim countdownAnim) {
			this.countdownAnim = countdownAnim;
		}

		/// <summary>
		/// Moves CountdownAnim's step counter forward; it is used both after the second number's
		/// spin-in and after the last number's spin-out.
		/// </summary>
		public override void Execute() {
			countdownAnim.NextStep();
		}

		public override void Dispose() {
			countdownAnim = null;
		}
	}
}

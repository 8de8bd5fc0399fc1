/*
 * Drives the on-screen sequence of one fight: a loading animation, a countdown over a
 * half-transparent black shadow, playback by a FightPlayer, and a win or lose animation. Calls
 * must go Load, then Play. After that, notif handlers chain each phase to the next: loading
 * completion builds the info panels and the countdown, and countdown completion fades the shadow,
 * after which a tween command calls StartFight. MeModel and OpponentModel must be set before
 * loading completes, because the panels and faces read them. Each phase's object is destroyed and
 * its field nulled when the phase ends, so Destroy can tell what is still alive.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.enums;
using com.nordevo.project.phonefight.model.fights.dto;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.fights.notifs;
using com.nordevo.project.phonefight.view.ui.fights.infos.ui.elements;
using com.nordevo.project.phonefight.view.ui.fights.interactions;
using com.nordevo.project.phonefight.view.ui.fights.ui;
using com.nordevo.project.phonefight.view.ui.fights.ui.anims;
using com.nordevo.project.phonefight.view.ui.mobis.faces.anims;
using com.nordevo.project.phonefight.view.ui.topbar;

namespace com.nordevo.project.phonefight.view.ui.fights
{
	public class FightView : Container
	{



		/// <summary>
		/// Dispatched from the view as soon as the countdown ends, before the shadow fade finishes
		/// and before the fight actually starts.
		/// </summary>
		public const string COUNTDONW_COMPLETE = "FightView_COUNTDONW_COMPLETE";

		private Container cntMeElts;
		private Container cntOpponentElts;

		private Shape shadow;
		private FightMobiModel meModel;
		private FightMobiModel opponentModel;
		private FightFace meFace;
		private FightFace opponentFace;
		private OpponentAvatar opponentAvatar;

		private Fight fight;

		private LoadingAnim loadingAnim;
		private CountdownAnim countdownAnim;
		private AttackerInfos attackerInfos;
		private DefenderInfos defenderInfos;

		private FightPlayer fightPlayer;

		private FightInteractionLayer interactionLayer;
		private float opponentAvatarInitPosX;

		public FightView(){

			meFace = new FightFace(MainScene.WIDTH,MainScene.HEIGHT);
			AddChild(meFace);
			cntMeElts = com.nordevo.fw.unity.collections.pools.Pools.Container.Create();
			AddChild(cntMeElts);
			cntOpponentElts = com.nordevo.fw.unity.collections.pools.Pools.Container.Create();
			AddChild(cntOpponentElts);
			opponentAvatar = new OpponentAvatar();
			// Pins the avatar to the right edge and keeps that X: a 640 wide scene and a 200 wide
			// avatar give 440. The defender panel is later placed relative to the avatar's X.
			opponentAvatarInitPosX = opponentAvatar.X = MainScene.WIDTH - opponentAvatar.Width;
			opponentAvatar.Y = MobiDisplay.Get(125);
			AddChild(opponentAvatar);

			initItemsHolders();

			interactionLayer = new FightInteractionLayer();
			AddChild(interactionLayer);

			// Half-transparent black overlay across the whole scene, kept until the countdown
			// ends; StartFight removes and destroys it.
			shadow = com.nordevo.fw.unity.collections.pools.Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.BLACK50), MainScene.WIDTH, MainScene.HEIGHT);
			shadow.ForcedZValue = -800;
			AddChild(shadow);

		}

		/// <summary>
		/// Runs when the loading animation reports completion after Play hid it. It swaps the
		/// loader for a countdown centred on the scene and builds the info panels while the
		/// countdown plays.
		/// </summary>
		private void loadingCompleteHandler(Notif n){
			RemoveChild(loadingAnim);
			loadingAnim.Destroy();
			loadingAnim = null;
			countdownAnim = new CountdownAnim();
			// The centre is truncated to an int, so a width of 641 gives X 320.
			countdownAnim.X = (int)(MainScene.WIDTH*.5f);
			countdownAnim.Y = (int)(MainScene.HEIGHT*.5f);
			countdownAnim.ForcedZValue = -900;
            AddChild(countdownAnim);
			countdownAnim.AddNotifListener("animNotifComplete", this.coutdownCompleteHandler);
			countdownAnim.Play();

			showInterface();
		}

		private void coutdownCompleteHandler(Notif n){
			//FX FIGHT ANNOUNCER
            MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_gong");
			RemoveChild(countdownAnim);
			countdownAnim.Destroy();
			countdownAnim = null;

            // The shadow fades to alpha 0 over 0.15 s; only when that tween completes does
            // StartFightCommand start playback.
            Tween.Create(shadow).
                To(0.15f, TweenParams.
                   Create().
                   Alpha(0f).
                   Easing(Quadratic.EaseIn).
                   OnComplete(new StartFightCommand(this)));

            // Dispatched at once, so listeners hear it about 0.15 s before the fight begins.
            this.DispatchNotif(new Notif(COUNTDONW_COMPLETE));
		}

		private void useItemHandler(Notif n){
			
		}

		/// <summary>
		/// FightPlayer sends SHAKE with the hit target's id. A hit on the player's side shakes the
		/// player's panel and face; any other target shakes the opponent's side and spawns gain
		/// bubbles.
		/// </summary>
		private void shakeHandler(Notif n){
			FightRoundNotif fightRoundNotif = (FightRoundNotif)n;

			if(fightRoundNotif.TargetID==meModel.Id){
				attackerInfos.Shake();
				meFace.Shake();
			}else{
				defenderInfos.Shake();
				opponentAvatar.Shake();
				generateGainBubbles();
			}
		}

		private void generateGainBubbles(){
			// Bubbles are computed from the opponent's last variation, so nothing spawns when no
			// opponent model was set.
			if (opponentModel == null)
				return;
			
			// The variation is negated before the lookup: a variation of -12 is passed as a hit
			// value of 12.
			int lifeVar = -opponentModel.LastLifePointsVariation;
            interactionLayer.PlayInteractionData(MainScene.Scene.FightsManager.GetBubblesForHitValue(lifeVar));
		}

		/// <summary>
		/// Chooses win or lose from the stored fight, gives the two faces opposite moods and plays
		/// the matching ending animation. The ending's COMPLETE is relayed outward by
		/// animEndCompleteHandler.
		/// </summary>
		private void fightCompleteHandler(Notif n){
			Anim ending;
			if(fight.IsWon){
				ending = new WinAnim();
				meFace.PlayBehavior("laugh");
				opponentFace.PlayBehavior("angry");
				MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_you_win");
			}else{
				ending = new LooseAnim();
				meFace.PlayBehavior("angry");
				opponentFace.PlayBehavior("laugh");
				MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_you_lose");
			}

			ending.AddNotifListener(Notif.COMPLETE,this.animEndCompleteHandler);
			ending.Play();
			ending.ForcedZValue = -600;
			AddChild(ending);
		}

		private void animEndCompleteHandler(Notif n){
            // Re-dispatches completion from the view itself, so owners only need to listen on
            // FightView.
            DispatchNotif(new Notif(Notif.COMPLETE));
		}

		private void onNewRoundStart(Notif n)
		{
			FightRoundNotif nn = (FightRoundNotif)n;
			if(nn.Round==null)
				return;
		}

		/*
		 * INIT
		 */

		private void initItemsHolders()
		{
		}

		/*
		 * UI
		 */

		private void showInterface(){

			// Needs both models already set. The attacker panel sits above the top bar height plus
			// a scaled margin of 140, measured from the bottom of the scene.
			attackerInfos = new AttackerInfos(meModel);
			attackerInfos.Y = (int)(MainScene.HEIGHT-TopBarUI.HEIGHT-MobiDisplay.Get(140));
			cntMeElts.AddChild(attackerInfos);
			attackerInfos.Show();

			defenderInfos = new DefenderInfos(opponentModel);
			defenderInfos.X = opponentAvatar.X + MobiDisplay.Get(14);
			defenderInfos.Y = (int)(opponentAvatar.Y + MobiDisplay.Get(1));
			cntOpponentElts.AddChild(defenderInfos);

			// The opponent's face is mirrored, linked to its model and handed to the avatar.
			// StartFight later passes this same face to FightPlayer, so this must run first.
			opponentFace = new FightFace(MobiDisplay.Get(168),MobiDisplay.Get(259));
			opponentFace.MirrorAnim = true;
			opponentFace.LinkTo(opponentModel);
			opponentAvatar.Face = opponentFace;

			defenderInfos.Show();
		}

		/*
		 * PUBLIC
		 */

        public void Load()
        {
			// Must run before Play, which subscribes to this animation.
			loadingAnim = new LoadingAnim();
			loadingAnim.ForcedZValue = -900;
            AddChild(loadingAnim);
			loadingAnim.Show();
        }

		public void Play(Fight fight)
		{
			this.fight = fight;

			// The listener is attached before Hide so the completion notif reaches
			// loadingCompleteHandler.
			loadingAnim.AddNotifListener("animNotifComplete", this.loadingCompleteHandler);

			loadingAnim.Hide();
            MainScene.Scene.SoundManager.PlayFX("sound_fx_fight_countdown");
		}

		public void StartFight()
		{
			// Called through StartFightCommand once the shadow has faded.
			this.RemoveChild(shadow);
			shadow.Destroy();
			shadow = null;
			
			// Both faces are registered with their models so the player can animate them. These
			// listeners are removed again in Destroy.
			fightPlayer = new FightPlayer(this.fight);
			fightPlayer.AddFace(meModel,meFace);
			fightPlayer.AddFace(opponentModel,opponentFace);
			fightPlayer.AddNotifListener(FightRoundNotif.USE_ITEM,this.useItemHandler);
			fightPlayer.AddNotifListener(FightRoundNotif.SHAKE,this.shakeHandler);
			fightPlayer.AddNotifListener(FightRoundNotif.ROUND_START,this.onNewRoundStart);
			fightPlayer.AddNotifListener(Notif.COMPLETE,this.fightCompleteHandler);
			fightPlayer.Play();
			this.DispatchNotif(new FightRoundNotif(FightRoundNotif.START));
		}

        public void Stop()
        {
            // Does nothing before StartFight has created the player.
            if (fightPlayer != null)
            {
                fightPlayer.Stop();
            }
        }

		/// <summary>
		/// Each null check matches a phase. countdownAnim exists only between loading and fight
		/// start, fightPlayer only after StartFight, loadingAnim only until loading completes, and
		/// shadow only until StartFight.
		/// </summary>
		public override void Destroy(){
			if(countdownAnim!=null){
				countdownAnim.RemoveNotifListener("animNotifComplete", this.coutdownCompleteHandler);	
			}

			if(fightPlayer!=null){
				fightPlayer.RemoveNotifListener(FightRoundNotif.USE_ITEM,this.useItemHandler);
				fightPlayer.RemoveNotifListener(FightRoundNotif.SHAKE,this.shakeHandler);
				fightPlayer.RemoveNotifListener(FightRoundNotif.ROUND_START,this.onNewRoundStart);
				fightPlayer.RemoveNotifListener(Notif.COMPLETE,this.fightCompleteHandler);
				fightPlayer.Destroy();
			}

			if(loadingAnim!=null)
				loadingAnim.Destroy();
			if(shadow!=null)
				shadow.Destroy();
			
			base.Destroy();
		}

		public FightMobiModel MeModel {
			get {
				return meModel;
			}
			set {
				meModel = value;
				// meFace is linked at once, whereas the opponent's face is only created and linked
				// in showInterface.
				meFace.LinkTo(meModel);
			}
		}

		public FightMobiModel OpponentModel {
			get {
				return opponentModel;
			}
			set {
				opponentModel = value;
			}
		}

	}

	/// <summary>
	/// Tween completion command that starts playback once the shadow fade has ended.
	/// </summary>
	public class StartFightCommand : com.nordevo.fw.unity.tween.TweenCommand
    {
        private FightView fightView;

        public StartFightCommand(FightView fightView)
        {
            this.fightView = fightView;
        }

        public override void Execute()
        {
            this.fightView.StartFight();
        }
    }
}

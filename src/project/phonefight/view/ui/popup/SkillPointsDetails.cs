/*
 * Builds the panel for spending skill points: a remaining-points counter, a message, four stat
 * rows, an OK button and a buy button. Each row raises SKILL_UP when its "+" is pressed; the panel
 * listens for it on itself, spends one point on that row's stat through MobiState, then update
 * refreshes the message, the counter, the buy button and every row. Every value is read live from
 * MainScene.Scene.MobiManager.MobiState, so nothing here is cached. Layout is in design units
 * scaled by MobiDisplay.Get and right-aligned against popupWidth.
 */
namespace com.nordevo.project.phonefight.view.ui.popup
{
	using com.nordevo.fw.unity.collections.pools;
	using com.nordevo.fw.unity.notif;
	using com.nordevo.fw.unity.utils;
	using com.nordevo.fw.unity.view.display;
	using com.nordevo.fw.unity.view.display.materials;
	using com.nordevo.project.phonefight.enums;
	using com.nordevo.project.phonefight.model.user;
	using com.nordevo.project.phonefight.notif;
	using com.nordevo.project.phonefight.utils;
	using com.nordevo.project.phonefight.view.components;
	using com.nordevo.project.phonefight.view.components.notifs;
	using com.nordevo.project.phonefight.view.shared;
	using UnityEngine;

	public class SkillPointsDetails : Container {

		public Shape headerIcon;
		public ExpandableBar skillPointsBg;
		public Shape skillPointsIcon;
		public TextField skillPointsCount;
		public MobiTextField message;

		public Shape buttonsBg;
		public SkillPointsBt sbPower, sbResistance, sbAgility, sbIntelligence;
		public MobiBt buyBt, confirmBt;

		/// <summary>
		/// Scaled width of 608 design units; used to right-align the bar and buttons and to centre
		/// the message.
		/// </summary>
		public float popupWidth = MobiDisplay.Get(608f);

		private MobiState mobiState 
		{
			get
			{
				return MainScene.Scene.MobiManager.MobiState;
			}
		}

		public SkillPointsDetails () 
		{
			// ---
			// skill points bg
			// ---
			this.skillPointsBg = new ExpandableBar(
				com.nordevo.project.phonefight.enums.ColorEnum.GREY_243, 
				MobiDisplay.Get(216f), 
				"skillpoint_bg_ending", 
				ExpandableBar.ExpandableBarEndingSide.Left
			);
			// Right-aligns the bar by placing its left edge one bar width in from popupWidth.
			this.skillPointsBg.X = popupWidth - this.skillPointsBg.Width;
			this.skillPointsBg.Y = MobiDisplay.Get(492f);
			AddChild(this.skillPointsBg);

			this.skillPointsIcon = Pools.Shape.Create("shared_skillpoint_icon");
			// align returns the object it moved, so the 12-unit nudge from the bar's left edge can
			// be chained.
			UDisplay.align(this.skillPointsIcon, this.skillPointsBg, DisplayAlign.Left).X+=MobiDisplay.Get(12f);
			AddChild(this.skillPointsIcon);

			this.skillPointsCount = Pools.TextField.Create("font_tekton_38");
			this.skillPointsCount.Text = "x0";
			UDisplay.juxt(this.skillPointsCount, this.skillPointsIcon, DisplayAlign.Right).X+=MobiDisplay.Get(12f);
			AddChild(this.skillPointsCount);

			this.headerIcon = Pools.Shape.Create("skillpoint_treasure_icon");
			// Sits left of the counter bar, then is shifted 10 units left and 40 units down from
			// that spot.
			UDisplay.juxt(this.headerIcon, this.skillPointsBg, DisplayAlign.Left).Pos(this.headerIcon.X-MobiDisplay.Get(10f),this.headerIcon.Y+MobiDisplay.Get(40f)); 
			AddChild(this.headerIcon);

			this.message = new MobiTextField("font_tekton_38",MobiTextField.MobiTextFieldAlign.Center);
			this.message.Y = MobiDisplay.Get(370f);
			AddChild(this.message);

			this.buttonsBg = Pools.Shape.Create(
				ColorMaterialManager.GetInstance().GetMaterial(ColorEnum.GREY_243),
				MobiDisplay.Get(608),
				MobiDisplay.Get(350)
			);
			AddChild(this.buttonsBg);

			// Rows are stacked 84 units apart (Y = 12, 96, 180, 264), with Intelligence at the top
			// and Power at the bottom; each id must match a case in SkillPointsBt, or the row
			// shows no icon, no title and a count of 0.
			this.sbIntelligence = new SkillPointsBt("state.RealIntelligence");
			this.sbIntelligence.Y = MobiDisplay.Get(12);
			AddChild(this.sbIntelligence);

			this.sbAgility = new SkillPointsBt("state.RealAgility");
			this.sbAgility.Y = MobiDisplay.Get(96);
			AddChild(this.sbAgility);

			this.sbResistance = new SkillPointsBt("state.RealResistance");
			this.sbResistance.Y = MobiDisplay.Get(180);
			AddChild(this.sbResistance);

			this.sbPower = new SkillPointsBt("state.RealPower");
			this.sbPower.Y = MobiDisplay.Get(264);
			AddChild(this.sbPower);

			this.confirmBt = new MobiBt("shared_bt_ok");
			// Right-aligned to popupWidth; the buy button below is not added here, because update
			// decides whether it is shown.
			UDisplay.align(this.confirmBt, this.buttonsBg, DisplayAlign.BottomRight).X = popupWidth - this.confirmBt.Width;
			this.confirmBt.AddNotifListener(BtNotif.ACTIVATE, onConfirm);

			this.buyBt = new MobiBt(
			    "skillpoint_buy_bt"
			);
			UDisplay.align(this.buyBt, this.buttonsBg, DisplayAlign.Right).X = popupWidth - this.buyBt.Width - MobiDisplay.Get(10);
			this.buyBt.AddNotifListener(BtNotif.ACTIVATE, onBuy);

			// Listens on the panel itself, where it receives SKILL_UP raised by the rows.
			AddNotifListener(SkillPointsBt.SKILL_UP, onSkillUp);

			// Run once at the end so that counts, message and buttons match the current state when
			// the panel first appears.
			update();
		}

		/// <summary>
		/// Raises the same "close_popup" name that PopupUI subscribes to.
		/// </summary>
		private void onConfirm(Notif n) {
			DispatchNotif(new Notif("close_popup", true));
		}

		/// <summary>
		/// Does nothing when no skill-points pack is available; otherwise it opens the
		/// purchase-details state for that pack, with "popupskillpoints" as the return state so
		/// closing the purchase comes back here, and then closes this popup.
		/// </summary>
		private void onBuy(Notif n) {
			if(MainScene.Scene.ShopManager.IsSkillPointsPackAvailable() == false) {
				return;
			}
			PopupBuyDetailsParam param = new PopupBuyDetailsParam();
			param.ItemId = MainScene.Scene.ShopManager.GetSkillPointsShopPack().Id;
			param.AfterCloseStateId = "popupskillpoints";

			SetStateNotif ntf = new SetStateNotif("NTF_CMD_SET_STATE", "popupbuydetails", param);
			MainScene.Scene.DispatchNotif(ntf);

			DispatchNotif(new Notif("close_popup", true));
		}

		private void onSkillUp(Notif n) {
			// Target is the row that raised SKILL_UP; its skillID names the stat to raise.
			mobiState.AssignSkillPointTo( (n.Target as SkillPointsBt).skillID );
			update();
		}

		public override void Destroy() {
			if(this.confirmBt != null) {
				this.confirmBt.RemoveNotifListener(BtNotif.ACTIVATE, onConfirm);
				this.confirmBt.Destroy();
				this.confirmBt = null;
			}

			if(this.buyBt != null) {
				this.buyBt.Destroy();
				this.buyBt = null;
			}

			this.headerIcon.Destroy();

			this.skillPointsBg.Destroy();
			this.skillPointsIcon.Destroy();
			this.skillPointsCount.Destroy();

			this.message.Destroy();

			this.buttonsBg.Destroy();

			base.Destroy();
		}

		/// <summary>
		/// Message, buy button and row buttons all depend on the point total: with 0 points and a
		/// pack available, the zero message and the buy button show and every row hides its "+";
		/// with 3 points, the normal message shows and the buy button is removed.
		/// </summary>
		public void update() {
			if(mobiState.SkillPoints <= 0) {
				this.message.Text = MobiString.GetString("txt_shared_wording", "SKILL_POINTS_ZERO_MESSAGE");
			} else {
				this.message.Text = MobiString.GetString("txt_shared_wording", "SKILL_POINTS_MESSAGE");
			}

			if( mobiState.SkillPoints <= 0 && MainScene.Scene.ShopManager.IsSkillPointsPackAvailable() ) {
				AddChild(this.buyBt);
			} else {
				RemoveChild(this.buyBt);
			}

			// Re-centred after each text change because the width follows the text: X =
			// (popupWidth - width) / 2.
			this.message.X = ( (popupWidth) - this.message.Width ) / 2;

			// Shows the total as "x" plus the number, for example "x3".
			this.skillPointsCount.Text = "x" + mobiState.SkillPoints.ToString();

			this.sbIntelligence.update();
			this.sbAgility.update();
			this.sbResistance.update();
			this.sbPower.update();
		}

	}

	/// <summary>
	/// One stat row: its id picks the icon, the title, the suffix of the help message key and the
	/// MobiState value shown. The "+" button only raises SKILL_UP, and the panel does the spending.
	/// A transparent hit area over the bar opens that stat's help message.
	/// </summary>
	public class SkillPointsBt : Container {

		public const string SKILL_UP = "SkillPointsBt_skill_up";

		public Shape icon;
		public ExpandableBar bg;
		public MobiBt bt;
		public  TextField count,title;
		public string skillID;
		public com.nordevo.project.phonefight.view.components.BtColor help;
		/// <summary>
		/// Suffix of the help message key; stays "Power" for an id that no case matches.
		/// </summary>
		private string helpId = "Power";

		private MobiState mobiState 
		{
			get
			{
				return MainScene.Scene.MobiManager.MobiState;
			}
		}

		public SkillPointsBt(string id) {
			skillID = id;
			this.bg = new ExpandableBar(
			    Color.white,
			    MobiDisplay.Get(450),
			    "skillpoint_up_skill_bg_ending",
			    ExpandableBar.ExpandableBarEndingSide.Right
			);
			this.icon = Pools.Shape.Create();
			this.count = Pools.TextField.Create("font_tekton_38");
			this.title = Pools.TextField.Create("font_tekton_38");
			this.count.Text = "0";
			this.bt = new MobiBt("skillpoint_up_bt");
			this.bt.AddNotifListener(BtNotif.ACTIVATE, onUp);

			// Uses the transparent colour in both states, giving an invisible touch area as wide
			// as the bar and as tall.
			this.help = new com.nordevo.project.phonefight.view.components.BtColor(
				(float)MobiDisplay.Get(450),
				this.bg.Height,
				com.nordevo.project.phonefight.enums.ColorEnum.ALPHA_ZERO, 
				com.nordevo.project.phonefight.enums.ColorEnum.ALPHA_ZERO
			);
			this.help.AddNotifListener(BtNotif.ACTIVATE, onHelp);

			// The same four ids are handled in update; any other id leaves the icon without an
			// asset and the title empty.
			switch(skillID) {
				case "state.RealPower": 
					this.icon.AssetId = "shared_icon_power";
					this.count.Text = mobiState.RealPower.ToString();
					this.title.Text = MobiString.GetString("txt_shared_wording", "WORD_ATTACK");
					this.helpId = "Power";
					break;
				case "state.RealResistance":
					this.icon.AssetId = "shared_icon_resistance";
					this.count.Text = mobiState.RealResistance.ToString();
					this.title.Text = MobiString.GetString("txt_shared_wording", "WORD_DEFENSE");
					this.helpId = "Resistance";
					break; 
				case "state.RealAgility": 
					this.icon.AssetId = "shared_icon_agility";
					this.count.Text = mobiState.RealAgility.ToString();
					this.title.Text = MobiString.GetString("txt_shared_wording", "WORD_AGILITY");
					this.helpId = "Agility";
					break;
				case "state.RealIntelligence": 
					this.icon.AssetId = "shared_icon_intelligence";
					this.count.Text = mobiState.RealIntelligence.ToString();
					this.title.Text = MobiString.GetString("txt_shared_wording", "WORD_INTELLIGENCE");
					this.helpId = "Intelligence";
					break;
			}

			// The "+" button sits just right of the bar, with a 20-unit gap.
			UDisplay.juxt(this.bt, this.bg, DisplayAlign.Right).X+=MobiDisplay.Get(20f);
			
			// Vertically centred on the bar at an absolute X of 20, while the title is offset 90
			// units from the bar's left edge.
			UDisplay.alignV(this.icon, this.bg, DisplayAlign.Left).X = MobiDisplay.Get(20f);

			UDisplay.align(this.title, this.bg, DisplayAlign.Left).X+=MobiDisplay.Get(90f);

			UDisplay.align(this.help, bg, DisplayAlign.Left);

			// Done again in update, because a number with more digits, such as going from 9 to 10,
			// changes the width.
			UDisplay.align(this.count, this.bg, DisplayAlign.Right).X -= MobiDisplay.Get(30f);
			AddChild(this.bg);
			AddChild(this.icon);
			AddChild(this.count);
			AddChild(this.title);
			AddChild(this.bt);
			AddChild(this.help);
		}

		public void onUp(Notif n) {
			DispatchNotif(new Notif(SKILL_UP, true));
		}

		/// <summary>
		/// Builds the message key from helpId, for example "SKILL_POINTS_HELP_MESSAGE_Agility", and
		/// sends the popup request through the scene.
		/// </summary>
		public void onHelp(Notif n) {

			var param = new PopupMessageParam();
			param.MessagePictureSpriteAssetID = new com.nordevo.fw.unity.file.SpriteAssetID("skillpoint_treasure_icon", "skillpoints");
			param.Message = MobiString.GetString("txt_shared_wording", "SKILL_POINTS_HELP_MESSAGE_"+ helpId);
			param.MessageActionText = MobiString.GetString("txt_shared_wording","SKILL_POINTS_HELP_BUTTON");

			MainScene.Scene.DispatchNotif(new PopupMessageNotif("popup_mesage_notif_popup", param));
		}

		public void update() {
			switch (skillID) {
				case "state.RealPower": 
					this.count.Text = mobiState.RealPower.ToString();
					break;
				case "state.RealResistance":
					this.count.Text = mobiState.RealResistance.ToString();
					break;
				case "state.RealAgility": 
					this.count.Text = mobiState.RealAgility.ToString();
					break;
				case "state.RealIntelligence": 
					this.count.Text = mobiState.RealIntelligence.ToString();
					break;
			}

			// The "+" is removed while no points remain and added back otherwise, so a zero total
			// cannot raise SKILL_UP.
			if(mobiState.SkillPoints <= 0) {
				RemoveChild(this.bt);
			} else {
				AddChild(this.bt);
			}

			UDisplay.align(this.count, this.bg, DisplayAlign.Right).X -= MobiDisplay.Get(30f);
		}

		public override void Destroy() {
			this.bt.Destroy();

			if(this.help != null) {
				this.help.Destroy();
				this.help = null;
			}
			base.Destroy();
		}
	}
}

/*
 * Shows a vertical stack of up to four collectable-gain rows on the main screen.
 * MainProfitDisplayer reloads from GainsFieldManager on every ON_FIELD_CHANGED. It adds rows for
 * gains that are not yet shown, up to profitMaxCount, and rebinds each row by index. Each frame,
 * rows that are not validated ease toward their stack slot. Tapping a row dispatches
 * PROFIT_VALIDATED. The displayer then slides that row away, collects its gain and fires a gain
 * animation, and ProfitAnimCloseTweenEndCommand destroys the row once the tween disposes its
 * command.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.tween;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.project.phonefight.model.gainandloss;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.ui.mobiface;
using UnityEngine;

namespace com.nordevo.project.phonefight.view.ui.mainface.profits
{
	public class MainProfitDisplayer : Container
	{
		public const string OPEN_COLLECTABLE_GAINS 	= "open_collectable_gains";
		public const string CLOSE_COLLECTABLE_GAINS = "close_collectable_gains";
		public const string PROFIT_VALIDATED 		= "profit_validated";
		
		private Container				profitContainer;
		private Container				deadProfitContainer;
		
		private int 					profitMaxCount 	= 4;
		private int 					profitHeight 	= MobiDisplay.Get(100);
		
		private List<Profit>			profitPool;
		/// <summary>
		/// Ring index into profitPool, wrapping back to 0 after the last entry.
		/// </summary>
		private int						profitPoolPointer;
		
		public MainProfitDisplayer() : base()
		{
			Name = "MainProfitDisplayer";
			
			profitContainer = Pools.Container.Create();
			profitContainer.Name = "MainProfitDisplayerProfitContainer";
			AddChild(profitContainer);
			
			deadProfitContainer = Pools.Container.Create();
			AddChild(deadProfitContainer);
			deadProfitContainer.Name = "MainProfitDisplayerDeadProfitContainer";
			
			Scene.DefaultScene.Framer.AddEnterFrameListener(animateProfits);
			AddNotifListener(PROFIT_VALIDATED, onProfitValidated);
			manager.AddNotifListener("ON_FIELD_CHANGED", onModelChange);
			
			update();
		}

		private void initProfitPool()
		{
			profitPool 				= new List<Profit>();
			profitPoolPointer 		= 0;
			// Builds profitMaxCount + 1 rows, i.e. 5 with the default count.
			for (int i = 0; i < profitMaxCount+1; i++)
			{
				profitPool.Add(new Profit());
			}
		}

		private Profit getNextAvailableProfit()
		{
			Profit p = profitPool[profitPoolPointer];
			profitPoolPointer++;
			if (profitPoolPointer == profitPool.Count)
				profitPoolPointer = 0;
			return p;
		}

		private GainsFieldManager	manager { get { return MainScene.Scene.GainsFieldManager; } }
		private MobiFaceUI			face 	{ get { return MainScene.Scene.StatesManager.GetUI("uiMobiFace") as MobiFaceUI; } }
		
		
		/// <summary>
		/// With no gains at all, existing rows are left untouched.
		/// </summary>
		private void update()
		{
			List<CollectableGain> invRes = new List<CollectableGain>();
			DebugUtils.Channel("debugProfits").LogError("N COLLECTABLE GAINS RISKY : "+(manager.GetAllGains() != null ? manager.GetAllGains().Count : 0));
			if (manager.GetAllGains() != null)
				invRes.AddRange(manager.GetAllGains());
			DebugUtils.Channel("debugProfits").LogError("N COLLECTABLE GAINS : "+invRes.Count);
			if (invRes != null && invRes.Count > 0)
			{
				// After reversing, the manager's last gain becomes index 0 and binds to the first
				// row.
				invRes.Reverse();
				int nProfitsNew 				= invRes.Count;
				int nProfitsRegistered 			= profitContainer.NumChildren;
				// Example: 6 gains and 2 rows gives 4 missing but only 2 free places, so rows for
				// invRes[2] and invRes[3] are added.
				int nProfitsMissingInDisplay	= nProfitsNew - nProfitsRegistered;
				int profitPlaceAvailable		= profitMaxCount - nProfitsRegistered;
				if (nProfitsMissingInDisplay > 0)
				{
					for(int i = 0 ; i < nProfitsMissingInDisplay && i < profitPlaceAvailable ; i++)
					{
						addProfitFromCollectableGain(invRes[nProfitsRegistered + i]);
					}
				}
				
				nProfitsRegistered 	= profitContainer.NumChildren;
				// Row i is rebound to invRes[i]; UpdateSameGain rebuilds and animates only when
				// the gain reference changed.
				for(int i = 0 ; i < nProfitsRegistered ; i++)
				{
					Profit p = (profitContainer.GetChildAt(i) as Profit);
					p.UpdateSameGain(invRes[i]);
				}
			}
		}

		private void	addProfitFromCollectableGain(CollectableGain gain)
		{
			addProfit(new Profit(gain));
		}

		#region event handlers ---------------------------------------------------------------------
		
		private void onModelChange(Notif n)
		{
			update();
		}
		
		/// <summary>
		/// Plays the face's laugh, then slides the row left by its own width over 0.25 s; its
		/// removal happens in the tween command's Dispose.
		/// </summary>
		private void onProfitValidated(Notif n)
		{
			face.Face.PlayBehavior("laugh");
			Profit p = n.Target as Profit;
			deadProfitContainer.AddChild(p);
			Tween.Create(p).To(.25f, TweenParams.Create()
				.PositionX(p.X - p.Width)
				.Easing(Quadratic.EaseOut)
				.OnComplete(new ProfitAnimCloseTweenEndCommand(this))
				);
			// Collect runs only for rows built from a gain, and the animation only when that gain
			// carries a GainLoss; it starts one row width to the right of this displayer.
			if (p.Gain == null)
				return;
			p.Gain.Collect();
			if (p.Gain.Gain == null)
				return;
			MainScene.Scene.DispatchNotif(new GainLossAnimNotif(p.Gain.Gain, GetRealScaledX(MainScene.Scene) + p.Width, GetRealScaledY(MainScene.Scene)));
		}

		/// <summary>
		/// Unvalidated rows are assigned slots top-down: the first targets Y 0, the next
		/// -profitHeight, and so on; validated rows keep no slot. Each frame closes 1/20 of the
		/// gap, e.g. a row at -300 aiming at -100 moves 10.
		/// </summary>
		private void animateProfits(Notif n)
		{
			int i 	= profitMaxCount;
			int zero = -profitMaxCount * profitHeight;
			for (int j = 0; j < profitContainer.NumChildren; j++)
			{
				Profit p = profitContainer.GetChildAt(j) as Profit;
				if (!p.Validated)
				{
					p.Y += ((zero + i * profitHeight) - p.Y)/20f;
					i--;
				}
			}
		}
		
		#endregion event handlers

		#region facade -----------------------------------------------------------------------------
		
		/// <summary>
		/// Enters off the left edge at the next stack height, then slides to X 0 over 0.5 s.
		/// </summary>
		public void		addProfit(Profit p)
		{
			p.X 		= -p.Width - MobiDisplay.Get(10);
			p.Y			= -profitContainer.NumChildren * profitHeight;
			profitContainer.AddChild(p);
			Tween.Create(p).To(.5f, TweenParams.Create().PositionX(0).Easing(Quadratic.EaseOut));
		}
		
		public void		removeProfit(Profit p)
		{
			p.Destroy();
		}
		
		public void	Hide()
		{
			// Slides far off to the left over 1 s; Show brings it back to X 0.
			Tween.Create(this).To(1, TweenParams.Create().PositionX(MobiDisplay.Get(-2000)).Easing(Quadratic.EaseOut));
		}
		
		public void	Show()
		{
			Tween.Create(this).To(1, TweenParams.Create().PositionX(0).Easing(Quadratic.EaseOut));
		}
		
		#endregion facade --------------------------------------------------------------------------
		
		/// <summary>
		/// Unhooks the frame, validation and model listeners so no update runs against a destroyed
		/// display.
		/// </summary>
		public override void Destroy()
		{
			Scene.DefaultScene.Framer.RemoveEnterFrameListener(animateProfits);
			RemoveNotifListener(PROFIT_VALIDATED, onProfitValidated);
			manager.RemoveNotifListener("ON_FIELD_CHANGED", onModelChange);
			base.Destroy();
		}
	}

	public class ProfitAnimCloseTweenEndCommand : TweenCommand
	{
		private MainProfitDisplayer pd;

		public ProfitAnimCloseTweenEndCommand(MainProfitDisplayer p)
		{
			pd = p;
		}

		/// <summary>
		/// Nothing happens at tween end; the row is removed in Dispose through the tween's target.
		/// </summary>
		public override void	Execute()
		{}

		public override void	Dispose()
		{
			pd.removeProfit(target as Profit);
			pd = null;
		}
	}
	
	public class Profit: Container
	{
		public const string PROFIT_CLICK = "profit_click";
				
		public Container	bg;
		public Container	profitContainer;
		public Container	actionContainer;
		
		public Shape		bgOpening;
		public Shape		bgClosing;
		public Shape		bgDyn;
		
		public Shape		separator;
		public Shape		sourceIcon;
		public Shape		profitIcon;

		public TextField	txtMsg;
		public TextField	txtProfit;
		
		/// <summary>
		/// Guards validate so the validation actions fire at most once per row.
		/// </summary>
		protected bool		validated;
		
		/// <summary>
		/// An empty value means validation dispatches no JSON action.
		/// </summary>
		protected string 	validateActionData = string.Empty;
		
		protected CollectableGain gain;
		
		public Profit() : base()
		{
			Name = "Profit";
			bg 					= Pools.Container.Create();
			profitContainer 	= Pools.Container.Create();
			profitContainer.Name = "ProfitContainer";
			actionContainer 	= Pools.Container.Create();
			
			bgOpening 			= Pools.Shape.Create();
			bgClosing 			= Pools.Shape.Create();
			sourceIcon 			= Pools.Shape.Create();
			profitIcon 			= Pools.Shape.Create();

			bgDyn		 	 	= Pools.Shape.Create(ColorMaterialManager.GetInstance().GetMaterial(Color.white), MobiDisplay.Get(10), MobiDisplay.Get(74));
			separator 			= Pools.Shape.Create("shared_main_profit_separator");

			txtMsg 				= Pools.TextField.Create("font_tekton_25");
			txtProfit 			= Pools.TextField.Create("font_tekton_25");
			
			bg.AddChild(bgOpening);
			bg.AddChild(bgDyn);
			bg.AddChild(bgClosing);
			
			profitContainer.AddChild(txtMsg);
			profitContainer.AddChild(separator);
			profitContainer.AddChild(txtProfit);
			profitContainer.AddChild(profitIcon);
			AddChild(bg);
			AddChild(sourceIcon);
			AddChild(profitContainer);
			AddChild(actionContainer);
			
			bgDyn.ForcedZValue 		= -500;
			
			bgOpening.ForcedZValue 	= -600;
			bgClosing.ForcedZValue 	= -600;
			
			separator.ForcedZValue 	= -700;
			sourceIcon.ForcedZValue = -700;
			txtMsg.ForcedZValue 	= -700;
			txtProfit.ForcedZValue 	= -700;
			profitIcon.ForcedZValue = -700;
			
			bg.Interactive = true;
			bg.AddNotifListener(TouchNotif.UP, onTouchUp);
			
			// Action buttons raise PROFIT_CLICK, which validates the row and then runs the
			// button's own action.
			AddNotifListener(PROFIT_CLICK, onBtActionUp);
		}
		
		public Profit(CollectableGain g) : this()
		{
			Gain = g;
		}

		public Profit(string sourceAssetID, string msg, string profitMsg, string profitAssetID, string actionData) : this()
		{
			build(sourceAssetID, msg, profitMsg, profitAssetID, actionData);
		}

		public CollectableGain Gain
		{
			get { return gain; }
			// Assigning null only stores it; the display keeps its previous content.
			set
			{
				gain = value;
				if (gain != null)
					buildFromGain(gain);
			}
		}

		/// <summary>
		/// Missing pictos fall back to a level-up source icon and a coin profit icon, and missing
		/// labels become empty; action data is always empty here, so an earlier validateActionData
		/// is kept.
		/// </summary>
		public void buildFromGain(CollectableGain g)
		{
			gain = g;
			
			string		sourceAssetID;
			if (gain.SourcePicto != null)
				sourceAssetID 	= gain.SourcePicto.SpriteID;			
			else
				sourceAssetID 	= "shared_icon_levelup_mini";

			string msg;
			if (gain.SourceLabel != null)
				msg 			= gain.SourceLabel;
			else
				msg 			= string.Empty;

			string profitMsg;
			if (gain.GainLabel != null)
				profitMsg 		= gain.GainLabel;
			else
				profitMsg 		= string.Empty;

			string profitAssetID;
			if (gain.GainPicto != null)
				profitAssetID 	= gain.GainPicto.SpriteID;
			else
				profitAssetID 	= "shared_icon_coin";
			
			string actionData 	= string.Empty;

			build(sourceAssetID, msg, profitMsg, profitAssetID, actionData);
		}
		
		public void build(string sourceAssetID, string msg, string profitMsg, string profitAssetID, string actionData)
		{
			// Only non-empty action data overwrites the stored value; an earlier one survives
			// otherwise.
			if (actionData != string.Empty)
			{
				validateActionData 	= actionData;
			}
			
			bgOpening.AssetId 	= "shared_main_profit_bg_opening";
			bgClosing.AssetId 	= "shared_main_profit_bg_closing";
			sourceIcon.AssetId 	= sourceAssetID;
			txtMsg.Text 		= msg.ToUpper();
			txtProfit.Text 		= profitMsg;
			profitIcon.AssetId 	= profitAssetID;

			dimensionning();
		}
		
		/// <summary>
		/// Chains left to right: the source icon is centered on the opening cap and nudged 10
		/// right, then the content follows the cap. Inside it come the message, the separator 10
		/// further, the profit text 10 past the separator, and the icon 10 past the text. The
		/// middle background is stretched to the content width between the two caps, and the
		/// buttons start 5 past the background.
		/// </summary>
		public void dimensionning()
		{
			UDisplay.align(sourceIcon,	bgOpening, DisplayAlign.Center).X += MobiDisplay.Get(10);
			profitContainer.X 	= (int)(bgOpening.Width + MobiDisplay.Get(10));

			UDisplay.alignV(txtMsg, 		bg, DisplayAlign.Center);
			UDisplay.alignV(separator, 	bg, DisplayAlign.Center).X = (int)(txtMsg.X 		+ txtMsg.Width 		+ MobiDisplay.Get(10));
			UDisplay.alignV(txtProfit, 	bg, DisplayAlign.Center).X = (int)(separator.X 	+ MobiDisplay.Get(10));
			UDisplay.alignV(profitIcon, 	bg, DisplayAlign.Center).X = (int)(txtProfit.X 	+ txtProfit.Width 	+ MobiDisplay.Get(10));

			bgDyn.ScaleX 		= 1;
			bgDyn.Width 		= profitContainer.Width;
			
			bgDyn.X 			= (int)(bgOpening.X + bgOpening.Width);
			
			bgClosing.X 		= (int)(bgDyn.X + bgDyn.Width);
			
			actionContainer.X 	= (int)(bg.X + bg.Width + MobiDisplay.Get(5));
		}
		/// <summary>
		/// Reference comparison: on a new gain the row rebuilds, jumps to X 50 and slides back to 0
		/// over 1 s.
		/// </summary>
		public void UpdateSameGain(CollectableGain g)
		{
			if ((object)g != (object)gain)
			{
				buildFromGain(g);
				Tween.Create(this).Apply(TweenParams.Create().PositionX(MobiDisplay.Get(50))).To(1, TweenParams.Create().PositionX(0));
			}			
		}

		/// <summary>
		/// Same rebuild as UpdateSameGain, but without the slide.
		/// </summary>
		public void UpdateWithNewGain(CollectableGain g)
		{
			if ((object)g != (object)gain)
			{
				buildFromGain(g);
			}			
		}
		
		public void	onTouchUp(Notif n)
		{
			validate();
		}

		public void validate()
		{
			if (validated)
				return;
			validated 		= true;
			if (validateActionData != string.Empty)
				DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, validateActionData));
			DispatchNotif(new Notif(MainProfitDisplayer.PROFIT_VALIDATED, true));
		}
		
		public void	onBtActionUp(Notif n)
		{
			validate();
			// The event target is cast to the button that raised PROFIT_CLICK so its own action
			// data can be run.
			ProfitActionBt action = n.Target as ProfitActionBt;
			if (action.actionData != string.Empty)
				DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, action.actionData));
		}
		
		public void AddActionBt(string actionAssetID, string commandString)
		{
			ProfitActionBt bt 	= new ProfitActionBt(actionAssetID, commandString, this);
			// Buttons line up horizontally, each offset by count × (width + 5); the group is then
			// re-centered vertically on the background.
			bt.X 				= (int)(actionContainer.NumChildren * (bt.Width + MobiDisplay.Get(5)));
			actionContainer.AddChild(bt);
			
			UDisplay.alignV(actionContainer, bg, DisplayAlign.Center);
		}

		public bool Validated
		{
			get { return validated; }
			// Clearing this lets validate run again.
			set { validated = value; }
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}
}

/*
 * Builds and runs a modal popup: a half-transparent cover over the whole scene, then a panel
 * framed by four corner sprites and four white bars, with an optional title, a content area and up
 * to three buttons (close, OK, cancel). Open runs init, which takes parts from the pools, wires
 * the touch listeners, optionally starts a remote image load and then calls redraw. redraw runs
 * draw, dimensioning and place in that fixed order, because sizing measures the children that draw
 * added and placement uses the sizes just computed. One PopupParam drives every step, and touches
 * become notifs, JSON command notifs and callbacks taken from it.
 */
using System.Collections;
using com.nordevo.fw.unity.view.display.materials;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using UnityEngine;
using com.nordevo.fw.unity.file;
using com.nordevo.project.phonefight.enums;
namespace com.nordevo.project.phonefight.view.ui.popup
{
    /// <summary>
    /// The layout steps and the touch handler are virtual and the parts are protected fields, so a
    /// subclass can change any step while redraw keeps the same order.
    /// </summary>
    public class Popup : Container
    {
        /// <summary>
        /// Sizes in design units, scaled once through MobiDisplay.Get when the class is first used.
        /// Corners, bars and background are all created at CORNER_WIDTH by CORNER_HEIGHT and
        /// stretched later in place.
        /// </summary>
        protected static float CORNER_WIDTH = MobiDisplay.Get(50f);
        protected static float CORNER_HEIGHT = MobiDisplay.Get(50f);
        protected static float BT_WIDTH = MobiDisplay.Get(100f);
        protected static float BT_HEIGHT = MobiDisplay.Get(75f);
        protected static float CLOSE_WIDTH = MobiDisplay.Get(80f);
        protected static float CLOSE_HEIGHT = MobiDisplay.Get(80f);

        /// <summary>
        /// Names of the bubbling notifs this popup dispatches. CLOSE follows the OK, cancel and
        /// close buttons, but not a content touch.
        /// </summary>
        public const string OK_CLICKED       = "popup_ok_clicked";
        public const string CANCEL_CLICKED   = "popup_cancel_clicked";
        public const string CLOSE_CLICKED    = "popup_close_clicked";
        public const string CONTENT_CLICKED  = "popup_content_clicked";
        public const string CLOSE            = "close_popup";
        public const string FORCE_CLOSE      = "force_close_popup";
        public const string CLOSED           = "popup_closed";

        protected Shape background;
        protected Shape coverScreen;
        protected Shape barT;
        protected Shape barB;
        protected Shape barL;
        protected Shape barR;
        protected Shape cornerTL;
        protected Shape cornerTR;
        protected Shape cornerBL;
        protected Shape cornerBR;
        protected MobiBt btOk;
        protected MobiBt btCancel;
        protected MobiBt btClose;
        protected Container additionalHeader;
        protected Container popupContainer;
        protected Container contentContainer;
        protected Container dynamicContent;
        protected TextField txtMessage;
        protected TextField txtTitle;
        protected ColorMaterial whiteMaterial;
        protected ColorMaterial coverScreenMaterial;
        protected DistantFileAvailablerStack distantPhotoLoader;
        protected Shape distantPhoto;

        /// <summary>
        /// Lower bounds for the content size, set in dimensioning. The minimum width fits two
        /// buttons side by side plus a small gap.
        /// </summary>
        protected float content_width_min;
        protected float content_height_min;

        /// <summary>
        /// Recomputed on every redraw. popup_width and popup_height are the content size plus the
        /// horizontal and vertical padding.
        /// </summary>
        protected float content_width;
        protected float content_height;
        protected float content_forced_width;
        protected float content_forced_height;
        protected float popup_width;
        protected float popup_height;
        protected float padding_top;
        protected float padding_bottom;
        protected float padding_V;
        protected float padding_H;
        protected float content_x;
        protected float content_y;
        /// <summary>
        /// Starting values only: dimensioning overwrites both from PopupParam.PaddingLeft and
        /// PaddingRight.
        /// </summary>
        protected float padding_left = MobiDisplay.Get(20);
        protected float padding_right = MobiDisplay.Get(20);

        protected PopupParam popupParam;

        /// <summary>
        /// Copied into ForcedZValue only in init, so a change takes effect only if it is made
        /// before Open.
        /// </summary>
        protected int zLevel = ZSortLevel.POP_UP_LEVEL;

        public Popup()
        {
            this.zLevel = ZSortLevel.POP_UP_LEVEL;
        }

        /// <summary>
        /// Runs the parameterless constructor first, then SetParams, which replaces zLevel with the
        /// param's ForcedZLevel.
        /// </summary>
        public Popup(object param)
            : this()
        {
            this.SetParams(param);
        }

        public Container AdditionalHeader
        {
            get { return this.additionalHeader; }
        }

        public PopupParam PopupParam
        {
            get { return this.popupParam; }
        }

        public int ZLevel
        {
            get { return this.zLevel; }
            set { this.zLevel = value; }
        }

        public virtual void Open()
        {
            init();
        }
        /// <summary>
        /// Close destroys the popup instead of hiding it, and dispatches nothing itself.
        /// </summary>
        public virtual void Close()
        {
            Destroy();
        }
        protected virtual void init()
        {
            this.ForcedZValue = this.zLevel;

            // popupContainer holds the whole panel and is what place centres. additionalHeader
            // starts empty and is exposed for subclasses.
            this.popupContainer = Pools.Container.Create();
            this.additionalHeader = Pools.Container.Create();

            // A popup built without params gets a default PopupParam, so draw, dimensioning and
            // the touch handler can read it without null checks.
            if (this.popupParam == null)
            {
                this.popupParam = new PopupParam();
            }
            whiteMaterial = ColorMaterialManager.GetInstance().GetMaterial(Color.white);
            coverScreenMaterial = ColorMaterialManager.GetInstance().GetMaterial(Color.black);
            
            this.cornerTL = Pools.Shape.Create("shared_bg_corner_tl");
            this.cornerTR = Pools.Shape.Create("shared_bg_corner_tr");
            this.cornerBL = Pools.Shape.Create("shared_bg_corner_bl");
            this.cornerBR = Pools.Shape.Create("shared_bg_corner_br");
            
            this.btClose = new MobiBt("shared_bt_close");
            this.btClose.ActivateSoundId = "sound_fx_cancellation";
            this.btOk = new MobiBt("shared_bt_ok");
            this.btCancel = new MobiBt("shared_bt_cancel");
            this.btCancel.ActivateSoundId = "sound_fx_cancellation";
            this.txtMessage = Pools.TextField.Create("font_tekton_38");
            this.txtTitle = Pools.TextField.Create("font_tekton_25");

            // The bars and background start as CORNER_WIDTH by CORNER_HEIGHT white shapes, and
            // place stretches them to the frame size.
            this.barT = Pools.Shape.Create(whiteMaterial, Popup.CORNER_WIDTH, Popup.CORNER_HEIGHT);
            this.barB = Pools.Shape.Create(whiteMaterial, Popup.CORNER_WIDTH, Popup.CORNER_HEIGHT);
            this.barL = Pools.Shape.Create(whiteMaterial, Popup.CORNER_WIDTH, Popup.CORNER_HEIGHT);
            this.barR = Pools.Shape.Create(whiteMaterial, Popup.CORNER_WIDTH, Popup.CORNER_HEIGHT);
            this.background = Pools.Shape.Create(whiteMaterial, Popup.CORNER_WIDTH, Popup.CORNER_HEIGHT);
            
            // A black cover that spans the whole scene at half alpha and is marked interactive.
            // draw adds it as the first child, before the panel.
            this.coverScreen = Pools.Shape.Create(this.coverScreenMaterial, MainScene.WIDTH, MainScene.HEIGHT);
            this.coverScreen.Alpha = 0.5f;
            this.coverScreen.Interactive = true;
            
            this.contentContainer = Pools.Container.Create();
            
            // All three buttons and the content area share one handler, which tells them apart by
            // the notif's CurrentTarget.
            this.btClose.AddNotifListener(BtNotif.ACTIVATE, this.touchUpHandler);
            this.btOk.AddNotifListener(BtNotif.ACTIVATE, this.touchUpHandler);
            this.btCancel.AddNotifListener(BtNotif.ACTIVATE, this.touchUpHandler);

            this.contentContainer.AddNotifListener(TouchNotif.UP, this.touchUpHandler);

            // Load distant_file
            if (this.popupParam.HasRemoteContent)
            {
                // The loader keys the file as "id1". If completion arrives after the redraw below,
                // dimensioning does not measure the photo, and its size comes from ForcedWidth and
                // ForcedHeight.
                this.distantPhotoLoader = new DistantFileAvailablerStack(MainScene.Scene, Priority.HIGH);
                this.distantPhotoLoader.AddNotifListener("complete", this.onDistantFileReady);
                this.distantPhotoLoader.StackFile("id1", this.popupParam.ContentURL);
                this.distantPhotoLoader.StartLoad();
            }

            this.redraw();
        }

        

        /// <summary>
        /// Takes a PopupParam as it is, or reads the fields from the "PopupUI" entry of a
        /// Hashtable. A Hashtable without that entry, any other type, or null all give a default
        /// PopupParam.
        /// </summary>
        public void SetParams(object param)
        {
            if (param is PopupParam)
            {
                this.popupParam = (PopupParam)param;
            }
            else if (param is Hashtable)
            {
                this.popupParam = new PopupParam();
                if (((Hashtable)param)["PopupUI"] != null)
                {
                    this.popupParam.FromHashtable((Hashtable)(((Hashtable)param)["PopupUI"]));
                }
            }
            else
            {
                this.popupParam = new PopupParam();
            }

            // Every branch ends here, so ZLevel always comes from ForcedZLevel and overrides the
            // constructor's POP_UP_LEVEL.
            this.ZLevel = this.popupParam.ForcedZLevel;
        }

        /// <summary>
        /// Fetches the loaded file as a Material by the id carried in the FileLoadNotif and shows
        /// it inside the content area as an interactive shape at the forced content size. redraw is
        /// not called, so the frame keeps its existing size.
        /// </summary>
        private void onDistantFileReady(Notif n)
        {
            FileLoadNotif fln = n as FileLoadNotif;
            Material mat = (Material)this.distantPhotoLoader.GetContentOfType(typeof(Material), fln.File.Id);
            this.distantPhoto = Pools.Shape.Create(mat, this.popupParam.ForcedWidth, this.popupParam.ForcedHeight);
            this.distantPhoto.Interactive = true;

            this.contentContainer.AddChild(this.distantPhoto);
        }

        public float PopupContainerWidth
        {
            get { return this.popupContainer.Width; }
        }

        public float PopupContainerHeight
        {
            get { return this.popupContainer.Height; }
        }

        public float PopupContainerX
        {
            get { return this.popupContainer.X; }
        }

        public float PopupContainerY
        {
            get { return this.popupContainer.Y; }
        }

        /// <summary>
        /// The order matters: draw attaches the children, dimensioning reads contentContainer.Width
        /// and Height from them, and place uses the resulting popup_width and popup_height.
        /// </summary>
        public void redraw()
        {
            this.draw();
            this.dimensioning();
            this.place();
        }

        /// <summary>
        /// Caller-supplied DisplayContent is destroyed only if it has not already been cleared, and
        /// the param drops the reference in both cases.
        /// </summary>
        public override void Destroy()
        {
            if(this.popupParam != null)
            {
                if (this.popupParam.DisplayContent != null && !this.popupParam.DisplayContent.Cleared)
                {
                    this.popupParam.DisplayContent.Destroy();
                }
                this.popupParam.DisplayContent = null;
            }
            
            

            if (this.additionalHeader != null)
            {
                this.additionalHeader.Destroy();
                this.additionalHeader = null;
            }
            
            if (this.btOk != null)
            {
                this.btOk.Destroy();
                this.btOk = null;
            }

            if (this.btCancel != null)
            {
                this.btCancel.Destroy();
                this.btCancel = null;
            }

            if (this.btClose != null)
            {
                this.btClose.Destroy();
                this.btClose = null;
            }

            if (this.txtMessage != null)
            {
                this.txtMessage.Destroy();
                this.txtMessage = null;
            }

            if (this.txtTitle != null)
            {
                this.txtTitle.Destroy();
                this.txtTitle = null;
            }
            
            if (this.dynamicContent != null)
            {
                this.dynamicContent.Destroy();
                this.dynamicContent = null;
            }
            if (this.distantPhoto != null)
            {
                this.distantPhoto.Destroy();
                this.distantPhoto = null;
            }
            // The listener is removed before the loader is destroyed, so onDistantFileReady is no
            // longer registered for a late completion.
            if (this.distantPhotoLoader != null)
            {
                this.distantPhotoLoader.RemoveNotifListener("complete", this.onDistantFileReady);
                this.distantPhotoLoader.Destroy();
                this.distantPhotoLoader = null;
            }


            base.Destroy();
        }

        /// <summary>
        /// The title, message and buttons are added only when the param asks for them. place
        /// positions every part whether it was added or not.
        /// </summary>
        protected virtual void draw()
        {
            this.AddChild(this.coverScreen);
            this.AddChild(this.popupContainer);
            this.popupContainer.AddChild(this.background);
            this.popupContainer.AddChild(this.cornerTL);
            this.popupContainer.AddChild(this.cornerTR);
            this.popupContainer.AddChild(this.cornerBL);
            this.popupContainer.AddChild(this.cornerBR);
            this.popupContainer.AddChild(this.barT);
            this.popupContainer.AddChild(this.barB);
            this.popupContainer.AddChild(this.barL);
            this.popupContainer.AddChild(this.barR);

            if (popupParam.Title != null)
            {
                this.txtTitle.Text = popupParam.Title;
                this.popupContainer.AddChild(this.txtTitle);
            }

            // DisplayContent takes precedence: when it is present, Message is ignored even if set.
            if (this.popupParam.HasDisplayContent)
            {
                this.contentContainer.AddChild(this.popupParam.DisplayContent);
                
            }
            else
            {
                if (popupParam.Message != null)
                {
                    this.txtMessage.Text = MobiString.RuntimeString(popupParam.Message);
                    this.contentContainer.AddChild(this.txtMessage);
                }
            }

            this.popupContainer.AddChild(this.contentContainer);
            this.popupContainer.AddChild(this.additionalHeader);

            // The close button shows for either IsClosable or a close action. dimensioning uses
            // the same test to reserve extra top padding.
            if (popupParam.IsClosable || popupParam.HasCloseAction)
            {
                this.popupContainer.AddChild(this.btClose);
            }
            if (popupParam.HasOkAction)
            {
                this.popupContainer.AddChild(this.btOk);
            }
            if (popupParam.HasCancelAction)
            {
                this.popupContainer.AddChild(this.btCancel);
            }
        }

        /// <summary>
        /// Example, taking MobiDisplay.Get as returning its argument: a closable popup with an OK
        /// action, no forced size, no top or bottom padding in the param and a 150 by 40 message.
        /// padding_top is 50 + 16 = 66 and padding_bottom is 50 + 75 + 20 = 145. The width rises to
        /// the minimum 100 * 2 + 10 = 210 and the height stays 40, so the popup is 210 plus the
        /// side paddings wide and 40 + 211 = 251 high.
        /// </summary>
        protected virtual void dimensioning()
        {
            // Top and bottom paddings from the param count only when positive. Zero or less falls
            // back to the corner height, plus room for the close button on top or the button row
            // at the bottom.
            if (popupParam.PaddingTop > 0)
            {
                this.padding_top = popupParam.PaddingTop;
            }
            else if (popupParam.IsClosable || popupParam.HasCloseAction)
            {
                this.padding_top = CORNER_HEIGHT + MobiDisplay.Get(16);
            }
            else
            {
                this.padding_top = CORNER_HEIGHT;
            }

            if (popupParam.PaddingBottom > 0)
            {
                this.padding_bottom = popupParam.PaddingBottom;
            }
            else if (popupParam.HasOkAction || popupParam.HasCancelAction)
            {
                this.padding_bottom = CORNER_HEIGHT + BT_HEIGHT + MobiDisplay.Get(20);
            }
            else
            {
                this.padding_bottom = CORNER_HEIGHT;
            }

            this.content_width_min = BT_WIDTH * 2 + MobiDisplay.Get(10);
            this.content_height_min = MobiDisplay.Get(10);

            // -1 means the size is not forced. A forced size is used exactly, even when it is
            // below the minimum.
            if (popupParam.ForcedWidth != -1)
            {
                this.content_width = popupParam.ForcedWidth;
            }
            else if (this.contentContainer.NumChildren > 0)
            {
                this.content_width = this.contentContainer.Width;
                if (this.content_width <= this.content_width_min)
                {
                    this.content_width = this.content_width_min;
                }
            }
            else
            {
                this.content_width = this.content_width_min;
            }

            if (popupParam.ForcedHeight != -1)
            {
                this.content_height = popupParam.ForcedHeight;
            }
            else if (this.contentContainer.NumChildren > 0)
            {
                this.content_height = this.contentContainer.Height;
                if (this.content_height <= this.content_height_min)
                {
                    this.content_height = this.content_height_min;
                }
            }
            else
            {
                this.content_height = this.content_height_min;
            }

            // Unlike top and bottom, the side paddings are taken from the param with no fallback,
            // so zero gives flush sides.
            this.padding_left = popupParam.PaddingLeft;
            this.padding_right = popupParam.PaddingRight;

            this.padding_V = this.padding_top + this.padding_bottom;
            this.padding_H = this.padding_left + this.padding_right;

            this.popup_width = this.content_width + this.padding_H;
            this.popup_height = this.content_height + this.padding_V;
        }

        /// <summary>
        /// Y 0 is the bottom edge of the panel: the bottom corners and bar sit there, and the top
        /// row sits at popup_height minus the corner height, lowered a further 2 scaled units.
        /// </summary>
        protected virtual void place()
        {
            // The background fills the interior between the frame pieces, so popup_width and
            // popup_height need to exceed twice the corner size for it to have a positive size.
            this.background.X = Popup.CORNER_WIDTH;
            this.background.Y = Popup.CORNER_HEIGHT;
            this.background.Width = this.popup_width - Popup.CORNER_WIDTH * 2;
            this.background.Height = this.popup_height - Popup.CORNER_HEIGHT * 2;

            this.cornerTL.X = 0;
            this.cornerTL.Y = this.popup_height - this.cornerTR.Height - MobiDisplay.Get(2);
            this.cornerTR.X = this.popup_width - Popup.CORNER_WIDTH;
            this.cornerTR.Y = this.popup_height - Popup.CORNER_HEIGHT - MobiDisplay.Get(2);
            this.cornerBL.X = 0;
            this.cornerBL.Y = 0;
            this.cornerBR.X = this.popup_width - Popup.CORNER_WIDTH;
            this.cornerBR.Y = 0;

            this.barT.X = Popup.CORNER_WIDTH;
            this.barT.Y = this.popup_height - Popup.CORNER_HEIGHT - MobiDisplay.Get(2);
            this.barT.Width = this.popup_width - Popup.CORNER_WIDTH * 2;
            this.barB.X = Popup.CORNER_WIDTH;
            this.barB.Y = 0;
            this.barB.Width = this.popup_width - Popup.CORNER_WIDTH * 2;
            this.barL.X = 0;
            this.barL.Y = Popup.CORNER_HEIGHT;
            this.barL.Height = this.popup_height - (this.cornerTL.Height + this.cornerBL.Height);
            this.barR.X = this.popup_width - Popup.CORNER_WIDTH;
            this.barR.Y = Popup.CORNER_HEIGHT;
            this.barR.Height = this.popup_height - Popup.CORNER_HEIGHT * 2;

            // The close button's left edge is at popup_width - 70. With its 80-unit width it
            // extends 10 units past the right edge, and in the same way it rises 25 units above
            // the top edge.
            this.btClose.X = this.popup_width - Popup.CLOSE_WIDTH + MobiDisplay.Get(10);
            this.btClose.Y = this.popup_height - Popup.CLOSE_HEIGHT + MobiDisplay.Get(25);
            // OK sits at the bottom right and cancel at the bottom left, both just above the
            // bottom corner row, inside the strip that dimensioning reserved.
            this.btOk.X = this.popup_width - Popup.BT_WIDTH;
            this.btOk.Y = Popup.CORNER_HEIGHT;
            this.btCancel.X = 0;
            this.btCancel.Y = Popup.CORNER_HEIGHT;
            this.txtTitle.X = MobiDisplay.Get(20);
            this.txtTitle.Y = this.popup_height - Popup.CORNER_HEIGHT / 2 - MobiDisplay.Get(10);

            this.txtMessage.Y = this.txtMessage.Height;

            this.content_x = this.padding_left;
            this.content_y = this.padding_bottom;
            this.contentContainer.X = this.content_x;
            this.contentContainer.Y = this.content_y;
            // Centres the panel in the scene. For example, a 1000-wide scene and a 400-wide popup
            // give X = 300.
            this.popupContainer.X = (MainScene.WIDTH - this.popup_width) / 2;
            this.popupContainer.Y = (MainScene.HEIGHT - this.popup_height) / 2;

            // The additional header is anchored at the panel's left edge and at the top corner's
            // Y, so anything added to it follows the top of the frame.
            this.additionalHeader.X = this.barL.X;
            this.additionalHeader.Y = this.cornerTL.Y;
        }

        /// <summary>
        /// Each source runs the same sequence: its JSON action as an NTF_CMD_PROCESS_JSON_ACTION
        /// notif, then its stored notif, then its callback, then the matching clicked notif. The
        /// three buttons also dispatch CLOSE, and a content touch does not. A notif whose
        /// CurrentTarget matches none of them does nothing.
        /// </summary>
        protected virtual void touchUpHandler(Notif ntf)
        {
            if (ntf.CurrentTarget == this.btClose)
            {
                if (this.popupParam.CloseTouchJson != null)
                {
                    this.DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, popupParam.CloseTouchJson));
                }
                if (this.popupParam.CloseTouchNotif != null)
                {
                    this.DispatchNotif(this.popupParam.CloseTouchNotif);
                }
                if (this.popupParam.CloseTouchAction != null)
                {
                    this.popupParam.CloseTouchAction();
                }
                
                this.DispatchNotif(new Notif(Popup.CLOSE_CLICKED, true));
                this.DispatchNotif(new Notif(Popup.CLOSE, true));
            }
            if (ntf.CurrentTarget == this.btOk)
            {
                if (this.popupParam.OkTouchJson != null)
                {
                    this.DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, popupParam.OkTouchJson));
                }
                if (this.popupParam.OkTouchNotif != null)
                {
                    this.DispatchNotif(this.popupParam.OkTouchNotif);
                }
                if (this.popupParam.OkTouchAction != null)
                {
                    this.popupParam.OkTouchAction();
                }
                
                this.DispatchNotif(new Notif(Popup.OK_CLICKED, true));
                this.DispatchNotif(new Notif(Popup.CLOSE, true));
            }
            if (ntf.CurrentTarget == this.btCancel)
            {
                if (this.popupParam.CancelTouchJson != null)
                {
                    this.DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, popupParam.CancelTouchJson));
                }
                if (this.popupParam.CancelTouchNotif != null)
                {
                    this.DispatchNotif(this.popupParam.CancelTouchNotif);
                }
                if (this.popupParam.CancelTouchAction != null)
                {
                    this.popupParam.CancelTouchAction();
                }
                
                this.DispatchNotif(new Notif(Popup.CANCEL_CLICKED, true));
                this.DispatchNotif(new Notif(Popup.CLOSE, true));
            }
            if (ntf.CurrentTarget == this.contentContainer)
            {
                if (this.popupParam.ContentTouchJson != null)
                {
                    this.DispatchNotif(new JsonNotif("NTF_CMD_PROCESS_JSON_ACTION", true, popupParam.ContentTouchJson));
                }
                if (this.popupParam.ContentTouchNotif != null)
                {
                    this.DispatchNotif(this.popupParam.ContentTouchNotif);
                }
                if (this.popupParam.ContentTouchAction != null)
                {
                    this.popupParam.ContentTouchAction();
                }

                this.DispatchNotif(new Notif(Popup.CONTENT_CLICKED, true));
            }
        }
    }
}

/*
 * Builds the settings screen out of stacked containers. A SettingsContainer stacks SettingsModule
 * blocks one under another. Each module lays out a footer, an optional content block and a header,
 * and the content block in turn stacks option rows such as plain text, buttons and toggle rows.
 * Every stacking step follows the same pattern: place the child at the running PosY, add it, then
 * advance PosY by the child's height plus PadY. Buttons and toggles only report taps by
 * dispatching their CLICK notif, and a toggle's shown state changes only when Update is called
 * from outside.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.utils;
using com.nordevo.fw.unity.tween;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.view.components.notifs;
using com.nordevo.project.phonefight.model.settings;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.collections.pools;
using UnityEngine;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.view.ui.settings
{
    public class SettingsContainer : Container
    {
        //props
        public float PosY = MobiDisplay.Get(0);
        public float PadY = MobiDisplay.Get(20);

        //constructor
        public SettingsContainer()
        {

        }

        /// <summary>
        /// Stacks modules in call order, and a null module is skipped without moving PosY. Example:
        /// with PosY 0, PadY resolving to 20 and a module 300 high, the module sits at 0 and the
        /// next one at 320.
        /// </summary>
        public void AddModule(SettingsModule module)
        {
            if (module != null)
            {
                module.Y = PosY;
                AddChild(module);
                PosY += module.Height + PadY;
            }
        }
    }

    /// <summary>
    /// A block made of header, content and footer. Init must run before redraw, because draw reads
    /// footer and header without null checks.
    /// </summary>
    public class SettingsModule : Container
    {
        //props
        public SettingsModuleHeader header;
        public SettingsModuleContent content;
        public SettingsModuleFooter footer;
        /// <summary>
        /// Running offset used by draw. It starts at zero and draw only ever adds to it.
        /// </summary>
        public float PosY;
        public float PadY = MobiDisplay.Get(20);

        //constructor
        public SettingsModule()
        {

        }

        /// <summary>
        /// Builds the header from the title and icon asset, creates a fresh footer and takes over
        /// the caller's content, which Destroy later tears down. Content may be null. Content must
        /// already be filled, because redraw reads its Height straight away.
        /// </summary>
        public void Init(string title, string titleAsset, SettingsModuleContent cnt)
        {
            header = new SettingsModuleHeader(title, titleAsset);
            footer = new SettingsModuleFooter();
            content = cnt;

            redraw();
        }

        public virtual void redraw()
        {
            draw();
        }

        /// <summary>
        /// Places the footer at the first offset, then the content if there is one, then the
        /// header, each followed by a PadY gap.
        /// </summary>
        protected virtual void draw()
        {
            // footer
            footer.Y = PosY;
            PosY += footer.Height + PadY;
            AddChild(footer);
            // content
            if (content != null)
            {
                content.Y = PosY;
                PosY += content.Height + PadY;
                AddChild(content);
            }
            // header
            header.Y = PosY;
            PosY += header.Height + PadY;
            AddChild(header);
        }

        /// <summary>
        /// Destroys each owned part that exists before the container itself, so a module whose Init
        /// never ran can still be destroyed.
        /// </summary>
        public override void Destroy()
        {
            if (header != null)
            {
                header.Destroy();
            }

            if (content != null)
            {
                content.Destroy();
            }

            if (footer != null)
            {
                footer.Destroy();
            }

            base.Destroy();
        }
    }

    /// <summary>
    /// Common base for option rows. It holds an arbitrary data payload and empty hooks that
    /// subclasses override. The base constructor calls none of these hooks.
    /// </summary>
    public class SettingsModuleComponent : Container
    {
        //attributes
        protected object data;

        public virtual object Data
        {
            get { return data; }
            set { data = value; }
        }

        public SettingsModuleComponent()
        {

        }

        protected virtual void init()
        {

        }

        public virtual void Redraw()
        {

        }

        protected virtual void draw()
        {
        }

        protected virtual void reset()
        {

        }
    }

    public class SettingsModuleOptionBar : SettingsModuleComponent
    {
        //constructor
        public SettingsModuleOptionBar()
        {

        }
    }

    public class SettingsModuleHeader : Container
    {
        //props
        public Shape titleBg;
        public TextField titleTxt;
        public Shape icon;

        //constructor
        public SettingsModuleHeader(string title, string iconAsset)
        {
            // Vertical offset for the title. It stays zero without an icon; otherwise it is half
            // the icon height, so the title background starts at the icon's middle.
            float yy = 0;

            //icon
            if (iconAsset != null && iconAsset != string.Empty)
            {
                icon = Pools.Shape.Create(iconAsset);
                AddChild(icon);
                // Right-aligns the icon with a 50-unit margin from the scene's right edge.
                icon.X = MainScene.WIDTH - icon.Width - MobiDisplay.Get(50);
                yy = icon.Height / 2;
            }

            //title
            if (title != null && title != string.Empty)
            {

                titleTxt = Pools.TextField.Create("font_tekton_38");
                titleTxt.Text = title;
                titleTxt.Y = yy + titleTxt.Height / 2 + MobiDisplay.Get(0);
                titleTxt.X = MobiDisplay.Get(10);

                titleBg = Pools.Shape.Create("settings_module_title_bg", "settings");
                // Shifts the background left by how much wider it is than the text, then back by
                // 30. Its right end thus lands 20 past the text, which starts at 10. Example: a
                // background 400 wide and text 150 wide give X = -250 + 30 = -220, so the
                // background ends at 180 and the text at 160.
                titleBg.X = -(titleBg.Width - titleTxt.Width) + MobiDisplay.Get(30);
                titleBg.Y = yy;

                AddChild(titleBg);
                AddChild(titleTxt);
            }
        }

        public override void Destroy()
        {
            if (titleBg != null)
            {
                titleBg.Destroy();
            }
            if (titleTxt != null)
            {
                titleTxt.Destroy();
            }
            if (icon != null)
            {
                icon.Destroy();
            }
            base.Destroy();
        }
    }

    /// <summary>
    /// Stacks option rows the same way SettingsContainer stacks modules. It must be fully filled
    /// before it goes to SettingsModule.Init, since the module lays out at once using its Height.
    /// </summary>
    public class SettingsModuleContent : Container
    {
        //props
        public float PosY;
        public float PadY = MobiDisplay.Get(20);

        //constructor
        public SettingsModuleContent()
        {

        }

        public void AddSettingsModuleOptionBar(SettingsModuleOptionBar optionBar)
        {
            if (optionBar != null)
            {
                optionBar.Y = PosY;
                AddChild(optionBar);
                PosY += optionBar.Height + PadY;
            }
        }
    }

    /// <summary>
    /// Footer is just a background shape taken from the pool.
    /// </summary>
    public class SettingsModuleFooter : Container
    {
        //props
        public Shape bg;

        //constructor
        public SettingsModuleFooter()
        {
            bg = Pools.Shape.Create("settings_module_footer", "settings");
            AddChild(bg);
        }
    }

    public class SettingsModuleSimpleText : SettingsModuleOptionBar
    {
        //props
        public TextField field;

        //constructor
        public SettingsModuleSimpleText(string txt)
        {
            field = Pools.TextField.Create("font_tekton_38");
            // The text width is the scene width less 40, and with X at 20 that leaves a 20-unit
            // margin on each side. Width is set before the text.
            field.ForcedWidth = MainScene.WIDTH - MobiDisplay.Get(40);
            field.Text = txt;
            field.X = MobiDisplay.Get(20);
            // Y depends on the text's height, so it has to come after Text is set.
            field.Y = field.Height - MobiDisplay.Get(26);
            AddChild(field);
        }
    }

    public class SettingsModuleSimpleButton : SettingsModuleOptionBar
    {
        //consts
        public const string CLICK = "SettingsModuleSimpleButton_CLICK";

        //props
        public TextField label;

        protected string title;
        public MobiBt bt;

        //constructor
        public SettingsModuleSimpleButton(string title, object data)
        {
            // data and title must be stored before init, since init and every override read title.
            this.data = data;
            this.title = title;
            init();
        }

        protected override void init()
        {
            bt = new MobiBt("settings_button");
            AddChild(bt);
            bt.AddNotifListener(BtNotif.ACTIVATE, onActivate);

            label = Pools.TextField.Create("font_tekton_32_white");
            label.Text = title;
            AddChild(label);
            UDisplay.align(label, bt, DisplayAlign.Center).Y += MobiDisplay.Get(4);

            // Centers the whole row across the scene. This runs last so that Width already covers
            // both the button and the label.
            X = (MainScene.WIDTH - Width) / 2;
        }

        /// <summary>
        /// Forwards the button's ACTIVATE as this row's CLICK. The payload given to the constructor
        /// stays available through Data.
        /// </summary>
        protected void onActivate(Notif n)
        {
            DispatchNotif(new Notif(CLICK,true));
        }
    }

    public class SettingsModuleFbButton : SettingsModuleSimpleButton
    {

        //constructor
        public SettingsModuleFbButton(string title, object data)
            : base(title, data)
        {
        }

        /// <summary>
        /// Same steps as the base init, but with the Facebook button art and the label pinned at X
        /// 150 instead of being nudged down. Runs from the base constructor after title is set.
        /// </summary>
        protected override void init()
        {
            bt = new MobiBt("settings_fb_button");
            AddChild(bt);
            bt.AddNotifListener(BtNotif.ACTIVATE, onActivate);

            label = Pools.TextField.Create("font_tekton_32_white");
            label.Text = title;
            AddChild(label);
            UDisplay.align(label, bt, DisplayAlign.Center);
            label.X = MobiDisplay.Get(150);
            X = (MainScene.WIDTH - Width) / 2;
        }
    }

    public class SettingsModuleGoogleButton : SettingsModuleSimpleButton
    {

        //constructor
        public SettingsModuleGoogleButton(string title, object data)
            : base(title, data)
        {
        }

        /// <summary>
        /// Uses the plain settings_button art like the base class but pins the label at X 150 like
        /// the Facebook variant.
        /// </summary>
        protected override void init()
        {
            bt = new MobiBt("settings_button");
            AddChild(bt);
            bt.AddNotifListener(BtNotif.ACTIVATE, onActivate);

            label = Pools.TextField.Create("font_tekton_32_white");
            label.Text = title;
            AddChild(label);
            UDisplay.align(label, bt, DisplayAlign.Center);
            label.X = MobiDisplay.Get(150);
            X = (MainScene.WIDTH - Width) / 2;
        }
    }

    public class SettingsModuleToggleButton : SettingsModuleComponent
    {
        //consts
        public const string CLICK = "SettingsModuleToggleButton_CLICK";

        //props
        public Shape bg;
        public Shape icon;
        /// <summary>
        /// Current on/off state. A tap never flips it; only Update changes it.
        /// </summary>
        private bool activated;
        public float xON;
        public float xOFF;

        //constructor
        public SettingsModuleToggleButton()
            : this(null, false)
        {
        }

        public SettingsModuleToggleButton(object data)
            : this(data, false)
        {
        }

        public SettingsModuleToggleButton(object data, bool defaultvalue)
        {
            this.data = data;
            this.activated = defaultvalue;

            //bg
            bg = Pools.Shape.Create("settings_toggle_button_bg", "settings");
            bg.Interactive = true;
            bg.AddNotifListener(TouchNotif.UP, onClick);
            AddChild(bg);

            //icon
            icon = Pools.Shape.Create("settings_toggle_button_icon", "settings");
            AddChild(icon);
            // Icon X when on is flush right inside the background with a 4-unit inset, and when
            // off it is a 4-unit inset on the left. Example: a background 120 wide and an icon 50
            // wide give xON = 66 and xOFF = 4.
            xON = bg.Width - icon.Width - MobiDisplay.Get(4);
            xOFF = MobiDisplay.Get(4);

            //draw
            draw();
        }

        //----- DRAW

        protected override void draw()
        {
            // Snaps the icon into place without animation, and is called once from the
            // constructor. Centering sets the vertical position, then X is overwritten with the
            // side position.
            if (activated)
            {
                UDisplay.align(icon, bg, DisplayAlign.Center).X = xON;
            }
            else
            {
                UDisplay.align(icon, bg, DisplayAlign.Center).X = xOFF;
            }
        }

        /// <summary>
        /// Slides the icon to the new side over 0.2 seconds. It is reached through the Activated
        /// setter whenever the state changes.
        /// </summary>
        public override void Redraw()
        {
            if (activated)
            {
                Tween.Create(icon).To(0.2f, TweenParams.Create().PositionX(xON));
            }
            else
            {
                Tween.Create(icon).To(0.2f, TweenParams.Create().PositionX(xOFF));
            }
        }

        //----- HANDLERS

        protected void onClick(Notif n)
        {
            // Only reports the tap. The owner decides the new value and calls Update.
            DispatchNotif(new Notif(CLICK, true));
        }

        //----- SET

        private bool Activated
        {
            set
            {
                // An unchanged value does nothing, so repeated Update calls with the same value
                // start no tween.
                if (activated != value)
                {
                    activated = value;
                    Redraw();
                }
            }
            get
            {
                return activated;
            }
        }

        //----- EXT

        public void Update(bool value)
        {
            Activated = value;
        }
    }

    public class SettingsModuleToggleOptionBar : SettingsModuleOptionBar
    {
        //props
        public TextField label;
        public SettingsModuleToggleButton bt;

        protected SettingsType linkedSettingsType;

        //constructor
        public SettingsModuleToggleOptionBar(string title, object data, bool defaultvalue)
        {
            init(title, data, defaultvalue);
        }

        //init

        private void init(string title, object data, bool defaultvalue)
        {
            //toggleBt
            bt = new SettingsModuleToggleButton(data, defaultvalue);
            // Right-aligns the toggle 10 units from the scene edge.
            bt.X = MainScene.WIDTH - bt.Width - MobiDisplay.Get(10);
            AddChild(bt);

            //title
            label = Pools.TextField.Create("font_tekton_38");
            label.Text = title;
            AddChild(label);
            label.X = MobiDisplay.Get(20);
            // Centers the label vertically on the toggle, then moves it 4 units down.
            UDisplay.alignV(label, bt, DisplayAlign.Center).Y += MobiDisplay.Get(4);
        }
    }
}

/*
 * Opens the iPhone on-screen keyboard and turns per-tick polling of its state into notifications.
 * Each Open overload stores the keyboard and calls start, which resets the cached text and
 * subscribes render to the scene's frame ticks. render dispatches CHANGE whenever the keyboard
 * text differs from the last value seen. It dispatches COMPLETE once the keyboard reports done,
 * then unsubscribes.
 */
namespace com.nordevo.fw.unity.model
{

    using notif;
    using view.display;

    public class KeyboardManager : AbstractModel
    {

        public const string KeyboardActorID = "KeyboardManager";

        /// <summary>
        /// Null until an Open overload runs. render reads it without a check, so start must only
        /// follow an Open.
        /// </summary>
        private UnityEngine.iPhoneKeyboard keyboard = null;
        private string currentText;

        public KeyboardManager(string sceneID) : base(KeyboardActorID, sceneID)
        {
        }

        private void start()
        {
            // The keyboard opens with empty text, so the first typed character triggers CHANGE.
            this.currentText = string.Empty;
            this.Scene.Framer.AddEnterFrameListener(this.render);
        }

        private void render(Notif n)
        {
            if (this.currentText != this.keyboard.text)
            {
                this.currentText = this.keyboard.text;
                this.DispatchNotif(new Notif(Notif.CHANGE));
            }
            // The text comparison runs first, so the final text's CHANGE is dispatched before
            // COMPLETE in the same tick.
            if (this.keyboard.done)
            {
                this.DispatchNotif(new Notif(Notif.COMPLETE));
                this.Scene.Framer.RemoveEnterFrameListener(this.render);
            }
        }

        public void Open(UnityEngine.iPhoneKeyboardType type) {
            this.keyboard = UnityEngine.iPhoneKeyboard.Open(string.Empty, type);
            this.start();	
        }
        public void Open(UnityEngine.iPhoneKeyboardType type, bool autoCorrection) {
            this.keyboard = UnityEngine.iPhoneKeyboard.Open(string.Empty, type, autoCorrection);
            this.start();	
        }
        public void Open(UnityEngine.iPhoneKeyboardType type, bool autoCorrection, bool multiline) {
            this.keyboard = UnityEngine.iPhoneKeyboard.Open(string.Empty, type, autoCorrection, multiline);
            this.start();	
        }
        public void Open(UnityEngine.iPhoneKeyboardType type, bool autoCorrection, bool multiline, bool secure) {
            this.keyboard = UnityEngine.iPhoneKeyboard.Open(string.Empty, type, autoCorrection, multiline, secure);
            this.start();	
        }
    }

}

using UnityEngine;

using com.nordevo.fw;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.controller.command.impl;


namespace com.nordevo.fw.unity.controller.command.impl.input
{
/// <summary>
/// CmdFillInputField est une commande déclenchée par la Notif FillInputFieldNotif.
/// Il ouvre le clavier qui peut plus tard être fermé par l'utilisateur.
/// Sur iOS → le clavier se ferme tout seul quand on appuie sur return.
/// Sur Android → il faut appuyer sur Enter sur le clavier.
/// Cette commande se base sur la Notif FillInputFieldNotif pour :
/// 	Ouvrir le clavier : avec une chaîne de caractères PlaceHolder + valeur du textField courant en chaîne de caractères.
///		Mettre à jour le textfield fournit dans la FillInputFieldNotif.
///		En fonction du Target de la FillInputFieldNotif et de son getter OnTfChangedHandler : executer le NotifHandler correspondant pendant que le clavier est ouvert
///		En fonction du Target de la FillInputFieldNotif et de son getter OnTfCompleteHandler : executer le NotifHandler correspondant lorsque le clavier se ferme
///		Si OnCompleteNotifType n'est pas vide, dispatche une notif dont le type correspond à la valeur de OnCompleteNotifType
/// </summary>
	public class CmdFillInputField : Command
	{
		private TextField textField;

		private NotifHandler onTfChangedHandler;
		private NotifHandler onTfCompleteHandler;

		private string onCompleteNotifType;

		private iPhoneKeyboard keyboard;

		private string placeHolder;
		private string sCurInput;
		
		private int maxChar;
		
		public CmdFillInputField(  ) { }
		
		/// <summary>
		/// Returns false for other notification types and, in the "dev" environment, after logging,
		/// without opening a keyboard.
		/// </summary>
		public override bool Execute( Notif n ) {
			if ((n is FillInputFieldNotif) == false)
			{
				return false;
			}

			base.Execute(n);
			
			if (scene.Config.Env == "dev") return false;
			
			FillInputFieldNotif fifNotif = n as FillInputFieldNotif;
			
			textField = fifNotif.TextField;
			onTfChangedHandler = fifNotif.OnTfChangedHandler;
			onTfCompleteHandler = fifNotif.OnTfCompleteHandler;
			
			onCompleteNotifType = fifNotif.OnCompleteNotifType;
			
			placeHolder = fifNotif.PlaceHolder;
			maxChar = fifNotif.MaxChar;
			
			// Starting input equals the field text so the first frame raises no change event; a
			// null field starts from an empty string.
			sCurInput = textField==null?string.Empty:textField.Text;
			keyboard = iPhoneKeyboard.Open(
				textField==null?string.Empty:textField.Text,
				iPhoneKeyboardType.Default,
				false,
				false,
				false,
				false,
				placeHolder
			);
			
			// Input is polled every frame and the view stays locked until the keyboard reports
			// done.
			scene.Framer.AddEnterFrameListener(onEnterFrame);
			scene.LockView(true);
			return true;
		}
		
		private void onEnterFrame(Notif n) {

			// Cuts input to maxChar characters, e.g. "abcdef" with maxChar 4 becomes "abcd";
			// maxChar must not be negative.
			if(keyboard.text.Length > maxChar)
				keyboard.text = keyboard.text.Substring(0, maxChar);

			// The field and change handler are updated only when the text actually changed.
			if (sCurInput != keyboard.text) {
				sCurInput = keyboard.text;
				if (textField != null) textField.Text = sCurInput;
				if (onTfChangedHandler != null) onTfChangedHandler(new StringNotif(Notif.CHANGE, false, sCurInput));
			}
			
			// Listener and lock are released before the handlers run, so a handler can open
			// another keyboard.
			if (keyboard.done) {
				scene.Framer.RemoveEnterFrameListener(onEnterFrame);
				scene.LockView(false);

				if (onTfCompleteHandler != null) { onTfCompleteHandler(new StringNotif(Notif.COMPLETE, false, sCurInput)); }
				
				// A null type dispatches nothing; an empty string is still dispatched.
				if (onCompleteNotifType != null) { scene.DispatchNotif(new StringNotif(onCompleteNotifType, true, sCurInput)); }
			}
		}

		/// <summary>
		/// Commands have no constructor arguments, so they reach the scene through the default
		/// scene.
		/// </summary>
		private Scene scene
		{
			get { return Scene.DefaultScene; }
		}
	}
}

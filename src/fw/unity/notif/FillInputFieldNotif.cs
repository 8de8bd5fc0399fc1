/*
 * Notification, bubbling by default and typed NTF_FILL_INPUT_FIELD, that carries what is needed to
 * fill a TextField. That is the field itself, change and completion handlers, a completion
 * notification type, placeholder text and a character limit. The properties are plain accessors
 * over private fields, and Clone copies every one of them.
 */
using System;
using com.nordevo.fw.unity.model.dto;
using com.nordevo.fw.unity.view.display;


namespace com.nordevo.fw.unity.notif
{
	public class FillInputFieldNotif : Notif
	{
		private TextField textField;
		private NotifHandler onTfChangedHandler;
		private NotifHandler onTfCompleteHandler;
		private string onCompleteNotifType;
		
		private string placeHolder;
		/// <summary>
		/// Int32.MaxValue sets no practical limit unless a caller sets MaxChar.
		/// </summary>
		private int maxChar = Int32.MaxValue;
		
		
		public FillInputFieldNotif(string type, bool bubbles)
			: base(type, bubbles)
		{
		}
		
		public FillInputFieldNotif()
			: this(BasicNtfList.NTF_FILL_INPUT_FIELD, true)
		{
		}
		
		public override Notif Clone()
		{
			FillInputFieldNotif n = new FillInputFieldNotif(Type, Bubbles);
			n.TextField = TextField;
			n.OnTfChangedHandler = OnTfChangedHandler;
			n.OnTfCompleteHandler = OnTfCompleteHandler;
			n.OnCompleteNotifType = OnCompleteNotifType;
			n.PlaceHolder = PlaceHolder;
			n.MaxChar = MaxChar;
			
			return n;
		}
		
		public string OnCompleteNotifType
		{
			get {return onCompleteNotifType;}
			set {onCompleteNotifType = value;}
		}
		
		public NotifHandler OnTfChangedHandler
		{
			get {return onTfChangedHandler;}
			set {onTfChangedHandler = value;}
		}
		public NotifHandler OnTfCompleteHandler
		{
			get {return onTfCompleteHandler;}
			set {onTfCompleteHandler = value;}
		}
		
		public TextField TextField
		{
			get {return textField;}
			set {textField = value;}
		}
		
		public string PlaceHolder
		{
			get {return placeHolder;}
			set {placeHolder = value;}
		}
		
		public int MaxChar
		{
			get {return maxChar;}
			set {maxChar = value;}
		}
	}
}

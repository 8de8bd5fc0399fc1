/*
 * Carries the settings for a generic popup: texts, size and padding, closability, priority and an
 * optional display object. For each of the close, cancel, ok and content touches it can also hold
 * a JSON command, a notif and a callback. initValues resets the defaults and is virtual so
 * subclasses can replace them; each constructor runs it before applying a Hashtable or JSON
 * source. The Has properties are derived from which of those handlers are set. ToHashtable and
 * FromHashtable convert to and from a Hashtable, turning the JSON strings into nested Hashtables
 * and back.
 */
using System;
using System.Collections;

using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;


using com.nordevo.project.phonefight.utils;

using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.view.components;
using com.nordevo.project.phonefight.enums;

namespace com.nordevo.project.phonefight.view.ui.popup
{
	public class PopupParam : MMUIParam
	{
		/// <summary>
		/// Integer priority levels from INGAME 0 up to CRITICAL 3, meant for the Priority property.
		/// </summary>
		public class PopupPriority
		{
			public const int CRITICAL = 3;
			public const int ERROR = 2;
			public const int WARNING = 1;
			public const int INGAME = 0;
		}

		/// <summary>
		/// Tag stored for the ok and cancel touches; both default to None.
		/// </summary>
		public enum ActionType
		{
			None,
			Retry
		}

		protected string title;
		protected string message;

		protected string contentURL;

		protected string okTouchText;
		protected string cancelTouchText;

		protected ActionType okTouchActionType = ActionType.None;

		protected ActionType cancelTouchActionType = ActionType.None;

		protected string closeTouchJson;
		protected string cancelTouchJson;
		protected string okTouchJson;
		protected string contentTouchJson;

		protected Notif closeTouchNotif;
		protected Notif cancelTouchNotif;
		protected Notif okTouchNotif;
		protected Notif contentTouchNotif;

		protected Action cancelTouchAction;
		protected Action closeTouchAction;
		protected Action okTouchAction;
		protected Action contentTouchAction;

		protected bool isClosable = true;

		protected string afterCloseStateId;

		/// <summary>
		/// -1 is the default that initValues restores.
		/// </summary>
		protected float forcedWidth = -1;
		protected float forcedHeight = -1;

		protected float padding_top;
		protected float padding_bottom;
		protected float padding_left;
		protected float padding_right;
		/// <summary>
		/// A public field that initValues does not reset and that the Hashtable conversions do not
		/// carry.
		/// </summary>
		public int ForcedZLevel = ZSortLevel.POP_UP_LEVEL;

		protected DisplayObject displayContent;
		protected int priority = 0;

		public PopupParam()
		{
			initValues();
		}

		public PopupParam(Hashtable ht)
		{
			initValues();
			FromHashtable(ht);
		}

		public PopupParam(string jsParam)
		{
			initValues();
			FromJson(jsParam);
		}

		/// <summary>
		/// Leaves okTouchText, cancelTouchText, both action types, priority and ForcedZLevel alone,
		/// so those keep their initial or earlier values.
		/// </summary>
		public virtual void initValues()
		{
			forcedWidth = -1;
			forcedHeight = -1;

			// Default side padding is 20 units through MobiDisplay.Get; PopupNECParam narrows it
			// to 10.
			padding_left = MobiDisplay.Get(20);
			padding_right = MobiDisplay.Get(20);
			padding_top = 0;
			padding_bottom = 0;

			title = null;
			message = null;
			contentURL = null;
			isClosable = true;

			closeTouchJson = null;
			cancelTouchJson = null;
			okTouchJson = null;
			contentTouchJson = null;

			closeTouchNotif = null;
			cancelTouchNotif = null;
			okTouchNotif = null;
			contentTouchNotif = null;

			cancelTouchAction = null;
			closeTouchAction = null;
			okTouchAction = null;
			contentTouchAction = null;
			displayContent = null;

			afterCloseStateId = null;
		}

		public bool IsClosable
		{
			get
			{
				return isClosable;
			}
			set
			{
				isClosable = value;
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		public string ContentURL
		{
			get
			{
				return contentURL;
			}
			set
			{
				contentURL = value;
			}
		}

		public string OkTouchText
		{
			get
			{
				return okTouchText;
			}
			set
			{
				okTouchText = value;
			}
		}

		public string CancelTouchText
		{
			get
			{
				return cancelTouchText;
			}
			set
			{
				cancelTouchText = value;
			}
		}

		public string AfterCloseStateId
		{
			get
			{
				return afterCloseStateId;
			}
			set
			{
				afterCloseStateId = value;
			}
		}

		public string CloseTouchJson
		{
			get
			{
				return closeTouchJson;
			}
			set
			{
				closeTouchJson = value;
			}
		}

		public string CancelTouchJson
		{
			get
			{
				return cancelTouchJson;
			}
			set
			{
				cancelTouchJson = value;
			}
		}

		public string OkTouchJson
		{
			get
			{
				return okTouchJson;
			}
			set
			{
				okTouchJson = value;
			}
		}

		public string ContentTouchJson
		{
			get
			{
				return contentTouchJson;
			}
			set
			{
				contentTouchJson = value;
			}
		}

		public Notif CloseTouchNotif
		{
			get
			{
				return closeTouchNotif;
			}
			set
			{
				closeTouchNotif = value;
			}
		}

		public Notif CancelTouchNotif
		{
			get
			{
				return cancelTouchNotif;
			}
			set
			{
				cancelTouchNotif = value;
			}
		}

		public Notif OkTouchNotif
		{
			get
			{
				return okTouchNotif;
			}
			set
			{
				okTouchNotif = value;
			}
		}

		public Notif ContentTouchNotif
		{
			get
			{
				return contentTouchNotif;
			}
			set
			{
				contentTouchNotif = value;
			}
		}

		public Action CancelTouchAction
		{
			get
			{
				return cancelTouchAction;
			}
			set
			{
				cancelTouchAction = value;
			}
		}

		public Action CloseTouchAction
		{
			get
			{
				return closeTouchAction;
			}
			set
			{
				closeTouchAction = value;
			}
		}

		public Action OkTouchAction
		{
			get
			{
				return okTouchAction;
			}
			set
			{
				okTouchAction = value;
			}
		}

		public Action ContentTouchAction
		{
			get
			{
				return contentTouchAction;
			}
			set
			{
				contentTouchAction = value;
			}
		}

		public ActionType OkTouchActionType
		{
			get
			{
				return okTouchActionType;
			}
			set
			{
				okTouchActionType = value;
			}
		}

		public ActionType CancelActionType
		{
			get
			{
				return cancelTouchActionType;
			}
			set
			{
				cancelTouchActionType = value;
			}
		}

		public int Priority
		{
			get
			{
				return priority;
			}
			set
			{
				priority = value;
			}
		}

		public float ForcedWidth
		{
			set
			{
				forcedWidth = value;
			}
			get
			{
				return forcedWidth;
			}
		}

		public float ForcedHeight
		{
			set
			{
				forcedHeight = value;
			}
			get
			{
				return forcedHeight;
			}
		}
		public float PaddingRight
		{
			set
			{
				padding_right = value;
			}
			get
			{
				return padding_right;
			}
		}

		public float PaddingLeft
		{
			set
			{
				padding_left = value;
			}
			get
			{
				return padding_left;
			}
		}
		public float PaddingTop
		{
			set
			{
				padding_top = value;
			}
			get
			{
				return padding_top;
			}
		}

		public float PaddingBottom
		{
			set
			{
				padding_bottom = value;
			}
			get
			{
				return padding_bottom;
			}
		}

		public DisplayObject DisplayContent
		{
			get
			{
				return displayContent;
			}
			set
			{
				displayContent = value;
			}
		}

		public bool HasDisplayContent
		{
			get
			{
				return DisplayContent != null;
			}
		}

		public bool HasRemoteContent
		{
			get
			{
				return ContentURL != null;
			}
		}

		/// <summary>
		/// Ok and cancel count as present when only a button text is set; the content and close
		/// checks have no text condition.
		/// </summary>
		public bool HasOkAction
		{
			get
			{
				return OkTouchJson != null || OkTouchNotif != null || OkTouchAction != null || OkTouchText != null;
			}
		}

		public bool HasContentAction
		{
			get
			{
				return ContentTouchJson != null || ContentTouchNotif != null || ContentTouchAction != null;
			}
		}

		public bool HasCloseAction
		{
			get
			{
				return CloseTouchJson != null || CloseTouchNotif != null || CloseTouchAction != null;
			}
		}

		public bool HasCancelAction
		{
			get
			{
				return CancelTouchJson != null || CancelTouchNotif != null || CancelTouchAction != null || CancelTouchText != null;
			}
		}

		/// <summary>
		/// Only width, height and left and right padding are written among the layout values. Top
		/// and bottom padding, display content, notifs, callbacks, action types and ForcedZLevel
		/// are not written, so they do not survive a round trip. String fields are added even when
		/// null.
		/// </summary>
		public override Hashtable ToHashtable()
		{
			Hashtable ret = new Hashtable();

			ret.Add("IsClosable", IsClosable);
			ret.Add("AfterCloseStateId", AfterCloseStateId);
			ret.Add("Title", Title);
			ret.Add("Message", Message);
			ret.Add("ContentURL", ContentURL);
			ret.Add("OkTouchText", OkTouchText);
			ret.Add("CancelTouchText", CancelTouchText);
			ret.Add("Priority", Priority);

			if (CloseTouchJson != null)
			{
				// JSON strings are stored as decoded Hashtables, which FromHashtable encodes back
				// to strings.
				ret.Add("CloseTouchJson", jsonParser.DecodeToHashtable(CloseTouchJson));
			}
			if (CancelTouchJson != null)
			{
				ret.Add("CancelTouchJson", jsonParser.DecodeToHashtable(CancelTouchJson));
			}
			if (OkTouchJson != null)
			{
				ret.Add("OkTouchJson", jsonParser.DecodeToHashtable(OkTouchJson));
			}
			if (ContentTouchJson != null)
			{
				ret.Add("ContentTouchJson", jsonParser.DecodeToHashtable(ContentTouchJson));
			}
			ret.Add("ForcedWidth", ForcedWidth);
			ret.Add("ForcedHeight", ForcedHeight);

			ret.Add("PaddingRight", PaddingRight);
			ret.Add("PaddingLeft", PaddingLeft);

			return ret;
		}

		public override bool FromHashtable(Hashtable ht)
		{
			// A null table returns false and leaves the current values untouched.
			if (ht == null)
			{
				return false;
			}

			if (ht["IsClosable"] != null)
			{
				// The unboxing cast needs a stored bool; any other boxed type throws
				// InvalidCastException.
				IsClosable = (bool)ht["IsClosable"];
			}

			// These keys are assigned unconditionally, so a missing key sets the property to null;
			// a missing Priority becomes 0 because Convert.ToInt32 of null returns 0.
			AfterCloseStateId = (string)ht["AfterCloseStateId"];
			Title = (string)ht["Title"];
			Message = (string)ht["Message"];
			ContentURL = (string)ht["ContentURL"];
			OkTouchText = (string)ht["OkTouchText"];
			CancelTouchText = (string)ht["CancelTouchText"];
			Priority = Convert.ToInt32(ht["Priority"]);

			if (ht["CloseTouchJson"] != null)
			{
				CloseTouchJson = jsonParser.EncodeHashtable((Hashtable)ht["CloseTouchJson"]);
			}
			if (ht["CancelTouchJson"] != null)
			{
				CancelTouchJson = jsonParser.EncodeHashtable((Hashtable)ht["CancelTouchJson"]);
			}

			if (ht["OkTouchJson"] != null)
			{
				OkTouchJson = jsonParser.EncodeHashtable((Hashtable)ht["OkTouchJson"]);
			}
			if (ht["ContentTouchJson"] != null)
			{
				ContentTouchJson = jsonParser.EncodeHashtable((Hashtable)ht["ContentTouchJson"]);
			}
			if (ht["ForcedWidth"] != null)
			{
				// The unboxing cast needs a stored float; a boxed double or int here throws
				// InvalidCastException.
				ForcedWidth = (float)ht["ForcedWidth"];
			}
			if (ht["ForcedHeight"] != null)
			{
				ForcedHeight = (float)ht["ForcedHeight"];
			}

			if (ht["PaddingRight"] != null)
			{
				PaddingRight = (float)ht["PaddingRight"];
			}

			if (ht["PaddingLeft"] != null)
			{
				PaddingLeft = (float)ht["PaddingLeft"];
			}

			return true;
		}
	}
}

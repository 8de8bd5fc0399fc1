using System.Collections.Generic;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.fw.unity.view.display
{
	/// <summary>
	/// Screen or panel opened and closed by the StatesManager: built by class name, given its
	/// ConfData and params, then InitializeUI, Open and Close. The end of an opening or a closing
	/// is told by the StateNotifs "onEndUiOpen" and "onEndUiClose" dispatched on the UI.
	/// </summary>
	public class UI : Container
	{
		protected bool isInit;
		protected bool isOpened;
		protected float loadingProgress;
		private bool closing;

		private Dictionary<string, string> confData;

		public UI() : base()
		{
		}

		/// <summary>
		/// The UI's entries of the states configuration.
		/// </summary>
		public Dictionary<string, string> ConfData {
			get { return confData; }
			set { confData = value; }
		}

		public bool Opened {
			get { return isOpened; }
		}

		public virtual void InitializeUI()
		{
		}

		public virtual void SetParams(object param)
		{
		}

		/// <summary>
		/// Opens at once; subclasses with an animation call setOpened when it ends.
		/// </summary>
		public virtual void Open()
		{
			setOpened();
		}

		public virtual void Close()
		{
			setClosed();
		}

		/// <summary>
		/// Progress (0 to 1) of the assets being loaded, given to the loader UI.
		/// </summary>
		public virtual void SetLoadingProgress(float progress)
		{
			loadingProgress = progress;
		}

		protected virtual void setOpened(Notif ntf = null)
		{
			isOpened = true;
			DispatchNotif(new StateNotif(StateNotif.END_UI_OPEN, null, null, null, Name, null));
		}

		/// <summary>
		/// A closed UI is done with: it is destroyed, so its Destroy releases the listeners and
		/// values it put on long-lived managers (a state reopens a new instance). The states manager
		/// takes it off the screen when the close is told, before it builds the next state's UIs:
		/// the UI is destroyed there, so its Destroy cannot undo what the new UIs set.
		/// </summary>
		protected virtual void setClosed(Notif ntf = null)
		{
			isOpened = false;
			closing = true;
			DispatchNotif(new StateNotif(StateNotif.END_UI_CLOSE, null, null, null, Name, null));
			if (!destroyed) {
				closing = false;
				Destroy();
			}
		}

		public override Container Parent {
			get { return base.Parent; }
			internal set {
				base.Parent = value;
				if (value == null && closing) {
					closing = false;
					Destroy();
				}
			}
		}
	}
}

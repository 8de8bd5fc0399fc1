/*
 * Shows the mobi's name as a tappable bar. Tapping the background dispatches a request to edit the
 * name text field, with a limit of 20 characters. After each change, the text and pen icon are
 * re-aligned to the right edge. The touch listener added in the constructor is removed in Destroy.
 */
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.view.display;
using com.nordevo.project.phonefight.notif;
using com.nordevo.project.phonefight.utils;
using com.nordevo.project.phonefight.view.shared;

namespace com.nordevo.project.phonefight.view.ui.actioncarelist
{
	public class ActionCareListNameModul : NavigationBar
	{
		public Shape pen;

		public Shape editBt;

		public TextField txt;

		public ActionCareListNameModul()
			: base(true, "main")
		{
			pen = Pools.Shape.Create("shared_icon_edit");
			txt = Pools.TextField.Create("font_tekton_38");
			txt.Text = MainScene.Scene.MobiManager.Dto.Name;
			txt.ForcedZValue = -910;
			AddChild(pen);
			AddChild(txt);
			// Vertically centres the text and the pen inside the background's height, so only X
			// has to change later.
			txt.Y = bg.Height / 2 - txt.Height / 2;
			pen.Y = bg.Height / 2 - pen.Height / 2;
			bg.Interactive = true;
			bg.AddNotifListener(TouchNotif.UP, onBgUp);
			updatePos();
		}

		public void onBgUp(Notif n)
		{
			OpenNameInput();
		}

		public void OpenNameInput()
		{
			// The text field itself is handed over, and onNameUpdate is registered to run when its
			// text changes.
			FillInputFieldNotif n = new FillInputFieldNotif("NTF_CMD_FILL_INPUT_MOBI_NAME", true);
			n.TextField = txt;
			n.MaxChar = 20;
			n.OnTfChangedHandler = onNameUpdate;
			DispatchNotif(n);
		}

		private void onNameUpdate(Notif n)
		{
			updatePos();
		}

		private void updatePos()
		{
			// The text sits 5 units from the right edge and the pen 10 units to its left. This
			// runs again on every edit because a new name changes the text width.
			txt.X = bg.Width - txt.Width - MobiDisplay.Get(5f);
			pen.X = txt.X - pen.Width - MobiDisplay.Get(10f);
		}

		public override void Destroy()
		{
			bg.RemoveNotifListener(TouchNotif.UP, onBgUp);
			base.Destroy();
		}
	}
}

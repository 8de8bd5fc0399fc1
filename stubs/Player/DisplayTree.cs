// Stand-in for looking at the phone's screen: prints the game's display list.
using System.Globalization;
using System.IO;
using com.nordevo.fw.unity.view.display;

namespace Player
{
	public static class DisplayTree
	{
		/// <summary>One line per display object: type, name, position, visibility and a text field's text, indented by depth.</summary>
		public static void Print(TextWriter output)
		{
			Scene scene = Scene.DefaultScene;
			if (scene == null)
			{
				output.WriteLine("(no scene yet)");
				return;
			}
			print(output, scene, 0);
		}

		private static void print(TextWriter output, DisplayObject d, int depth)
		{
			string line = new string(' ', depth * 2) + d.GetType().Name
				+ (string.IsNullOrEmpty(d.Name) ? "" : " \"" + d.Name + "\"")
				+ string.Format(CultureInfo.InvariantCulture, " ({0}, {1})", d.X, d.Y)
				+ (d.Visible ? "" : " hidden");
			TextField tf = d as TextField;
			if (tf != null) line += " text=\"" + tf.Text + "\"";
			output.WriteLine(line);

			Container c = d as Container;
			if (c == null) return;
			for (int i = 0; i < c.NumChildren; i++) print(output, c.GetChildAt(i), depth + 1);
		}
	}
}

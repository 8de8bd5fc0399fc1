// Stand-in for looking at the phone's screen: prints the game's display list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using com.nordevo.fw.unity.view.display;
using UnityEngine;

namespace Player
{
	public static class DisplayTree
	{
		/// <summary>
		/// Two lines per display object, indented by depth: type, name, position, visibility and a text
		/// field's text; then "^ box: left X, top ROW, W x H", where it covers the screen.
		/// </summary>
		public static void Print(TextWriter output)
		{
			Scene scene = Scene.DefaultScene;
			if (scene == null)
			{
				output.WriteLine("(no scene yet)");
				return;
			}
			List<string> lines = new List<string>();
			print(lines, scene, 0, 0, 0, 1, 1);
			foreach (string l in lines) output.WriteLine(l);
		}

		/// <summary>
		/// Adds the lines of d and below; gives the box d covers in screen pixels (y up): its own content
		/// from its origin, or for a container the union of its children, as the hit test counts it.
		/// Parent origin and scale on the screen in px, py, psx, psy; rotations are left out.
		/// </summary>
		private static Rect print(List<string> lines, DisplayObject d, int depth, float px, float py, float psx, float psy)
		{
			string indent = new string(' ', depth * 2);
			string line = indent + d.GetType().Name
				+ (string.IsNullOrEmpty(d.Name) ? "" : " \"" + d.Name + "\"")
				+ string.Format(CultureInfo.InvariantCulture, " ({0}, {1})", d.X, d.Y)
				+ (d.Visible ? "" : " hidden");
			TextField tf = d as TextField;
			if (tf != null) line += " text=\"" + tf.Text + "\"";
			lines.Add(line);
			int boxLine = lines.Count;
			lines.Add(null);

			float x = px + d.X * psx, y = py + d.Y * psy, sx = psx * d.ScaleX, sy = psy * d.ScaleY;
			Container c = d as Container;
			Rect box;
			if (c == null || c.NumChildren == 0)
			{
				// the own size before the object's scale, then scaled as on the screen
				float w = c != null || d.ScaleX == 0 ? 0 : d.Width / Mathf.Abs(d.ScaleX) * sx;
				float h = c != null || d.ScaleY == 0 ? 0 : d.Height / Mathf.Abs(d.ScaleY) * sy;
				box = new Rect(Math.Min(x, x + w), Math.Min(y, y + h), Math.Abs(w), Math.Abs(h));
			}
			else
			{
				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				for (int i = 0; i < c.NumChildren; i++)
				{
					Rect b = print(lines, c.GetChildAt(i), depth + 1, x, y, sx, sy);
					minX = Math.Min(minX, b.x);
					minY = Math.Min(minY, b.y);
					maxX = Math.Max(maxX, b.x + b.width);
					maxY = Math.Max(maxY, b.y + b.height);
				}
				box = new Rect(minX, minY, maxX - minX, maxY - minY);
			}
			lines[boxLine] = indent + string.Format(CultureInfo.InvariantCulture, "^ box: left {0:0.#}, top {1:0.#}, {2:0.#} x {3:0.#}",
				box.x, Screen.height - (box.y + box.height), box.width, box.height);
			return box;
		}
	}
}

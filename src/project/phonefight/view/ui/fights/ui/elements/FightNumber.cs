/*
 * Displays an integer as a row of pooled digit sprites spaced 30 units apart. Each asset name is
 * built from the character and a colour. buildNumber colours zero and negatives red and positives
 * green, and adds a minus sprite for negatives. Update destroys all current sprites and rebuilds.
 */
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections.pools;
using com.nordevo.project.phonefight.utils;

namespace com.nordevo.project.phonefight.view.ui.fights.ui.elements
{
	public class FightNumber : Container
	{
		private int number;

		private int digit_count;

		public FightNumber ()
		{
		}

		public FightNumber (int n)
		{
			this.buildNumber (n);
		}

		/// <summary>
		/// Every character of the number's text becomes a sprite in the given colour, and the
		/// stored number is left unset.
		/// </summary>
		public FightNumber (int n, string color)
		{
			string str = n.ToString();
			foreach (char i in str) {
				this.addDigit (i.ToString(), color);
			}
		}
		
		private void buildNumber (int n)
		{
			MainAlsarex.Debug ("buildNumber " + n);
			this.number = n;
			string color = this.number <= 0 ? "red" : "green";
			string str = this.number.ToString ();
			this.digit_count = 0;
			if (this.number < 0) {
				this.addDigit ("minus", color);
				this.digit_count--;
			}
			foreach (char i in str) {
				this.addDigit (i.ToString(), color);
			}
		}
		
		private void addDigit (string c, string color)
		{
			Shape shape = Pools.Shape.Create("fight_number_" + c + "_" + color);
			// Position comes from the running count, so the sprites are laid out left to right in
			// the order they are added.
			shape.X = this.digit_count * MobiDisplay.Get(30);
			AddChild (shape);
			this.digit_count++;
		}
		
		private void clear ()
		{
			// Removes children from index 0 until none remain, destroying each one.
			while (this.NumChildren > 0) {
				RemoveChild (0).Destroy();
			}
		}

		public void Update(int n)
		{
			this.clear();
			this.buildNumber(n);
		}
	}
}

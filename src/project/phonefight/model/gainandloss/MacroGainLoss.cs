using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;

namespace com.nordevo.project.phonefight.model.gainandloss
{
	/// <summary>
	/// Bundles several gains into one; each target-prop id may appear only once.
	/// </summary>
	public class MacroGainLoss : GainLoss
	{
		private List<GainLoss> list;
		
		public MacroGainLoss()
		{
			list = new List<GainLoss>();
		}
		
		/// <summary>
		/// Returns false for a gain already present or one whose target-prop id is already covered,
		/// so sub-gains never share a target.
		/// </summary>
		public bool AddGain(GainLoss gain)
		{
			if(list.Contains(gain)) return false;
			foreach(GainLoss l in list)
			{
				if(l.TargetPropId == gain.TargetPropId) return false;
			}
			list.Add(gain);
			return true;
		}


        /*
         * Abstract GainLoss
         */

        #region getter / setter
		
		public override String Label {
			get {
				String sRetour = String.Empty;
				foreach(GainLoss g in list)
				{
					if(g.Label.Length > 0) sRetour += g.Label + " ";
				}
				return sRetour;
			}
		}
		
		/// <summary>
		/// Sum of the sub-gain values; 2 coins plus 3 tickets gives 5.
		/// </summary>
		public override int GainValueToInt {
			get {
				int iRetour = 0;
				foreach(GainLoss g in list)
				{
					iRetour += g.GainValueToInt;
				}
				return iRetour;
			}
		}
		
		public override object Target {
			get {
				return null;
			}
			set {}
		}
		public override string TargetID {
			get {
				return null;
			}
			set {}
		}
		public override string Property {
			get {
				return null;
			}
			set {}
		}
		public override object GainValue {
			get {
				return null;
			}
			set {
			}
		}
		
		/// <summary>
		/// True only if every sub-gain is care-aware; an empty bundle counts as true.
		/// </summary>
		public override bool IsCareBonusAware
		{
			get {
				foreach(GainLoss g in list)
				{
					if(!g.IsCareBonusAware) return false;
				}
				return true;
			}
			set {
				foreach(GainLoss g in list)
				{
					g.IsCareBonusAware = value;
				}
			}
		}

		/// <summary>
		/// Returns the shared operation, or null when sub-gains disagree or the bundle is empty.
		/// </summary>
		public override GainLossOperation Operation {
			get {
				GainLossOperation op = null;
				foreach(GainLoss g in list)
				{
					if(op != null && g.Operation != op) return null;
					op = g.Operation;
				}
				return op;
			}
			set {
				foreach(GainLoss g in list)
				{
					g.Operation = value;
				}
			}
		}
		

        #endregion

        #region methods

        /**
		 * Add a value each sub gain can manage.
		 * return true if all sub gain could manage it.
		 * 
		 */
		public override bool AddValue(object addVal)
		{
			bool res = true;
			foreach(GainLoss g in list)
			{
				// Short-circuits: after the first failure the remaining sub-gains are not updated.
				res = res && g.AddValue(addVal);
			}
			return res;
		}
		
		
		/**
		 * Apply a multiplier to the gain. value = value * mutiplier
		 * return true if all sub gain could manage it.
		 */
		public override bool ApplyMultiplier(int multiplier)
		{
			bool res = true;
			foreach(GainLoss g in list)
			{
				// Short-circuits like AddValue, so a failure leaves later sub-gains unmultiplied.
				res = res && g.ApplyMultiplier(multiplier);
			}
			return res;
		}
		
		/**
		 * Clone this object 
		 */
		public override System.Object Clone()
		{
			MacroGainLoss m = new MacroGainLoss();
			foreach(GainLoss gl in list)
			{
				m.AddGain((GainLoss)gl.Clone());
			}
			return m;
		}

        /**
		 * Call after a quest has accepted the new state machine and before really changing modifying values... 
		 * For exemple, with a Currency Target with a negative amount, we need to be sure the player have enought money
         * return true if this gain-loss is achievable
		 */
		public override bool IsAchievable(bool reverse)
		{
			foreach(GainLoss g in list)
			{
				// Every sub-gain must be achievable for the bundle to be.
				if(!g.IsAchievable(reverse)) return false;
			}
			return true;
		}
		
   
		/**
		 * Apply the Gain-Loss by modifying value in the properties, 
		 * return true if execution was OK (aka something has changed),
		 * false otherwize.
		 */
		public override bool Execute(Notif n)
		{
			bool res = true;
			foreach(GainLoss g in list)
			{
				// Every sub-gain is executed even after a failing one; the result is true only if
				// all succeeded.
				res = g.Execute(n) && res;
			}
			return res;
		}

        /*
         * Cancel the gainLoss application (move opposite direction).
         * return true if a change occured.
         */
        public override bool Cancel(Notif n)
        {
            bool res = true;
			foreach(GainLoss g in list)
			{
				// Short-circuits: after the first failing sub-gain the rest are not cancelled.
				res = res && g.Cancel(n);
			}
			return res;
        }
        #endregion
}

}

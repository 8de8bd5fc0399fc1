/*
 * UI parameter that carries a tournament join ID, which it reads from and writes to a Hashtable
 * under the key "JoinID".
 */
using System;
using System.Collections;

namespace com.nordevo.project.phonefight.view.ui.tournaments
{
	public class TournamentUIParam : MMUIParam
	{
		protected String joinID = String.Empty;

		public TournamentUIParam ()
		{
			initValues ();
		}

		public TournamentUIParam (Hashtable jsParam)
		{
			initValues ();
			FromHashtable (jsParam);
		}

		public TournamentUIParam (String jsParam)
		{
			initValues ();
			FromJson (jsParam);
		}

		/// <summary>
		/// Every constructor calls this before it applies its input, so a value read from the
		/// Hashtable or JSON replaces the empty default; an override runs before the subclass
		/// constructor body.
		/// </summary>
		public virtual void initValues ()
		{
			joinID = String.Empty;
		}

		public String JoinID
		{
			get { return joinID; }
			set { joinID = value; }
		}

		/// <summary>
		/// Only JoinID is written; the base class ToHashtable is not called.
		/// </summary>
		public override Hashtable ToHashtable ()
		{
			Hashtable ht = new Hashtable ();
			ht.Add ("JoinID", JoinID);
			return ht;
		}

		/// <summary>
		/// A missing key sets JoinID to null, and a non-string value throws InvalidCastException.
		/// </summary>
		public override bool FromHashtable (Hashtable ht)
		{
			if (ht == null) return false;
			JoinID = (String)ht ["JoinID"];
			return true;
		}
	}
}

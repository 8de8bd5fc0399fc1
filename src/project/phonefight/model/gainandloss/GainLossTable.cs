/*
 * Serialises a list of GainLoss items through ISerializable. The list is stored as an array under
 * the key gainLosses and rebuilt into a new list by the deserialising constructor. addGainLoss
 * appends to the list, and GainLosses exposes the list itself, so callers can change it directly.
 */
using UnityEngine;
using System;
using com.nordevo.project.phonefight.model.db;
using com.nordevo.fw.unity.core;
using com.nordevo.fw.unity.model;
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.gainandloss;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace com.nordevo.project.phonefight.model.gainandloss {
	[Serializable()]
	class GainLossTable: ISerializable {
		private List<GainLoss> gainLosses;
		
		/// <summary>
		/// Deserialising constructor: it reads back the array written by GetObjectData and copies
		/// it in order.
		/// </summary>
		public GainLossTable(SerializationInfo info, StreamingContext context) {
			GainLoss[] gainLossTable = (GainLoss[])info.GetValue("gainLosses",
				typeof(GainLoss[]));
			gainLosses = new List<GainLoss>();
			for (int i = 0; i < gainLossTable.Length; i++) {
				gainLosses.Add(gainLossTable[i]);
			}
		}
		
		public GainLossTable() {
			gainLosses = new List<GainLoss>();
		}
		
		public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
			// Copies the list into an array of the same size, keeping its order.
			GainLoss[] gainLossesTable = new GainLoss[gainLosses.Count];
			int c = 0;
			foreach (GainLoss gainLoss in gainLosses) {
				gainLossesTable[c] = gainLoss;
				c++;
			}
            
			info.AddValue("gainLosses", gainLossesTable);
		}

		public void addGainLoss(GainLoss gainLoss) {
			gainLosses.Add(gainLoss);
		}
		
		public List<GainLoss> GainLosses {
			get { return gainLosses; }
		}
    }
}

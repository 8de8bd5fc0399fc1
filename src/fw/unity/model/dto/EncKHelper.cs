/*
 * Keeps up to ten random strings in PlayerPrefs, each split into four padded parts held in
 * protected fields. The constructor loads every stored part. When any of a key's four parts is
 * missing, GetVal first generates, splits and saves a fresh 300-character value. It then strips
 * the padding from each part and joins them in order. getVal and the three-argument setVal are the
 * only paths to the forty fields, and both reject an index outside 0 to 9 or a part outside 0 to
 * 3.
 */
using UnityEngine;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.fw.unity.model.dto
{
	public class EncKHelper
	{
		/* -- Public Properties -- */
		public static int AvailableKeysNum{get{return 10;}}
		
		
		/* -- Protected Fields -- */
		protected string k0_3; protected string k0_2; protected string k0_1; protected string k0_0;
		protected string k1_3; protected string k1_2; protected string k1_1; protected string k1_0;
		protected string k2_3; protected string k2_2; protected string k2_1; protected string k2_0;
		protected string k3_3; protected string k3_2; protected string k3_1; protected string k3_0;
		protected string k4_3; protected string k4_2; protected string k4_1; protected string k4_0;
		protected string k5_3; protected string k5_2; protected string k5_1; protected string k5_0;
		protected string k6_3; protected string k6_2; protected string k6_1; protected string k6_0;
		protected string k7_3; protected string k7_2; protected string k7_1; protected string k7_0;
		protected string k8_3; protected string k8_2; protected string k8_1; protected string k8_0;
		protected string k9_3; protected string k9_2; protected string k9_1; protected string k9_0;
		
		/* -- Constructor -- */
		public EncKHelper()
		{
			load();
		}

		/* -- API -- */
		public string GetVal(int kID)
		{
			// A key with any missing part, including one only partly loaded from PlayerPrefs, is
			// regenerated whole, so any parts stored earlier are replaced. For an invalid kID the
			// generation fails, and getVal below returns null.
			if(!isDefined(kID))
			{
				setVal(kID);
			}
			
			
			// reconstitution de keyPath
			string val = string.Empty;
			string partVal;
			int subID = 4;

			// Parts are read from 3 down to 0 because setVal stores the first quarter of the value
			// in part 3 and the last in part 0. Reading in this order restores the original
			// sequence.
			while(subID>0)
			{
				subID--;
				partVal = getVal(kID, subID);
								
				// SecurityError
				if(partVal == null)
				{
					return null;
				}
				
				// Removes subID characters from each end, which is the padding setVal added with
				// StringUtils.Rand(subID). Part 0 has no padding, and part 3 loses three
				// characters on each side.
				partVal = partVal.Substring(subID, partVal.Length-subID*2);
				val+=partVal;
			}
			
			return val;
		}
		
		/// <summary>
		/// A key counts as defined only when all four parts are non-empty.
		/// </summary>
		protected bool isDefined(int kID)
		{
			if(!checkIdValidity(kID)) return false;
			
			      int subID = 4;
			string val;
			while(subID>0)
			{
				subID--;
				val = getVal(kID, subID);
				if(val == null || val.Length<=0) return false;
			}
			
			return true;
		}
		protected bool checkIdValidity(int kID)
		{
			if(kID>=0 && kID < EncKHelper.AvailableKeysNum) return true;
			
			DebugFW.ERROR("EncKHelper.checkIdValidity("+kID+"). ID is not valid!");
			return false;
		}
		protected bool checkSubIdValidity(int subID)
		{
			if(subID>=0 && subID < 4) return true;
			
			DebugFW.ERROR("EncKHelper.checkSubIdValidity("+subID+"). subID is not valid!");
			return false;
		}
		
		protected bool setVal(int kID, string val)
		{
			// Values under 30 characters are refused. GetVal always generates 300.
			if(val.Length<30)
			{
				DebugFW.ERROR("EncKHelper.setVal("+kID+", length "+val.Length+"). val is not valid! (too short)");
				return false;
			}
			
			
			// The quarter length is rounded down, so 300 characters give a subLen of 75.
			int subLen = System.Convert.ToInt32(System.Math.Floor(System.Convert.ToDouble(val.Length)*0.25));
			
			// decoupage de val en 4 partie = les subkeys
			string subVal;
			int subID = 4;
			while(subID>0)
			{
				subID--;
				// subI maps subID 3, 2, 1, 0 to slices 0, 1, 2, 3. With subLen 75, part 3 gets
				// characters 0 to 74, part 2 gets 75 to 149, part 1 gets 150 to 224, and part 0
				// gets everything from 225 on. Any remainder from a length not divisible by four
				// lands in part 0: 31 characters give a subLen of 7 and a 10-character part 0.
				int subI = System.Math.Abs(subID-3);
				subVal = subID==0?val.Substring(subI*subLen):val.Substring(subI*subLen, subLen);
				subVal = StringUtils.Rand(subID) + subVal + StringUtils.Rand(subID);
				// This succeeds on a fresh key because the three-argument setVal refuses only once
				// all four parts are set, and here that happens with the last part.
				if(!setVal(kID, subID, subVal)) return false;
			}
			
			// sauvegarde
			return save(kID);
		}
		
		protected bool setVal(int kID)
		{
			string val = StringUtils.Rand(300);
			return setVal(kID, val);
		}
		
		protected bool save(int kID)
		{
			// Writes nothing unless all four parts are present.
			if(!isDefined(kID)) return false;
			
			int subID = 4;
			while(subID>0)
			{
				subID--;
				// Each part is stored with its padding, under a PlayerPrefs key built from kID and
				// subID.
				PlayerPrefs.SetString("milenck"+kID+"_"+subID, getVal(kID, subID));
			}
			
			// Writes the changed PlayerPrefs to disk at once.
			PlayerPrefs.Save();
			return true;
		}
		
		// persistency
		protected void load()
		{
			int kID = EncKHelper.AvailableKeysNum;
			while(kID>0)
			{
				kID--;
				int subID = 4;
				while(subID>0)
				{
					subID--;
					string val = PlayerPrefs.GetString("milenck"+kID+"_"+subID, string.Empty);
					// Missing or empty entries are skipped. The field stays null, so isDefined
					// reports the key as undefined.
					if(val == null || val.Length <= 0) continue;
					// Loaded parts keep their padding, and GetVal strips it when reading.
					setVal(kID, subID, val);
				}
			}
		}

		protected string getVal(int kID, int subID)
		{
			// Invalid indices log an error and return null. A valid but unset part also returns
			// null.
			if(!checkIdValidity(kID) || !checkSubIdValidity(subID)) return null;
						
			switch(kID)
			{
				case 0 :
					switch(subID)
					{
						case 0 :
							return k0_0;
						case 1 :
							return k0_1;
						case 2 :
							return k0_2;
						case 3 :
							return k0_3;
					}
					break;
				case 1 :
					switch(subID)
					{
						case 0 :
							return k1_0;
						case 1 :
							return k1_1;
						case 2 :
							return k1_2;
						case 3 :
							return k1_3;
					}
					break;
				case 2 :
					switch(subID)
					{
						case 0 :
							return k2_0;
						case 1 :
							return k2_1;
						case 2 :
							return k2_2;
						case 3 :
							return k2_3;
					}
					break;
				case 3 :
					switch(subID)
					{
						case 0 :
							return k3_0;
						case 1 :
							return k3_1;
						case 2 :
							return k3_2;
						case 3 :
							return k3_3;
					}
					break;
				case 4 :
					switch(subID)
					{
						case 0 :
							return k4_0;
						case 1 :
							return k4_1;
						case 2 :
							return k4_2;
						case 3 :
							return k4_3;
					}
					break;
				case 5 :
					switch(subID)
					{
						case 0 :
							return k5_0;
						case 1 :
							return k5_1;
						case 2 :
							return k5_2;
						case 3 :
							return k5_3;
					}
					break;
				case 6 :
					switch(subID)
					{
						case 0 :
							return k6_0;
						case 1 :
							return k6_1;
						case 2 :
							return k6_2;
						case 3 :
							return k6_3;
					}
					break;
				case 7 :
					switch(subID)
					{
						case 0 :
							return k7_0;
						case 1 :
							return k7_1;
						case 2 :
							return k7_2;
						case 3 :
							return k7_3;
					}
					break;
				case 8 :
					switch(subID)
					{
						case 0 :
							return k8_0;
						case 1 :
							return k8_1;
						case 2 :
							return k8_2;
						case 3 :
							return k8_3;
					}
					break;
				case 9 :
					switch(subID)
					{
						case 0 :
							return k9_0;
						case 1 :
							return k9_1;
						case 2 :
							return k9_2;
						case 3 :
							return k9_3;
					}
					break;
				default :
					break;
			}
			
			return null;
		}
		
		protected bool setVal(int kID, int subID, string val)
		{
			if(val == null || val.Length <= 0) return false;
			
			if(!checkIdValidity(kID) || !checkSubIdValidity(subID)) return false;
			
			// Once a key is complete, its parts can no longer be overwritten through this method.
			if(isDefined(kID)) return false;
			
			switch(kID)
			{
				case 0 :
					switch(subID)
					{
						case 0 :
							k0_0 = val;
							return true;
						case 1 :
							k0_1 = val;
							return true;
						case 2 :
							k0_2 = val;
							return true;
						case 3 :
							k0_3 = val;
							return true;
					}
					break;
				case 1 :
					switch(subID)
					{
						case 0 :
							k1_0 = val;
							return true;
						case 1 :
							k1_1 = val;
							return true;
						case 2 :
							k1_2 = val;
							return true;
						case 3 :
							k1_3 = val;
							return true;
					}
					break;
				case 2 :
					switch(subID)
					{
						case 0 :
							k2_0 = val;
							return true;
						case 1 :
							k2_1 = val;
							return true;
						case 2 :
							k2_2 = val;
							return true;
						case 3 :
							k2_3 = val;
							return true;
					}
					break;
				case 3 :
					switch(subID)
					{
						case 0 :
							k3_0 = val;
							return true;
						case 1 :
							k3_1 = val;
							return true;
						case 2 :
							k3_2 = val;
							return true;
						case 3 :
							k3_3 = val;
							return true;
					}
					break;
				case 4 :
					switch(subID)
					{
						case 0 :
							k4_0 = val;
							return true;
						case 1 :
							k4_1 = val;
							return true;
						case 2 :
							k4_2 = val;
							return true;
						case 3 :
							k4_3 = val;
							return true;
					}
					break;
				case 5 :
					switch(subID)
					{
						case 0 :
							k5_0 = val;
							return true;
						case 1 :
							k5_1 = val;
							return true;
						case 2 :
							k5_2 = val;
							return true;
						case 3 :
							k5_3 = val;
							return true;
					}
					break;
				case 6 :
					switch(subID)
					{
						case 0 :
							k6_0 = val;
							return true;
						case 1 :
							k6_1 = val;
							return true;
						case 2 :
							k6_2 = val;
							return true;
						case 3 :
							k6_3 = val;
							return true;
					}
					break;
				case 7 :
					switch(subID)
					{
						case 0 :
							k7_0 = val;
							return true;
						case 1 :
							k7_1 = val;
							return true;
						case 2 :
							k7_2 = val;
							return true;
						case 3 :
							k7_3 = val;
							return true;
					}
					break;
				case 8 :
					switch(subID)
					{
						case 0 :
							k8_0 = val;
							return true;
						case 1 :
							k8_1 = val;
							return true;
						case 2 :
							k8_2 = val;
							return true;
						case 3 :
							k8_3 = val;
							return true;
					}
					break;
				case 9 :
					switch(subID)
					{
						case 0 :
							k9_0 = val;
							return true;
						case 1 :
							k9_1 = val;
							return true;
						case 2 :
							k9_2 = val;
							return true;
						case 3 :
							k9_3 = val;
							return true;
					}
					break;
				default :
					break;
			}
			
			return false;
		}
	}
}

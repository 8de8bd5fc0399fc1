/*
 * Keeps a version and a serialized-object string like the unsigned variant, but stores the object
 * as Base64 with an 18-character timestamp appended. It also adds an HMAC-SHA256 "sign" entry
 * keyed by the three fragments, that timestamp and a per-install PlayerPrefs value. Input without
 * a sign entry is accepted unchanged, while signed input that does not match or cannot be decoded
 * leaves SerializedObject null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using com.nordevo.fw.unity.utils.parsing;
using UnityEngine;

namespace com.nordevo.project.phonefight.model.db
{
	[Serializable]
	internal class JsonSerializedObjectSec:ISerializable,IJsonSerializedObject
	{
		private int version;
		private string serializedObject;
		//security
		private string t0="SIGN_KEY_PART_0_PLACEHOLDER";
		/// <summary>
		/// The key fragments are joined with the timestamp and _lrt in the same fixed order on
		/// write and read; changing any of them stops saved data from verifying.
		/// </summary>
		private string t1="SIGN_KEY_PART_1_PLACEHOLDER";
		private string t2="SIGN_KEY_PART_2_PLACEHOLDER";
		
		public JsonSerializedObjectSec() {}
		
		public JsonSerializedObjectSec(SerializationInfo info, StreamingContext context) 
		{
			this.version=(int)info.GetValue("version", typeof(int));
			string rawSerializedObject=(string)info.GetValue("serializedObject", typeof(string));
			//security
			string rawSerializedObjectSign=null;
			// GetValue throws when the entry is absent, which leaves the sign null and the data
			// treated as unsigned.
			try{
				rawSerializedObjectSign=(string)info.GetValue("sign", typeof(string));
			}catch(System.Exception){
			}
			
			if(rawSerializedObjectSign==null){
				this.serializedObject=rawSerializedObject;
				return;
			}
			
			//security
			try{
				string dateFormat="yyyyMMddHHmmssffff";
				// The trailing 18 characters, one per pattern character, are the timestamp added
				// at write time; shorter input makes Substring throw into the catch.
				string encryTime=rawSerializedObject.Substring(rawSerializedObject.Length-dateFormat.Length);
				string withoutTimeSerializedObject=rawSerializedObject;
				rawSerializedObject=rawSerializedObject.Substring(0, rawSerializedObject.Length-dateFormat.Length);
				byte[] bSerializedObject=Convert.FromBase64String(rawSerializedObject);
				UTF8Encoding encoding=new UTF8Encoding();
				string serializedObject=encoding.GetString(bSerializedObject);
				string codeForEncoding=t0+encryTime+t1+_lrt+t2;
				byte[] bCodeForEncoding=encoding.GetBytes(codeForEncoding);
				HMACSHA256 sha256=new HMACSHA256(bCodeForEncoding);
				// The message is the whole stored text, timestamp included, exactly as
				// GetObjectData signs it.
				byte[] bMessage=encoding.GetBytes(withoutTimeSerializedObject);
				byte[] bHashedMessage=sha256.ComputeHash(bMessage);
				string sign=Convert.ToBase64String(bHashedMessage);
				if(sign!=rawSerializedObjectSign){
					return;
				}
				this.serializedObject=serializedObject;
			}catch(System.Exception){
			}
		}
		
		public int Version{
			get{ return version;}
			set{ version=value;}
		}
		
		public string SerializedObject{
			get{ return serializedObject;}
			set{ serializedObject=value;}
		}

		/**
		 * 	implements ISerializable interface
		 */
		public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("version", this.version);
			
			UTF8Encoding encoding=new UTF8Encoding();
			byte[] bSerializedObject=encoding.GetBytes(this.serializedObject);
			//security
			string serializedObject=Convert.ToBase64String(bSerializedObject);
			string encryTime=DateTime.Now.ToString("yyyyMMddHHmmssffff");
			
			string codeForEncoding=t0+encryTime+t1+_lrt+t2;
			byte[] bCodeForEncoding=encoding.GetBytes(codeForEncoding);
			HMACSHA256 sha256=new HMACSHA256(bCodeForEncoding);
			byte[] bMessage=encoding.GetBytes(serializedObject+encryTime);
			byte[] bHashedMessage=sha256.ComputeHash(bMessage);
			string sign=Convert.ToBase64String(bHashedMessage);
			
			info.AddValue("serializedObject", serializedObject+encryTime);
			info.AddValue("sign", sign);
		}
		
		private string _lrt{
			get{
				// Created from the current time on first use and saved, so signed data verifies
				// only while this entry keeps the value it had at write time.
				string flag=PlayerPrefs.GetString("MIL_MM_LRT",string.Empty);
				if(flag.Length>0)
					return flag;
				flag=DateTime.Now.ToString("yyyyMMddHHmmssffff");
				PlayerPrefs.SetString("MIL_MM_LRT", flag);
				PlayerPrefs.Save();
				return flag;
			}
		}
	}
}

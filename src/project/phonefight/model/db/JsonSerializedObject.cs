/*
 * Holds a version number and a serialized-object string and writes them to, and reads them back
 * from, a SerializationInfo under the keys "version" and "serializedObject". The deserializing
 * constructor must use the same key names that GetObjectData writes, or reading the data back
 * fails.
 */
using System;
using System.Runtime.Serialization;
using com.nordevo.fw.unity.utils.parsing;

namespace com.nordevo.project.phonefight.model.db
{
	[Serializable]
	internal class JsonSerializedObject:ISerializable,IJsonSerializedObject
	{
		private int version;
		private string serializedObject;
		
		public JsonSerializedObject() {}

		public JsonSerializedObject(SerializationInfo info, StreamingContext context) 
		{
			this.version=(int)info.GetValue("version", typeof(int));
			this.serializedObject=(string)info.GetValue("serializedObject", typeof(string));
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
			info.AddValue("serializedObject", this.serializedObject);
		}
	}
}

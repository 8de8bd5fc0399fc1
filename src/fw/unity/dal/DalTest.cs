/*
 * Saves and loads TestClassToSave objects as binary-serialized files named from a key under the
 * scene's SettingsAppResourcesPath. store and get dispatch on the object's exact runtime type
 * through TypeSwitch, so objects of other types do nothing. Saving copies the object into
 * TestClassToSaveSerializable, which flattens its dictionary into parallel key and value arrays.
 * Loading deserializes that shape, with a binder limiting the types read, and copies the values
 * back into the given object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace com.nordevo.fw.unity.dal
{
	static class DalTest
	{
		public static void store(string key, System.Object obj)
	    {
	        TypeSwitch.Do(
	            obj,
	            TypeSwitch.Case<TestClassToSave>(() => saveTestClassToSave(key, obj))
	        );
	    }
	
	    /// <summary>
	    /// get fills the passed object in place; it returns nothing new.
	    /// </summary>
	    public static void get(string key, System.Object obj)
	    {
	        TypeSwitch.Do(
	            obj,
	            TypeSwitch.Case<TestClassToSave>(() => getTestClassToSave(key, obj))
	        );
	    }
		
		private static void getTestClassToSave(string key, System.Object obj) {
			DebugFW.LOG("getting from file testClassToSave");
			
			string path = com.nordevo.fw.unity.view.display.Scene.DefaultScene.Config.GetVar("SettingsAppResourcesPath");
            // Key "a" gives "<path>/TestClassToSave_a.osl". store and get build the same name, so
            // a key saved is read back under that key.
            string fileName = path + "/TestClassToSave_" + key + ".osl";

            // FileMode.Open throws when no file was saved under this key.
            Stream stream = File.Open(fileName, FileMode.Open);
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder is set before Deserialize, so the stream can only produce the types it
            // allows.
            formatter.Binder = new TestClassToSaveBinder();
            TestClassToSaveSerializable testClassToSaveSerializable = (TestClassToSaveSerializable) formatter.Deserialize(stream);
            stream.Close();
			
			((TestClassToSave) obj).setVariable1(testClassToSaveSerializable.variable1);
			((TestClassToSave) obj).setVariable2(testClassToSaveSerializable.variable2);
			((TestClassToSave) obj).setVariable3(testClassToSaveSerializable.getVariable3());
		}
		
		
		private static void saveTestClassToSave(string key, System.Object obj) {
			DebugFW.LOG("Saving testClassToSave");
			
			string path = com.nordevo.fw.unity.view.display.Scene.DefaultScene.Config.GetVar("SettingsAppResourcesPath");
            string fileName = path + "/TestClassToSave_" + key + ".osl";

            // FileMode.Create overwrites an earlier file for the same key.
            Stream stream = File.Open(fileName, FileMode.Create);
            BinaryFormatter formatter = new BinaryFormatter();

            TestClassToSaveSerializable testClassToSaveSerializable = new TestClassToSaveSerializable();
			testClassToSaveSerializable.variable1 = ((TestClassToSave) obj).getVariable1();
			testClassToSaveSerializable.variable2 = ((TestClassToSave) obj).getVariable2();
			// The dictionary goes through setVariable3 to be split into arrays, because the
			// serializable class holds no dictionary.
			testClassToSaveSerializable.setVariable3(((TestClassToSave) obj).getVariable3());
			
            formatter.Serialize(stream, testClassToSaveSerializable);
            stream.Close();
		}
	}
	
	/*
	 * only the types stored in a TestClassToSave file may be read back.
	 */
	sealed class TestClassToSaveBinder : SerializationBinder {
		/// <summary>
		/// Any other type name stops deserialization with a SerializationException. The assembly
		/// name is not checked.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName) {
			if(typeName == typeof(TestClassToSaveSerializable).FullName) return typeof(TestClassToSaveSerializable);
			if(typeName == typeof(string[]).FullName) return typeof(string[]);
			throw new SerializationException("Unexpected type '" + typeName + "' in TestClassToSave file");
		}
	}
	
	/// <summary>
	/// In-memory object with three values. It is not serializable itself and is saved through
	/// TestClassToSaveSerializable.
	/// </summary>
	class TestClassToSave {

		private string variable1;
		private int variable2;
		private Dictionary<string, string> variable3;
		
		public TestClassToSave ()
		{
		}
		
		public string getVariable1() {
			return variable1;
		}
		
		public void setVariable1(string v) {
			variable1 = v;
		}
		
		public int getVariable2() {
			return variable2;
		}

		public void setVariable2(int v) {
			variable2 = v;
		}
		
		public Dictionary<string, string> getVariable3() {
			return variable3;
		}
		
		public void setVariable3(Dictionary<string, string> v) {
			variable3 = v;
		}
	}
	
	/*
	 * dictionary are not serializable. 
	 * We need to convert dictionary to 2 string[] array. Once the save/load of these two arrays is done,
	 * we need to convert the 2 arrays back to a dictionary object.
	 */
	[Serializable]
	class TestClassToSaveSerializable : ISerializable {
		public string variable1;
		public int variable2;
		public string[] variable3Keys;
		public string[] variable3Values;
		
		public TestClassToSaveSerializable() {
			variable1 = string.Empty;
			variable2 = 0;
			variable3Keys = null;
			variable3Values = null;
		}

		/// <summary>
		/// Deserialization constructor called by the formatter. It reads the same four names that
		/// GetObjectData writes.
		/// </summary>
		public TestClassToSaveSerializable(SerializationInfo info, StreamingContext context) {
            variable1 = (string) info.GetValue("variable1", typeof(string));
            variable2 = (int) info.GetValue("variable2", typeof(int));
			variable3Keys = (string[])info.GetValue("variable3Keys", typeof(string[]));
			variable3Values = (string[])info.GetValue("variable3Values", typeof(string[]));
        }
		
		public void setVariable3(Dictionary<string, string> dict) {
			// A dictionary never set leaves both arrays null.
			if (dict == null) return;
			variable3Keys = new string[dict.Count];
			variable3Values = new string[dict.Count];
			int i = 0;
			// Each key and its value are written at the same index, so the arrays stay paired. For
			// example, {"a":"1"} gives Keys ["a"] and Values ["1"].
			foreach(string key in dict.Keys) {
				variable3Keys[i] = key;
				variable3Values[i] = dict[key];
				i ++;
			}
		}
		
		public Dictionary<string, string> getVariable3() {
			// Null arrays, as after the default constructor, give back a null dictionary; arrays
			// that differ in length fail.
			if (variable3Keys == null) return null;
			Dictionary<string, string> dict = new Dictionary<string, string>();
			for(int i = 0; i < variable3Keys.Length; i ++) {
				dict.Add(variable3Keys[i], variable3Values[i]);
			}
			return dict;
		}

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("variable1", variable1);
            info.AddValue("variable2", variable2);
			info.AddValue("variable3Keys", variable3Keys);
			info.AddValue("variable3Values", variable3Values);
        }
	}
}

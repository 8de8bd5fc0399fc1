/*
 * Holds the inputs for a property-add checker, which are the property id and the amount to add. It
 * converts them to and from a hashtable or JSON string through the scene's JSON parser.
 * MissionCheckersFactory reads the object back by the "checkerType" code that ToHashtable writes.
 * It then turns it into a checker whose goal is the current value plus ValueToAdd.
 */
using System;
using System.Collections;

using static com.nordevo.project.phonefight.MainScene;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.missions.checkers.factory.impl
{
	public class MCProdParamPropertyAdd : IJsonable, IMissionCheckerProductionParam
	{
		/// <summary>
		/// Kept as object so it can carry whatever number type the decoder produced; the factory
		/// converts it per property type.
		/// </summary>
		public object ValueToAdd;
		public String TargetPropId;
		
		public MCProdParamPropertyAdd(object valueToAdd, String targetPropId) {
			ValueToAdd = valueToAdd;
			TargetPropId = targetPropId;
		}
		
		public MCProdParamPropertyAdd() {}
		public MCProdParamPropertyAdd(String jsInit) {
			FromJson(jsInit);
		}
		public MCProdParamPropertyAdd(Hashtable jsInit) {
			FromHashtable(jsInit);
		}
		
		public bool FromJson (string json)
		{
			return FromHashtable(Scene.JsonParser.DecodeToHashtable(json));
		}

		public bool FromHashtable (Hashtable ht)
		{
			ValueToAdd = ht["valueToAdd"];
			// The property id is stored under the short key "t".
			TargetPropId = (String)ht["t"];
			return true;
		}
		public String ToJson() {
			return Scene.JsonParser.EncodeHashtable(ToHashtable());
		}
		public Hashtable ToHashtable() {
			Hashtable ret = new Hashtable();
			ret.Add("valueToAdd", ValueToAdd);
			ret.Add("t", TargetPropId);
			ret.Add("checkerType", CheckerType);
			return ret;
		}
		
		public String CheckerType {
			get {
				return MissionCheckersFactory.MISSION_CHECKER_TYPE_PROPERTY_ADD;
			}
		}
	}
}

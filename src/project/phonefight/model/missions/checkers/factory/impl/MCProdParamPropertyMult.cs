/*
 * Holds the inputs for a property-multiply checker, which are the property id and the factor, and
 * round-trips them through a hashtable or JSON string. ToHashtable adds the "checkerType" code so
 * MissionCheckersFactory can rebuild this object. The factory then uses it to set a goal of the
 * current value times Multiplier.
 */
using System;
using System.Collections;

using static com.nordevo.project.phonefight.MainScene;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.missions.checkers.factory.impl
{
	public class MCProdParamPropertyMult : IJsonable, IMissionCheckerProductionParam
	{
		public double Multiplier;
		public String TargetPropId;
		
		public MCProdParamPropertyMult(float multiplier, String targetPropId) {
			Multiplier = multiplier;
			TargetPropId = targetPropId;
		}
		
		public MCProdParamPropertyMult() {}
		public MCProdParamPropertyMult(String jsInit) {
			FromJson(jsInit);
		}
		public MCProdParamPropertyMult(Hashtable jsInit) {
			FromHashtable(jsInit);
		}
		
		public bool FromJson (string json)
		{
			return FromHashtable(Scene.JsonParser.DecodeToHashtable(json));
		}

		public bool FromHashtable (Hashtable ht)
		{
			// The value is unboxed straight to double, so a boxed int or a missing key makes this
			// line throw.
			Multiplier = (double)ht["multiplier"];
			TargetPropId = (String)ht["t"];
			return true;
		}
		public String ToJson() {
			return Scene.JsonParser.EncodeHashtable(ToHashtable());
		}
		public Hashtable ToHashtable() {
			Hashtable ret = new Hashtable();
			ret.Add("multiplier", Multiplier);
			ret.Add("t", TargetPropId);
			ret.Add("checkerType", CheckerType);
			return ret;
		}
		
		public String CheckerType {
			get {
				return MissionCheckersFactory.MISSION_CHECKER_TYPE_PROPERTY_MULT;
			}
		}
	}
}

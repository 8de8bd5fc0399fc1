/*
 * Builds mission checkers, and the production parameters they are made from, by dispatching on a
 * type code. The code comes from a parameter object or from the "checkerType" key of a decoded
 * hashtable. GetChecker(param) turns a property-add or property-multiply parameter into a new
 * MissionCheckerProperty: its start is the property's current value and its goal is derived from
 * that value. GetChecker(Hashtable) instead restores any of the five checker kinds from stored
 * data. Unrecognised or missing type codes give null in every entry point, and the class has only
 * static members and cannot be instantiated.
 */
namespace com.nordevo.project.phonefight.model.missions.checkers.factory {
	using System;
	using System.Collections;

	using com.nordevo.project.phonefight.model.missions.checkers;
	using com.nordevo.project.phonefight.model.missions.checkers.factory.impl;
	using com.nordevo.project.phonefight.model.missions.checkers.stdproperty;
	using com.nordevo.project.phonefight.model.missions.checkers.fight;
	using com.nordevo.project.phonefight.model.missions.checkers.lottery;
	using com.nordevo.project.phonefight.model.missions.checkers.care;
	
	public class MissionCheckersFactory {
		/// <summary>
		/// These strings are the values found under "checkerType", written by the parameter classes
		/// and checkers, so they must stay in step with stored hashtables.
		/// </summary>
		public const String MISSION_CHECKER_TYPE_PROPERTY_ADD = "MCT_PROPERTY_ADD";
		public const String MISSION_CHECKER_TYPE_PROPERTY_MULT = "MCT_PROPERTY_MULT";
		public const String MISSION_CHECKER_TYPE_FIGHTS = "MCT_FIGHTS";
		public const String MISSION_CHECKER_TYPE_LOTTERY_BUBBLE = "MCT_LOTTERY_BUBBLE";
		public const String MISSION_CHECKER_TYPE_LOTTERY_GAME = "MCT_LOTTERY_GAME";
		public const String MISSION_CHECKER_TYPE_CARE = "MCT_CARE";
		
		private MissionCheckersFactory() {}
		
		/// <summary>
		/// Only the two property kinds can be produced from a parameter; other codes return null,
		/// and each helper also returns null when the object is not the class matching its code.
		/// </summary>
		public static IMissionChecker GetChecker(IMissionCheckerProductionParam param) {
			switch (param.CheckerType) {
				case MISSION_CHECKER_TYPE_PROPERTY_MULT:
					return getCheckerPropertyMult(param);
				case MISSION_CHECKER_TYPE_PROPERTY_ADD:
					return getCheckerPropertyAdd(param);
			}
			return null;
		}
		public static IMissionChecker GetChecker(Hashtable js) {
			if (js == null) {
				return null;
			}
			// A missing key gives a null string, which matches no case and falls through to null;
			// a non-string value makes the cast throw.
			String checkerType = (String)js["checkerType"];
			switch (checkerType) {
				// Both property codes restore into the same MissionCheckerProperty class, whose
				// hashtable constructor reads the rest.
				case MISSION_CHECKER_TYPE_PROPERTY_MULT:
				case MISSION_CHECKER_TYPE_PROPERTY_ADD:
					return new MissionCheckerProperty(js);
				case MISSION_CHECKER_TYPE_FIGHTS:
					return new MissionCheckerFights(js);
				case MISSION_CHECKER_TYPE_LOTTERY_BUBBLE:
					return new MissionCheckerLotteryBubble(js);
				case MISSION_CHECKER_TYPE_LOTTERY_GAME:
					return new MissionCheckerLotteryGame(js);
				case MISSION_CHECKER_TYPE_CARE:
					return new MissionCheckerCare(js);
			}
			return null;
		}
		public static IMissionCheckerProductionParam GetCheckerProductionParam(Hashtable js) {
			if (js == null) {
				return null;
			}
			String checkerType = (String)js["checkerType"];
			switch (checkerType) {
				case MISSION_CHECKER_TYPE_PROPERTY_MULT:
					return new MCProdParamPropertyMult(js);
				case MISSION_CHECKER_TYPE_PROPERTY_ADD:
					return new MCProdParamPropertyAdd(js);
			}
			return null;
		}
	
		private static MissionCheckerProperty getCheckerPropertyMult(IMissionCheckerProductionParam param) {
			if (!(param is MCProdParamPropertyMult)) {
				return null;
			}
			
			MCProdParamPropertyMult myParam = (MCProdParamPropertyMult)param;
			MissionCheckerProperty ret = new MissionCheckerProperty();
			ret.TargetPropId = myParam.TargetPropId;
			// ValueFrom is sampled now, so the goal is relative to the property's value at the
			// moment the checker is produced.
			ret.ValueFrom = ret.GetCurrentValue();
			
			// The property's declared type, found by reflection, picks the arithmetic; for a type
			// other than int, double or float ValueTo is not assigned here.
			System.Reflection.PropertyInfo info = ret.GetPropertyInfo();
			Type type = info.PropertyType;
			
			// Convert.ToInt32 rounds a midpoint to the even integer, so 3 times 1.5 gives 4.
			if (type == typeof(int)) {
				// For int properties the product is rounded, so 40 and 1.5 give 60.
				ret.ValueTo = Convert.ToInt32((int)ret.ValueFrom * myParam.Multiplier);
			}
			
			if (type == typeof(double)) {
				ret.ValueTo = (double)ret.ValueFrom * myParam.Multiplier;
			}
			
			if (type == typeof(float)) {
				// For float properties the double multiplier is narrowed to float before
				// multiplying.
				ret.ValueTo = (float)ret.ValueFrom * (float)myParam.Multiplier;
			}
			
			return ret;
		}
		private static MissionCheckerProperty getCheckerPropertyAdd(IMissionCheckerProductionParam param) {
			if (!(param is MCProdParamPropertyAdd)) {
				return null;
			}
			
			MCProdParamPropertyAdd myParam = (MCProdParamPropertyAdd)param;
			MissionCheckerProperty ret = new MissionCheckerProperty();
			ret.TargetPropId = myParam.TargetPropId;
			ret.ValueFrom = ret.GetCurrentValue();
			
			System.Reflection.PropertyInfo info = ret.GetPropertyInfo();
			Type type = info.PropertyType;
			
			// ValueToAdd is converted, so a decoded double such as 10.0 works: a current 40 plus
			// 10 gives 50.
			if (type == typeof(int)) {
				ret.ValueTo = (int)ret.ValueFrom + Convert.ToInt32(myParam.ValueToAdd);
			}
			
			if (type == typeof(double)) {
				// This branch unboxes ValueToAdd directly, so it needs ValueToAdd to hold a boxed
				// double.
				ret.ValueTo = (double)ret.ValueFrom + (double)myParam.ValueToAdd;
			}
			
			if (type == typeof(float)) {
				ret.ValueTo = (float)ret.ValueFrom + Convert.ToSingle(myParam.ValueToAdd);
			}
			
			return ret;
		}
	}
}

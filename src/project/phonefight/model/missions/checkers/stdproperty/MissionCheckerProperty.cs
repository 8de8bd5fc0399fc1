/*
 * Measures how far a game property has moved from ValueFrom toward ValueTo, and finds that
 * property by reflection. GainLossUtilities turns TargetPropId into a target object, which is
 * cached in target, and into a property name, which is looked up on the object's runtime type.
 * isValid checks that the property exists and that its type fits the stored values, converting
 * double values to int or float when needed. Both CheckProgress and Progress depend on it.
 */
using com.nordevo.project.phonefight.model.gainandloss;
using System;
using System.Reflection;
using System.Collections;
using com.nordevo.fw.unity.utils;

namespace com.nordevo.project.phonefight.model.missions.checkers.stdproperty
{
	public class MissionCheckerProperty : IJsonable, IMissionChecker
	{
		public string TargetPropId;
		
		public object ValueFrom;
		
		public object ValueTo;
	
		protected object target;

		public MissionCheckerProperty (string js) : base()
		{
			FromJson (js);
		}

		public MissionCheckerProperty (Hashtable js) : base()
		{
			FromHashtable (js);
		}
		
		public MissionCheckerProperty () : base()
		{
		}
		
		public bool FromJson(string json)
		{
			return FromHashtable (MainScene.Scene.JsonParser.DecodeToHashtable (json));
		}
		
		public bool FromHashtable (Hashtable ht)
		{
			TargetPropId = (string) ht["targetPropId"];
			// Without valueFrom, the property's value at load time becomes the starting point.
			ValueFrom = ht["valueFrom"] == null ? GetCurrentValue() : ht["valueFrom"] ;
			ValueTo =  ht ["valueTo"];
			return true;
		}
		
		public string ToJson ()
		{
			return MainScene.Scene.JsonParser.EncodeHashtable (ToHashtable());
		}
		
		public Hashtable ToHashtable()
		{
			Hashtable ht = new Hashtable();
			ht.Add("targetPropId", TargetPropId);
			ht.Add("valueFrom", ValueFrom);
			ht.Add("valueTo", ValueTo);
			ht.Add("checkerType", "MCT_PROPERTY_ADD");
			return ht;
		}

	
		public bool CheckProgress (object param)
		{
			// The notification is ignored; the result only says whether the property and the
			// values line up.
			return isValid();
		}
		

		public double Progress
		{
			get
			{
				double progress = 0;
				
				if ( ! isValid() )
					return progress;
				

                    // ValueFrom 10, ValueTo 20 and a current value of 15 give 0.5, which is then
                    // clamped to [0, 1].
                    progress = ( Convert.ToDouble(GetCurrentValue()) - Convert.ToDouble(ValueFrom) ) / ( Convert.ToDouble(ValueTo) - Convert.ToDouble(ValueFrom) );
                    return Math.Max(0, Math.Min(progress, 1));
			}
			
        	set
        	{
				
        	}
		}
		
		protected object getTarget()
		{
			// The target is looked up once and reused; a null lookup is tried again on the next
			// call.
			if (target == null)
			{
				target = GainLossUtilities.GetGainTarget(TargetPropId);
			}
			
			return target;
		}
		
		public PropertyInfo GetPropertyInfo()
		{
			string propName = GainLossUtilities.GetGainProperty(TargetPropId);
			// Null when either the target or the property name cannot be resolved.
			return (getTarget() == null || propName == null) ? (null): getTarget().GetType().GetProperty(propName);
		}
		
		protected virtual bool isValid()
		{
            Type vType = ValueFrom.GetType();
            if (ValueFrom.GetType() != vType)
            {
                return false;
            }

            PropertyInfo pInfo = GetPropertyInfo();
            if (pInfo == null)
            {
                return false;
            }

            Type pType = pInfo.PropertyType;
            // JSON numbers arrive as double, so double values are converted in place to an int or
            // float property type, and any other mismatch is invalid. Because ValueFrom and
            // ValueTo are rewritten, later calls find the types equal.
            if (pType != vType)
            {

                bool isOk = false;
                if (vType == typeof(double))
                {
                    if (pType == typeof(int))
                    {
                        ValueFrom = Convert.ToInt32(ValueFrom);
                        ValueTo = Convert.ToInt32(ValueTo);
                        isOk = true;
                    }
                    else if (pType == typeof(float))
                    {
                        ValueFrom = Convert.ToSingle(ValueFrom);
                        ValueTo = Convert.ToSingle(ValueTo);
                        isOk = true;
                    }
                }

                if (!isOk)
                {
                    return false;
                }
            }
			
			return true;
		}
		
		public object GetCurrentValue()
		{
			PropertyInfo prop = GetPropertyInfo();
			return prop == null ? null : prop.GetValue(getTarget(), null);
		}
	}
}

/*
 * Tweens any number of public float fields or properties on an arbitrary object, found by name
 * through reflection. SetParameters must come first: it stores the target object and the map from
 * each member name to its target value. OnBeforeStart then looks up each name as a field, and
 * failing that as a property. It reads the member's current value and records the start value and
 * the delta. ApplyValue writes start plus delta times the eased value to every named member.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace Mode {
	public class ObjectMotion : EaseEquationMotion {	

		private Dictionary<string, float> targetValues;
		private Dictionary<string, float> startValues;
		private Dictionary<string, float> deltaValues;		
		private Dictionary<string, MemberInfo> propertyInfos;

		public ObjectMotion () {
			startValues = new Dictionary<string, float>();
			deltaValues = new Dictionary<string, float>();	
			propertyInfos = new Dictionary<string, MemberInfo>();
		}

		public void SetParameters(object targetObject, Dictionary<string, float> values)  {
			this.targetObject = targetObject;
			// The caller's dictionary is kept by reference and is not copied.
			targetValues = values;
		}

		protected override void ApplyValue (float value) {

			foreach (KeyValuePair<string, float> pair in targetValues) {
				string key = pair.Key;
				float start = startValues[key];
				float delta = deltaValues[key];
				MemberInfo info = propertyInfos[key];
				if (info.MemberType == MemberTypes.Field) {
					FieldInfo fieldInfo = info as FieldInfo;
					// Example: with start 2, target 10 and an eased value of 0.5, this writes 2 +
					// 8 * 0.5 = 6.
					fieldInfo.SetValue(targetObject, start + delta * value);  
				}
				else {
					PropertyInfo propertyInfo = info as PropertyInfo;
					propertyInfo.SetValue(targetObject, start + delta * value, null);  
				}	
			}	
		}
				
		protected override void OnBeforeStart () {					
			System.Type type = targetObject.GetType();					
			foreach (KeyValuePair<string, float> pair in targetValues) {
				string name = pair.Key;			
				MemberInfo info = type.GetField(name);
				if (info == null) {
					info = type.GetProperty(name);
				}
				float target = targetValues[name];
				// The cast to float unboxes the value, so the member must be declared as float; an
				// int or double member throws InvalidCastException.
				float start = (float)(info.MemberType == MemberTypes.Field ? (info as FieldInfo).GetValue(targetObject) : (info as PropertyInfo).GetValue(targetObject, null));
				float delta = target - start;
				startValues.Add(name, start);
				deltaValues.Add(name, delta);
				propertyInfos.Add(name, info);
			}
		}

	}
}

/*
 * Holds one member's name, its getter delegate and its property type.
 */
using System;

using fastJSON.Reflection;

namespace fastJSON {
	internal struct Getters {
		public String Name;
		public Reflection.GenericGetter Getter;
		public Type propertyType;
	}
}

/*
 * ISerializable contract that adds a settable int Version and a SerializedObject string.
 */
using System;
using System.Runtime.Serialization;

namespace com.nordevo.project.phonefight.model.db
{
	public interface IJsonSerializedObject : ISerializable
    {
        int Version { get; set; }

        String SerializedObject { get; set; }
    }
}

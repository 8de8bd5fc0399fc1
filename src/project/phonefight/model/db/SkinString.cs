/*
 * Serializable wrapper around a single skin string stored under the "skin" entry; its only
 * constructor is the deserializing one, and setSkin replaces the held value.
 */
using System;
using System.Runtime.Serialization;


namespace com.nordevo.project.phonefight.model.db
{

    [Serializable]
    class SkinString : ISerializable
    {

        private String skin;

        public SkinString(SerializationInfo info, StreamingContext context)
        {
            skin = (String)info.GetValue("skin", typeof(String));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            info.AddValue("skin", skin);
        }

        public String getSkin()
        {
            return skin;
        }

        public void setSkin(String skin_)
        {
            skin = skin_;
        }

    }
}

/*
 * Carries the options for the mobi list screen: a list type string and an optional second icon
 * type, convertible to and from a Hashtable. Each constructor first resets both fields through
 * initValues, then may fill them from a table or JSON.
 */
using com.nordevo.project.phonefight.view.ui;
using System;
using System.Collections;
using com.nordevo.project.phonefight.model.user.dto;

namespace com.nordevo.project.phonefight.view.ui.friendslist
{
    using UnityEngine;
    public class MobisListUIParam : MMUIParam
    {
        /// <summary>
        /// Plain string constants rather than an enum, so Type can hold any string and callers
        /// switch on strings.
        /// </summary>
        public class MobisListType
        {
            public const string FRIENDS = "friends";
            public const string NEAR = "near";
        }

        protected string type;
        protected string secondIconType;

        public MobisListUIParam()
            : base()
        {
            initValues();
        }


        public MobisListUIParam(Hashtable jsParam)
            : base()
        {
            initValues();
            FromHashtable(jsParam);
        }

        public MobisListUIParam(string jsParam)
            : base()
        {
            initValues();
            FromJson(jsParam);
        }

        public virtual void initValues()
        {
            uiParamName = "MobisListUIParam";
            type = null;
            secondIconType = null;
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public string SecondIconType
        {
            get {
                // A null value reads back as the energy gift icon type, so ToHashtable never
                // writes null for this key.
                if (secondIconType == null)
                    return MobisListIconTypes.ICON_TYPE_ENERGY_GIFT;
                return secondIconType;
            }
            set { secondIconType = value; }
        }


        public override Hashtable ToHashtable()
        {
            Hashtable t = new Hashtable();
            t.Add("Type", Type);
            t.Add("SecondIconType", SecondIconType);
            return t;
        }

        public override bool FromHashtable(Hashtable ht)
        {
            if (ht == null) return false;

            // A missing key reads as null; a value that is not a string makes the cast throw.
            Type = (string)ht["Type"];
            SecondIconType = (string)ht["SecondIconType"];

            return true;
        }
    }
}

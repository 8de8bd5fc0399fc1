/*
 * Gives game code one access point to Unity PlayerPrefs. Plain getters and setters pass straight
 * through, while the Safe variants store each value as a string signed by the scene's MilEnc under
 * a key id and check it on read. Safe reads fall back differently by platform: outside Android, a
 * key that holds no string is read from the plain float or int store, and a string that fails
 * verification is returned raw, so values written by the plain setters still load. No setter calls
 * Save; callers use Save to write to disk.
 */
namespace com.nordevo.fw.unity.model
{

    using System;

    public class PPHelper : AbstractModel
    {
        public const String PPHelperActorID = "PPHelper";
        private const Boolean _B_IS_ENC_ON = true;
        /// <summary>
        /// Sentinel defaults passed to PlayerPrefs so an absent key can be told apart from a stored
        /// value.
        /// </summary>
        private const String _DEF_STRING = "PPHelperDefString";
        private const Single _DEF_FLOAT = -1.2345679E+7F;
        private const Int32 _DEF_INT = -123456789;

        public PPHelper(String sceneID) : base(PPHelperActorID, sceneID)
        {
        }

        private MilEnc enc { get { return this.Scene.Enc; } }

        /// <summary>
        /// Also removes the per-install token MilEnc keeps in PlayerPrefs, so a new one is made on
        /// next use.
        /// </summary>
        public void DeleteAll()
        {
            UnityEngine.PlayerPrefs.DeleteAll();
        }

        public void DeleteKey(String key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }

        public Single GetFloat(String key)
        {
            return UnityEngine.PlayerPrefs.GetFloat(key);
        }

        public Single GetFloat(String key, Single defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
        }

        public Single GetFloatSafe(String key, Int32 kID)
        {
            return this.GetFloatSafe(key, kID, 0.0f);
        }

        public Single GetFloatSafe(String key, Int32 kID, Single defaultValue)
        {
            // The sentinel comes back when no string is stored under key; on Android that means
            // absent, elsewhere a plain float from SetFloat may still exist and is read with its
            // own sentinel.
            String sret = UnityEngine.PlayerPrefs.GetString(key, _DEF_STRING);
            if (sret == _DEF_STRING)
            {
                // ios~
                if (this.Scene.Config.EnvIsAndroid) return defaultValue;

                Single ret = UnityEngine.PlayerPrefs.GetFloat(key, _DEF_FLOAT);
                return (ret == _DEF_FLOAT) ? defaultValue : ret;
            }
            sret = this.enc.Dec(sret, kID);
            return (Single)Convert.ToDouble(sret);
        }

        public Int32 GetInt(String key)
        {
            return UnityEngine.PlayerPrefs.GetInt(key);
        }

        public Int32 GetInt(String key, Int32 defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
        }

        public Int32 GetIntSafe(String key, Int32 kID)
        {
            return this.GetIntSafe(key, kID, 0);
        }

        public Int32 GetIntSafe(String key, Int32 kID, Int32 defaultValue)
        {
            // Same lookup as GetFloatSafe, falling back on non-Android to a plain int written by
            // SetInt.
            String sret = UnityEngine.PlayerPrefs.GetString(key, _DEF_STRING);
            if (sret == _DEF_STRING)
            {
                // ios~
                if (this.Scene.Config.EnvIsAndroid) return defaultValue;

                Int32 ret = UnityEngine.PlayerPrefs.GetInt(key, _DEF_INT);
                return (ret == _DEF_INT) ? defaultValue : ret;
            }
            sret = this.enc.Dec(sret, kID);
            // As with floats, a failed verification yields null here and reads as 0, not
            // defaultValue.
            return Convert.ToInt32(sret);
        }

        public String GetString(String key)
        {
            return UnityEngine.PlayerPrefs.GetString(key);
        }

        public String GetString(String key, String defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
        }

        public String GetStringSafe(String key, Int32 kID)
        {
            return this.GetStringSafe(key, kID, null);
        }

        public String GetStringSafe(String key, Int32 kID, String defaultValue)
        {
            String ret = UnityEngine.PlayerPrefs.GetString(key, _DEF_STRING);
            if (ret == _DEF_STRING) return defaultValue;
            // On failure non-Android returns the stored string unchanged, so text written by
            // SetString still reads; Android returns null even when defaultValue is given.
            String sDec = this.enc.Dec(ret, kID);
            if (sDec == null)
            {
                // ios~
                return this.Scene.Config.EnvIsAndroid
                    ? null
                    : ret;
            }
            return sDec;
        }

        public Boolean HasKey(String key)
        {
            return UnityEngine.PlayerPrefs.HasKey(key);
        }

        public void Save()
        {
            UnityEngine.PlayerPrefs.Save();
        }

        public void SetFloat(String key, Single val)
        {
            UnityEngine.PlayerPrefs.SetFloat(key, val);
        }

        /// <summary>
        /// Always written with SetString, never SetFloat, so GetFloatSafe finds the string and
        /// takes the verify path.
        /// </summary>
        public void SetFloatSafe(String key, Single val, Int32 kID)
        {
            String sval = Convert.ToString(val);
            sval = this.enc.Enc(sval, kID);
            UnityEngine.PlayerPrefs.SetString(key, sval);
        }

        public void SetInt(String key, Int32 val)
        {
            UnityEngine.PlayerPrefs.SetInt(key, val);
        }

        public void SetIntSafe(String key, Int32 val, Int32 kID)
        {
            String sval = Convert.ToString(val);
            sval = this.enc.Enc(sval, kID);
            UnityEngine.PlayerPrefs.SetString(key, sval);
        }

        public void SetString(String key, String val)
        {
            UnityEngine.PlayerPrefs.SetString(key, val);
        }

        public void SetStringSafe(String key, String val, Int32 kID)
        {
            val = this.enc.Enc(val, kID);
            UnityEngine.PlayerPrefs.SetString(key, val);
        }

    }

}

/*
 * Wraps strings with an HMAC-SHA256 tag and unwraps them only after the tag checks out. Enc
 * Base64-encodes the UTF-8 text, appends a local timestamp and signs both with a key made of that
 * timestamp, a caller token and a per-install token kept in PlayerPrefs. Dec rebuilds the same key
 * from the carried timestamp. The int overloads fetch the token from the helper given at
 * construction.
 */
namespace com.nordevo.fw.unity.model
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using dto;
    using UnityEngine;

    public class MilEnc : AbstractModel
    {
        public const String MilEncActorID = "MilEnc";
        /// <summary>
        /// '$' and '#' are outside the Base64 alphabet and the timestamp is all digits, so in Enc
        /// output the first occurrence of this marks the payload/tag boundary.
        /// </summary>
        private const String _SEP = "$#####$";
        private EncKHelper kHelper;
        private UTF8Encoding utf8 = new UTF8Encoding();

        public MilEnc(String sceneID, EncKHelper khelper) : base(MilEncActorID, sceneID)
        {
            this.kHelper = khelper;
        }

        /// <summary>
        /// Created from the current time and saved on first read; because it is part of every
        /// Enc/Dec key, values signed before it is removed from PlayerPrefs no longer verify.
        /// </summary>
        private String _instPersTok
        {
            get
            {
                String tok = PlayerPrefs.GetString("MIL_" + this.Scene.SceneID + "_InstPersTok", "");
                if (tok.Length > 0) return tok;
                tok = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                PlayerPrefs.SetString("MIL_" + this.Scene.SceneID + "_InstPersTok", tok);
                PlayerPrefs.Save();
                return tok;
            }
        }

        public String Enc(String sIn, String token)
        {
            Byte[] byteData = utf8.GetBytes(sIn);
            String s = Convert.ToBase64String(byteData);
            // The timestamp salts the key and is carried in the output so Dec can rebuild that
            // key; this format is 18 characters long.
            String tIn = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            String skey = tIn + token + this._instPersTok;
            Byte[] key = utf8.GetBytes(skey);
            HMACSHA256 myhmacsha256 = new HMACSHA256(key);
            Byte[] sb = utf8.GetBytes(s + tIn);
            Byte[] hashValue = myhmacsha256.ComputeHash(sb);
            String S = Convert.ToBase64String(hashValue);

            // For "abc" the result is "YWJj", 18 timestamp digits, the separator, then a
            // 44-character Base64 tag of the 32-byte hash.
            String ret = s + tIn + MilEnc._SEP + S;
            return ret;
        }

        public String Enc(String sIn, int kID)
        {
            return this.Enc(sIn, kHelper.GetVal(kID));
        }

        public String Dec(String sIn, String token)
        {
            if (sIn == null || token == null) return null;
            try
            {
                String ret;
                // A missing separator, a part shorter than 18 characters or bad Base64 all end in
                // null, through this check or the catch below.
                if (!sIn.Contains(MilEnc._SEP)) return null;
                Int32 ind = sIn.IndexOf(MilEnc._SEP);
                String inS = sIn.Substring(ind + MilEnc._SEP.Length);
                sIn = sIn.Substring(0, ind);
                // Only the length of this format string, 18, is used, to cut the timestamp off the
                // end.
                String lastS = "yyyyMMddHHmmssffff";
                String tIn = sIn.Substring(sIn.Length - lastS.Length);
                // The tag covers payload plus timestamp, so that full text is kept before the
                // payload is cut out.
                String sToVerify = sIn;
                sIn = sIn.Substring(0, sIn.Length - lastS.Length);
                Byte[] bData = Convert.FromBase64String(sIn);
                String usIn = utf8.GetString(bData);

                // Verify
                String skey = tIn + token + this._instPersTok;
                Byte[] key = utf8.GetBytes(skey);
                HMACSHA256 myhmacsha256 = new HMACSHA256(key);
                Byte[] sb = utf8.GetBytes(sToVerify);
                Byte[] hashValue = myhmacsha256.ComputeHash(sb);
                String S = Convert.ToBase64String(hashValue);
                if (S != inS) return null;
                ret = usIn;
                return ret;
            }
            catch(Exception)
            {
            }
            return null;
        }

        public String Dec(String sIn, int kID)
        {

            return this.Dec(sIn, kHelper.GetVal(kID));
        }

        /// <summary>
        /// Keyed by the token alone with no timestamp, so equal inputs always give equal
        /// signatures, which VerifySign depends on.
        /// </summary>
        public String GetSign(String sIn, String token)
        {

            Byte[] byteData = utf8.GetBytes(sIn);
            String s = Convert.ToBase64String(byteData);
            Byte[] key = utf8.GetBytes(token);
            HMACSHA256 myhmacsha256 = new HMACSHA256(key);
            Byte[] sb = utf8.GetBytes(s);
            Byte[] hashValue = myhmacsha256.ComputeHash(sb);
            String S = Convert.ToBase64String(hashValue);

            return S;
        }

        public Boolean VerifySign(String sIn, String token, String sign)
        {
            return sign == this.GetSign(sIn, token);
        }
    }

}

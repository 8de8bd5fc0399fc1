/*
 * Checks the framework's JSON and compression helpers: decoding gives the Hashtable, ArrayList,
 * double, bool, null and string values that game code casts to, an encode-then-decode round trip
 * keeps the values, and Compress then Uncompress gives back the text.
 */
using System.Collections;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;
using Xunit;

namespace Game.Tests
{
    public class ParsingTests
    {
        [Fact]
        public void DecodeGivesTheTypesCallersCastTo()
        {
            Hashtable root = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(
                "{\"meta\":{\"size\":{\"w\":512,\"h\":256.5}},\"frames\":[{\"ok\":true,\"none\":null}],\"s\":\"a\\\"b\\\\c\\n\\u00e9\"}");

            Hashtable size = (Hashtable)((Hashtable)root["meta"])["size"];
            // Numbers come back boxed as double even when written without a decimal point, so an
            // int is read by unboxing to double first: 512 comes back as 512.0, then becomes int
            // 512.
            Assert.Equal(512, (int)(double)size["w"]);
            Assert.Equal(256.5, (double)size["h"]);
            Hashtable frame = (Hashtable)((ArrayList)root["frames"])[0];
            Assert.True((bool)frame["ok"]);
            // A JSON null keeps its key, so ContainsKey is what tells a null value from an absent
            // one.
            Assert.True(frame.ContainsKey("none"));
            Assert.Null(frame["none"]);
            Assert.Equal("a\"b\\c\n\u00e9", (string)root["s"]);
            // Malformed input gives null rather than an exception.
            Assert.Null(StringToObjectFactory.DefaultJsonParser.DecodeToHashtable("{not json"));
        }

        [Fact]
        public void EncodedHashtableDecodesBack()
        {
            IStringToObject parser = new StringToObjectJsonOptiMix();
            Hashtable ht = new Hashtable();
            ht["n"] = 3;
            ht["f"] = 0.25f;
            ht["b"] = false;
            ht["s"] = "x\"y\u00e9";
            ht["list"] = new ArrayList { "a", 1.5 };

            Hashtable back = parser.DecodeToHashtable(parser.EncodeHashtable(ht));

            // Int 3 and float 0.25f both come back as double, so the round trip keeps the value
            // but not the boxed type; 0.25 is exact in binary, so the float widened to double
            // compares equal.
            Assert.Equal(3.0, back["n"]);
            Assert.Equal(0.25, back["f"]);
            Assert.Equal(false, back["b"]);
            Assert.Equal("x\"y\u00e9", back["s"]);
            Assert.Equal(new ArrayList { "a", 1.5 }, (ArrayList)back["list"]);
        }

        [Fact]
        public void CompressThenUncompressGivesTheText()
        {
            string text = "{\"query\":[{\"action\":\"launchFight\",\"callId\":\"1\"}],\"t\":\"\u00e9t\u00e9\"}";

            string compressed = StringUtils.Compress(text);

            // NotEqual only shows that the output differs from the input; the round trip with
            // accented text is the real check.
            Assert.NotEqual(text, compressed);
            Assert.Equal(text, StringUtils.Uncompress(compressed));
        }
    }
}

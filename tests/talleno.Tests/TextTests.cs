/*
 * Tests pure text helpers that need no server: StatBlock sums, the two-way faction and action name
 * mappers, reading and editing JsonObject text, the HttpHelper encoders, time, cookie and stream
 * helpers, and LicenseGuard's encrypt and decrypt round trip along with its key file loader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Actions;
using Codec;
using Combat;
using eltadex.Json;
using FactionMapper = Factions.FactionMapper;
using Launcher;
using Faction = talleno.GameData.Factions;
using Xunit;

namespace talleno.Tests
{
    public class TextTests
    {
        [Fact]
        public void StatBlockSumsSixFields()
        {
            // Attack sums the first two fields (10+5=15), defence the next three (2+3+1=6), and
            // speed is the sixth field.
            StatBlock stats = new StatBlock("10,5,2,3,1,7");
            Assert.Equal(15, stats.GetTotalAttack());
            Assert.Equal(6, stats.GetTotalDefense());
            Assert.Equal(7, stats.Speed);
            // Fewer than six fields, or null, give 0; a field that does not parse counts as 0, so
            // "x,5" gives 0+5=5.
            Assert.Equal(0, new StatBlock("1,2,3").GetTotalAttack());
            Assert.Equal(0, new StatBlock(null).GetTotalDefense());
            Assert.Equal(5, new StatBlock("x,5,2,3,1,7").GetTotalAttack());
        }

        [Fact]
        public void MappersGoBothWays()
        {
            // Every enum value must map to a name and back to itself.
            foreach (Faction faction in Enum.GetValues(typeof(Faction)))
            {
                Assert.Equal(faction, FactionMapper.ParseFaction(FactionMapper.FactionName(faction)));
            }
            // Parsing also accepts the English name, and an empty string falls back to the unknown
            // faction; a value outside the enum has no name.
            Assert.Equal(Faction.精灵, FactionMapper.ParseFaction("ELF"));
            Assert.Equal(Faction.未知种族, FactionMapper.ParseFaction(""));
            Assert.Null(FactionMapper.FactionName((Faction)9));

            foreach (ActionKind kind in Enum.GetValues(typeof(ActionKind)))
            {
                Assert.Equal(kind, ActionMapper.ParseAction(ActionMapper.ActionName(kind)));
            }
            Assert.Equal(ActionKind.攻占, ActionMapper.ParseAction("Attack"));
            Assert.Equal(ActionKind.UNKNOWN, ActionMapper.ParseAction("march"));
            Assert.Null(ActionMapper.ActionName((ActionKind)99));
        }

        [Fact]
        public void JsonObjectReadsNestedText()
        {
            JsonObject o = new JsonObject("{a:1,b:{c:2,d:[3,{e:4}]},f:[x,y]}");
            Assert.Equal(new List<string> { "a", "b", "f" }, o.GetKeys());
            Assert.Equal("1", o.GetValue("a"));
            // A missing key gives "" from GetSateValue but null from GetValue.
            Assert.Equal("", o.GetSateValue("z"));
            Assert.Null(o.GetValue("z"));
            Assert.Equal("2", o.GetJson("b").GetValue("c"));
            // An array value is not a nested object, so GetJson returns null and GetCollection has
            // to be used instead.
            Assert.Null(o.GetJson("f"));
            Assert.Equal(2, o.GetCollection("f").GetCollection().Count);
            Assert.Equal(2, o.GetJson("b").GetCollection("d").GetCollection().Count);
            Assert.True(o.IsCollection("f"));
            Assert.Equal("b", o.GetKey(1));
            Assert.Equal("1", o["a"]);
            Assert.Equal(3, o.Count);
            // Text without braces reads as a single key-value entry.
            Assert.True(new JsonObject("k:v").isValue);
            Assert.Equal("k", new JsonObject("k:v").Key);
        }

        [Fact]
        public void JsonObjectWritesAndRemoves()
        {
            JsonObject o = new JsonObject("{a:1}");
            o.Add(new JsonObject("b:2"));
            Assert.Equal("{a:1,b:2}", o.ToString());
            Assert.Equal("2", o.GetValue("b"));
            // Remove finds the entry that matches a given key and value.
            o.Remove(new JsonObject("a:1"));
            Assert.Equal("{b:2}", o.ToString());

            JsonObject entry = new JsonObject("a:1");
            entry.Value = "2";
            Assert.Equal("a:2", entry.ToString());
            entry[0] = "3";
            Assert.Equal("3", entry.Value);

            JsonObject built = new JsonObject();
            built.Add("a", "1");
            // Keys added by hand are written quoted, and the true flag writes the value as an
            // array between [# and #].
            built.Add("b", "1,2", true);
            Assert.Equal("{\"a\":1,\"b\":[#1,2#]}", built.ToString());
            // A negative index throws.
            Assert.Throws<Exception>(() => new JsonObject("{a:1}")[-1] = "x");
            // keys as the reader gives them: quoted where the text quotes them
            built["\"b\""] = "7";
            Assert.Equal("{\"a\":1,\"b\":7}", built.ToString());
            built.Remove("\"a\"");
            Assert.Equal("{\"b\":7}", built.ToString());

            // Keys read from text stay unquoted, so a plain key finds them.
            JsonObject loaded = new JsonObject("{a:1,b:2}");
            loaded["b"] = "3";
            Assert.Equal("{a:1,b:3}", loaded.ToString());
            loaded.Remove("a");
            Assert.Equal("{b:3}", loaded.ToString());

            // Adding to a single entry turns it into an object holding both entries.
            JsonObject single = new JsonObject("a:1");
            single.Add(new JsonObject("b:2"));
            Assert.Equal("{a:1,b:2}", single.ToString());
        }

        [Fact]
        public void HttpHelperConvertsText()
        {
            // A space becomes %20, é becomes %E9, and 中 becomes %E4%B8%AD.
            Assert.Equal("a%20%E9%E4%B8%AD", HttpHelper.EncodeUrl("a é中"));
            // 'A' is kept, '0' becomes %30, a newline becomes %A (hex without padding), and 中
            // becomes its UTF-16 code %4E2D.
            Assert.Equal("A%30%A%4E2D", HttpHelper.EscapeUrl("A0\n中"));
            Assert.Equal("x中y", HttpHelper.DecodeUnicodeEscapes("x\\u4e2Dy"));
            Assert.Equal("中ab", HttpHelper.DecodeUnicodeEscapes("\\u4e2Dab"));
            Assert.Equal("", HttpHelper.DecodeUnicodeEscapes(null));
            // The empty-input MD5 digest with each byte in hex without zero padding, so a 0x0b
            // byte is written b.
            Assert.Equal("d41d8cd98f0b24e980998ecf8427e", HttpHelper.ComputeMd5Hash(""));
            // ToUnixTime counts from midnight, while FromUnixTime(0) gives 08:00, so the two do
            // not use the same origin.
            Assert.Equal(86400, HttpHelper.ToUnixTime(new DateTime(1970, 1, 2)));
            Assert.Equal(new DateTime(1970, 1, 1, 8, 0, 0), HttpHelper.FromUnixTime(0));

            // "broken" has no '=', so it is skipped; # in a value is escaped as %23, and "hero=x"
            // keeps only the text before the second '='.
            CookieContainer cookies = HttpHelper.ParseCookieString("sid=a#1; user=hero=x; broken", "game.example");
            Assert.Equal(2, cookies.Count);
            Assert.Equal("a%231", HttpHelper.GetCookieValue(cookies, "game.example", "sid"));
            Assert.Equal("hero", HttpHelper.GetCookieValue(cookies, "game.example", "user"));

            MemoryStream target = new MemoryStream();
            // The whole source is copied, 4500 bytes.
            HttpHelper.CopyStream(new MemoryStream(new byte[4500]), target);
            Assert.Equal(4500, target.Length);
        }

        [Fact]
        public void LicenceTextRoundTripsAndKeysLoad()
        {
            // Decrypting with the key used to encrypt gives the text back, and another key does
            // not.
            string sealed1 = LicenseGuard.Encrypt("p=u1001&L=2&k=7", "ABCD");
            Assert.NotEqual("p=u1001&L=2&k=7", sealed1);
            Assert.Equal("p=u1001&L=2&k=7", LicenseGuard.Decrypt(sealed1, "ABCD"));
            Assert.NotEqual("p=u1001&L=2&k=7", LicenseGuard.Decrypt(sealed1, "WXYZ"));

            string path = Path.GetTempFileName();
            // Lines are trimmed and blank ones dropped, giving "first" and "second".
            File.WriteAllText(path, "  first \nsecond\n");
            LicenseGuard.LoadAllowedKeys(path, "P");
            // The loaded keys sit in a private static field, so reflection reads them.
            List<string> keys = (List<string>)typeof(LicenseGuard).GetField("allowedKeys", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            Assert.Equal(new List<string> { "first", "second" }, keys);
            File.Delete(path);
        }
    }
}

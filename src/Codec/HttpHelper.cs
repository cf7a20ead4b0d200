/*
 * Static helpers for a desktop client: form posts, page and image downloads that share a
 * CookieContainer, cookie parsing from a WebBrowser control or a cookie string, and text
 * conversions for escapes, URLs, hashes and Unix times. Session state lives only in the
 * CookieContainer the caller passes by ref, so cookies from a PostWithCookies reply are sent again
 * by later GetPage or DownloadImage calls given the same container. GetBrowserCookies and
 * ParseCookieString build such a container from cookies held elsewhere. The other methods stand
 * alone and share nothing but UnixEpoch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Codec
{
    internal class HttpHelper
    {
        /// <summary>
        /// Built with an unspecified DateTimeKind; the subtraction in ToUnixTime compares ticks
        /// only and ignores the Kind of its argument.
        /// </summary>
        public static DateTime UnixEpoch = new DateTime(1970, 1, 1);

        /// <summary>
        /// Declares the WinINet InternetSetCookie export; SetLastError lets a caller read the Win32
        /// error through Marshal.GetLastWin32Error after a false result.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetSetCookie", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string url, string cookieName, string cookieData);

        /// <summary>
        /// Sends data as a UTF-8 form body and reads the reply as UTF-8; cookies set by the
        /// response are stored in the passed container. Any exception, an error status included,
        /// yields an empty string, so a failure looks the same as an empty reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PostWithCookies(string url, string data, ref CookieContainer cookie)
        {
            Encoding encoding = Encoding.UTF8;
            byte[] bytes = encoding.GetBytes(data);
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.CookieContainer = cookie;
                httpWebRequest.Method = "POST";
                httpWebRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:52.0) Gecko/20100101 Firefox/52.0";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream, encoding);
                string result = streamReader.ReadToEnd();
                streamReader.Close();
                responseStream.Close();
                return result;
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    ex.Response.Close();
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Appends "?" and param only when param is not empty. When the passed container holds no
        /// cookies the request gets a fresh one and the ref argument is pointed at it, so the
        /// caller's variable ends up on the container that receives this response's cookies. A
        /// WebException, error statuses included, returns the exception text in place of the page;
        /// other exceptions propagate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPage(string url, string param, ref CookieContainer cookie, Encoding encode)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url + (param == "" ? "" : "?") + param);
            if (cookie.Count == 0)
            {
                httpWebRequest.CookieContainer = new CookieContainer();
                cookie = httpWebRequest.CookieContainer;
            }
            else
            {
                httpWebRequest.CookieContainer = cookie;
            }
            httpWebRequest.Accept = "text/xml, text/plain, */*; q=0.01";
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            httpWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727; .NET CLR 3.0.30618)";
            try
            {
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream, encode);
                string result = streamReader.ReadToEnd();
                streamReader.Close();
                responseStream.Close();
                return result;
            }
            catch (WebException ex)
            {
                if (ex.Response != null)
                {
                    ex.Response.Close();
                }
                return ex.ToString();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCookieValue(CookieContainer cookie, string host, string key)
        {
            CookieCollection cookies = cookie.GetCookies(new Uri("http://" + host));
            foreach (Cookie item in cookies)
            {
                if (item.Name == key)
                {
                    return item.Value;
                }
            }
            return "";
        }

        /// <summary>
        /// Reads the cookie string of the control's current document and turns each ";"-separated
        /// pair into a Cookie for host that expires ten days from now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CookieContainer GetBrowserCookies(WebBrowser w, string host)
        {
            // The name is everything before the first "=", the value everything up to the next
            // "=", so a=b=c gives name a and value b, and a piece with no "=" fails to match and
            // is skipped.
            Regex regex = new Regex("([^=]*)=([^=]*)");
            CookieContainer cookieContainer = new CookieContainer();
            string[] array = w.Document.Cookie.Split(new char[]
            {
                ';'
            });
            for (int i = 0; i < array.Length; i++)
            {
                Match match = regex.Match(array[i]);
                if (match.Length != 0)
                {
                    string name = match.Result("$1").Trim();
                    string value = match.Result("$2").Trim();
                    // A "#" in a value is written as %23 before the Cookie is built.
                    value = value.Replace("#", "%23");
                    Cookie cookie = new Cookie(name, value);
                    cookie.Domain = host;
                    cookie.Expires = DateTime.Now + TimeSpan.FromDays(10.0);
                    cookieContainer.Add(cookie);
                }
            }
            return cookieContainer;
        }

        /// <summary>
        /// Same parsing as GetBrowserCookies for a cookie string, except that Domain is set only
        /// when host is non-empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CookieContainer ParseCookieString(string str, string host)
        {
            Regex regex = new Regex("([^=]*)=([^=]*)");
            CookieContainer cookieContainer = new CookieContainer();
            string[] array = str.Split(new char[]
            {
                ';'
            });
            for (int i = 0; i < array.Length; i++)
            {
                Match match = regex.Match(array[i]);
                if (match.Length != 0)
                {
                    string name = match.Result("$1").Trim();
                    string value = match.Result("$2").Trim();
                    value = value.Replace("#", "%23");
                    Cookie cookie = new Cookie(name, value);
                    if (host != null && host.Length > 0)
                    {
                        cookie.Domain = host;
                    }
                    cookie.Expires = DateTime.Now + TimeSpan.FromDays(10.0);
                    cookieContainer.Add(cookie);
                }
            }
            return cookieContainer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeUnicodeEscapes(string decodeString)
        {
            if (string.IsNullOrEmpty(decodeString))
            {
                return string.Empty;
            }
            string text = decodeString;
            Regex regex = new Regex("(\\\\u)([0-9a-f]{4})", RegexOptions.IgnoreCase);
            MatchCollection matchCollection = regex.Matches(decodeString);
            foreach (Match match in matchCollection)
            {
                text = text.Replace(match.Value, HttpHelper.DecodeUnicodeChar(match.Value).ToString());
            }
            return text;
        }

        /// <summary>
        /// Drops the leading backslash and u and parses the four hex digits that follow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static char DecodeUnicodeChar(string unicodeChar)
        {
            return (char)int.Parse(unicodeChar.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// ASCII letters and digits are copied; any other character up to U+00FF becomes % and its
        /// two-digit code, e.g. a space gives %20 and é gives %E9; anything higher is written as
        /// its UTF-8 bytes, e.g. U+4E2D gives %E4%B8%AD.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncodeUrl(string str)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                int code = str[i];
                if ((code >= 97 && code <= 122) || (code >= 65 && code <= 90) || (code >= 48 && code <= 57))
                {
                    stringBuilder.Append(str[i]);
                }
                else if (code <= 255)
                {
                    stringBuilder.Append("%" + code.ToString("X2"));
                }
                else
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(str[i].ToString());
                    for (int j = 0; j < bytes.Length; j++)
                    {
                        stringBuilder.Append("%" + bytes[j].ToString("X2"));
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Counts whole seconds since UnixEpoch, truncated toward zero by the int cast; one day
        /// after UnixEpoch gives 86400.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToUnixTime(DateTime time)
        {
            return (int)(time - HttpHelper.UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// Adds 28800 seconds to d before offsetting from UnixEpoch, so d = 0 gives UnixEpoch plus
        /// 28800 seconds, and a round trip through ToUnixTime moves a time 28800 seconds later.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime FromUnixTime(int d)
        {
            return HttpHelper.UnixEpoch + TimeSpan.FromSeconds(d + 28800);
        }

        /// <summary>
        /// Sends a GET with the given cookies, copies the response into memory and closes it, then
        /// builds the image from the copy; nothing is caught, so network errors and data that is
        /// not an image throw to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image DownloadImage(string url, ref CookieContainer cookie)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.CookieContainer = cookie;
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            MemoryStream memoryStream = new MemoryStream();
            using (WebResponse response = httpWebRequest.GetResponse())
            {
                HttpHelper.CopyStream(response.GetResponseStream(), memoryStream);
            }
            memoryStream.Position = 0;
            return Image.FromStream(memoryStream);
        }

        /// <summary>
        /// Hashes the text in the system's default ANSI code page, so non-ASCII input can hash
        /// differently under another code page. Each byte is written in lowercase hex with no zero
        /// padding, e.g. 0x0A gives a and 0xAB gives ab, so the result can be shorter than 32
        /// characters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeMd5Hash(string password)
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(password));
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                stringBuilder.Append(hash[i].ToString("x"));
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Copies only characters from U+0000 to U+0009 and ASCII letters; everything else, digits
        /// included, becomes % and its code in uppercase hex without padding, e.g. 0 gives %30, a
        /// line feed gives %A and U+4E2D gives %4E2D.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EscapeUrl(string str)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                if ((str[i] >= '\0' && str[i] <= '\t') || (str[i] >= 'A' && str[i] <= 'Z') || (str[i] >= 'a' && str[i] <= 'z'))
                {
                    stringBuilder.Append(str[i]);
                }
                else
                {
                    stringBuilder.Append("%" + ((int)str[i]).ToString("X").ToUpper());
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Copies from source into target in 2000-byte chunks until Read returns 0,
        /// then flushes target; neither stream is rewound or closed, so copying starts at the
        /// source's current position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyStream(Stream source, Stream target)
        {
            byte[] array = new byte[2000];
            int count;
            while ((count = source.Read(array, 0, 2000)) > 0)
            {
                target.Write(array, 0, count);
            }
            target.Flush();
        }
    }
}

/*
 * Guards the launcher with two checks. The local check hashes the account with a prefix and the
 * product version, then looks the result up in a key file. The remote check asks a server for the
 * account's expiry time once a minute. Start stores the account, platform and soft values in
 * static fields and launches two background threads: CheckLoop talks to the server, and
 * WatchdogLoop ends the application if the check thread is aborted or suspended. Requests and
 * replies are XORed with a random four-letter sign plus a fixed suffix, and the sign goes in clear
 * ahead of the Base64 payload. Failures end the process through Application.Exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using eltadex;
using Codec;
using Logging;

namespace Launcher
{
    class LicenseGuard
    {
        /// <summary>
        /// Assigned in Start before the watchdog thread is created, so WatchdogLoop always finds it
        /// set.
        /// </summary>
        private static Thread checkThread;
        private static Thread watchdogThread;

        public static string AccountId;
        private static Platform platform;
        private static Soft soft;
        private static string checkUrl = "http://203.0.113.16/ws/raly/bzzz/fc/maincore.asp";
        private static string timeUrl = "http://203.0.113.16/ws/raly/bzzz/fc/GetTime.asp";
        public static string ReportUrl = "http://license.example/login";
        private static string keySuffix = "KEY_SUFFIX_PLACEHOLDER";
        private static bool checking = false;
        /// <summary>
        /// Set by LoadAllowedKeys and prepended by ComputeKey, so LoadAllowedKeys must run before
        /// IsRegistered.
        /// </summary>
        private static string keyPrefix;

        static List<string> allowedKeys = new List<string>();
        /// <summary>
        /// Replaces the key list with every trimmed line of the file, blank lines included; a read
        /// failure shows a message and asks the application to exit, keeping whatever lines were
        /// already added.
        /// </summary>
        public static void LoadAllowedKeys(string path, string prefix)
        {
            keyPrefix = prefix;
            try
            {
                allowedKeys.Clear();
                StreamReader reader = new StreamReader(path);
                while (!reader.EndOfStream)
                {
                    allowedKeys.Add(reader.ReadLine().Trim());
                }
                reader.Close();
            }
            catch
            {
                MessageBox.Show("注册文件异常！");
                Application.Exit();
            }
        }
        private static bool IsRegistered()
        {
            // Registration holds only when the computed key equals one stored line exactly, using
            // case-sensitive string equality.
            string key = ComputeKey(AccountId);
            foreach (string allowed in allowedKeys)
            {
                if (allowed == key)
                    return true;
            }
            return false;
        }
        private static string ComputeKey(string account)
        {
            string version = "";
            Regex reg = new Regex(@"(\d+\.)+\d+");
            Match mtc = reg.Match(Application.ProductVersion);
            if (mtc.Success)
            {
                version = mtc.Result("$0");
            }
            else
            {
                throw new Exception("病毒文件！");
            }
            account = keyPrefix + account.ToUpper();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < account.Length; i++)
            {
                // Each character is cast to a byte, masked with 0xBC and written as hex without
                // padding: 'A' (0x41) gives 0x00 and so "0", while 'Z' (0x5A) gives 0x18 and so
                // "18".
                sb.Append(((byte)account[i] & 0xBC).ToString("X"));
            }
            account = sb.ToString() + version;
            MD5 md5 = MD5.Create();
            // MD5 of the UTF-16 bytes gives 16 bytes, so the returned key is always 24 Base64
            // characters.
            account = Convert.ToBase64String(md5.ComputeHash(Encoding.Unicode.GetBytes(account)));
            return account;
        }
        public static void Start(string account, Platform platformValue, Soft softValue)
        {
            AccountId = account;
            platform = platformValue;
            soft = softValue;
            checkThread = new Thread(CheckLoop);
            checkThread.IsBackground = true;
            checkThread.Start();
            watchdogThread = new Thread(WatchdogLoop);
            watchdogThread.IsBackground = true;
            watchdogThread.Start();
        }
        public static string Encrypt(string text, string sign)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            byte[] key = Encoding.UTF8.GetBytes(sign + keySuffix);
            int keyLength = key.Length;
            for (int i = 0; i < data.Length; i++)
            {
                // Addition binds tighter than XOR, so each byte is XORed with its key byte plus
                // one. For example, 0x41 with key 'A' gives 0x41 ^ 0x42 = 0x03. Doing the same
                // step again restores the input, which is why Decrypt repeats it.
                data[i] = (byte)(data[i] ^ key[i % keyLength] + 1);
            }
            return Convert.ToBase64String(data);
        }
        public static string Decrypt(string text, string sign)
        {
            // Input that is not valid Base64 throws a FormatException here; both network callers
            // catch it.
            byte[] data = Convert.FromBase64String(text);
            byte[] key = Encoding.UTF8.GetBytes(sign + keySuffix);
            int keyLength = key.Length;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(data[i] ^ key[i % keyLength] + 1);
            }
            return Encoding.UTF8.GetString(data);
        }
        public static DateTime GetServerTime()
        {
            CookieContainer cookie = new CookieContainer();
            string response = HttpHelper.PostWithCookies(timeUrl, string.Format("?Pl={0}&PK={1}&Per={2}", AccountId, (int)platform, (int)soft), ref cookie);
            int seconds;
            // A non-numeric reply leaves seconds at 0, so FromUnixTime receives 0.
            int.TryParse(response, out seconds);
            return HttpHelper.FromUnixTime(seconds);
        }
        public static string GetServerStatus()
        {
            CookieContainer cookie = new CookieContainer();
            string status = HttpHelper.PostWithCookies(timeUrl, string.Format("?Pl={0}&PK={1}&Per={2}", AccountId, (int)platform, (int)soft), ref cookie);
            // For example, platform 3, soft 12 and reply "45" give the prefix followed by "0312"
            // and "00000045".
            if (status.Length > 0)
            {
                status = "拉力技能：" + ((int)platform).ToString("00") + ((int)soft).ToString("00") + status.PadLeft(8, '0');
            }
            else
            {
                status = "设置您的拉力技能目标";
            }
            return status;
        }
        public static void SendReport(string account, Platform platformValue, Soft softValue, string message)
        {
            Random random = new Random(DateTime.Now.Second);
            CookieContainer cookies = new CookieContainer();
            // Four letters from 'A' to 'Y', since Next excludes its upper bound. The generator is
            // seeded from the current second, so generators made within the same second produce
            // the same signs.
            string sign = "" + (char)random.Next(65, 90) + (char)random.Next(65, 90) + (char)random.Next(65, 90) + (char)random.Next(65, 90);
            string payload = sign + Encrypt(string.Format("p={0}&L={1}&k={2}&Q={3}", account, (int)platformValue, (int)softValue, message), sign);
            string response = "";
            string result = "";
            try
            {
                // Only '=' padding is escaped as %3d before the payload is sent.
                response = HttpHelper.PostWithCookies(ReportUrl, "?id=" + payload.Replace("=", "%3d"), ref cookies);
                result = Decrypt(response, sign);
                // Replies starting with "msg" lose their first four characters before display.
                if (result.StartsWith("msg"))
                    MessageBox.Show(result.Substring(4));
                else
                    MessageBox.Show(result);
            }
            catch
            {
                Logger.WriteLog("网络通信异常！" + response);
                Application.Exit();
            }
        }
        private static void CheckLoop()
        {
            CookieContainer cookies = new CookieContainer();
            Random random = new Random(DateTime.Now.Second);
            // Shared by both failure paths: each failure spends one retry, a parsed expiry time
            // resets the count to 2, and a failure at zero exits.
            int retries = 2;
            while (true)
            {
                string sign = "" + (char)random.Next(65, 90) + (char)random.Next(65, 90) + (char)random.Next(65, 90) + (char)random.Next(65, 90);
                string payload = sign + Encrypt(string.Format("p={0}&L={1}&k={2}", AccountId, (int)platform, (int)soft), sign);
                string response = "";
                string result = "";
                try
                {
                    response = HttpHelper.PostWithCookies(checkUrl, "?id=" + payload.Replace("=", "%3d"), ref cookies);
                    // If the request fails, result stays empty, so int.Parse below also throws;
                    // one network failure therefore spends two retries.
                    result = Decrypt(response, sign);
                }
                catch
                {
                    Logger.WriteLog("网络通信异常！不能登陆账号[" + AccountId + "]" + response);
                    Thread.Sleep(10000);
                    if (retries <= 0)
                        Application.Exit();
                    else
                        retries--;
                }
                try
                {
                    DateTime time = HttpHelper.FromUnixTime(int.Parse(result));
                    // The account counts as expired when the server's time is earlier than the
                    // local clock.
                    if (time < DateTime.Now)
                    {
                        Logger.WriteLog("账号[" + AccountId + "]过期了,过期时间：" + time);
                        Application.Exit();
                    }
                    retries = 2;
                }
                catch
                {
                    if (retries <= 0)
                    {
                        Logger.WriteLog("账号[" + AccountId + "]无法识别返回结果," + result);
                        Application.Exit();
                    }
                    else
                        retries--;
                }
                checking = true;
                // Polls run every 60 seconds plus the time the request takes.
                Thread.Sleep(60000);
                checking = false;
            }
        }
        private static void WatchdogLoop()
        {
            while (true)
            {
                // The check thread is looked at every 10 seconds. ThreadState is compared by
                // equality, so only a state of exactly Aborted or Suspended triggers the exit.
                Thread.Sleep(10000);
                if (checkThread.ThreadState != ThreadState.Aborted && checkThread.ThreadState != ThreadState.Suspended)
                    continue;
                Logger.WriteLog("网络通信异常！");
                Application.Exit();
            }
        }
    }
}

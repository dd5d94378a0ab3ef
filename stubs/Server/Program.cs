// Stand-in for the app's backend (JSON API under /lego/) and its file server (/filedown/Android/),
// on HttpListener at 127.0.0.1 only. Run: dotnet run --project stubs/Server -- --port 8080 --files DIR
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace LegoStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8080;
            string files = ".";
            string data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--files") files = args[i + 1];
                else if (args[i] == "--data") data = args[i + 1];
            }
            LegoServer server = new LegoServer(port, files, data);
            server.Start();
            Console.WriteLine("server on http://127.0.0.1:" + port + "/ files " + Path.GetFullPath(files));
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }

    public class LegoServer
    {
        // Result codes this server answers (the client's meanings, notes/jobs.md 3.5), plus its own.
        public const int Ok = 1, BadInput = 2, BadMobile = 7, BadPassword = 8, BadToken = 9, MobileTaken = 10,
            AlreadyRecorded = 11, WrongCode = 12, ExpiredCode = 13, UnknownId = 14, GiftUsed = 16,
            UnknownOrderNo = 17, NoStars = 18, ClientTooOld = 21, AlreadySigned = 23, UnknownGoods = 520;

        public int Port { get; private set; }
        public string FilesDir { get; private set; }
        public SeedData Data { get; private set; }

        static DateTime Now { get { return DateTime.Now; } }

        /// <summary>Tests only: called with "METHOD path" and the Range header (or null) before a file is
        /// served, on the request's thread; it may block (hold a download) or throw (the file fails, 500).</summary>
        public Action<string, string> BeforeFile;

        // In-memory state (live objects; the server changes them under its lock while it answers).
        public List<Account> Accounts { get; private set; }
        public Dictionary<string, SmsCode> SmsCodes { get; private set; }     // by mobile
        public List<Suggestion> Suggestions { get; private set; }
        public List<Order> Orders { get; private set; }
        public List<Payment> Payments { get; private set; }

        readonly object sync = new object();
        HttpListener listener;
        Thread thread;
        int nextUserId, nextOrderId = 5001, nextPayment = 1;

        public LegoServer(int port, string filesDir, string dataFile = null)
        {
            Port = port;
            FilesDir = Path.GetFullPath(filesDir);
            if (dataFile == null)
            {
                string dir = Path.GetDirectoryName(typeof(LegoServer).Assembly.Location);
                if (string.IsNullOrEmpty(dir)) dir = AppContext.BaseDirectory;
                dataFile = Path.Combine(dir, "serverdata.txt");
            }
            Data = SeedData.Load(dataFile);
            Accounts = Data.Accounts;
            SmsCodes = new Dictionary<string, SmsCode>();
            Suggestions = new List<Suggestion>();
            Orders = new List<Order>();
            Payments = new List<Payment>();
            nextUserId = Accounts.Count == 0 ? 1001 : Accounts.Max(a => a.Id) + 1;
        }

        public Account FindAccount(string mobile)
        {
            lock (sync) return Accounts.FirstOrDefault(a => a.Mobile == mobile);
        }

        /// <summary>The last SMS code sent to this mobile (null if none).</summary>
        public string LastSmsCode(string mobile)
        {
            lock (sync) return SmsCodes.ContainsKey(mobile) ? SmsCodes[mobile].Code : null;
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "LegoServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        void Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            string method = ctx.Request.HttpMethod;
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
            string outcome;
            try
            {
                if (path.StartsWith("/filedown/Android/"))
                {
                    Action<string, string> before = BeforeFile;
                    if (before != null) before(method + " " + path, ctx.Request.Headers["Range"]);
                    outcome = ServeFile(ctx, path.Substring("/filedown/Android/".Length));
                }
                else if (method == "POST" && (path.StartsWith("/lego/") || path == "/test/markPaid"))
                    outcome = ServeApi(ctx, path);
                else
                    outcome = Send(ctx, 404, null);
            }
            catch (Exception e)
            {
                outcome = "error " + e.Message;
                try { Send(ctx, 500, null); } catch (Exception) { }
            }
            Console.WriteLine(method + " " + path + " " + outcome);
        }

        static string Send(HttpListenerContext ctx, int status, string body)
        {
            ctx.Response.StatusCode = status;
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
            return status == 200 ? "ok" : status.ToString();
        }

        // ---------------------------------------------------------------- files

        string ServeFile(HttpListenerContext ctx, string rel)
        {
            string full = Path.GetFullPath(Path.Combine(FilesDir, rel));
            if (!full.StartsWith(FilesDir + Path.DirectorySeparatorChar) || !File.Exists(full))
                return Send(ctx, 404, null);
            HttpListenerResponse res = ctx.Response;
            res.ContentType = "application/octet-stream";
            long length = new FileInfo(full).Length;
            long start = 0, end = length - 1;
            string range = ctx.Request.Headers["Range"];
            bool partial = false;
            if (range != null && range.StartsWith("bytes="))
            {
                string[] p = range.Substring(6).Split(',')[0].Split('-');
                if (p[0].Length == 0) start = Math.Max(0, length - long.Parse(p[1]));
                else
                {
                    start = long.Parse(p[0]);
                    if (p.Length > 1 && p[1].Length > 0) end = Math.Min(long.Parse(p[1]), length - 1);
                }
                if (start >= length || start > end)
                {
                    res.StatusCode = 416;
                    res.AddHeader("Content-Range", "bytes */" + length);
                    res.ContentLength64 = 0;
                    res.Close();
                    return "416";
                }
                partial = true;
                res.StatusCode = 206;
                res.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + length);
            }
            res.AddHeader("Accept-Ranges", "bytes");
            res.ContentLength64 = end - start + 1;
            if (ctx.Request.HttpMethod != "HEAD")
            {
                using (FileStream fs = File.OpenRead(full))
                {
                    fs.Position = start;
                    byte[] buf = new byte[65536];
                    long left = end - start + 1;
                    while (left > 0)
                    {
                        int n = fs.Read(buf, 0, (int)Math.Min(buf.Length, left));
                        if (n <= 0) break;
                        res.OutputStream.Write(buf, 0, n);
                        left -= n;
                    }
                }
            }
            res.Close();
            return partial ? "206 " + start + "-" + end + "/" + length : "200 " + length;
        }

        // ---------------------------------------------------------------- JSON API

        /// <summary>Flat JSON object of string values, in the order added.</summary>
        class Reply
        {
            public readonly List<KeyValuePair<string, string>> Pairs = new List<KeyValuePair<string, string>>();
            public Reply Add(string key, object value)
            {
                Pairs.Add(new KeyValuePair<string, string>(key, Convert.ToString(value, CultureInfo.InvariantCulture)));
                return this;
            }
            public static Reply Code(int code) { return new Reply().Add("resultCode", code); }
            public string Json()
            {
                StringBuilder sb = new StringBuilder("{");
                for (int i = 0; i < Pairs.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    sb.Append('"').Append(Pairs[i].Key).Append("\":\"").Append(Clean(Pairs[i].Value)).Append('"');
                }
                return sb.Append('}').ToString();
            }
        }

        /// <summary>Removes what the client's flat parser cannot carry inside a value.</summary>
        static string Clean(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
                if (c != ',' && c != ':' && c != '"' && c != '\\' && c != '{' && c != '}' && !char.IsWhiteSpace(c)) sb.Append(c);
            return sb.ToString();
        }

        /// <summary>A table cell: also no column/row separators.</summary>
        static string Cell(string s)
        {
            return Clean(s).Replace("|", "").Replace("~", "");
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string body;
            using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string v = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                form[k] = v;
            }
            return form;
        }

        // Endpoints called with PostUserCheck: userToken = MD5U(MD5U(token) + "/name" + timeStamp).
        static readonly HashSet<string> Checked = new HashSet<string>
        {
            "levVerGetByLevID", "thmListStrGetByLevID", "thmVerGetByThmID", "corListStrGetByThmID", "loginAuto", "giftCodeUse", "authCodeGetNoCheck",
            "userMobileUpdate", "userPDUpdate", "userNameUpdate", "pay", "userSign", "transactionStateGet",
            "userExpressGetByUserID", "userExpressUpdate", "getOrderInfoListByUserID", "getExpressListByOrderAndUser",
            "renew", "orderExpInfoUpdate", "userPointGet", "userCourseRecordAdd", "userStarExchange", "suggestAdd"
        };

        string ServeApi(HttpListenerContext ctx, string path)
        {
            Dictionary<string, string> f = ReadForm(ctx.Request);
            Reply reply;
            lock (sync)
            {
                if (path == "/test/markPaid") reply = TestMarkPaid(f);
                else reply = Handle(path.Substring("/lego/".Length), f);
            }
            if (reply == null) return Send(ctx, 404, null);
            Send(ctx, 200, reply.Json());
            KeyValuePair<string, string> code = reply.Pairs.FirstOrDefault(p => p.Key == "resultCode");
            return code.Key == null ? "ok" : code.Value;
        }

        static string Get(Dictionary<string, string> f, string key)
        {
            string v;
            return f.TryGetValue(key, out v) ? v : "";
        }

        static int GetInt(Dictionary<string, string> f, string key)
        {
            int v;
            return int.TryParse(Get(f, key), out v) ? v : 0;
        }

        Reply Handle(string name, Dictionary<string, string> f)
        {
            // Client version first: an old client is told to update whoever it is.
            if (name == "loginAuto" && TooOld(Get(f, "clientVersion"))) return Reply.Code(ClientTooOld);

            Account user = null;
            if (Checked.Contains(name))
            {
                user = Accounts.FirstOrDefault(a => a.Id == GetInt(f, "userID"));
                string expected = user == null || user.Token == null ? null
                    : Crypto.MD5U(Crypto.MD5U(user.Token) + "/" + name + Get(f, "timeStamp"));
                if (expected == null || !string.Equals(expected, Get(f, "userToken"), StringComparison.OrdinalIgnoreCase))
                    return Reply.Code(BadToken);
            }

            switch (name)
            {
                case "authCodeGet": return AuthCodeGet(f);
                case "authCodeGetForPDForget": return AuthCodeForForget(f);
                case "authCodeGetNoCheck": SendCode(user.Mobile); return Reply.Code(Ok);
                case "register": return Register(f);
                case "login": return Login(f);
                case "loginAuto": return LoginAuto(user);
                case "userPDForget": return PasswordForget(f);
                case "userMobileUpdate": return MobileUpdate(user, f);
                case "userPDUpdate": return PasswordUpdate(user, f);
                case "userNameUpdate": return NameUpdate(user, f);
                case "giftCodeUse": return GiftCodeUse(user, f);
                case "levVerGetByLevID": return LevelVersion(f);
                case "thmListStrGetByLevID": return LevelThemes(f);
                case "thmVerGetByThmID": return ThemeVersion(f);
                case "corListStrGetByThmID": return ThemeCourses(f);
                case "themeListGetByThemeID": return ThemesById(f);
                case "signStarConfigGet": return new Reply().Add("signStarConfig", Data.Settings["signStars"]);
                case "userSign": return Sign(user);
                case "userStarExchangeRate": return new Reply().Add("starPointExchangeRate", Data.Settings["starRate"]);
                case "userStarExchange": return StarExchange(user);
                case "userCourseRecordAdd": return CourseRecordAdd(user, f);
                case "userPointGet": return new Reply().Add("userPoint", user.Points);
                case "suggestAdd": return SuggestAdd(user, f);
                case "goodsSellGet": return GoodsOfLevel(f);
                case "goodsGetByThemeID": return GoodsOfTheme(f);
                case "commodityListGet": return CreditPacks();
                case "pay": return Pay(user, f, false);
                case "renew": return Pay(user, f, true);
                case "transactionStateGet": return TransactionState(user, f);
                case "userExpressGetByUserID": return GetAddress(user);
                case "userExpressUpdate": return UpdateAddress(user, f);
                case "getOrderInfoListByUserID": return OrderList(user);
                case "getExpressListByOrderAndUser": return ExpressList(user, f);
                case "orderExpInfoUpdate": return UpdateOrderAddress(user, f);
                default: return null;
            }
        }

        bool TooOld(string clientVersion)
        {
            Version have, min;
            string minText;
            if (!Data.Settings.TryGetValue("minClientVersion", out minText) || !Version.TryParse(minText, out min)) return false;
            // A client that reports no version (non-Android builds send their device id) counts as older.
            return !Version.TryParse(clientVersion, out have) || have < min;
        }

        // ---------------------------------------------------------------- accounts, SMS codes

        static bool ValidMobile(string m)
        {
            return m.Length == 11 && m.All(c => c >= '0' && c <= '9');
        }

        static bool ValidPassword(string pw)
        {
            return pw != null && pw.Length >= 6 && pw.Length <= 20 && pw.All(c => c >= '!' && c <= '~');
        }

        static string Key(string mobile) { return mobile + "00000"; }

        void SendCode(string mobile)
        {
            int digits = Random.Shared.Next(4, 7);
            string code = "";
            for (int i = 0; i < digits; i++) code += (char)('0' + Random.Shared.Next(10));
            int minutes = int.Parse(Data.Settings.ContainsKey("smsMinutes") ? Data.Settings["smsMinutes"] : "5");
            SmsCodes[mobile] = new SmsCode { Code = code, Expires = Now.AddMinutes(minutes) };
            // The code is only written to the console and kept in SmsCodes; no text message is
            // sent, unlike the real backend, so tests read the code back through LastSmsCode.
            Console.WriteLine("SMS to " + mobile + ": " + code);
        }

        /// <summary>0 when the code is right (and it is used up), else 12 wrong or 13 expired.</summary>
        int CheckCode(string mobile, string code)
        {
            SmsCode sms;
            if (!SmsCodes.TryGetValue(mobile, out sms) || sms.Code != code) return WrongCode;
            if (Now > sms.Expires) return ExpiredCode;
            SmsCodes.Remove(mobile);
            return 0;
        }

        Reply AuthCodeGet(Dictionary<string, string> f)
        {
            string mobile = Get(f, "userMobile");
            if (!ValidMobile(mobile)) return Reply.Code(BadMobile);
            if (Accounts.Any(a => a.Mobile == mobile)) return Reply.Code(MobileTaken);
            SendCode(mobile);
            return Reply.Code(Ok);
        }

        Reply AuthCodeForForget(Dictionary<string, string> f)
        {
            string mobile = Get(f, "userMobile");
            if (!Accounts.Any(a => a.Mobile == mobile)) return Reply.Code(BadMobile);
            SendCode(mobile);
            return Reply.Code(Ok);
        }

        Reply Register(Dictionary<string, string> f)
        {
            string mobile = Get(f, "userMobile");
            if (!ValidMobile(mobile)) return Reply.Code(BadMobile);
            if (Accounts.Any(a => a.Mobile == mobile)) return Reply.Code(MobileTaken);
            string pw = Crypto.AesDecrypt(Get(f, "userPassWD"), Key(mobile));
            if (!ValidPassword(pw)) return Reply.Code(BadPassword);
            int bad = CheckCode(mobile, Get(f, "userAuthCode"));
            if (bad != 0) return Reply.Code(bad);
            Account a = new Account
            {
                Id = nextUserId++, Mobile = mobile, PasswordMd5 = Crypto.MD5U(pw),
                Name = "user" + mobile.Substring(7), VipType = 2, Token = NewToken()
            };
            Accounts.Add(a);
            return new Reply().Add("userID", a.Id).Add("userToken", Crypto.AesEncrypt(a.Token, Key(mobile)));
        }

        static string NewToken() { return Guid.NewGuid().ToString("N"); }

        Reply Login(Dictionary<string, string> f)
        {
            string mobile = Get(f, "userMobile");
            Account a = Accounts.FirstOrDefault(x => x.Mobile == mobile);
            if (a == null) return Reply.Code(BadMobile);
            string md5 = Crypto.AesDecrypt(Get(f, "userPassWD"), Key(mobile));
            if (md5 == null || !string.Equals(md5, a.PasswordMd5, StringComparison.OrdinalIgnoreCase)) return Reply.Code(BadPassword);
            a.Token = NewToken();
            Reply r = new Reply().Add("userID", a.Id).Add("userName", a.Name).Add("userPoint", a.Points)
                .Add("userToken", Crypto.AesEncrypt(a.Token, Key(mobile)))
                .Add("userVIPDeadLine", a.VipDeadLine).Add("userVIPLevel", a.VipLevel).Add("userVIPType", a.VipType)
                .Add("userVIPDESC", a.VipLevel > 0 ? "VIP" + a.VipLevel : "普通用户")
                .Add("userCourse", string.Join("|", a.Courses)).Add("userTheme", string.Join("|", a.Themes))
                .Add("userVIP", string.Join("|", a.Levels));
            return AddSignAndRecord(r, a);
        }

        Reply LoginAuto(Account a)
        {
            Reply r = new Reply().Add("userPoint", a.Points).Add("userCourse", string.Join("|", a.Courses))
                .Add("userTheme", string.Join("|", a.Themes));
            return AddSignAndRecord(r, a);
        }

        Reply AddSignAndRecord(Reply r, Account a)
        {
            // userSignFlag true = may sign today (the client stores the inverse).
            return r.Add("userSignFlag", a.LastSign.Date == Now.Date ? "false" : "true")
                .Add("userStar", a.Stars).Add("userSignCount", ShownSignCount(a))
                .Add("userSignHistory", ShownSignHistory(a))
                .Add("userCourseRecord", string.Join("*", a.CourseRecord));
        }

        Reply PasswordForget(Dictionary<string, string> f)
        {
            string mobile = Get(f, "userMobile");
            Account a = Accounts.FirstOrDefault(x => x.Mobile == mobile);
            if (a == null) return Reply.Code(BadMobile);
            string pw = Crypto.AesDecrypt(Get(f, "userNewPassWord"), Key(mobile));
            if (!ValidPassword(pw)) return Reply.Code(BadPassword);
            int bad = CheckCode(mobile, Get(f, "userAuthCode"));
            if (bad != 0) return Reply.Code(bad);
            a.PasswordMd5 = Crypto.MD5U(pw);
            return Reply.Code(Ok);
        }

        Reply MobileUpdate(Account a, Dictionary<string, string> f)
        {
            string mobile = Get(f, "userNewMobile");
            if (!ValidMobile(mobile)) return Reply.Code(BadMobile);
            if (Accounts.Any(x => x.Mobile == mobile)) return Reply.Code(MobileTaken);
            int bad = CheckCode(mobile, Get(f, "userAuthCode"));
            if (bad != 0) return Reply.Code(bad);
            a.Mobile = mobile;
            return Reply.Code(Ok);
        }

        Reply PasswordUpdate(Account a, Dictionary<string, string> f)
        {
            string pw = Crypto.AesDecrypt(Get(f, "userNewPassWord"), Key(a.Mobile));
            if (!ValidPassword(pw)) return Reply.Code(BadPassword);
            int bad = CheckCode(a.Mobile, Get(f, "userAuthCode"));
            if (bad != 0) return Reply.Code(bad);
            a.PasswordMd5 = Crypto.MD5U(pw);
            return Reply.Code(Ok);
        }

        Reply NameUpdate(Account a, Dictionary<string, string> f)
        {
            string name = Clean(Get(f, "userNewName"));
            if (name.Length == 0 || name.Length > 16) return Reply.Code(BadInput);
            a.Name = name;
            return Reply.Code(Ok);
        }

        Reply GiftCodeUse(Account a, Dictionary<string, string> f)
        {
            string code = Get(f, "giftCode");
            GiftCode g = Data.Gifts.FirstOrDefault(x => string.Equals(x.Code, code, StringComparison.OrdinalIgnoreCase));
            if (g == null) return Reply.Code(UnknownId);
            if (g.Used) return Reply.Code(GiftUsed);
            g.Used = true;
            a.Points += g.Points;
            if (g.VipLevel > 0) a.VipLevel = g.VipLevel;
            if (g.VipType > 0) a.VipType = g.VipType;
            if (g.VipDays > 0)
            {
                DateTime from = Now.Date, old;
                if (DateTime.TryParseExact(a.VipDeadLine, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out old) && old > from) from = old;
                a.VipDeadLine = Day(from.AddDays(g.VipDays));
            }
            return new Reply().Add("userPoint", a.Points).Add("userVIPDeadLine", a.VipDeadLine)
                .Add("userVIPLevel", a.VipLevel).Add("userVIPType", a.VipType);
        }

        static string Day(DateTime d) { return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }

        // ---------------------------------------------------------------- catalogue

        Reply LevelVersion(Dictionary<string, string> f)
        {
            Level l = Data.Levels.FirstOrDefault(x => x.Id == GetInt(f, "levelID"));
            if (l == null) return Reply.Code(UnknownId);
            return new Reply().Add("levelVer", l.Version).Add("themeID", l.MonthTheme);
        }

        Reply LevelThemes(Dictionary<string, string> f)
        {
            int level = GetInt(f, "levelID");
            List<Theme> themes = Data.Themes.Where(t => t.Level == level).ToList();
            if (themes.Count == 0) return Reply.Code(UnknownId);
            return new Reply().Add("levelSetStr", string.Join("~", themes.Select(t => t.Row)));
        }

        Reply ThemeVersion(Dictionary<string, string> f)
        {
            Theme t = Data.Themes.FirstOrDefault(x => x.Id == GetInt(f, "themeID"));
            if (t == null) return Reply.Code(UnknownId);
            return new Reply().Add("themeVer", t.Version).Add("themeID", t.Id);
        }

        Reply ThemeCourses(Dictionary<string, string> f)
        {
            int theme = GetInt(f, "themeID");
            List<Course> courses = Data.Courses.Where(c => c.ThemeId == theme).ToList();
            if (courses.Count == 0) return Reply.Code(UnknownId);
            return new Reply().Add("themeSetString", string.Join("~", courses.Select(c => c.Row))).Add("themeID", theme);
        }

        Reply ThemesById(Dictionary<string, string> f)
        {
            List<int> ids = SeedData.Ints(Get(f, "themeID"), '|');
            List<Theme> themes = Data.Themes.Where(t => ids.Contains(t.Id)).ToList();
            if (themes.Count == 0) return Reply.Code(UnknownId);
            return new Reply().Add("themeInfo", string.Join("~", themes.Select(t => t.Row)));
        }

        Reply GoodsOfLevel(Dictionary<string, string> f)
        {
            int level = GetInt(f, "levelID");
            List<Goods> goods = Data.Goods.Where(g => g.Level == level).ToList();
            if (goods.Count == 0) return Reply.Code(UnknownId);
            return new Reply().Add("goodsInfoList", string.Join("~", goods.Select(g => g.Row)));
        }

        Reply GoodsOfTheme(Dictionary<string, string> f)
        {
            int theme = GetInt(f, "themeID");
            List<Goods> goods = Data.Goods.Where(g => g.Kind == "theme" && g.GValue == theme).ToList();
            if (goods.Count == 0) return Reply.Code(UnknownId);
            return new Reply().Add("goodsInfo", string.Join("~", goods.Select(g => g.Row)));
        }

        Reply CreditPacks()
        {
            return new Reply().Add("commodityInfoList", string.Join("~", Data.Credits.Select(c => c.Row)));
        }

        // ---------------------------------------------------------------- stars, sign-in, records

        int SignSlots { get { return Data.Settings["signStars"].Split('*').Length; } }

        int ShownSignCount(Account a)
        {
            // A finished cycle starts again on the next day.
            return a.SignCount >= SignSlots && a.LastSign.Date != Now.Date ? 0 : a.SignCount;
        }

        int ShownSignHistory(Account a)
        {
            return a.LastSign.Year == Now.Year && a.LastSign.Month == Now.Month ? a.SignHistory : 0;
        }

        Reply Sign(Account a)
        {
            // Not 22: the client reads 22 as "may still sign" and shows the sign button again (SignScript.cs:189).
            if (a.LastSign.Date == Now.Date) return Reply.Code(AlreadySigned);
            string[] stars = Data.Settings["signStars"].Split('*');
            a.SignHistory = ShownSignHistory(a) + 1;
            a.SignCount = ShownSignCount(a) + 1;
            a.Stars += int.Parse(stars[a.SignCount - 1]);
            a.LastSign = Now;
            return new Reply().Add("userStar", a.Stars).Add("userSignCount", a.SignCount).Add("userSignHistory", a.SignHistory);
        }

        Reply StarExchange(Account a)
        {
            if (a.Stars <= 0) return Reply.Code(NoStars);
            a.Points += a.Stars * int.Parse(Data.Settings["starRate"]);
            a.Stars = 0;
            return new Reply().Add("userPoint", a.Points).Add("userStar", a.Stars);
        }

        Reply CourseRecordAdd(Account a, Dictionary<string, string> f)
        {
            int course = GetInt(f, "courseID");
            if (!Data.Courses.Any(c => c.Id == course)) return Reply.Code(UnknownId);
            if (a.CourseRecord.Contains(course)) return Reply.Code(AlreadyRecorded);
            a.CourseRecord.Add(course);
            a.Stars++;
            return Reply.Code(Ok);
        }

        Reply SuggestAdd(Account a, Dictionary<string, string> f)
        {
            string text = Get(f, "suggestInfo");
            if (text.Trim().Length == 0) return Reply.Code(BadInput);
            Suggestions.Add(new Suggestion { UserId = a.Id, Text = text });
            return Reply.Code(Ok);
        }

        // ---------------------------------------------------------------- billing, orders, addresses

        Reply Pay(Account a, Dictionary<string, string> f, bool renew)
        {
            int traType = GetInt(f, "traType"), id = GetInt(f, "comID");
            Payment p = new Payment { UserId = a.Id, TraType = traType, GoodsId = id, PayChannel = GetInt(f, "payChannelID") };
            if (traType == 1)
            {
                CreditPack c = Data.Credits.FirstOrDefault(x => x.Id == id);
                if (c == null) return Reply.Code(UnknownGoods);
                p.Amount = c.RmbNow;
            }
            else
            {
                Goods g = Data.Goods.FirstOrDefault(x => x.Id == id);
                if (g == null || (g.Kind == "renew") != renew) return Reply.Code(UnknownGoods);
                if (renew)
                {
                    p.RenewOrderId = GetInt(f, "orderID");
                    if (!Orders.Any(o => o.Id == p.RenewOrderId && o.UserId == a.Id && o.Type == 1)) return Reply.Code(UnknownGoods);
                }
                p.Amount = g.RmbNow;
            }
            p.OrderNo = "LG" + Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + (nextPayment++).ToString("D6");
            Payments.Add(p);
            return new Reply().Add("orderNo", p.OrderNo).Add("goodsID", id).Add("goodsType", traType)
                .Add("payChannelID", p.PayChannel).Add("amount", p.Amount).Add("userID", a.Id);
        }

        Reply TransactionState(Account a, Dictionary<string, string> f)
        {
            Payment p = Payments.FirstOrDefault(x => x.OrderNo == Get(f, "orderNo") && x.UserId == a.Id);
            if (p == null) return Reply.Code(UnknownOrderNo);
            return new Reply().Add("traState", p.State).Add("userPoint", a.Points);
        }

        /// <summary>
        /// TEST-ONLY route (POST /test/markPaid, field orderNo): stands in for the payment provider's
        /// confirmation. Nothing in the app calls it; only tests do. Marks the payment paid (traState 2)
        /// once and records the purchase in the account.
        /// </summary>
        Reply TestMarkPaid(Dictionary<string, string> f)
        {
            Payment p = Payments.FirstOrDefault(x => x.OrderNo == Get(f, "orderNo"));
            if (p == null) return Reply.Code(UnknownOrderNo);
            if (p.State == 2) return Reply.Code(Ok);
            p.State = 2;
            Account a = Accounts.First(x => x.Id == p.UserId);
            if (p.TraType == 1)
            {
                a.Points += Data.Credits.First(c => c.Id == p.GoodsId).Credit;
                return Reply.Code(Ok);
            }
            Goods g = Data.Goods.First(x => x.Id == p.GoodsId);
            string today = Day(Now);
            if (g.Kind == "course")
            {
                if (!a.Courses.Contains(g.GValue)) a.Courses.Add(g.GValue);
            }
            else if (g.Kind == "theme")
            {
                if (!a.Themes.Contains(g.GValue)) a.Themes.Add(g.GValue);
                foreach (Course c in Data.Courses.Where(c => c.ThemeId == g.GValue))
                    if (!a.Courses.Contains(c.Id)) a.Courses.Add(c.Id);
                Order o = NewOrder(a, g, 2, today, "");
                o.Shipments.Add(NewShipment(o, g.GValue, today));
            }
            else if (g.Kind == "box")
            {
                if (!a.Levels.Contains(g.GValue)) a.Levels.Add(g.GValue);
                Order o = NewOrder(a, g, 1, today, Day(Now.Date.AddMonths(g.Months)));
                o.Shipments.Add(NewShipment(o, MonthTheme(g.GValue), today));
            }
            else if (g.Kind == "renew")
            {
                Order o = Orders.First(x => x.Id == p.RenewOrderId);
                DateTime end;
                if (!DateTime.TryParseExact(o.End, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out end) || end < Now.Date)
                    end = Now.Date;
                o.End = Day(end.AddMonths(g.Months));
                o.State = 1;
                o.Shipments.Add(NewShipment(o, MonthTheme(o.Value), today));
            }
            return Reply.Code(Ok);
        }

        int MonthTheme(int level)
        {
            Level l = Data.Levels.FirstOrDefault(x => x.Id == level);
            return l == null ? 0 : l.MonthTheme;
        }

        Order NewOrder(Account a, Goods g, int type, string start, string end)
        {
            Order o = new Order
            {
                Id = nextOrderId++, UserId = a.Id, GoodsId = g.Id, Type = type, Value = g.GValue, Start = start, End = end,
                Name = a.ExpName, Mobile = a.ExpMobile, Address = a.ExpAddress
            };
            Orders.Add(o);
            return o;
        }

        static Shipment NewShipment(Order o, int theme, string date)
        {
            return new Shipment { Date = date, ThemeId = theme, Address = o.Address, Mobile = o.Mobile, Name = o.Name };
        }

        static string OrNull(string s) { return string.IsNullOrEmpty(s) ? "null" : s; }

        Reply GetAddress(Account a)
        {
            return new Reply().Add("userExpName", OrNull(a.ExpName)).Add("userExpMobile", OrNull(a.ExpMobile))
                .Add("userExpAddress", OrNull(a.ExpAddress));
        }

        Reply UpdateAddress(Account a, Dictionary<string, string> f)
        {
            string name = Get(f, "userExpName"), mobile = Get(f, "userExpMobile"), address = Get(f, "userExpAddress");
            if (name.Trim().Length == 0 || mobile.Trim().Length == 0 || address.Trim().Length == 0) return Reply.Code(BadInput);
            a.ExpName = name;
            a.ExpMobile = mobile;
            a.ExpAddress = address;
            return Reply.Code(Ok);
        }

        Reply UpdateOrderAddress(Account a, Dictionary<string, string> f)
        {
            Order o = Orders.FirstOrDefault(x => x.Id == GetInt(f, "orderID") && x.UserId == a.Id);
            if (o == null) return Reply.Code(UnknownId);
            string name = Get(f, "orderName"), mobile = Get(f, "orderMobile"), address = Get(f, "orderAddress");
            if (name.Trim().Length == 0 || mobile.Trim().Length == 0 || address.Trim().Length == 0) return Reply.Code(BadInput);
            o.Name = name;
            o.Mobile = mobile;
            o.Address = address;
            foreach (Shipment s in o.Shipments.Where(s => s.Stage == 1))
            {
                s.Name = name;
                s.Mobile = mobile;
                s.Address = address;
            }
            return Reply.Code(Ok);
        }

        Reply OrderList(Account a)
        {
            // Columns: id, goods id, value, state, start, end, type, address, phone, name.
            IEnumerable<string> rows = Orders.Where(o => o.UserId == a.Id).Select(o => string.Join("|",
                o.Id, o.GoodsId, o.Value, o.State, o.Start, o.End, o.Type, Cell(o.Address), Cell(o.Mobile), Cell(o.Name)));
            return new Reply().Add("orderInfoList", string.Join("~", rows));
        }

        Reply ExpressList(Account a, Dictionary<string, string> f)
        {
            Order o = Orders.FirstOrDefault(x => x.Id == GetInt(f, "orderID") && x.UserId == a.Id);
            if (o == null) return Reply.Code(UnknownId);
            // Columns: order, tracking number, carrier, date, stage, theme, address, phone, name.
            IEnumerable<string> rows = o.Shipments.Select(s => string.Join("|",
                o.Id, Cell(s.Number), Cell(s.Carrier), s.Date, s.Stage, s.ThemeId, Cell(s.Address), Cell(s.Mobile), Cell(s.Name)));
            return new Reply().Add("expressInfoList", string.Join("~", rows));
        }
    }
}

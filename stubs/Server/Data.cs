// Stand-in for the app's backend: state records, the seed/catalogue data file reader, and the
// AES-128-ECB/PKCS7 + upper-case MD5 helpers the protocol needs (own code, not the app's Security class).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LegoStandIn
{
    public class Account
    {
        public int Id;
        public string Mobile;
        public string PasswordMd5;          // MD5U of the plain password
        public string Name;
        public int Points;
        public int Stars;
        public int VipLevel;
        public int VipType;
        public string VipDeadLine = "";     // yyyy-MM-dd or empty
        public List<int> Levels = new List<int>();
        public List<int> Courses = new List<int>();
        public List<int> Themes = new List<int>();
        public List<int> CourseRecord = new List<int>();
        public string Token;                // current session token (plain), null before the first login
        public int SignCount;               // slots claimed in the current sign-in cycle
        public int SignHistory;             // days signed in the month of LastSign
        public DateTime LastSign = DateTime.MinValue;
        public string ExpName = "";
        public string ExpMobile = "";
        public string ExpAddress = "";
    }

    public class SmsCode
    {
        public string Code;
        public DateTime Expires;
    }

    public class Shipment
    {
        public string Number = "null";
        public string Carrier = "null";
        public string Date;
        public int Stage = 1;               // 1 = to be shipped
        public int ThemeId;
        public string Address, Mobile, Name;
    }

    public class Order
    {
        public int Id;
        public int UserId;
        public int GoodsId;
        public int Type;                    // 1 = renewable (box), 2 = not renewable (theme)
        public int Value;                   // level id (type 1) or theme id (type 2)
        public int State = 1;
        public string Start = "", End = "";
        public string Name, Mobile, Address;
        public List<Shipment> Shipments = new List<Shipment>();
    }

    public class Payment
    {
        public string OrderNo;
        public int UserId;
        public int TraType;
        public int GoodsId;
        public int PayChannel;
        public int RenewOrderId;
        public int Amount;                  // cents
        public int State = 1;               // 1 unpaid, 2 paid
    }

    public class Suggestion
    {
        public int UserId;
        public string Text;
    }

    public class Level { public int Id, Version, MonthTheme; }
    public class Theme { public int Level, Version, Id; public string Row; }
    public class Course { public int ThemeId, Id; public string Row; }
    public class Goods { public int Level, Months, Id, GType, GValue, RmbNow; public string Kind, Row; }
    public class CreditPack { public int Id, Credit, RmbNow; public string Row; }
    public class GiftCode { public string Code; public int Points, VipLevel, VipType, VipDays; public bool Used; }

    /// <summary>Everything read from the data file.</summary>
    public class SeedData
    {
        public Dictionary<string, string> Settings = new Dictionary<string, string>();
        public List<Account> Accounts = new List<Account>();
        public List<Level> Levels = new List<Level>();
        public List<Theme> Themes = new List<Theme>();
        public List<Course> Courses = new List<Course>();
        public List<Goods> Goods = new List<Goods>();
        public List<CreditPack> Credits = new List<CreditPack>();
        public List<GiftCode> Gifts = new List<GiftCode>();

        public static SeedData Load(string path)
        {
            SeedData d = new SeedData();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split('|');
                string rest3 = f.Length > 3 ? string.Join("|", f, 3, f.Length - 3) : "";
                switch (f[0])
                {
                    case "setting":
                        d.Settings[f[1]] = f[2];
                        break;
                    case "account":
                        Account a = new Account
                        {
                            Id = int.Parse(f[1]), Mobile = f[2], PasswordMd5 = Crypto.MD5U(f[3]), Name = f[4],
                            Points = int.Parse(f[5]), Stars = int.Parse(f[6]), VipLevel = int.Parse(f[7]),
                            VipType = int.Parse(f[8]), VipDeadLine = f[9]
                        };
                        a.Levels = Ints(f[10], '*');
                        d.Accounts.Add(a);
                        break;
                    case "level":
                        d.Levels.Add(new Level { Id = int.Parse(f[1]), Version = int.Parse(f[2]), MonthTheme = int.Parse(f[3]) });
                        break;
                    case "theme":
                        Need(f, 3 + 11, line);
                        d.Themes.Add(new Theme { Level = int.Parse(f[1]), Version = int.Parse(f[2]), Id = int.Parse(f[3]), Row = rest3 });
                        break;
                    case "course":
                        Need(f, 2 + 18, line);
                        d.Courses.Add(new Course { ThemeId = int.Parse(f[1]), Id = int.Parse(f[2]), Row = string.Join("|", f, 2, f.Length - 2) });
                        break;
                    case "goods":
                        Need(f, 4 + 17, line);
                        d.Goods.Add(new Goods
                        {
                            Level = int.Parse(f[1]), Kind = f[2], Months = int.Parse(f[3]), Id = int.Parse(f[4]),
                            GType = int.Parse(f[15]), GValue = int.Parse(f[16]), RmbNow = int.Parse(f[19]),
                            Row = string.Join("|", f, 4, f.Length - 4)
                        });
                        break;
                    case "credit":
                        Need(f, 1 + 9, line);
                        d.Credits.Add(new CreditPack { Id = int.Parse(f[1]), RmbNow = int.Parse(f[3]), Credit = int.Parse(f[5]), Row = string.Join("|", f, 1, f.Length - 1) });
                        break;
                    case "gift":
                        d.Gifts.Add(new GiftCode
                        {
                            Code = f[1], Points = int.Parse(f[2]), VipLevel = int.Parse(f[3]),
                            VipType = int.Parse(f[4]), VipDays = int.Parse(f[5])
                        });
                        break;
                    default:
                        throw new FormatException("unknown record in data file: " + line);
                }
            }
            return d;
        }

        static void Need(string[] f, int count, string line)
        {
            if (f.Length != count) throw new FormatException("expected " + count + " fields: " + line);
        }

        public static List<int> Ints(string s, char sep)
        {
            List<int> list = new List<int>();
            foreach (string p in (s ?? "").Split(sep))
            {
                int v;
                if (int.TryParse(p, out v) && v > 0 && !list.Contains(v)) list.Add(v);
            }
            return list;
        }
    }

    public static class Crypto
    {
        /// <summary>Upper-case hex MD5 of the ASCII bytes.</summary>
        public static string MD5U(string s)
        {
            byte[] hash = MD5.HashData(Encoding.ASCII.GetBytes(s ?? ""));
            return Convert.ToHexString(hash);
        }

        static Aes Make(string key)
        {
            Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(key);   // 16 bytes: mobile + "00000"
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        public static string AesEncrypt(string plain, string key)
        {
            using (Aes aes = Make(key))
            {
                byte[] data = Encoding.UTF8.GetBytes(plain);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>Returns null when the text or the key is not valid.</summary>
        public static string AesDecrypt(string base64, string key)
        {
            try
            {
                using (Aes aes = Make(key))
                {
                    byte[] data = Convert.FromBase64String(base64);
                    return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

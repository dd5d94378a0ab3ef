/*
 * Covers the app's rules that can be tested without the frame loop: mobile, password and gift-code
 * checks, the server reply parser, the TableFile text table, catalogue rows under a comma-decimal
 * culture, AES and MD5, package unzipping, player list parsing and rotation-matrix conversion.
 * Every test calls static helpers or shared singletons directly and reads the result back. The
 * singletons (NetPostKeyDictionary, JM_Player, ProjectDef) and the current culture are shared
 * state. The xUnit "App" collection therefore keeps these tests from running alongside the other
 * App test classes.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The rules the jobs rest on that need no frame loop.
[Collection("App")]
public class RuleTests
{
    /// <summary>
    /// The boundaries are exact: a mobile must be 11 digits, and a password may be 6 to 20
    /// characters inclusive. A space in a password is a CharError, while "!" is accepted.
    /// </summary>
    [Fact]
    public void MobileAndPasswordRules()
    {
        Assert.Equal("OK", LoginSystemCheck.CheckMobilePhone("13800000000"));
        Assert.Equal("LengthError", LoginSystemCheck.CheckMobilePhone("1380000000"));
        Assert.Equal("DigitError", LoginSystemCheck.CheckMobilePhone("1380000000a"));
        Assert.Equal("OK", LoginSystemCheck.CheckPassword("abc!23"));
        Assert.Equal("OK", LoginSystemCheck.CheckPassword(new string('x', 20)));
        Assert.Equal("LengthError", LoginSystemCheck.CheckPassword("abc12"));
        Assert.Equal("LengthError", LoginSystemCheck.CheckPassword(new string('x', 21)));
        Assert.Equal("CharError", LoginSystemCheck.CheckPassword("abc 123"));
        // Four groups of four characters pass; shortening one group to three characters fails.
        Assert.True(LoginSystemCheck.CheckGiftCode("ABCD", "1234", "!!!!", "wxyz"));
        Assert.False(LoginSystemCheck.CheckGiftCode("ABCD", "123", "!!!!", "wxyz"));
    }

    [Fact]
    public void ReplyParserKeepsWhitelistedFlatValues()
    {
        // Init runs before AnalyzeMessage, so the parser is set up before the first reply is read.
        Singleton<NetPostKeyDictionary>.Instance.Init();
        var d = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(
            "{\"userID\":\"12\",\"userName\":\"Li Lei\",\"unknownKey\":\"x\",\"userVIPDeadLine\":\"2027-01-01 10:00:00\",\"levelSetStr\":\"1|a~2|b\"}");
        Assert.Equal("12", d["userID"]);
        // "Li Lei" comes back as "LiLei", so spaces are stripped from kept values.
        Assert.Equal("LiLei", d["userName"]);
        Assert.Equal("1|a~2|b", d["levelSetStr"]);
        Assert.False(d.ContainsKey("unknownKey"));
        // Keys outside the parser's set are dropped. userVIPDeadLine, whose value holds a space
        // and colons, is dropped too.
        Assert.False(d.ContainsKey("userVIPDeadLine"));
        // A null reply yields an empty dictionary rather than an exception.
        Assert.Empty(Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(null));
        // A list of objects flattens into repeated keys: the first value stays.
        d = Singleton<NetPostKeyDictionary>.Instance.AnalyzeMessage(
            "{\"resultCode\":\"1\",\"orderInfoList\":[{\"orderNo\":\"A1\",\"goodsID\":\"7\"},{\"orderNo\":\"A2\",\"goodsID\":\"8\"}]}");
        Assert.Equal("1", d["resultCode"]);
        // goodsID is 7 and not 8, because the first object's value is kept when a key repeats.
        Assert.Equal("7", d["goodsID"]);
    }

    [Fact]
    public void TableFileParsesRowsAndColumns()
    {
        TableFile t = new TableFile();
        // Splitting on "~" gives four rows, the third empty. Column is the widest row's count: 3.
        Assert.True(t.LoadStringText("1|a|x~2|b~~3|c|z", "|", "~"));
        Assert.Equal(4, t.Row);
        Assert.Equal(3, t.Column);
        Assert.Equal("b", t.GetString(1, 1));
        // Row 1 has only two cells, so column 2 returns the supplied default.
        Assert.Equal("def", t.GetString(1, 2, "def"));
        Assert.True(t.CheckLineEmpty(2));
        Assert.Equal(3, t.GetInt(3, 0));
        // Empty text does not load.
        Assert.False(new TableFile().LoadStringText(string.Empty));

        // A row or column past the end returns the default for strings and floats alike.
        Assert.Equal("def", t.GetString(4, 0, "def"));
        Assert.Equal(7f, t.GetFloat(0, 3, 7f));
        t = new TableFile();
        // A later row wider than the first still loads, and earlier cells read normally.
        Assert.True(t.LoadStringText("1|a~2|b|c", "|", "~"));
        Assert.Equal("b", t.GetString(1, 1));

        // The file sits in a fresh random folder, with backslashes turned into forward slashes.
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "t.txt").Replace('\\', '/');
        // Loading a missing file returns false, yet the next assertion shows the file, and so its
        // folder, now exists.
        Assert.False(new TableFile().LoadStreamText(path));
        Assert.True(File.Exists(path));

        string vn = Path.Combine(Path.GetDirectoryName(path), "vn.txt").Replace('\\', '/');
        // The file does not exist beforehand. After two calls it holds the two value strings as
        // lines, in call order.
        TableFile.Addlist(vn, "1", "1*5", "*");
        TableFile.Addlist(vn, "2", "2*6", "*");
        Assert.Equal(new[] { "1*5", "2*6" }, File.ReadAllLines(vn));
    }

    // Catalogue rows (themes, courses, shared assets) load from text and round-trip through the rows
    // the app saves, on a device whose decimal separator is a comma.
    [Fact]
    public void CatalogueRowsLoadAndRoundTrip()
    {
        // The culture is saved here and restored in finally, so later tests on this thread do not
        // run under de-DE.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // de-DE uses a comma as its decimal separator, so reading "12.5" as 12.5 shows the
            // loaders parse independently of culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            ThemeDataManager themes = new ThemeDataManager();
            // This is a tab-separated theme row. Its last field, 12.5, becomes OldMoney.
            Assert.True(themes.LoadStringtext("7\t1\tTH7\tName\tDesc\tm\tl\tt\t1473836234\t12.5"));
            ThemeBaseData theme = themes.GetThemeBaseDara(7);
            Assert.Equal(12.5f, theme.OldMoney);
            theme.NowMoney = 9.5f;
            // AddOrReplaceData returns row text that LoadStringtext accepts again. ThemeTime,
            // OldMoney and the changed NowMoney of 9.5 all survive the trip.
            Assert.True(themes.LoadStringtext(themes.AddOrReplaceData(theme)));
            theme = themes.GetThemeBaseDara(7);
            Assert.Equal("1473836234", theme.ThemeTime);
            Assert.Equal(12.5f, theme.OldMoney);
            Assert.Equal(9.5f, theme.NowMoney);

            CourseDataManager courses = new CourseDataManager();
            // The course row has 18 tab-separated fields, passed as text rather than read from a
            // path.
            Assert.True(courses.loadData(string.Empty, TextType.StringText, null, "1011\tDuck\t1\tCI1011\t1\tC1011\t1\tduck.mp4\tb\tb_1\tDesc\ti\tip\tn\t3\t12.5\t9.5\t0"));
            Assert.True(courses.loadData(string.Empty, TextType.StringText, null, courses.AddOrReplace(courses.GetCourseBaseDara(1011))));
            Assert.Equal("Duck", courses.GetCourseBaseDara(1011).Name);
            Assert.Equal(12.5f, courses.GetCourseBaseDara(1011).OldMoney);

            Course_PublickModelManager shared = new Course_PublickModelManager();
            // Newline-separated names become keys, kept in their order.
            shared.LoadData(string.Empty, TextType.StringText, null, "brick_2x4\nbrick_2x2");
            Assert.Equal(new[] { "brick_2x4", "brick_2x2" }, shared.PublickAssetBoundel.Keys);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SecurityRoundTripsAndHashes()
    {
        // The key is the mobile number followed by a suffix held in ProjectDef.
        string key = "13800000000" + Singleton<ProjectDef>.Instance.AesMobilePhoneKeyEndPassword;
        string secret = Security.AESEncrypt("口令-123", key);
        Assert.Equal("口令-123", Security.AESDecrypt(secret, key));
        // Decrypting with a different key returns "0" instead of throwing.
        Assert.Equal("0", Security.AESDecrypt(secret, "13900000000" + "00000"));
        // MD5 of "123456" comes out as 32 uppercase hex characters.
        Assert.Equal("E10ADC3949BA59ABBE56E057F20F883E", Security.MD5Encrypt("123456"));
    }

    // A course package unzips into a folder named with or without a trailing separator, files in
    // subfolders included when the zip has no entry for the folder.
    [Fact]
    public void PackageUnzipsIntoItsFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        string zip = Path.Combine(dir, "C.zip");
        using (System.IO.Compression.ZipArchive z = System.IO.Compression.ZipFile.Open(zip, System.IO.Compression.ZipArchiveMode.Create))
        {
            using (StreamWriter w = new StreamWriter(z.CreateEntry("a.txt").Open())) w.Write("a");
            // The zip has no separate entry for "sub/", so Decompress must create that subfolder
            // itself.
            using (StreamWriter w = new StreamWriter(z.CreateEntry("sub/b.txt").Open())) w.Write("b");
        }
        // The "out" folder does not exist before the call.
        Lib.FileCompression.Decompress(zip, Path.Combine(dir, "out"));
        Assert.Equal("a", File.ReadAllText(Path.Combine(dir, "out", "a.txt")));
        Assert.Equal("b", File.ReadAllText(Path.Combine(dir, "out", "sub", "b.txt")));
    }

    [Fact]
    public void PlayerInfoListsParse()
    {
        // The player singleton is reset first, because SetLevelList reads its login state.
        Singleton<JM_Player>.Instance.InitPlayerInfo();
        PlayerInfo p = new PlayerInfo();
        Singleton<JM_Player>.Instance.NowLoginstate = LoginState.Successful;
        // "x" and 0 are dropped and the repeated 2 collapses, leaving [2] with 2 chosen.
        p.SetLevelList("2|x|0|2");
        Assert.Equal(new[] { 2 }, p.UserLevelList.ToArray());
        Assert.Equal(2, p.NowUserChooseLevel);
        p.SetLevelList("1|2");
        Assert.Equal(2, p.NowUserChooseLevel);
        Singleton<JM_Player>.Instance.NowLoginstate = LoginState.Visitor;
        // As a visitor the choice becomes -1, whatever list is given.
        p.SetLevelList("1");
        Assert.Equal(-1, p.NowUserChooseLevel);

        // The shared list is cleared so the assertion sees only this call's entries.
        Singleton<JM_Player>.Instance.ShopCourse.Clear();
        // Entries are trimmed, and non-numbers, duplicates and -1 are dropped: "3| 5|x|3|-1" gives
        // [3, 5].
        p.SetShopCourse("3| 5|x|3|-1");
        Assert.Equal(new[] { 3, 5 }, Singleton<JM_Player>.Instance.ShopCourse.ToArray());
        // The list splits on "*", and the 0 and the empty trailing entry are dropped.
        p.SetUserCourseRecord("7*0*8*");
        Assert.Equal(new[] { 7, 8 }, Singleton<JM_Player>.Instance.UserCourseRecord.ToArray());
    }

    // A part row's rotation matrix: to Euler angles by the standard decomposition R = Rz Ry Rx
    // (both asin solutions), and to a quaternion (positive trace, and each pivot axis).
    [Fact]
    public void RotationMatrixToEulerAndQuaternion()
    {
        ProjectDef d = Singleton<ProjectDef>.Instance;
        foreach (Vector3 e in new[] { new Vector3(10, -40, 20), new Vector3(20, 30, -60) })
        {
            // Matrices are compared rather than angles, since different Euler triples can give the
            // same rotation.
            float[] m = Zyx(e), back = Zyx(d.GetRotateByMatrix(m));
            for (int i = 0; i < 9; i++) Assert.True(Math.Abs(m[i] - back[i]) < 1e-4f);
        }
        // Three of these angle sets make x, y or z the dominant axis through a rotation near 160
        // or 170 degrees; (10, 20, 30) keeps the trace positive.
        foreach (Vector3 e in new[] { new Vector3(10, 20, 30), new Vector3(160, 10, 0), new Vector3(10, 160, 20), new Vector3(20, 10, 170) })
        {
            Quaternion q = Quaternion.Euler(e), r = d.GetRotate(Rotation(q));
            // The absolute dot product must be about 1, because q and -q are the same rotation.
            Assert.True(Math.Abs(Math.Abs(q.x * r.x + q.y * r.y + q.z * r.z + q.w * r.w) - 1) < 1e-4f);
        }
    }

    // Row by row, R = Rz(e.z) * Ry(e.y) * Rx(e.x), angles in degrees.
    static float[] Zyx(Vector3 e)
    {
        // Degrees are converted to radians.
        double x = e.x * Math.PI / 180, y = e.y * Math.PI / 180, z = e.z * Math.PI / 180;
        double cx = Math.Cos(x), sx = Math.Sin(x), cy = Math.Cos(y), sy = Math.Sin(y), cz = Math.Cos(z), sz = Math.Sin(z);
        // The nine entries are returned in row-major order as floats.
        return Array.ConvertAll(new[] { cy * cz, sx * sy * cz - cx * sz, cx * sy * cz + sx * sz,
            cy * sz, sx * sy * sz + cx * cz, cx * sy * sz - sx * cz, -sy, sx * cy, cx * cy }, v => (float)v);
    }

    // Unity's rotation matrix of q (column vectors: m * v rotates v).
    static Matrix4x4 Rotation(Quaternion q)
    {
        // Fields left unset stay zero, and m33 = 1 completes the homogeneous matrix.
        return new Matrix4x4
        {
            m00 = 1 - 2 * (q.y * q.y + q.z * q.z), m01 = 2 * (q.x * q.y - q.w * q.z), m02 = 2 * (q.x * q.z + q.w * q.y),
            m10 = 2 * (q.x * q.y + q.w * q.z), m11 = 1 - 2 * (q.x * q.x + q.z * q.z), m12 = 2 * (q.y * q.z - q.w * q.x),
            m20 = 2 * (q.x * q.z - q.w * q.y), m21 = 2 * (q.y * q.z + q.w * q.x), m22 = 1 - 2 * (q.x * q.x + q.y * q.y), m33 = 1
        };
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using LegoStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Course tiles in a theme's carriage (J14 download and pause, J15 start), from the login on.
[Collection("App")]
public class DownloadTests
{
    // J14: a tap downloads the part icons, the models, the package (in ranged chunks) and the video,
    // unzips the package into the course folder, and the tile turns to Play.
    [Fact]
    public void TappingATileDownloadsAndUnzipsTheCourse()
    {
        ChooseCourseButton tile = OpenTile(NewAccount(1), 101, 1011);
        Assert.Equal(CourseICOstate.Enum_NeedDown, tile.Course_State);
        List<string> asked = new List<string>();
        App.Server.BeforeFile = (request, range) => { if (request.EndsWith("C1011.zip")) lock (asked) asked.Add(request.Split(' ')[0] + " " + range); };
        try
        {
            tile.Onclick();
            Wait(() => Done(tile));
        }
        finally { App.Server.BeforeFile = null; }
        long total = new FileInfo(ServerFile("Course/C1011.zip")).Length;
        Assert.Equal(new[] { "HEAD ", "POST bytes=0-307200", "POST bytes=307200-614400", "POST bytes=614400-" + total }, asked);
        Assert.True(File.Exists(Def.GetLocalModelICOPath("brick_2x4_1")));
        Assert.True(File.Exists(Def.GetDownLocalModelPath("brick_2x2")));
        Assert.True(File.Exists(Def.GetLocalVideoPath("duck.mp4")));
        Assert.Equal(File.ReadAllBytes(ServerFile("Course/C1011.zip")), File.ReadAllBytes(Def.GetLocalCourseCompressAssetPath(1011, "C1011")));
        Assert.False(File.Exists(Def.GetLocalCourseRootPath(1011) + "/C1011.jm"));
        Assert.True(File.Exists(Def.GetLocalCourseAssetBoundlePath(1011, "DetailStep")));

        // A video of exactly one chunk ends with its last chunk: no resume file is left.
        byte[] video = File.ReadAllBytes(ServerFile("Video/V1012.mp4"));
        try
        {
            File.WriteAllBytes(ServerFile("Video/V1012.mp4"), new byte[307200]);
            ChooseCourseButton cow = Tile(1012);
            cow.Onclick();
            Wait(() => Done(cow));
            Assert.Equal(307200, new FileInfo(Def.GetLocalVideoPath("V1012.mp4")).Length);
            Assert.False(File.Exists(Def.GetLocalVideoPath("V1012.jm")));
        }
        finally { File.WriteAllBytes(ServerFile("Video/V1012.mp4"), video); }
    }

    // J14: a tap while the package downloads pauses it (the chunk in flight is dropped, the .jm file
    // keeps the position) and the course waiting behind it starts; the next tap resumes from there
    // and gives the same bytes. A failed download (a size request that fails, for a part icon or the
    // package, a chunk that fails or ends short) shows prompt 537 and the tile may be tapped again.
    // A guest's tiles after the first are locked and ask for a login (507).
    [Fact]
    public void PauseResumeFailureAndGuestLock()
    {
        ChooseCourseButton tile = OpenTile(NewAccount(1), 101, 1011), cow = Tile(1012);
        byte[] whole = File.ReadAllBytes(ServerFile("Course/C1011.zip"));
        ManualResetEventSlim reached = new ManualResetEventSlim(), release = new ManualResetEventSlim();
        App.Server.BeforeFile = (request, range) =>
        {
            if (request.EndsWith("C1011.zip") && range == "bytes=307200-614400") { reached.Set(); release.Wait(10000); }
        };
        try
        {
            tile.Onclick();
            Wait(() => reached.IsSet);
            cow.Onclick();
            Engine.RunSeconds(1);
            Assert.Equal(CourseICOstate.Enum_WaitDown, cow.Course_State);
            tile.Onclick();
            Assert.Equal(CourseICOstate.Enum_NeedDown, tile.Course_State);
            release.Set();
            Wait(() => Done(cow) && CourseDownManager.Instance.DowningID.Count == 0);
            string zip = Def.GetLocalCourseCompressAssetPath(1011, "C1011");
            long total = new FileInfo(ServerFile("Course/C1011.zip")).Length;
            Assert.Equal(307200, new FileInfo(zip).Length);
            Assert.Equal("307200*" + total, File.ReadAllText(Def.GetLocalCourseRootPath(1011) + "/C1011.jm"));
            App.Server.BeforeFile = null;
            tile.Onclick();
            Wait(() => Done(tile));
            Assert.Equal(File.ReadAllBytes(ServerFile("Course/C1011.zip")), File.ReadAllBytes(zip));

            tile = OpenTile(NewAccount(1), 101, 1011);
            Fails(tile, (request, range) => { if (request.StartsWith("HEAD") && request.Contains("/ModelICO/")) throw new IOException("no size"); });
            Fails(tile, (request, range) => { if (request.StartsWith("HEAD") && request.EndsWith("C1011.zip")) throw new IOException("no size"); });
            Fails(tile, (request, range) =>
            {
                if (request.EndsWith("C1011.zip") && range != null) throw new IOException("disk gone");
            });
            // The answer for the last chunk ends short (the package shrank on the server).
            Fails(tile, (request, range) =>
            {
                if (range == "bytes=614400-" + whole.Length) File.WriteAllBytes(ServerFile("Course/C1011.zip"), whole.Take(whole.Length - 1000).ToArray());
            });
        }
        finally
        {
            App.Server.BeforeFile = null;
            release.Set();
            File.WriteAllBytes(ServerFile("Course/C1011.zip"), whole);
        }

        App.Start();
        App.Until(() => App.Shown<LoginPanelEvent>() != null);
        App.Shown<LoginPanelEvent>().OnClickVisitLogin();
        App.Until(() => App.Shown<LevelChenge>() != null);
        App.Shown<LevelChenge>().chooseLevel(1);
        App.Until(() => App.Shown<AnimController>() != null);
        App.TapTrain(101);
        App.Until(() => Tile(1012) != null && Tile(1012).Course_State == CourseICOstate.Eunm_Lock);
        App.Until(() => Tile(1011).Course_State == CourseICOstate.Enum_NeedDown);
        Tile(1012).Onclick();
        Assert.Equal(App.Text(507), GMPrompts.Instance.ShowText.text);
    }

    // J15: a tap on a Play tile fades the home mask to black and loads the course scene.
    [Fact]
    public void TappingAPlayTileStartsTheCourse()
    {
        ChooseCourseButton tile = Download(NewAccount(1), 101, 1011);
        tile.Onclick();
        Assert.True(Homepage.Instance.MaskImg.gameObject.activeSelf);
        App.Until(() => Engine.LoadedScene == "3Dlegao");
        Assert.Equal(1011, Singleton<JM_Player>.Instance.NowCourseID);
    }

    // A tap whose download fails on the server's side: prompt 537, the tile may be tapped again and
    // the course is not counted as downloaded.
    static void Fails(ChooseCourseButton tile, Action<string, string> server)
    {
        App.Server.BeforeFile = server;
        tile.Onclick();
        Wait(() => GMPrompts.Instance.MainObj.activeSelf);
        Assert.Equal(App.Text(537), GMPrompts.Instance.ShowText.text);
        Assert.Equal(CourseICOstate.Enum_NeedDown, tile.Course_State);
        Assert.DoesNotContain(1011, CourseDownManager.Instance.DownedCourse);
        GMPrompts.Instance.OnClose();
    }

    /// <summary>A fresh account, with the server and its course files made.</summary>
    internal static Account NewAccount(params int[] levels)
    {
        MakeFiles();
        return App.NewAccount(levels);
    }

    /// <summary>Logs in, opens the theme's carriage and downloads the course by a tap on its tile.</summary>
    internal static ChooseCourseButton Download(Account a, int theme, int course)
    {
        ChooseCourseButton tile = OpenTile(a, theme, course);
        tile.Onclick();
        Wait(() => Done(tile));
        return tile;
    }

    // Play, and the download thread has unzipped the package and recorded the course as done.
    static bool Done(ChooseCourseButton tile)
    {
        return tile.Course_State == CourseICOstate.Eunm_Play && CourseDownManager.Instance.DownedCourse.Contains(tile.CourseID);
    }

    /// <summary>Logs in, taps the theme's train and waits until the course's tile has its state.</summary>
    internal static ChooseCourseButton OpenTile(Account a, int theme, int course)
    {
        CourseDownManager.Instance.ClearAllDown();   // as in a new process: no course downloading or downloaded
        App.LogIn(a);
        App.TapTrain(theme);
        App.Until(() => Tile(course) != null && Tile(course).Course_State != CourseICOstate.Enum_None);
        return Tile(course);
    }

    static ChooseCourseButton Tile(int course)
    {
        return Engine.FindAll<ChooseCourseButton>().FirstOrDefault(c => c.gameObject.activeSelf && c.CourseID == course);
    }

    /// <summary>Runs frames until done; downloads run on their own threads in real time.</summary>
    internal static void Wait(Func<bool> done)
    {
        Stopwatch w = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(w.Elapsed.TotalSeconds < 20, "timed out");
            Engine.Frame();
            Thread.Sleep(1);
        }
    }

    static bool made;

    /// <summary>
    /// Builds the server's files once from tests/data/files: a folder named *.zip or *.assetbundle
    /// becomes a zip of its entries (names in order; the first is a bundle's main asset). A course
    /// package gets a stored entry of 700 000 pseudo-random bytes, so it downloads in several chunks.
    /// </summary>
    static void MakeFiles()
    {
        if (App.Server == null) App.Start();
        if (made) return;
        string src = Path.Combine(DataFolder(), "files");
        foreach (string dir in Directory.GetDirectories(src))
            Copy(dir, Path.Combine(App.Files, Path.GetFileName(dir)));
        made = true;
    }

    static void Copy(string from, string to)
    {
        if (File.Exists(from)) { File.Copy(from, to, true); return; }
        if (!to.EndsWith(".zip") && !to.EndsWith(".assetbundle"))
        {
            Directory.CreateDirectory(to);
            foreach (string e in Directory.GetFileSystemEntries(from)) Copy(e, Path.Combine(to, Path.GetFileName(e)));
            return;
        }
        string temp = to + ".d";
        Directory.CreateDirectory(temp);
        using (ZipArchive zip = ZipFile.Open(to, ZipArchiveMode.Create))
        {
            foreach (string e in Directory.GetFileSystemEntries(from).OrderBy(n => n, StringComparer.Ordinal))
            {
                string built = Path.Combine(temp, Path.GetFileName(e));
                Copy(e, built);
                zip.CreateEntryFromFile(built, Path.GetFileName(e));
            }
            if (Path.GetFileName(Path.GetDirectoryName(to)) == "Course")
            {
                byte[] pad = new byte[700000];
                new System.Random(6).NextBytes(pad);
                using (Stream s = zip.CreateEntry("Pad.bytes", CompressionLevel.NoCompression).Open()) s.Write(pad, 0, pad.Length);
            }
        }
        Directory.Delete(temp, true);
    }

    static string DataFolder([CallerFilePath] string here = "")
    {
        return Path.Combine(Path.GetDirectoryName(here), "data");
    }

    static string ServerFile(string rel)
    {
        return Path.Combine(App.Files, rel);
    }

    static DownloadDef Def { get { return Singleton<DownloadDef>.Instance; } }

}

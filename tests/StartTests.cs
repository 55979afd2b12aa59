/*
 * Builds throwaway resource folders, each holding config.txt and share_assetbundles/android with
 * zip bundles, gzipped text and a filelist. A persistent folder whose local_config.txt points at
 * that resource folder is then made, and Player.dll is run in its own dotnet process; the tests
 * check the text it printed and the version.txt it wrote. Calls go in the order ResFolder.Shared,
 * then Persistent, then RunPlayer. Folder names carry a GUID, so runs do not collide. The assembly
 * attribute runs every test in this assembly one at a time, since tests elsewhere reinitialise
 * shared static state such as HostLoop, LuaSvr and TweenManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The client started from the player's scene, on a resource folder laid out as the README says.
public class StartTests
{
    // A resource folder: config.txt, and the shared folder share_assetbundles/android/ with its filelist.txt.
    public class ResFolder
    {
        public readonly string root;
        /// <summary>
        /// Filelist lines built up by Add; they reach disk only when WriteFilelist is called.
        /// </summary>
        readonly StringBuilder _filelist = new StringBuilder();

        public ResFolder(string name, string config)
        {
            // "N" formats the GUID as 32 hex digits without hyphens.
            root = Path.Combine(Path.GetTempPath(), "res_" + name + "_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "share_assetbundles/android"));
            File.WriteAllText(Path.Combine(root, "config.txt"), config);
        }

        /// <summary>
        /// The trailing slash lets relative paths be appended directly, as with the "bin/game.apk"
        /// check further down.
        /// </summary>
        public string Url { get { return "file:///" + root + "/"; } }

        public void Add(string rel_pathname, byte[] data)
        {
            string path = Path.Combine(root, "share_assetbundles/android", rel_pathname);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            // One line per file in the form "path,1,size", where size is the byte count just
            // written.
            _filelist.AppendFormat("{0},1,{1}\n", rel_pathname, data.Length);
        }

        public void WriteFilelist(string text = null)
        {
            // Passing text replaces the accumulated list, which lets a test write content that
            // cannot be parsed.
            File.WriteAllText(Path.Combine(root, "share_assetbundles/android/filelist.txt"), text ?? _filelist.ToString());
        }

        /// <summary>
        /// Returns the gzip of the UTF-8 text. The GZipStream must be disposed before ToArray so
        /// that its final block and trailer reach the MemoryStream, and ToArray still works once
        /// the stream is closed.
        /// </summary>
        public static byte[] Gz(string text)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
            {
                byte[] b = Encoding.UTF8.GetBytes(text);
                gz.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Arguments alternate between entry name and entry content. The archive is disposed before
        /// ToArray so that its central directory is written.
        /// </summary>
        public static byte[] Bundle(params string[] name_and_text)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive z = new ZipArchive(ms, ZipArchiveMode.Create))
            {
                for (int i = 0; i < name_and_text.Length; i += 2)
                {
                    using (StreamWriter w = new StreamWriter(z.CreateEntry(name_and_text[i]).Open()))
                        w.Write(name_and_text[i + 1]);
                }
            }
            return ms.ToArray();
        }

        // The shared data the start loads: shaders, font, lang and the Lua module "Main".
        public static ResFolder Shared(string name, string config, string main_lua)
        {
            ResFolder res = new ResFolder(name, config);
            res.Add("packs/shaders.sdr", Bundle("UI-Default.shader", "shader"));
            res.Add("font_cn.ab", Bundle("main.ttf", "font"));
            res.Add("data/lang/lang.txt.gz", Gz("hello=你好\n"));
            res.Add("data/lua/Game/Main.lua.gz", Gz(main_lua));
            // Written last, so the filelist lists all four files added above.
            res.WriteFilelist();
            return res;
        }
    }

    public const string Config = "cn-langs=cn,en\n[version]\nshare_assetbundles/android=flist=1\n";

    public static string Persistent(string name, ResFolder res)
    {
        string dir = Path.Combine(Path.GetTempPath(), "persist_" + name + "_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // A null res gives a persistent folder without local_config.txt.
        if (res != null)
            File.WriteAllText(Path.Combine(dir, "local_config.txt"), "res_url=" + res.Url + "\n");
        return dir;
    }

    // The player, as the README starts it, in a process of its own; returns what it printed.
    public static string RunPlayer(string persistent, int frames, string input = "")
    {
        string dll = Path.Combine(AppContext.BaseDirectory, "Player.dll");
        // Arguments are the Player.dll path, the persistent folder and the number of frames to
        // run.
        var psi = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + dll + "\" \"" + persistent + "\" " + frames)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        using (var p = System.Diagnostics.Process.Start(psi))
        {
            p.StandardInput.Write(input);
            // Closing stdin gives the player end-of-input after the scripted answers.
            p.StandardInput.Close();
            // Reading all of the output before WaitForExit keeps the child from blocking on a full
            // stdout pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void StartsRunsMainAndHidesTheLoadingScreen()
    {
        ResFolder res = ResFolder.Shared("start", Config, "print('main ran: ' .. Lang.GetString('hello'))");
        string persistent = Persistent("start", res);
        string output = RunPlayer(persistent, 600);

        int flist = output.IndexOf("label: 正在读取文件列表"), datas = output.IndexOf("label: 正在读取共享数据");
        int main = output.IndexOf("main ran: 你好"), last = output.LastIndexOf("== screen");
        // The labels must appear in this order and before the last screen dump; the full output
        // serves as the failure message.
        Assert.True(flist >= 0 && flist < datas && datas < main && main < last, output);
        // Checks that no label with this text is left on the final screen.
        Assert.DoesNotContain("正在", output.Substring(last));
        // After a successful start, version.txt records 1 for the shared folder's filelist.
        Assert.Contains("share_assetbundles-filelist.txt=1", File.ReadAllText(Path.Combine(persistent, "version.txt")));
    }

    [Fact]
    public void AnotherMajorMinorAsksForTheDownload()
    {
        // A kl-1 line advertising version 2.0.1, whose major and minor differ from the client's
        // 1.0.0.0.
        ResFolder res = ResFolder.Shared("update", "kl-1=version=2.0.1&url=./game.apk\n" + Config, "print('main ran')");
        // The two input lines answer two dialogs: the first is cancelled, the second accepted.
        string output = RunPlayer(Persistent("update", res), 600, "cancel\nok\n");

        Assert.Contains("label: 当前版本 1.0.0.0 与服务器版本 2.0.1.0 不一致", output);
        // Three parts from the split means the dialog text appears exactly twice, so it is shown
        // again after "cancel".
        Assert.Equal(3, output.Split("[dialog] 新版本").Length);
        // The relative url "./game.apk" is resolved against res.Url under "bin/".
        Assert.Contains(res.Url + "bin/game.apk", output);
        Assert.DoesNotContain("main ran", output);
    }

    [Fact]
    public void AnUnparsableFilelistIsShownAndMarkedDirty()
    {
        ResFolder res = ResFolder.Shared("bad_list", Config, "print('main ran')");
        // Overwrites the valid filelist that Shared wrote with one whose size field is not a
        // number.
        res.WriteFilelist("packs/shaders.sdr,1,not-a-size\n");
        string persistent = Persistent("bad_list", res);
        string output = RunPlayer(persistent, 600);

        Assert.Contains("parse filelist failed", output.Substring(output.LastIndexOf("== screen")));
        Assert.DoesNotContain("main ran", output);
        // After the failed parse, version.txt holds 0 for the filelist.
        Assert.Contains("share_assetbundles-filelist.txt=0", File.ReadAllText(Path.Combine(persistent, "version.txt")));
    }
}

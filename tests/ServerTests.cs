/*
 * Starts a local GameServer over a folder of canned replies and checks how the game uses it: the
 * other-apps list on game over, the update and promo dialogs, picture downloads and reuse, and
 * what happens with no server or a reply without a link. Serve starts a server and returns the
 * base address that Play is given; Folder copies the sample tree to a fresh temporary folder and
 * overwrites chosen reply files, so one test can change a single answer. Reply files sit under a
 * folder per host name followed by the request path.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests
{
    /// <summary>
    /// Resolved from the test binary's folder, four levels up, so it does not depend on the working
    /// directory.
    /// </summary>
    static readonly string Sample = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/GameServer/sample"));

    static string Serve(string folder)
    {
        // The value returned by Start is used as the port of the address.
        return "http://127.0.0.1:" + GameServer.Start(folder, 0);
    }

    /// <summary>
    /// A copy of the sample folder, with the given files written over it.
    /// </summary>
    static string Folder(params string[] pathsAndTexts)
    {
        // Each call gets its own new folder, so tests never share changed replies.
        string folder = Directory.CreateTempSubdirectory().FullName;
        foreach (string file in Directory.GetFiles(Sample, "*", SearchOption.AllDirectories))
        {
            // Keeps each file's path relative to the sample root, so host and path folders stay
            // intact.
            string copy = Path.Combine(folder, Path.GetRelativePath(Sample, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Arguments come in path and text pairs; an odd count throws on its last path.
        for (int i = 0; i < pathsAndTexts.Length; i += 2)
        {
            File.WriteAllText(Path.Combine(folder, pathsAndTexts[i]), pathsAndTexts[i + 1]);
        }
        return folder;
    }

    static GameObject[] Buttons()
    {
        // Returns the list buttons in child order, which the tests compare with the order of the
        // reply.
        return Enumerable.Range(0, Play.Named("GeneratorOtherApp").transform.childCount).Select(i => Play.Named("GeneratorOtherApp").transform.GetChild(i).gameObject).ToArray();
    }

    [Fact]
    public void OtherAppsAreListedOnGameOverWithTheirPictures()
    {
        using (Play play = new Play(Serve(Sample)).Launch())
        {
            // The short wait lets the list request finish before the game starts.
            play.Run("wait 0.1", "click GameManager.StarGame");
            GameManager.Instance.GameOver();
            play.Run("wait 0.1");
            Assert.True(Play.Shown("ScrowviewOtherApp"));
            Assert.Equal(new[] { "Space Run", "Jelly Pop" }, Buttons().Select(b => b.GetComponentInChildren<Text>().text));
            // The two widths differ, so each button has its own downloaded picture.
            Assert.Equal(new[] { 0.96f, 1.28f }, Buttons().Select(b => b.GetComponent<Image>().sprite.bounds.size.x));
            // Each downloaded picture is stored in the data folder under a name with this prefix,
            // so two files mean two pictures.
            Assert.Equal(2, Directory.GetFiles(play.Data).Count(f => Path.GetFileName(f).StartsWith("aHR0")));
            // Printed returns only the output of the given commands, so the link must come from
            // this click.
            Assert.Contains("OpenURL https://store.example/space-run", play.Printed("click ButtonGameOtherApp.Onclick"));
        }
    }

    [Fact]
    public void TheUpdateAndPromoDialogsFollowTheServer()
    {
        using (Play play = new Play(Serve(Sample)).Launch())
        {
            // The update reply arrives within the wait.
            play.Run("wait 1");
            Assert.Equal("A new version is out. Update now?", Play.Text("textDialogPBM"));
            // The update dialog comes first and the promo dialog waits behind it.
            Assert.True(Play.Shown("dialogPBM") && !Play.Shown("dialogAds"));
            Assert.Contains("OpenURL https://store.example/update", play.Printed("click DialogManager.UpdatePBM"));
            Assert.False(Play.Shown("dialogPBM"));
            // One file in Images means the promo picture was downloaded while the update dialog
            // was up.
            Assert.Single(Directory.GetFiles(Path.Combine(play.Data, "Images")));
            play.Launch();
            // After a restart, cancelling the update dialog lets the promo dialog show.
            string printed = play.Printed("wait 1", "click DialogManager.CancelPBM");
            Assert.True(Play.Shown("dialogAds") && !Play.Shown("dialogPBM"));
            Assert.Contains("Audience Network banner hidden", printed);
            // The promo picture is shown at 1080 by 1620.
            Assert.Equal(new Vector2(1080, 1620), Play.Named("imageDialogAds").GetComponent<RectTransform>().sizeDelta);
            Assert.Contains("OpenURL https://store.example/promo", play.Printed("click DialogManager.OpenUrlAds"));
            Assert.False(Play.Shown("dialogAds"));
        }
    }

    [Fact]
    public void APromoPictureWhoseNameHasASlashIsKeptAndShown()
    {
        // The picture address has a query and a name that differs from the sample picture.
        string reply = "{\"link\": \"\", \"text\": \"\", \"linkpr\": \"https://store.example/promo\", \"imgpr\": \"http://gameservice.example:7982/images/promo-2.png?v=2\"}";
        string folder = Folder("gameservice.example/paymentgame/naptien/getverupdate", reply);
        // Gives the server a file to answer the promo-2 address with.
        File.Copy(Path.Combine(folder, "gameservice.example/images/promo.png"), Path.Combine(folder, "gameservice.example/images/promo-2.png"));
        using (Play play = new Play(Serve(folder)).Launch())
        {
            // The first launch fetches the picture; the second launch is where the dialog must
            // show.
            play.Run("wait 1");
            play.Launch();
            play.Run("wait 1");
            Assert.True(Play.Shown("dialogAds"));
        }
    }

    [Fact]
    public void WithoutTheServerThereIsNoListAndNoDialog()
    {
        using (Play play = new Play().Launch())
        {
            play.Run("wait 1", "click GameManager.StarGame");
            GameManager.Instance.GameOver();
            // With no server address nothing is listed and neither dialog opens.
            Assert.False(Play.Shown("ScrowviewOtherApp") || Play.Shown("dialogPBM") || Play.Shown("dialogAds"));
            Assert.Empty(OtherApp.Instance.listApp);
            Assert.DoesNotContain("Exception", play.Output);
        }
    }

    [Fact]
    public void APictureShownTwiceIsDownloadedOnce()
    {
        // Both entries point at the same picture address.
        string list = "{\"list\": [{\"name\": \"A\", \"linkdown\": \"a\", \"linkpic\": \"http://appservice.example:7982/images/space-run.png\"}, {\"name\": \"B\", \"linkdown\": \"b\", \"linkpic\": \"http://appservice.example:7982/images/space-run.png\"}]}";
        using (Play play = new Play(Serve(Folder("appservice.example/MiniGame/service/getfreecoin", list))).Launch())
        {
            play.Run("wait 0.1", "click GameManager.StarGame");
            GameManager.Instance.GameOver();
            play.Run("wait 0.1");
            Assert.All(Buttons(), b => Assert.NotNull(b.GetComponent<Image>().sprite));
            // Exactly one request for the picture shows the second button reused the first
            // download.
            Assert.Single(Regex.Matches(play.Output, "GET http://appservice.example:7982/images/space-run.png"));
        }
    }

    [Fact]
    public void AnUpdateReplyWithoutALinkShowsNoDialog()
    {
        // The reply has no link field at all.
        string reply = "{\"text\": \"Update now?\", \"linkpr\": \"\", \"imgpr\": \"\"}";
        using (Play play = new Play(Serve(Folder("gameservice.example/paymentgame/naptien/getverupdate", reply))).Launch())
        {
            play.Run("wait 1");
            Assert.False(Play.Shown("dialogPBM") || Play.Shown("dialogAds"));
            // No Images folder means no promo picture was fetched.
            Assert.False(Directory.Exists(Path.Combine(play.Data, "Images")));
            Assert.DoesNotContain("Exception", play.Output);
        }
    }
}

/*
 * Drives the chapter result menu. The first three items lead to the next story demo, the stage
 * select and the title. The last item posts the result through a browser that the test puts first
 * on PATH and that records the address it is given.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace RenreRa.Tests
{
    public class ResultTests
    {
        [Fact]
        public void ChapterResultMenuLeadsToTheNextStoryTheStageSelectAndTheTitle()
        {
            using (var play = new Play())
            {
                // As the demo after chapter 0 hands over, with no report and no replay left to offer.
                play.Const.Set_ResultReport(0);
                play.Const.G_Key.Set_RepFlag(false);
                // The expected scene and sub for the first, second and third menu items.
                int[,] items = { { DEF.GAME_DEMO, 10 }, { DEF.GAME_TITLE, DEF.T_STAGE }, { DEF.GAME_TITLE, DEF.T_TITLE } };
                for (int item = 0; item < 3; item++)
                {
                    play.Const.Set_World(0);
                    play.Enter(DEF.GAME_RSLT, 10);
                    // Z skips the intro, and 100 frames let the menu come up before the cursor
                    // moves down item times.
                    play.Press(DEF.KEY_Z);
                    play.Frames(100);
                    for (int i = 0; i < item; i++) { play.Press(DEF.KEY_DOWN); }
                    play.Press(DEF.KEY_Z);
                    Assert.True(play.At(items[item, 0], items[item, 1]));
                }
            }
        }

        [Fact]
        public void PostingHandsTheBrowserTheChapterAndTheTimeShown()
        {
            // A browser of the test's own, first on PATH: it writes down the address it is given.
            string dir = Path.Combine(Path.GetTempPath(), "result_test_browser");
            string url = Path.Combine(dir, "url");
            Directory.CreateDirectory(dir);
            File.Delete(url);
            // The script writes its first argument to url.part and then renames it, so the file
            // the test waits for appears only once it is written whole.
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\nprintf '%s' \"$1\" > \"$(dirname \"$0\")/url.part\"\nmv \"$(dirname \"$0\")/url.part\" \"$(dirname \"$0\")/url\"\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Prepended so that the game's browser launch finds this script before any other.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                using (var play = new Play())
                {
                    play.Const.Set_ResultReport(0);
                    play.Const.G_Key.Set_RepFlag(false);
                    play.Const.Set_World(2);
                    play.Const.Set_ResultScore(1234);
                    play.Enter(DEF.GAME_RSLT, 10);
                    play.Press(DEF.KEY_Z);
                    play.Frames(100);
                    // The last of the four items.
                    play.Press(DEF.KEY_DOWN);
                    play.Press(DEF.KEY_DOWN);
                    play.Press(DEF.KEY_DOWN);
                    play.Press(DEF.KEY_Z);

                    // The script runs as a separate process, so its output is polled for up to
                    // five seconds.
                    Assert.True(SpinWait.SpinUntil(() => File.Exists(url), 5000));
                    // Plus signs are turned into spaces first, since UnescapeDataString leaves
                    // them as they are.
                    string text = Uri.UnescapeDataString(File.ReadAllText(url).Replace('+', ' '));
                    Assert.StartsWith("http://twitter.com/intent/tweet?text=", text);
                    Assert.Contains(play.Const.Get_SubNumber(2) + "「" + play.Const.Get_SubTitle(2) + "」", text);
                    Assert.Contains("TIME：00:41.13\n", text);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }
    }
}

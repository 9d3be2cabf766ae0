/*
 * Records a time-attack run on world 5, saves it from the result screen, and plays it back in
 * replay mode to the same score. It then checks that a file of the wrong length, one whose version
 * byte is past DEF.VER_REP_MAX, or one for an uncleared chapter is refused with an error box.
 * CloseMessageBox lets the test carry on past the modal box that a refusal opens.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RenreRa.Tests
{
    public class ReplayTests
    {
        [Fact]
        public void SavedRunIsAcceptedAndPlaysBackToTheSameGoal()
        {
            using (var play = new Play())
            {
                // Files already in replay are noted so that only the file this run saves is picked
                // out afterwards.
                string[] before = Directory.GetFiles("replay");
                StageTests.Start(play, 5, DEF.G_MODE_TIMEAT);
                play.Hold(DEF.KEY_RIGHT, true);
                // Right is held through every stage; the scene hands over after the last goal, and
                // the result score is kept as the time the replay must match.
                Assert.True(play.Until(() => play.Const.Check_GameState(), 1500));
                play.Hold(DEF.KEY_RIGHT, false);
                int time = play.Const.Get_ResultScore();

                // Result screen: skip the intro, wait, then save the run (yes).
                play.Frame();
                play.Press(DEF.KEY_Z);
                play.Frames(90);
                play.Press(DEF.KEY_Z);
                string[] saved = Directory.GetFiles("replay").Except(before).ToArray();
                try
                {
                    Assert.Single(saved);
                    // The saved file has the same 144019-byte length that the refusal test builds
                    // by hand.
                    Assert.Equal(144019, new FileInfo(saved[0]).Length);

                    play.Const.Set_ReplayFile(saved[0]);
                    Assert.True(play.Const.Check_ReplayFile());
                    play.Const.Set_World(0);
                    // Checking takes the world from the file, so the 0 set just before is replaced
                    // by the recorded 5.
                    Assert.True(play.Const.Check_ReplayFile());
                    Assert.Equal(5, play.Const.Get_World());

                    // Zeroed so that a matching score can only come from the replay itself.
                    play.Const.Set_ResultScore(0);
                    play.Enter(DEF.GAME_GAMESTART, DEF.G_MODE_REPLAY);
                    Assert.True(play.Until(() => play.Const.Check_GameState(), 1500));
                    Assert.Equal(play.Const.Max_Stage(), play.Const.Get_Stage());
                    Assert.Equal(time, play.Const.Get_ResultScore());
                    play.Frame();
                    // One more frame and the finished replay hands over to the title's replay
                    // screen.
                    Assert.True(play.At(DEF.GAME_TITLE, DEF.T_REPLAY));
                }
                finally { foreach (string f in saved) { File.Delete(f); } }
            }
        }

        [Fact]
        public void WrongSizeOtherVersionAndUnclearedWorldAreRefused()
        {
            using (var play = new Play())
            {
                // Chapter 0 cleared, chapter 1 not.
                play.Const.Set_ScoreList(0, 18000);
                string path = "replay/refused.replay";
                byte[] good = new byte[144019];
                good[1] = DEF.VERSION;
                // Each file is refused in turn: one byte short, a version byte past
                // DEF.VER_REP_MAX, and chapter 1, which has no score.
                var files = new[]
                {
                    good.Take(144018).ToArray(),
                    Changed(good, 1, DEF.VER_REP_MAX + 1),
                    Changed(good, 0, 1),
                };
                try
                {
                    File.WriteAllBytes(path, good);
                    play.Const.Set_ReplayFile(path);
                    Assert.True(play.Const.Check_ReplayFile());
                    foreach (byte[] file in files)
                    {
                        File.WriteAllBytes(path, file);
                        play.Const.Set_ReplayFile(path);
                        Assert.Equal("エラー", CloseMessageBox(() => Assert.False(play.Const.Check_ReplayFile())));
                        Assert.Equal("", play.Const.Get_ReplayFile());
                    }
                }
                finally { File.Delete(path); }
            }
        }

        /// <summary>A copy of the file with one header byte (0 chapter, 1 version) changed.</summary>
        static byte[] Changed(byte[] file, int index, int value) { var f = (byte[])file.Clone(); f[index] = (byte)value; return f; }

        /// <summary>Runs the action, closing the modal MessageBox it opens; returns the box's caption.</summary>
        static string CloseMessageBox(System.Action action)
        {
            string caption = null;
            using (var timer = new Timer { Interval = 50 })
            {
                // The WinForms timer ticks inside the modal box's message loop, so it can close
                // the box; the ?? keeps the caption once later ticks find no box.
                timer.Tick += (s, e) => { caption = Play.CloseBox() ?? caption; };
                timer.Start();
                action();
            }
            return caption;
        }
    }
}

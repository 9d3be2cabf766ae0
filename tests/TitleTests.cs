using System.Drawing;
using System.IO;
using Xunit;

namespace RenreRa.Tests
{
    /// <summary>The title's menus, driven by keys from the title scene (state 0).</summary>
    public class TitleTests
    {

        /// <summary>Z held for one frame: the title's Meas hands over; the next scene is not made yet.</summary>
        static void Confirm(Play play)
        {
            play.Hold(DEF.KEY_Z, true);
            play.Frame();
            play.Hold(DEF.KEY_Z, false);
        }

        /// <summary>Presses keys in turn.</summary>
        static void Keys(Play play, params int[] keys)
        {
            foreach (int key in keys) { play.Press(key); }
        }

        [Fact]
        public void ChapterSelectStartsTheStory()
        {
            using (var play = new Play())
            {
                play.Const.Set_ScoreList(0, 900);
                play.Enter(DEF.GAME_TITLE, 1);
                // Chapter select; chapter 0 is cleared, so on to chapter 1, which is not: it stays.
                Keys(play, DEF.KEY_Z, DEF.KEY_RIGHT, DEF.KEY_RIGHT);
                Confirm(play);
                Assert.Equal(1, play.Const.Get_World());
                Assert.Equal(DEF.GAME_DEMO, play.Const.Get_GameState());
                Assert.Equal(play.Const.Get_World() * 10, play.Const.Get_GameSub());
            }
        }

        [Fact]
        public void TimeAttackOnlyOnceChapterOneIsCleared()
        {
            using (var play = new Play())
            {
                play.Enter(DEF.GAME_TITLE, DEF.T_STAGE);
                Keys(play, DEF.KEY_DOWN);           // not offered: still the story
                Confirm(play);
                Assert.Equal(DEF.GAME_DEMO, play.Const.Get_GameState());

                play.Const.Set_ScoreList(0, 900);
                play.Enter(DEF.GAME_TITLE, DEF.T_STAGE);
                Keys(play, DEF.KEY_DOWN);
                Confirm(play);
                Assert.Equal(DEF.GAME_GAMESTART, play.Const.Get_GameState());
                Assert.Equal(DEF.G_MODE_TIMEAT, play.Const.Get_GameSub());
            }
        }

        [Fact]
        public void ReplayScreenPlaysAValidFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "rep_ver102_stage02_261214_103412_000.replay");
            byte[] data = new byte[144019];
            data[0] = 0;
            data[1] = DEF.VERSION;
            File.WriteAllBytes(path, data);
            try
            {
                using (var play = new Play())
                {
                    play.Const.Set_ScoreList(0, 900);
                    play.Enter(DEF.GAME_TITLE, DEF.T_REPLAY);
                    play.Const.Set_ReplayFile(path);    // as the drag and drop does
                    // The file's name shows whole: nothing is drawn at the window's edges.
                    play.Frame();
                    for (int y = 0; y < DEF.WIN_H; y++)
                    {
                        Assert.Equal(Color.Black.ToArgb(), play.Shown().GetPixel(0, y).ToArgb());
                        Assert.Equal(Color.Black.ToArgb(), play.Shown().GetPixel(DEF.WIN_W - 1, y).ToArgb());
                    }
                    Confirm(play);
                    Assert.Equal(DEF.GAME_GAMESTART, play.Const.Get_GameState());
                    Assert.Equal(DEF.G_MODE_REPLAY, play.Const.Get_GameSub());
                }
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void ControlsChoiceIsSaved()
        {
            using (var play = new Play())
            {
                play.Enter(DEF.GAME_TITLE, 1);
                // Options, controls (the fourth item), the second choice.
                Keys(play, DEF.KEY_DOWN, DEF.KEY_Z, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_Z,
                    DEF.KEY_DOWN, DEF.KEY_Z);

                play.Const.Clear_Data();
                Assert.True(play.Const.Load_Data());
                Assert.Equal(DEF.T_OPERATE_AS, play.Const.Get_Operate());
            }
        }

        [Fact]
        public void DataIsClearedOnlyAfterTheThirdYes()
        {
            using (var play = new Play())
            {
                play.Const.Set_ScoreList(0, 900);
                play.Enter(DEF.GAME_TITLE, 1);
                // Options, clear data, then yes (left of no) twice.
                Keys(play, DEF.KEY_DOWN, DEF.KEY_Z, DEF.KEY_DOWN, DEF.KEY_Z,
                    DEF.KEY_LEFT, DEF.KEY_Z, DEF.KEY_LEFT, DEF.KEY_Z);
                Assert.True(play.Const.Check_ClearWorld(0));

                Keys(play, DEF.KEY_LEFT, DEF.KEY_Z);
                Assert.False(play.Const.Check_ClearWorld(0));
                play.Const.Set_ScoreList(0, 900);
                Assert.True(play.Const.Load_Data());
                Assert.False(play.Const.Check_ClearWorld(0));
            }
        }

        [Fact]
        public void OmakePlaysTheAfterStoryAndShowsTheChosenPicture()
        {
            using (var play = new Play())
            {
                play.Const.Complete_ScoreList();
                play.Const.Complete_OptionList();
                play.Enter(DEF.GAME_TITLE, 1);
                // OMAKE is the fifth item once every chapter is cleared; its first item, after-story 1.
                Keys(play, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_Z, DEF.KEY_Z);
                Assert.True(play.At(DEF.GAME_DEMO, DEF.GAME_DEMO_AFTER_1));

                // Script 001 shows picture 1 and waits for Z.
                play.Frames(60);
                Assert.True(play.At(DEF.GAME_DEMO, DEF.GAME_DEMO_AFTER_1));
                Assert.Equal(Colour("data/event/ch[1].dat"), play.Shown().GetPixel(160, 240));
                play.Press(DEF.KEY_Z);
                Assert.True(play.Until(() => play.At(DEF.GAME_TITLE, 7), 60));

                // Back on OMAKE, the cursor on after-story 1: the gallery is two down; picture 4.
                Keys(play, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_Z, DEF.KEY_RIGHT, DEF.KEY_RIGHT, DEF.KEY_RIGHT, DEF.KEY_Z);
                Assert.Equal(Colour("data/event/ch[3].dat"), play.Shown().GetPixel(320, 240));
            }
        }

        [Fact]
        public void DebugPlaysTheDemoNumberAndSetsEveryRecord()
        {
            using (var play = new Play())
            {
                play.Enter(DEF.GAME_TITLE, 1);
                Keys(play, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_Z, DEF.KEY_Z);
                Assert.True(play.At(DEF.GAME_DEMO, -DEF.GAME_DEMO_TEST));

                // Script 999 and the 002 it goes on to wait for Z at each message.
                for (int i = 0; i < 10 && !play.Until(() => play.At(DEF.GAME_TITLE, 3), 30); i++)
                {
                    play.Press(DEF.KEY_Z);
                }
                Assert.True(play.At(DEF.GAME_TITLE, 3));

                // Back on the debug screen: set every record, back to the title, then OMAKE (two
                // below debug) and its first after-story.
                Assert.False(play.Const.Check_AllClearWorld());
                Keys(play, DEF.KEY_DOWN, DEF.KEY_Z, DEF.KEY_X, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_Z);
                Confirm(play);
                Assert.Equal(DEF.GAME_DEMO, play.Const.Get_GameState());
                Assert.Equal(DEF.GAME_DEMO_AFTER_1, play.Const.Get_GameSub());
            }
        }

        /// <summary>The colour of a flat placeholder picture.</summary>
        internal static Color Colour(string file)
        {
            using (var image = new Bitmap(file)) { return image.GetPixel(0, 0); }
        }

        [Fact]
        public void CloseSetsTheCloseFlag()
        {
            using (var play = new Play())
            {
                // The title is driven without MainFormProc.Meas, whose Close() asks in a message box.
                var title = new TitleProc();
                play.Const.Set_GameSub(1);
                title.Init();
                foreach (int key in new[] { DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_DOWN, DEF.KEY_Z })
                {
                    Assert.False(play.Const.Check_Close());
                    play.Hold(key, true);
                    play.Key.Update();
                    title.Meas();
                    play.Hold(key, false);
                    play.Key.Update();
                }
                Assert.True(play.Const.Check_Close());
                play.Const.Init_Close();
                title.Dist();
            }
        }
    }
}

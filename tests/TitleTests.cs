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
            string path = Path.Combine(Path.GetTempPath(), "title_test.replay");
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

using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace RenreRa.Tests
{
    /// <summary>Event scripts as DemoProc and GameStartProc (through Game_EveProc) play them.</summary>
    public class EventTests
    {
        private readonly EventProc Event = EventProc.Create;

        [Fact]
        public void OpeningStoryWaitsForZThenStartsPlay()
        {
            using (var play = new Play())
            {
                play.Enter(DEF.GAME_DEMO, 0);
                Assert.True(Event.Check_State());

                // Typed out long ago: the message still waits for Z.
                play.Frames(60);
                Assert.True(play.At(DEF.GAME_DEMO, 0));

                play.Press(DEF.KEY_Z);
                Assert.True(play.Until(() => play.At(DEF.GAME_GAMESTART, 0), 40));
            }
        }

        [Fact]
        public void EscSkipsTheStory()
        {
            using (var play = new Play())
            {
                play.Enter(DEF.GAME_DEMO, 10);
                play.Frames(5);
                play.Press(DEF.KEY_ESC);
                Assert.True(play.At(DEF.GAME_GAMESTART, 0));
            }
        }

        [Fact]
        public void MissingScriptEndsAtOnce()
        {
            using (var play = new Play())
            {
                // Debug demo 998 has no file: the frame that starts it hands back to the title.
                play.Enter(DEF.GAME_DEMO, -998);
                Assert.False(Event.Check_State());
                Assert.Equal(DEF.GAME_TITLE, play.Const.Get_GameState());
                Assert.Equal(3, play.Const.Get_GameSub());
            }
        }

        [Fact]
        public void SheetSizesComeFromDefC()
        {
            // One line for sheet 1, cells of 100x240: fewer lines than there are sheets.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data/def_c.dat");
            File.WriteAllText(path, "1,100,240,0\n");
            try
            {
                using (var play = new Play())
                {
                    // Script 001 shows a cell of sheet 1 centred on x 160, at the top.
                    play.Enter(DEF.GAME_DEMO, DEF.GAME_DEMO_AFTER_1);
                    play.Frames(60);
                    int ch = TitleTests.Colour("data/event/ch[1].dat").ToArgb();
                    Assert.Equal(ch, play.Shown().GetPixel(150, 200).ToArgb());
                    Assert.NotEqual(ch, play.Shown().GetPixel(80, 200).ToArgb());
                    Assert.NotEqual(ch, play.Shown().GetPixel(150, 260).ToArgb());
                }
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void ANewCutReleasesThePicturesOfTheLast()
        {
            using (var play = new Play())
            {
                var layer = new Eve_ChProc();
                layer.Load(1);
                layer.Set_Cut_XY(0, 0, 10);
                Bitmap[] last = (Bitmap[])layer.imgCh.Clone();
                layer.Set_Cut_XY(0, 0, 10);
                foreach (Bitmap picture in last) { Assert.Throws<ArgumentException>(() => picture.Width); }
                layer.Dist();
            }
        }

        [Fact]
        public void FirstStageStandsStillDuringItsEvent()
        {
            using (var play = new Play())
            {
                var camera = CameraProc.Create;
                play.Const.Set_World(0);
                play.Enter(DEF.GAME_GAMESTART, 0);
                Assert.True(Event.Check_State());

                // Holding right through the fade-in and script 100's message: the camera, which
                // follows the player, does not move.
                play.Hold(DEF.KEY_RIGHT, true);
                play.Frames(180);
                int x = camera.Get_PX();
                play.Frames(10);
                Assert.True(Event.Check_State());
                Assert.Equal(x, camera.Get_PX());

                play.Press(DEF.KEY_Z);
                Assert.True(play.Until(() => !Event.Check_State(), 40));
                Assert.True(play.Until(() => camera.Get_PX() > x, 60));
            }
        }
    }
}

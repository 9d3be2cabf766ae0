using System;
using System.IO;
using Xunit;

namespace RenreRa.Tests
{
    /// <summary>Stage play in GameStartProc: goals, two players, the pause and miss menus, time attack.</summary>
    public class StageTests
    {
        /// <summary>Starts GameStartProc on a world; Esc skips the first stage's event in story mode.</summary>
        internal static void Start(Play play, int world, int mode)
        {
            play.Const.Set_World(world);
            play.Enter(DEF.GAME_GAMESTART, mode);
            for (int i = 0; i < 100 && EventProc.Create.Check_State(); i++) { play.Press(DEF.KEY_ESC); }
        }

        /// <summary>Holds right until the stage changes or the scene hands over.</summary>
        internal static bool WalkToGoal(Play play, int max = 200)
        {
            int stage = play.Const.Get_Stage();
            play.Hold(DEF.KEY_RIGHT, true);
            bool done = play.Until(() => play.Const.Get_Stage() != stage || play.Const.Check_GameState(), max);
            play.Hold(DEF.KEY_RIGHT, false);
            return done;
        }

        [Fact]
        public void StoryGoalLoadsTheNextStageAndTheLastHandsOverToTheDemo()
        {
            using (var play = new Play())
            {
                Start(play, 0, DEF.G_MODE_NORMAL);
                Assert.True(WalkToGoal(play));
                Assert.Equal(1, play.Const.Get_Stage());
                Assert.Equal(DEF.GAME_GAMESTART, play.Const.Get_GameState());

                play.Hold(DEF.KEY_RIGHT, true);
                Assert.True(play.Until(() => play.Const.Check_GameState(), 1500));
                Assert.Equal(play.Const.Max_Stage(), play.Const.Get_Stage());
                play.Hold(DEF.KEY_RIGHT, false);
                play.Frame();
                Assert.True(play.At(DEF.GAME_DEMO, 5));
            }
        }

        [Fact]
        public void TwoPlayerStageEndsOnlyWhenBothStandOnTheGoal()
        {
            using (var play = new Play())
            {
                Start(play, 1, DEF.G_MODE_NORMAL);
                Assert.False(WalkToGoal(play, 150));
                Assert.Equal(0, play.Const.Get_Stage());

                play.Press(DEF.KEY_C);
                Assert.True(WalkToGoal(play));
                Assert.Equal(1, play.Const.Get_Stage());
            }
        }

        [Fact]
        public void PauseMenuRetriesFromTheStartAndGoesToStageSelect()
        {
            using (var play = new Play())
            {
                Start(play, 0, DEF.G_MODE_NORMAL);
                Assert.True(WalkToGoal(play));
                play.Frames(20);

                // Esc pauses: items are back to the game, retry this area, retry from the start, stage select.
                play.Press(DEF.KEY_ESC);
                play.Frames(10);
                play.Press(DEF.KEY_DOWN);
                play.Press(DEF.KEY_DOWN);
                play.Press(DEF.KEY_Z);
                Assert.True(play.At(DEF.GAME_GAMESTART, DEF.G_MODE_NORMAL));
                Assert.Equal(0, play.Const.Get_Stage());

                Start(play, 2, DEF.G_MODE_TIMEAT);
                play.Frames(20);
                play.Press(DEF.KEY_ESC);
                play.Frames(10);
                for (int i = 0; i < 4; i++) { play.Press(DEF.KEY_DOWN); }
                play.Press(DEF.KEY_Z);
                Assert.True(play.At(DEF.GAME_TITLE, 13));
            }
        }

        /// <summary>
        /// Starts world 5 with a tile put in column 6, row <paramref name="row"/> of its first map
        /// (the shipped maps have no hazard), then puts the map back.
        /// </summary>
        static void WithTile(int row, byte tile, Action<Play> run)
        {
            string map = "data/m500.dat";
            using (var play = new Play())
            {
                byte[] plain = File.ReadAllBytes(map);
                try
                {
                    byte[] changed = (byte[])plain.Clone();
                    changed[2 + 6 * plain[1] + row] = tile;
                    File.WriteAllBytes(map, changed);

                    Start(play, 5, DEF.G_MODE_NORMAL);
                    run(play);
                }
                finally { File.WriteAllBytes(map, plain); }
            }
        }

        [Fact]
        public void MissOnASpikeOpensTheMissMenu()
        {
            // A spike (254) on the way to the goal.
            WithTile(8, 254, play =>
            {
                Assert.False(WalkToGoal(play));
                Assert.Equal(0, play.Const.Get_Stage());

                // The menu opens 70 frames after the miss. Items: retry this area, retry from the start,
                // stage select, title.
                play.Frames(70);
                for (int i = 0; i < 3; i++) { play.Press(DEF.KEY_DOWN); }
                play.Press(DEF.KEY_Z);
                Assert.True(play.At(DEF.GAME_TITLE, 1));
            });
        }

        [Fact]
        public void BeamOnTheOtherDiagonalSweepsAcrossItselfOntoAPlayerWhoWaits()
        {
            // A beam (97, top left to bottom right) up and right of the start; it sweeps down and
            // left, as beams 94 to 96 sweep across themselves.
            WithTile(5, 97, play =>
            {
                play.Frames(200);
                Assert.False(WalkToGoal(play));
                Assert.Equal(0, play.Const.Get_Stage());
            });
        }

        [Fact]
        public void TimeAttackLastGoalGoesToTheResultWhoseRetryStartsAgain()
        {
            using (var play = new Play())
            {
                Start(play, 6, DEF.G_MODE_TIMEAT);
                play.Hold(DEF.KEY_RIGHT, true);
                Assert.True(play.Until(() => play.Const.Check_GameState(), 1500));
                play.Hold(DEF.KEY_RIGHT, false);
                play.Frame();
                Assert.True(play.At(DEF.GAME_RSLT, 12));

                // Z skips the intro; after the wait the recorded run is offered for saving: no.
                play.Press(DEF.KEY_Z);
                play.Frames(90);
                play.Press(DEF.KEY_RIGHT);
                play.Press(DEF.KEY_Z);
                play.Frames(10);
                play.Press(DEF.KEY_Z);
                Assert.True(play.At(DEF.GAME_GAMESTART, DEF.G_MODE_TIMEAT));
            }
        }
    }
}

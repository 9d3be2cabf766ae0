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
                int[,] items = { { DEF.GAME_DEMO, 10 }, { DEF.GAME_TITLE, DEF.T_STAGE }, { DEF.GAME_TITLE, DEF.T_TITLE } };
                for (int item = 0; item < 3; item++)
                {
                    play.Const.Set_World(0);
                    play.Enter(DEF.GAME_RSLT, 10);
                    play.Press(DEF.KEY_Z);
                    play.Frames(100);
                    for (int i = 0; i < item; i++) { play.Press(DEF.KEY_DOWN); }
                    play.Press(DEF.KEY_Z);
                    Assert.True(play.At(items[item, 0], items[item, 1]));
                }
            }
        }
    }
}

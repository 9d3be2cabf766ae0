/*
 * Checks that the game begins in the opening scene and reaches title sub 1 within 200 frames.
 */
using Xunit;

namespace RenreRa.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingThenCreditsHandOverToTheTitle()
        {
            using (var play = new Play())
            {
                Assert.Equal(DEF.GAME_OP, play.Const.Get_GameState());
                Assert.True(play.Until(() => play.Const.Get_GameState() == DEF.GAME_TITLE, 200));
                Assert.Equal(1, play.Const.Get_GameSub());
                play.Frames(3);
                // At also needs the handover to have finished.
                Assert.True(play.At(DEF.GAME_TITLE, 1));
            }
        }
    }
}

using Xunit;

namespace RenreRa.Tests
{
    /// <summary>The music player, BGMProc, with the tracks that loading registers.</summary>
    public class SoundTests
    {
        [Fact]
        public void PlayAfterAStopPlaysNothing()
        {
            using (var play = new Play())
            {
                var bgm = BGMProc.Create;
                bgm.Play("okasy.dat");
                bgm.Stop_Zero();
                bgm.Play();
                bgm.Loop();
            }
        }
    }
}

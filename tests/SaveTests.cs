/*
 * Saves a score, medal flags and a control choice for every chapter, clears memory and loads them
 * back. It then checks that a short save file is refused and leaves the loaded values as they
 * were.
 */
using System.IO;
using Xunit;

namespace RenreRa.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SaveThenLoadKeepsEveryChaptersScoreAndMedals()
        {
            using (var play = new Play())
            {
                var c = play.Const;
                int[] medals = { DEF.SAVE_NOMIS, DEF.SAVE_SPEED, DEF.SAVE_MEDAL, DEF.SAVE_MEDAL_GET };
                for (int w = 0; w <= c.Max_World(); w++)
                {
                    c.Set_ScoreList(w, 17000 + w * 1111);
                    // Worlds above 3 carry two flags, e.g. world 4 has medals[0] | medals[1], so
                    // combined values must survive too.
                    c.Set_OptionList(w, medals[w % 4] | (w > 3 ? medals[(w + 1) % 4] : 0));
                }
                c.Set_Operate(1);
                Assert.True(c.Save_Data());

                // Memory is wiped so that every value checked next comes from the file.
                c.Clear_Data();
                Assert.True(c.Load_Data());
                for (int w = 0; w <= c.Max_World(); w++)
                {
                    Assert.Equal(17000 + w * 1111, c.Get_ScoreList(w));
                    Assert.Equal(medals[w % 4] | (w > 3 ? medals[(w + 1) % 4] : 0), c.Get_OptionList(w));
                }
                Assert.Equal(1, c.Get_Operate());

                // A save cut short, though a multiple of 4 bytes, is not read: what is there stays.
                File.WriteAllBytes(DEF.SAVE_FILE, new byte[8]);
                Assert.False(c.Load_Data());
                Assert.Equal(17000, c.Get_ScoreList(0));
            }
        }
    }
}

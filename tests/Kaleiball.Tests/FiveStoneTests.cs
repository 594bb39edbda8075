/*
 * Fills a 5x5 FiveStone board completely and checks that every stone was placed on its own cell
 * with a colour from 1 to 7.
 */
using FiveStone;
using Xunit;

namespace Kaleiball.Tests
{
    public class FiveStoneTests
    {
        [Fact]
        public void GenerateStonePlacesEachStoneOnItsOwnCell()
        {
            BoardData b = new BoardData(new FiveStoneRule(5, 5, 0, 5, 3, 7));

            // Asking for 25 stones on 25 cells must place all of them, so no two can share a cell.
            Assert.Equal(25, b.generateStone(25));
            foreach (byte color in b.myCoreData)
            {
                Assert.InRange(color, 1, 7);
            }
        }
    }
}

/*
 * Tests the ball-board model: path-finding moves, line detection and scoring, preview drops, board
 * shifting, new-game setup and record save/replay. Boards are built directly as colour grids,
 * where colour 0 means an empty cell, and are then driven through the model's own calls. The wrap
 * tests show which board types join their edges: Goe joins neither axis, Yuan joins x only, and
 * Dao joins both. The replay test mirrors the game's sequence of move, line check, drop and
 * record, and then requires the saved file to rebuild the same grid and preview.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ColorBall;
using Xunit;

namespace Kaleiball.Tests
{
    public class BoardTests
    {
        /// <summary>
        /// A 5x5 Goe board with no wrapping, small enough that a few hand-placed balls can wall a
        /// cell in.
        /// </summary>
        static readonly ColorBallRule Small = new ColorBallRule(5, 5, 2, 3, 2, 7, ColorBallType.Goe, ColorBallParamter.Normal);

        /// <summary>
        /// A 9x9 board of the given type, so cell indices run 0..8 and a run such as 7,8,0,1,2
        /// crosses the edge.
        /// </summary>
        static ColorBallRule Rule(ColorBallType type)
        {
            return new ColorBallRule(9, 9, 5, 5, 3, 7, type, ColorBallParamter.Normal);
        }

        /// <summary>
        /// xyColor is a flat list of (x, y, colour) triples. For example, Board(Small, 0,0,4,
        /// 1,0,6) puts colour 4 at (0,0) and colour 6 at (1,0). A list whose length is not a
        /// multiple of 3 runs past the end of the array.
        /// </summary>
        static BoardData Board(ColorBallRule rule, params int[] xyColor)
        {
            BoardData b = new BoardData(rule);
            for (int i = 0; i < xyColor.Length; i += 3)
            {
                b.ballColor[xyColor[i], xyColor[i + 1]] = (byte)xyColor[i + 2];
            }
            return b;
        }

        /// <summary>
        /// Counts non-zero cells over Width by Height, giving the number of balls independently of
        /// the model's own empty count.
        /// </summary>
        static int Balls(BoardData b, ColorBallRule rule)
        {
            int count = 0;
            for (int x = 0; x < rule.Width; x++)
                for (int y = 0; y < rule.Height; y++)
                    if (b.ballColor[x, y] != 0) count++;
            return count;
        }

        [Theory]
        [InlineData("recordc.cbd", 5, 5, ColorBallType.Goe)]
        [InlineData("record0.cbd", 9, 9, ColorBallType.Goe)]
        [InlineData("record1.cbd", 9, 9, ColorBallType.Goe)]
        [InlineData("record2.cbd", 11, 11, ColorBallType.Goe)]
        [InlineData("record3.cbd", 9, 17, ColorBallType.Yuan)]
        [InlineData("record4.cbd", 9, 9, ColorBallType.Dao)]
        public void StartReadsEachShippedRecordAsAnEmptyBoard(string file, int width, int height, ColorBallType type)
        {
            // Record files are looked up beside the test assembly, so they must be copied to the
            // output directory.
            ColorBallRecord record = ColorBallRecord.readFromFile(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, file));

            Assert.Equal(width, record.rule.Width);
            Assert.Equal(height, record.rule.Height);
            Assert.Equal(type, record.rule.Type);
            BoardData b = record.getBoardData();
            // Every cell must be empty and the preview list must be empty.
            Assert.Equal(width * height, b.getEmptyCount());
            Assert.Empty(b.futureBalls);
        }

        [Fact]
        public void MoveFollowsAShortestPathThroughEmptyCells()
        {
            // Column x = 1 is a wall except at the bottom, so the way round is 10 steps.
            BoardData b = Board(Small, 0, 0, 4, 1, 0, 6, 1, 1, 6, 1, 2, 6, 1, 3, 6);
            b.selected = new BoardPosition(0, 0);

            Assert.True(b.tryMove(2, 0));

            // The path holds both end cells: 4 steps down column 0, 2 across row 4 and 4 up column
            // 2 make 10 steps and 11 positions.
            Assert.Equal(11, b.path.Count);
            BoardPosition last = null;
            foreach (BoardPosition p in b.path)
            {
                // Each neighbouring pair must be adjacent under the rule, so a path cannot jump
                // through the wall.
                if (last != null) Assert.True(p.adjacent(last, Small));
                last = p;
            }
            Assert.Equal(4, b.ballColor[2, 0]);
            Assert.Equal(0, b.ballColor[0, 0]);
        }

        [Fact]
        public void MoveRefusesAWalledInBallAndAnOccupiedCell()
        {
            // The ball at (0,0) is boxed in by (1,0) and (0,1), and Goe does not wrap, so no empty
            // cell can be reached from it.
            BoardData b = Board(Small, 0, 0, 4, 1, 0, 6, 0, 1, 6);
            b.selected = new BoardPosition(0, 0);

            Assert.False(b.tryMove(4, 4));
            Assert.False(b.tryMove(1, 0));
            // Both refused moves must leave the grid unchanged.
            Assert.Equal(4, b.ballColor[0, 0]);
            Assert.Equal(6, b.ballColor[1, 0]);
        }

        [Fact]
        public void MoveOnKaleidoscopeCrossesTheEdge()
        {
            // The same corner wall as the Goe case, but on Dao, stepping left from x = 0 lands on
            // x = 8.
            BoardData b = Board(Rule(ColorBallType.Dao), 0, 0, 4, 1, 0, 6, 0, 1, 6);
            b.selected = new BoardPosition(0, 0);

            Assert.True(b.tryMove(8, 0));
            // Two positions means the start and the destination, a single step across the edge.
            Assert.Equal(2, b.path.Count);
        }

        [Fact]
        public void LineOfDelIsRemovedAndScored()
        {
            ColorBallRule rule = Rule(ColorBallType.Goe);
            // Five colour-2 balls on the diagonal (0,0)..(4,4), plus a lone colour-3 ball at (8,8)
            // that must survive.
            BoardData b = Board(rule, 0, 0, 2, 1, 1, 2, 2, 2, 2, 3, 3, 2, 4, 4, 2, 8, 8, 3);

            Assert.Equal(5, b.findDel(rule.Del));
            Assert.Equal(5, b.del());

            // Five balls at the minimum length score 10, that is 2 points each with no bonus.
            Assert.Equal(10, b.grade);
            Assert.Equal(5, b.totalDelete);
            Assert.Equal(1, Balls(b, rule));
        }

        [Fact]
        public void LongerLineEarnsTheBonus()
        {
            ColorBallRule rule = Rule(ColorBallType.Goe);
            // Six colour-2 balls in row y = 3, one more than Del.
            BoardData b = Board(rule, 0, 3, 2, 1, 3, 2, 2, 3, 2, 3, 3, 2, 4, 3, 2, 5, 3, 2, 8, 8, 3);

            b.findDel(rule.Del);
            Assert.Equal(6, b.del());

            // Expected 16: each ball past Del adds 2 before the total is doubled, so (6 + 2) * 2.
            Assert.Equal((6 + 1 * 2) * 2, b.grade);
        }

        [Theory]
        [InlineData(ColorBallType.Goe, true, 0)]
        [InlineData(ColorBallType.Goe, false, 0)]
        [InlineData(ColorBallType.Yuan, true, 5)]
        [InlineData(ColorBallType.Yuan, false, 0)]
        [InlineData(ColorBallType.Dao, true, 5)]
        [InlineData(ColorBallType.Dao, false, 5)]
        public void LinesWrapOnlyWhereTheBoardDoes(ColorBallType type, bool acrossX, int removed)
        {
            ColorBallRule rule = Rule(type);
            BoardData b = new BoardData(rule);
            // On the 9-wide board, the cells 7, 8, 0, 1 and 2 make five in a row only if the edge
            // wraps on that axis.
            foreach (int i in new[] { 7, 8, 0, 1, 2 })
            {
                if (acrossX) b.ballColor[i, 4] = 5;
                else b.ballColor[4, i] = 5;
            }

            Assert.Equal(removed, b.findDel(rule.Del));
        }

        [Fact]
        public void DropTakesThePreviewAndMovesATakenCell()
        {
            BoardData b = Board(Small, 1, 0, 6);
            // The last preview ball drops first; the other one's cell is taken.
            b.futureBalls = new LinkedList<BallData>(new[] { new BallData(1, 0, 4), new BallData(0, 0, 3) });

            // The ball for the taken cell (1,0) is placed on another empty cell, and that cell is
            // the one reported as the last dropped ball.
            LinkedList<BallData> dropped = b.everyCreateBall();

            Assert.Equal(2, dropped.Count);
            Assert.Equal(3, b.ballColor[0, 0]);
            Assert.Equal(6, b.ballColor[1, 0]);
            BallData moved = dropped.Last.Value;
            Assert.Equal(4, moved.color);
            Assert.False(moved.x == 1 && moved.y == 0);
            Assert.Equal(4, b.ballColor[moved.x, moved.y]);
            // After the drop a fresh preview of EveryCreate balls is drawn, and the 3 balls are
            // the wall plus the two dropped.
            Assert.Equal(Small.EveryCreate, b.futureBalls.Count);
            Assert.Equal(3, Balls(b, Small));
        }

        [Fact]
        public void TransformShiftsBallsAndPreviewWithWraparound()
        {
            // The ball at (3,3) lands on (0,0), where a shifted "nothing selected" (255,255)
            // would point.
            BoardData b = Board(Rule(ColorBallType.Dao), 8, 8, 2, 1, 0, 3, 3, 3, 1);
            b.futureBalls.AddLast(new BallData(0, 1, 4));

            // Shifting from (7,7) to (4,4) moves every ball by (-3,-3) modulo 9: (8,8)→(5,5),
            // (1,0)→(7,6), (3,3)→(0,0). The preview (0,1) goes to (6,7).
            b.transform(new BoardPosition(7, 7), new BoardPosition(4, 4));

            Assert.Equal(2, b.ballColor[5, 5]);
            Assert.Equal(3, b.ballColor[7, 6]);
            Assert.Equal(1, b.ballColor[0, 0]);
            Assert.Equal(0, b.ballColor[8, 8]);
            BallData preview = b.futureBalls.First.Value;
            Assert.Equal(6, preview.x);
            Assert.Equal(7, preview.y);
            // Although (0,0) now holds a ball, the board still has no selection.
            Assert.False(b.isSelectedBall());

            b.selected = new BoardPosition(5, 5);
            // Shifting by (+3,0) takes the selected (5,5) to (8,5), and the selection follows its
            // ball.
            b.transform(new BoardPosition(1, 4), new BoardPosition(4, 4));

            Assert.True(b.isSelectedBall());
            Assert.Equal(8, b.selected.x);
            Assert.Equal(2, b.ballColor[b.selected.x, b.selected.y]);
        }

        [Fact]
        public void NewGamePlacesInitBallsAndThePreviewOnEmptyCells()
        {
            ColorBallRule rule = Rule(ColorBallType.Goe);
            BoardData b = new BoardData(rule);

            // initBall returns the balls it placed and also fills the preview.
            LinkedList<BallData> init = b.initBall();

            Assert.Equal(rule.Init, init.Count);
            Assert.Equal(rule.Init, Balls(b, rule));
            // The preview holds Future rounds of EveryCreate balls, each on an empty cell with a
            // colour from 1 to Colors.
            Assert.Equal(rule.Future * rule.EveryCreate, b.futureBalls.Count);
            foreach (BallData f in b.futureBalls)
            {
                Assert.Equal(0, b.ballColor[f.x, f.y]);
                Assert.InRange(f.color, 1, rule.Colors);
            }
        }

        [Fact]
        public void SavedRecordReplaysToTheSameBoard()
        {
            // A new game, a move and a transform, as ColorBallMainGuiV3 records them.
            ColorBallRule rule = Rule(ColorBallType.Yuan);
            ColorBallRecord record = new ColorBallRecord(rule);
            BoardData live = new BoardData(rule);
            record.initBalls = live.initBall();
            record.initFutureBalls = live.futureBalls;
            // Rebuilding live from the record makes the test board and the replay start from the
            // same state.
            live = record.getBoardData();

            BallData ball = record.initBalls.First.Value;
            live.selected = new BoardPosition(ball.x, ball.y);
            ColorBallStep move = new ColorBallStep();
            // The first reachable cell, scanning x then y, is taken. tryMove performs the move on
            // live, and the loop conditions stop at the first success.
            for (byte x = 0; x < rule.Width && move.move.dest == null; x++)
                for (byte y = 0; y < rule.Height && move.move.dest == null; y++)
                    if (live.tryMove(x, y)) move.move.dest = new BoardPosition(x, y);
            move.move.source = new BoardPosition(ball.x, ball.y);
            // Only when the move makes no line do new balls drop. The line check then runs again,
            // and the dropped balls are stored in the step so replay places the same ones.
            if (live.findDel(rule.Del) <= 0)
            {
                move.newBalls = live.everyCreateBall();
                live.findDel(rule.Del);
            }
            // The preview is recorded after the step so replay continues with the same upcoming
            // balls.
            move.setFutureBalls(live.futureBalls);
            record.insertStep(move);
            live.del();

            ColorBallStep transform = new ColorBallStep();
            transform.type = ColorBallStepType.Transform;
            transform.move.source = new BoardPosition(1, 2);
            transform.move.dest = new BoardPosition(4, 2);
            record.insertStep(transform);
            live.transform(transform.move.source, transform.move.dest);

            string file = Path.GetTempFileName();
            ColorBallRecord.saveToFile(record, file);
            BoardData replay = ColorBallRecord.readFromFile(file).getBoardData();
            File.Delete(file);

            // The count assumes no line was removed, so the board holds the initial balls plus one
            // drop.
            Assert.Equal(rule.Init + rule.EveryCreate, Balls(replay, rule));
            Assert.Equal(live.ballColor, replay.ballColor);
            // Preview positions are compared as x * 100 + y, which stays distinct for boards under
            // 100 wide; colours are not compared.
            Assert.Equal(live.futureBalls.Select(f => f.x * 100 + f.y), replay.futureBalls.Select(f => f.x * 100 + f.y));
        }
    }
}

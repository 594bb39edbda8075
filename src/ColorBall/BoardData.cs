/*
 * Holds the state of one color-ball board: a Width by Height grid of color bytes where 0 is an
 * empty cell, per-cell flags for balls about to be removed and balls just placed, the selected and
 * destination cells, the preview queue, the last move path and the score. A turn runs through
 * tryMove, which finds a path with getBeMovedPath and moves the color. findDel then marks lines of
 * equal colors, and createColorBallRenderData snapshots the board for animation before calling del
 * to clear and score the marked cells. everyCreateBall places balls from the preview queue, and
 * transform shifts the whole state around the wrapped grid.
 */
using System;
using System.Collections.Generic;

namespace ColorBall
{
    class BoardData
    {
        // 游戏数据
        public byte[,] ballColor;
        /// <summary>
        /// Set by findDel for every cell in a winning line and cleared only by del, which empties
        /// those cells; until then the ball keeps its color so render snapshots can show it
        /// disappearing.
        /// </summary>
        public bool[,] delFlag;
        /// <summary>
        /// Set for each cell that generateBall or everyCreateBall fills; the render builders read
        /// it to animate new balls and then reset it, so a ball counts as new for one snapshot
        /// only.
        /// </summary>
        public bool[,] createFlag;
        /// <summary>
        /// (255,255) stands for no cell; isValid rejects it on any board under 256 cells in each
        /// dimension, which is how transform and isDestEmpty tell an unset position from a real
        /// one.
        /// </summary>
        public BoardPosition selected = new BoardPosition(255, 255);
        public BoardPosition dest = new BoardPosition(255, 255);
        // 新生成小球的预告队列
        public LinkedList<BallData> futureBalls = new LinkedList<BallData>();
        // 玩家当前的移动记录
        public LinkedList<BoardPosition> path;

        // 统计数据
        public int totalDelete;
        /// <summary>
        /// Score, raised by del for each batch of removed balls; totalDelete above counts removed
        /// balls without weighting.
        /// </summary>
        public int grade;

        /// <summary>
        /// Supplies the board size, the number of colors, the line length and the ball counts used
        /// by every algorithm here.
        /// </summary>
        private ColorBallRule rule;
        private Random random = new Random();

        /// <summary>
        /// Sizes all three grids to rule.Width by rule.Height with every cell empty and unflagged;
        /// rule is kept for all later size checks.
        /// </summary>
        public BoardData(ColorBallRule rule)
        {
            this.rule = rule;
            this.ballColor = new byte[rule.Width, rule.Height];
            this.delFlag = new bool[rule.Width, rule.Height];
            this.createFlag = new bool[rule.Width, rule.Height];
            for (byte x = 0; x < rule.Width; x++)
            {
                for (byte y = 0; y < rule.Height; y++)
                {
                    this.ballColor[x, y] = 0;
                    this.delFlag[x, y] = false;
                    this.createFlag[x, y] = false;
                }
            }
        }



        /*
        * 游戏数据发生坐标平移后，调用transform()方法，平移自身数据结构
        */
        internal void transform(BoardPosition source, BoardPosition dest)
        {
            // Offset between the two positions; each coordinate is moved by it and wrapped.
            // Example on a 9 by 9 board with source (2,4) and dest (5,1): transx is 3 and transy
            // is -3, so cell (7,2) goes to ((7+3+9)%9, (2-3+9)%9) = (1,8).
            int transx = dest.x - source.x;
            int transy = dest.y - source.y;
            // A scratch board receives the shifted grids so no cell is overwritten before it has
            // been read; its arrays and lists then replace this object's own.
            BoardData data = new BoardData(this.rule);
            byte x;
            byte y;
            byte tx;
            byte ty;
            for (x = 0; x < rule.Width; x++)
            {
                for (y = 0; y < rule.Height; y++)
                {
                    tx = transformX(x, transx);
                    ty = transformY(y, transy);
                    data.ballColor[tx, ty] = ballColor[x, y];
                    data.delFlag[tx, ty] = delFlag[x, y];
                    data.createFlag[tx, ty] = createFlag[x, y];
                }
            }
            ballColor = data.ballColor;
            delFlag = data.delFlag;
            createFlag = data.createFlag;

            // "Nothing selected" is not a cell, so it stays (255,255) instead of being shifted; so
            // does an unset destination. The parameter dest hides the field, hence this.dest.
            if (isValid(selected.x, selected.y))
            {
                data.selected = new BoardPosition(transformX(selected.x, transx), transformY(selected.y, transy));
            }
            if (isValid(this.dest.x, this.dest.y))
            {
                data.dest = new BoardPosition(transformX(this.dest.x, transx), transformY(this.dest.y, transy));
            }
            selected = data.selected;
            this.dest = data.dest;
            // The path and preview queue are rebuilt as new lists of shifted copies rather than
            // changed in place, so a caller still holding the old list keeps the unshifted
            // positions.
            if (path != null)
            {
                data.path = new LinkedList<BoardPosition>();

                foreach (BoardPosition ctemp in path)
                {
                    BoardPosition temp = new BoardPosition(transformX(ctemp.x, transx), transformY(ctemp.y, transy));
                    data.path.AddLast(temp);
                }
                path = data.path;
            }
            if (futureBalls != null)
            {
                foreach (BallData ctemp in futureBalls)
                {
                    BallData temp = new BallData(transformX(ctemp.x, transx), transformY(ctemp.y, transy), ctemp.color);
                    data.futureBalls.AddLast(temp);
                }
                futureBalls = data.futureBalls;
            }

        }

        private byte transformX(byte source, int trans)
        {
            // Adding Width keeps the sum non-negative for offsets down to -Width before the modulo
            // wraps it into 0..Width-1; transformY does the same with Height.
            return (byte)((source + trans + rule.Width) % rule.Width);
        }

        private byte transformY(byte source, int trans)
        {
            return (byte)((source + trans + rule.Height) % rule.Height);
        }

        /*
        * 初始化创建小球动画
        */
        public ColorBallRenderData createInitModeColorBallRenderData()
        {
            // Builds the opening animation: each cell that holds a ball and is flagged as created
            // becomes a ball to animate in.
            ColorBallRenderData info = new ColorBallRenderData();
            info.status = OnRenderStatus.InitMode;
            for (byte x = 0; x < rule.Width; x++)
            {
                for (byte y = 0; y < rule.Height; y++)
                {
                    // Clearing the flag right after queuing means a second call finds nothing new
                    // in these cells.
                    if (this.ballColor[x, y] != 0 && this.createFlag[x, y] == true)
                    {
                        //标记为即将创建的小球
                        info.initModeCreateBall.Enqueue(new BallData(x,y,this.ballColor[x,y]));
                        // 清除创建标记
                        this.createFlag[x, y] = false;
                    }

                }
            }
            return info;
        }


        public ColorBallRenderData createColorBallRenderData()
        {
            // Picks one of three animation modes: moving when a stored path has two or more cells,
            // selecting when the selected cell holds a ball, and static otherwise.
            ColorBallRenderData info = new ColorBallRenderData();
            // 如果执行路径搜索程序返回列表，则按移动动画填充，否则填充静态动画。
            if (path != null && path.Count >= 2)
            {
                info.status = OnRenderStatus.MoveMode;
                info.mmMovePath = path;
                // tryMove has already written the moved color into the path's last cell, so the
                // color is read from there, and that cell is left out of mmBallsBeforeMove below.
                info.mmMoveBallColor = ballColor[path.Last.Value.x, path.Last.Value.y];
                // 以下分别判定小球是否正在删除、是否为静止小球、是否正在创建
                for (byte x = 0; x < rule.Width; x++)
                {
                    for (byte y = 0; y < rule.Height; y++)
                    {
                        if (ballColor[x, y] != 0)
                        {
                            // A ball that is both new and flagged for removal, as when a placed
                            // ball completes a line, goes into both the create and the delete
                            // queues.
                            if (createFlag[x, y])
                            {
                                info.mmBallsCreate.Enqueue(new BallData(x, y, ballColor[x, y]));
                            }
                            if (delFlag[x, y])
                            {
                                info.mmBallsDel.Enqueue(new BallData(x, y, ballColor[x, y]));
                            }
                            // Balls that neither appear nor disappear are the ones still standing
                            // once the move animation ends.
                            if (!delFlag[x, y] && !createFlag[x, y])
                            {
                                info.mmBallsAfterMoveNoCreate.Enqueue(new BallData(x, y, ballColor[x, y]));
                            }
                            if (!createFlag[x, y])
                            {
                                // The ball at the end of the path is drawn by the move animation,
                                // so the before-move picture skips it; new balls are skipped too,
                                // since they did not exist before the move.
                                if (x != path.Last.Value.x || y != path.Last.Value.y)
                                {
                                    info.mmBallsBeforeMove.Enqueue(new BallData(x, y, ballColor[x, y]));
                                }
                            }

                        }
                    }// end for y
                }// end for x
            }
            else if (this.isSelectedBall())
            {
                info.status = OnRenderStatus.SelectMode;
                // The selected ball is queued alone so it can be drawn apart; every other ball not
                // flagged for removal goes into the static queue.
                info.selectModeSelectBall = new BallData(selected.x, selected.y, ballColor[selected.x, selected.y]);
                for (byte x = 0; x < rule.Width; x++)
                {
                    for (byte y = 0; y < rule.Height; y++)
                    {
                        if (ballColor[x, y] != 0 && delFlag[x, y] == false)
                        {
                            if (x != this.selected.x || y != this.selected.y)
                            {
                                info.selectModeStaticBalls.Enqueue(new BallData(x, y, ballColor[x, y]));
                            }
                        }
                    }// end for y
                }// end for x
            }
            else
            {
                info.status = OnRenderStatus.StaticMode;
                for (byte x = 0; x < rule.Width; x++)
                {
                    for (byte y = 0; y < rule.Height; y++)
                    {
                        if (ballColor[x, y] != 0 && this.delFlag[x, y] == false)
                        {
                            info.staticBalls.Enqueue(new BallData(x, y, ballColor[x, y]));
                        }
                    }
                }
            }
            // 向备份队列中填充小球数据
            for (byte x = 0; x < rule.Width; x++)
            {
                for (byte y = 0; y < rule.Height; y++)
                {
                    // Every cell not flagged for removal is copied, empty ones included with color
                    // 0, giving a full picture of the board as it will be after deletion.
                    if (this.delFlag[x, y] == false)
                    {
                        info.backupBalls.Enqueue(new BallData(x, y, ballColor[x, y]));
                    }

                }
            }

            // Runs only after all queues above are filled from the pre-deletion board; afterwards
            // flagged cells are empty, the score is updated and, if the board ended up empty, new
            // balls have been placed.
            del();// 删除能消去的小球

            // 完成一次动画帧，去掉创建小球的标记
            for (byte x = 0; x < rule.Width; x++)
            {
                // All creation flags are reset, including those of any balls del just placed, so
                // the next snapshot shows none of them as new.
                for (byte y = 0; y < rule.Height; y++)
                {
                    this.createFlag[x, y] = false;
                }
            }
            return info;
        }// end    



        /// <summary>
        /// Resets every creation flag without touching colors, so later snapshots treat all present
        /// balls as already standing.
        /// </summary>
        public void clearCreateFlag()
        {
            for (int i = 0; i < rule.Width; i++)
            {
                for (int j = 0; j < rule.Height; j++)
                {
                    createFlag[i, j] = false;
                }
            }
        }


        ////////////////////
        // 创建小球的算法 //
        ////////////////////

        /*
        * 游戏开始时，随机摆放小球
        */
        public LinkedList<BallData> initBall()
        {
            // The starting balls are placed first, so the preview positions drawn next come only
            // from cells still empty.
            LinkedList<BallData> array = generateBall(rule.Init);
            // The preview queue holds Future rows of EveryCreate balls; their positions are chosen
            // now but written to the board only when everyCreateBall takes them.
            this.futureBalls = createBall(rule.Future * rule.EveryCreate);
            return array;
        }
        /*
        * 通过预告数据列表创建当前小球
        */
        public LinkedList<BallData> everyCreateBall()
        {
            // New previews, drawn from the currently empty cells, are pushed onto the front while
            // the oldest previews are taken from the back and placed. Example with EveryCreate 3
            // and a queue of 6: the queue grows to 9 and shrinks back to 6, and the three placed
            // balls are the oldest ones.
            LinkedList<BallData> temp = createBall(rule.EveryCreate);
            foreach (BallData cTemp in temp)
            {
                futureBalls.AddFirst(cTemp);
            }
            int count = rule.EveryCreate;
            // When fewer empty cells exist than EveryCreate, only as many previews are placed as
            // new ones could be drawn.
            if (temp.Count < rule.EveryCreate) { count = temp.Count; }
            LinkedList<BallData> array = new LinkedList<BallData>();
            for (int i = 0; i < count; i++)
            {
                if (futureBalls.Count == 0) { break; }
                var last = futureBalls.Last;
                futureBalls.RemoveLast();
                array.AddLast(last.Value);
                // A preview's cell may have filled since it was drawn; the ball then keeps its
                // color but takes the position of a freshly picked empty cell.
                if (ballColor[last.Value.x, last.Value.y] != 0)
                {
                    var dtemp = createBall(1);
                    last.Value.x = dtemp.First.Value.x;
                    last.Value.y = dtemp.First.Value.y;
                }

                // Placing the ball writes its color and marks it as new for the next snapshot.
                ballColor[last.Value.x, last.Value.y] = last.Value.color;
                createFlag[last.Value.x, last.Value.y] = true;
            }
            return array;
        }


        /*
         * 在随机的空位上创建小球数据列表，但是没有绑定数据
         */
        public LinkedList<BallData> createBall(int count)
        {
            // Chooses count distinct empty cells at random and gives each a random color, without
            // changing the board; callers decide whether to place them.
            LinkedList<BallData> array = new LinkedList<BallData>();
            if (count < 1) { return array; }
            int ecount = 0;
            byte x;
            byte y;
            for (x = 0; x < rule.Width; x++)
            {
                for (y = 0; y < rule.Height; y++)
                {
                    if (ballColor[x, y] == 0)
                    {
                        ecount++;
                    }
                }
            }
            // With no empty cell, or a count below 1, the list is empty; a count larger than the
            // number of empty cells is cut down to it.
            if (ecount == 0) { return array; }
            if (count > ecount)
            {
                count = ecount;
            }
            // Picks count distinct ordinals between 1 and ecount, drawing again whenever a value
            // was already taken; random.Next excludes its upper bound, hence ecount + 1.
            LinkedList<int> indecies = new LinkedList<int>();
            do
            {
                int dtemp = random.Next(1, ecount + 1);
                bool res = false;
                foreach (int ctemp in indecies)
                {
                    if (ctemp == dtemp)
                    {
                        res = true;
                        break;
                    }
                }
                if (res == false)
                {
                    indecies.AddLast(dtemp);
                }
            } while (count != indecies.Count);

            int cindex = 0;
            // Empty cells are numbered 1, 2, ... in x-then-y order and the picked numbers turned
            // into positions. Example: with 5 empty cells and picks 4 and 2, the second and fourth
            // empty cells are returned, in scan order rather than pick order.
            for (x = 0; x < rule.Width; x++)
            {
                for (y = 0; y < rule.Height; y++)
                {
                    if (ballColor[x, y] == 0)
                    {
                        cindex++;
                        // Stops scanning once every picked ordinal has been matched.
                        if (indecies.Count == 0)
                        {
                            return array;
                        }
                        foreach (int ctemp in indecies)
                        {
                            if (cindex == ctemp)
                            {
                                // Colors run from 1 to rule.Colors because 0 means an empty cell.
                                array.AddLast(new BallData(x, y, (byte)random.Next(1, rule.Colors + 1)));
                                indecies.Remove(ctemp);
                                break;
                            }
                        }
                    }


                }
            }
            return array;
        }

        /*
        * 创建小球，并更新小球信息到小球信息列表
        */
        public LinkedList<BallData> generateBall(int count)
        {
            // Unlike createBall, writes each chosen ball onto the board and flags it as new;
            // AddFirst makes the returned list the reverse of createBall's order.
            LinkedList<BallData> array = new LinkedList<BallData>();
            if (count < 1) { return array; }
            LinkedList<BallData> array0 = createBall(count);
            foreach (BallData ctemp in array0)
            {
                ballColor[ctemp.x, ctemp.y] = ctemp.color;
                createFlag[ctemp.x, ctemp.y] = true;
                array.AddFirst(ctemp);
            }
            return array;
        }


        ////////////////////
        // 查找消去的算法 //
        ////////////////////
        /*
        * 查找连续的小球，并返回可以消去的数目
        */
        internal int findDel(int delRule)
        {
            // Chooses the board shape: Dao wraps both axes, Yuan wraps only x, Goe wraps neither;
            // an unknown type finds nothing and returns 0.
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    return findDelGoe(delRule);
                case ColorBallType.Yuan:
                    return findDelYuan(delRule);
                case ColorBallType.Dao:
                    return findDelDao(delRule);
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Dao steps wrap around the board, so a line may run off one edge and continue on the
        /// opposite one.
        /// </summary>
        private byte nextXDao(byte x, byte step)
        {
            return (byte)((x + step) % rule.Width);
        }
        private byte nextYDao(byte y, byte step)
        {
            return (byte)((y + step) % rule.Height);
        }
        private byte prevYDao(byte y, byte step)
        {

            // Steps backward with wrapping. Example on a board 9 high: y 1 and step 3 give (1 + 9
            // - 3) % 9 = 7.
            return (byte)((y + rule.Height - (step) % rule.Height) % rule.Height);
        }
        private byte nextXYuan(byte x, byte step)
        {
            return (byte)((x + step) % rule.Width);
        }
        /// <summary>
        /// From every ball, checks four directions (along y, along x and the two diagonals) for
        /// delRule equal colors in a row and marks each full run in delFlag; delRule below 2 finds
        /// nothing.
        /// </summary>
        private int findDelDao(int delRule)
        {
            if (delRule < 2) { return 0; }
            ////////垂直，水平
            bool res = true;
            byte x;
            byte y;
            byte i;
            byte j;
            byte k;
            byte l;
            byte g;
            byte t;
            byte o;
            byte a;
            for (x = 0; x < rule.Width; x++)
            {
                for (y = 0; y < rule.Height; y++)
                {
                    if (ballColor[x, y] != 0)
                    {
                        res = true;
                        for (i = 1; i < delRule; i++)
                        {
                            if (ballColor[x, y] != ballColor[x, nextYDao(y, i)])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            // A longer run is covered by overlapping windows started at each of
                            // its cells. Example with delRule 5 and six equal balls at y 0 to 5:
                            // the windows from y 0 and y 1 together mark all six.
                            for (j = 0; j < delRule; j++)
                            {
                                delFlag[x, nextYDao(y, j)] = true;
                            }
                        }
                        res = true;
                        for (k = 1; k < delRule; k++)
                        {
                            if (ballColor[x, y] != ballColor[nextXDao(x, k), y])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (l = 0; l < delRule; l++)
                            {
                                delFlag[nextXDao(x, l), y] = true;
                            }
                        }
                        res = true;
                        for (g = 1; g < delRule; g++)
                        {
                            if (ballColor[x, y] != ballColor[nextXDao(x, g), nextYDao(y, g)])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (t = 0; t < delRule; t++)
                            {
                                delFlag[nextXDao(x, t), nextYDao(y, t)] = true;
                            }
                        }
                        res = true;
                        for (o = 1; o < delRule; o++)
                        {
                            if (ballColor[x, y] != ballColor[nextXDao(x, o), prevYDao(y, o)])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (a = 0; a < delRule; a++)
                            {
                                delFlag[nextXDao(x, a), prevYDao(y, a)] = true;
                            }
                        }
                    }
                }
            }
            // The count covers every flagged cell, including flags left from an earlier call that
            // del has not yet cleared.
            int delCount = 0;
            for (byte m = 0; m < rule.Width; m++)
            {

                for (byte n = 0; n < rule.Height; n++)
                {
                    if (delFlag[m, n] == true)
                    {
                        delCount++;
                    }
                }
            }
            return delCount;
        }
        /// <summary>
        /// Like findDelDao but only x wraps; lines along y and both diagonals stop at the top and
        /// bottom edges.
        /// </summary>
        private int findDelYuan(int delRule)
        {
            if (delRule < 2) { return 0; }
            ////////垂直，水平
            bool res = true;
            byte x;
            byte y;
            byte i;
            byte j;
            byte k;
            byte l;
            byte g;
            byte t;
            byte o;
            byte a;
            for (x = 0; x < rule.Width; x++)
            {
                for (y = 0; y < rule.Height; y++)
                {
                    if (ballColor[x, y] != 0)
                    {
                        res = true;
                        for (i = 1; i < delRule; i++)
                        {
                            // The index is cast to byte for isValid, so a step past the last row
                            // fails the check before the grid is read.
                            if (!isValid(x, (byte)(y + i)) || ballColor[x, y] != ballColor[x, y + i])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (j = 0; j < delRule; j++)
                            {
                                delFlag[x, y + j] = true;
                            }
                        }
                        res = true;
                        for (k = 1; k < delRule; k++)
                        {
                            if (ballColor[x, y] != ballColor[nextXYuan(x, k), y])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (l = 0; l < delRule; l++)
                            {
                                delFlag[nextXYuan(x, l), y] = true;
                            }
                        }
                        res = true;
                        for (g = 1; g < delRule; g++)
                        {
                            if (!isValid(nextXYuan(x, g), (byte)(y + g)) || ballColor[x, y] != ballColor[nextXYuan(x, g), y + g])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (t = 0; t < delRule; t++)
                            {
                                delFlag[nextXYuan(x, t), y + t] = true;
                            }
                        }
                        res = true;
                        for (o = 1; o < delRule; o++)
                        {
                            // When o exceeds y the byte cast wraps below zero to a large value
                            // such as 255, which isValid rejects, so the anti-diagonal never reads
                            // a negative index.
                            if (!isValid(nextXYuan(x, o), (byte)(y - o)) || ballColor[x, y] != ballColor[nextXYuan(x, o), y - o])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (a = 0; a < delRule; a++)
                            {
                                delFlag[nextXYuan(x, a), y - a] = true;
                            }
                        }
                    }
                }
            }
            int delCount = 0;
            for (byte m = 0; m < rule.Width; m++)
            {

                for (byte n = 0; n < rule.Height; n++)
                {
                    if (delFlag[m, n] == true)
                    {
                        delCount++;
                    }
                }
            }
            return delCount;
        }
        /// <summary>
        /// Same search without any wrapping: each direction stops at the board edges, so only lines
        /// lying fully inside the grid count.
        /// </summary>
        private int findDelGoe(int delRule)
        {
            if (delRule < 2) { return 0; }
            ////////垂直，水平
            bool res = true;
            byte x;
            byte y;
            byte i;
            byte j;
            byte k;
            byte l;
            byte g;
            byte t;
            byte o;
            byte a;
            for (x = 0; x < rule.Width; x++)
            {
                for (y = 0; y < rule.Height; y++)
                {
                    if (ballColor[x, y] != 0)
                    {
                        res = true;
                        for (i = 1; i < delRule; i++)
                        {
                            if (!isValid(x, (byte)(y + i)) || ballColor[x, y] != ballColor[x, y + i])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (j = 0; j < delRule; j++)
                            {
                                delFlag[x, y + j] = true;
                            }
                        }
                        res = true;
                        for (k = 1; k < delRule; k++)
                        {
                            if (!isValid((byte)(x + k), y) || ballColor[x, y] != ballColor[x + k, y])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (l = 0; l < delRule; l++)
                            {
                                delFlag[x + l, y] = true;
                            }
                        }
                        res = true;
                        for (g = 1; g < delRule; g++)
                        {
                            if (!isValid((byte)(x + g), (byte)(y + g)) || ballColor[x, y] != ballColor[x + g, y + g])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (t = 0; t < delRule; t++)
                            {
                                delFlag[x + t, y + t] = true;
                            }
                        }
                        res = true;
                        for (o = 1; o < delRule; o++)
                        {
                            if (!isValid((byte)(x + o), (byte)(y - o)) || ballColor[x, y] != ballColor[x + o, y - o])
                            {
                                res = false;
                                break;
                            }
                        }
                        if (res)
                        {
                            for (a = 0; a < delRule; a++)
                            {
                                delFlag[x + a, y - a] = true;
                            }
                        }
                    }
                }
            }
            int delCount = 0;
            for (byte m = 0; m < rule.Width; m++)
            {

                for (byte n = 0; n < rule.Height; n++)
                {
                    if (delFlag[m, n] == true)
                    {
                        delCount++;
                    }
                }
            }
            return delCount;
        }
        /* 
         *  删除小球
         */
        public int del()
        {
            // Empties every flagged cell, clears its flag and counts it, while also counting the
            // balls left; the two tallies feed the score and the empty-board refill.
            int delCount = 0;
            int total = 0;
            for (byte x = 0; x < rule.Width; x++)
            {
                for (byte y = 0; y < rule.Height; y++)
                {
                    if (delFlag[x, y] == true)
                    {
                        ballColor[x, y] = 0;
                        delFlag[x, y] = false;
                        delCount++;
                    }
                    // Checked after the cell may have been cleared, so total is the number of
                    // balls remaining after deletion.
                    if (ballColor[x, y] > 0) { total++; }
                }
            }
            totalDelete += delCount;
            if (delCount > 0)
            {
                // Removing more than rule.Del balls earns a bonus growing with the square of the
                // excess. Example with Del 5: 7 balls give (7 + 2 * 3) * 2 = 26 points, while 5
                // balls give 5 * 2 = 10.
                if (delCount - rule.Del > 0)
                {
                    int deltemp = grade + (delCount + (delCount - rule.Del) * (delCount - rule.Del + 1)) * 2;
                    if (deltemp > this.grade)
                    {
                        grade = deltemp;
                    }
                }
                else
                {
                    grade += delCount * 2;
                }
            }
            // A board left with no ball at all, whether or not anything was removed, gets
            // EveryCreate new balls so play can continue.
            if (total == 0)
            {
                generateBall(rule.EveryCreate);
            }
            return delCount;
        }

        /// <summary>
        /// Counts cells free for the next turn: empty cells not just filled, plus cells whose ball
        /// is flagged for removal.
        /// </summary>
        public int getEmptyCount()
        {
            int count = 0;
            for (int i = 0; i < rule.Width; i++)
            {
                for (int j = 0; j < rule.Height; j++)
                {
                    if ((ballColor[i, j] == 0 && createFlag[i, j] == false) || delFlag[i, j] == true)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
        public int emptyRatio()
        {
            int res = 0;
            for (byte x = 0; x < rule.Width; x++)
            {
                for (byte y = 0; y < rule.Height; y++)
                {
                    if (ballColor[x, y] == 0)
                    {
                        res++;
                    }
                }
            }
            // Percentage of empty cells, rounded down by integer division. Example: 20 empty cells
            // on a 9 by 9 board give 2000 / 9 / 9 = 24.
            return res * 100 / rule.Width / rule.Height;
        }
        public bool isValid(byte x, byte y)
        {
            // Byte arguments can never be below 0, so only the upper limits reject a cell;
            // negative offsets cast to byte land above them.
            if (x < 0 | x > rule.Width - 1 | y < 0 | y > rule.Height - 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Colors are bytes, so the &lt;= 0 test holds only for an empty cell.
        /// </summary>
        public bool isBall(byte x, byte y)
        {
            // 检查x，y是否在有效范围
            if (!isValid(x, y)) { return false; }
            //检查是否含有小球
            if (ballColor[x, y] <= 0) { return false; }
            return true;

        }
        public bool isDestEmpty()
        {
            // True only for a valid, empty destination, the condition getBeMovedPath needs before
            // searching.
            if (dest == null) { return false; }
            if (!isValid(dest.x, dest.y)) { return false; }
            if (ballColor[dest.x, dest.y] == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compares with the selected cell directly, so the (255,255) marker matches only those
        /// coordinates.
        /// </summary>
        public bool isSelected(byte i, byte j)
        {
            if (selected == null) { return false; }
            if (selected.x == i && selected.y == j)
            {
                return true;
            }
            return false;
        }
        public bool isDest(byte i, byte j)
        {
            if (dest == null) { return false; }
            if (dest.x == i && dest.y == j)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the selected position is on the board and holds a ball.
        /// </summary>
        public bool isSelectedBall()
        {
            if (selected == null) { return false; }
            return isBall(selected.x, selected.y);
        }


        /*
        * tryMove()，尝试将被选中的小球移除，填充到destX,destY
        * 如果选中的小球可移动，返回true
        * 如果选中的小球不可移动，返回false
        */
        public bool tryMove(byte destX, byte destY)
        {
            // Moves the ball at the selected cell; the four-argument overload holds the rules.
            return this.tryMove(selected.x, selected.y, destX, destY);
        }

        public bool tryMove(byte sourceX, byte sourceY, byte destX, byte destY)
        {
            // The non-short-circuit & evaluates all four checks; isBall repeats the range check
            // itself, so none of them can index outside the grid.
            if (
                isValid(sourceX, sourceY) &
                isBall(sourceX, sourceY) &
                isValid(destX, destY) &
                !isBall(destX, destY))
            {
                // The destination is stored in the dest field because getBeMovedPath reads dest
                // and selected, not these parameters; the route is therefore searched from the
                // selected cell.
                dest.x = destX;
                dest.y = destY;
                path = getBeMovedPath();
                if (path != null && path.Count >= 2)
                {
                    // The color moves only when a path of at least two cells was found; the path
                    // stays in the field for createColorBallRenderData to animate.
                    ballColor[destX, destY] = ballColor[sourceX, sourceY];
                    ballColor[sourceX, sourceY] = 0;
                    return true;

                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /******************
         * 查找选中方块的最短路径
         */
        public LinkedList<BoardPosition> getBeMovedPath()
        {
            // Returns an empty list, not null, when nothing is selected or the destination is not
            // empty.
            LinkedList<BoardPosition> path = new LinkedList<BoardPosition>();
            // 如果目标位置非法，则退出程序
            if (!isSelectedBall()) { return path; }
            if (!isDestEmpty()) { return path; }
            byte x;
            byte y;
            BoardPositionGroups pGroups = new BoardPositionGroups();
            for (x = 0; x < rule.Width; x++)
            {
                for (y = 0; y < rule.Height; y++)
                {
                    // 如果位置上没有小球
                    if (ballColor[x, y] == 0)
                    {
                        BoardPosition temp = new BoardPosition(x, y);
                        pGroups.add(temp, this.rule);
                    }
                }
            }
            // The selected cell holds a ball so the scan above skips it; a copy is added so the
            // search can start from it.
            pGroups.add(this.selected.clone(), this.rule);
            BoardPositionGroup tGroup = pGroups.isInOneArea(selected, dest);
            // With no group holding both the selected cell and the destination, the ball cannot
            // reach it and the empty list is returned.
            if (tGroup == null) { return path; }
            path = pGroups.getPath(selected, dest, this.rule);
            return path;
        }



    } // end class
}

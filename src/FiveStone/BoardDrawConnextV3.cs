/*
 * A WPF Canvas that runs a colour-ball board game. It draws the board grid, a small grid
 * previewing upcoming stones, a score panel, a best-score list and controls for setting up a new
 * game, and it turns left clicks into selections and moves on a BoardData. A click handler updates
 * the BoardData, sets onRenderFlag and calls InvalidateVisual. OnRender reads that flag to choose
 * which drawing steps run, and animation clocks move it on: a finished move clock switches it to
 * MoveContinueMode. computeParamter derives cell size and offsets from RenderSize before each
 * render and layout pass, so drawing, hit-testing and control placement share one geometry. Scores
 * are kept in descending order and read from and written to a binary file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace FiveStone
{
    class BoardDrawConnextV3:Canvas
    {
        /// <summary>
        /// Past scores, kept in descending grade order by sortGrades; drawGrade lists at most the
        /// first ten.
        /// </summary>
        LinkedList<Grade> grades = new LinkedList<Grade>();

        /// <summary>
        /// Window whose state, style and resize mode the full-screen button switches.
        /// </summary>
        Window fatherWin;

        FiveStoneRule myRule;
        /// <summary>
        /// Game state read and changed here: cells, flags, selection, destination, move path,
        /// future stones and grade. It is replaced by a fresh BoardData on a new game or at game
        /// over.
        /// </summary>
        BoardData myCoreData=null;

        StoneColors stoneColors = new StoneColors();

        /// <summary>
        /// Relative name, so the file is looked up in the process's current working directory.
        /// </summary>
        String gradeFilename = "grade.dat";

        Button myNew = new Button();
        Button myFullScreen = new Button();
        Button myExit = new Button();
        Button myHelp = new Button();

        /// <summary>
        /// True while the window is in its normal bordered state; myFullScreenOnClick flips it.
        /// </summary>
        Boolean windowScreenMode = true;

        TextBlock myTextBlockWidth = new TextBlock();
        TextBox myTextBoxWidth = new TextBox();

        TextBlock myTextBlockHeight = new TextBlock();
        TextBox myTextBoxHeight = new TextBox();

        TextBlock myTextBlockColor = new TextBlock();
        TextBox myTextBoxColor = new TextBox();

        TextBlock myTextBlockDel = new TextBlock();
        TextBox myTextBoxDel = new TextBox();

        TextBlock myTextBlockEveryCreate = new TextBlock();
        TextBox myTextBoxEveryCreate = new TextBox();

        TextBlock myTextBlockInitCreate = new TextBlock();
        TextBox myTextBoxInitCreate = new TextBox();

        /// <summary>
        /// Far edge of the drawable area; computeParamter sets it to RenderSize minus the 5-pixel
        /// margin.
        /// </summary>
        double ex = 100, ey = 100;
        /// <summary>
        /// Size in pixels of one board cell, recomputed before every render and layout pass.
        /// </summary>
        double step = 100;
        double  stoneRadius = 45;

        /// <summary>
        /// Top-left corner of the main board, fixed at 5 pixels.
        /// </summary>
        double bx, by;
        /// <summary>
        /// Cell size of the preview grid, half of step.
        /// </summary>
        double step2;
        /// <summary>
        /// Top-left corner of the side panel, 10 pixels right of the board's right edge.
        /// </summary>
        double bx2, by2;
        double stoneRadius2;
        /// <summary>
        /// Starts at SelectMode, the enum's first member, so the first render takes the select
        /// path.
        /// </summary>
        OnRenderStatus onRenderFlag;
        /// <summary>
        /// Mode in force before a one-shot DrawFutureMode render; OnRender restores it afterwards.
        /// </summary>
        OnRenderStatus onRenderFlagPrev;
        /// <summary>
        /// False from the render that starts a move animation until the MoveContinueMode render, so
        /// clicks during a move are ignored.
        /// </summary>
        Boolean mouseCanUsed = true;
        /// <summary>
        /// Preview stone whose board position the DrawFutureMode render flashes.
        /// </summary>
        StoneData drawFutureData;

        public BoardDrawConnextV3(FiveStoneRule rule,Window fatherWin)
        {
            myRule = rule;
            myCoreData = new BoardData(rule);
            this.fatherWin = fatherWin;
            // At construction RenderSize is still zero, so both spans come out as -10 and step is
            // clamped to 10; myLayout and OnRender recompute it once the canvas has a size.
            computeParamter();
            this.Background = Brushes.Gray;
            this.MouseLeftButtonDown+=new MouseButtonEventHandler(MouseLeftButtonSelectProcess);
            // Runs after every layout pass to reposition the buttons and text boxes for the
            // current size.
            this.LayoutUpdated += new EventHandler(myLayout);
            
            createButton();
            createInput();

            loadGrades();

            
        }

        /// <summary>
        /// Selection sort into a new list: each pass scans for the highest grade, moves it across
        /// and repeats until the old list is empty. The comparison is strict, so among equal grades
        /// the earliest one is taken first. Example: 3, 7, 5 becomes 7, 5, 3. An empty list yields
        /// an empty list.
        /// </summary>
        private void sortGrades()
        {
            LinkedList<Grade> newGrades = new LinkedList<Grade>();
            while (true)
            {
                if (grades.Count == 0)
                {
                    // The old list is empty by now; the field is switched to the sorted copy.
                    grades = newGrades;
                    break;
                }
                Grade g0 = grades.First.Value;
                foreach (Grade g in grades)
                {
                    if (g0.grade < g.grade)
                    {
                        g0 = g;
                    }
                }
                
                grades.Remove(g0);
                newGrades.AddLast(g0);
            }
        }

        /// <summary>
        /// Reads records of an Int32 grade followed by an Int64 tick count until a read throws. At
        /// the end of the stream the catch ends the loop and closes the reader and the stream. A
        /// trailing record whose grade was read but whose ticks were not is dropped, because
        /// AddLast is never reached. An empty file leaves the list empty.
        /// </summary>
        private void loadGrades()
        {
            FileStream fs = new FileStream(gradeFilename, FileMode.OpenOrCreate, FileAccess.Read);
            BinaryReader io = new BinaryReader(fs);
            try
            {
                while (true)
                {
                    Grade g = new Grade();
                    g.grade = io.ReadInt32();
                    g.time = new DateTime(io.ReadInt64());
                    grades.AddLast(g);
                }
            }
            catch (Exception except)
            {
                String s = except.ToString();
                io.Close();
                fs.Close();
            }
            // Sorts after loading, so the list is in descending order even if the file was not.
            sortGrades();
        }

        /// <summary>
        /// Writes the list in its current sorted order using the layout loadGrades reads: a 4-byte
        /// grade then an 8-byte tick count, 12 bytes per record.
        /// </summary>
        private void saveGrades()
        {
            FileStream fs = new FileStream(gradeFilename, FileMode.OpenOrCreate, FileAccess.Write);
            BinaryWriter io = new BinaryWriter(fs);
            foreach (Grade g in grades)
            {
                io.Write(g.grade);
                io.Write(g.time.Ticks);
            }
            io.Close();
            fs.Close();
        }

        /// <summary>
        /// Gives the four buttons their captions, adds them to the canvas and wires their handlers;
        /// myLayout positions them.
        /// </summary>
        private void createButton()
        {
            myNew.Content = "新建";
            myFullScreen.Content = "全屏";
            myExit.Content = "退出";
            myHelp.Content = "帮助";
            this.Children.Add(myNew);
            this.Children.Add(myFullScreen);
            this.Children.Add(myExit);
            this.Children.Add(myHelp);

            myNew.Click += new RoutedEventHandler(myNewOnClick);
            myFullScreen.Click += new RoutedEventHandler(myFullScreenOnClick);
            myExit.Click += new RoutedEventHandler(myExitOnClick);
            myHelp.Click+=new RoutedEventHandler(myHelpOnClick);
        }

        /// <summary>
        /// Fills the six label and text-box pairs, taking each box's starting text from the current
        /// rule; myNewOnClick parses the same boxes back.
        /// </summary>
        private void createInput()
        {
            myTextBlockWidth.Text = "宽";
            myTextBlockHeight.Text = "高";
            myTextBlockColor.Text = "颜色";
            myTextBlockDel.Text = "消掉";
            myTextBlockEveryCreate.Text = "每次";
            myTextBlockInitCreate.Text = "初始";
            myTextBoxWidth.Text = "" + myRule.Width;
            myTextBoxHeight.Text = "" + myRule.Height;
            myTextBoxColor.Text = "" + myRule.Colors;
            myTextBoxDel.Text = "" + myRule.Del;
            myTextBoxEveryCreate.Text = "" + myRule.EveryCreate;
            myTextBoxInitCreate.Text = "" + myRule.Init;

            this.Children.Add(myTextBlockWidth);
            this.Children.Add(myTextBoxWidth);
            this.Children.Add(myTextBlockHeight);
            this.Children.Add(myTextBoxHeight);
            this.Children.Add(myTextBlockColor);
            this.Children.Add(myTextBoxColor);
            this.Children.Add(myTextBlockDel);
            this.Children.Add(myTextBoxDel);
            this.Children.Add(myTextBlockEveryCreate);
            this.Children.Add(myTextBoxEveryCreate);
            this.Children.Add(myTextBlockInitCreate);
            this.Children.Add(myTextBoxInitCreate);
        }

        /// <summary>
        /// Rebuilds the rule and the board from the six text boxes; text that is not a number is
        /// reported, and the current game stays.
        /// </summary>
        private void myNewOnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The constructor receives the values in the order width, height, initial, delete,
                // each-time, colours, which differs from the order the boxes appear on screen.
                myRule = new FiveStoneRule(int.Parse(myTextBoxWidth.Text), int.Parse(myTextBoxHeight.Text),
                    int.Parse(myTextBoxInitCreate.Text), int.Parse(myTextBoxDel.Text), int.Parse(myTextBoxEveryCreate.Text),
                    int.Parse(myTextBoxColor.Text));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }
            // The game in progress is dropped without its score being added to the grade list.
            myCoreData = new BoardData(myRule);
            InvalidateVisual();
        }

        private void myFullScreenOnClick(object sender, RoutedEventArgs e)
        {
            if (windowScreenMode)
            {
                // Maximized with no border and no resizing gives the full-screen look; the else
                // branch restores a bordered, resizable window.
                fatherWin.WindowState = System.Windows.WindowState.Maximized;
                fatherWin.WindowStyle = System.Windows.WindowStyle.None;
                fatherWin.ResizeMode = System.Windows.ResizeMode.NoResize;
                myFullScreen.Content = "还原";
                windowScreenMode = false;
            }
            else
            {
                fatherWin.WindowState = System.Windows.WindowState.Normal;
                fatherWin.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                fatherWin.ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
                myFullScreen.Content = "全屏";
                windowScreenMode = true;
            }
        }

        private void myExitOnClick(object sender, RoutedEventArgs e)
        {
            // Ends the process at once with exit code 0. Scores are saved only at game over, so
            // the current game is not recorded.
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Shows a fixed text in a message box.
        /// </summary>
        private void myHelpOnClick(object sender, RoutedEventArgs e)
        {
            String message="希望您喜欢这个小游戏！" +
            "\n左上的提示是将来出现的彩球的颜色和位置。其它就不用我说什么了吧！" +
            "\n有什么改进意见请发邮件告诉我！谢谢." +
            "\n 如果您能够关注右下广告条中的内容,并点开看看，就是对作者的帮助！" +
            "\n                                  gamewright 2009 10  " +
            "\n                                  邮箱 ：gamewright@mail.example" +
            "\n                                  主页 ：http://www.boardgames.example";

            MessageBox.Show(message);
        }

        private void myLayout(object sender, EventArgs e)
        {
            Size size = this.RenderSize;
            // Skips layout unless the canvas is more than 20 pixels wider than it is tall.
            // Example: 800×600 passes because 620 ≤ 800; 600×600 returns because 620 > 600. When
            // skipped, the controls keep their previous positions.
            if (size.Height + 20 > this.RenderSize.Width)
            {
                return;
            }

            computeParamter();

            // Starts at 24 pixels but is capped at step2, so buttons shrink with small boards.
            // Example: step 40 gives step2 20 and 20-pixel buttons.
            double buttonHeight = 24;//缺省高度
            if (buttonHeight > step2)
            {
                buttonHeight = step2;
            }
            // Buttons are 1.4 preview cells wide in two columns 1.5 cells apart, starting 8.5
            // preview cells below the panel top, under the score lines that drawGrade places at
            // 5.5 to 7.5.
            myNew.Width = step2 * 1.4;
            myNew.Height = buttonHeight;
            Canvas.SetLeft(myNew, bx2 + step2 * 1.5);
            Canvas.SetTop(myNew, by2 + step2*8.5);

            myFullScreen.Width = step2 * 1.4;
            myFullScreen.Height = buttonHeight;
            Canvas.SetLeft(myFullScreen, bx2);
            Canvas.SetTop(myFullScreen, by2 + step2 * 8.5);

            myExit.Width = step2 * 1.4;
            myExit.Height = buttonHeight;
            Canvas.SetLeft(myExit, bx2 + step2 * 1.5);
            // Second button row sits one button height plus 5 pixels below the first.
            Canvas.SetTop(myExit, by2 + step2 * 8.5+myFullScreen.Height + 5);

            myHelp.Width = step2 * 1.4;
            myHelp.Height = buttonHeight;
            Canvas.SetLeft(myHelp, bx2);
            Canvas.SetTop(myHelp, by2 + step2 * 8.5+myFullScreen.Height + 5);

            // Top of the settings block: below both button rows, which leaves a 15-pixel gap under
            // the second row. Each label and box pair below is 25 pixels lower than the one
            // before.
            double tly = by2 + step2 * 8.5+myFullScreen.Height +  myHelp.Height + 20;

            Canvas.SetLeft(myTextBlockWidth,bx2);
            Canvas.SetTop(myTextBlockWidth,tly);

            Canvas.SetLeft(myTextBlockHeight,bx2);
            Canvas.SetTop(myTextBlockHeight,tly+25);

            Canvas.SetLeft(myTextBlockColor,bx2);
            Canvas.SetTop(myTextBlockColor,tly+50);

            Canvas.SetLeft(myTextBlockDel,bx2);
            Canvas.SetTop(myTextBlockDel,tly+75);

            Canvas.SetLeft(myTextBlockEveryCreate,bx2);
            Canvas.SetTop(myTextBlockEveryCreate,tly+100);

            Canvas.SetLeft(myTextBlockInitCreate,bx2);
            Canvas.SetTop(myTextBlockInitCreate,tly+125);

            // Text boxes sit 30 pixels right of their labels, on the same rows.
            Canvas.SetLeft(myTextBoxWidth,bx2+30);
            Canvas.SetTop(myTextBoxWidth,tly);

            Canvas.SetLeft(myTextBoxHeight,bx2+30);
            Canvas.SetTop(myTextBoxHeight,tly+25);

            Canvas.SetLeft(myTextBoxColor,bx2+30);
            Canvas.SetTop(myTextBoxColor,tly+50);

            Canvas.SetLeft(myTextBoxDel,bx2+30);
            Canvas.SetTop(myTextBoxDel,tly+75);

            Canvas.SetLeft(myTextBoxEveryCreate,bx2+30);
            Canvas.SetTop(myTextBoxEveryCreate,tly+100);

            Canvas.SetLeft(myTextBoxInitCreate,bx2+30);
            Canvas.SetTop(myTextBoxInitCreate,tly+125);
        }

        /// <summary>
        /// Fits the board into the canvas by taking the smaller of width-per-column and
        /// height-per-row. Example: on 800×600 with a 9×9 rule, ex = 795 and ey = 595; 790/9 ≈ 87.8
        /// is larger than 590/9 ≈ 65.6, so step ≈ 65.6. That gives stoneRadius ≈ 32.8 − 6.0 = 26.8,
        /// step2 ≈ 32.8, bx2 = 5 + 590 + 10 = 605 and stoneRadius2 ≈ 16.4 − 2.0 = 14.3.
        /// </summary>
        private void computeParamter()
        {
            Size size = this.RenderSize;
            bx = 5;
            by = 5;
            ex = size.Width- bx;
            ey = size.Height - by;

            step = 100.0;

            if ((ex - bx) / myRule.Width > (ey - by) / myRule.Height)
            {
                step = (ey - by) / myRule.Height;
            }
            else
            {
                step = (ex - bx) / myRule.Width;
            }

            // Minimum of 10 pixels keeps step positive on very small or zero-sized canvases, such
            // as during construction.
            if (step < 10)
            {
                step = 10;
            }

            stoneRadius = step / 2 - step / 11;

            step2 = step / 2;
            bx2 = bx + myRule.Width * step + 10;
            by2 = by;
            stoneRadius2 = step2 / 2 - step2 / 16;
        }

        /// <summary>
        /// Each mode recomputes geometry, then draws in a fixed order. drawBoard runs first because
        /// it fills the whole background. The preview and the static stones follow, then the mode's
        /// animated pieces, so animations sit on top.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            // Draws nothing in this mode.
            if (onRenderFlag == OnRenderStatus.NoRenderMode)
            {
                return;
            }

            if (onRenderFlag == OnRenderStatus.SelectMode)
            {
                computeParamter();
                drawBoard(dc);
                drawFutureStone(dc);
                // Stones flagged for deletion are left out. drawStoneCreate then grows newly
                // created stones once and clears their flags, and the selected stone is drawn
                // bouncing.
                drawAllStaticStone(dc, false);
                drawStoneCreate(dc);
                drawSelectStone(dc);
                drawGrade(dc);
            }
            else if (onRenderFlag == OnRenderStatus.MoveMode)
            {
                computeParamter();
                drawBoard(dc);
                drawFutureStone(dc);
                // Passing true keeps deletion-flagged stones drawn as static while the moving
                // stone travels. They shrink only in the later MoveContinueMode render.
                drawAllStaticStone(dc, true);
                mouseCanUsed = false;
                // drawStoneMove reads destX and destY for the moving stone's colour, so it must
                // run before they are reset. After the reset, isDest no longer hides that cell and
                // later renders draw it as a static stone.
                drawStoneMove(dc);
                myCoreData.destX = -1;
                myCoreData.destY = -1;
                drawGrade(dc);
            }
            else if (onRenderFlag == OnRenderStatus.MoveContinueMode)
            {
                computeParamter();
                drawBoard(dc);
                drawFutureStone(dc);
                drawAllStaticStone(dc, false);
                // Deletion animations are drawn, then BoardData.del is called; new stones grow;
                // and the mouse is enabled again, ending the move.
                drawStoneDelete(dc);
                drawStoneCreate(dc);
                drawGrade(dc);
                mouseCanUsed = true;
            }
            else if (onRenderFlag == OnRenderStatus.DrawFutureMode)
            {
                computeParamter();
                drawBoard(dc);
                drawFutureStone(dc);
                drawAllStaticStone(dc, false);
                drawSelectStone(dc);
                drawGrade(dc);
                
                // One-shot hint: the chosen preview stone grows and shrinks at its target board
                // cell. The mode then reverts, so the next render does not repeat it.
                drawFutureStoneHint(dc, drawFutureData.x,drawFutureData.y,drawFutureData.color);
                onRenderFlag = onRenderFlagPrev;
            }
        }

        /// <summary>
        /// Completed handler of the move animation clock; it switches to MoveContinueMode and asks
        /// for the follow-up render.
        /// </summary>
        void stoneMoveCompleted(object sender, EventArgs e)
        {
            onRenderFlag = OnRenderStatus.MoveContinueMode;
            this.InvalidateVisual();
        }

        /// <summary>
        /// Handles a click in this order. Clicks are ignored while a move is animating. A hit on a
        /// preview stone only shows its hint. A click outside the board does nothing. A full board
        /// ends the game. A click on a stone selects it. A click that tryMove accepts becomes a
        /// move, followed by line removal or new stones and a game-over check.
        /// </summary>
        private void MouseLeftButtonSelectProcess(object sender, MouseEventArgs e)
        {
            if (!mouseCanUsed)
            {
                return;
            }
            int i = getPos2(e);
            // i is an index into futureStones. LinkedList has no indexer, so the loop below counts
            // with j until it reaches that entry.
            if (i >= 0 && i < myCoreData.futureStones.Count)
            {
                int j = 0;
                foreach (StoneData s in myCoreData.futureStones)
                {
                    if (j == i)
                    {
                        // The preview's target cell is already taken, so createStone(1) supplies a
                        // new position, which is copied into the preview stone. A null or empty
                        // result returns without showing a hint.
                        if (myCoreData.myCoreData[s.x,s.y] > 0)
                        {
                            LinkedList<StoneData> ll = myCoreData.createStone(1);
                            if (ll == null)
                            {
                                return;
                            }
                            if (ll.Count == 0)
                            {
                                return;
                            }
                            LinkedListNode<StoneData> l1 = ll.First;
                            s.x = l1.Value.x;
                            s.y = l1.Value.y;
                        }
                        // Saved so OnRender can return to the current mode after the hint render.
                        onRenderFlagPrev = onRenderFlag;
                        onRenderFlag = OnRenderStatus.DrawFutureMode;
                        drawFutureData = s;
                        this.InvalidateVisual();
                        return;
                    }
                    j++;
                }
            }

            BoardPos pos = getPos(e);
            if (!myCoreData.isValid(pos.x, pos.y))
            {
                return;
            }

            // Records the score, shows it and starts a fresh board when no empty cell is left.
            if (myCoreData.getEmptyCount() == 0)
            {
                Grade g = new Grade();
                g.grade = myCoreData.grade;
                g.time = DateTime.Now;
                // The new score is appended, the list is re-sorted in descending order and the
                // whole list is rewritten to the file.
                grades.AddLast(g);
                sortGrades();
                saveGrades();
                MessageBox.Show("游戏结束！得分="+myCoreData.grade);
                myCoreData = new BoardData(myRule);
                this.InvalidateVisual();
                return;
            }

            // After selecting, the same cell is still passed to tryMove below.
            if (myCoreData.isStone(pos.x, pos.y))
            {
                myCoreData.selectX = pos.x;
                myCoreData.selectY = pos.y;
                onRenderFlag = OnRenderStatus.SelectMode;
                this.InvalidateVisual();
            }
            if (!myCoreData.tryMove(pos.x, pos.y))
            {
                return;
            }
            myCoreData.destX = pos.x;
            myCoreData.destY = pos.y;

            // findDel returns how many stones the move lined up for removal. If there are none,
            // new stones are spawned and findDel runs again so lines formed by those stones are
            // also flagged.
            int delCount = myCoreData.findDel(myRule.Del);
            if (delCount <= 0)
            {
                myCoreData.everyCreateStone();
                myCoreData.findDel(myRule.Del);
            }

            // InvalidateVisual only queues a render, so the game-over check below runs before
            // OnRender draws this move.
            onRenderFlag = OnRenderStatus.MoveMode;
            this.InvalidateVisual();
            if(myCoreData.getEmptyCount()==0)
            {
                Grade g = new Grade();
                g.grade = myCoreData.grade;
                g.time = DateTime.Now;
                grades.AddLast(g);
                sortGrades();
                saveGrades();
                MessageBox.Show("游戏结束！得分="+myCoreData.grade);
                myCoreData = new BoardData(myRule);
                this.InvalidateVisual();
                return;
            }
        }

        /// <summary>
        /// Maps the click to an index into futureStones, or -1. Columns run left to right, and rows
        /// are flipped so row 0 is the bottom row, matching drawFutureStone. Example: EveryCreate
        /// 3, Future 2 and a click in the top row's second cell give x2 = 1 and y2 = 1, so i2 = 3 +
        /// 1 + 1 = 5 and the result is 4 if the list has at least five stones.
        /// </summary>
        private int getPos2(MouseEventArgs e)
        {
            int i=-1;
            Point p = e.GetPosition(this);
            double x = p.X;
            double y = p.Y;

            int x2 = -1;
            for (int j = 0; j < myRule.EveryCreate; j++)
            {
                // Both ends are inclusive, so a point on a shared border matches two cells; the
                // later loop value overwrites the earlier one.
                if (x >= bx2+ step2* j & x <= bx2 + step2 * j + step2)
                {
                    x2 = j;
                }
            }
            int y2 = -1;
            for (int j = 0; j < myRule.Future; j++)
            {
                if (y >= by2 + step2 * j & y <= by2 + step2 * j + step2)
                {
                    y2 = myRule.Future-j-1;
                }
            }
            if (x2 >= 0 && y2 >= 0)
            {
                int i2=myRule.EveryCreate*y2 + x2+1;
                if(i2<=myCoreData.futureStones.Count)
                {
                    i=i2-1;
                }

            }

            return i;
        }

        /// <summary>
        /// Maps the click to a board column and row, or -1 when it is outside or exactly on a grid
        /// line, since both bounds are strict. Rows are flipped so row 0 is at the bottom. Example:
        /// Height 9, step 50 and y = 60 fall in screen row 1, giving yRet = 9 − 1 − 1 = 7.
        /// </summary>
        private BoardPos getPos(MouseEventArgs e)
        {
            Point p = e.GetPosition(this);
            double x = p.X;
            double y = p.Y;

            int xRet = -1;
            for (int i = 0; i < myCoreData.Width; i++)
            {
                if (x > bx + step * i & x < bx + step * i + step)
                {
                    xRet = i;
                }
            }
            int yRet = -1;
            for (int i = 0; i < myCoreData.Height; i++)
            {
                if (y > by + step * i & y < by + step * i + step)
                {
                    yRet = myCoreData.Height - 1 - i;
                }
            }
            return new BoardPos(xRet, yRet);
        }
        
        /// <summary>
        /// Clears the whole canvas to the background, then draws Height + 1 horizontal and Width +
        /// 1 vertical lines.
        /// </summary>
        private void drawBoard(DrawingContext dc)
        {
            Rect rec = new Rect(new Point(0, 0), this.RenderSize);
            dc.DrawRectangle(this.Background, null, rec);
            Pen pen = new Pen(Brushes.Black, 2.2);

            for (int j = 0; j <= myRule.Height; j++)
            {
                Point p1 = new Point(bx , by + j * step);
                Point p2 = new Point(bx + myRule.Width * step,by + j * step);
                dc.DrawLine(pen,p1,p2);
            }
            for (int j = 0; j <= myRule.Width; j++)
            {
                Point p1 = new Point(bx + j * step, by);
                Point p2 = new Point(bx + j * step, by + myRule.Height * step);
                dc.DrawLine(pen,p1,p2);
            }
        }

        /// <summary>
        /// Draws empty-cell percentage, removed count and grade at preview rows 5.5, 6.5 and 7.5,
        /// with font size half a preview cell. Next to them, three preview cells plus 5 pixels to
        /// the right, it lists up to ten stored scores 0.8 preview cells apart.
        /// </summary>
        private void drawGrade(DrawingContext dc)
        {

            FormattedText ft = new FormattedText("空格:" + myCoreData.emptyRatio() + "%",
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                step2 / 2,
                Brushes.Black);
            FormattedText ft2 = new FormattedText("消去:" + myCoreData.totalDelete,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                step2 / 2,
                Brushes.Black);
            FormattedText ft3 = new FormattedText("得分:" + myCoreData.grade,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                new Typeface("Verdana"),
                step2 / 2,
                Brushes.Black);
            dc.DrawText(ft,new Point(bx2+1,by2+step2*5.5));
            dc.DrawText(ft2,new Point(bx2+1,by2+step2*6.5));
            dc.DrawText(ft3,new Point(bx2+1,by2+step2*7.5));

            int i = 0;
            foreach (Grade g in grades)
            {
                // The date part uses ToShortDateString, which formats with the current culture;
                // the en-us culture only applies to text layout.
                FormattedText ftx = new FormattedText("  " + g.grade + "   " + g.time.ToShortDateString(),
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    step2 / 2,
                    Brushes.Black);
                dc.DrawText(ftx, new Point(bx2+step2*3+5, by2+step2*4.0/5*i));
                i++;
                if (i == 10)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Draws each non-empty cell as a plain disc, skipping cells another step draws.
        /// Deletion-flagged cells are skipped unless drawDelete is true, because drawStoneDelete
        /// shrinks them. Created cells are skipped for drawStoneCreate, the selected cell for
        /// drawSelectStone and the destination for the move animation.
        /// </summary>
        private void drawAllStaticStone(DrawingContext dc, Boolean drawDelete)
        {
            for (int i = 0; i < myCoreData.Width; i++)
            {
                for (int j = 0; j < myCoreData.Height; j++)
                {
                    if (myCoreData.myCoreData[i, j] != 0)
                    {
                        if (!drawDelete)
                        {
                            if (myCoreData.delFlag[i, j])
                            {
                                continue;
                            }
                        }
                        if (myCoreData.createFlag[i, j])
                        {
                            continue;
                        }
                        if (myCoreData.isSelected(i, j))
                        {
                            continue;
                        }
                        if (myCoreData.isDest(i, j))
                        {
                            continue;
                        }
                        // The cell centre flips the row so row 0 is drawn at the bottom of the
                        // board.
                        Point c = new Point(bx + step * i + step / 2, by + step * (myCoreData.Height-1-j) + step / 2);
                        dc.DrawEllipse(stoneColors.myColors[myCoreData.myCoreData[i, j]], null, c, stoneRadius, stoneRadius);
                    }
                }
            }
        }

        /// <summary>
        /// The selected stone's centre is driven along a 6-pixel vertical path, from 3 below to 3
        /// above the cell centre, repeating every 0.3 s. The static centre argument is overridden
        /// by the animation clock.
        /// </summary>
        private void drawSelectStone(DrawingContext dc)
        {
            if (!myCoreData.isSelectedStone())
            {
                return;
            }
            double xx = bx + step * myCoreData.selectX + step / 2;
            double yy = by + step * (myCoreData.Height-1-myCoreData.selectY) + step / 2;

            PathGeometry path = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(xx, yy + 3);
            LineSegment seg1 = new LineSegment(new Point(xx, yy - 3), false);
            pf.Segments.Add(seg1);
            path.Figures.Add(pf);

            PointAnimationUsingPath pathAnimation = new PointAnimationUsingPath();
            pathAnimation.PathGeometry = path;
            pathAnimation.Duration = TimeSpan.FromSeconds(0.3);
            pathAnimation.RepeatBehavior = RepeatBehavior.Forever;

            dc.DrawEllipse(stoneColors.myColors[myCoreData.myCoreData[myCoreData.selectX, myCoreData.selectY]], null,
                new Point(xx+stoneRadius, yy-stoneRadius),pathAnimation.CreateClock(), stoneRadius, null, stoneRadius, null);
        }

        /// <summary>
        /// The path is cleared after use so later renders in this mode do not replay the move.
        /// </summary>
        private void drawStoneMove(DrawingContext dc)
        {
            drawStoneMove(dc,myCoreData.path);

            myCoreData.path=null;
        }

        /// <summary>
        /// Animates the stone from the first path cell through each later cell centre at 0.024 s
        /// per step. Example: a 6-cell path has 5 steps and takes 0.12 s. With fewer than two cells
        /// nothing is drawn and no clock is created, so stoneMoveCompleted is not triggered from
        /// this call.
        /// </summary>
        private void drawStoneMove(DrawingContext dc, LinkedList<BoardPos> path)
        {
            if (path == null)
            {
                return;
            }
            if (path.Count < 2)
            {
                return;
            }

            LinkedListNode<BoardPos> pc = path.First;
            double xx = bx + step * pc.Value.x + step / 2;
            double yy = by + step * (myCoreData.Height-1- pc.Value.y) + step / 2;

            PathGeometry pathx = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(xx, yy);

            int i=0;
            foreach (BoardPos p in path)
            {
                if (i == 0)
                {
                    i++;
                    continue;
                }
                double xx0 = bx + step * p.x + step / 2;
                double yy0 = by + step * (myCoreData.Height-1-p.y) + step / 2;
                LineSegment seg1 = new LineSegment(new Point(xx0, yy0), false);
                pf.Segments.Add(seg1);
                i++;
            }
            pathx.Figures.Add(pf);

            PointAnimationUsingPath pathAnimation = new PointAnimationUsingPath();
            pathAnimation.PathGeometry = pathx;
            pathAnimation.Duration = TimeSpan.FromSeconds((path.Count-1)*0.024);
            var cc=pathAnimation.CreateClock();
            cc.Completed += new EventHandler(stoneMoveCompleted);
            // The colour is read from the destination cell, which destX and destY still point to
            // at this stage.
            dc.DrawEllipse(stoneColors.myColors[myCoreData.myCoreData[myCoreData.destX, myCoreData.destY]], null,
                new Point(xx+stoneRadius, yy - stoneRadius), cc, stoneRadius, null, stoneRadius, null);
        }

        /// <summary>
        /// Queues a shrink animation for every flagged cell, then calls del. Each animation reads
        /// the cell's colour from myCoreData, so del must come after the loop.
        /// </summary>
        private void drawStoneDelete(DrawingContext dc)
        {
            for (int i = 0; i < myCoreData.Width; i++)
            {
                for (int j = 0; j < myCoreData.Height; j++)
                {
                    if (myCoreData.delFlag[i, j])
                    {
                        drawStoneDelete(dc, i, j, myCoreData.myCoreData[i,j]);
                    }

                }
            }
            myCoreData.del();
        }

        /// <summary>
        /// Shrinks the stone's radius from stoneRadius to 0 over 0.25 s, with separate clocks for
        /// the X and Y radii.
        /// </summary>
        private void drawStoneDelete(DrawingContext dc, int x, int y, int color)
        {
            double xx = bx + step * x + step / 2;
            double yy = by + step * (myCoreData.Height-1-y) + step / 2;

            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.From = stoneRadius;
            doubleAnimation.To = 0.0;
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.25));
            dc.DrawEllipse(stoneColors.myColors[color], null,
                 new Point(xx, yy), null, stoneRadius, doubleAnimation.CreateClock(), stoneRadius, doubleAnimation.CreateClock());
        }

        /// <summary>
        /// Grows each newly created stone once and clears its flag, so the next render draws it
        /// with the static stones.
        /// </summary>
        private void drawStoneCreate(DrawingContext dc)
        {
            for (int i = 0; i < myCoreData.Width; i++)
            {
                for (int j = 0; j < myCoreData.Height; j++)
                {
                    if (myCoreData.createFlag[i, j])
                    {
                        drawStoneCreate(dc, i, j , myCoreData.myCoreData[i, j]);
                        myCoreData.createFlag[i, j] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Grows the disc from 0 to stoneRadius over 0.5 s and, through AutoReverse, shrinks it
        /// back, so the flash lasts 1 s at the preview stone's board cell.
        /// </summary>
        private void drawFutureStoneHint(DrawingContext dc, int x,int y,int color)
        {
            double xx = bx + step * x + step / 2;
            double yy = by + step * (myCoreData.Height-1-y) + step / 2;

            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.From = 0;
            doubleAnimation.To = stoneRadius;
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            doubleAnimation.AutoReverse = true;
            dc.DrawEllipse(stoneColors.myColors[color], null,
                 new Point(xx, yy), null, stoneRadius, doubleAnimation.CreateClock(), stoneRadius, doubleAnimation.CreateClock());
        }

        /// <summary>
        /// Grows a new stone's radius from 0 to stoneRadius over 0.5 s.
        /// </summary>
        private void drawStoneCreate(DrawingContext dc, int x, int y, int color)
        {
            double xx = bx + step * x + step / 2;
            double yy = by + step * (myCoreData.Height-1-y) + step / 2;

            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.From = 0;
            doubleAnimation.To = stoneRadius;
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));

            dc.DrawEllipse(stoneColors.myColors[color], null,
                 new Point(xx, yy), null,stoneRadius, doubleAnimation.CreateClock(), stoneRadius, doubleAnimation.CreateClock());
        }

        private void drawFutureStone(DrawingContext dc)
        {
            // Preview cells are half a board cell wide, as computeParamter sets them before each
            // render.
            Pen pen = new Pen(Brushes.Black, 1.2);
            // The preview grid has EveryCreate columns and Future rows.
            for (int j = 0; j <= myRule.EveryCreate; j++)
            {
                Point p1 = new Point(bx2 + j * step2, by2);
                Point p2 = new Point(bx2 + j * step2, by2 + myRule.Future * step2);
                dc.DrawLine(pen, p1, p2);
            }
            for (int j = 0; j <= myRule.Future; j++)
            {
                Point p1 = new Point(bx2, by + j * step2);
                Point p2 = new Point(bx2 + myRule.EveryCreate * step2, by + j * step2);
                dc.DrawLine(pen, p1, p2);
            }

            // Preview stones fill a row left to right, starting from the bottom row (jj = 1 gives
            // row Future − 1) and moving up one row after every EveryCreate stones. getPos2 uses
            // the same order when mapping a click back to an index.
            int ii=0;
            int jj=1;
            foreach (StoneData s in myCoreData.futureStones)
            {
                Point c = new Point(bx2 + step2 * ii + step2 / 2,
                   by2 + step2 * (myRule.Future-jj) + step2 / 2);
                dc.DrawEllipse(stoneColors.myColors[s.color], null, c, stoneRadius2, stoneRadius2);
                ii++;
                if (ii == myRule.EveryCreate)
                {
                    jj++;
                    ii = 0;
                }
            }
        }

        /// <summary>
        /// SelectMode is the first member and so the default value of onRenderFlag.
        /// </summary>
        enum OnRenderStatus { SelectMode, MoveMode, MoveContinueMode,DrawFutureMode, NoRenderMode };
    }
}

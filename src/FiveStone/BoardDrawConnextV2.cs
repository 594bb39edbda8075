/*
 * A WPF canvas that draws the whole game screen: a board of coloured stones on the left, and on
 * the right a smaller grid previewing upcoming stones, score text, a high-score list, four buttons
 * and two embedded WinForms web browsers. computeParamter derives every size and offset from
 * RenderSize and the rule's dimensions, and each drawing branch of OnRender and myLayout calls it
 * first, so drawing and hit-testing (getPos, getPos2) share one geometry. Clicks drive the
 * onRenderFlag state: selecting a stone gives SelectMode, and a legal move gives MoveMode. When
 * the move's path animation completes it switches to MoveContinueMode, which animates removals and
 * new stones. High scores are kept in a binary file, loaded at construction, sorted descending and
 * rewritten when a game ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Windows.Media.Animation;
using System.Windows.Forms.Integration;
namespace FiveStone
{
    /// <summary>
    /// Owns the current board (myCoreData) and replaces it with a fresh BoardData on New and at
    /// game end, while myRule stays the same for the canvas's lifetime.
    /// </summary>
    class BoardDrawConnextV2 : Canvas
    {
        Window fatherWin;
       
        FiveStoneRule myRule;
        BoardData myCoreData;

        /// <summary>
        /// bx and by are the main grid's top-left corner, a fixed 5 px margin; step2 is half of
        /// step and serves as the preview grid's cell size and the unit for laying out the
        /// right-hand panel.
        /// </summary>
        double bx, by, step2;
        /// <summary>
        /// bx2 lies 10 px right of the main grid's right edge, by2 equals by, and stoneRadius2 is
        /// the preview stones' radius.
        /// </summary>
        double bx2, by2, stoneRadius2;
        enum OnRenderStatus
        {
            SelectMode=0,//棋盘有棋子被选中
            MoveMode=1,   //棋盘有棋子被移动
            MoveContinueMode=2,//棋盘有棋子被消除
            DrawFutureMode=3,//将要出现的棋子被选择到棋盘
            NoRenderMode=4  //停止绘制
        };
        /// <summary>
        /// Starts at SelectMode, the enum's zero value, so the first render draws the board
        /// normally.
        /// </summary>
        OnRenderStatus onRenderFlag;
        /// <summary>
        /// Holds the mode to go back to after the single DrawFutureMode frame.
        /// </summary>
        OnRenderStatus onRenderFlagPrev;
        /// <summary>
        /// The same object as the entry in futureStones, because the click handler assigns its
        /// fields through the foreach variable, so moving it to a new cell also moves that preview
        /// entry.
        /// </summary>
        StoneData drawFutureData;
        
        ///用于保存评级结果
        private LinkedList<Grade> grades = new LinkedList<Grade>();
        StoneColors stoneColors = new StoneColors();
        /// <summary>
        /// A relative path, so it resolves against the process's working directory.
        /// </summary>
        string gradeFilename = "grade.dat";

        private Button myNew = new Button();
        private Button myFullScreen = new Button();
        private Button myExit = new Button();
        private Button myHelp = new Button();

        /// <summary>
        /// Before the first layout pass RenderSize is empty, so computeParamter gets a negative
        /// cell size here and clamps it to 10; myLayout places the children properly once a real
        /// size is known.
        /// </summary>
        public BoardDrawConnextV2(FiveStoneRule rule, Window fatherWin)
        {
            myRule = rule;
            myCoreData = new BoardData(rule);
            // Constructing the pinger starts its probe thread at once, and IsNetWorkConnected
            // reads false until the first successful reply.
            pinger = new PingNetWork();
            this.fatherWin = fatherWin;
            computeParamter();
            this.Background = Brushes.Gray;
            this.MouseLeftButtonDown += new MouseButtonEventHandler(MouseLeftButtonSelectProcess);
            // LayoutUpdated fires after every layout pass, so myLayout re-places the buttons and
            // browser hosts whenever the canvas is resized.
            this.LayoutUpdated += new EventHandler(myLayout);
            createButton();
            loadGrades();
            // WindowsFormsHost wraps the WinForms browser so it can sit as a child of this WPF
            // canvas.
            adHost2.Child = adBrowser2;
            this.Children.Add(adHost2);
            adBrowser2.Navigate("http://www.lineplay.example/fivestone/ad234.html");

            searchHost.Child = searchBrowser;
            this.Children.Add(searchHost);
            searchBrowser.Navigate("http://www.lineplay.example/fivestone/search-ad.html");
        }
        /// <summary>
        /// Starts at construction time, so no refresh can happen within the first 20 seconds.
        /// </summary>
        private DateTime lastFlushAdTime= DateTime.Now;

        PingNetWork pinger;
        System.Windows.Forms.WebBrowser searchBrowser = new System.Windows.Forms.WebBrowser();
        WindowsFormsHost searchHost = new WindowsFormsHost();
        System.Windows.Forms.WebBrowser adBrowser2 = new System.Windows.Forms.WebBrowser();
        WindowsFormsHost adHost2 = new WindowsFormsHost();
        /// <summary>
        /// Runs on every left click, before the mouse gate, and does nothing while the pinger
        /// reports no connection.
        /// </summary>
        private void flushAd()
        {
            if (!pinger.IsNetWorkConnected)
                return;
            DateTime now = DateTime.Now;
            Random ran = new Random();
            int randInt = ran.Next(20, 145);
            // The wait is randInt seconds: a draw of 20 waits 20 s, a draw of 144 waits 144 s. The delay is redrawn on every
            // click, and only the search panel is refreshed here.
            if ((now.Ticks - lastFlushAdTime.Ticks) > randInt * TimeSpan.TicksPerSecond)
            {
                lastFlushAdTime = now;
                searchBrowser.Refresh();
            }

        }



        /// <summary>
        /// Sorts descending by repeated extraction: each pass scans what is left for the largest
        /// grade, removes it and appends it to a new list, which then replaces the field. For
        /// example, [3, 7, 5] yields 7, then 5, then 3. The strict &lt; comparison keeps the
        /// earliest of equal grades first, and the cost is quadratic in the number of grades.
        /// </summary>
        private void sortGrades()
        {
            LinkedList<Grade> newGrades = new LinkedList<Grade>();
            while (true)
            {

                if (grades.Count == 0)
                {
                    grades = newGrades;
                    break;
                }
                Grade now = grades.First.Value;
                foreach (Grade i in grades)
                {
                    if (now.grade < i.grade)
                        now = i;
                }
                grades.Remove(now);
                newGrades.AddLast(now);
            }
            //降序排列
        }

       

        /// <summary>
        /// Each record is a 4-byte Int32 score followed by an 8-byte Int64 tick count. The loop
        /// reads until a read throws at end of stream, and the catch closes the reader and stream.
        /// An empty file therefore gives an empty list, and a trailing partial record, such as a
        /// score with no ticks, is dropped because the grade is added only after both reads
        /// succeed.
        /// </summary>
        private void loadGrades()
        {
            FileStream fs = new FileStream(gradeFilename, FileMode.OpenOrCreate, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fs);
            try
            {
                while (true)
                {
                    Grade grade = new Grade();
                    grade.grade = reader.ReadInt32();
                    grade.time = new DateTime(reader.ReadInt64());
                    grades.AddLast(grade);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                reader.Close();
                fs.Close();
            }
            sortGrades();
        }
        /// <summary>
        /// Writes every grade, in the list's current descending order, in the 12-byte layout that
        /// loadGrades reads, starting at the beginning of the file.
        /// </summary>
        private void saveGrades()
        {
            FileStream fs = new FileStream(gradeFilename, FileMode.OpenOrCreate, FileAccess.Write);
            BinaryWriter writer = new BinaryWriter(fs);
            foreach (Grade i in grades)
            {
                writer.Write(i.grade);
                writer.Write(i.time.Ticks);
            }
            writer.Close();
            fs.Close();
        }
        /// <summary>
        /// Only adds the buttons and wires their handlers; their sizes and positions are set in
        /// myLayout.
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
            myHelp.Click += new RoutedEventHandler(myHelpOnClick);
        }
        /// <summary>
        /// Only the board data is replaced; onRenderFlag keeps its current value.
        /// </summary>
        private void myNewOnClick(object sender, RoutedEventArgs e)
        {
            myCoreData = new BoardData (myRule);
            InvalidateVisual();
        }
        /// <summary>
        /// True while the parent window is in its normal bordered state.
        /// </summary>
        bool windowScreenMode = true;
        /// <summary>
        /// Toggles the parent between a borderless maximised window and a normal resizable one, and
        /// swaps the button caption to match.
        /// </summary>
        private void myFullScreenOnClick(object sender, RoutedEventArgs e)
        {
            if (windowScreenMode)
            {
                fatherWin.WindowState = WindowState.Maximized;
                fatherWin.WindowStyle = WindowStyle.None;
                fatherWin.ResizeMode = ResizeMode.NoResize;
                myFullScreen.Content = "还原";
                windowScreenMode = false;
            }
            else
            {
                fatherWin.WindowState = WindowState.Normal;
                fatherWin.WindowStyle = WindowStyle.SingleBorderWindow;
                fatherWin.ResizeMode = ResizeMode.CanResizeWithGrip;
                myFullScreen.Content = "全屏";
                windowScreenMode = true;

            }
          
        }
        /// <summary>
        /// Environment.Exit ends the process at once; grades are saved only when a game ends, never
        /// here.
        /// </summary>
        private void myExitOnClick(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }
        private void myHelpOnClick(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("希望您喜欢这个小游戏！\n左上的提示是将来出现的彩球的颜色和位置。其它就不用我说什么了吧！\n有什么改进意见请发邮件告诉我！谢谢.\n 如果您能够关注右下广告条中的内容,并点开看看，就是对作者的帮助！\n                                  lineplay 2009 10  \n                                  邮箱 ：lineplay@mail.example\n                                  主页 ：http://www.lineplay.example");
        }
        /// <summary>
        /// Skips layout when height + 20 exceeds width, e.g. a 600 by 590 canvas, because 610 &gt;
        /// 600. Everything in the side panel is placed in units of step2 below the preview grid.
        /// Buttons form two rows of two at by2 + 8.5·step2, with the left column at bx2 and the
        /// right at bx2 + 1.5·step2. Each button is 1.4·step2 wide, leaving a 0.1·step2 gap.
        /// </summary>
        private void myLayout(object sender, EventArgs e)
        {

            
            Size size = this.RenderSize;
            if (size.Height + 20 > this.RenderSize.Width)
                return;

            computeParamter();

            // 24 px buttons, capped at step2 so they shrink on small windows.
            double buttonHeight = 24;
            if (buttonHeight > step2)
                buttonHeight = step2;

            myNew.Width = step2 * 1.4;
            myNew.Height = buttonHeight;
            Canvas.SetLeft(myNew, bx2 + step2 * 1.5);
            Canvas.SetTop(myNew, by2 +step2 * 8.5);

            myFullScreen.Width = step2 * 1.4;
            myFullScreen.Height = buttonHeight;
            Canvas.SetLeft(myFullScreen, bx2);
            Canvas.SetTop(myFullScreen, by2 + step2 * 8.5);

            myExit.Width = step2 * 1.4;
            myExit.Height = buttonHeight;
            Canvas.SetLeft(myExit, bx2 + step2 * 1.5 );
            // The second row starts one button height plus 5 px below the first.
            Canvas.SetTop(myExit, by2 + step2 * 8.5 + myFullScreen.Height + 5);

            myHelp.Width = step2 * 1.4;
            myHelp.Height = buttonHeight;
            Canvas.SetLeft(myHelp, bx2);
            Canvas.SetTop(myHelp, by2 + step2 * 8.5 + myFullScreen.Height + 5);


            // The host starts at bx2 + 3·step2. When more than 250 px remain before ex it
            // stretches to ex; for example, with ex = 1000 and a left edge of 700, 1000 − 250 =
            // 750 > 700, so the width becomes 300. The top is offset by −75 so its bottom edge
            // lines up with the bottom of the second button row.
            double adWidth = 250.0;
            if (ex - adWidth > bx2 + step2 * 3)
                adWidth = ex - (bx2 + step2 * 3) - 0;
            adHost2.Width = adWidth;
            adHost2.Height = 75;
            Canvas.SetLeft(adHost2, bx2 + step2 * 3);
            Canvas.SetTop(adHost2, by2 + step2 * 8.5 + myFullScreen.Height * 2 + 5 - 75);

            // The search panel fills from 2 px left of bx2 to ex + 2, and from below the buttons
            // down to ey. The WinForms browser takes whole pixels, so its size is truncated to
            // int.
            searchBrowser.Width = (int)(ex - bx2 + 4);
            searchBrowser.Height = (int)(ey - (by2 + step2 * 8.5 + myFullScreen.Height * 2 + 5));
            searchHost.Width = ex - bx2 + 4;
            searchHost.Height = ey - (by2 + step2 * 8.5 + myFullScreen.Height * 2 + 5)+4;

            Canvas.SetLeft(searchHost, bx2 - 2);
            Canvas.SetTop(searchHost, by2 + step2 * 8.5 + myFullScreen.Height * 2 + 5);

        }

        private double step = 100;
        private double stoneRadius = 45;
        /// <summary>
        /// step is the smaller of the two per-cell sizes that fit the usable width and height, so
        /// the grid fits both ways, with a minimum of 10. For example, a 1000 by 600 canvas with a
        /// 9 by 9 rule gives usable sizes of 990 and 590, so step = 590 / 9 ≈ 65.6. stoneRadius ≈
        /// 32.8 − 6.0 = 26.8, step2 ≈ 32.8, and bx2 = 5 + 9·65.6 + 10 ≈ 605.
        /// </summary>
        private void computeParamter()
        {
            Size size = this.RenderSize;
            bx = 5;
            by = 5;
            ex = size.Width - bx;
            ey = size.Height - by;
            step = 100;
            if ((ex - bx) / myRule.Width > (ey - by) / myRule.Height)
                step = (ey - by) / myRule.Height;
            else
                step = (ex - bx) / myRule.Width;
            if (step < 10)
                step = 10;

            stoneRadius = step / 2 - step / 11;

            step2 = step / 2;
            bx2 = bx + myRule.Width * step + 10;
            by2 = by;
            stoneRadius2 = step2 / 2 - step2 / 16;

        }
        double ex = 100, ey = 100;
        /// <summary>
        /// Each branch repaints the whole frame from scratch: the background and lines first, then
        /// the stones on top. NoRenderMode draws nothing at all.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            #region 绘制棋盘

            if (onRenderFlag == OnRenderStatus.NoRenderMode)
                return;
            else if (onRenderFlag == OnRenderStatus.SelectMode)
            {
                computeParamter();
                drawBoard(dc);
                drawFutureStone(dc);
                // Stones flagged for deletion are hidden. drawStoneCreate then animates new stones
                // and clears their flags, so later frames draw them as static stones.
                drawAllStaticStone(dc,false);
                drawStoneCreate(dc);
                drawSelectStone(dc);
                drawGrade(dc);
            }
            else if (onRenderFlag == OnRenderStatus.MoveMode)
            {
                computeParamter();
                drawBoard(dc);
                drawFutureStone(dc);
                // Passing true keeps deletion-flagged stones visible while the moved stone
                // travels; the destination cell is skipped through isDest and drawn by the moving
                // animation instead.
                drawAllStaticStone(dc, true);
               
                // The mouse stays disabled until the move animation completes and MoveContinueMode
                // turns it back on.
                mouseCanUsed = false;
                drawStoneMove(dc);
                // Cleared only after drawStoneMove has read the destination's colour; from the
                // next frame on, the moved stone is drawn as a static stone.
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
                // drawStoneDelete also calls del(), so the flagged stones leave the data during
                // this render, after drawAllStaticStone has already skipped them.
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
                // The hint is drawn last so it sits above the board stones.
                drawFutureStoneHint(dc, drawFutureData.x, drawFutureData.y, drawFutureData.color);
                // One-shot mode: the next repaint returns to whatever mode was active before the
                // hint.
                onRenderFlag = onRenderFlagPrev;
            }

            #endregion
        }
        /// <summary>
        /// Completion handler for the move animation's clock. The repaint it requests animates
        /// removals and new stones and re-enables the mouse.
        /// </summary>
        private void stoneMoveCompleted(object sender, EventArgs e)
        {
            onRenderFlag = OnRenderStatus.MoveContinueMode;
            InvalidateVisual();
        }
        /// <summary>
        /// False from the start of a move animation until the MoveContinueMode frame is rendered.
        /// </summary>
        bool mouseCanUsed = true;
        /// <summary>
        /// A click on a filled preview slot is handled and returns before any board logic runs.
        /// Otherwise the board cell is checked in this order: a full board ends the game, then a
        /// stone under the cursor is selected, then tryMove attempts to move the selected stone to
        /// that cell.
        /// </summary>
        private void MouseLeftButtonSelectProcess(object sender, System.Windows.Input.MouseEventArgs e)
        {
            flushAd();
            if (!mouseCanUsed)
                return;
            int futurePosIndex = getPos2(e);
            // LinkedList has no indexer, so the loop counts its way to the slot's entry.
            if (futurePosIndex >= 0 && futurePosIndex < myCoreData.futureStones.Count)
            {
                int index = 0;
                foreach (StoneData iData in myCoreData.futureStones)
                {
                    if (index == futurePosIndex)
                    {
                        // If the entry's target cell is already occupied, createStone(1) supplies
                        // another position and the entry moves there; if it returns nothing, no
                        // hint is shown.
                        if (myCoreData.myCoreData[iData.x, iData.y] > 0)
                        {
                            LinkedList<StoneData> tempList = myCoreData.createStone(1);
                            if (tempList == null || tempList.Count == 0)
                                break;
                            LinkedListNode<StoneData> node= tempList.First; 
                            iData.x = node.Value.x;
                            iData.y = node.Value.y;
                        }
                        onRenderFlagPrev = onRenderFlag;
                        onRenderFlag = OnRenderStatus.DrawFutureMode;
                        drawFutureData = iData;
                        InvalidateVisual();
                        break;
                    }
                    index++;
                }
                return;
            }
            BoardPos pos = getPos(e);
            if (!myCoreData.isValid(pos.x, pos.y))
                return;
            // A board with no empty cells ends the game on the next board click. The score is
            // recorded with the current time, the list is re-sorted and saved in full, and a fresh
            // board replaces the old one.
            if (myCoreData.getEmptyCount() == 0)
            {
                Grade newGrade = new Grade();
                newGrade.grade = myCoreData.grade;
                newGrade.time = DateTime.Now;

                grades.AddLast(newGrade);
                sortGrades();
                saveGrades();
                MessageBox.Show("游戏结束！得分=" + myCoreData.grade);
                myCoreData = new BoardData(myRule);
                InvalidateVisual();
                return;
            }
            if (myCoreData.isStone(pos.x, pos.y))
            {
                myCoreData.selectX = pos.x;
                myCoreData.selectY = pos.y;
                onRenderFlag = OnRenderStatus.SelectMode;
                InvalidateVisual();
            }
            if (myCoreData.tryMove(pos.x, pos.y))
            {
                myCoreData.destX = pos.x;
                myCoreData.destY = pos.y;
                // New stones are added only when the move itself removes nothing. findDel then
                // runs again so the newly added stones can complete lines too.
                int findedCount = myCoreData.findDel(myRule.Del);
                if (findedCount <= 0)//找到任意方向同色连续的５个
                {
                    myCoreData.everyCreateStone();
                    myCoreData.findDel(myRule.Del);
                }
                // InvalidateVisual only schedules a render, so the game-over check below runs
                // before the move animation is shown.
                onRenderFlag = OnRenderStatus.MoveMode;
                InvalidateVisual();
                // The game also ends at once if this turn's new stones filled the board.
                if (myCoreData.getEmptyCount() == 0)
                {
                    Grade newGrade = new Grade();
                    newGrade.grade = myCoreData.grade;
                    newGrade.time = DateTime.Now;

                    grades.AddLast(newGrade);
                    sortGrades();
                    saveGrades();
                    MessageBox.Show("游戏结束！得分=" + myCoreData.grade);
                    myCoreData = new BoardData(myRule);
                    InvalidateVisual();
                    return;
                }
            }
        }
        /// <summary>
        /// Returns the preview slot under the cursor, or −1 for a click outside the grid or on an
        /// empty slot. Screen rows are counted from the bottom, matching drawFutureStone. For
        /// example, with EveryCreate = 3 and Future = 2, the top row's second column gives tempY =
        /// 1 and tempX = 1, so temp = 5 and the index is 4 when at least five entries exist. Bounds
        /// are inclusive, so a click on a shared line takes the later cell.
        /// </summary>
        private int getPos2(System.Windows.Input.MouseEventArgs e)
        {
            int futurePosIndex=-1;
            Point pos = e.GetPosition(this);
            double x = pos.X;
            double y = pos.Y;
            int tempX = -1;
            int tempY = -1;
            for (int i = 0; i < myRule.EveryCreate; i++)
            {
                if (x >= bx2 + step2 * i && x<=( bx2 + step2 * i+step2))
                    tempX = i;
            }
            for (int i = 0; i < myRule.Future; i++)
            {
                if (y >= by2 + step2 * i && y <= (by2 + step2 * i + step2))
                    tempY = myRule.Future - i - 1;
            }
            if (tempX >= 0 && tempY >= 0)
            {
                int temp = myRule.EveryCreate * tempY + tempX + 1;
                if (temp <= myCoreData.futureStones.Count)
                    futurePosIndex = temp - 1;

            }
            return futurePosIndex;
        }
        /// <summary>
        /// Bounds are strict, so a click exactly on a grid line yields −1 on that axis. The screen
        /// row is flipped, so data row 0 is the bottom row of the drawing.
        /// </summary>
        private BoardPos getPos(System.Windows.Input.MouseEventArgs e)
        {
            Point pos = e.GetPosition(this);
            double x = pos.X;
            double y = pos.Y;
            int tempX = -1;
            int tempY = -1;
            for (int i = 0; i < myCoreData.Width; i++)
            {
                if (x > bx + step * i && x < bx + step * i+step)
                    tempX = i;
            }
            for (int i = 0; i < myCoreData.Height; i++)
            {
                if (y > by + step * i && y < by + step * i+step)
                    tempY = myCoreData.Height - 1 - i;
            }
            BoardPos p = new BoardPos(tempX, tempY);
            return p;
        }
        /// <summary>
        /// Filling the whole render area with Background first erases the previous frame. Width + 1
        /// vertical and Height + 1 horizontal lines outline the cells.
        /// </summary>
        private void drawBoard(DrawingContext dc)
        {
            #region 使用底层线条绘制５子棋盘
            Rect board = new Rect(new Point(0, 0), this.RenderSize);
            dc.DrawRectangle(this.Background, null, board);
            Pen pen = new Pen(Brushes.Black, 2.2);
            for (int i = 0; i <= myRule.Height; i++)
            {
                Point start = new Point(bx, by + i * step);
                Point end = new Point(bx + myRule.Width * step , by + i * step);
                dc.DrawLine(pen, start, end);
            }
            for (int i = 0; i <= myRule.Width; i++)
            {
                Point start = new Point(bx + i * step, by);
                Point end = new Point(bx + i * step, by + myRule.Height  *step);
                dc.DrawLine(pen, start, end);
            }
            #endregion
        }

        /// <summary>
        /// The top 10 grades are listed beside the preview grid in list order, which is descending
        /// after sortGrades, at 4/5 of a half-cell apart.
        /// </summary>
        private void drawGrade(System.Windows.Media.DrawingContext dc)
        {
            // All text uses half of step2 as its font size; the three stats lines sit at 5.5, 6.5
            // and 7.5 half-cells below by2.
            FormattedText formattedText1 = new FormattedText("空格:" + myCoreData.emptyRatio() + "%", new System.Globalization.CultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), step2 / 2, Brushes.Black);
            FormattedText formattedText3 = new FormattedText("消去:" + myCoreData.totalDelete, new System.Globalization.CultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), step2 / 2, Brushes.Black);
            FormattedText formattedText3_1 = new FormattedText("得分:" + myCoreData.grade, new System.Globalization.CultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), step2 / 2, Brushes.Black);
            dc.DrawText(formattedText1, new Point(bx2 + 1, by2 + step2 * 5.5));
            dc.DrawText(formattedText3, new Point(bx2 + 1, by2 + step2 * 6.5));
            dc.DrawText(formattedText3_1, new Point(bx2 + 1, by2 + step2 * 7.5));
            int cou = 0;
            foreach (Grade iGrade in grades)
            {
                FormattedText atext = new FormattedText("  " + iGrade.grade + "   " + iGrade.time.ToShortDateString(), new System.Globalization.CultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), step2 / 2, Brushes.Black);
                dc.DrawText(atext, new Point(bx2 + step2 * 3 + 5, by2 + step2 * 4.0 / 5 * cou));
                cou++;
                if (cou == 10)
                    break;
            }
        }

        /// <summary>
        /// Draws only stones that no animation is handling: it skips empty cells (value 0), newly
        /// created cells, the selected stone and the move destination, and skips deletion-flagged
        /// cells unless drawDelete is true. Column i's centre is bx + step·i + step/2, and row j is
        /// flipped.
        /// </summary>
        private void drawAllStaticStone(DrawingContext dc,bool drawDelete)
        {
            #region 绘制静态的小球
            for (int i = 0; i < myCoreData.Width; i++)
            {
                for (int j = 0; j < myCoreData.Height; j++)
                {
                    if (myCoreData.myCoreData[i, j] != 0)
                    {
                        if (!drawDelete && myCoreData.delFlag[i, j])
                            continue;
                        if (myCoreData.createFlag[i, j])
                            continue;
                        if (myCoreData.isSelected(i, j))
                            continue;
                        if (myCoreData.isDest(i, j))
                            continue;
                        Point p = new Point(bx + step * i+step/2, by + step * (myCoreData.Height - 1 - j)+step/2);
                        dc.DrawEllipse(stoneColors.myColors[myCoreData.myCoreData[i, j]], null, p, stoneRadius, stoneRadius);
                    }
                }
            }
            #endregion 
        }
        /// <summary>
        /// Only the selected stone is drawn here: it bobs on a 6 px vertical path every 0.3 s,
        /// repeating forever until the next repaint replaces it.
        /// </summary>
        private void drawSelectStone(DrawingContext dc)
        {
            #region 如果有小球被选中　绘制上方移动小球
            if (!myCoreData.isSelectedStone())
                return;
            double firstMovetempX = bx + step * myCoreData.selectX + step/2;
            double firstMovetempY = by + step * (myCoreData.Height - 1 - myCoreData.selectY) +step/2;

            // Create a path to animate.
            PathGeometry animationPath = new PathGeometry();
            PathFigure pFigure = new PathFigure();
            pFigure.StartPoint = new Point(firstMovetempX, firstMovetempY + 3);
            LineSegment l1 = new LineSegment(new Point(firstMovetempX, firstMovetempY - 3), false);
            pFigure.Segments.Add(l1);
            animationPath.Figures.Add(pFigure);

            PointAnimationUsingPath pathAnimation = new PointAnimationUsingPath();
            pathAnimation.PathGeometry = animationPath;
            pathAnimation.Duration = TimeSpan.FromSeconds(0.3);
            pathAnimation.RepeatBehavior = RepeatBehavior.Forever;
            dc.DrawEllipse(stoneColors.myColors[myCoreData.myCoreData[myCoreData.selectX, myCoreData.selectY]], null, new Point(firstMovetempX + stoneRadius, firstMovetempY - stoneRadius), pathAnimation.CreateClock(), stoneRadius, null, stoneRadius,null);

            #endregion

        }

        /// <summary>
        /// Clears the path after starting the animation, so later renders don't replay it.
        /// </summary>
        private void drawStoneMove(DrawingContext dc)
        {
            #region 根据存储数据绘制小球移动，添加操作结束监听器
            drawStoneMove(dc, myCoreData.path);
            myCoreData.path = null;

            #endregion

        }

        /// <summary>
        /// Builds a polyline through the centre of each cell on the path and moves the stone along
        /// it at 0.024 s per step; for example, a 6-cell path has 5 segments and takes 0.12 s.
        /// Paths with fewer than 2 cells return without drawing. The stone's colour is read at
        /// destX, destY.
        /// </summary>
        private void drawStoneMove(DrawingContext dc,LinkedList<BoardPos> path)
        {
            #region 绘制小球从开始位置按路径移动到结束位置
            if (path == null || path.Count < 2)
                return;
            LinkedListNode<BoardPos> it = path.First;
            double firstMovetempX = bx + step * it.Value.x +step/2;
            double firstMovetempY = by + step * (myCoreData.Height-1 - it.Value.y) +step/2;

            // Create a path to animate.
            PathGeometry animationPath = new PathGeometry();
            PathFigure pFigure = new PathFigure();
            pFigure.StartPoint = new Point(firstMovetempX, firstMovetempY);
            int adds = 0;
            foreach (BoardPos i in path)
            {
                if (adds == 0)
                {
                    adds = 1;
                    continue;
                }
                double movetempX = bx + step * i.x+step/2;
                double movetempY = by + step * (myCoreData.Height-1 - i.y)+step/2;
                LineSegment l1 = new LineSegment(new Point(movetempX, movetempY), false);
                pFigure.Segments.Add(l1);
            }
            animationPath.Figures.Add(pFigure);

            PointAnimationUsingPath pathAnimation = new PointAnimationUsingPath();
            pathAnimation.PathGeometry = animationPath;
            pathAnimation.Duration = TimeSpan.FromSeconds((path.Count-1)*0.024);

            AnimationClock clock = pathAnimation.CreateClock();
            // This subscription is what moves the canvas on to MoveContinueMode.
            clock.Completed += stoneMoveCompleted;
            dc.DrawEllipse(stoneColors.myColors[myCoreData.myCoreData[myCoreData.destX, myCoreData.destY]], null, new Point(firstMovetempX + stoneRadius, firstMovetempY - stoneRadius), clock, stoneRadius, null, stoneRadius,null);


            #endregion 

        }
        /// <summary>
        /// Every flagged cell shrinks from stoneRadius to 0 over 0.25 s, then del() updates the
        /// data; the running animations keep their colour because it was passed in before the
        /// removal.
        /// </summary>
        private void drawStoneDelete(DrawingContext dc)
        {
            #region 绘制消去动画效果，并立即消去数据
            for (int i = 0; i < myCoreData.Width; i++)
            {
                for (int j = 0; j < myCoreData.Height; j++)
                {
                    if (myCoreData.delFlag[i, j])
                    {
                        drawStoneDelete(dc, i, j, myCoreData.myCoreData[i, j]);
                    }
                }
            }
            myCoreData.del();
            #endregion 

        }

        private void drawStoneDelete(DrawingContext dc, int x, int y, int color)
        {
            #region 绘制小球在给定位置消失的效果
            double movetempX = bx + step * x+step/2;
            double movetempY = by + step * (myCoreData.Height-1 - y)+step/2;

            DoubleAnimation animation1 = new DoubleAnimation();
            animation1.From = stoneRadius;
            animation1.To = 0;
            animation1.Duration = new Duration(TimeSpan.FromSeconds(0.25));

            // Two clocks from one animation drive the X and Y radii together, so the stone shrinks
            // as a circle.
            dc.DrawEllipse(stoneColors.myColors[color], null, new Point(movetempX, movetempY), null, stoneRadius, animation1.CreateClock(), stoneRadius,animation1.CreateClock());
            #endregion 
        }



        /// <summary>
        /// Clearing createFlag after drawing hands each new stone over to drawAllStaticStone on
        /// later frames.
        /// </summary>
        private void drawStoneCreate(DrawingContext dc)
        {
            #region 绘制新出现的小球，并使用动画效果
            for (int i = 0; i < myCoreData.Width; i++)
            {
                for (int j = 0; j < myCoreData.Height; j++)
                {
                    if (myCoreData.createFlag[i, j])
                    {
                        drawStoneCreate(dc, i, j, myCoreData.myCoreData[i, j]);
                        myCoreData.createFlag[i, j] = false ;
                    }
                }
            }
            #endregion 
        }
        /// <summary>
        /// Like drawStoneCreate, but AutoReverse makes it grow for 0.5 s and then shrink back to 0,
        /// so the hint disappears by itself.
        /// </summary>
        private void drawFutureStoneHint(DrawingContext dc, int x, int y, int color)
        {
            #region 绘制新出现的小球，并使用动画效果
            double movetempX = bx + step * x+step/2;
            double movetempY = by + step * (myCoreData.Height - 1 - y) + step/2;
            DoubleAnimation animation1 = new DoubleAnimation();
            animation1.From = 0;
            animation1.To = stoneRadius;
            animation1.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            animation1.AutoReverse = true;
            dc.DrawEllipse(stoneColors.myColors[color], null, new Point(movetempX, movetempY), null, stoneRadius, animation1.CreateClock(), stoneRadius, animation1.CreateClock());
            #endregion 
        }
        private void drawStoneCreate(DrawingContext dc, int x, int y,int color)
        {
            #region 绘制新出现的小球，并使用动画效果
            double movetempX = bx + step * x+step/2;
            double movetempY = by + step * (myCoreData.Height - 1 - y) + step/2;
            DoubleAnimation animation1 = new DoubleAnimation();
            animation1.From =0;
            animation1.To = stoneRadius;
            animation1.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            dc.DrawEllipse(stoneColors.myColors[color], null, new Point(movetempX, movetempY), null, stoneRadius, animation1.CreateClock(), stoneRadius, animation1.CreateClock());
            #endregion 
        }

        /// <summary>
        /// The locals shadow the fields with their half-scale counterparts, so the main grid's
        /// formulas draw a preview grid EveryCreate columns wide and Future rows tall.
        /// </summary>
        private void drawFutureStone(DrawingContext dc)
        {
            #region 设置将要出现的小球区域和将要出现的小球

            double step=this.step2;
            double bx=this.bx2;
            double by=this.by2;
            double radius= this.stoneRadius2;

            Pen pen = new Pen(Brushes.Black, 1.2);
            for (int i = 0; i <= myRule.EveryCreate; i++)
            {
                Point start = new Point(bx + i * step, by);
                Point end = new Point(bx + i * step, by + myRule.Future * step);
                dc.DrawLine(pen, start, end);
            }
            for (int i = 0; i <= myRule.Future; i++)
            {
                Point start = new Point(bx, by + i * step );
                Point end = new Point(bx + myRule.EveryCreate * step, by + i * step);
                dc.DrawLine(pen, start, end);
            }
            int countX = 0;
            // countY starts at 1, so entries fill the bottom row first, left to right, then move
            // up a row, matching getPos2's index order.
            int countY = 1;
            foreach (StoneData i in myCoreData.futureStones)
            {
                Point p = new Point(bx + step * countX+step/2, by + step * (myRule.Future - countY) +step/2);
                dc.DrawEllipse(stoneColors.myColors[i.color], null, p, radius, radius);
                countX++;
                if (countX == myRule.EveryCreate)
                {
                    countY++;
                    countX = 0;
                }
            }
            #endregion
        }
    }
}

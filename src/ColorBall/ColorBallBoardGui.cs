/*
 * Draws a ball board as a WPF canvas in three layouts, animates moves, new balls, removed balls,
 * the selected ball and hints, and turns mouse clicks into board positions. Goe draws the board
 * alone, Yuan adds copies of the opposite edge columns on both sides, and Dao adds copies of edge
 * columns and rows, so a ball near an edge is also drawn in the margins. Other code fills the
 * public myRenderData and calls InvalidateVisual; OnRender then draws according to
 * myRenderData.status, and the Completed events of the move, create and delete animations advance
 * that status and invalidate again, so one move plays as move, create, delete, static. Each render
 * and each click first recomputes cell size and origins from the current RenderSize into fields
 * shared by the Goe, Yuan and Dao methods. Clicks go out through the three delegates given to the
 * constructor and are ignored while a move animation plays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Globalization;

namespace ColorBall
{
    /// <summary>
    /// Board y grows upward: position y is drawn in pixel row Height - 1 - y counted from the top,
    /// and a cell centre lies at origin + step * index + step / 2 on each axis.
    /// </summary>
    class ColorBallBoardGui : Canvas
    {
        

        /// <summary>
        /// Supplies Width, Height, Type and Del; all layout math reads it at use time, so a rule
        /// set through setRule takes effect on the next render or click.
        /// </summary>
        ColorBallRule rule;

        /// <summary>
        /// Called with the board position of each accepted left click.
        /// </summary>
        BoardPositionReport report;
        /// <summary>
        /// Called with the position of each accepted right click on Yuan and Dao boards.
        /// </summary>
        BoardPositionReport tranformReport;
        /// <summary>
        /// Called with null once the last ball of a create animation has finished growing.
        /// </summary>
        BoardPositionReport createBallReport;

        /// <summary>
        /// Hint waiting to be drawn with its pulse animation; a render in the select or static
        /// state draws it once and then moves it into hadHintBalls.
        /// </summary>
        BallData hintBall = null;
        /// <summary>
        /// Hints already shown, drawn as small dots at a third of the ball radius until a move, a
        /// right-click shift, a new rule or an init render clears them.
        /// </summary>
        LinkedList<BallData> hadHintBalls = new LinkedList<BallData>();

        /// <summary>
        /// False while a move animation plays; both click handlers return early until the create or
        /// delete stage, or setRule, sets it back.
        /// </summary>
        bool mouseCanUsed = true;

        /// <summary>
        /// Pixel x and y of the top-left corner of the whole drawn grid, margins included;
        /// recomputed by computeParamters.
        /// </summary>
        double bx;
        double by;
        /// <summary>
        /// Cell edge in pixels; 100 only lasts until the first layout computation, which never lets
        /// it drop below 10.
        /// </summary>
        double step = 100;

        /// <summary>
        /// Drawn ball radius, kept at step / 2 * BALL_OF_STEP by each computeParamters variant.
        /// </summary>
        double ballRadius = 45;

        /// <summary>
        /// Together with the 10 pixels taken off each size dimension when fitting the grid, this
        /// leaves a 5 pixel gap on each side.
        /// </summary>
        private const double space = 5;//到left up边的距离

        /// <summary>
        /// Fill of the board cells proper; the Goe layout uses it for the whole control.
        /// </summary>
        Brush REAL_BOARD_BACKGROUND;//棋盘的背景
        /// <summary>
        /// Fill of the whole control behind the margin copies in the Yuan and Dao layouts.
        /// </summary>
        Brush VISUAL_BOARD_BACKGROUND;//棋盘的背景

        /// <summary>
        /// Seconds for a new ball to grow from radius 0 to full size.
        /// </summary>
        private const double CREATE_BALL_TIME = 0.25;
        /// <summary>
        /// Seconds for a removed ball to shrink to nothing.
        /// </summary>
        private const double DELETE_BALL_TIME = 0.3;
        /// <summary>
        /// Seconds per cell along a move path: a path of five cells has four steps and so lasts
        /// 0.18 seconds.
        /// </summary>
        private const double MOVE_BALL_TIME = 0.045;
        /// <summary>
        /// Seconds for one bounce of the selected ball; the bounce repeats forever.
        /// </summary>
        private const double SELECT_BALL_TIME = 0.45;

        /// <summary>
        /// Ball diameter as a fraction of step: with step 20 the radius is 10 * 0.87 = 8.7, leaving
        /// a gap to the grid lines.
        /// </summary>
        private const double BALL_OF_STEP = 0.87;

        /// <summary>
        /// Margin columns drawn on each side of a Dao board; computeParamtersDao overwrites the
        /// start value with Del - 1, capped at Width.
        /// </summary>
        private int visualModeXDao = 4;
        /// <summary>
        /// Pixel x of the left edge of the real Dao cells, that is bx plus the width of the left
        /// margin.
        /// </summary>
        private double realBxDao;//真实的位置(非可视部分)
        /// <summary>
        /// Margin rows above and below a Dao board, Del - 1 capped at Height.
        /// </summary>
        private int visualModeYDao = 4;
        /// <summary>
        /// Pixel y of the top edge of the real Dao cells.
        /// </summary>
        private double realByDao;

        /// <summary>
        /// Margin columns on each side of a Yuan board, Del - 1 capped at Width; Yuan boards have
        /// no margin rows.
        /// </summary>
        private int visualModeYuan = 4;
        /// <summary>
        /// Pixel x of the real Yuan cells; realByYuan is always set equal to by, since nothing is
        /// drawn above the board.
        /// </summary>
        private double realBxYuan;//真实的位置(非可视部分)
        private double realByYuan;

        /// <summary>
        /// Render state and ball sets written by the game code; OnRender reads and advances its
        /// status and replaces staticBalls as animations finish.
        /// </summary>
        public ColorBallRenderData myRenderData = new ColorBallRenderData();

        /// <summary>
        /// Maps a ball colour index to the brush it is drawn with.
        /// </summary>
        BallColors ballColors = new BallColors();


        /// <summary>
        /// Keeps the rule and the three report delegates, sets the two background brushes and hooks
        /// the mouse handlers; no layout is computed until the first render or click.
        /// </summary>
        public ColorBallBoardGui(ColorBallRule rule, BoardPositionReport report, BoardPositionReport report2, BoardPositionReport report3)
        {
            

            this.rule = rule;

            this.report = report;
            this.tranformReport = report2;
            this.createBallReport = report3;

            initConst();

            this.MouseLeftButtonDown += new MouseButtonEventHandler(MouseLeftButtonSelectProcess);
            this.MouseRightButtonDown += new MouseButtonEventHandler(MouseRightButtonSelectProcess);

            this.LayoutUpdated += new EventHandler(myLayout);
        }

        /// <summary>
        /// Hint markers belong to the old rule's board, so they are cleared, and clicks that an
        /// unfinished move blocked are let through again.
        /// </summary>
        public void setRule(ColorBallRule rule)
        {
            this.rule = rule;
            
            this.hadHintBalls.Clear();
            mouseCanUsed = true;
        }

        /// <summary>
        /// Queues a hint for the next render; a null ball is ignored. If the same cell is already
        /// among the shown hints, that entry is removed so the cell is not also drawn as a small
        /// dot under the pulse; only x and y are compared, not colour.
        /// </summary>
        public void hintDisplay(BallData ball)
        {
            if (ball == null) return;

            this.hintBall = ball;

            foreach (BallData b in hadHintBalls)
            {
                if (b != null && hintBall.x == b.x && hintBall.y == b.y)
                {
                    // The break right after Remove is needed, since going on enumerating a
                    // LinkedList after changing it throws.
                    hadHintBalls.Remove(b);
                    break;
                }
            }

            // Requests a render; the hint is drawn only in the select and static states, and waits
            // in hintBall until then.
            this.InvalidateVisual();
        }

        void myLayout(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// True when the static set holds one entry per cell, e.g. 81 balls on a 9 by 9 board; it
        /// counts entries and does not check that their cells differ.
        /// </summary>
        public bool isFull()
        {
            return myRenderData.staticBalls.Count == rule.Height * rule.Width;
        }

        /// <summary>
        /// Draws through myOnRender and falls back to myRenderData.backupBalls when nothing was
        /// drawn. An exception while drawing is caught and its stack trace written to a file in the
        /// working directory, so the error does not leave OnRender; ballCount then stays 0 and the
        /// backup balls are drawn in the current layout.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            int ballCount = 0;

            try
            {
                ballCount = myOnRender(dc);
            }
            catch (Exception erre)
            {
                String s = erre.StackTrace;

                FileStream fs = new FileStream("ty_error.txt", FileMode.OpenOrCreate, FileAccess.Write);

                // BinaryWriter writes the string with a length prefix, not as plain text.
                BinaryWriter bw = new BinaryWriter(fs);

                //写入内容
                bw.Write(s);

                //清理缓冲区、关闭流
                bw.Close();
                fs.Close();
            }

            // Zero also results from a state that drew no balls, such as an empty static board, so
            // the backup set is drawn then as well; the early returns of myOnRender give 1 and
            // skip this.
            if (ballCount <= 0)
            {
                drawStaticBalls(dc, myRenderData.backupBalls);
            }
        }

        /// <summary>
        /// Returns the number of balls drawn, or 1 when drawing is skipped. Layout is recomputed
        /// and the board drawn before any ball, so every ball method below sees the current step
        /// and origins.
        /// </summary>
        private int myOnRender(DrawingContext dc)
        {
            if (myRenderData.status == OnRenderStatus.NoRenderMode)
            {
                return 1;
            }

            // Skips drawing while width plus height is under 30 pixels, as before the first layout
            // pass; returning 1 also keeps OnRender from drawing the backup balls.
            if (this.RenderSize.Width + this.RenderSize.Height < 30) return 1;

            computeParamters();
            drawBoard(dc);

            int ballCount = 0;//显示的球的个数

            switch (myRenderData.status)
            {
                // The initial balls grow in; the same queue object becomes staticBalls and the
                // state moves on at once, so the next render draws them statically while the
                // growth clock still fires ballCreatedCompleted later.
                case OnRenderStatus.InitMode:
                    this.drawBallCreate(dc, myRenderData.initModeCreateBall);
                    ballCount += myRenderData.initModeCreateBall.Count;

                    myRenderData.staticBalls = myRenderData.initModeCreateBall;
                    myRenderData.status = OnRenderStatus.StaticMode;

                    // Hints from an earlier game are dropped.
                    hadHintBalls.Clear();
                    break;
                // Draws the unselected balls, the bouncing selected ball when its position is
                // valid for the rule, and the hints.
                case OnRenderStatus.SelectMode:
                    drawStaticBalls(dc, myRenderData.selectModeStaticBalls);
                    ballCount += myRenderData.selectModeStaticBalls.Count;
                    if (myRenderData.selectModeSelectBall.isValid(rule))//有选中的球
                    {
                        drawSelectBall(dc, myRenderData.selectModeSelectBall);
                        ballCount += 1;
                    }
                    drawHintBall(dc, hintBall, hadHintBalls);//显示提示出来的球
                    // After one render the hint becomes a shown hint, so later renders draw it as
                    // a small dot instead of restarting the pulse.
                    if (hintBall != null)
                    {
                        hadHintBalls.AddLast(hintBall);
                        hintBall = null;
                    }

                    // A selected ball is added to staticBalls so that isFull counts it and later
                    // static renders still draw it; with none selected nothing is added.
                    myRenderData.staticBalls = new Queue<BallData>();
                    foreach (BallData b in myRenderData.selectModeStaticBalls)
                    {
                        myRenderData.staticBalls.Enqueue(b);
                    }
                    if (myRenderData.selectModeSelectBall.isValid(rule))
                        myRenderData.staticBalls.Enqueue(myRenderData.selectModeSelectBall);

                    // Game over is shown when the selected ball and the rest together fill every
                    // cell.
                    if (isFull())
                    {
                        this.drawGameOver(dc);
                    }
                    break;
                // Shown hints are dropped because the board is changing. The staying balls are
                // drawn and the moving ball animates along mmMovePath; that animation's Completed
                // event calls ballMoveCompleted, which picks the next state.
                case OnRenderStatus.MoveMode:
                    this.hadHintBalls.Clear();

                    drawStaticBalls(dc, myRenderData.mmBallsBeforeMove);
                    ballCount += myRenderData.mmBallsBeforeMove.Count;
                    this.drawBallMove(dc, myRenderData.mmMovePath, myRenderData.mmMoveBallColor);



                    mouseCanUsed = false;
                    //后面是球动画过程顺序执行[分两个阶段，定义状态OnRenderStatus.MoveContinueModePhase1Create，OnRenderStatus.MoveContinueModePhase2Delete,分别绘制创建和删除的球，在动画结束回调中迁移状态，回调函数是InvalidateVisual()，以便在OnRender的时候调用这些绘制函数]
                    break;
                // The moved ball is added at the last path cell so it stays drawn, the new balls
                // grow in, and clicks come back. With removals pending the state moves to
                // Phase2Delete, which ballCreatedCompleted renders when the growth ends; otherwise
                // the static set is built at once.
                case OnRenderStatus.MoveContinueModePhase1Create:
                    // Relies on mmMovePath still holding the path of the move; it is cleared
                    // further down in this case.
                    myRenderData.mmBallsBeforeMove.Enqueue(new BallData(myRenderData.mmMovePath.Last.Value.x, myRenderData.mmMovePath.Last.Value.y, myRenderData.mmMoveBallColor));
                    drawStaticBalls(dc, myRenderData.mmBallsBeforeMove);
                    ballCount += myRenderData.mmBallsBeforeMove.Count;
                    drawBallCreate(dc, myRenderData.mmBallsCreate);
                    ballCount += myRenderData.mmBallsCreate.Count;
                    myRenderData.mmMovePath.Clear();
                    mouseCanUsed = true;
                    if (myRenderData.mmBallsDel.Count > 0)
                    {
                        myRenderData.status = OnRenderStatus.MoveContinueModePhase2Delete;
                    }
                    else
                    {
                        // staticBalls becomes the same queue object as mmBallsBeforeMove, so the
                        // new balls appended next go into both.
                        myRenderData.staticBalls = myRenderData.mmBallsBeforeMove;
                        foreach (BallData b in myRenderData.mmBallsCreate)
                        {
                            myRenderData.staticBalls.Enqueue(b);
                        }
                        myRenderData.status = OnRenderStatus.StaticMode;
                    }


                    break;
                // The removed balls shrink while the board after the move, plus each new ball not
                // itself removed, becomes the static set. Example: new balls A and B with B among
                // mmBallsDel leaves only A appended. The state is set to StaticMode here, so the
                // next render shows the result without the shrinking balls.
                case OnRenderStatus.MoveContinueModePhase2Delete:
                    this.drawBallDelete(dc, myRenderData.mmBallsDel);
                    // Assigns the same queue object, so the appended new balls also land in
                    // mmBallsAfterMoveNoCreate.
                    myRenderData.staticBalls = myRenderData.mmBallsAfterMoveNoCreate;
                    foreach (BallData b in myRenderData.mmBallsCreate)
                    {
                        bool shouldCreate = true;
                        foreach (BallData d in myRenderData.mmBallsDel)
                        {
                            if (d.equals(b))
                            {
                                shouldCreate = false;
                            }
                        }
                        if (shouldCreate)
                        {
                            myRenderData.staticBalls.Enqueue(b);
                        }
                    }
                    // The shrinking ellipses from drawBallDelete are the only images of the
                    // removed balls, since the static set drawn here no longer holds them.
                    drawStaticBalls(dc, myRenderData.staticBalls);
                    ballCount += myRenderData.staticBalls.Count;
                    mouseCanUsed = true;
                    myRenderData.mmMovePath.Clear();
                    myRenderData.status = OnRenderStatus.StaticMode;
                    break;
                // Plain board: static balls, hints, and the game-over text when every cell is
                // filled.
                case OnRenderStatus.StaticMode:
                    drawStaticBalls(dc, myRenderData.staticBalls);
                    ballCount += myRenderData.staticBalls.Count;
                    drawHintBall(dc, hintBall, hadHintBalls);//显示提示出来的球
                    if (hintBall != null)
                    {
                        hadHintBalls.AddLast(hintBall);
                        hintBall = null;
                    }

                    if (isFull())
                    {
                        this.drawGameOver(dc);
                    }
                    break;

                case OnRenderStatus.NoRenderMode:
                    drawStaticBalls(dc, myRenderData.staticBalls);
                    ballCount += myRenderData.staticBalls.Count;
                    drawHintBall(dc, hintBall, hadHintBalls);//显示提示出来的球
                    if (hintBall != null)
                    {
                        hadHintBalls.AddLast(hintBall);
                        hintBall = null;
                    }

                    if (isFull())
                    {
                        this.drawGameOver(dc);
                    }
                    break;

            }// end switch
            return ballCount;
        }


        /// <summary>
        /// Runs when the move animation ends and picks the next stage: create when new balls wait,
        /// else delete when balls are to be removed, else static. The move drawers hook it to one
        /// clock only, so it runs once per move.
        /// </summary>
        void ballMoveCompleted(object sender, EventArgs e)
        {
            if (myRenderData.mmBallsCreate.Count > 0)//创建的球
            {

                myRenderData.status = OnRenderStatus.MoveContinueModePhase1Create;

            }
            else
            {
                if (myRenderData.mmBallsDel.Count > 0)
                {
                    myRenderData.status = OnRenderStatus.MoveContinueModePhase2Delete;
                }
                else
                {
                    myRenderData.status = OnRenderStatus.StaticMode;
                }
            }

            this.InvalidateVisual();
        }

        /// <summary>
        /// Hooked only to the clock of the last new ball, so it runs once per batch; it goes on to
        /// the delete stage if removals are pending, asks for a render, then calls createBallReport
        /// with null.
        /// </summary>
        void ballCreatedCompleted(object sender, EventArgs e)
        {
            if (myRenderData.mmBallsDel.Count > 0)
            {
                myRenderData.status = OnRenderStatus.MoveContinueModePhase2Delete;
            }
            else
            {
                myRenderData.status = OnRenderStatus.StaticMode;
            }

            this.InvalidateVisual();

            createBallReport(null);
        }

        /// <summary>
        /// Hooked by the Yuan and Goe delete drawers to their last ball's clock; it ends the
        /// sequence in the static state and lets clicks through.
        /// </summary>
        void ballDeleteCompleted(object sender, EventArgs e)
        {
            myRenderData.status = OnRenderStatus.StaticMode;
            mouseCanUsed = true;
            this.InvalidateVisual();
        }


        /// <summary>
        /// Right clicks are ignored on Goe boards. Parameters are recomputed first because getPos
        /// reads step and the origins, which may be stale if the control was resized after the last
        /// render. A click outside every cell gives null and is dropped.
        /// </summary>
        void MouseRightButtonSelectProcess(object sender, MouseEventArgs e)
        {
            if (!mouseCanUsed) return;
            if (rule.Type == ColorBallType.Goe) return;
            this.computeParamters();

            BoardPosition pos = this.getPos(e);
            if (pos == null) return;

            // A shift moves the board, so the old hint markers are dropped.
            hadHintBalls.Clear();
            tranformReport(pos);
            return;
        }

        /// <summary>
        /// Same checks as the right click, but on every board type; the clicked position goes to
        /// report.
        /// </summary>
        void MouseLeftButtonSelectProcess(object sender, MouseEventArgs e)
        {
           
            if (!mouseCanUsed) return;

            this.computeParamters();

            BoardPosition pos = this.getPos(e);
            if (pos == null) return;

            report(pos);
            return;
        }

        /// <summary>
        /// Each dispatcher from here on switches on rule.Type to its Goe, Yuan or Dao variant; a
        /// type outside those three draws nothing, and getPos returns null for it.
        /// </summary>
        void computeParamters()
        {
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    computeParamtersGoe();
                    break;
                case ColorBallType.Yuan:
                    computeParamtersYuan();
                    break;
                case ColorBallType.Dao:
                    computeParamtersDao();
                    break;
            }
        }

        void drawBoard(DrawingContext dc)
        {
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    drawBoardGoe(dc);
                    break;
                case ColorBallType.Yuan:
                    drawBoardYuan(dc);
                    break;
                case ColorBallType.Dao:
                    drawBoardDao(dc);
                    break;
            }
        }

        void drawStaticBalls(DrawingContext dc, Queue<BallData> balls)
        {
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    drawStaticBallsGoe(dc, balls);
                    break;
                case ColorBallType.Yuan:
                    drawStaticBallsYuan(dc, balls);
                    break;
                case ColorBallType.Dao:
                    drawStaticBallsDao(dc, balls);
                    break;
            }
        }

        void drawHintBall(DrawingContext dc, BallData ball, LinkedList<BallData> hadHintBalls)
        {
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    drawHintBallGoe(dc, ball, hadHintBalls);
                    break;
                case ColorBallType.Yuan:
                    drawHintBallYuan(dc, ball, hadHintBalls);
                    break;
                case ColorBallType.Dao:
                    drawHintBallDao(dc, ball, hadHintBalls);
                    break;
            }
        }

        void drawSelectBall(DrawingContext dc, BallData ball)
        {
            if (!ball.isValid(rule)) return;
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    drawSelectBallGoe(dc, ball);
                    break;
                case ColorBallType.Yuan:
                    drawSelectBallYuan(dc, ball);
                    break;
                case ColorBallType.Dao:
                    drawSelectBallDao(dc, ball);
                    break;
            }
        }

        void drawBallMove(DrawingContext dc, LinkedList<BoardPosition> path, byte color)
        {
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    drawBallMoveGoe(dc, path, color);
                    break;
                case ColorBallType.Yuan:
                    drawBallMoveYuan(dc, path, color);
                    break;
                case ColorBallType.Dao:
                    drawBallMoveDao(dc, path, color);
                    break;
            }
        }

        void drawBallDelete(DrawingContext dc, Queue<BallData> balls)
        {
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    drawBallDeleteGoe(dc, balls);
                    break;
                case ColorBallType.Yuan:
                    drawBallDeleteYuan(dc, balls);
                    break;
                case ColorBallType.Dao:
                    drawBallDeleteDao(dc, balls);
                    break;
            }
        }

        void drawBallCreate(DrawingContext dc, Queue<BallData> balls)
        {
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    drawBallCreateGoe(dc, balls);
                    break;
                case ColorBallType.Yuan:
                    drawBallCreateYuan(dc, balls);
                    break;
                case ColorBallType.Dao:
                    drawBallCreateDao(dc, balls);
                    break;
            }
        }

        /// <summary>
        /// Text size follows the control: at 520 pixels wide the font is 40 and the text starts at
        /// x 130, two fifths of the way down. A control under 10 pixels on either side skips it.
        /// </summary>
        void drawGameOver(DrawingContext dc)
        {
            if (this.RenderSize.Width < 10 || this.RenderSize.Height < 10) return;

            FormattedText txt = new FormattedText(" GAME OVER",
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    this.RenderSize.Width / 13, Brushes.Red);
            dc.DrawText(txt, new Point(this.RenderSize.Width / 4, this.RenderSize.Height / 5 * 2));
        }

        BoardPosition getPos(MouseEventArgs e)
        {
            switch (rule.Type)
            {
                case ColorBallType.Goe:
                    return getPosGoe(e);
                case ColorBallType.Yuan:
                    return getPosYuan(e);
                case ColorBallType.Dao:
                    return getPosDao(e);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Draws one bouncing ball around pixel point p: its centre moves along a short vertical
        /// line from r/9 below p to r/9 above it, while the horizontal radius swings from 0.92r to
        /// 1.03r and the vertical from 1.1r to 0.9r, all with period SELECT_BALL_TIME and repeating
        /// forever. The path and From/To values of the clocks drive the centre and radii.
        /// </summary>
        void drawSelect(DrawingContext dc, System.Windows.Point p, byte color)
        {
            double x = p.X;
            double y = p.Y;

            PathGeometry pp = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(x, y + ballRadius / 9);
            LineSegment seg1 = new LineSegment(new Point(x, y - ballRadius / 9), false);
            pf.Segments.Add(seg1);
            pp.Figures.Add(pf);

            PointAnimationUsingPath animation = new PointAnimationUsingPath();
            animation.PathGeometry = pp;
            animation.Duration = TimeSpan.FromSeconds(SELECT_BALL_TIME);
            animation.RepeatBehavior = RepeatBehavior.Forever;

            DoubleAnimation sizeAnimation1 = new DoubleAnimation();
            sizeAnimation1.From = ballRadius / 10.0 * 9.2;
            sizeAnimation1.To = ballRadius / 10.0 * 10.3;
            sizeAnimation1.Duration = new Duration(TimeSpan.FromSeconds(SELECT_BALL_TIME));
            sizeAnimation1.RepeatBehavior = RepeatBehavior.Forever;
            DoubleAnimation sizeAnimation2 = new DoubleAnimation();
            sizeAnimation2.From = ballRadius / 10.0 * 11;
            sizeAnimation2.To = ballRadius / 10.0 * 9;
            sizeAnimation2.Duration = new Duration(TimeSpan.FromSeconds(SELECT_BALL_TIME));
            sizeAnimation2.RepeatBehavior = RepeatBehavior.Forever;

            dc.DrawEllipse(ballColors.myColors[color], null, new Point(x + ballRadius, y - ballRadius), animation.CreateClock(),
                                   ballRadius, sizeAnimation1.CreateClock(),
                                   ballRadius, sizeAnimation2.CreateClock());
        }


        /// <summary>
        /// Treats two pixel points as neighbouring cells when their Manhattan distance lies between
        /// 0.8 and 1.2 steps. Centres one cell apart are exactly one step apart and pass; the same
        /// centre (0) or a diagonal or two-cell gap (2 steps) fails.
        /// </summary>
        bool adjacent(Point p1, Point p2)
        {
            double dx = Math.Abs(p1.X - p2.X);
            double dy = Math.Abs(p1.Y - p2.Y);
            if (dx + dy > step * 0.8 && dx + dy < 1.2 * step)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Animates one ball image along pixel points joined by straight segments, MOVE_BALL_TIME
        /// per segment. Only the call with isFirstPath hooks ballMoveCompleted, so when several
        /// images move together the state advances once. Fewer than two points draws nothing.
        /// </summary>
        void drawMovePath(DrawingContext dc, LinkedList<Point> path, byte color, bool isFirstPath)
        {
            if (path == null || path.Count < 2) return;

            LinkedListNode<Point> n = path.First;
            double x = n.Value.X;
            double y = n.Value.Y;


            PathGeometry pg = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(x, y);
            int i = 0;
            foreach (Point p in path)
            {
                if (i > 0)
                {
                    // The segments only guide the animation and the geometry is never drawn, so
                    // stroking is off.
                    LineSegment seg1 = new LineSegment(p, false);
                    pf.Segments.Add(seg1);
                }
                i = i + 1;
            }
            pg.Figures.Add(pf);

            PointAnimationUsingPath animation = new PointAnimationUsingPath();
            animation.PathGeometry = pg;
            animation.Duration = TimeSpan.FromSeconds((path.Count - 1) * MOVE_BALL_TIME);
            AnimationClock watch = animation.CreateClock();
            if (isFirstPath) watch.Completed += new EventHandler(ballMoveCompleted);

            dc.DrawEllipse(ballColors.myColors[color], null, new Point(x + ballRadius, y - ballRadius), watch,
                                    ballRadius, null, ballRadius, null);
        }

        /// <summary>
        /// Sets the brushes read by the three board drawers.
        /// </summary>
        void initConst()
        {
            REAL_BOARD_BACKGROUND = Brushes.DarkGray;
            VISUAL_BOARD_BACKGROUND = Brushes.NavajoWhite;

            


        }
        /// <summary>
        /// Fits the Dao grid, Width + 2m columns by Height + 2m rows with m the margin, into
        /// RenderSize less 10 pixels, taking step from the tighter dimension and centring the grid
        /// in the other. Example: a 9 by 9 board with Del 5 gives m 4 and 17 cells each way; in a
        /// 350 by 350 control both ratios are 340 / 17 = 20, the else branch sets step 20, bx = by
        /// = 5, real origin 85 and radius 8.7.
        /// </summary>
        void computeParamtersDao()
        {
            Size size = this.RenderSize;


            // The margin holds Del - 1 copied columns but never more than the board itself: Del 5
            // on a board 3 wide gives 3.
            this.visualModeXDao = rule.Del - 1;
            if (rule.Width < visualModeXDao)
            {
                visualModeXDao = rule.Width;
            }
            this.visualModeYDao = rule.Del - 1;
            if (rule.Height < visualModeYDao)
            {
                visualModeYDao = rule.Height;
            }
            if ((size.Width - 10) / (rule.Width + visualModeXDao * 2) > (size.Height - 10) / (rule.Height + visualModeYDao * 2))
            {
                step = (size.Height - 10) / (rule.Height + visualModeYDao * 2);
                bx = space + (size.Width - 10 - step * (rule.Width + visualModeXDao * 2)) / 2;
                by = space;
            }
            else
            {
                step = (size.Width - 10) / (rule.Width + visualModeXDao * 2);
                by = space + (size.Height - 10 - step * (rule.Height + visualModeYDao * 2)) / 2;
                bx = space;
            }

            // The 10 pixel floor keeps cells usable in a tiny control, though the grid then no
            // longer fits inside it.
            if (step < 10) step = 10;

            realByDao = by + step * visualModeYDao;
            realBxDao = bx + step * visualModeXDao;
            ballRadius = (step / 2) * BALL_OF_STEP;
        }

        /// <summary>
        /// Fills the whole control with the margin colour, covers the real cells with their own
        /// colour, then draws lines over the full extended grid: Height + 2m + 1 horizontal and
        /// Width + 2m + 1 vertical.
        /// </summary>
        void drawBoardDao(DrawingContext dc)
        {
            //绘制背景
            Rect backRect = new Rect(new Point(0, 0), this.RenderSize);
            dc.DrawRectangle(VISUAL_BOARD_BACKGROUND, null, backRect);

            //绘制真实部分的背景
            Size realBodySize = new Size();
            realBodySize.Width = step * rule.Width;
            realBodySize.Height = step * rule.Height;
            Rect realBodyRect = new Rect(new Point(bx + visualModeXDao * step, by + visualModeYDao * step), realBodySize);
            dc.DrawRectangle(REAL_BOARD_BACKGROUND, null, realBodyRect);

            //绘制棋盘
            Pen pen = new Pen(Brushes.Black, 2.2);//画笔
            for (int i = 0; i <= rule.Height + visualModeYDao * 2; ++i)//横
            {
                Point p1 = new Point(bx, by + i * step);
                Point p2 = new Point(bx + (rule.Width + visualModeXDao * 2) * step, by + i * step);
                dc.DrawLine(pen, p1, p2);
            }
            for (int i = 0; i <= rule.Width + visualModeXDao * 2; ++i)//竖
            {
                Point p1 = new Point(bx + i * step, by);
                Point p2 = new Point(bx + i * step, by + (rule.Height + visualModeYDao * 2) * step);
                dc.DrawLine(pen, p1, p2);
            }
        }

        /// <summary>
        /// Draws each ball at its real cell and again at each margin copy from getVisualPointsDao;
        /// on a 9 by 9 board with m 4 the top-left cell is drawn four times: itself, to the right,
        /// below and diagonally.
        /// </summary>
        void drawStaticBallsDao(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null) return;

            foreach (BallData ball in balls)
            {
                Point center = new Point(realBxDao + step * ball.x + step / 2, realByDao + step * (rule.Height - 1 - ball.y) + step / 2);
                dc.DrawEllipse(ballColors.myColors[ball.color], null, center, ballRadius, ballRadius);
                Queue<Point> pointss = getVisualPointsDao(center);
                foreach (Point pp in pointss)
                {
                    dc.DrawEllipse(ballColors.myColors[ball.color], null, pp, ballRadius, ballRadius);
                }
            }
        }
        /// <summary>
        /// Draws each shown hint as a dot of a third the radius at its cell and margin copies,
        /// then, for a new hint, a ball at the cell and each copy that grows from a third to full
        /// radius in half a second and shrinks back.
        /// </summary>
        void drawHintBallDao(DrawingContext dc, BallData ball, LinkedList<BallData> hadHintBalls)
        {
            foreach (BallData b in hadHintBalls)
            {
                Point center = new Point(realBxDao + step * b.x + step / 2, realByDao + step * (rule.Height - 1 - b.y) + step / 2);

                dc.DrawEllipse(ballColors.myColors[b.color], null, center, ballRadius / 3, ballRadius / 3);
                Queue<Point> pointss = getVisualPointsDao(center);
                foreach (Point pp in pointss)
                {
                    dc.DrawEllipse(ballColors.myColors[b.color], null, pp, ballRadius / 3, ballRadius / 3);
                }
            }
            if (ball == null) return;
            double x = realBxDao + step * ball.x + step / 2;
            double y = realByDao + step * (rule.Height - 1 - ball.y) + step / 2;
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = ballRadius / 3;
            animation.To = ballRadius;
            animation.Duration = new Duration(TimeSpan.FromSeconds(.5));
            animation.AutoReverse = true;
            dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                           ballRadius, animation.CreateClock(),
                           ballRadius, animation.CreateClock());

            Queue<Point> points = getVisualPointsDao(new Point(x, y));
            foreach (Point p in points)
            {
                dc.DrawEllipse(ballColors.myColors[ball.color], null, p, null,
                               ballRadius, animation.CreateClock(),
                               ballRadius, animation.CreateClock());
            }
        }

        /// <summary>
        /// Bounces the selected ball at its real cell and at each margin copy, each with its own
        /// clocks.
        /// </summary>
        void drawSelectBallDao(DrawingContext dc, BallData ball)
        {
            if (ball == null) return;
            if (!ball.isValid(rule)) return;

            double x = realBxDao + step * ball.x + step / 2;
            double y = realByDao + step * (rule.Height - 1 - ball.y) + step / 2;

            drawSelect(dc, new Point(x, y), ball.color);

            Queue<Point> points = getVisualPointsDao(new Point(x, y));
            foreach (Point p in points)
            {
                drawSelect(dc, p, ball.color);
            }
        }

        /// <summary>
        /// Animates each image of the moving ball, so copies in the margins move too. Each path
        /// cell becomes its list of pixel images; starting from each image of the first cell, a
        /// chain takes at each later cell the first image one step from its current point, and that
        /// image is removed so no two chains share it. Chains that matched every cell are drawn,
        /// shorter ones are dropped. Returns whether any chain was drawn.
        /// </summary>
        bool drawBallMoveDaoNew(DrawingContext dc, LinkedList<BoardPosition> path, byte color)
        {
            if (path == null || path.Count < 2) return false;

            bool isReallyPath = false;

            LinkedList<PositionPoints> paths = new LinkedList<PositionPoints>();
            foreach (BoardPosition pp in path)
            {
                PositionPoints ppts = new PositionPoints();
                ppts.pos = pp;
                ppts.points = positionToPointsDao(pp);
                paths.AddLast(ppts);
            }
            PositionPoints head = paths.First.Value;
            paths.RemoveFirst();

            // On a board 9 wide, a step from x 0 to x 8 in one row has real centres eight steps
            // apart, but the real image of x 0 lies next to the left margin image of x 8, so a
            // chain follows the wrap.
            foreach (Point p in head.points)//第一步
            {
                LinkedList<Point> movePath = new LinkedList<Point>();
                movePath.AddFirst(p);

                Point currentPoint = p;
                foreach (PositionPoints pps in paths)//每次创建位置近邻的另外一个点
                {
                    foreach (Point pt in pps.points)
                    {
                        if (adjacent(pt, currentPoint))
                        {
                            movePath.AddLast(pt);
                            // Removing inside the foreach is followed at once by break, so
                            // enumeration does not go on over the changed list.
                            pps.points.Remove(pt);
                            currentPoint = pt;
                            break;
                        }
                    }
                    // The count reaches path.Count only after the last cell is matched, and only
                    // if every earlier cell was matched too.
                    if (movePath.Count == path.Count)//构成了一个新的球要走的路
                    {
                        if (!isReallyPath)
                        {
                            drawMovePath(dc, movePath, color, true);
                            isReallyPath = true;
                        }
                        else
                        {
                            drawMovePath(dc, movePath, color, false);
                        }
                    }
                }//end second foreach
            }//end first foreach

           
            return isReallyPath;
        }
        /// <summary>
        /// Lists the real pixel centre of a cell first, then its margin copies; a null position
        /// gives an empty list.
        /// </summary>
        private LinkedList<Point> positionToPointsDao(BoardPosition bp)
        {
            LinkedList<Point> points = new LinkedList<Point>();

            if (bp == null) return points;

            double x = realBxDao + step * bp.x + step / 2;
            double y = realByDao + step * (rule.Height - 1 - bp.y) + step / 2;
            Point p = new Point(x, y);
            points.AddFirst(p);

            Queue<Point> vps = getVisualPointsDao(p);
            foreach (Point vp in vps)
            {
                points.AddLast(vp);
            }

            return points;
        }

        /// <summary>
        /// Falls back to a single ball moving between real centres when no image chain could be
        /// built.
        /// </summary>
        void drawBallMoveDao(DrawingContext dc, LinkedList<BoardPosition> path, byte color)
        {
            if (!drawBallMoveDaoNew(dc, path, color))
            {
                drawBallMoveDaoOld(dc, path, color);
            }
        }

        /// <summary>
        /// Moves one ball through the real cell centres only, so a step across the wrap is animated
        /// straight across the board; its clock always hooks ballMoveCompleted.
        /// </summary>
        void drawBallMoveDaoOld(DrawingContext dc, LinkedList<BoardPosition> path, byte color)
        {
            if (path == null || path.Count < 2) return;

            LinkedListNode<BoardPosition> n = path.First;
            double x = realBxDao + step * n.Value.x + step / 2;
            double y = realByDao + step * (rule.Height - 1 - n.Value.y) + step / 2;


            PathGeometry pg = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(x, y);
            int i = 0;
            foreach (BoardPosition p in path)
            {
                if (i != 0)
                {
                    double nx = realBxDao + step * p.x + step / 2;
                    double ny = realByDao + step * (rule.Height - 1 - p.y) + step / 2;
                    LineSegment seg1 = new LineSegment(new Point(nx, ny), false);
                    pf.Segments.Add(seg1);
                }
                i = i + 1;
            }
            pg.Figures.Add(pf);

            PointAnimationUsingPath animation = new PointAnimationUsingPath();
            animation.PathGeometry = pg;
            animation.Duration = TimeSpan.FromSeconds((path.Count - 1) * MOVE_BALL_TIME);
            AnimationClock watch = animation.CreateClock();
            watch.Completed += new EventHandler(ballMoveCompleted);

            // The path clock drives the centre; the ball keeps full radius throughout.
            dc.DrawEllipse(ballColors.myColors[color], null, new Point(x + ballRadius, y - ballRadius), watch,
                                    ballRadius, null, ballRadius, null);
        }

        /// <summary>
        /// Shrinks each removed ball and its margin copies from full radius to 0 over
        /// DELETE_BALL_TIME. No handler is hooked here; the Phase2Delete render has already set the
        /// static state and let clicks through.
        /// </summary>
        void drawBallDeleteDao(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null) return;

            foreach (BallData ball in balls)
            {
                double x = realBxDao + step * ball.x + step / 2;
                double y = realByDao + step * (rule.Height - 1 - ball.y) + step / 2;
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = ballRadius;
                animation.To = 0;
                animation.Duration = new Duration(TimeSpan.FromSeconds(DELETE_BALL_TIME));
                dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                               ballRadius, animation.CreateClock(),
                               ballRadius, animation.CreateClock());

                Queue<Point> points = getVisualPointsDao(new Point(x, y));
                foreach (Point p in points)
                {
                    dc.DrawEllipse(ballColors.myColors[ball.color], null, p, null,
                                   ballRadius, animation.CreateClock(),
                                   ballRadius, animation.CreateClock());
                }
            }//end foreach
        }

        /// <summary>
        /// Grows each new ball and its margin copies from 0 to full radius, one clock per ball
        /// driving all its images together. Only the last ball's clock gets ballCreatedCompleted;
        /// all clocks share one duration and start in the same render, so the stage advances once
        /// after the batch.
        /// </summary>
        void drawBallCreateDao(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null || balls.Count == 0) return;

            int i = 0;
            foreach (BallData ball in balls)
            {
                double x = realBxDao + step * ball.x + step / 2;
                double y = realByDao + step * (rule.Height - 1 - ball.y) + step / 2;
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 0;
                animation.To = ballRadius;
                animation.Duration = new Duration(TimeSpan.FromSeconds(CREATE_BALL_TIME));
                AnimationClock watch = animation.CreateClock();

                dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                               ballRadius, watch,
                               ballRadius, watch);

                Queue<Point> points = getVisualPointsDao(new Point(x, y));
                foreach (Point p in points)
                {
                    dc.DrawEllipse(ballColors.myColors[ball.color], null, p, null,
                                   ballRadius, watch,
                                   ballRadius, watch);
                }

                i = i + 1;
                if (i == balls.Count) watch.Completed += new EventHandler(ballCreatedCompleted);
            }//end foreach
        }

        /// <summary>
        /// Returns copies of pixel point p shifted by a whole board width and/or height in eight
        /// directions, keeping only those whose centre lies strictly inside the extended grid; p
        /// itself is not included. Example with Width 9, m 4, step 20, bx 5: the centre of column 7
        /// is at x 235; minus 180 gives 55, inside, so a left copy appears, while plus 180 gives
        /// 415, past the right edge at 345, so none on the right.
        /// </summary>
        Queue<Point> getVisualPointsDao(Point p)
        {
            Queue<Point> points = new Queue<Point>();
            if (p.X - rule.Width * step > bx)
            {
                Point tmpp = new Point();
                tmpp.X = p.X - rule.Width * step;
                tmpp.Y = p.Y;
                points.Enqueue(tmpp);
            }
            if (p.X - rule.Width * step > bx && p.Y - rule.Height * step > by)
            {
                Point tmpp = new Point();
                tmpp.X = p.X - rule.Width * step;
                tmpp.Y = p.Y - rule.Height * step;
                points.Enqueue(tmpp);
            }
            if (p.X - rule.Width * step > bx && p.Y + rule.Height * step < by + (rule.Height + visualModeYDao * 2) * step)
            {
                Point tmpp = new Point();
                tmpp.X = p.X - rule.Width * step;
                tmpp.Y = p.Y + rule.Height * step;
                points.Enqueue(tmpp);
            }
            if (p.X + rule.Width * step < bx + (rule.Width + visualModeXDao * 2) * step)
            {
                Point tmpp = new Point();
                tmpp.X = p.X + rule.Width * step;
                tmpp.Y = p.Y;
                points.Enqueue(tmpp);
            }
            if (p.X + rule.Width * step < bx + (rule.Width + visualModeXDao * 2) * step && p.Y - rule.Height * step > by)
            {
                Point tmpp = new Point();
                tmpp.X = p.X + rule.Width * step;
                tmpp.Y = p.Y - rule.Height * step;
                points.Enqueue(tmpp);
            }
            if (p.X + rule.Width * step < bx + (rule.Width + visualModeXDao * 2) * step && p.Y + rule.Height * step < by + (rule.Height + visualModeYDao * 2) * step)
            {
                Point tmpp = new Point();
                tmpp.X = p.X + rule.Width * step;
                tmpp.Y = p.Y + rule.Height * step;
                points.Enqueue(tmpp);
            }
            if (p.Y - rule.Height * step > by)
            {
                Point tmpp = new Point();
                tmpp.X = p.X;
                tmpp.Y = p.Y - rule.Height * step;
                points.Enqueue(tmpp);
            }
            if (p.Y + rule.Height * step < by + (rule.Height + visualModeYDao * 2) * step)
            {
                Point tmpp = new Point();
                tmpp.X = p.X;
                tmpp.Y = p.Y + rule.Height * step;
                points.Enqueue(tmpp);
            }
            return points;
        }

        /// <summary>
        /// Maps a click to a board position by scanning left margin, real and right margin columns,
        /// then top margin, real and bottom margin rows; a margin cell gives the board cell it
        /// copies. Example with Width 9, m 4, step 20, bx 5: x 60 falls in left margin column 2 and
        /// gives posX 9 - 4 + 2 = 7. Points on a grid line or outside the grid give null.
        /// </summary>
        BoardPosition getPosDao(MouseEventArgs e)
        {
            Point p = e.GetPosition(this);
            double x = p.X;
            double y = p.Y;
            // 255 marks a coordinate not found; positions are bytes, so the board must stay under
            // 255 cells per side for the marker to stay distinct.
            byte posX = 255;
            byte posY = 255;

            for (byte i = 0; i < visualModeXDao; ++i)
            {
                if (x > bx + step * i && x < bx + step * i + step)
                {
                    // Left margin column i copies board column Width - m + i, the rightmost
                    // columns.
                    posX = (byte)(rule.Width - visualModeXDao + i);
                }
            }
            for (byte i = 0; i < rule.Width; ++i)
            {
                if (x > realBxDao + step * i && x < realBxDao + step * i + step)
                {
                    posX = i;
                }
            }
            for (byte i = 0; i < visualModeXDao; ++i)
            {
                if (x > bx + step * (visualModeXDao + rule.Width + i) && x < bx + step * (visualModeXDao + rule.Width + i) + step)
                {
                    // Right margin column i copies board column i, the leftmost columns.
                    posX = i;
                }
            }
            for (byte i = 0; i < visualModeYDao; ++i)
            {
                if (y > by + step * i && y < by + step * i + step)
                {
                    // Top margin row i copies board row m - 1 - i, the bottom rows, matching the
                    // upward copies from getVisualPointsDao.
                    posY = (byte)(visualModeYDao - 1 - i);
                }
            }
            for (byte i = 0; i < rule.Height; ++i)
            {
                if (y > realByDao + step * i && y < realByDao + step * i + step)
                {
                    posY = (byte)(rule.Height - 1 - i);
                }
            }
            for (byte i = 0; i < visualModeYDao; ++i)
            {
                if (y > by + step * (visualModeYDao + rule.Height) + step * i && y < by + step * (visualModeYDao + rule.Height) + step * i + step)
                {
                    // Bottom margin row i copies board row Height - 1 - i, counting down from the
                    // top row.
                    posY = (byte)(rule.Height - 1 - i);
                }
            }


            if (posX == 255 || posY == 255) return null;
            BoardPosition pos = new BoardPosition(posX, posY);
            return pos;
        }


        /// <summary>
        /// Fits the Yuan grid of Width + 2m columns by Height rows the same way as the Dao grid.
        /// Example: 9 by 9 with Del 5 in a 350 by 250 control: 340 / 17 = 20 against 240 / 9 ≈
        /// 26.7, so the else branch sets step 20, bx 5 and by = 5 + (240 - 180) / 2 = 35.
        /// </summary>
        void computeParamtersYuan()
        {
            Size size = this.RenderSize;

            this.visualModeYuan =rule.Del-1;
            if (rule.Width < visualModeYuan)
            {
                visualModeYuan = rule.Width;
            }

            if ((size.Width - 10) / (rule.Width + visualModeYuan * 2) > (size.Height - 10) / (rule.Height))
            {
                step = (size.Height - 10) / rule.Height;
                bx = space + (size.Width - 10 - step * (rule.Width + visualModeYuan * 2)) / 2;
                by = space;
            }
            else
            {
                step = (size.Width - 10) / (rule.Width + visualModeYuan * 2);
                by = space + (size.Height - 10 - step * rule.Height) / 2;
                bx = space;
            }

            if (step < 10) step = 10;

            realByYuan = by;
            realBxYuan = bx + step * visualModeYuan;
            ballRadius = (step / 2) * BALL_OF_STEP;
        }

        /// <summary>
        /// Same layering as the Dao board; the Height + 1 horizontal lines span the full width
        /// including margins.
        /// </summary>
        void drawBoardYuan(DrawingContext dc)
        {
            //绘制背景
            Rect backRect = new Rect(new Point(0, 0), this.RenderSize);
            dc.DrawRectangle(VISUAL_BOARD_BACKGROUND, null, backRect);

            //绘制真实部分的背景
            Size realBodySize = new Size();
            realBodySize.Width = step * rule.Width;
            realBodySize.Height = step * rule.Height;
            Rect realBodyRect = new Rect(new Point(bx + visualModeYuan * step, by), realBodySize);
            dc.DrawRectangle(REAL_BOARD_BACKGROUND, null, realBodyRect);

            //绘制棋盘
            Pen pen = new Pen(Brushes.Black, 2.2);//画笔
            for (int i = 0; i <= rule.Height; ++i)
            {
                Point p1 = new Point(bx, by + i * step);
                Point p2 = new Point(bx + (rule.Width + visualModeYuan * 2) * step, by + i * step);
                dc.DrawLine(pen, p1, p2);
            }
            for (int i = 0; i <= rule.Width + visualModeYuan * 2; ++i)
            {
                Point p1 = new Point(bx + i * step, by);
                Point p2 = new Point(bx + i * step, by + rule.Height * step);
                dc.DrawLine(pen, p1, p2);
            }
        }

        /// <summary>
        /// Draws each ball at its real cell and at its left and right margin copies.
        /// </summary>
        void drawStaticBallsYuan(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null) return;

            foreach (BallData ball in balls)
            {
                Point center = new Point(realBxYuan + step * ball.x + step / 2, realByYuan + step * (rule.Height - 1 - ball.y) + step / 2);
                dc.DrawEllipse(ballColors.myColors[ball.color], null, center, ballRadius, ballRadius);
                Queue<Point> pointss = getVisualPointsYuan(center);
                foreach (Point pp in pointss)
                {
                    dc.DrawEllipse(ballColors.myColors[ball.color], null, pp, ballRadius, ballRadius);
                }
            }
        }
        /// <summary>
        /// As drawHintBallDao, with horizontal copies only.
        /// </summary>
        void drawHintBallYuan(DrawingContext dc, BallData ball, LinkedList<BallData> hadHintBalls)
        {
            foreach (BallData b in hadHintBalls)
            {
                Point center = new Point(realBxYuan + step * b.x + step / 2, realByYuan + step * (rule.Height - 1 - b.y) + step / 2);

                dc.DrawEllipse(ballColors.myColors[b.color], null, center, ballRadius / 3, ballRadius / 3);
                Queue<Point> pointss = getVisualPointsYuan(center);
                foreach (Point pp in pointss)
                {
                    dc.DrawEllipse(ballColors.myColors[b.color], null, pp, ballRadius / 3, ballRadius / 3);
                }
            }
            if (ball == null) return;
            double x = realBxYuan + step * ball.x + step / 2;
            double y = realByYuan + step * (rule.Height - 1 - ball.y) + step / 2;
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = ballRadius / 3;
            animation.To = ballRadius;
            animation.Duration = new Duration(TimeSpan.FromSeconds(.5));
            animation.AutoReverse = true;
            dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                           ballRadius, animation.CreateClock(),
                           ballRadius, animation.CreateClock());

            Queue<Point> points = getVisualPointsYuan(new Point(x, y));
            foreach (Point p in points)
            {
                dc.DrawEllipse(ballColors.myColors[ball.color], null, p, null,
                               ballRadius, animation.CreateClock(),
                               ballRadius, animation.CreateClock());
            }
        }

        /// <summary>
        /// Bounces the selected ball at its real cell and each horizontal copy.
        /// </summary>
        void drawSelectBallYuan(DrawingContext dc, BallData ball)
        {
            if (ball == null) return;
            if (!ball.isValid(rule)) return;

            double x = realBxYuan + step * ball.x + step / 2;
            double y = realByYuan + step * (rule.Height - 1 - ball.y) + step / 2;

            drawSelect(dc, new Point(x, y), ball.color);

            Queue<Point> points = getVisualPointsYuan(new Point(x, y));
            foreach (Point p in points)
            {
                drawSelect(dc, p, ball.color);
            }
        }

        /// <summary>
        /// Real centre first, then its horizontal copies; null gives an empty list.
        /// </summary>
        LinkedList<Point> positionToPointsYuan(BoardPosition bp)
        {
            LinkedList<Point> points = new LinkedList<Point>();

            if (bp == null) return points;

            double x = realBxYuan + step * bp.x + step / 2;
            double y = realByYuan + step * (rule.Height - 1 - bp.y) + step / 2;
            Point p = new Point(x, y);
            points.AddFirst(p);

            Queue<Point> vps = getVisualPointsYuan(p);
            foreach (Point vp in vps)
            {
                points.AddLast(vp);
            }

            return points;
        }

        /// <summary>
        /// Falls back to one ball through the real centres when no image chain could be built.
        /// </summary>
        void drawBallMoveYuan(DrawingContext dc, LinkedList<BoardPosition> path, byte color)
        {
            if (!drawBallMoveYuanNew(dc, path, color))
            {
                drawBallMoveYuanOld(dc, path, color);
            }
        }

        /// <summary>
        /// Same chaining as drawBallMoveDaoNew; with horizontal copies only, a step across a side
        /// edge is matched through a margin image.
        /// </summary>
        bool drawBallMoveYuanNew(DrawingContext dc, LinkedList<BoardPosition> path, byte color)
        {
            if (path == null || path.Count < 2) return false;

            bool isReallyPath = false;

            LinkedList<PositionPoints> paths = new LinkedList<PositionPoints>();
            foreach (BoardPosition pp in path)
            {
                PositionPoints ppts = new PositionPoints();
                ppts.pos = pp;
                ppts.points = positionToPointsYuan(pp);
                paths.AddLast(ppts);
            }
            PositionPoints head = paths.First.Value;
            paths.RemoveFirst();

            foreach (Point p in head.points)//第一步
            {
                LinkedList<Point> movePath = new LinkedList<Point>();
                movePath.AddFirst(p);

                Point currentPoint = p;
                foreach (PositionPoints pps in paths)//每次创建位置近邻的另外一个点
                {
                    foreach (Point pt in pps.points)
                    {
                        if (adjacent(pt, currentPoint))
                        {
                            movePath.AddLast(pt);
                            pps.points.Remove(pt);
                            currentPoint = pt;
                            break;
                        }
                    }
                    if (movePath.Count == path.Count)//构成了一个新的球要走的路
                    {
                        if (!isReallyPath)
                        {
                            drawMovePath(dc, movePath, color, true);
                            isReallyPath = true;
                        }
                        else
                        {
                            drawMovePath(dc, movePath, color, false);
                        }
                    }//end if
                }//end second foreach
            }//end first foreach

           
            return isReallyPath;
        }

        /// <summary>
        /// One ball through the real centres only; its clock always hooks ballMoveCompleted.
        /// </summary>
        void drawBallMoveYuanOld(DrawingContext dc, LinkedList<BoardPosition> path, byte color)
        {
            if (path == null || path.Count < 2) return;

            LinkedListNode<BoardPosition> n = path.First;
            double x = realBxYuan + step * n.Value.x + step / 2;
            double y = realByYuan + step * (rule.Height - 1 - n.Value.y) + step / 2;


            PathGeometry pg = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(x, y);
            int i = 0;
            foreach (BoardPosition p in path)
            {
                if (i != 0)
                {
                    double nx = realBxYuan + step * p.x + step / 2;
                    double ny = realByYuan + step * (rule.Height - 1 - p.y) + step / 2;
                    LineSegment seg1 = new LineSegment(new Point(nx, ny), false);
                    pf.Segments.Add(seg1);
                }
                i = i + 1;
            }
            pg.Figures.Add(pf);

            PointAnimationUsingPath animation = new PointAnimationUsingPath();
            animation.PathGeometry = pg;
            animation.Duration = TimeSpan.FromSeconds((path.Count - 1) * MOVE_BALL_TIME);
            AnimationClock watch = animation.CreateClock();
            watch.Completed += new EventHandler(ballMoveCompleted);

            dc.DrawEllipse(ballColors.myColors[color], null, new Point(x + ballRadius, y - ballRadius), watch,
                                    ballRadius, null, ballRadius, null);
        }

        /// <summary>
        /// Shrinks each removed ball and its copies; the last ball's clock calls
        /// ballDeleteCompleted, which sets the static state and renders again. An empty set draws
        /// nothing and hooks nothing.
        /// </summary>
        void drawBallDeleteYuan(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null || balls.Count == 0) return;

            int i = 0;
            foreach (BallData ball in balls)
            {
                double x = realBxYuan + step * ball.x + step / 2;
                double y = realByYuan + step * (rule.Height - 1 - ball.y) + step / 2;
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = ballRadius;
                animation.To = 0;
                animation.Duration = new Duration(TimeSpan.FromSeconds(DELETE_BALL_TIME));
                AnimationClock watch = animation.CreateClock();

                dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                               ballRadius, watch,
                               ballRadius, watch);

                Queue<Point> points = getVisualPointsYuan(new Point(x, y));
                foreach (Point p in points)
                {
                    dc.DrawEllipse(ballColors.myColors[ball.color], null, p, null,
                                   ballRadius, watch,
                                   ballRadius, watch);
                }

                i = i + 1;
                if (i == balls.Count) watch.Completed += new EventHandler(ballDeleteCompleted);
            }//end foreach
        }

        /// <summary>
        /// Grows each new ball and its copies on one clock per ball; only the last clock hooks
        /// ballCreatedCompleted.
        /// </summary>
        void drawBallCreateYuan(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null || balls.Count == 0) return;

            int i = 0;
            foreach (BallData ball in balls)
            {
                double x = realBxYuan + step * ball.x + step / 2;
                double y = realByYuan + step * (rule.Height - 1 - ball.y) + step / 2;
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 0;
                animation.To = ballRadius;
                animation.Duration = new Duration(TimeSpan.FromSeconds(CREATE_BALL_TIME));
                AnimationClock watch = animation.CreateClock();

                dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                               ballRadius, watch,
                               ballRadius, watch);

                Queue<Point> points = getVisualPointsYuan(new Point(x, y));
                foreach (Point p in points)
                {
                    dc.DrawEllipse(ballColors.myColors[ball.color], null, p, null,
                                   ballRadius, watch,
                                   ballRadius, watch);
                }

                i = i + 1;
                if (i == balls.Count) watch.Completed += new EventHandler(ballCreatedCompleted);
            }//end foreach
        }



        /// <summary>
        /// Horizontal copies only, shifted by one board width and kept when strictly inside the
        /// grid's left or right edge. With m equal to Width, every column gets both copies.
        /// </summary>
        Queue<Point> getVisualPointsYuan(Point p)
        {
            Queue<Point> points = new Queue<Point>();
            if (p.X - rule.Width * step > bx)
            {
                Point tmpp = new Point();
                tmpp.X = p.X - rule.Width * step;
                tmpp.Y = p.Y;
                points.Enqueue(tmpp);
            }
            if (p.X + rule.Width * step < bx + (rule.Width + visualModeYuan * 2) * step)
            {
                Point tmpp = new Point();
                tmpp.X = p.X + rule.Width * step;
                tmpp.Y = p.Y;
                points.Enqueue(tmpp);
            }
            return points;
        }

        /// <summary>
        /// Columns are scanned as in getPosDao; rows only over the real board, so clicks above or
        /// below it give null.
        /// </summary>
        BoardPosition getPosYuan(MouseEventArgs e)
        {
            Point p = e.GetPosition(this);
            double x = p.X;
            double y = p.Y;
            byte posX = 255;
            byte posY = 255;

            for (byte i = 0; i < visualModeYuan; ++i)
            {
                if (x > bx + step * i && x < bx + step * i + step)
                {
                    posX = (byte)(rule.Width - visualModeYuan + i);
                }
            }
            for (byte i = 0; i < rule.Width; ++i)
            {
                if (x > realBxYuan + step * i && x < realBxYuan + step * i + step)
                {
                    posX = i;
                }
            }
            for (byte i = 0; i < visualModeYuan; ++i)
            {
                if (x > bx + step * (visualModeYuan + rule.Width + i) && x < bx + step * (visualModeYuan + rule.Width + i) + step)
                {
                    posX = i;
                }
            }
            for (byte i = 0; i < rule.Height; ++i)
            {
                if (y > realByYuan + step * i && y < realByYuan + step * i + step)
                {
                    posY = (byte)(rule.Height - 1 - i);
                }
            }

            if (posX == 255 || posY == 255) return null;
            BoardPosition pos = new BoardPosition(posX, posY);
            return pos;
        }



        /// <summary>
        /// Fits a plain Width by Height grid. The branch compares full-size ratios while step uses
        /// the size less 10. Example: a 9 by 9 board in a 400 by 300 control: 44.4 &gt; 33.3, so
        /// step = 290 / 9 ≈ 32.2, by 5 and bx = 5 + (390 - 290) / 2 = 55.
        /// </summary>
        void computeParamtersGoe()
        {
            Size size = this.RenderSize;


            if (size.Width / rule.Width > size.Height / rule.Height)
            {
                step = (size.Height - 10) / rule.Height;
                bx = space + (size.Width - 10 - step * rule.Width) / 2;
                by = space;
            }
            else
            {
                step = (size.Width - 10) / rule.Width;
                by = space + (size.Height - 10 - step * rule.Height) / 2;
                bx = space;
            }

            if (step < 10) step = 10;
            ballRadius = (step / 2) * BALL_OF_STEP;
        }
        /// <summary>
        /// Fills the whole control with the board colour and draws Height + 1 horizontal and Width
        /// + 1 vertical lines.
        /// </summary>
        void drawBoardGoe(DrawingContext dc)
        {
            //绘制背景
            Rect back = new Rect(new Point(0, 0), this.RenderSize);
            dc.DrawRectangle(REAL_BOARD_BACKGROUND, null, back);

            //绘制棋盘
            Pen pen = new Pen(Brushes.Black, 2.2);//画笔
            for (int i = 0; i <= rule.Height; ++i)
            {
                Point p1 = new Point(bx, by + i * step);
                Point p2 = new Point(bx + rule.Width * step, by + i * step);
                dc.DrawLine(pen, p1, p2);
            }
            for (int i = 0; i <= rule.Width; ++i)
            {
                Point p1 = new Point(bx + i * step, by);
                Point p2 = new Point(bx + i * step, by + rule.Height * step);
                dc.DrawLine(pen, p1, p2);
            }
        }

        /// <summary>
        /// One ellipse per ball; this layout has no copies.
        /// </summary>
        void drawStaticBallsGoe(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null) return;

            foreach (BallData ball in balls)
            {
                Point center = new Point(bx + step * ball.x + step / 2, by + step * (rule.Height - 1 - ball.y) + step / 2);
                dc.DrawEllipse(ballColors.myColors[ball.color], null, center, ballRadius, ballRadius);
            }
        }
        /// <summary>
        /// Shown hints as small dots, then the pulsing new hint, at the cell only.
        /// </summary>
        void drawHintBallGoe(DrawingContext dc, BallData ball, LinkedList<BallData> hadHintBalls)
        {
            foreach (BallData b in hadHintBalls)
            {
                Point center = new Point(bx + step * b.x + step / 2, by + step * (rule.Height - 1 - b.y) + step / 2);
                dc.DrawEllipse(ballColors.myColors[b.color], null, center, ballRadius / 3, ballRadius / 3);
            }
            if (ball == null) return;
            double x = bx + step * ball.x + step / 2;
            double y = by + step * (rule.Height - 1 - ball.y) + step / 2;
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = ballRadius / 3;
            animation.To = ballRadius;
            animation.Duration = new Duration(TimeSpan.FromSeconds(.5));
            animation.AutoReverse = true;
            dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                           ballRadius, animation.CreateClock(),
                           ballRadius, animation.CreateClock());
        }

        /// <summary>
        /// Bounces the selected ball at its cell only.
        /// </summary>
        void drawSelectBallGoe(DrawingContext dc, BallData ball)
        {
            if (ball == null) return;
            if (!ball.isValid(rule)) return;

            double x = bx + step * ball.x + step / 2;
            double y = by + step * (rule.Height - 1 - ball.y) + step / 2;

            drawSelect(dc, new Point(x, y), ball.color);
        }

        /// <summary>
        /// Moves one ball between cell centres along the path and always hooks ballMoveCompleted; a
        /// path under two cells draws nothing.
        /// </summary>
        void drawBallMoveGoe(DrawingContext dc, LinkedList<BoardPosition> path, byte color)
        {
            if (path == null || path.Count < 2) return;

            LinkedListNode<BoardPosition> n = path.First;
            double x = bx + step * n.Value.x + step / 2;
            double y = by + step * (rule.Height - 1 - n.Value.y) + step / 2;


            PathGeometry pg = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = new Point(x, y);
            int i = 0;
            foreach (BoardPosition p in path)
            {
                if (i != 0)
                {
                    double nx = bx + step * p.x + step / 2;
                    double ny = by + step * (rule.Height - 1 - p.y) + step / 2;
                    LineSegment seg1 = new LineSegment(new Point(nx, ny), false);
                    pf.Segments.Add(seg1);
                }
                i = i + 1;
            }
            pg.Figures.Add(pf);

            PointAnimationUsingPath animation = new PointAnimationUsingPath();
            animation.PathGeometry = pg;
            animation.Duration = TimeSpan.FromSeconds((path.Count - 1) * MOVE_BALL_TIME);
            AnimationClock watch = animation.CreateClock();
            watch.Completed += new EventHandler(ballMoveCompleted);

            dc.DrawEllipse(ballColors.myColors[color], null, new Point(x + ballRadius, y - ballRadius), watch,
                                    ballRadius, null, ballRadius, null);
        }

        /// <summary>
        /// Shrinks each removed ball; the last ball's clock calls ballDeleteCompleted, ending the
        /// sequence in the static state.
        /// </summary>
        void drawBallDeleteGoe(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null || balls.Count == 0) return;

            int i = 0;
            foreach (BallData ball in balls)
            {
                double x = bx + step * ball.x + step / 2;
                double y = by + step * (rule.Height - 1 - ball.y) + step / 2;
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = ballRadius;
                animation.To = 0;
                animation.Duration = new Duration(TimeSpan.FromSeconds(DELETE_BALL_TIME));
                AnimationClock watch = animation.CreateClock();



                dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                               ballRadius, watch,
                               ballRadius, watch);
                i = i + 1;

                if (i == balls.Count) watch.Completed += new EventHandler(ballDeleteCompleted);
            }//end foreach
        }

        /// <summary>
        /// Grows each new ball; the last ball's clock calls ballCreatedCompleted.
        /// </summary>
        void drawBallCreateGoe(DrawingContext dc, Queue<BallData> balls)
        {
            if (balls == null || balls.Count == 0) return;

            int i = 0;
            foreach (BallData ball in balls)
            {
                double x = bx + step * ball.x + step / 2;
                double y = by + step * (rule.Height - 1 - ball.y) + step / 2;
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 0;
                animation.To = ballRadius;
                animation.Duration = new Duration(TimeSpan.FromSeconds(CREATE_BALL_TIME));

                AnimationClock watch = animation.CreateClock();



                dc.DrawEllipse(ballColors.myColors[ball.color], null, new Point(x, y), null,
                               ballRadius, watch,
                               ballRadius, watch);
                i = i + 1;
                if (i == balls.Count) watch.Completed += new EventHandler(ballCreatedCompleted);
            }//end foreach
        }

        /// <summary>
        /// Scans the columns and rows of the single grid; a click on a line or outside gives null.
        /// The &amp; evaluates both comparisons, which gives the same result as &amp;&amp; here.
        /// </summary>
        BoardPosition getPosGoe(MouseEventArgs e)
        {
            Point p = e.GetPosition(this);
            double x = p.X;
            double y = p.Y;
            byte posX = 255;
            byte posY = 255;
            for (byte i = 0; i < rule.Width; ++i)
            {
                if ((x > (bx + step * i)) & (x < (bx + step * i + step)))
                {
                    posX = i;
                }
            }
            for (byte i = 0; i < rule.Height; ++i)
            {
                if ((y > (by + step * i)) & (y < (by + step * i + step)))
                {
                    // Flips the row so the top pixel row maps to board y Height - 1.
                    posY = (byte)(rule.Height - 1 - i);
                }
            }

            if (posX == 255 || posY == 255) return null;
            BoardPosition pos = new BoardPosition(posX, posY);
            return pos;
        }
    }//end
}

/*
 * Keeps a WPF canvas holding a game board, a preview panel, two score panels and a button pane in
 * step with a ColorBallRecord. The BoardData in boardCore is rebuilt from that record after a file
 * is opened, a game starts or the replay position moves. Board clicks arrive through delegates
 * given to ColorBallBoardGui. Each accepted move or transform is stored as a step in the record
 * and applied to boardCore, and the board is then redrawn from fresh render data. The constructor
 * used picks the mode: one uses ColorBallButtonPaneV2, the other uses ColorBallButtonPane with
 * file and replay buttons and a rule typed into its text boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
namespace ColorBall
{
    internal class ColorBallMainGuiV2 : Canvas
    {
        /// <summary>
        /// Game history. boardCore is rebuilt from it whenever the display must follow the record's
        /// current position.
        /// </summary>
        ColorBallRecord record;
        /// <summary>
        /// Live game state that clicks act on. It is replaced outright when a file is opened, a
        /// game starts or the replay position moves.
        /// </summary>
        BoardData boardCore;
        ColorBallBoardGui board;
        ColorBallHintGui hint;
        ColorBallCurrentGradeGui currentGrade;
        ColorBallHistoryGradesGui historyGrades;
        /// <summary>
        /// Set only by the test-mode constructor; openFileProcess and the test branch of
        /// newGameProcess read from it.
        /// </summary>
        ColorBallButtonPane buttonPane;
        /// <summary>
        /// Set only by the constructor that takes autoSave, which is also the one that turns test
        /// mode off.
        /// </summary>
        ColorBallButtonPaneV2 buttonPane2;

        string autoSave;
        /// <summary>
        /// Each constructor overwrites this value. It chooses the layout branch in myLayout and
        /// where newGameProcess takes its rule from.
        /// </summary>
        bool isTestMode = true;

        public ColorBallMainGuiV2(string gradeFile, ColorBallRecord record ,string autoSave)
        {
            isTestMode = false;
            this.autoSave = autoSave;
            this.record = record;
            boardCore = record.getBoardData();
            // boardPositionReport handles select-and-move clicks, boardPositionReport2 builds
            // transform steps, and isGameOver records a final grade.
            board = new ColorBallBoardGui(record.rule, new BoardPositionReport(boardPositionReport),
                new BoardPositionReport(boardPositionReport2), new BoardPositionReport(isGameOver));

            hint = new ColorBallHintGui(record.rule, boardCore.futureBalls, new ColorBallReport(hintDisplay));

            

            buttonPane2 = new ColorBallButtonPaneV2(new RoutedEventHandler(onClickNew), new RoutedEventHandler(onClickQuit), new RoutedEventHandler(onClickFull), new RoutedEventHandler(onClickRegister), new RoutedEventHandler(onClickBuy), new RoutedEventHandler(onClickBuy));
            currentGrade = new ColorBallCurrentGradeGui();
            historyGrades = new ColorBallHistoryGradesGui(gradeFile);

            // Render data is taken before del() runs, so the first draw shows the board as it
            // stood before del. The same order is kept after every change below.
            board.myRenderData = boardCore.createColorBallRenderData(); boardCore.del();
            currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

            this.Children.Add(board);
            this.Children.Add(hint);
            this.Children.Add(buttonPane2);
            this.Children.Add(currentGrade);
            this.Children.Add(historyGrades);

            this.LayoutUpdated += new EventHandler(myLayout);
            // A record with no content starts a game at once. Because isTestMode is false here,
            // the game uses the record's own rule.
            if (record.isEmpty())
                newGameProcess();
        }
        public ColorBallMainGuiV2(string gradeFile, ColorBallRecord record)
        {
            isTestMode = true;
            this.record = record;
            boardCore = record.getBoardData();
            board = new ColorBallBoardGui(record.rule, new BoardPositionReport(boardPositionReport),new BoardPositionReport(boardPositionReport2),new BoardPositionReport(isGameOver));

           
            hint = new ColorBallHintGui(record.rule, boardCore.futureBalls, new ColorBallReport(hintDisplay));

            currentGrade = new ColorBallCurrentGradeGui();
            historyGrades = new ColorBallHistoryGradesGui(gradeFile);

            // The test pane also receives gradeFile and the rule. It wires file, upgrade and
            // replay-navigation buttons besides new, quit and full.
            buttonPane = new ColorBallButtonPane(gradeFile, record.rule,
                new RoutedEventHandler(onClickNew),new RoutedEventHandler(onClickOpen),new RoutedEventHandler(onClickSave)
                ,new RoutedEventHandler(onClickQuit), new RoutedEventHandler(onClickFull), new RoutedEventHandler(onClickUpGrade),
                new RoutedEventHandler(onClickPrevToBegin), new RoutedEventHandler(onClickPrev5), new RoutedEventHandler(onClickPrev),
                new RoutedEventHandler(onClickNext), new RoutedEventHandler(onClickNext5), new RoutedEventHandler(onClickNextToEnd));

            board.myRenderData = boardCore.createColorBallRenderData(); boardCore.del();
            currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

            this.Children.Add(board);
            this.Children.Add(hint);
            this.Children.Add(buttonPane);
            this.Children.Add(currentGrade);
            this.Children.Add(historyGrades);

            this.LayoutUpdated += new EventHandler(myLayout);
            // In this mode newGameProcess parses the rule from buttonPane's text boxes, so the
            // pane must already exist when this runs.
            if (record.isEmpty())
                newGameProcess();
        }

        /// <summary>
        /// The board is a square cut from the shorter side less 4; for example, an 800x600 canvas
        /// gives a 596x596 board, and every panel is sized from that.
        /// </summary>
        void myLayout(object sender, EventArgs e)
        {
            // Below 20 pixels in either direction nothing is laid out, which keeps the board size
            // from going negative.
            if (RenderSize.Width < 20 || RenderSize.Height < 20) return;
            if (RenderSize.Width < RenderSize.Height)
            {
                board.Width = board.Height = RenderSize.Width - 4;
            }
            else
            {
                board.Width = board.Height = RenderSize.Height - 4;
            }

            if (isTestMode)
            {
                // The test layout makes the hint a sixth of the board at a 5:3 height; a 596 board
                // gives about 99.3 by 165.6. Current grade takes half that height, history takes
                // twice the width and the two heights combined, and all panels sit right of the
                // board.
                hint.Width = board.Width / 6;
                hint.Height = hint.Width * 5 / 3;

                currentGrade.Width = hint.Width; currentGrade.Height = hint.Height / 2;
                historyGrades.Width = hint.Width * 2; historyGrades.Height = hint.Height + currentGrade.Height;
                buttonPane.Width = 300; buttonPane.Height = 50;

                Canvas.SetLeft(board, 2); Canvas.SetTop(board, 2);
                Canvas.SetLeft(hint, 5 + board.Width); Canvas.SetTop(hint, 2);
                Canvas.SetLeft(currentGrade, 5 + board.Width); Canvas.SetTop(currentGrade, 5 + hint.Height);
                Canvas.SetLeft(historyGrades, 8 + board.Width + hint.Width); Canvas.SetTop(historyGrades, 2);
                Canvas.SetLeft(buttonPane, 5 + board.Width); Canvas.SetTop(buttonPane, 8 + historyGrades.Height);


            }
            else
            {
                // extra is the width left after the board and two hint widths, and half of it
                // centres the board. The hint width read here is the one set on the previous
                // layout pass, because hint.Width is assigned just below.
                double extra = RenderSize.Width - board.Width - hint.Width * 2;
                if (extra < 0) extra = 0;
                // Here the hint is an eighth of the board; a 596 board gives about 74.5 by 124.2.
                hint.Width = board.Width / 8;
                hint.Height = hint.Width * 5 / 3;

                currentGrade.Width = hint.Width; currentGrade.Height = hint.Height / 2;
                historyGrades.Width = hint.Width * 2; historyGrades.Height = hint.Height + currentGrade.Height;
                buttonPane2.Width = 100; buttonPane2.Height = 80;

                // The board shifts right by half the spare width, and the panel column starts 5
                // pixels past the board's right edge.
                Canvas.SetLeft(board, extra / 2); Canvas.SetTop(board, 2);
                Canvas.SetLeft(hint, 5 + board.Width + (extra / 2)); Canvas.SetTop(hint, 2);
                Canvas.SetLeft(currentGrade, 5 + board.Width + (extra / 2)); Canvas.SetTop(currentGrade, 5 + hint.Height);

                // historyGrades.Height equals hint height plus current-grade height, so this top
                // places the button pane 3 pixels under the current-grade panel.
                Canvas.SetLeft(buttonPane2, 5 + board.Width + (extra / 2)); Canvas.SetTop(buttonPane2, 8 + historyGrades.Height);
                // History goes below the hint, current grade and the 80-high button pane, with 30
                // pixels added for the gaps.
                Canvas.SetLeft(historyGrades, 5 + board.Width + (extra / 2)); Canvas.SetTop(historyGrades, hint.Height +
                    currentGrade.Height + buttonPane2.Height + 30);
                
            }
           
        }


        /// <summary>
        /// Shows one preview ball on the board. If its cell already holds a ball (ballColor above
        /// 0), the preview moves to the position of the first ball returned by createBall(1), and
        /// nothing is shown when none is returned. The passed BallData is changed in place.
        /// </summary>
        void hintDisplay(BallData ball)
        {
            if (boardCore.ballColor[ball.x, ball.y] > 0)
            {
                LinkedList<BallData> l = boardCore.createBall(1);
                if (l == null || l.Count == 0) return;
                LinkedListNode<BallData> node = l.First;
                ball.x = node.Value.x;
                ball.y = node.Value.y;
            }

            board.hintDisplay(ball);
        }
        void boardPositionReport2(BoardPosition p)
        {
            try
            {
                // A full board first starts a new game, and the click is then checked against the
                // new board.
                if (board.isFull()) newGameProcess();
                if (!boardCore.isValid(p.x, p.y)) return;

                ColorBallStep step = new ColorBallStep();
                step.type = ColorBallStepType.Transform;
                step.move = new ColorBallMove();
                step.move.source = p;
                // Dao sends the clicked cell to the centre: a 9x9 rule gives (4,4) and an 8x8 rule
                // gives (3,3). Yuan keeps the row and uses the middle column.
                if (record.rule.Type == ColorBallType.Dao)
                    step.move.dest = new BoardPosition((byte)((record.rule.Width - 1) / 2), (byte)((record.rule.Height - 1) / 2));
                else if (record.rule.Type == ColorBallType.Yuan)
                    step.move.dest = new BoardPosition((byte)((record.rule.Width - 1) / 2), p.y);

                // Clicking the destination cell itself records nothing and leaves the board
                // unchanged.
                if (!step.move.source.equals(step.move.dest))
                {
                    // The step is recorded first and then applied to boardCore.
                    record.insertStep(step);
                    boardCore.transform(step.move.source, step.move.dest);


                    board.myRenderData = boardCore.createColorBallRenderData();
                    boardCore.del();

                    board.InvalidateVisual();
                    hint.InvalidateVisual();
                }
            }
            catch (Exception ex)
            {
                // Any error is shown as a stack trace, and whatever was done before it stays in
                // place.
                MessageBox.Show(ex.StackTrace);
            }
        }

        /// <summary>
        /// Board callback that ignores the position and only checks whether the board is full.
        /// </summary>
        void isGameOver(BoardPosition p)
        {
            gameOverProcess();
        }
        /// <summary>
        /// Handles an ordinary click. Clicking a ball makes it the selection, and clicking an empty
        /// cell tries to move the selected ball there. A move that succeeds is recorded along with
        /// any new balls and the preview balls.
        /// </summary>
        void boardPositionReport(BoardPosition p)
        {
            try
            {
                if (board.isFull()) newGameProcess();
                if (!boardCore.isValid(p.x, p.y)) return;

                // The grade is recorded when no empty cell is left, before the click itself is
                // acted on.
                gameOverProcess();
                if (boardCore.isBall(p.x, p.y))
                {
                    boardCore.selected = p;
                    board.myRenderData = boardCore.createColorBallRenderData();
                    board.InvalidateVisual();
                    
                }
                else
                {
                    boardCore.dest = p;
                    // The selection is copied before tryMove so the step keeps the cell the ball
                    // started from.
                    byte x = boardCore.selected.x;
                    byte y = boardCore.selected.y;
                    // tryMove reports whether the ball moved. When it did not, nothing is recorded
                    // or redrawn.
                    bool wellMove = boardCore.tryMove(p.x, p.y);
                    if (wellMove)
                    {
                        ColorBallStep step = new ColorBallStep();
                        step.move = new ColorBallMove();
                        step.move.source = new BoardPosition(x, y);
                        step.move.dest = new BoardPosition(p.x, p.y);
                        // findDel is called with the rule's Del value. Only when its count is zero
                        // or less are new balls placed, and findDel runs again because the new
                        // balls can complete a removal themselves.
                        int count = boardCore.findDel(record.rule.Del);
                        if (count <= 0)
                        {
                            step.newBalls = boardCore.everyCreateBall();
                            boardCore.findDel(record.rule.Del);
                        }

                        // The step also stores the preview balls as they stand after this move.
                        step.setFutureBalls(boardCore.futureBalls);
                        record.insertStep(step);


                        board.myRenderData = boardCore.createColorBallRenderData();
                        boardCore.del();
                        board.InvalidateVisual();
                        hint.InvalidateVisual();

                        currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        /// <summary>
        /// Only the Open button of the test-mode pane calls this, so buttonPane is set whenever it
        /// runs. Every panel is reset to the loaded record's rule and state.
        /// </summary>
        void openFileProcess(string filename)
        {
            record = ColorBallRecord.readFromFile(filename);
            boardCore = record.getBoardData();
            board.setRule(record.rule); buttonPane.setRule(record.rule);
            board.myRenderData = boardCore.createColorBallRenderData(); boardCore.del();
            hint.setData(record.rule, boardCore.futureBalls);
            currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

            board.InvalidateVisual();
            hint.InvalidateVisual();
        }
        /// <summary>
        /// Outside test mode the new record keeps the previous rule. Initial and preview balls are
        /// drawn on a scratch BoardData and stored in the record. boardCore is then rebuilt from
        /// the record, so the live board matches what the record reproduces.
        /// </summary>
        void newGameProcess()
        {
            if (isTestMode)
            {
                // Test mode reads the rule from the text boxes. Text that does not parse as a byte
                // or an enum name is reported, and the current game stays.
                try
                {
                    record = new ColorBallRecord(new ColorBallRule(byte.Parse(buttonPane.myTextBoxWidth.Text), byte.Parse(buttonPane.myTextBoxHeight.Text),
                               byte.Parse(buttonPane.myTextBoxInitCreate.Text), byte.Parse(buttonPane.myTextBoxDel.Text), byte.Parse(buttonPane.myTextBoxEveryCreate.Text),
                               byte.Parse(buttonPane.myTextBoxColor.Text), (ColorBallType)Enum.Parse(typeof(ColorBallType), buttonPane.myTextBoxType1.Text),
                               (ColorBallParamter)Enum.Parse(typeof(ColorBallParamter), buttonPane.myTextBoxType2.Text)));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            else
            {
                ColorBallRule rule = record.rule;
                record = new ColorBallRecord(rule);
            }
            boardCore = new BoardData(record.rule);
            record.initBalls = boardCore.initBall(); record.initFutureBalls = boardCore.futureBalls;
            boardCore = record.getBoardData();

            board.setRule(record.rule);
            // A new game is drawn with the init-mode render data, not the normal kind.
            board.myRenderData = boardCore.createInitModeColorBallRenderData();
            boardCore.del();
            hint.setData(record.rule, boardCore.futureBalls);
            currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

            board.InvalidateVisual();
            hint.InvalidateVisual();

        }

        /// <summary>
        /// Rebuilds boardCore from the record's current position and refreshes the board, hint and
        /// current grade. Each replay button calls this after moving the record.
        /// </summary>
        void recordToDisplay()
        {
            boardCore = record.getBoardData();
            board.myRenderData = boardCore.createColorBallRenderData(); boardCore.del();
            hint.setData(record.rule, boardCore.futureBalls);
            currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

            board.InvalidateVisual();
            hint.InvalidateVisual();
        }
        /// <summary>
        /// Acts only when the board has no empty cell left, then adds the current grade to the
        /// history panel.
        /// </summary>
        void gameOverProcess()
        {
            if (boardCore.getEmptyCount() > 0) return;
            Grade grade = new Grade();
            grade.grade = boardCore.grade;
            historyGrades.updateGrade(grade);
        }

        void onClickNew(object sender, RoutedEventArgs e)
        {

            newGameProcess();
        }
        /// <summary>
        /// Asks for a .cbd file. Cancelling leaves the current game as it is.
        /// </summary>
        void onClickOpen(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.FileName = "colorball";
            dlg.DefaultExt = ".cbd";
            dlg.Filter = "colorball files (.cbd)|*.cbd";

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string filename = dlg.FileName;
                openFileProcess(filename);
            }
        }
        void onClickSave(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            dlg.FileName = "colorball";
            dlg.DefaultExt = ".cbd";
            dlg.Filter = "colorball files (.cbd)|*.cbd";

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string filename = dlg.FileName;
                // Saves the whole record, steps included, not just the current board.
                ColorBallRecord.saveToFile(record, filename);
            }
        }
        /// <summary>
        /// Shuts down both the Windows Forms and the WPF application, and swallows any exception
        /// from either call.
        /// </summary>
        void onClickQuit(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Application.Exit();
                System.Windows.Application.Current.Shutdown();
            }
            catch
            {
            }
        }

        void onClickPrev( object sender, RoutedEventArgs e)
        {
            record.prev();
            recordToDisplay();
        }
        void onClickNext(object sender, RoutedEventArgs e)
        {
            record.next();
            recordToDisplay();
        }
        void onClickPrev5(object sender, RoutedEventArgs e)
        {
            record.prev5();
            recordToDisplay();
        }
        void onClickNext5(object sender, RoutedEventArgs e)
        {
            record.next5();
            recordToDisplay();
        }
        void onClickPrevToBegin(object sender, RoutedEventArgs e)
        {
            record.prevToBegin();
            recordToDisplay();
        }
        void onClickNextToEnd(object sender, RoutedEventArgs e)
        {
            record.nextToEnd();
            recordToDisplay();
        }
        /// <summary>
        /// Full, upgrade, register and buy are wired to buttons but do nothing here.
        /// </summary>
        void onClickFull(object sender, RoutedEventArgs e)
        {
        }
        void onClickUpGrade(object sender, RoutedEventArgs e)
        {
        }

        void onClickRegister(object sender, RoutedEventArgs e)
        {

        }
        void onClickBuy(object sender, RoutedEventArgs e)
        {

        }

    }


}

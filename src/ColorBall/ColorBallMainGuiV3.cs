/*
 * Runs the board game on one WPF canvas with a single layout and ColorBallButtonPaneV2. Quit,
 * full-screen, buy, help and register are handed in as ColorBallCommandProcess delegates. Board
 * clicks become steps in the ColorBallRecord and are applied to boardCore, and the board is
 * redrawn from fresh render data. A new game rebuilds boardCore from the record. Moves are ignored
 * while Veifiy.isOverdue() returns true, and new games are ignored when, in addition,
 * Veifiy.isRegister() returns false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Win32;
namespace ColorBall
{
    internal class ColorBallMainGuiV3 : Canvas
    {
        ColorBallRecord record;
        BoardData boardCore;
        ColorBallBoardGui board;
        ColorBallHintGui hint;
		
        ColorBallCurrentGradeGui currentGrade;
        ColorBallHistoryGradesGui historyGrades;
       
        ColorBallButtonPaneV2 buttonPane2;
		/// <summary>
		/// Button actions come from the caller; each click handler below only invokes one of these.
		/// </summary>
		ColorBallCommandProcess quitProcess;
		ColorBallCommandProcess fullScreenProcess;
		ColorBallCommandProcess buyProcess;
		ColorBallCommandProcess helpProcess;
		ColorBallCommandProcess registerProcess;
		
		/// <summary>
		/// newGameProcess replaces the record, so a reference taken earlier can point at an old
		/// game.
		/// </summary>
		public ColorBallRecord getRecord()
		{
			return record ;
		}
		
        public ColorBallMainGuiV3(string gradeFile, ColorBallRecord record ,ColorBallCommandProcess quit,ColorBallCommandProcess fullScreen,
			ColorBallCommandProcess buy,ColorBallCommandProcess help,ColorBallCommandProcess register)
        {
			quitProcess = quit;fullScreenProcess=fullScreen;buyProcess=buy;helpProcess=help;registerProcess=register;
            this.record = record;
            boardCore = record.getBoardData();
            board = new ColorBallBoardGui(record.rule, new BoardPositionReport(boardPositionReport),
                new BoardPositionReport(boardPositionReport2), new BoardPositionReport(isGameOver));

			// The first render data is built right after boardCore is taken from the record and
			// before del() runs, matching the order used after every later change.
			board.myRenderData = boardCore.createColorBallRenderData(); boardCore.del();

            hint = new ColorBallHintGui(record.rule, boardCore.futureBalls, new ColorBallReport(hintDisplay));

			
           

            buttonPane2 = new ColorBallButtonPaneV2(new RoutedEventHandler(onClickNew), new RoutedEventHandler(onClickQuit), new RoutedEventHandler(onClickFull),
                new RoutedEventHandler(onClickRegister), new RoutedEventHandler(onClickBuy), new RoutedEventHandler(onClickHelp));
            currentGrade = new ColorBallCurrentGradeGui();
            historyGrades = new ColorBallHistoryGradesGui(gradeFile);

			
			
			
            currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

            this.Children.Add(board);
            this.Children.Add(hint);
            this.Children.Add(buttonPane2);
            this.Children.Add(currentGrade);
            this.Children.Add(historyGrades);

            this.LayoutUpdated += new EventHandler(myLayout);
			
            // An empty record starts a game at once, keeping the record's rule.
            if (record.isEmpty())
                newGameProcess();
		
        }

        /// <summary>
        /// The board is a square cut from the shorter side less 4, and the hint is a sixth of it;
        /// an 800x600 canvas gives a 596 board and a hint about 99.3 by 165.6.
        /// </summary>
        void myLayout(object sender, EventArgs e)
        {
            if (RenderSize.Width < 20 || RenderSize.Height < 20) return;
            if (RenderSize.Width < RenderSize.Height)
            {
                board.Width = board.Height = RenderSize.Width - 4;
            }
            else
            {
                board.Width = board.Height = RenderSize.Height - 4;
            }
            // The spare width used to centre the board reads the hint width from the previous
            // layout pass, because hint.Width is assigned below.
            double extra = RenderSize.Width - board.Width - hint.Width * 2;
            if (extra < 0) extra = 0;
            hint.Width = board.Width / 6;
            hint.Height = hint.Width * 5 / 3;

            currentGrade.Width = hint.Width; currentGrade.Height = hint.Height / 2;
            historyGrades.Width = hint.Width * 2; historyGrades.Height = hint.Height + currentGrade.Height;
            buttonPane2.Width = 100; buttonPane2.Height = 80;

            Canvas.SetLeft(board, extra / 2); Canvas.SetTop(board, 2);
            Canvas.SetLeft(hint, 5 + board.Width + (extra / 2)); Canvas.SetTop(hint, 2);
            Canvas.SetLeft(currentGrade, 5 + board.Width + (extra / 2)); Canvas.SetTop(currentGrade, 5 + hint.Height);

            // historyGrades.Height equals the hint and current-grade heights combined, so the
            // button pane lands 3 pixels under current grade, and history goes below the buttons.
            Canvas.SetLeft(buttonPane2, 5 + board.Width + (extra / 2)); Canvas.SetTop(buttonPane2, 8 + historyGrades.Height);
            Canvas.SetLeft(historyGrades, 5 + board.Width + (extra / 2)); Canvas.SetTop(historyGrades, hint.Height +
                currentGrade.Height + buttonPane2.Height + 30);
                
            
        }
        /// <summary>
        /// If the preview's cell is taken (ballColor above 0), the preview moves to the first ball
        /// from createBall(1). When no ball is returned, nothing is shown.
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
                if (board.isFull()) newGameProcess();
                if (!boardCore.isValid(p.x, p.y)) return;

                ColorBallStep step = new ColorBallStep();
                step.type = ColorBallStepType.Transform;
                step.move = new ColorBallMove();
                step.move.source = p;
                // Dao targets the centre cell, (4,4) on 9x9, and Yuan targets the middle column of
                // the clicked row.
                if (record.rule.Type == ColorBallType.Dao)
                    step.move.dest = new BoardPosition((byte)((record.rule.Width - 1) / 2), (byte)((record.rule.Height - 1) / 2));
                else if (record.rule.Type == ColorBallType.Yuan)
                    step.move.dest = new BoardPosition((byte)((record.rule.Width - 1) / 2), p.y);

                // Clicking the destination itself records nothing.
                if (!step.move.source.equals(step.move.dest))
                {
                    record.insertStep(step);
                    boardCore.transform(step.move.source, step.move.dest);
                    // transform makes a new preview list, so the hint panel is given it.
                    hint.setData(record.rule, boardCore.futureBalls);


                    board.myRenderData = boardCore.createColorBallRenderData();
                    boardCore.del();

                    board.InvalidateVisual();
                    hint.InvalidateVisual();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        void isGameOver(BoardPosition p)
        {
            gameOverProcess();
        }
        void boardPositionReport(BoardPosition p)
        {
            try
            {
				// While this returns true, board clicks have no effect.
				if(Veifiy.isOverdue())return;
                if (board.isFull()) newGameProcess();
                if (!boardCore.isValid(p.x, p.y)) return;

                // The grade is recorded once the board has no empty cell, before this click is
                // handled.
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
                    byte x = boardCore.selected.x;
                    byte y = boardCore.selected.y;
                    // The selection was copied above so the step keeps where the ball started.
                    // When tryMove fails, nothing is recorded.
                    bool wellMove = boardCore.tryMove(p.x, p.y);
                    if (wellMove)
                    {
                        ColorBallStep step = new ColorBallStep();
                        step.move = new ColorBallMove();
                        step.move.source = new BoardPosition(x, y);
                        step.move.dest = new BoardPosition(p.x, p.y);
                        // Only a move that removes nothing brings new balls, and findDel runs
                        // again because those balls can complete a removal.
                        int count = boardCore.findDel(record.rule.Del);
                        if (count <= 0)
                        {
                            step.newBalls = boardCore.everyCreateBall();
                            boardCore.findDel(record.rule.Del);
                        }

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

        void newGameProcess()
        {
			// The game in progress stays when Veifiy.isOverdue() is true and Veifiy.isRegister()
			// is false.
			if(Veifiy.isOverdue()&&!Veifiy.isRegister())return ;

            ColorBallRule rule = record.rule;
            record = new ColorBallRecord(rule);
            boardCore = new BoardData(record.rule);
            // Initial and preview balls come from a scratch BoardData and go into the record.
            // boardCore is then rebuilt from the record.
            record.initBalls = boardCore.initBall();
            record.initFutureBalls = boardCore.futureBalls;
            boardCore = record.getBoardData();

            board.setRule(record.rule);
			board.myRenderData = boardCore.createInitModeColorBallRenderData();
			
			

            boardCore.del();
			hint.setData(record.rule, boardCore.futureBalls);
            currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

            board.InvalidateVisual();
            hint.InvalidateVisual();

        }

        /// <summary>
        /// Reloads boardCore from the record and refreshes the board, hint and current grade
        /// together.
        /// </summary>
        void recordToDisplay()
        {
            boardCore = record.getBoardData();
			
			board.myRenderData = boardCore.createColorBallRenderData();  boardCore.del();
			
			hint.setData(record.rule, boardCore.futureBalls);
            currentGrade.updateInfo(boardCore.emptyRatio(), boardCore.totalDelete, boardCore.grade);

            board.InvalidateVisual();
            hint.InvalidateVisual();
        }
        /// <summary>
        /// Adds the current grade to the history only when the board has no empty cell.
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
       
       


        void onClickQuit(object sender, RoutedEventArgs e)
        {
			quitProcess();
            
        }

        void onClickFull(object sender, RoutedEventArgs e)
        {
            fullScreenProcess() ;
        }
        
        
        void onClickRegister(object sender, RoutedEventArgs e)
        {
            registerProcess() ;
        }
        
        void onClickBuy(object sender, RoutedEventArgs e)
        {
            buyProcess() ;
        }
        
         void onClickHelp(object sender, RoutedEventArgs e)
        {
            helpProcess();
        }

    }


}

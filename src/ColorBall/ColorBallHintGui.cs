/*
 * Draws the preview queue of upcoming balls as a grid of EveryCreate columns by Future rows and
 * reports the ball under a left click through the hintDisplay callback. Each render sizes square
 * cells to fit the canvas, draws the grid lines and then the balls, filling the bottom row left to
 * right first and moving upward; getPos inverts that layout to turn a click point into a queue
 * index.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;

namespace ColorBall
{
    class ColorBallHintGui : Canvas
    {
        LinkedList<BallData> futureBalls;
        ColorBallRule rule;
        ColorBallReport hintDisplay;
        double bx;
        double by;
        BallColors ballColors =new BallColors();
        double step = 100;
        double ballRadius = 45;
        /// <summary>
        /// The queue is kept by reference, so changes to that list appear at the next render; a
        /// replacement list has to be passed through setData.
        /// </summary>
        public ColorBallHintGui(ColorBallRule rule, LinkedList<BallData> fb, ColorBallReport hintDisplay)
        {
            this.rule = rule;
            this.futureBalls = fb;
            this.hintDisplay = hintDisplay;
            MouseLeftButtonDown += new MouseButtonEventHandler(MouseLeftButtonSelectProcess); 
            LayoutUpdated += new EventHandler(myLayout);
        }
        public void setData(ColorBallRule rule, LinkedList<BallData> fb)
        {
            this.rule = rule;
            this.futureBalls = fb;
        }
        // GUI布局时触发
        private void myLayout(object sender, EventArgs e)
        {
        }
        protected override void OnRender(DrawingContext dc)
        {
            computeParamters();
            drawBoard(dc);
            drawBalls(dc);
            
        }
        private void MouseLeftButtonSelectProcess(object sender, MouseEventArgs e)
        {
            int pos = getPos(e);
            if (pos < 0) { return; }
            int count = 0;
            // Walks the linked list up to the clicked index because LinkedList has no indexer.
            foreach (BallData item in futureBalls)
            {
                if (count == pos)
                {
                    hintDisplay(item);
                    return;
                }
                count++;
            }
            
        }
        private int getPos(MouseEventArgs e)
        {
            int position = -1;
            Point p = e.GetPosition(this);
            double x=p.X;
            double y=p.Y;
            int my=-1;
            int mx=-1;
            for (int i = 0; i < rule.EveryCreate; i++)
            {
                if (x>=(bx + step * i)&&x<=(bx + step * i + step))
                {
                    my = i;
                }
            }
            // Rows are counted from the bottom to match drawBalls. Example with EveryCreate 3 and
            // Future 2: a click in the top row, middle column gives mx 1 and my 1, so pos is 3 * 1
            // + 1 + 1 = 5 and the index returned is 4.
            for (int i = 0; i < rule.Future; i++)
            {
                if (y >= (by + step * i) && y <=(by + step * i + step))
                {
                    mx = (rule.Future-i-1);
                }
            }
            if (my>=0&&mx>=0)
            {
                int pos = rule.EveryCreate * mx + my+1;
                // Clicks on grid cells past the queue's end give -1.
                if (pos <= futureBalls.Count)
                {
                    position=pos-1;
                }
            }
            return position;
        }
        private void drawBoard(DrawingContext dc)
        {
            Pen nthPen = new Pen(Brushes.Black, 1.2);
            for (int i = 0; i <= rule.EveryCreate; i++)
            {
                Point p1 = new Point((bx + i * step), by);
                Point p2 = new Point((bx + i * step), (by + rule.Future * step));
                dc.DrawLine(nthPen, p1, p2);
            }
            for (int i = 0; i <= rule.Future; i++)
            {
                Point p1 = new Point((bx), (by + i * step));
                Point p2 = new Point((bx + rule.EveryCreate * step), (by + i * step));
                dc.DrawLine(nthPen, p1, p2);
            }
        }
        private void drawBalls(DrawingContext dc)
        {
            int mx = 0;
            int my = 1;
            foreach (BallData item in futureBalls)
            {
                // The first EveryCreate balls sit in the bottom row, since my starts at 1 and the
                // row is Future - my.
                Point p = new Point(bx + step * mx + step / 2, (by + step * (rule.Future - my) + step / 2));
                dc.DrawEllipse(ballColors.myColors[item.color], null, p, ballRadius, ballRadius);
                mx++;
                if (mx == rule.EveryCreate)
                {
                    my++;
                    mx = 0;
                }
                
            }

        }
        private void computeParamters()
        {
            Size s = this.RenderSize;
            bx = 0;
            by = 0;
            // The smaller of the two sizes keeps cells square and the whole grid inside the
            // canvas; the radius leaves a 2-unit gap inside each cell.
            double tx = s.Width / rule.EveryCreate;
            double ty = s.Height / rule.Future;
            if (tx > ty)
            {
                step = ty;
            }
            else
            {
                step = tx;
            }
            ballRadius = step / 2 - 2;
        }
    }//end class
}

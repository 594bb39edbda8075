/*
 * Draws a stone board on a canvas and turns left clicks into selections and moves. The constructor
 * seeds a BoardData with sample cells and hooks LayoutUpdated and the click handler.
 * LayoutUpdated, OnRender and clicks all go through reDrawAllDo, which rebuilds the grid, the
 * stone ellipses and the animated selected stone only when the render size differs from lastSize;
 * clicks force a rebuild by clearing lastSize. The margin bx, by and cell size step saved by the
 * last rebuild are what the click handler uses to map a point back to a cell.
 */
namespace FiveStone
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;

    /// <summary>
    /// Canvas that draws the rule's grid and one ellipse per non-zero cell, and bobs the selected
    /// stone up and down; it redraws when its render size changes or a click changes the board.
    /// </summary>
    class BoardCanvas : Canvas
    {
        private FiveStoneRule myRule;
        private BoardData    myCoreData;


        public BoardCanvas(FiveStoneRule rule)
        {
            myRule = rule;

            myCoreData = new BoardData(rule);

            // Sample cells with values 1 to 7; each non-zero value is used as an index into the
            // StoneColors tables when stones are drawn.
            myCoreData.myCoreData[1, 1] = 1;
            myCoreData.myCoreData[1, 2] = 1;
            myCoreData.myCoreData[2, 2] = 2;
            myCoreData.myCoreData[2, 3] = 2;

            myCoreData.myCoreData[3, 3] = 3;
            myCoreData.myCoreData[4, 4] = 4;
            myCoreData.myCoreData[5, 5] = 5;
            myCoreData.myCoreData[6, 6] = 6;
            myCoreData.myCoreData[7, 7] = 7;

            lastSize = this.RenderSize;
            this.Background = System.Windows.Media.Brushes.Gray;

            aRectangle = new Rectangle();
            aRectangle.Stroke          = Brushes.Black;
            aRectangle.StrokeThickness = 1;

            this.Children.Add(aRectangle);

            // LayoutUpdated also fires after the layout passes that the added children cause; the
            // size check in reDrawAllDo makes those calls return early.
            this.LayoutUpdated += reDrawAll;

            this.MouseLeftButtonDown += MouseLeftButtonDownProcess;
        }




        /// <summary>
        /// Picks the cell size as the smaller of width per column and height per row so the whole
        /// grid fits, then sizes the framed rectangle and paints grid lines into its fill. For
        /// example, 400 by 300 with 10 by 10 cells gives 40 and 30, so step is 30 and the rectangle
        /// is 300 by 300.
        /// </summary>
        private double drawBoard(double bx, double by, double ex, double ey, int countX, int countY)
        {
            double step = 100;
            if ((ex - bx) / countX > (ey - by) / countY)
            {
                step = (ey - by) / countY;
            }
            else
            {
                step = (ex - bx) / countX;
            }
            // A small window gives a cell below the 8 pixels that the stone inset takes; it is
            // clamped to 8 so stone widths (step - 8) are never negative.
            if (step < 8)
            {
                step = 8;
            }

            Canvas.SetTop(aRectangle, bx);
            Canvas.SetLeft(aRectangle, by);
            aRectangle.Width  = step * countX;
            aRectangle.Height = step * countY;
            GeometryDrawing geometryDrawing = new GeometryDrawing();

            GeometryGroup geometryGroup1 = new GeometryGroup();
            double wide    = aRectangle.Height;

            // Each loop draws one more line than there are cells, at equal fractions of the size:
            // with countY 10 and a size of 300, lines fall every 30 units.
            for (int i = 0; i <= countY; i++)
            {
                LineGeometry myLineGeometry = new LineGeometry();
                myLineGeometry.StartPoint = new Point(0, wide * i / countY);
                myLineGeometry.EndPoint   = new Point(wide, wide * i / countY);
                geometryGroup1.Children.Add(myLineGeometry);
            }

            wide = aRectangle.Height;
            for (int i = 0; i <= countX; i++)
            {
                LineGeometry myLineGeometry = new LineGeometry();
                myLineGeometry.StartPoint = new Point(wide * i / countX, 0);
                myLineGeometry.EndPoint   = new Point(wide * i / countX, wide);
                geometryGroup1.Children.Add(myLineGeometry);
            }
            geometryDrawing.Geometry = geometryGroup1;
            geometryDrawing.Brush    = Brushes.Blue;

            Pen boardPen = new Pen();
            boardPen.Thickness    = 1.8;
            boardPen.Brush        = new LinearGradientBrush(Colors.Black, Colors.Black, new Point(0, 0), new Point(1, 1));
            geometryDrawing.Pen   = boardPen;
            DrawingBrush myBrush2 = new DrawingBrush();
            myBrush2.Drawing = geometryDrawing;
            aRectangle.Fill  = myBrush2;

            return step;
        }

        /// <summary>
        /// Builds one unattached ellipse per non-zero cell and leaves out the selected cell,
        /// because drawBeSelectedStone draws that one with its animation. Rows are flipped so that
        /// j 0 is the bottom row: with by 5, step 30 and Height 9, cell j 0 has its top at 5 + 30 *
        /// 8 + 4 = 249.
        /// </summary>
        private LinkedList<Ellipse> drawAllStone(double bx, double by, double step, BoardData data)
        {
            LinkedList<Ellipse> tempStoneFigure = new LinkedList<Ellipse>();

            for (int i = 0; i < data.Width; i++)
            {
                for (int j = 0; j < data.Height; j++)
                {
                    if (data.myCoreData[i, j] != 0)
                    {
                        if (i == data.selectX & j == data.selectY)
                        {
                        }
                        else
                        {
                            Ellipse ellipse = new Ellipse();

                            ellipse.Stroke = stoneColors.myColors2[data.myCoreData[i, j]];
                            ellipse.Fill   = stoneColors.myColors[data.myCoreData[i, j]];
                            // The 4-pixel inset on each side leaves step - 8 for the diameter;
                            // drawBoard keeps step at 8 or more.
                            ellipse.Width  = ellipse.Height = step - 8;
                            Canvas.SetLeft(ellipse, bx + step * i + 4);
                            Canvas.SetTop( ellipse, by + step * (data.Height - 1 - j) + 4);
                            tempStoneFigure.AddFirst(ellipse);
                        }
                    }
                }
            }

            return tempStoneFigure;
        }




        /// <summary>
        /// Returns without drawing when nothing is selected. Otherwise it adds one ellipse for the
        /// selected cell and starts a repeating animation along a 6-pixel vertical path at that
        /// cell.
        /// </summary>
        private void drawBeSelectedStone(double bx, double by, double step, BoardData data)
        {
            if (!myCoreData.isSelectedStone())
            {
                return;
            }

            int x = myCoreData.selectX;
            int y = myCoreData.selectY;

            // A fresh name scope on each call lets the transform be registered under the same name
            // again, since registering a name twice in one scope throws.
            NameScope.SetNameScope(this, new NameScope());

            Ellipse ellipse = new Ellipse();

            ellipse.Stroke            = stoneColors.myColors2[data.myCoreData[x, y]];
            ellipse.Fill              = stoneColors.myColors[data.myCoreData[x, y]];
            ellipse.Width             = ellipse.Height = step - 8;
            beSelectedStoneFigure     = ellipse;

            this.Children.Add(beSelectedStoneFigure);

            // The ellipse gets no Canvas position of its own, so the offset from the path
            // animation is what places it at the cell.
            MatrixTransform myTransform = new MatrixTransform();

            ellipse.RenderTransform = myTransform;
            this.RegisterName("FiveStoneSelectedMatrixTransform", myTransform);

            PathGeometry myPathGeometry = new PathGeometry();

            PathFigure myPathFigure = new PathFigure();
            double x0 = bx + step * x + 4;
            double y0 = by + step * (data.Height - 1 - y) + 4;

            // The path runs from 3 pixels below the stone's top-left corner to 3 pixels above it;
            // with no reverse, each 0.5-second cycle rises 6 pixels and then starts again at the
            // lower point.
            myPathFigure.StartPoint = new Point(x0, y0 + 3);
            LineSegment myLineSegment = new LineSegment(new Point(x0, y0 - 3), false);

            myPathFigure.Segments.Add(myLineSegment);
            myPathGeometry.Figures.Add(myPathFigure);

            myPathGeometry.Freeze();

            MatrixAnimationUsingPath myMatrixAnimation = new MatrixAnimationUsingPath();
            myMatrixAnimation.PathGeometry = myPathGeometry;
            myMatrixAnimation.Duration     = TimeSpan.FromSeconds(0.5);

            myMatrixAnimation.RepeatBehavior = RepeatBehavior.Forever;

            Storyboard.SetTargetName(
                myMatrixAnimation,
                "FiveStoneSelectedMatrixTransform");
            Storyboard.SetTargetProperty(myMatrixAnimation, new PropertyPath(MatrixTransform.MatrixProperty));

            Storyboard sb = new Storyboard();
            sb.Children.Add(myMatrixAnimation);

            // Begun controllable, so reDrawAllDo can stop it when the stone is drawn again.
            sb.Begin(this, true);
            beSelectedStoneStoryboard = sb;
        }




        private void drawBeMovedStone(double bx, double by, double step, BoardData data)
        {
        }




        private void reDrawAll(object sender, EventArgs e)
        {
            reDrawAllDo();
        }

        int skippedRedraws = 0;
        int fullRedraws = 0;
        /// <summary>
        /// The two counters only count calls; neither affects drawing.
        /// </summary>
        private void reDrawAllDo()
        {
            System.Windows.Size renderSize = this.RenderSize;

            // Only a size different from the last drawn one triggers a rebuild; callers that must
            // redraw at the same size clear lastSize first.
            if (lastSize.Equals(renderSize))
            {
                skippedRedraws++;
                return;
            }
            lastSize = renderSize;

            // A fixed 5-pixel margin on the top and left; the right and bottom limits are the
            // render size less that margin.
            bx = 5;
            by = 5;
            step = drawBoard(bx, by, renderSize.Width - bx, renderSize.Height - by, myRule.Width, myRule.Height);

            // Old stone ellipses are removed before the new list replaces stoneFigure, so each
            // rebuild leaves only the current ones on the canvas.
            foreach (Ellipse ss in stoneFigure)
            {
                this.Children.Remove(ss);
            }

            stoneFigure = drawAllStone(bx, by, step, myCoreData);
            foreach (Ellipse ss in stoneFigure)
            {
                this.Children.Add(ss);
            }

            // beSelectedStoneFigure and its storyboard are set together, so a selected ellipse
            // from an earlier rebuild is removed and its animation stopped.
            if (beSelectedStoneFigure != null)
            {
                this.Children.Remove(beSelectedStoneFigure);
                beSelectedStoneStoryboard.Stop(this);
            }
            drawBeSelectedStone(bx, by, step, myCoreData);

            fullRedraws++;
        }

        /// <summary>
        /// Maps the click to a cell using bx, by and step from the last rebuild; only a point
        /// strictly inside a cell matches, so a click on a grid line or outside the grid leaves -1.
        /// With bx 5 and step 30, x 50 falls in column 1 since 35 &lt; 50 &lt; 65; y is flipped
        /// like the drawing, so y 50 with Height 9 gives row 7.
        /// </summary>
        void MouseLeftButtonDownProcess(object sender, MouseEventArgs e)
        {
            Point aPoint = e.GetPosition(this);

            double x = aPoint.X;
            double y = aPoint.Y;

            int posX = -1;
            int posY = -1;
            for (int i = 0; i < myCoreData.Width; i++)
            {
                if (x > bx + step * i & x < bx + step * i + step)
                {
                    posX = i;
                }
            }

            for (int i = 0; i < myCoreData.Height; i++)
            {
                if (y > by + step * i & y < by + step * i + step)
                {
                    posY = myCoreData.Height - 1 - i;
                }
            }

            BoardPos pos = new BoardPos(posX, posY);
            if (myCoreData.isValid(pos.x, pos.y))
            {
                if (myCoreData.isStone(pos.x, pos.y))
                {
                    myCoreData.selectX = pos.x;
                    myCoreData.selectY = pos.y;
                    // Clicking a stone makes it the selection. lastSize is cleared so that
                    // reDrawAllDo draws it even though the size has not changed.
                    lastSize = Size.Empty;
                    reDrawAllDo();
                }
                else
                {
                    bool changed = myCoreData.tryMove(pos.x, pos.y);
                    if (changed)
                    {
                        // The moved stone is drawn the same way, with new ellipses on the canvas.
                        lastSize = Size.Empty;
                        reDrawAllDo();
                    }
                }
            }

            // InvalidateVisual leads to OnRender, and the reDrawAllDo call there is skipped
            // because the size now matches lastSize.
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            // The panel paints its gray background.
            base.OnRender(dc);
            reDrawAllDo();
        }


        /// <summary>
        /// Both are set only by drawBeSelectedStone and are never cleared; they keep the last
        /// selected stone so the next rebuild can remove it and stop its animation.
        /// </summary>
        private Ellipse beSelectedStoneFigure = null;
        private Storyboard beSelectedStoneStoryboard = null;

        private LinkedList<Ellipse> stoneFigure = new LinkedList<Ellipse>();

        private Rectangle aRectangle;

        /// <summary>
        /// These hold the layout from the last rebuild and are read by the click handler; they stay
        /// 0 until the first rebuild.
        /// </summary>
        private double bx   = 0;
        private double by   = 0;
        private double step = 0;

        StoneColors stoneColors = new StoneColors();

        Size        lastSize = new System.Windows.Size(1, 1);
    }
}

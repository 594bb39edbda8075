/*
 * Shows three lines of status text on a canvas: the empty-space percentage, the deletion total and
 * the grade. The font size follows the canvas height. Callers pass new numbers to updateInfo,
 * which stores them in fields and invalidates the visual. OnRender then draws from those fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorBall
{
    class ColorBallCurrentGradeGui : Canvas
    {
        private int emptyRatio;
        private int totalDelete;
        private int grade;

        public ColorBallCurrentGradeGui()
        {
            LayoutUpdated += new EventHandler(myLayout);
        }

        private void myLayout(object sender, EventArgs e)
        {
        }


        public void updateInfo(int emptyRatio, int totalDelete, int grade)
        {
            this.emptyRatio = emptyRatio;
            this.totalDelete = totalDelete;
            this.grade = grade;

            // The stored values are only read in OnRender, and invalidating schedules that render
            // so the drawn text matches the new numbers.
            InvalidateVisual();
        }


        protected override void OnRender(DrawingContext dc)
        {
            drawGrade(dc);

        }



        private void drawGrade(DrawingContext dc)
        {
            Size size = RenderSize;

            // The font size is one fifth of the height. With a 100-unit-high canvas, h = 20 and
            // the three lines start at y = 10, 40 and 70. Before the first layout RenderSize is
            // zero, so h is 0 and nothing is drawn.
            double h = (RenderSize.Height / 5);
            if (h <= 0)
            {
                return;
            }

            FormattedText ratio = new FormattedText("space:" + emptyRatio + "%",
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight, new Typeface("Verdana"), h, Brushes.Black);

            FormattedText delete = new FormattedText("delete:" + totalDelete,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight, new Typeface("Verdana"), h, Brushes.Black);

            FormattedText gradeText = new FormattedText("grade:" + grade,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight, new Typeface("Verdana"), h, Brushes.Black);

            // Spacing is 1.5 × h between line tops, and each line is h tall, so there is a
            // half-line gap between them.
            dc.DrawText(ratio, new Point(1, h / 2));
            dc.DrawText(delete, new Point(1, h * 2));
            dc.DrawText(gradeText, new Point(1, h * 3.5));

        }




    }
}

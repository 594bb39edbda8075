/*
 * Builds a fixed table of WPF brushes for painting balls, looked up by index. The constructor
 * fills the array once: slot 0 gets a plain solid gray and the other filled slots get shaded
 * radial gradients from CreateBrush. Each gradient runs from a light color at the highlight to a
 * dark color at the rim, which gives the ball a rounded look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ColorBall
{
    public class BallColors
    {
        /// <summary>
        /// Holds 20 slots, but only indices 0 to 13 and 19 are assigned, so indices 14 to 18 stay
        /// null.
        /// </summary>
        public readonly Brush[] myColors = new Brush[20];
        public BallColors() {
            // Index 0 is a flat solid brush with no gradient shading.
            myColors[0] = Brushes.DarkGray;
            myColors[1] = CreateBrush(Colors.WhiteSmoke, Colors.Red, Colors.DarkRed);
            myColors[2] = CreateBrush(Colors.White, Colors.OrangeRed, Colors.OrangeRed);
            myColors[3] = CreateBrush(Colors.WhiteSmoke, Colors.Green, Colors.DarkGreen);
            myColors[4] = CreateBrush(Colors.WhiteSmoke, Colors.HotPink, Colors.DeepPink);
            myColors[5] = CreateBrush(Colors.WhiteSmoke, Colors.Blue, Colors.DarkBlue);
            myColors[6] = CreateBrush(Colors.WhiteSmoke, Colors.MediumVioletRed, Colors.DarkViolet);
            myColors[7] = CreateBrush(Colors.WhiteSmoke, Colors.Coral, Colors.Brown);
            myColors[8] = CreateBrush(Colors.Silver, Colors.Black, Colors.Black);
            myColors[9] = CreateBrush(Colors.WhiteSmoke, Colors.Indigo, Colors.Indigo);
            myColors[10] = CreateBrush(Colors.WhiteSmoke, Colors.Maroon, Colors.Maroon);
            myColors[11] = CreateBrush(Colors.Silver, Colors.LightSkyBlue, Colors.LightSeaGreen);
            myColors[12] = CreateBrush(Colors.WhiteSmoke, Colors.DarkKhaki, Colors.DarkKhaki);
            myColors[13] = CreateBrush(Colors.WhiteSmoke, Colors.LightGray, Colors.Silver);

            myColors[19] = CreateBrush(Colors.White, Colors.LightGray, Colors.Gray);
        }

        private static RadialGradientBrush CreateBrush(Color light, Color middle, Color dark)
        {
            var b = new RadialGradientBrush();
            // In relative coordinates the focal point sits right of center and near the top, so
            // the highlight appears at the upper right.
            b.GradientOrigin = new Point(0.75, 0.25);
            // Offsets 0.0, 0.5 and 1.0 run from the focal point out to the rim.
            b.GradientStops.Add(new GradientStop(light, 0.0));
            b.GradientStops.Add(new GradientStop(middle, 0.5));
            b.GradientStops.Add(new GradientStop(dark, 1.0));
            return b;

        }

    }


}

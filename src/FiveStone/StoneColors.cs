/*
 * Builds two 20-slot brush tables indexed by colour number. myColors holds shaded radial brushes,
 * and myColors2 holds a solid brush for the same slot. Slots 1 to 13 and slot 19 are set in both
 * tables, slot 0 is set only in myColors as plain gray, and the other slots stay null.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace FiveStone
{
    public class StoneColors
    {
        /// <summary>
        /// readonly fixes only the array references; callers can still replace the entries.
        /// </summary>
        public readonly Brush[] myColors = new Brush[20];
        public readonly Brush[] myColors2 = new Brush[20];
        public StoneColors()
        {
            // Slot 0 is a flat brush with no gradient, and myColors2[0] stays null.
            myColors[0] = Brushes.Gray;
            myColors[1] = CreateBrush(Colors.WhiteSmoke, Colors.Red, Colors.DarkRed);
            myColors2[1] = Brushes.DarkRed;

            myColors[2] = CreateBrush(Colors.White, Colors.OrangeRed, Colors.OrangeRed);
            myColors2[2] = Brushes.OrangeRed;

            myColors[3] = CreateBrush(Colors.WhiteSmoke, Colors.Green, Colors.DarkGreen);
            myColors2[3] = Brushes.DarkGreen;

            myColors[4] = CreateBrush(Colors.WhiteSmoke, Colors.HotPink, Colors.DeepPink);
            myColors2[4] = Brushes.DeepPink;

            myColors[5] = CreateBrush(Colors.WhiteSmoke, Colors.Blue, Colors.DarkBlue);
            myColors2[5] = Brushes.DarkSlateBlue;

            myColors[6] = CreateBrush(Colors.WhiteSmoke, Colors.MediumVioletRed, Colors.DarkViolet);
            myColors2[6] = Brushes.DarkViolet;

            myColors[7] = CreateBrush(Colors.WhiteSmoke, Colors.Coral, Colors.Brown);
            myColors2[7] = Brushes.Brown;

            myColors[8] = CreateBrush(Colors.Silver, Colors.Black, Colors.Black);
            myColors2[8] = Brushes.Black;

            myColors[9] = CreateBrush(Colors.WhiteSmoke, Colors.DarkKhaki, Colors.DarkKhaki);
            myColors2[9] = Brushes.DarkKhaki;

            myColors[10] = CreateBrush(Colors.WhiteSmoke, Colors.Indigo, Colors.Indigo);
            myColors2[10] = Brushes.Beige;

            myColors[11] = CreateBrush(Colors.WhiteSmoke, Colors.Maroon, Colors.Maroon);
            myColors2[11] = Brushes.Maroon;

            myColors[12] = CreateBrush(Colors.Silver, Colors.LightSkyBlue, Colors.LightSeaGreen);
            myColors2[12] = Brushes.LightSeaGreen;

            myColors[13] = CreateBrush(Colors.WhiteSmoke, Colors.LightGray, Colors.Silver);
            myColors2[13] = Brushes.Silver;


            myColors[19] = CreateBrush(Colors.White, Colors.LightGray, Colors.Gray);
            myColors2[19] = Brushes.Gray;


        }

        /// <summary>
        /// The bright spot sits at (0.75, 0.25) of the brush bounds, toward the top right. The
        /// colour runs light at that origin, middle halfway and dark at the edge.
        /// </summary>
        static RadialGradientBrush CreateBrush(Color light, Color middle, Color dark)
        {
            RadialGradientBrush res = new RadialGradientBrush();
            res.GradientOrigin = new Point(0.75, 0.25);
            res.GradientStops.Add(new GradientStop(light, 0d));
            res.GradientStops.Add(new GradientStop(middle, 0.5d));
            res.GradientStops.Add(new GradientStop(dark, 1d));
            return res;
        }

    }

}

/*
 * Declares a class in ColorBall.D3 whose constructor sets no state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ColorBall.D3
{
    public class Test
    {
        public Test()
        {

        }
    }

}

/*
 * Pairs a board position with a linked list of screen points for colored balls.
 */
namespace ColorBall {
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.Generic;

    class PositionPoints {
        internal BoardPosition pos;
        internal LinkedList<Point> points = new LinkedList<Point>();	// 颜色球的位置
    }
}

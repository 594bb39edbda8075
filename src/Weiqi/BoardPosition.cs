/*
 * Mutable X,Y pair of board coordinates with no range checks.
 */
namespace Weiqi
{
    class BoardPosition
    {
        private int x;
        private int y;

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

    }
}

/*
 * Describes a board area as a start corner and an extent in X and Y, defaulting to start 0,0 and
 * length 1 each. It only stores the values and checks no ranges.
 */
namespace Weiqi
{
    class BoardDefine
    {
        public int XLength
        {
            get { return xLength; }
            set { xLength = value; }
        }

        public int YLength
        {
            get { return yLength; }
            set { yLength = value; }
        }

        public int XStart
        {
            get { return xStart; }
            set { xStart = value; }
        }

        public int YStart
        {
            get { return yStart; }
            set { yStart = value; }
        }

        private int xStart = 0;
        private int yStart= 0;
        private int xLength = 1;
        private int yLength = 1;

    }


}

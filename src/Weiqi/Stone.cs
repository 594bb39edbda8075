/*
 * Data holder for a stone: its board position, color, a number and two flags. Every value is
 * settable without checks, and Position stays null until assigned.
 */
using System;

namespace Weiqi
{
    class Stone
    {
        private BoardPosition position;

        private StoneFlag flag;

        private StoneTmpFlag tmpFlag;

        private int number;

        private StoneColor color;

        public StoneColor Color
        {
            get { return color; }
            set { color = value; }
        }

        public Int32 Number
        {
            get { return number; }
            set { number = value; }
        }

        public StoneTmpFlag TmpFlag
        {
            get { return tmpFlag; }
            set { tmpFlag = value; }
        }

        public StoneFlag Flag
        {
            get { return flag; }
            set { flag = value; }
        }

        public BoardPosition Position
        {
            get { return position; }
            set { position = value; }
        }
    }
}

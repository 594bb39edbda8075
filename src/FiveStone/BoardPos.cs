/*
 * Holds an immutable grid coordinate and compares positions for equality or for side-by-side
 * adjacency.
 */
using System;
namespace FiveStone
{
    class BoardPos
    {
        public readonly int x;
        public readonly int y;
        public BoardPos(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public bool adjacent(BoardPos p)
        {
           // Diagonal neighbours fail both tests: (2,3) and (3,4) differ by one on each axis, so
           // this returns false.
           if( Math.Abs(x-p.x)==1 && y==p.y)
            {
                return true;
            }
            else if(Math.Abs(y - p.y) == 1 && x == p.x)
            {
                return true;
            }
            return false;
        }
        public bool equals(BoardPos p)
        {
            if(p.x==x&&p.y==y)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

}

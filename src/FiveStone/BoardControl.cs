/*
 * Runs a stone-moving board game on a WPF Canvas: a click on a stone selects it, and a click on an
 * empty cell moves the selected stone there if a chain of adjacent empty cells connects them.
 * BoardData holds the grid of colour bytes and the game state; for a move it gathers the empty
 * cells into connected groups with BoardPosGroups and searches one group breadth-first for the
 * route. After a move, runs of rule.Del equal colours are flagged for removal, and when none form,
 * new random stones are placed and the check runs again. BoardControl turns clicks into cell
 * coordinates, calls these methods, then asks for a redraw; OnRender draws the grid and stones and
 * animates the route, new stones and flagged stones. Rendering consumes one-shot state on
 * BoardData: createFlag is cleared as each new stone is drawn, path is dropped after its
 * animation, and del empties and scores the flagged cells once the frame is drawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms.Integration;
using System.Linq;


namespace FiveStone
{
    /** @class BoardPosGroup
     *  @brief
     *      BorderPos 의 연결된 표현의 집합
     */
    class BoardPosGroup
    {
        /// <summary>
        /// Points of one connected region; add does not check whether a point is already present.
        /// </summary>
        public LinkedList<BoardPos> mem = new LinkedList<BoardPos>();   

        /// <summary>
        /// 연결된 집합에 점을 추가
        /// </summary>
        public void add( BoardPos p )
        {
            // Prepends the point, so members are kept newest first.
            mem.AddFirst( p );
        }

        /// <summary>
        /// 연결된 집합에 두 연결된 집합 합함
        /// </summary>
        public void add( BoardPosGroup g )
        {
            // Copies each point of g into this group one by one; g itself is left unchanged, so
            // both groups list those points afterwards.
            foreach( BoardPos p in g.mem )
            {
                add( p );
            }
        }

        /// <summary>
        /// 연결된 집합에 한 점이 연결 되었는지 검사
        /// </summary>
        public bool adjacent( BoardPos p )
        {
            // True as soon as any member passes BoardPos.adjacent with p; an empty group gives
            // false.
            foreach( BoardPos ng in mem )
            {
                if( p.adjacent( ng ) )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 연결된 집합에 두 연결된 집합 연결 되었는지 검사
        /// </summary>
        public bool adjacent( BoardPosGroup g )
        {
            // The groups touch when any member of this group is adjacent to some member of g; the
            // work grows with the product of both sizes.
            foreach( BoardPos p in mem )
            {
                if( g.adjacent( p ) )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 연결된 집합에 이 점이 포함 되어 있는지 검사
        /// </summary>
        public bool contain( BoardPos p )
        {
            // Membership is decided by BoardPos.equals; an empty group contains nothing.
            foreach( BoardPos i in mem )
            {
                if( p.equals( i ) )
                    return true;
            }
            return false;
        }

    } // class BoardPosGroup

    /** @class BoardPosGroups
        @brief
            BorderPos 의 연결된 표현의 집합들
       */
    class BoardPosGroups
    {
        /// <summary>
        /// Connected groups of points; each add merges into one group the new point and every group
        /// it touches.
        /// </summary>
        protected LinkedList<BoardPosGroup> mem = new LinkedList<BoardPosGroup>();

        /// <summary>
        /// BoardPosGroup 을 더함
        /// </summary>
        public void add( BoardPos b )
        {
            // Works as an incremental union: the new point starts its own group, every existing
            // group adjacent to it is folded in, those groups are dropped and the merged one is
            // put in front. Example: groups {A} and {C} and a new point B adjacent to both end up
            // as a single group holding A, B and C.
            LinkedList<BoardPosGroup> delGlist = new LinkedList<BoardPosGroup>();
            BoardPosGroup newBoardPosGroup = new BoardPosGroup();
            newBoardPosGroup.add( b );
            foreach( BoardPosGroup g in mem )
            {
                if( g.adjacent( b ) )
                {
                    delGlist.AddLast( g );
                    newBoardPosGroup.add( g );
                }
            }
            // Removal happens after the scan because changing mem while the foreach enumerates it
            // would throw.
            foreach( BoardPosGroup g in delGlist )
            {
                mem.Remove( g );
            }
            mem.AddFirst( newBoardPosGroup );
        }

        /// <summary>
        /// 두 점이 한 영역 내에 놓여있는지 검사
        /// </summary>
        public BoardPosGroup isInOneArea( BoardPos p1 , BoardPos p2 )
        {
            // Returns the first group holding both points, or null if none does; points in
            // different groups are not connected.
            foreach( BoardPosGroup g in mem )
            {
                if( g.contain( p1 ) && g.contain( p2 ) )
                {
                    return g;
                }
            }
            return null;
        }

        /// <summary>
        /// 두 점 사이의 경유해야할 보드상의 점들 반환
        /// </summary>
        public LinkedList<BoardPos> getPath( BoardPos source , BoardPos dest )
        {
            // Stays empty and is returned as is when the search uses up the group without reaching
            // dest.
            LinkedList<BoardPos> path = new LinkedList<BoardPos>();

            /// 두 점이 연결 되어 있는지 확인
            BoardPosGroup g = isInOneArea( source , dest );
            if( g == null )
            {
                return null;
            }

            // Frontier of a breadth-first search: each BoardPath holds the cells walked so far in
            // path and the cell it has reached in dest, starting at source with an empty path.
            LinkedList<BoardPath> tryPathLlist = new LinkedList<BoardPath>();
            BoardPath tp = new BoardPath();
            tp.dest = source;
            tryPathLlist.AddFirst( tp );

            // Each pass extends every frontier path by one step; reached cells are removed from
            // g.mem, so the group shrinks and the loop ends once it has no cells left.
            while( g.mem.Count != 0 )
            {
                LinkedList<BoardPath> newTryPathLlist = new LinkedList<BoardPath>();
                foreach( BoardPath p in tryPathLlist )
                {
                    LinkedList<BoardPos> delList = new LinkedList<BoardPos>();
                    foreach( BoardPos np in g.mem )
                    {
                        // Only members adjacent to this path's end cell are taken, and the
                        // destination test comes first so the search stops on the first path that
                        // reaches it.
                        if( np.adjacent( p.dest ) )
                        {
                            if( np.equals( dest ) )
                            {
                                // Reuses the frontier path's own list and appends its end cell and
                                // dest, so the result runs from source to dest inclusive. Example:
                                // S next to A, A next to B and B next to D gives [S, A, B, D] on
                                // the third pass.
                                path = p.path;
                                path.AddLast( p.dest );
                                path.AddLast( np );
                                return path;
                            }
                            // A new branch copies the old path plus the old end cell, so sibling
                            // branches never share one list.
                            BoardPath nbp = new BoardPath();
                            nbp.dest = np;
                            nbp.add( p.path );
                            nbp.add( p.dest );
                            newTryPathLlist.AddLast( nbp );
                            delList.AddLast( np );
                        }
                    }
                    /// 다시 검색하지 않도록
                    foreach( BoardPos p_ in delList )
                    {
                        g.mem.Remove( p_ );
                    }
                    // Reassigning the variable does not disturb the running foreach, which keeps
                    // enumerating the list it started with; the new frontier is used on the next
                    // pass of the while loop.
                    tryPathLlist = newTryPathLlist;
                }
            }
            // Reached only when the group ran out of cells without reaching dest; the list is then
            // empty.
            return path;
        }
    }// public class BoardPosGroups

    /** @class BoardControl
     *  @brief 
     *      보드 표현을 위한 Canvas
     */
    class BoardControl : Canvas
    {
        /// <summary>
        /// Supplies grid size, line length and stone counts to drawing and to the click handler.
        /// </summary>
        FiveStoneRule myRule;
        BoardData myCoreData; // 보드표현을 위하 핵심데이터

        /// <summary>
        /// Top-left pixel of the grid, set to a fixed 5-pixel margin by computeParamter.
        /// </summary>
        double bx , by; // 보드 시작 좌표
        /// <summary>
        /// Right edge of the drawing area in pixels (render width minus the margin); it and ey are
        /// recomputed before each draw.
        /// </summary>
        double ex = 100; // 보드의 크기
        double ey = 100; // 보드의 크기

        /// <summary>
        /// Side of one square cell in pixels; every cell centre is the grid origin plus step times
        /// the index plus half a step.
        /// </summary>
        double step = 100; // 보드의 각 스텝
        Size lastSize = new Size( 1 , 1 ); // 크기가 변경 되었는지 검사하기 위한

        /// <summary>
        /// myColors is indexed directly by a cell's colour byte.
        /// </summary>
        StoneColors stoneColors = new StoneColors(); // 보드가 사용하는 돌 색상

        /// <summary>
        /// 생성자
        /// </summary>
        public BoardControl( FiveStoneRule rule )
        {
            myRule = rule;

            // BoardData places the rule.Init starting stones itself.
            myCoreData = new BoardData( rule );

            lastSize = this.RenderSize;

            this.Background = System.Windows.Media.Brushes.Gray;

            // Layout changes recompute the geometry so a click is mapped with the current cell
            // size even before the next render.
            LayoutUpdated += LayoutUpdatedProcess;
            MouseLeftButtonDown += MouseLeftButtonSelectProcess;
        }

        protected override void OnRender( DrawingContext dc )
        {
            // WPF calls this whenever the control is invalidated or laid out again; all drawing
            // goes through here.
            reDrawAllDo(dc);
        }

        /// <summary>
        /// 오목판 좌표로 변환 후 작업 수행
        /// </summary>
        void MouseLeftButtonSelectProcess( object sender , MouseEventArgs e )
        {
            // Finds the column and row whose pixel band strictly contains the click; a click
            // outside the grid or exactly on a grid line leaves the index at -1, which isValid
            // rejects.
            Point mousePoint_ = e.GetPosition( this );
            double x_ = mousePoint_.X;
            double y_ = mousePoint_.Y;

            int bx_ = -1;
            int by_ = -1;

            for( int i = 0 ; i < myCoreData.Width ; i++ )
            {
                if( x_ > bx + step * i & x_ < bx + step * i + step )
                {
                    bx_ = i;
                }
            }

            for( int j = 0 ; j < myCoreData.Height ; j++ )
            {
                if( y_ > by + step * j & y_ < by + step * j + step )
                {
                    // Screen rows run top-down but board rows bottom-up, so board row 0 is the
                    // bottom row of cells. Example: with Height 9, by 5 and step 40, a click at y
                    // 30 falls in screen band 0 and becomes board row 8.
                    by_ = myCoreData.Height-1 - j;
                }
            }

            BoardPos bp = new BoardPos( bx_ , by_ );
            if( myCoreData.isValid( bp.x , bp.y ) )
            {
                // A click on any stone replaces the selection with it, even when another stone was
                // already selected.
                if( myCoreData.isStone( bp.x , bp.y ) )
                {
                    myCoreData.selectX = bp.x;
                    myCoreData.selectY = bp.y;
                    reDrawAllDo();
                }
                else
                {
                    // tryMove moves the selected stone only along an empty route; with no
                    // selection or no route it returns false and the board stays as it was.
                    bool move = myCoreData.tryMove( bp.x , bp.y );
                    if( move )
                    {
                        /// 돌 아줌 및 랜덤생성은, 움직일때만...
                        int i = myCoreData.findDel(myRule.Del);
                        // findDel returns the number of flagged cells; only when the move formed
                        // no line are new random stones placed, and those are then checked for
                        // lines in turn.
                        if (i <= 0)
                        {
                            myCoreData.generateStone(myRule.EveryCreate);
                            myCoreData.findDel(myRule.Del);
                        }
                        reDrawAllDo();
                    }
                }
            }
            // The visible frame is redrawn through OnRender, which plays the create, delete and
            // path animations.
            InvalidateVisual();
        }

        void LayoutUpdatedProcess( object sender , EventArgs e )
        {
            computeParamter();
        }

        /// <summary>
        /// 보드 다시 계산
        /// </summary>
        void reDrawAllDo()
        {
            // Drawing is left to OnRender: a frame drawn here would never be shown, yet it would
            // use up the create, delete and path flags before the visible one.
            InvalidateVisual();
        }
        void reDrawAllDo( DrawingContext dc )
        {
            // Geometry is recomputed first because the render size may have changed since the last
            // layout pass.
            computeParamter();
            drawBoard( dc );
            drawAllStaticStone( dc );
            drawSelectStone( dc );
            drawStoneMove( dc );
            // The stones flagged for removal have had their delete animation; del clears them and
            // adds them to the delete total and the grade.
            myCoreData.del();
        }

        /// <summary>
        /// 보드 계산
        /// </summary>
        public void computeParamter()
        {
            Size thisBoardControlSize_ = this.RenderSize;

            if( !lastSize.Equals( thisBoardControlSize_ ) )
            {
                lastSize = thisBoardControlSize_;
            }

            bx = 5; // 보드가 그려지는 x 시작 좌표
            by = 5; // 보드가 그려지는 y 시작 좌표
            ex = thisBoardControlSize_.Width - bx; // 보드가 그려지는 x 끝
            ey = thisBoardControlSize_.Height - by; // 보드가 그려지는 y 끝

            step = 100;
            // The smaller of the width per column and the height per row wins so square cells fit
            // both ways. Example: a 600 by 400 control with a 9 by 9 rule gives 590/9 ≈ 65.6
            // against 390/9 ≈ 43.3, so step is about 43.3.
            if( ( ex - bx ) / myRule.Width > ( ey - by ) / myRule.Height )
            {
                step = ( ey - by ) / myRule.Height;
            }
            else
            {
                step = ( ex - bx ) / myRule.Width;
            }

            // Before the first layout the render size can be zero or smaller than the margins,
            // giving a step of zero or less; 1 keeps the drawing arithmetic positive.
            if( step <= 0 )
            {
                step = 1;
            }
        }

        /// <summary>
        /// 보드를 그림
        /// </summary>
        void drawBoard( DrawingContext dc )
        {
            /// 보드를 그리기 위한 기초 선So.
            Rect rectBasic = new Rect(new Point(0, 0), this.RenderSize);
            // Fills the whole control with the background brush, since each OnRender replaces
            // everything drawn in the previous frame.
            dc.DrawRectangle(this.Background, null, rectBasic);

            /// 점수판을 그림
            Pen sp = new Pen( Brushes.Black , 2.2 );
            // Height+1 horizontal lines bound Height rows of cells; the vertical loop below does
            // the same for the columns.
            for( int i = 0 ; i <= myRule.Height ; i++ )
            {
                /// 4각형 높이 == 오목판 세로줄 수
                Point bp_ = new Point( bx , by + i * step );
                Point ep_ = new Point( bx + myRule.Width * step , by + i * step );
                dc.DrawLine( sp , bp_ , ep_ );
            }

            for( int i = 0 ; i <= myRule.Width ; i++ )
            {
                Point bp_ = new Point( bx + i * step , by );
                Point ep_ = new Point( bx + i * step , by + myRule.Height * step );
                dc.DrawLine( sp , bp_ , ep_ );
            }

            // The running total of removed stones is drawn 50 pixels right of the grid and 70
            // pixels above its bottom edge.
            FormattedText delString = new FormattedText(" del = " +
                myCoreData.totalDelete,
                CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight, new Typeface("Verdana"), 36.0,
                Brushes.Black);

            dc.DrawText( delString , new Point( bx + myRule.Width * step + 50 , by + myRule.Height * step -70 ) );
        }

        /// <summary>
        /// 보드 상의 점들을 계산하여 경로를 추출하여 표시
        /// </summary>
        public void drawStoneMoveTest( DrawingContext dc )
        {
            // Draws two fixed seven-cell routes, up columns 0 and 4 from row 1 to row 7, through
            // the same animation as a real move; each takes its colour from the stone at its last
            // cell.
            LinkedList<BoardPos> ll = new LinkedList<BoardPos>();
            ll.AddLast( new BoardPos( 0 , 1 ) );
            ll.AddLast( new BoardPos( 0 , 2 ) );
            ll.AddLast( new BoardPos( 0 , 3 ) );
            ll.AddLast( new BoardPos( 0 , 4 ) );
            ll.AddLast( new BoardPos( 0 , 5 ) );
            ll.AddLast( new BoardPos( 0 , 6 ) );
            ll.AddLast( new BoardPos( 0 , 7 ) );
            drawStoneMove( dc , ll );

            LinkedList<BoardPos> ll2 = new LinkedList<BoardPos>();
            ll2.AddLast( new BoardPos( 4 , 1 ) );
            ll2.AddLast( new BoardPos( 4 , 2 ) );
            ll2.AddLast( new BoardPos( 4 , 3 ) );
            ll2.AddLast( new BoardPos( 4 , 4 ) );
            ll2.AddLast( new BoardPos( 4 , 5 ) );
            ll2.AddLast( new BoardPos( 4 , 6 ) );
            ll2.AddLast( new BoardPos( 4 , 7 ) );
            drawStoneMove( dc , ll2 );
        }

        /// <summary>
        /// 보드에 놓여져 있는 모든 돌을 그림
        /// </summary>
        void drawAllStaticStone( DrawingContext dc )
        {
            // Visits every cell column by column; empty cells are skipped.
            for( int i = 0 ; i < myCoreData.Width ; i++ )
            {
                for( int j = 0 ; j < myCoreData.Height ; j++ )
                {
                    if( myCoreData.myCoreData[ i , j ] != 0 )
                    {
                        // The selected stone is left out here because drawSelectStone draws it
                        // with its own animation.
                        if( i != myCoreData.selectX || j != myCoreData.selectY )
                        {
                            // Board row j is flipped to screen row Height-1-j before taking the
                            // cell centre.
                            Point sp = new Point( bx + step * i + step / 2 , by + step * ( myCoreData.Height-1 - j ) + step / 2 );
                            // A stone placed since the last frame grows in once; clearing the flag
                            // here makes later frames draw it plainly.
                            if( myCoreData.createFlag[ i , j ] )
                            {
                                drawStoneCreate( dc , new BoardPos( i , j ) , myCoreData.myCoreData[ i , j ] );
                                myCoreData.createFlag[ i , j ] = false;
                            }
                            else if(myCoreData.delFlag[i,j])
                            {
                                // The cell is emptied by del once the frame is drawn.
                                drawStoneDelete(dc, new BoardPos(i, j), myCoreData.myCoreData[i, j]);
                            }
                            else
                            {
                                // Radius is half a cell less 4 pixels, leaving a gap between
                                // neighbouring stones.
                                dc.DrawEllipse( stoneColors.myColors[ myCoreData.myCoreData[ i , j ] ] , null , sp , step / 2 - 4 , step / 2 - 4 );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 선택된 돌을 그림
        /// </summary>
        void drawSelectStone( DrawingContext dc )
        {
            // Nothing is drawn when selectX and selectY are -1 or point at an empty cell.
            if( !myCoreData.isSelectedStone() )
                return;

            double ssx = bx + step * myCoreData.selectX + step / 2;
            double ssy = by + step * ( myCoreData.Height - 1 - myCoreData.selectY ) + step / 2;
            // A 6-pixel vertical segment through the cell centre; the path animation moves the
            // stone's centre along it every 0.3 seconds, repeating forever, so the selected stone
            // bobs in place.
            PathGeometry pg = new PathGeometry();
            PathFigure pect = new PathFigure();
            pect.StartPoint = new Point( ssx , ssy + 3 );
            LineSegment ls = new LineSegment( new Point( ssx , ssy - 3 ) , false );
            pect.Segments.Add( ls );
            pg.Figures.Add( pect );
            PointAnimationUsingPath pau = new PointAnimationUsingPath();
            pau.PathGeometry = pg;
            pau.Duration = TimeSpan.FromSeconds( 0.3 );
            pau.RepeatBehavior = RepeatBehavior.Forever;
            // The point given here is only a base value; the animation clock supplies the centre
            // actually drawn.
            dc.DrawEllipse( stoneColors.myColors[ myCoreData.myCoreData[ myCoreData.selectX , myCoreData.selectY ] ] ,
                null ,
                new Point( ssx + step / 2 - 4 , ssy - step / 2 + 4 ) ,
                pau.CreateClock() ,
                step / 2 - 4 ,
                null ,
                step / 2 - 4 ,
                null );
        }

        /// <summary>
        /// 돌 경로를 그림
        /// </summary>
        void drawStoneMove( DrawingContext dc )
        {
            // Playing the stored route and then dropping it animates a move in one frame only;
            // later renders find path null and draw no route.
            drawStoneMove( dc , myCoreData.path );
            myCoreData.path = null;
        }
        void drawStoneMove( DrawingContext dc , LinkedList<BoardPos> path )
        {
            // A route needs a start and at least one step; a failed tryMove leaves an empty list
            // in path.
            if( path == null || path.Count < 2 )
            {
                return;
            }
            LinkedListNode<BoardPos> ln = path.First;
            // Screen centre of the first cell, the start point of the animation path.
            double ssx = bx + step * ln.Value.x + step / 2;
            double ssy = by + step * ( myCoreData.Height - 1 - ln.Value.y ) + step / 2;

            PathGeometry pg = new PathGeometry();
            PathFigure pect = new PathFigure();
            pect.StartPoint = new Point( ssx , ssy );

            // The first cell is already the figure's start point, so the loop adds line segments
            // only for the later cells.
            int i = 0;
            foreach( BoardPos bp in path )
            {
                if( i != 0 )
                {
                    double ssxi = bx + step * bp.x + step / 2;
                    double ssyi = by + step * ( myCoreData.Height - 1 - bp.y ) + step / 2;
                    LineSegment lsi = new LineSegment( new Point( ssxi , ssyi ) , false );
                    pect.Segments.Add( lsi );
                }
                i++;
            }

            pg.Figures.Add( pect );
            PointAnimationUsingPath pau = new PointAnimationUsingPath();
            pau.PathGeometry = pg;
            // 0.2 seconds per step: a route of 4 cells has 3 steps and lasts 0.6 seconds.
            pau.Duration = TimeSpan.FromSeconds( ( path.Count - 1 ) * 0.2 );
            // The stone has already moved, so its colour is read at the path's end.
            dc.DrawEllipse( stoneColors.myColors[myCoreData.myCoreData[ path.Last.Value.x , path.Last.Value.y ] ] ,
                                null ,
                                new Point( ssx + step / 2 - 4 , ssy - step / 2 + 4 ) ,
                                pau.CreateClock() ,
                                step/2-4,null,step/2-4,null );
        }


        void drawStoneDelete(DrawingContext dc,  BoardPos bp, int color)
        {
            double sx = bx + step * bp.x + step / 2;
            double sy = by + step * (myCoreData.Height - 1 - bp.y) + step / 2;


            // Both radii shrink from the full stone radius to zero over 0.8 seconds, each driven
            // by its own clock from the same animation.
            DoubleAnimation da = new DoubleAnimation();
            da.From = step / 2 - 4;
            da.To = 0;
            da.Duration = new Duration(TimeSpan.FromSeconds(0.8));

            dc.DrawEllipse(
                stoneColors.myColors[color], null,
                new Point(sx, sy), 
                null, step / 2 - 4 , 
                da.CreateClock(), step / 2 - 4, 
                da.CreateClock());
            return;
        }

        void drawStoneCreate(DrawingContext dc, BoardPos bp, int color)
        {
            double sx = bx + step * bp.x + step / 2;
            double sy = by + step * (myCoreData.Height - 1 - bp.y) + step / 2;


            // Mirror of the delete animation: both radii grow from zero to the full radius over
            // 0.5 seconds.
            DoubleAnimation da = new DoubleAnimation();
            da.From = 0;
            da.To = step / 2 - 4;
            da.Duration = new Duration(TimeSpan.FromSeconds(0.5));

            dc.DrawEllipse(
                stoneColors.myColors[color], null,
                new Point(sx, sy),
                null, step / 2 - 4,
                da.CreateClock(), step / 2 - 4,
                da.CreateClock());
            return;
        }
    } // public class BoardControl : Canvas

    /** @class BoardData
        @brief 
            보드룰 표현
     */
    class BoardData
    {
        // byte 는 오표 자료 정보를 담을 데이터로
        // 0 값은 돌이 없다는 의미를 가짐
        public byte[,] myCoreData;

        // 제거 예정인 3만큼 진행한 돌들을 체크함
        public bool[,] delFlag;

        // 임시로 체크한 곳을 체크
        public bool[,] createFlag;

        // 보드의 갯수 : 임시로 5차 오목판
        public readonly int Width;
        /// <summary>
        /// Copied from the rule and raised to at least 2 by the constructor; every array in this
        /// class is sized by Width and Height.
        /// </summary>
        public readonly int Height;

        // 이동 경롤를 저장
        public LinkedList<BoardPos> path;

        /// <summary>
        /// Sum of all cells emptied by del, shown on the board as the del count.
        /// </summary>
        public int totalDelete = 0;

        // 게임 점수
        public int grade = 0;

        // 이후 돌 정보
        public LinkedList<StoneData> futureStones = new LinkedList<StoneData>();

        /// <summary>
        /// Supplies Init, Future, EveryCreate, Colors and Del to the methods below.
        /// </summary>
        public FiveStoneRule rule;

        // 랜덤 값 생성을 위한
        Random random = new Random();

        // 선택된 돌 위치 , -1 값은 선택하지 않음을 의미함
        public int selectX = -1;
        /// <summary>
        /// isSelectedStone treats any position that is off the board or holds no stone as no
        /// selection.
        /// </summary>
        public int selectY = -1;

        // 선택된 목적지
        public int destX = -1;
        /// <summary>
        /// Set by tryMove before the route search; getBeMovedPath and isDestEmpty read it.
        /// </summary>
        public int destY = -1;

        public BoardData( FiveStoneRule rule)
        {
            this.rule = rule;
            Width = rule.Width;
            Height = rule.Height;

            // A rule under 2 cells wide or high is raised to 2 in that direction.
            if( Width < 2 )
            {
                Width = 2;
            }
            if( Height < 2 )
            {
                Height = 2;
            }

            myCoreData = new byte[ Width , Height ];
            delFlag = new bool[ Width , Height ];
            createFlag = new bool[ Width, Height];

            // Starts with every cell empty (0) and every flag cleared.
            for( int i = 0 ; i < Width ; i++ )
            {
                for( int j = 0 ; j < Height ; j++ )
                {
                    myCoreData[ i , j ] = 0;
                    delFlag[i, j] = false;
                    createFlag[i, j] = false;
                }
            }
            // Starting stones are placed last, once the arrays exist.
            initStone();
        }

        /// <summary>
        /// Sets every create flag to false, so no stone plays its grow animation.
        /// </summary>
        public void clearCreateFlag()
        {
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                     createFlag[i, j] = false;
                }
            }
        }

        public void initStone()
        {
          // First attempt; the loop below counts how many cells actually got the create flag.
          generateStone(rule.Init);

          // Tries again until at least rule.Init cells have their create flag set, asking only for
          // the shortfall each time, or until the board is full.
          while (true)
          {
              int c = 0;
              for (int i = 0; i < Width; i++)
              {
                  for (int j = 0; j < Height; j++)
                  {
                      if (createFlag[i, j])
                      {
                          c++;
                      }
                  }
              }
              if (c >= rule.Init)
                  break;
              // A full board takes no more stones, so the loop ends there.
              if (generateStone(rule.Init - c) == 0)
                  break;
          }
          // The preview queue holds rule.Future batches of rule.EveryCreate stones; their cells
          // are picked against the current board but not reserved, so a cell can be taken before
          // its queued stone is used.
          futureStones = createStone(rule.Future * rule.EveryCreate);
        }

        /// <summary>
        /// 규칙에 정해진 돌 갯수만큼 돌을 랜덤으로 생성
        /// </summary>
        public void everyCreateStone()
        {
            // Appends a new batch and then places the same number of queued stones, oldest first,
            // since new stones go in front and placed ones come off the back. Example: with Future
            // 2 and EveryCreate 3 the queue holds 6; each call adds 3, places 3 and keeps 6.
            LinkedList<StoneData> stones = createStone( rule.EveryCreate );

            /// 두개의 돌이 서로 같은 자리에 놓여 있지 않도록 합니다.
            foreach (StoneData s in stones)
            {
                futureStones.AddFirst(s);
            }

            // createStone returns fewer stones when fewer cells are empty, and only that many
            // queued stones are placed.
            int push = rule.EveryCreate;
            if (stones.Count < rule.EveryCreate)
            {
                push = stones.Count;
            }
            // 스톤들을 미리 미리 만들어 다음에 저장함...

            for (int i = 0; i < push; i++)
            {
                if (futureStones.Count == 0)
                    break;

                // 돌을 가져오고
                LinkedListNode<StoneData> sDataNode = futureStones.Last;
                futureStones.RemoveLast();

                // 다른 돌 위치가 중간하면, 이를 다시 만들어준다.
                if (myCoreData[sDataNode.Value.x, sDataNode.Value.y] != 0)
                {
                    // A queued stone whose cell is now occupied keeps its colour but moves to a
                    // fresh random empty cell.
                    LinkedList<StoneData> c = createStone(1);
                    sDataNode.Value.x = c.First.Value.x;
                    sDataNode.Value.y = c.First.Value.y;
                }

                // Writes the colour and the create flag so the next render grows the stone in.
                myCoreData[sDataNode.Value.x, sDataNode.Value.y] = sDataNode.Value.color;
                createFlag[sDataNode.Value.x, sDataNode.Value.y] = true;
            }
            
        }

        public int emptyRatio()
        {
            int emptyCount = 0;
            for( int i = 0 ; i < Width ; i++ )
            {
                for( int j = 0 ; j < Height ; j++ )
                {
                    if( myCoreData[ i , j ] == 0 )
                    {
                        emptyCount++;
                    }
                }
            }
            // Whole-percent share of empty cells, truncated by integer division twice. Example: 20
            // empty of 81 gives 2000/9 = 222, then 222/9 = 24.
            return emptyCount * 100 / Width / Height;
        }

        /// <summary>
        /// 주어진 돌 갯수만큼 돌을 랜덤으로 생성
        /// </summary>
        /// <param name="count"></param>
        public int generateStone( int count )
        {
            // Zero or negative counts place nothing.
            if( count < 1 )
            {
                return 0;
            }

            LinkedList<StoneData> stones = createStone( count );
            foreach( StoneData s in stones )
            {
                myCoreData[ s.x , s.y ] = s.color;
                createFlag[ s.x, s.y] = true;
            }

            // The number actually placed, below count when fewer cells are empty; initStone stops
            // its retries on 0.
            return stones.Count;
        }

        /// <summary>
        /// 주어진 갯수만큼의 돌 정보를 생성
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public LinkedList<StoneData> createStone(int count)
        {
            // Returns positions and colours only; the board is as it was when the method returns.
            LinkedList<StoneData> stones = new LinkedList<StoneData>();

            if ( count < 1 )
            {
                return stones;
            }

            // The empty count bounds both the number of stones and the range of the random index.
            int emptyCount = 0;
            for ( int i = 0; i < Width; i++ )
            {
                for ( int j = 0; j < Height; j++ )
                {
                    if ( myCoreData[ i, j ] == 0 )
                    {
                        emptyCount++;
                    }
                }
            }

            // 큰 돌 놓기를 방지
            if ( count > emptyCount )
            {
                // A request for more stones than empty cells is cut down, so a full board yields
                // an empty list.
                count = emptyCount;
            }

            // 지정된 갯수만큼
            for ( int c = 0; c < count; c++ )
            {
                // Random 함수를 적용하기 위해서
                int rx = random.Next( 1 , emptyCount - c + 1 );
                // Colour is uniform over 1 to rule.Colors because Random.Next excludes its upper
                // bound; 0 never comes out, keeping empty distinct from any stone.
                byte rvalue = (byte)random.Next( 1 , rule.Colors + 1 );
                // nowX_ counts empty cells in column-major order and the stone goes to the rx-th
                // one; rx ranges only over cells still empty, since c stones are already marked.
                // Example: with 3 empty cells and count 2, the first pick is among 3 and the
                // second among the 2 left.
                int nowX_ = 1;
                bool findFlag_ = false;
                for ( int i = 0 ; i < Width ; i++ )
                {
                    for ( int j = 0 ; j < Height ; j++ )
                    {
                        if ( myCoreData[ i, j ] == 0 )
                        {
                            if ( nowX_ == rx )
                            {
                                StoneData ns = new StoneData( i , j , rvalue );
                                // Marking the cell at once hides it from later picks in this call.
                                myCoreData[ i, j ] = rvalue;
                                stones.AddLast( ns );
                                findFlag_ = true;
                                break;
                            }
                            else
                            {
                                nowX_++;
                            }
                        }
                    }

                    if ( findFlag_ )
                    {
                        break;
                    }
                    
                }
            }
            // The chosen cells stay marked until every stone is picked, so no cell is picked
            // twice.
            foreach (StoneData s in stones)
            {
                myCoreData[s.x, s.y] = 0;
            }

            return stones;
        }
        /// <summary>
        /// Same scan without marking picked cells: rx is always drawn over every empty cell, so two
        /// stones in one call can land on the same cell.
        /// </summary>
        public LinkedList<StoneData> createStone_old(int count)
        {
            LinkedList<StoneData> stones = new LinkedList<StoneData>();

            if (count < 1)
            {
                return stones;
            }

            int emptyCount = 0;
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    if (myCoreData[i, j] == 0)
                    {
                        emptyCount++;
                    }
                }
            }

            // 큰 돌 놓기를 방지
            if (count > emptyCount)
            {
                count = emptyCount;
            }

            // 지정된 갯수만큼
            for (int c = 0; c < count; c++)
            {
                // Random 함수를 적용하기 위해서
                int rx = random.Next(1, emptyCount + 1);
                byte rvalue = (byte)random.Next(1, rule.Colors + 1);
                int nowX_ = 1;
                bool findFlag_ = false;
                for (int i = 0; i < Width; i++)
                {
                    for (int j = 0; j < Height; j++)
                    {
                        if (myCoreData[i, j] == 0)
                        {
                            if (nowX_ == rx)
                            {
                                StoneData ns = new StoneData(i, j, rvalue);
                                stones.AddLast(ns);
                                findFlag_ = true;
                                break;
                            }
                            else
                            {
                                nowX_++;
                            }
                        }
                    }

                    if (findFlag_)
                    {
                        break;
                    }

                }
            }

            return stones;
        }
        /// <summary>
        /// 보드 상에서 연속된 돌을 찾음
        /// </summary>
        public int findDel( int delRule )
        {
            // A run shorter than 2 is not a line, so nothing is flagged.
            if(delRule < 2)
            {
                return 0;
            }

            // Each stone is tested as the start of a run in four directions: up the column (j+c),
            // along the row (i+c), and the diagonals (i+c, j+c) and (i+c, j-c); a run of delRule
            // equal colours flags all of its cells.
            bool match = true;
            for( int i = 0 ; i < Width ; i++ )
            {
                for( int j = 0 ; j < Height ; j++ )
                {
                    if( myCoreData[ i , j ] != 0 )
                    {
                        // 첫번째 방향 비교
                        match = true;
                        for(int c = 1; c < delRule; c++)
                        {
                            if( !isValid( i , j + c ) ||
                                myCoreData[i,j] != myCoreData[i, j+c])
                            {
                                // 방향이 맞지 않음
                                match = false;
                                break;
                            }
                        }
                        if( match )
                        {
                            // Runs longer than delRule are covered by overlapping windows from
                            // successive starts. Example: with delRule 5, six in a row match from
                            // the first and second stone and flag all six.
                            for(int c = 0; c < delRule; c++)
                            {
                                delFlag[i, j+c] = true;
                            }
                        }

                        // 2번째 방향 비교
                        match = true;
                        for (int c = 1; c < delRule; c++)
                        {
                            if (!isValid(i+c, j) ||
                                myCoreData[i, j] != myCoreData[i + c, j])
                            {
                                // 방향이 맞지 않음
                                match = false;
                                break;
                            }
                        }
                        if (match)
                        {
                            for (int c = 0; c < delRule; c++)
                            {
                                delFlag[i+c, j] = true;
                            }
                        }

                        // 3번째 방향 비교
                        match = true;
                        for (int c = 1; c < delRule; c++)
                        {
                            if (!isValid(i + c, j + c) ||
                                myCoreData[i, j] != myCoreData[i + c, j + c])
                            {
                                // 방향이 맞지 않음
                                match = false;
                                break;
                            }
                        }
                        if (match)
                        {
                            for (int c = 0; c < delRule; c++)
                            {
                                delFlag[i + c, j + c] = true;
                            }
                        }

                        // 4번째 방향 비교
                        match = true;
                        for (int c = 1; c < delRule; c++)
                        {
                            if (!isValid(i + c, j - c) ||
                                myCoreData[i, j] != myCoreData[i + c, j - c])
                            {
                                // 방향이 맞지 않음
                                match = false;
                                break;
                            }
                        }
                        if (match)
                        {
                            for (int c = 0; c < delRule; c++)
                            {
                                delFlag[i + c, j - c] = true;
                            }
                        }
                    }
                }
            }

            // Counts every flagged cell on the board, including flags from an earlier call that
            // del has not yet cleared.
            int delCount = 0;
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    if (delFlag[i, j])
                    {
                        delCount += 1;
                    }
                }
            }
            return delCount;
        }

        /// <summary>
        /// 보드 상에서 연속된 돌을 삭제 함
        /// </summary>
        public int del()
        {
            // One pass clears each flagged cell and also counts the stones that remain.
            int delCount = 0;
            int remain = 0;
            for( int i = 0 ; i < Width ; i++ )
            {
                for( int j = 0 ; j < Height ; j++ )
                {
                    if( delFlag[ i , j ] )
                    {
                        myCoreData[ i , j ] = 0;
                        delFlag[i, j] = false;
                        delCount++;
                    }

                    if (myCoreData[i, j] > 0)
                    {
                        remain++;
                    }
                }
            }

            /// 보상을 더해주는 것은
            /// 
            /// delCount 가 삭제 규칙 수를 넘으면
            /// 넘은 만큼 점수 더해짐...
            /// 
            totalDelete += delCount;

            if( delCount > 0 )
            {
                // Deleting more than rule.Del stones at once adds a bonus that grows with the
                // square of the excess. Example: rule.Del 5 and 7 deleted gives excess 2 and (7 +
                // 2*3)*2 = 26 points; exactly 5 deleted gives 5*2 = 10.
                if ( delCount - rule.Del > 0)
                {
                    int pl = grade + (delCount + (delCount - rule.Del) * (delCount - rule.Del + 1)) * 2;
                    // The new score is taken only when it is larger than the old one.
                    if( pl > grade )
                    {
                        grade =  pl;
                    }
                }
                else
                {
                    grade += delCount * 2;
                }
            }

            // A board emptied by this deletion is refilled with one batch of new stones.
            if ( remain == 0 )
                generateStone( rule.EveryCreate );

            return delCount;
        }

        /// <summary>
        /// 보드 상에서 선택된 돌 결로를 가져옴
        /// </summary>
        public LinkedList<BoardPos> getBeMovedPath()
        {
            LinkedList<BoardPos> bp = new LinkedList<BoardPos>();
            // Returns an empty list, not null, when nothing is selected, the destination is
            // occupied or off the board, or no route connects them.
            if( !isSelectedStone() )
            {
                return bp;
            }

            if( !isDestEmpty() )
            {
                return bp;
            }

            /// 1. 빈 보드를 구함
            BoardPosGroups bgs = new BoardPosGroups();
            // Every empty cell joins the groups; the occupied source cell is added afterwards so
            // it links to the empty cells around it.
            for( int i = 0 ; i < Width ; i++ )
            {
                for( int j = 0 ; j < Height ; j++ )
                {
                    if(myCoreData[ i , j ] == 0)
                    {
                        BoardPos x = new BoardPos( i , j );
                        bgs.add( x );
                    }
                }
            }
            BoardPos s = new BoardPos( selectX , selectY );
            bgs.add( s );
            // The destination is empty, so it already sits in one of the groups.
            BoardPos d = new BoardPos( destX , destY );

            /// 2. d 와 s 가 연결되어 있는지 확인
            BoardPosGroup bg = bgs.isInOneArea( s , d );
            if( bg == null )
            {
                return bp;
            }

            /// 3. 연결되어 있으면 경로를 합함
            bp = bgs.getPath( s , d );
            // getPath returns the route from the source cell to the destination inclusive, or an
            // empty list if its search ran out of cells.
            return bp;
        }

        /// <summary>
        /// (x,y) 가 유효한 보드상의 좌표인지 판단
        /// </summary>
        public bool isValid( int x , int y )
        {
            // Valid coordinates run from 0 to Width-1 and from 0 to Height-1; the -1 selection
            // markers fail here.
            if( x < 0 | x > Width-1 | y < 0 | y > Height-1 )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// (x,y) 보드상에 돌이 있는지 판단
        /// </summary>
        public bool isStone( int x , int y )
        {
            if( !isValid( x , y ) )
            {
                return false;
            }
            // A byte cannot be negative, so this holds only for an empty cell.
            if( myCoreData[ x , y ] <= 0 )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// (destX,desxY) 보드상에 돌이 없는지 판단
        /// </summary>
        public bool isDestEmpty()
        {
            if( !isValid( destX , destY ) )
            {
                return false;
            }
            if( myCoreData[ destX , destY ] == 0 )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// (i,j)의 돌이 선택된 돌인지를 확인
        /// </summary>
        public bool isSelected( int i , int j )
        {
            if( selectX == i && selectY == j )
                return true;
            return false;
        }

        /// <summary>
        /// (i,j)의 돌이 목적지인지를 확인
        /// </summary>
        public bool isDest( int i , int j )
        {
            if( destX == i && destY == j )
                return true;
            return false;
        }

        /// <summary>
        /// 선택된 돌 이 있는지 확인
        /// </summary>
        public bool isSelectedStone()
        {
            // The -1 markers and a selected cell that has since been emptied both count as no
            // selection.
            return isStone( selectX , selectY );
        }

        /// <summary>
        /// 선택된 돌의 목적지를 갱신, 이동 가능한지를 판단
        /// </summary>
        public bool tryMove( int destX , int destY )
        {
            // Moves from the current selection; with selectX and selectY at -1 it fails.
            return tryMove( selectX , selectY , destX , destY );
        }

        /// <summary>
        /// sourceX, sourceY 에 있는 돌을 destX,destY 로 갱신, 이동 가능한지를 판단
        /// </summary>
        public bool tryMove( int sourceX , int sourceY , int destX , int destY )
        {
            // The source must hold a stone and the destination must be empty; isStone checks
            // bounds itself, so no array index here goes out of range.
            if( isValid( sourceX , sourceY ) & isStone( sourceX , sourceY )
                & isValid( destX , destY ) & !isStone( destX , destY ) )
            {
                this.destX = destX;
                this.destY = destY;
                // The route is stored in path even when the move fails, as an empty list; drawing
                // ignores routes under two cells.
                path = getBeMovedPath();
                if( path != null && path.Count >= 2 )
                {
                    // A successful move clears the selection and moves the colour byte at once;
                    // the route animation only shows the trip afterwards.
                    selectX = selectY = -1;
                    myCoreData[ destX , destY ] = myCoreData[ sourceX , sourceY ];
                    myCoreData[ sourceX , sourceY ] = 0;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public int getEmptyCount()
        {
            int emptyCount = 0;
            for (int i = 0; i < Width; i++)
            {
                for (int j = 0; j < Height; j++)
                {
                    // && binds tighter than ||, so a cell counts when it is empty and not just
                    // created, or when it is flagged for deletion whether or not it still holds a
                    // stone.
                    if (myCoreData[i, j] == 0 && !createFlag[i,j] || delFlag[i,j])
                    {
                        emptyCount++;
                    }
                }
            }
            return emptyCount;
        }

    } // public class BoardData

    /** @class StoneData
     *  @brief;
     *      돌의 정보를 표현
     */
    class StoneData
    {
        /// <summary>
        /// Board column, row and colour byte of a stone waiting to be placed.
        /// </summary>
        public int x, y;
        public byte color;
        public StoneData( int x , int y , byte color )
        {
            this.x = x;
            this.y = y;
            this.color = color;
        }
    }

    /** @class BoardPath
    @brief;
        경로를 저장
    */
    class BoardPath
    {
        /// <summary>
        /// Cells from the search start up to, but not including, dest.
        /// </summary>
        public LinkedList<BoardPos> path = new LinkedList<BoardPos>();
        /// <summary>
        /// The cell this branch has reached; the next pass of the search grows from here.
        /// </summary>
        public BoardPos dest;

        public void add( BoardPos b )
        {
            path.AddLast( b );
        }

        public void add( LinkedList<BoardPos> p)
        {
            foreach( BoardPos b in p )
            {
                path.AddLast( b );
            }
        }
    }

    /// <summary>
    /// Pairs a score with a time value; the time starts as the default DateTime.
    /// </summary>
    class Grade
    {
        public int grade = 0;
        public DateTime time = new DateTime();
    }
} // namespace

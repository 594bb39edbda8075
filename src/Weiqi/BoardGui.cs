/*
 * A canvas for a BoardDefine board. On every layout update and every render it recomputes its
 * margin, cell size and stone radius from the render size, and on render it then calls drawBoard.
 */
namespace Weiqi {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    class BoardGui : Canvas {
        private BoardDefine myBoardDefine;

		private double bx           = 0.0;
		private double by           = 0.0;
		private double ex           = 100.0;
		private double ey           = 100.0;
		private double step         = 100.0;
		private double stoneRadius  = 40.0;

		private bool isDrawCoordinate = true;       // 是否描坐标．

        public BoardGui(BoardDefine define) {
            myBoardDefine = define;
            this.Background = Brushes.Gray;
			this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(MouseLeftButtonSelectProcess);
			this.LayoutUpdated += myLayout;
        }

		private void MouseLeftButtonSelectProcess(object sender, System.Windows.Input.MouseEventArgs e) {

		}

		private void myLayout(object sender, System.EventArgs e) {
			computeParamter( );
		}


		protected override void OnRender(DrawingContext dc) {
			computeParamter( );

			drawBoard(dc);
		}

		private void computeParamter( ) {
			// 计算格子和边框的宽度.
			if (isDrawCoordinate) {
				// The margin is 20 pixels when isDrawCoordinate is set and 5 otherwise.
				bx = by = 20.0;
			}
			else {
				bx = by = 5.0;
			}

			Size aSize = this.RenderSize;
			ex = aSize.Width  - bx;
			ey = aSize.Height - by;

			// The cell size is the smaller of width per column and height per row so the board
			// fits, with a floor of 10.
			if ((ex - bx) / myBoardDefine.XLength > (ey - by) / 
                               myBoardDefine.YLength) {
				step = (ey - by) / myBoardDefine.YLength;
			}
			else {
				step = (ex - bx) / myBoardDefine.XLength;
			}

			if (step < 10.0) {
				step = 10.0;
			}

			// The radius leaves a gap between neighbours: step 44 gives 22 - 4 = 18, a 36-pixel
			// stone in a 44-pixel cell.
			stoneRadius = step / 2.0 - step / 11.0;
		}

		private void drawBoard(DrawingContext dc) {
			for (int i = 0; i < myBoardDefine.XLength; i++) {
				for (int j = 0; j < myBoardDefine.YLength; j++) {
				}
			}
			
			return;
		}
	}
}

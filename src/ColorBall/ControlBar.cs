using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorBall
{
    /// <summary>
    /// 右下角按钮区
    /// </summary>
    class ColorBallButtonPaneV2 : Canvas
    {
        /// <summary>
        /// Six buttons. Each array index is tied to one handler in the constructor and one label in
        /// createButton.
        /// </summary>
        private Button[] button = new Button[6];
        private string[] buttonStr = new string[6];



        /// <summary>
        /// The parameter order differs from the button indices: quit is button 1 and full screen is
        /// button 2.
        /// </summary>
        public ColorBallButtonPaneV2(RoutedEventHandler onClockNew,
                                                      RoutedEventHandler onClockQuit,
                                                      RoutedEventHandler onClockFull,
                                                      RoutedEventHandler onClockRegister,
                                                      RoutedEventHandler onClockBuy,
                                                      RoutedEventHandler onClockHelp

            )
        {
            LayoutUpdated += new EventHandler(myLayout);
            createButton();


            button[0].Click += onClockNew;
            button[2].Click += onClockFull;
            button[1].Click += onClockQuit;
            button[3].Click += onClockRegister;
            button[4].Click += onClockBuy;
            button[5].Click += onClockHelp;


        }
        private void myLayout(object sender, EventArgs e)
        {
            if (button == null)
            {
                return;
            }

            // Despite the names, w is the button height (23) and h is the base width (50).
            double w = 23;
            double h = 50;



            button[0].Height = w; button[0].Width = h;
            button[1].Height = w; button[1].Width = h;

            // Full screen and register span two widths plus the gap: 50*2+5 = 105.
            button[2].Height = w; button[2].Width = h * 2 + 5;
            button[3].Height = w; button[3].Width = h * 2 + 5;

            // Purchase is 60 wide and help is 40. Help starts at 65, which is purchase's width
            // plus a 5-pixel gap, so the two share the last row.
            button[4].Height = w; button[4].Width = h + 10;
            button[5].Height = w; button[5].Width = h - 10;

            double width = button[0].Width;
            double height = button[0].Height;

            // Rows step by height plus 3, giving y = 0, 26, 52 and 78.
            Canvas.SetLeft(button[0], 0); Canvas.SetTop(button[0], 0);
            Canvas.SetLeft(button[1], (h + 5)); Canvas.SetTop(button[1], 0);

            Canvas.SetLeft(button[2], 0); Canvas.SetTop(button[2], height + 3);
            Canvas.SetLeft(button[3], 0); Canvas.SetTop(button[3], height * 2 + 6);
            Canvas.SetLeft(button[4], 0); Canvas.SetTop(button[4], height * 3 + 9);
            Canvas.SetLeft(button[5], (h + 5 + 10)); Canvas.SetTop(button[5], height * 3 + 9);


        }
        private void createButton()
        {
            buttonStr[0] = "new";
            buttonStr[2] = "fullScreen";
            buttonStr[1] = "quit";
            buttonStr[3] = "register";
            buttonStr[4] = "purchase";
            buttonStr[5] = "help";

            for (int i = 0; i < button.Length; i++)
            {
                button[i] = new Button();
                button[i].Content = buttonStr[i];
                this.Children.Add(button[i]);
            }
        }

    }


    /// <summary>
    /// 右下角按钮区
    /// </summary>
    class ColorBallButtonPane : Canvas
    {
        string file;
        ColorBallRule rule;
        private Button[] button;
        private string[] buttonStr;
        /// <summary>
        /// Length sizes both the button and label arrays and bounds the layout loop, so it must
        /// match the twelve handlers wired in the constructor.
        /// </summary>
        private int Length = 12;


        private TextBlock myTextBlockWidth = new TextBlock();
        public TextBox myTextBoxWidth = new TextBox();

        private TextBlock myTextBlockHeight = new TextBlock();
        public TextBox myTextBoxHeight = new TextBox();

        private TextBlock myTextBlockColor = new TextBlock();
        public TextBox myTextBoxColor = new TextBox();

        private TextBlock myTextBlockDel = new TextBlock();
        public TextBox myTextBoxDel = new TextBox();

        private TextBlock myTextBlockEveryCreate = new TextBlock();
        public TextBox myTextBoxEveryCreate = new TextBox();

        private TextBlock myTextBlockInitCreate = new TextBlock();
        public TextBox myTextBoxInitCreate = new TextBox();

        private TextBlock myTextBlockGradeFile = new TextBlock();
        public TextBox myTextBoxGradeFile = new TextBox();

        private TextBlock myTextBlockType1 = new TextBlock();
        public TextBox myTextBoxType1 = new TextBox();

        private TextBlock myTextBlockType2 = new TextBlock();
        public TextBox myTextBoxType2 = new TextBox();


        /// <summary>
        /// Twelve buttons above nine label and text box pairs that show the current rule.
        /// </summary>
        public ColorBallButtonPane(string file, ColorBallRule rule
            ,
                                                        RoutedEventHandler onClockNew,
                                                        RoutedEventHandler onClockOpen,
                                                        RoutedEventHandler onClockSave,
                                                        RoutedEventHandler onClockQuit,
                                                        RoutedEventHandler onClockFull,
                                                        RoutedEventHandler onClockUpGrade,
                                                        RoutedEventHandler onClockPrevToBegin,
                                                        RoutedEventHandler onClockPrev5,
                                                        RoutedEventHandler onClockPrev,
                                                        RoutedEventHandler onClockNext,
                                                        RoutedEventHandler onClockNext5,
                                                        RoutedEventHandler onClockNextToEnd

            )
        {
            this.file = file;

            LayoutUpdated += new EventHandler(myLayout);


            // rule must be set before createButton, because createButton reads its fields to fill
            // the text boxes.
            this.rule = rule;

            createButton();


            button[0].Click += onClockNew;
            button[1].Click += onClockOpen;
            button[2].Click += onClockSave;
            button[3].Click += onClockQuit;
            button[4].Click += onClockFull;
            button[5].Click += onClockUpGrade;

            button[6].Click += onClockPrevToBegin;
            button[7].Click += onClockPrev5;
            button[8].Click += onClockPrev;
            button[9].Click += onClockNext;
            button[10].Click += onClockNext5;
            button[11].Click += onClockNextToEnd;

        }


        /// <summary>
        /// Replaces the rule and refreshes every text box. The grade file box always shows the file
        /// given at construction.
        /// </summary>
        internal void setRule(ColorBallRule rule)
        {
            this.rule = rule;
            myTextBoxWidth.Text = rule.Width + "";
            myTextBoxHeight.Text = rule.Height + "";
            myTextBoxColor.Text = rule.Colors + "";
            myTextBoxDel.Text = rule.Del + "";
            myTextBoxEveryCreate.Text = rule.EveryCreate + "";
            myTextBoxInitCreate.Text = rule.Init + "";
            myTextBoxGradeFile.Text = this.file;
            myTextBoxType1.Text = rule.Type + "";
            myTextBoxType2.Text = rule.Paramter + "";

            InvalidateVisual();

        }

        private void myLayout(object sender, EventArgs e)
        {
            if (button == null)
            {
                return;
            }

            // w is the height (24) and h is the width (50). Columns sit 55 apart: x = 0, 55, 110,
            // 165, 220, 275.
            double w = 24;
            double h = 50;



            for (int i = 0; i < Length; i++)
            {
                button[i].Height = w;
                button[i].Width = h;
            }

            double width = button[0].Width;
            double height = button[0].Height;

            Canvas.SetLeft(button[0], 0); Canvas.SetTop(button[0], 0);
            Canvas.SetLeft(button[1], (width + 5)); Canvas.SetTop(button[1], 0);
            Canvas.SetLeft(button[2], (width * 2 + 10)); Canvas.SetTop(button[2], 0);
            Canvas.SetLeft(button[3], (width * 3 + 15)); Canvas.SetTop(button[3], 0);
            Canvas.SetLeft(button[4], (width * 4 + 20)); Canvas.SetTop(button[4], 0);
            Canvas.SetLeft(button[5], (width * 5 + 25)); Canvas.SetTop(button[5], 0);

            Canvas.SetLeft(button[6], 0); Canvas.SetTop(button[6], height + 5);
            Canvas.SetLeft(button[7], (width + 5)); Canvas.SetTop(button[7], height + 5);
            Canvas.SetLeft(button[8], (width * 2 + 10)); Canvas.SetTop(button[8], height + 5);
            Canvas.SetLeft(button[9], (width * 3 + 15)); Canvas.SetTop(button[9], height + 5);
            Canvas.SetLeft(button[10], (width * 4 + 20)); Canvas.SetTop(button[10], height + 5);
            Canvas.SetLeft(button[11], (width * 5 + 25)); Canvas.SetTop(button[11], height + 5);


            // The fields start below the two button rows at 24*2+10 = 58 and step by 29. For
            // example, the ninth row sits at 58+29*8 = 290.
            double adjustY = height * 2 + 10;


            myTextBlockWidth.Height = w;
            Canvas.SetLeft(myTextBlockWidth, 0);
            Canvas.SetTop(myTextBlockWidth, adjustY);

            myTextBlockHeight.Height = w;
            Canvas.SetLeft(myTextBlockHeight, 0);
            Canvas.SetTop(myTextBlockHeight, adjustY + height + 5);

            myTextBlockColor.Height = w;
            Canvas.SetLeft(myTextBlockColor, 0);
            Canvas.SetTop(myTextBlockColor, adjustY + (height + 5) * 2);

            myTextBlockDel.Height = w;
            Canvas.SetLeft(myTextBlockDel, 0);
            Canvas.SetTop(myTextBlockDel, adjustY + (height + 5) * 3);

            myTextBlockEveryCreate.Height = w;
            Canvas.SetLeft(myTextBlockEveryCreate, 0);
            Canvas.SetTop(myTextBlockEveryCreate, adjustY + (height + 5) * 4);

            myTextBlockInitCreate.Height = w;
            Canvas.SetLeft(myTextBlockInitCreate, 0);
            Canvas.SetTop(myTextBlockInitCreate, adjustY + (height + 5) * 5);

            myTextBlockGradeFile.Height = w;
            Canvas.SetLeft(myTextBlockGradeFile, 0);
            Canvas.SetTop(myTextBlockGradeFile, adjustY + (height + 5) * 6);

            myTextBlockType1.Height = w;
            Canvas.SetLeft(myTextBlockType1, 0);
            Canvas.SetTop(myTextBlockType1, adjustY + (height + 5) * 7);

            myTextBlockType2.Height = w;
            Canvas.SetLeft(myTextBlockType2, 0);
            Canvas.SetTop(myTextBlockType2, adjustY + (height + 5) * 8);

            //--------------

            myTextBoxWidth.Height = w;
            // Text boxes sit at x 50, to the right of their labels at x 0. They share the label
            // rows.
            Canvas.SetLeft(myTextBoxWidth, 50);
            Canvas.SetTop(myTextBoxWidth, adjustY);

            myTextBoxHeight.Height = w;
            Canvas.SetLeft(myTextBoxHeight, 50);
            Canvas.SetTop(myTextBoxHeight, adjustY + (height + 5) * 1);

            myTextBoxColor.Height = w;
            Canvas.SetLeft(myTextBoxColor, 50);
            Canvas.SetTop(myTextBoxColor, adjustY + (height + 5) * 2);

            myTextBoxDel.Height = w;
            Canvas.SetLeft(myTextBoxDel, 50);
            Canvas.SetTop(myTextBoxDel, adjustY + (height + 5) * 3);

            myTextBoxEveryCreate.Height = w;
            Canvas.SetLeft(myTextBoxEveryCreate, 50);
            Canvas.SetTop(myTextBoxEveryCreate, adjustY + (height + 5) * 4);

            myTextBoxInitCreate.Height = w;
            Canvas.SetLeft(myTextBoxInitCreate, 50);
            Canvas.SetTop(myTextBoxInitCreate, adjustY + (height + 5) * 5);

            myTextBoxGradeFile.Height = w;
            Canvas.SetLeft(myTextBoxGradeFile, 50);
            Canvas.SetTop(myTextBoxGradeFile, adjustY + (height + 5) * 6);

            myTextBoxType1.Height = w;
            Canvas.SetLeft(myTextBoxType1, 50);
            Canvas.SetTop(myTextBoxType1, adjustY + (height + 5) * 7);

            myTextBoxType2.Height = w;
            Canvas.SetLeft(myTextBoxType2, 50);
            Canvas.SetTop(myTextBoxType2, adjustY + (height + 5) * 8);
        }

        /// <summary>
        /// Creates the buttons with their captions and the label and text box pairs. The text boxes
        /// are filled from rule, so rule must not be null.
        /// </summary>
        private void createButton()
        {
            button = new Button[Length];
            buttonStr = new string[Length];
            buttonStr[0] = "新建";
            buttonStr[1] = "打开";
            buttonStr[2] = "保存";
            buttonStr[3] = "退出";
            buttonStr[4] = "全屏";
            buttonStr[5] = "上传";
            buttonStr[6] = "|<";
            buttonStr[7] = "<<";
            buttonStr[8] = "<-";
            buttonStr[9] = "->";
            buttonStr[10] = ">>";
            buttonStr[11] = ">|";

            for (int i = 0; i < Length; i++)
            {
                button[i] = new Button();
                button[i].Content = buttonStr[i];
                this.Children.Add(button[i]);
            }


            myTextBlockWidth.Text = "宽";
            myTextBlockHeight.Text = "高";
            myTextBlockColor.Text = "颜色";
            myTextBlockDel.Text = "消掉";
            myTextBlockEveryCreate.Text = "每次";
            myTextBlockInitCreate.Text = "初始";
            myTextBlockGradeFile.Text = "记录文件";
            myTextBlockType1.Text = "类型";
            myTextBlockType2.Text = "参数";

            myTextBoxWidth.Text = rule.Width + "";
            myTextBoxHeight.Text = rule.Height + "";
            myTextBoxColor.Text = rule.Colors + "";
            myTextBoxDel.Text = rule.Del + "";
            myTextBoxEveryCreate.Text = rule.EveryCreate + "";
            myTextBoxInitCreate.Text = rule.Init + "";
            myTextBoxGradeFile.Text = this.file;
            myTextBoxType1.Text = rule.Type + "";
            myTextBoxType2.Text = rule.Paramter + "";




            this.Children.Add(myTextBlockWidth);
            this.Children.Add(myTextBoxWidth);

            this.Children.Add(myTextBlockHeight);
            this.Children.Add(myTextBoxHeight);

            this.Children.Add(myTextBlockColor);
            this.Children.Add(myTextBoxColor);

            this.Children.Add(myTextBlockDel);
            this.Children.Add(myTextBoxDel);

            this.Children.Add(myTextBlockEveryCreate);
            this.Children.Add(myTextBoxEveryCreate);

            this.Children.Add(myTextBlockInitCreate);
            this.Children.Add(myTextBoxInitCreate);

            this.Children.Add(myTextBlockGradeFile);
            this.Children.Add(myTextBoxGradeFile);

            this.Children.Add(myTextBlockType1);
            this.Children.Add(myTextBoxType1);

            this.Children.Add(myTextBlockType2);
            this.Children.Add(myTextBoxType2);
        }
    }

    /// <summary>
    /// Holds a grade value and its time. An unset time stays at DateTime.MinValue.
    /// </summary>
    class Grade
    {
        public int grade = 0;
        public DateTime time = new DateTime();


    }
}

/*
 * Provides two canvases of buttons placed at fixed offsets, plus a small score-and-time type.
 * ColorBallButtonPaneV2 holds six buttons whose Click events go to handlers passed to its
 * constructor. ColorBallButtonPane holds twelve buttons, also wired to constructor handlers, and
 * below them nine label and text-box pairs showing the fields of a ColorBallRule and a record file
 * name. In both classes, createButton builds the controls and adds them to Children during
 * construction. The LayoutUpdated handler then sets their sizes and Canvas positions on every
 * layout pass. setRule swaps in a new rule and rewrites the text boxes from it.
 */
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
        /// The index meaning is fixed jointly by createButton and the constructor: 0 new, 1 quit, 2
        /// fullScreen, 3 register, 4 purchase, 5 help.
        /// </summary>
        private Button[] button = new Button[6];
        private string[] buttonStr = new string[6];



        /// <summary>
        /// createButton must run before the handlers are attached, because the array slots hold
        /// null until it fills them.
        /// </summary>
        public ColorBallButtonPaneV2(RoutedEventHandler onClickNew,
                                                      RoutedEventHandler onClickQuit,
                                                      RoutedEventHandler onClickFull,
                                                      RoutedEventHandler onClickRegister,
                                                      RoutedEventHandler onClickBuy,
                                                      RoutedEventHandler onClickHelp

            )
        {
            LayoutUpdated += new EventHandler(myLayout);
            createButton();


            button[0].Click += onClickNew;
            button[2].Click += onClickFull;
            button[1].Click += onClickQuit;
            button[3].Click += onClickRegister;
            button[4].Click += onClickBuy;
            button[5].Click += onClickHelp;


        }
        /// <summary>
        /// Runs on every layout pass. It only assigns fixed sizes and offsets, so the result does
        /// not depend on the canvas size.
        /// </summary>
        private void myLayout(object sender, EventArgs e)
        {
            if (button == null)
            {
                return;
            }

            double buttonHeight = 23;
            double buttonWidth = 50;



            button[0].Height = buttonHeight; button[0].Width = buttonWidth;
            button[1].Height = buttonHeight; button[1].Width = buttonWidth;

            // Buttons 2 and 3 span two buttons plus the 5-unit gap: 50 × 2 + 5 = 105. Buttons 4
            // and 5 share one row at 60 and 40 wide, adding up to 105 with the gap.
            button[2].Height = buttonHeight; button[2].Width = buttonWidth * 2 + 5;
            button[3].Height = buttonHeight; button[3].Width = buttonWidth * 2 + 5;

            button[4].Height = buttonHeight; button[4].Width = buttonWidth + 10;
            button[5].Height = buttonHeight; button[5].Width = buttonWidth - 10;

            double height = button[0].Height;

            // Rows are 23 tall with a 3-unit gap, giving tops at 0, 26, 52 and 78. Button 5 starts
            // at 65, which is button 4's right edge at 60 plus 5.
            Canvas.SetLeft(button[0], 0); Canvas.SetTop(button[0], 0);
            Canvas.SetLeft(button[1], (buttonWidth + 5)); Canvas.SetTop(button[1], 0);

            Canvas.SetLeft(button[2], 0); Canvas.SetTop(button[2], height + 3);
            Canvas.SetLeft(button[3], 0); Canvas.SetTop(button[3], height * 2 + 6);
            Canvas.SetLeft(button[4], 0); Canvas.SetTop(button[4], height * 3 + 9);
            Canvas.SetLeft(button[5], (buttonWidth + 5 + 10)); Canvas.SetTop(button[5], height * 3 + 9);


        }
        private void createButton()
        {
            // Labels are assigned out of index order, but each slot matches the handler the
            // constructor attaches to the same index.
            buttonStr[0] = "new";
            buttonStr[2] = "fullScreen";
            buttonStr[1] = "quit";
            buttonStr[3] = "register";
            buttonStr[4] = "purchase";
            buttonStr[5] = "help";

            // Each button is created with its label and added to the canvas. Positions come later
            // from myLayout.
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
        /// <summary>
        /// The record file name, shown in the last-but-two text box. The constructor stores it
        /// before createButton reads it.
        /// </summary>
        string file;
        /// <summary>
        /// The rule whose fields fill the text boxes. setRule replaces it and rewrites the boxes.
        /// </summary>
        ColorBallRule rule;
        private Button[] button;
        private string[] buttonStr;
        /// <summary>
        /// The total button count. createButton sizes both arrays from it and myLayout loops over
        /// it, so adding a button also needs a label, a handler and a position.
        /// </summary>
        private int Length = 12;


        private TextBlock myTextBlockWidth = new TextBlock();
        /// <summary>
        /// The text boxes are public, so other classes can read or write the values directly. The
        /// labels beside them are private.
        /// </summary>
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
        /// file and rule are assigned before createButton because it fills the text boxes from
        /// both. The twelve handler parameters map in order to button indices 0 to 11.
        /// </summary>
        public ColorBallButtonPane(string file, ColorBallRule rule
            ,
                                                        RoutedEventHandler onClickNew,
                                                        RoutedEventHandler onClickOpen,
                                                        RoutedEventHandler onClickSave,
                                                        RoutedEventHandler onClickQuit,
                                                        RoutedEventHandler onClickFull,
                                                        RoutedEventHandler onClickUpGrade,
                                                        RoutedEventHandler onClickPrevToBegin,
                                                        RoutedEventHandler onClickPrev5,
                                                        RoutedEventHandler onClickPrev,
                                                        RoutedEventHandler onClickNext,
                                                        RoutedEventHandler onClickNext5,
                                                        RoutedEventHandler onClickNextToEnd

            )
        {
            this.file = file;

            // The handler is attached before the buttons exist. myLayout returns early while
            // button is still null.
            LayoutUpdated += new EventHandler(myLayout);


            this.rule = rule;

            createButton();


            button[0].Click += onClickNew;
            button[1].Click += onClickOpen;
            button[2].Click += onClickSave;
            button[3].Click += onClickQuit;
            button[4].Click += onClickFull;
            button[5].Click += onClickUpGrade;

            button[6].Click += onClickPrevToBegin;
            button[7].Click += onClickPrev5;
            button[8].Click += onClickPrev;
            button[9].Click += onClickNext;
            button[10].Click += onClickNext5;
            button[11].Click += onClickNextToEnd;

        }


        /// <summary>
        /// Replaces the rule and rewrites every text box from it, and the file box from the stored
        /// name. Any text the user typed into the boxes is overwritten.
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

        /// <summary>
        /// Sizes every button to 50 × 24 and places them in two rows of six. It then stacks the
        /// nine label and box pairs below the rows.
        /// </summary>
        private void myLayout(object sender, EventArgs e)
        {
            if (button == null)
            {
                return;
            }

            // Columns sit 55 apart: x = 0, 55, 110, 165, 220, 275.
            double buttonHeight = 24;
            double buttonWidth = 50;



            for (int i = 0; i < Length; i++)
            {
                button[i].Height = buttonHeight;
                button[i].Width = buttonWidth;
            }

            double width = button[0].Width;
            double height = button[0].Height;

            Canvas.SetLeft(button[0], 0); Canvas.SetTop(button[0], 0);
            Canvas.SetLeft(button[1], (width + 5)); Canvas.SetTop(button[1], 0);
            Canvas.SetLeft(button[2], (width * 2 + 10)); Canvas.SetTop(button[2], 0);
            Canvas.SetLeft(button[3], (width * 3 + 15)); Canvas.SetTop(button[3], 0);
            Canvas.SetLeft(button[4], (width * 4 + 20)); Canvas.SetTop(button[4], 0);
            Canvas.SetLeft(button[5], (width * 5 + 25)); Canvas.SetTop(button[5], 0);

            // The second row's top is 24 + 5 = 29, so the rows are separated by 5 units.
            Canvas.SetLeft(button[6], 0); Canvas.SetTop(button[6], height + 5);
            Canvas.SetLeft(button[7], (width + 5)); Canvas.SetTop(button[7], height + 5);
            Canvas.SetLeft(button[8], (width * 2 + 10)); Canvas.SetTop(button[8], height + 5);
            Canvas.SetLeft(button[9], (width * 3 + 15)); Canvas.SetTop(button[9], height + 5);
            Canvas.SetLeft(button[10], (width * 4 + 20)); Canvas.SetTop(button[10], height + 5);
            Canvas.SetLeft(button[11], (width * 5 + 25)); Canvas.SetTop(button[11], height + 5);


            // The fields start below both rows at 24 × 2 + 10 = 58. Each next pair is 29 lower, so
            // the ninth pair sits at 58 + 29 × 8 = 290.
            double adjustY = height * 2 + 10;


            // Labels get only a height. A canvas lets each child size its width to its content.
            myTextBlockWidth.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockWidth, 0);
            Canvas.SetTop(myTextBlockWidth, adjustY);

            myTextBlockHeight.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockHeight, 0);
            Canvas.SetTop(myTextBlockHeight, adjustY + height + 5);

            myTextBlockColor.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockColor, 0);
            Canvas.SetTop(myTextBlockColor, adjustY + (height + 5) * 2);

            myTextBlockDel.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockDel, 0);
            Canvas.SetTop(myTextBlockDel, adjustY + (height + 5) * 3);

            myTextBlockEveryCreate.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockEveryCreate, 0);
            Canvas.SetTop(myTextBlockEveryCreate, adjustY + (height + 5) * 4);

            myTextBlockInitCreate.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockInitCreate, 0);
            Canvas.SetTop(myTextBlockInitCreate, adjustY + (height + 5) * 5);

            myTextBlockGradeFile.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockGradeFile, 0);
            Canvas.SetTop(myTextBlockGradeFile, adjustY + (height + 5) * 6);

            myTextBlockType1.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockType1, 0);
            Canvas.SetTop(myTextBlockType1, adjustY + (height + 5) * 7);

            myTextBlockType2.Height = buttonHeight;
            Canvas.SetLeft(myTextBlockType2, 0);
            Canvas.SetTop(myTextBlockType2, adjustY + (height + 5) * 8);

            //--------------

            myTextBoxWidth.Height = buttonHeight;
            // Boxes sit at x = 50 on the same rows as their labels. With no width set, each box
            // sizes to its text.
            Canvas.SetLeft(myTextBoxWidth, 50);
            Canvas.SetTop(myTextBoxWidth, adjustY);

            myTextBoxHeight.Height = buttonHeight;
            Canvas.SetLeft(myTextBoxHeight, 50);
            Canvas.SetTop(myTextBoxHeight, adjustY + (height + 5) * 1);

            myTextBoxColor.Height = buttonHeight;
            Canvas.SetLeft(myTextBoxColor, 50);
            Canvas.SetTop(myTextBoxColor, adjustY + (height + 5) * 2);

            myTextBoxDel.Height = buttonHeight;
            Canvas.SetLeft(myTextBoxDel, 50);
            Canvas.SetTop(myTextBoxDel, adjustY + (height + 5) * 3);

            myTextBoxEveryCreate.Height = buttonHeight;
            Canvas.SetLeft(myTextBoxEveryCreate, 50);
            Canvas.SetTop(myTextBoxEveryCreate, adjustY + (height + 5) * 4);

            myTextBoxInitCreate.Height = buttonHeight;
            Canvas.SetLeft(myTextBoxInitCreate, 50);
            Canvas.SetTop(myTextBoxInitCreate, adjustY + (height + 5) * 5);

            myTextBoxGradeFile.Height = buttonHeight;
            Canvas.SetLeft(myTextBoxGradeFile, 50);
            Canvas.SetTop(myTextBoxGradeFile, adjustY + (height + 5) * 6);

            myTextBoxType1.Height = buttonHeight;
            Canvas.SetLeft(myTextBoxType1, 50);
            Canvas.SetTop(myTextBoxType1, adjustY + (height + 5) * 7);

            myTextBoxType2.Height = buttonHeight;
            Canvas.SetLeft(myTextBoxType2, 50);
            Canvas.SetTop(myTextBoxType2, adjustY + (height + 5) * 8);
        }

        /// <summary>
        /// The arrays are allocated here rather than at declaration, so button stays null until
        /// this runs. myLayout checks for that case.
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

            // Index i gets the label buttonStr[i]. The constructor's Click wiring relies on the
            // same indices.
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

            // The boxes are filled from rule and file, so both fields must be assigned before this
            // method is called.
            myTextBoxWidth.Text = rule.Width + "";
            myTextBoxHeight.Text = rule.Height + "";
            myTextBoxColor.Text = rule.Colors + "";
            myTextBoxDel.Text = rule.Del + "";
            myTextBoxEveryCreate.Text = rule.EveryCreate + "";
            myTextBoxInitCreate.Text = rule.Init + "";
            myTextBoxGradeFile.Text = this.file;
            myTextBoxType1.Text = rule.Type + "";
            myTextBoxType2.Text = rule.Paramter + "";




            // Each label is added just before its box. Their screen positions come from myLayout,
            // not from this order.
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
    /// Pairs a score with a time. grade starts at zero and time at DateTime's default value.
    /// </summary>
    class Grade
    {
        public int grade = 0;
        public DateTime time = new DateTime();


    }
}

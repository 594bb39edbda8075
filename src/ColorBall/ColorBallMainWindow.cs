/*
 * Builds the main window as a tab control holding six game boards. Each board is a
 * ColorBallMainGuiV3 made from a record file and a rule set in code. Purchase, help and register
 * tabs are added only on demand. Every board gets the same five callbacks (quit, full-screen
 * toggle, buy, help, register), so commands raised inside any board are handled here. At start the
 * selected tab index is read back from index.bin. On quit or window close each board's record is
 * written to its file, the index is saved when a board tab is selected, and then both the Windows
 * Forms and WPF applications are shut down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;


namespace ColorBall
{
    public class ColorBallMainWindow : Window
    {
        /// <summary>
        /// The Windows Forms browser needs a WindowsFormsHost to sit inside a WPF tab. The host's
        /// Child is assigned in the constructor.
        /// </summary>
        System.Windows.Forms.WebBrowser buyBrowser = new System.Windows.Forms.WebBrowser();
        System.Windows.Forms.Integration.WindowsFormsHost buyHost = new System.Windows.Forms.Integration.WindowsFormsHost();
        TabItem buyItem = new TabItem();

        System.Windows.Forms.WebBrowser helpBrowser = new System.Windows.Forms.WebBrowser();
        System.Windows.Forms.Integration.WindowsFormsHost helpHost = new System.Windows.Forms.Integration.WindowsFormsHost();
        TabItem helpItem = new TabItem();

        /// <summary>
        /// This tab is only put into the tab control by register(), and only while the copy is not
        /// registered.
        /// </summary>
        TabItem regItem = new TabItem();

        /// <summary>
        /// save() reads the record of all six boards, so all six must be assigned by create()
        /// before quit can run.
        /// </summary>
        ColorBallMainGuiV3 child;
        ColorBallMainGuiV3 easy;
        ColorBallMainGuiV3 normal;
        ColorBallMainGuiV3 big;
        ColorBallMainGuiV3 yuan;
        ColorBallMainGuiV3 dao;
        TabControl tab = new TabControl();




        /// <summary>
        /// True while the window is in normal mode. fullScreen() flips it on each call.
        /// </summary>
        bool windowScreenMode = true;

        public ColorBallMainWindow()
        {
            // Closing the window from its frame takes the same quit path as the quit callback, so
            // the records are saved either way.
            this.Closed += new EventHandler(myExit);
            this.Content = tab;
            create();


            buyHost.Child = buyBrowser;
            helpHost.Child = helpBrowser;
        }

        private void create()
        {

            // Each board pairs a record loaded from its own .cbd file with a rule assigned
            // afterwards. The board therefore plays with the rule written here, whatever the file
            // held. The matching grade .dat name is passed separately.
            ColorBallRecord recordc = ColorBallRecord.readFromFile("recordc.cbd");
            recordc.rule = new ColorBallRule(5, 5, 2, 3, 2, 7, ColorBallType.Goe, ColorBallParamter.Normal);
            child = new ColorBallMainGuiV3("gradec.dat", recordc,
                    new ColorBallCommandProcess(quit),
                    new ColorBallCommandProcess(fullScreen),
                    new ColorBallCommandProcess(buy),
                    new ColorBallCommandProcess(help),
                    new ColorBallCommandProcess(register));
            // The order of addItem calls sets the tab indices that index.bin stores: 0 child, 1
            // easy, 2 tradition, 3 hard, 4 cirque, 5 kaleidoscope.
            addItem("child", child);

            ColorBallRecord record0 = ColorBallRecord.readFromFile("record0.cbd");
            record0.rule = new ColorBallRule(9, 9, 5, 5, 3, 5, ColorBallType.Goe, ColorBallParamter.Normal);
            easy = new ColorBallMainGuiV3("grade0.dat", record0,
                    new ColorBallCommandProcess(quit), 
                    new ColorBallCommandProcess(fullScreen),
                    new ColorBallCommandProcess(buy),
                    new ColorBallCommandProcess(help),
                    new ColorBallCommandProcess(register));
            addItem("easy", easy);

            ColorBallRecord record1 = ColorBallRecord.readFromFile("record1.cbd");
            record1.rule = new ColorBallRule(9, 9, 5, 5, 3, 7, ColorBallType.Goe, ColorBallParamter.Normal);
            normal = new ColorBallMainGuiV3("grade1.dat", record1,
                    new ColorBallCommandProcess(quit),
                    new ColorBallCommandProcess(fullScreen),
                    new ColorBallCommandProcess(buy),
                    new ColorBallCommandProcess(help),
                    new ColorBallCommandProcess(register));
            addItem("tradition", normal);

            ColorBallRecord record2 = ColorBallRecord.readFromFile("record2.cbd");
            record2.rule = new ColorBallRule(11, 11, 5, 5, 3, 9, ColorBallType.Goe, ColorBallParamter.Normal);
            big = new ColorBallMainGuiV3("grade2.dat", record2,
                    new ColorBallCommandProcess(quit), 
                    new ColorBallCommandProcess(fullScreen),
                    new ColorBallCommandProcess(buy),
                    new ColorBallCommandProcess(help),
                    new ColorBallCommandProcess(register));
            addItem("hard", big);

            ColorBallRecord record3 = ColorBallRecord.readFromFile("record3.cbd");
            record3.rule = new ColorBallRule(9, 17, 15, 5, 3, 9, ColorBallType.Yuan, ColorBallParamter.Normal);
            yuan = new ColorBallMainGuiV3("grade3.dat",
                 record3,
                    new ColorBallCommandProcess(quit), 
                    new ColorBallCommandProcess(fullScreen),
                    new ColorBallCommandProcess(buy),
                    new ColorBallCommandProcess(help),
                    new ColorBallCommandProcess(register));
            addItem("cirque", yuan);
            //dao
            ColorBallRecord record4 = ColorBallRecord.readFromFile("record4.cbd");
            record4.rule = new ColorBallRule(9, 9, 5, 5, 3, 8, ColorBallType.Dao, ColorBallParamter.Normal);
            dao = new ColorBallMainGuiV3("grade4.dat", record4,
                    new ColorBallCommandProcess(quit),
                    new ColorBallCommandProcess(fullScreen),
                    new ColorBallCommandProcess(buy),
                    new ColorBallCommandProcess(help),
                    new ColorBallCommandProcess(register));

            addItem("kaleidoscope", dao);

            //购买下载页面
            buyItem.Content = buyHost;
            // These three tabs are prepared but not added here. buy(), help() and register()
            // insert them later, always after the six boards.
            buyItem.Header = "purchase";
            //帮助页面
            helpItem.Content = helpHost;
            helpItem.Header = "help";

            //注册页面
            RegisterDialog d = new RegisterDialog();
         
            regItem.Content = d;
            regItem.Header = "register";



            // OpenOrCreate makes an empty index.bin on the first run. Reading an Int32 from it
            // then throws, and the empty catch leaves the tab control's default selection.
            FileStream fs = new FileStream("index.bin", FileMode.OpenOrCreate, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            try
            {
                int index = br.ReadInt32();
                this.tab.SelectedIndex = index;
            }
            catch
            {
            }


            // The reader and stream are closed after the try, so they are closed whether or not
            // the read succeeded.
            br.Close();
            fs.Close();



        }

        /// <summary>
        /// Wraps any canvas in a new tab appended after the existing ones. The append order is what
        /// gives each board its index.
        /// </summary>
        public void addItem(string head, Canvas item)
        {
            TabItem tabItem = new TabItem();
            tabItem.Content = item;
            tabItem.Header = head;
            tab.Items.Add(tabItem);
        }

        internal void myExit(object sender, EventArgs e)
        {
            quit();
        }
        internal void quit()
        {
            try
            {
                // A record or index file that can't be written is reported, and the program still
                // shuts down.
                try
                {
                    save();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

                // Both application models are told to exit, because the window mixes Windows Forms
                // browser controls with WPF content.
                System.Windows.Forms.Application.Exit(null);
                System.Windows.Application.Current.Shutdown();
            }
            catch
            {
            }
        }
        private void save()
        {
            // Each record goes back to the same file create() read it from, so a board's state
            // carries over to the next start.
            ColorBallRecord.saveToFile(this.child.getRecord(), "recordc.cbd");
            ColorBallRecord.saveToFile(this.easy.getRecord(), "record0.cbd");
            ColorBallRecord.saveToFile(this.normal.getRecord(), "record1.cbd");
            ColorBallRecord.saveToFile(this.big.getRecord(), "record2.cbd");
            ColorBallRecord.saveToFile(this.yuan.getRecord(), "record3.cbd");
            ColorBallRecord.saveToFile(this.dao.getRecord(), "record4.cbd");

            // The purchase, help and register tabs (index 6 or more) are not present on the next
            // start, so while one of them is selected the stored board index is kept.
            int index = this.tab.SelectedIndex;
            if (index >= 6) return;


            // Only this one Int32 is ever written, so overwriting from the start of the file
            // replaces the whole previous value.
            FileStream fs = new FileStream("index.bin",
                FileMode.OpenOrCreate, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(index);
            bw.Close();
            fs.Close();

        }
        private void register()
        {
            // A registered copy leaves the tabs unchanged. Only an unregistered one shows the
            // register tab.
            bool ret = Veifiy.isRegister();
            if (ret == false)
            {
                // Removing before adding keeps a single copy of the tab and moves it to the end.
                // Repeated calls don't duplicate it, and the board indices 0 to 5 stay where they
                // are.
                tab.Items.Remove(regItem);
                tab.Items.Add(regItem);
                tab.SelectedItem = regItem;
            }

        }
        private void buy()
        {
            // Uses the same remove-then-add pattern as register(). The page is navigated again on
            // every call.
            tab.Items.Remove(buyItem);
            tab.Items.Add(buyItem);
            tab.SelectedItem = buyItem;
            buyBrowser.Navigate("http://www.game-vendor.example/kaleiball/buy.html"); 
        }
        private void help()
        {

            // Uses the same remove-then-add pattern, so the help tab stays a single item after the
            // boards.
            tab.Items.Remove(helpItem);
            tab.Items.Add(helpItem);
            tab.SelectedItem = helpItem;
            helpBrowser.Navigate("http://www.game-vendor.example/kaleiball/index.html"); 
        }

        /// <summary>
        /// The first call maximizes the window without a border or resize grip. The next call sets
        /// a normal bordered window with a resize grip, whatever style the window had before the
        /// first call.
        /// </summary>
        private void fullScreen()
        {
            if (windowScreenMode)
            {
                this.WindowState = WindowState.Maximized;
                this.WindowStyle = WindowStyle.None;
                this.ResizeMode = ResizeMode.NoResize;

                this.windowScreenMode = false;
            }
            else
            {
                this.WindowState = WindowState.Normal;
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.ResizeMode = ResizeMode.CanResizeWithGrip;
                this.windowScreenMode = true;
            }


        }





    }
}

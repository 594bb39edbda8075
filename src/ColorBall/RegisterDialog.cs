/*
 * A WPF Canvas that lays out two labelled text boxes and a submit button for entering a user name
 * and a register code. Clicking submit passes both strings, with keyMd5 as the key, to
 * Veifiy.verify. On success Veifiy.writeRegisterInfo2 stores the pair, and a message box reports
 * either outcome. Each LayoutUpdated event re-applies fixed sizes and centers the controls in the
 * canvas's current RenderSize.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace ColorBall
{
    class RegisterDialog:Canvas
    {
        private TextBox usernameInput;
        private TextBox registerCodeInput;
        private TextBlock username;
        private TextBlock registerCode;
        private Button submitButton;
        private String submitButtonStr = "submit";
        private Cryptography.Md5 register = new Cryptography.Md5();
        private String keyMd5 = "<REGISTRATION_KEY>";

        public RegisterDialog()
        {
            create();
            // Subscribed after create(), so the controls exist when myLayout first runs; myLayout
            // reads them without null checks.
            this.LayoutUpdated += myLayout;
        }

        private void create()
        {
            username = new TextBlock();
            username.Text = "user name";
            registerCode = new TextBlock();
            registerCode.Text = "register code";
            usernameInput = new TextBox();
            registerCodeInput = new TextBox();
            submitButton = new Button();
            submitButton.Click += onClick;
            submitButton.Content = submitButtonStr;

            this.Children.Add(usernameInput);
            this.Children.Add(registerCodeInput);
            this.Children.Add(username);
            this.Children.Add(registerCode);
            this.Children.Add(submitButton);
        }



        private void onClick(object sender,RoutedEventArgs e)
        {
            // These locals hide the TextBlock fields of the same names, so inside this method
            // username and registerCode are the entered strings.
            String username = usernameInput.Text;
            String registerCode = registerCodeInput.Text;
            // verify returns false on any exception, so a malformed code shows the failure message
            // rather than throwing out of the click handler.
            bool flag=Veifiy.verify(username, registerCode, keyMd5);
            if (flag)
            {
                Veifiy.writeRegisterInfo2(username,registerCode);
                MessageBox.Show("passcode is right");
            }
            else
            {
                MessageBox.Show("registe fail !");
            }

        }



        private void myLayout(object sender,EventArgs e)
        {
            // heigh is each control's height. height is the row pitch, and rows are spaced 50
            // apart plus 5.
            double heigh = 25;
            double height = 50;

            usernameInput.Height = heigh;
            registerCodeInput.Height = heigh;
            usernameInput.Width = 150;
            registerCodeInput.Width = 350;

            username.Height = heigh;
            username.Width = 80;
            registerCode.Height = heigh;
            registerCode.Width = 80;
            submitButton.Height = heigh;
            submitButton.Width = 50;


            Size size = this.RenderSize;
            // The block is as wide as the label, a 10-unit gap and the widest text box. For
            // example, a canvas 800 wide gives (800 - (80 + 10 + 350)) / 2 = 180.
            double ctl_left = (size.Width - (username.Width + 10 + registerCodeInput.Width)) / 2;
            // Three rows of 50 plus 15 of spacing. A canvas 400 high gives (400 - 165) / 2 =
            // 117.5, with rows at ctl_top, +55 and +110.
            double ctl_top = (size.Height - (height * 3 + 15)) / 2;

            Canvas.SetLeft(username, ctl_left);
            Canvas.SetTop(username, ctl_top);

            Canvas.SetLeft(usernameInput, ctl_left + username.Width + 10);
            Canvas.SetTop(usernameInput, ctl_top);
            Canvas.SetLeft(registerCodeInput, ctl_left + username.Width + 10);
            Canvas.SetTop(registerCodeInput, ctl_top + height + 5);

            Canvas.SetLeft(registerCode, ctl_left);
            Canvas.SetTop(registerCode, ctl_top + height + 5);

            Canvas.SetLeft(submitButton, ctl_left);
            Canvas.SetTop(submitButton, ctl_top + 2*height + 10);

        }
    }
}

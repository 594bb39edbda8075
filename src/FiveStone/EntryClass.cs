using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

using System.Security.Cryptography;





namespace FiveStone
{
    /// <summary>
    /// Program entry point.
    /// </summary>
    static class EntryClass
    {
        /// <summary>
        /// WPF and the hosted WebBrowser controls both require a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            app app = new app();
            app.Run();
        }
    }




    public class app : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);



            colorBall();
        }






        private void colorBall()
        {
            // The install time is written only when none exists, so the trial period counts from
            // the first run.
            string installTime = ColorBall.RegistryVisit.readInstallTime();

            if (installTime == null)
            {
                ColorBall.RegistryVisit.writeInstallTime();
            }


            // The window is shown first. The title is then replaced according to the registration
            // state.
            ColorBall.ColorBallMainWindow cw = new ColorBall.ColorBallMainWindow();

            cw.Background = Brushes.LightSlateGray;
            cw.Title = "kaleiball V1.00 ";
            cw.Show();

            //注册，校验
            bool ret = ColorBall.Veifiy.isRegister();
            // Registered copies keep the plain title. Otherwise the title shows either expiry or
            // the number of days left.
            if (ret == false)
            {
                bool overdue = ColorBall.Veifiy.isOverdue();
                if (overdue)
                {
                    cw.Title = "kaleiball V1.00  [unregistered] - already expired !";
                }
                else
                {
                    cw.Title = "kaleiball V1.00" +
                        "  [unregistered] - will expire in " +
                        ColorBall.Veifiy.hasDays() + " days";
                }



            }

        }


        private void Rsa()
        {
            using (RSACryptoServiceProvider rsaAlg_Export_Keys = new RSACryptoServiceProvider())
            {
            }
        }

        /// <summary>
        /// Each call creates a new random key pair. The data is encrypted with its public part and
        /// decrypted with its private part, but the decrypted result is discarded. The returned
        /// text is the ciphertext read back as UTF-16, so output differs on every call. Text too
        /// long for one RSA block gives null.
        /// </summary>
        public static string HashAndSign(String str_DataToSign)
        {
            UnicodeEncoding ByteConverter = new UnicodeEncoding();
            byte[] DataToSign = ByteConverter.GetBytes(str_DataToSign);
            byte[] hashedData;
            using (RSACryptoServiceProvider RSAalg = new RSACryptoServiceProvider())
            {
                hashedData = RSAEncrypt(DataToSign, RSAalg.ExportParameters(false), false);
                if (hashedData == null) return null;
                RSADecrypt(hashedData, RSAalg.ExportParameters(true), false);
            }

            return ByteConverter.GetString(hashedData);
        }


        /// <summary>
        /// Returns null when a CryptographicException occurs, so callers must handle null.
        /// </summary>
        public static byte[] RSAEncrypt(byte[] DataToEncrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                //Create a new instance of RSACryptoServiceProvider.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //Import the RSA Key information. This only needs
                    //to include the public key information.
                    RSA.ImportParameters(RSAKeyInfo);

                    //Encrypt the passed byte array and specify OAEP padding.  
                    //OAEP padding is only available on Microsoft Windows XP or
                    //later.  
                    return RSA.Encrypt(DataToEncrypt, DoOAEPPadding);
                }
            }
            //Catch and display a CryptographicException  
            //to the console.
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns null when a CryptographicException occurs. The parameters must include the
        /// private key.
        /// </summary>
        public static byte[] RSADecrypt(byte[] DataToDecrypt, RSAParameters RSAKeyInfo, bool DoOAEPPadding)
        {
            try
            {
                //Create a new instance of RSACryptoServiceProvider.
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //Import the RSA Key information. This needs
                    //to include the private key information.
                    RSA.ImportParameters(RSAKeyInfo);

                    //Decrypt the passed byte array and specify OAEP padding.  
                    //OAEP padding is only available on Microsoft Windows XP or
                    //later.  
                    return RSA.Decrypt(DataToDecrypt, DoOAEPPadding);
                }
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.ToString());
                return null;
            }
        }
    }
}

/*
 * Generates an RSA key pair and writes both halves, as the XML strings that
 * RSACryptoServiceProvider exports, to a text file. It also holds private helpers that sign a
 * string with SHA-1 under PKCS#1 v1.5 and check such a signature. saveKeyToFile is the only public
 * entry. It calls createKey first, so the pubkey and prikey fields are filled before they are
 * written.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace ColorBall
{
    public class RSARegister
    {
        private String pubkey;
        private String prikey;

        public void saveKeyToFile(String filename)
        {
            createKey();
            FileStream fs = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine("public key = " + pubkey);
            sw.WriteLine("private key = " + prikey);
            sw.Close();
            fs.Close();
        }

        private void createKey()
        {
            using (RSACryptoServiceProvider rsa=new RSACryptoServiceProvider())
            {
                // ToXmlString(false) exports only the modulus and exponent, while true adds the
                // private parameters, so prikey also carries the public key.
                pubkey = rsa.ToXmlString(false);
                prikey = rsa.ToXmlString(true);
            }
        }

        /// <summary>
        /// Despite its name, this produces a Base64 PKCS#1 signature. The message is read as ASCII
        /// bytes (non-ASCII characters become '?'), hashed with SHA-1, and the hash is signed with
        /// the private key given as XML.
        /// </summary>
        private String encrypt(String msg,String privateKey)
        {
            String result = "";
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKey);
                RSAPKCS1SignatureFormatter rsaSigFormatter = new RSAPKCS1SignatureFormatter(rsa);
                rsaSigFormatter.SetHashAlgorithm("SHA1");
                byte[] bmsg = System.Text.Encoding.ASCII.GetBytes(msg);
                SHA1Managed sha = new SHA1Managed();
                byte[] hash = sha.ComputeHash(bmsg);
                byte[] bencode = rsaSigFormatter.CreateSignature(hash);
                result=Convert.ToBase64String(bencode);
            }
            return result;
        }

        /// <summary>
        /// Loads the public key XML, decodes msg from Base64 as the signature bytes and passes the
        /// SHA-1 hash of msg's ASCII bytes to VerifySignature. A msg that is not valid Base64
        /// throws FormatException.
        /// </summary>
        private bool verify(string msg,string publicKey)
        {
            bool result = false;
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKey);
                RSAPKCS1SignatureDeformatter rsaSigDeformatter = new RSAPKCS1SignatureDeformatter(rsa);
                rsaSigDeformatter.SetHashAlgorithm("SHA1");
                byte[] bencode = Convert.FromBase64String(msg);
                SHA1Managed sha = new SHA1Managed();
                byte[] hash = sha.ComputeHash(System.Text.Encoding.ASCII.GetBytes(msg));
                result=rsaSigDeformatter.VerifySignature(hash, bencode);

            }
            return result;
        }



    }
}

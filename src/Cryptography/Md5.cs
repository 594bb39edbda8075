/*
 * Encrypts and decrypts text with DES, despite the class name, turning the cipher bytes into
 * uppercase hex and back. The same key string supplies both key and IV, so it must convert to
 * exactly eight ASCII bytes, the DES key and block size. Main reads a user name and prints its hex
 * form and the round-tripped text.
 */
using System;

using System.IO;

using System.Security.Cryptography;

using System.Text;

namespace Cryptography
{
    public class Md5
    {
	static void Main(string[] args)
	{
	    Console.Write("username = ");
	    string username = Console.ReadLine();
	    string key = "CHANGEME";

	    Console.WriteLine("passcode = " + MD5Encrypt(username, key));
	    Console.WriteLine("username ={0}", MD5Decrypt(MD5Encrypt(username, key), key));
	}

	/// <summary>
	/// Returns the random key of a new DES instance, read as ASCII text.
	/// </summary>
	public static string GenerateKey()
	{
	    DESCryptoServiceProvider des = (DESCryptoServiceProvider)DES.Create();
	    return Encoding.ASCII.GetString(des.Key);
	}

	public static string MD5Encrypt(string pToEncrypt, string sKey)
	{
	    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
	    byte[] input = Encoding.Default.GetBytes(pToEncrypt);

	    des.Key = Encoding.ASCII.GetBytes(sKey);
	    des.IV = Encoding.ASCII.GetBytes(sKey);

	    MemoryStream ms = new MemoryStream();
	    CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
	    cs.Write(input, 0, input.Length);
	    // Flushing adds the final padded block, so the output is a whole number of 8-byte blocks:
	    // 5 input bytes give 8 cipher bytes and 16 hex characters.
	    cs.FlushFinalBlock();

	    StringBuilder ret = new StringBuilder();
	    foreach (byte b in ms.ToArray())
	    {
		ret.AppendFormat("{0:X2}", b);
	    }

	    return ret.ToString();
	}

	public static string MD5Decrypt(string pToDecrypt, string sKey)
	{
	    DESCryptoServiceProvider des = new DESCryptoServiceProvider();

	    // Each pair of hex digits becomes one byte; an odd trailing digit is ignored.
	    byte[] input = new byte[pToDecrypt.Length / 2];
	    for (int i = 0; i < pToDecrypt.Length / 2; i++)
	    {
		int value = Convert.ToInt32(pToDecrypt.Substring(i * 2, 2), 16);
		input[i] = (byte)value;
	    }

	    des.Key = Encoding.ASCII.GetBytes(sKey);
	    des.IV = Encoding.ASCII.GetBytes(sKey);

	    MemoryStream ms = new MemoryStream();
	    CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
	    cs.Write(input, 0, input.Length);
	    cs.FlushFinalBlock();

	    return Encoding.Default.GetString(ms.ToArray());
	}
    }
}

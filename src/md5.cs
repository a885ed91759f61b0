/*
 * Returns the lowercase hexadecimal MD5 digest of a string's UTF-8 bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class MD5 : MonoBehaviour
{
    public static string GetMD5(string msg)
    {
        MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
        byte[] bytes = Encoding.UTF8.GetBytes(msg);
        byte[] hash = provider.ComputeHash(bytes, 0, bytes.Length);
        provider.Clear();
        string str = string.Empty;

        for (int i = 0; i < hash.Length; i++)
        {
            // Each byte becomes two hex digits, so the 16-byte hash gives 32 characters before the
            // final PadLeft.
            str = str + Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }

        str = str.PadLeft(32, '0');
        return str;
    }
}

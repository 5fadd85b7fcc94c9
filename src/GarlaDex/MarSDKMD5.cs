/*
 * Hashes a string with MD5 over its UTF-8 bytes and returns the digest in one of three text forms.
 * ascribeTrackActive signs its form with EncryptMD5_32.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace GarlaDex
{
    //字符串 MD5 加密

    public class MarSDKMD5
    {
        //16位 MD5 加密
        public static string EncryptMD5_16(string _encryptContent)
        {
            // Takes bytes 4 to 11 of the 16-byte digest and returns them as 16 uppercase hex
            // characters, with the dashes from BitConverter removed.
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            byte[] tmpSource = Encoding.UTF8.GetBytes(_encryptContent);
            byte[] tmpHash = md5Hasher.ComputeHash(tmpSource);
            //重点在于[4,8]返回值是为16位,[0,16]则返回结果为32位
            string _returnValue = BitConverter.ToString(tmpHash, 4, 8).Replace("-", "");
            return _returnValue;
        }


        //32位 MD5 加密
        public static string EncryptMD5_32(string _encryptContent)
        {
            string cl = _encryptContent;
            string pwd = "";
            MD5 md5 = MD5.Create();//实例化一个md5对像
            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(cl));
            // Each of the 16 digest bytes becomes two uppercase hex digits, which gives 32
            // characters.
            for (int i = 0; i < s.Length; i++)
            {
                pwd = pwd + s[i].ToString("X2");
            }
            return pwd;

        }

        //64位 MD5 加密
        public static string EncryptMD5_64(string _encryptContent)
        {
            // Returns the 16 raw digest bytes as Base64, which is 24 characters ending in ==.
            string cl = _encryptContent;
            MD5 md5 = MD5.Create();//实例化一个md5对像
            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择
            byte[] source = md5.ComputeHash(Encoding.UTF8.GetBytes(cl));
            return Convert.ToBase64String(source);

        }

    }
}

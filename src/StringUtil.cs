/*
 * String extensions that encrypt text with DES using a fixed key and IV, and decrypt it again.
 * Crypt turns the text into UTF-16 bytes, encrypts them in the algorithm's default CBC mode with
 * PKCS7 padding, and returns Base64. Decrypt reverses each step, so it round-trips output from
 * Crypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class StringUtil {
    private static byte[] key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
    private static byte[] iv = { 0x21, 0x32, 0x43, 0x54, 0x65, 0x76, 0x87, 0x98 };

    public static string Crypt(this string text) {
        SymmetricAlgorithm algorithm = DES.Create();
        ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);
        byte[] inputbuffer = Encoding.Unicode.GetBytes(text);
        byte[] outputBuffer = transform.TransformFinalBlock(inputbuffer, 0, inputbuffer.Length);
        return Convert.ToBase64String(outputBuffer);
    }

    public static string Decrypt(this string text) {
        SymmetricAlgorithm algorithm = DES.Create();
        ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
        // Input that is not valid Base64 throws a FormatException.
        byte[] inputbuffer = Convert.FromBase64String(text);
        byte[] outputBuffer = transform.TransformFinalBlock(inputbuffer, 0, inputbuffer.Length);
        return Encoding.Unicode.GetString(outputBuffer);
    }
}

/*
 * Encrypts and decrypts strings with Windows DPAPI through ProtectedData, scoped to the current
 * user and bound to caller-supplied entropy, using UTF-8 text and Base64 ciphertext. Decryption
 * needs the same entropy string that encryption used.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RenlaTo.Platform.SDK.Utilities
{
    internal class StringMethods
    {
        internal static string EncryptText(string plainText, string additionalEntropy)
        {
            // Null or empty input comes back unchanged, so no ciphertext is produced for it.
            if (string.IsNullOrEmpty(plainText))
                return plainText;

            byte[] textAsByte = Encoding.UTF8.GetBytes(plainText);
            byte[] encodedAdditionalEntropy = Encoding.UTF8.GetBytes(additionalEntropy);

            return Convert.ToBase64String(ProtectedData.Protect(textAsByte, encodedAdditionalEntropy, DataProtectionScope.CurrentUser));
        }

        internal static string DecryptText(string encryptedText, string additionalEntropy)
        {
            try
            {
                byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
                byte[] encodedAdditionalEntropy = Encoding.UTF8.GetBytes(additionalEntropy);

                byte[] plainText = ProtectedData.Unprotect(encryptedBytes, encodedAdditionalEntropy, DataProtectionScope.CurrentUser);

                return Encoding.UTF8.GetString(plainText);
            }
            catch
            {
                // Any failure, such as non-Base64 input or mismatched entropy, returns the input
                // as is, so plain text passes straight through.
                return encryptedText;
            }
        }
    }
}

/*
 * XORs every character of a string with the shared key, so applying EncryptDecrypt twice with the
 * same key gives back the original text.
 */
using System.Linq; 
using System.Text;

namespace Fentetra.WinMobile.Util
{
    public static class Cryptography
    {
        public static int key = 919; 
        public static string EncryptDecrypt(string textToEncrypt)
        {
            StringBuilder sbinput = new StringBuilder(textToEncrypt);
            StringBuilder sboutput = new StringBuilder(textToEncrypt.Length);
            for (int i = 0; i < textToEncrypt.Length; i++)
            {
                char c = sbinput[i];
                // The key fits in 16 bits, so each XOR result is still a valid char and the output
                // has the same length as the input.
                c = (char)(c ^ key);
                sboutput.Append(c);
            }
            return sboutput.ToString();
        }
    }
}

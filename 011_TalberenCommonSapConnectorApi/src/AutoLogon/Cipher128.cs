/*
 * Encodes a string as two letters per character and decodes it back with a keyed 16-bit stream
 * cipher whose state lives in instance fields. Crypt and Decrypt each reset that state and load
 * the key's character codes into malngCle. For every byte they call Assemble, which runs Code
 * eight times to fold the key words into one 16-bit value; the two bytes of that value are XORed
 * into the data byte. Each plaintext byte is then XORed into the key words, so later bytes depend
 * on earlier ones. Calls on one instance must not overlap, because they share these fields.
 */
using System.Reflection;
using System.Security.Cryptography;
using System;

namespace Talberen.Common.SapConnectorApi.AutoLogon
{
    internal sealed class Cipher128
    {
        private static readonly log4net.ILog mobjLog = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Working words for Assemble. Only indexes 0 to 7 are used, and Code overwrites each word
        /// with its result, so the values chain from one byte to the next.
        /// </summary>
        private long[] malngX1A0 = new long[10];
        /// <summary>
        /// Key character codes. Indexes 0 to 15 feed Assemble as eight 16-bit pairs and absorb each
        /// plaintext byte by XOR.
        /// </summary>
        private long[] malngCle = new long[18];
        /// <summary>
        /// mlngX1a2 and mlngSi carry results from one Code call to the next, across bytes too; most
        /// other scalar fields are scratch registers inside Code.
        /// </summary>
        private long mlngX1a2;
        private long mlngInter;
        private long mlngRes;
        private long mlngAx;
        private long mlngBx;
        private long mlngCx;
        private long mlngDx;
        private long mlngSi;
        private long mlngTmp;
        private long mlngI;
        private byte mBytC;

        /// <summary>
        /// The output has two letters per input character, so a 5-character string yields 10
        /// letters.
        /// </summary>
        public string Crypt(string pstrInput, string pstrKey)
        {
            mobjLog.Debug("Entering, Cipher for v7, Crypt()");

            string strOut = null;
            int i = 0;
            long z1 = 0;
            long CharInput = 0;
            long Shift1 = 0;
            long Shift2 = 0;
            long CharOutput = 0;
            long CharOutputa = 0;
            string strKey = null;

            strOut = string.Empty;
            // Resetting the carried state makes the output depend only on key and input, not on
            // earlier calls to this instance.
            mlngX1a2 = 0;
            mlngI = 0;
            mlngSi = 0;

            for (i = 0; i < 16; i++)
            {
                malngCle[i] = 0;
            }

            strKey = pstrKey;
            z1 = strKey.Length;
            // Key characters fill malngCle from index 0. A shorter key leaves zeros, and a key of
            // more than 18 characters throws IndexOutOfRangeException.
            for (i = 0; i < z1; i++)
            {
                malngCle[i] = Convert.ToInt32(Convert.ToChar((strKey.Substring(i, 1))));
            }

            strKey = pstrInput;
            z1 = strKey.Length;

            for (i = 0; i < z1; i++)
            {
                // Convert.ToByte throws OverflowException for characters above 255, so the input
                // must be single-byte text.
                mBytC = Convert.ToByte(Convert.ToChar((strKey.Substring(i, 1))));
                Assemble();
                // This equals mlngInter / 256 for these integer values. For mlngInter 4660
                // (0x1234) it gives 18 and Shift1 gives 52, so the byte is XORed with 18 ^ 52 =
                // 38.
                CharInput = Convert.ToInt64(((mlngInter / 256.0 * 256) - (mlngInter % 256)) / 256.0);
                Shift1 = (mlngInter % 256);
                Shift2 = 0;
                // The plaintext byte enters the key before it is encrypted. Decrypt feeds back the
                // byte it recovers, which keeps both key streams equal.
                for (Shift2 = 0; Shift2 < 16; Shift2++)
                {
                    malngCle[Shift2] = (malngCle[Shift2] ^ mBytC);
                }

                mBytC = Convert.ToByte((mBytC ^ (CharInput ^ Shift1)));
                // Splits the byte into its high and low nibble, each written as a letter from 'a'
                // to 'p'; byte 38 gives 2 and 6, so "cg".
                CharOutput = Convert.ToInt64((mBytC / 16.0 * 16 - mBytC % 16) / 16.0);
                CharOutputa = (mBytC % 16);
                strOut = strOut + (char)(97 + CharOutput);
                strOut = strOut + (char)(97 + CharOutputa);
            }

            mobjLog.Debug("Exiting, Cipher for v7, Crypt()");
            return strOut;
        }


        public string Decrypt(string pstrInput, string pstrKey)
        {
            mobjLog.Debug("Entering, Cipher for v7, Decrypt()");

            string strOut = null;
            string strCryptedString = null;
            int i = 0;
            long z1 = 0;
            int Shift1 = 0;
            int Shift2 = 0;
            long Shift3 = 0;
            long Shift4 = 0;
            int Shift5 = 0;

            strOut = string.Empty;
            mlngSi = 0;
            mlngX1a2 = 0;
            mlngI = 0;

            for (i = 0; i < 16; i++)
            {
                malngCle[i] = 0;
            }

            strCryptedString = pstrKey;
            z1 = strCryptedString.Length;

            for (i = 0; i < z1; i++)
            {
                malngCle[i] = Convert.ToInt32(Convert.ToChar(strCryptedString.Substring(i, 1)));
            }

            strCryptedString = pstrInput;
            z1 = strCryptedString.Length;

            for (i = 0; i < z1; i++)
            {
                // Each pair is read as high nibble, then low nibble. The loop also advances i, so
                // the input must have even length, as Crypt's output does.
                Shift1 = Convert.ToInt32(Convert.ToChar(strCryptedString.Substring(i, 1)));
                if (Shift1 - 97 >= 0)
                {
                    Shift1 = Shift1 - 97;
                    if ((Shift1 >= 0 & Shift1 <= 15))
                    {
                        Shift1 = Shift1 * 16;
                    }
                }

                if (i != z1) i++;
                Shift2 = Convert.ToInt32(Convert.ToChar(strCryptedString.Substring(i, 1)));
                if (Shift2 - 97 >= 0)
                {
                    Shift2 = Shift2 - 97;
                    if ((Shift2 >= 0 & Shift2 <= 15))
                    {
                        mBytC = Convert.ToByte(Shift1 + Shift2);
                    }
                }

                Assemble();
                Shift4 = Convert.ToInt64(((mlngInter / 256.0 * 256) - (mlngInter % 256)) / 256.0);
                Shift3 = (mlngInter % 256);
                mBytC = Convert.ToByte((mBytC ^ (Shift4 ^ Shift3)));
                for (Shift5 = 0; Shift5 < 16; Shift5++)
                {
                    malngCle[Shift5] = (malngCle[Shift5] ^ mBytC);
                }

                strOut = strOut + (char)(mBytC);
            }

            mobjLog.Debug("Exiting, Cipher for v7, Decrypt()");
            return strOut;
        }

        /// <summary>
        /// Builds eight 16-bit words, each the previous word after Code XORed with the next key
        /// pair. It runs Code on each word and XORs the eight results into mlngInter; resetting
        /// mlngI afterwards makes the next call start at word 0.
        /// </summary>
        private void Assemble()
        {
            malngX1A0[0] = (malngCle[0] * 256 + malngCle[1]) % 65536;
            Code();
            mlngInter = mlngRes;
            malngX1A0[1] = malngX1A0[0] ^ (malngCle[2] * 256 + malngCle[3]);
            Code();
            mlngInter = mlngInter ^ mlngRes;
            malngX1A0[2] = malngX1A0[1] ^ (malngCle[4] * 256 + malngCle[5]);
            Code();
            mlngInter = mlngInter ^ mlngRes;
            malngX1A0[3] = malngX1A0[2] ^ (malngCle[6] * 256 + malngCle[7]);
            Code();
            mlngInter = mlngInter ^ mlngRes;
            malngX1A0[4] = malngX1A0[3] ^ (malngCle[8] * 256 + malngCle[9]);
            Code();
            mlngInter = mlngInter ^ mlngRes;
            malngX1A0[5] = malngX1A0[4] ^ (malngCle[10] * 256 + malngCle[11]);
            Code();
            mlngInter = mlngInter ^ mlngRes;
            malngX1A0[6] = malngX1A0[5] ^ (malngCle[12] * 256 + malngCle[13]);
            Code();
            mlngInter = mlngInter ^ mlngRes;
            malngX1A0[7] = malngX1A0[6] ^ (malngCle[14] * 256 + malngCle[15]);
            Code();
            mlngInter = mlngInter ^ mlngRes;
            mlngI = 0;
        }

        private void Code()
        {
            mlngDx = (mlngX1a2 + mlngI) % 65536;
            mlngAx = malngX1A0[mlngI];
            mlngCx = 346;
            mlngBx = 20021;
            mlngTmp = mlngAx;
            mlngAx = mlngSi;
            mlngSi = mlngTmp;
            mlngTmp = mlngAx;
            mlngAx = mlngDx;
            mlngDx = mlngTmp;
            if (mlngAx != 0)
            {
                mlngAx = (mlngAx * mlngBx) % 65536;
            }

            mlngTmp = mlngAx;
            mlngAx = mlngCx;
            mlngCx = mlngTmp;
            if (mlngAx != 0)
            {
                mlngAx = (mlngAx * mlngSi) % 65536;
                mlngCx = (mlngAx + mlngCx) % 65536;
            }

            mlngTmp = mlngAx;
            mlngAx = mlngSi;
            mlngSi = mlngTmp;
            mlngAx = (mlngAx * mlngBx) % 65536;
            mlngDx = (mlngCx + mlngDx) % 65536;
            mlngAx = mlngAx + 1;
            mlngX1a2 = mlngDx;
            malngX1A0[mlngI] = mlngAx;
            mlngRes = mlngAx ^ mlngDx;
            mlngI = mlngI + 1;
        }
    }
}

/*
 * Encrypts and decrypts strings with a text key, using a byte-by-byte stream cipher. For each
 * character, Assemble runs Code over eight 16-bit words built from the key slots, producing a
 * value whose two bytes are XORed into the data byte. After each byte, the key slots are XORed
 * with the plaintext byte, so every later keystream value depends on the earlier plaintext. Crypt
 * and Decrypt must therefore apply that feedback at the same point. Crypt writes each cipher byte
 * as two letters from 'a' to 'p', and Decrypt reads them back in pairs. All working values are
 * instance fields that each call resets first, and calls on one instance share them.
 */
namespace ShuttleEngine
{
    using log4net;
    using System;
    using System.Reflection;

    public sealed class Cipher128
    {
        /// <summary>
        /// Key slots. Only indices 0 to 15 are cleared and read by Assemble, and a key longer than
        /// 18 characters overruns the array and throws IndexOutOfRangeException.
        /// </summary>
        private long[] manCle = new long[0x12];
        /// <summary>
        /// Working words that Assemble rebuilds for every byte and Code rewrites in place. Only
        /// indices 0 to 7 are touched.
        /// </summary>
        private long[] manX1A0 = new long[10];
        private long mnAx;
        private long mnBx;
        private byte mBytC;
        private long mnCx;
        private long mnDx;
        private long mnI;
        private long mnInter;
        private long mnRes;
        private long mnSi;
        private long mnTmp;
        /// <summary>
        /// mnX1a2 and mnSi carry Code's state from one byte to the next within a call, and mnI
        /// selects the word Code works on.
        /// </summary>
        private long mnX1a2;

        private readonly static ILog objLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Cipher128()
        {
        }

        public string Crypt(string inp, string key)
        {
            objLog.Debug("Encrypting the string");
            string result = null;
            int index = 0;
            long length = 0L;
            long high = 0L;
            long low = 0L;
            long keyIndex = 0L;
            long highNibble = 0L;
            long lowNibble = 0L;
            string source = null;

            result = string.Empty;
            this.mnX1a2 = 0L;
            this.mnI = 0L;
            this.mnSi = 0L;
            for (index = 0; index < 0x10; index++)
            {
                this.manCle[index] = 0L;
            }
            source = key;
            length = source.Length;
            for (index = 0; index < length; index++)
            {
                // Each key character's code is stored whole. For example, key "AB" puts 65 and 66
                // in slots 0 and 1, which Assemble later packs as 65*256+66 = 16706.
                this.manCle[index] = Convert.ToInt32(Convert.ToChar(source.Substring(index, 1)));
            }
            source = inp;
            length = source.Length;
            for (index = 0; index < length; index++)
            {
                // Convert.ToByte throws OverflowException for a character above 255, so input
                // characters must fall in the 0 to 255 range.
                this.mBytC = Convert.ToByte(Convert.ToChar(source.Substring(index, 1)));
                this.Assemble();
                // This works out to mnInter divided by 256, rounded down. For mnInter 0x1234, high
                // is 0x12 and low is 0x34.
                high = Convert.ToInt64((double)((((double)this.mnInter) / 256.0) * 256.0 - (this.mnInter % 256L)) / 256);
                low = this.mnInter % 256L;
                for (keyIndex = 0L; keyIndex < 0x10L; keyIndex++)
                {
                    // The key slots are updated with the plaintext byte before it is masked.
                    // Decrypt does the same step after unmasking, which keeps both sides' key
                    // slots identical.
                    this.manCle[keyIndex] ^= this.mBytC;
                }
                this.mBytC = Convert.ToByte(this.mBytC ^ (high ^ low));
                highNibble = Convert.ToInt64((((double)this.mBytC / 16.0) * 16.0 - (this.mBytC % 0x10)) / 16.0);
                lowNibble = this.mBytC % 0x10;
                // Each nibble maps to a letter: byte 0x3C gives 'a'+3 = 'd' and 'a'+12 = 'm'. The
                // output is therefore twice as long as the input.
                result = result + ((char)(0x61 + highNibble));
                result = result + ((char)(0x61 + lowNibble));
            }

            objLog.Debug("Encrypting the string : Success");
            return result;
        }

        public string Decrypt(string inp, string key)
        {
            objLog.Debug("Decrypting the string");
            string result = null;
            int index = 0;
            string source = null;
            long length = 0L;
            int highNibble = 0;
            int lowNibble = 0;
            long high = 0L;
            long low = 0L;
            int keyIndex = 0;
            result = string.Empty;
            this.mnSi = 0L;
            this.mnX1a2 = 0L;
            this.mnI = 0L;
            for (index = 0; index < 0x10; index++)
            {
                this.manCle[index] = 0L;
            }
            source = key;
            length = source.Length;
            for (index = 0; index < length; index++)
            {
                this.manCle[index] = Convert.ToInt32(Convert.ToChar(source.Substring(index, 1)));
            }
            source = inp;
            length = source.Length;
            for (index = 0; index < length; index++)
            {
                // Input is read in pairs of letters. With an odd length, the second Substring runs
                // past the end and throws ArgumentOutOfRangeException.
                highNibble = Convert.ToInt32(Convert.ToChar(source.Substring(index, 1)));
                if ((highNibble - 0x61) >= 0)
                {
                    highNibble -= 0x61;
                    if ((highNibble >= 0) & (highNibble <= 15))
                    {
                        highNibble *= 0x10;
                    }
                }
                if (index != length)
                {
                    index++;
                }
                lowNibble = Convert.ToInt32(Convert.ToChar(source.Substring(index, 1)));
                if ((lowNibble - 0x61) >= 0)
                {
                    lowNibble -= 0x61;
                    if ((lowNibble >= 0) & (lowNibble <= 15))
                    {
                        // mBytC is replaced only when the second letter lies between 'a' and 'p'.
                        // Otherwise the previous byte value is carried into the unmask step.
                        this.mBytC = Convert.ToByte(highNibble + lowNibble);
                    }
                }
                this.Assemble();
                high = Convert.ToInt64((double)((((double)this.mnInter) / 256.0) * 256.0 - (this.mnInter % 256L)) / 256);
                low = this.mnInter % 256L;
                // This gives the same keystream bytes as Crypt, because the key slots and Code
                // state match at this point. Unmasking first recovers the plaintext byte that the
                // key feedback below needs.
                this.mBytC = Convert.ToByte(this.mBytC ^ (high ^ low));
                for (keyIndex = 0; keyIndex < 0x10; keyIndex++)
                {
                    this.manCle[keyIndex] ^= this.mBytC;
                }
                result = result + ((char)this.mBytC);
            }

            objLog.Debug("Decrypting the string : Success");
            return result;
        }

        private void Assemble()
        {
            // Each later word is the previous word, already rewritten by Code, XORed with two key
            // slots packed as high and low byte. Because of this chaining, the Code calls must run
            // in this order.
            this.manX1A0[0] = ((this.manCle[0] * 0x100L) + this.manCle[1]) % 0x10000L;
            this.Code();
            this.mnInter = this.mnRes;
            this.manX1A0[1] = this.manX1A0[0] ^ ((this.manCle[2] * 0x100L) + this.manCle[3]);
            this.Code();
            this.mnInter ^= this.mnRes;
            this.manX1A0[2] = this.manX1A0[1] ^ ((this.manCle[4] * 0x100L) + this.manCle[5]);
            this.Code();
            this.mnInter ^= this.mnRes;
            this.manX1A0[3] = this.manX1A0[2] ^ ((this.manCle[6] * 0x100L) + this.manCle[7]);
            this.Code();
            this.mnInter ^= this.mnRes;
            this.manX1A0[4] = this.manX1A0[3] ^ ((this.manCle[8] * 0x100L) + this.manCle[9]);
            this.Code();
            this.mnInter ^= this.mnRes;
            this.manX1A0[5] = this.manX1A0[4] ^ ((this.manCle[10] * 0x100L) + this.manCle[11]);
            this.Code();
            this.mnInter ^= this.mnRes;
            this.manX1A0[6] = this.manX1A0[5] ^ ((this.manCle[12] * 0x100L) + this.manCle[13]);
            this.Code();
            this.mnInter ^= this.mnRes;
            this.manX1A0[7] = this.manX1A0[6] ^ ((this.manCle[14] * 0x100L) + this.manCle[15]);
            this.Code();
            this.mnInter ^= this.mnRes;
            // Resetting mnI makes the next Assemble start Code at word 0 again.
            this.mnI = 0L;
        }

        /// <summary>
        /// Mixes word manX1A0[mnI] with the carried mnSi and mnX1a2 using 16-bit multiplications by
        /// fixed constants, and stores the mixed word back. It leaves the new carry in mnX1a2 and
        /// mnSi, and returns its result in mnRes as the XOR of the new word and the new carry.
        /// </summary>
        private void Code()
        {
            this.mnDx = (this.mnX1a2 + this.mnI) % 0x10000L;
            this.mnAx = this.manX1A0[(int)this.mnI];
            this.mnCx = 0x15aL;
            this.mnBx = 0x4e35L;
            // These three-step swaps through mnTmp move values between the registers. After the
            // first two swaps, mnAx holds mnX1a2 + mnI, mnSi holds the current word, and mnDx
            // holds the old mnSi.
            this.mnTmp = this.mnAx;
            this.mnAx = this.mnSi;
            this.mnSi = this.mnTmp;
            this.mnTmp = this.mnAx;
            this.mnAx = this.mnDx;
            this.mnDx = this.mnTmp;
            if (this.mnAx != 0L)
            {
                this.mnAx = (this.mnAx * this.mnBx) % 0x10000L;
            }
            this.mnTmp = this.mnAx;
            this.mnAx = this.mnCx;
            this.mnCx = this.mnTmp;
            if (this.mnAx != 0L)
            {
                this.mnAx = (this.mnAx * this.mnSi) % 0x10000L;
                this.mnCx = (this.mnAx + this.mnCx) % 0x10000L;
            }
            this.mnTmp = this.mnAx;
            this.mnAx = this.mnSi;
            this.mnSi = this.mnTmp;
            this.mnAx = (this.mnAx * this.mnBx) % 0x10000L;
            this.mnDx = (this.mnCx + this.mnDx) % 0x10000L;
            // The increment comes after the mod, so the stored word ranges from 1 to 65536.
            this.mnAx++;
            this.mnX1a2 = this.mnDx;
            this.manX1A0[(int)this.mnI] = this.mnAx;
            this.mnRes = this.mnAx ^ this.mnDx;
            this.mnI++;
        }
    }
}

/*
 * Checks a serial key against this machine and a product. A native call gives a hardware id, and
 * the MD5 digests of that id and of the product name and version are sampled at fixed character
 * positions into short codes. ValidateKey then compares these codes with slices of the key. When
 * both match, it also reads an expiry date and a grace period in days from single letters of the
 * key and returns them in a Serialinfo. Get_Productcode is public so the caller can compute the
 * product code once and pass it to ValidateKey.
 */
using System;
using System.IO;

namespace SoltaTo
{
    public class Client
    {
        [System.Runtime.InteropServices.DllImport("HardwareID.dll")]
        public static extern string GetHardwareID(bool HDD, bool NIC, bool CPU, bool BIOS, string sRegistrationCode);

        /// <summary>
        /// Asks the native library for an id built from the HDD and CPU flags only. If the call
        /// returns null, ToString throws NullReferenceException, and the caller's exception handler
        /// takes over.
        /// </summary>
        public static string Get_HardwareId()
        {
            string HWID = GetHardwareID(true, false, true, false, "YOUR-REGISTRATION-CODE");
            return HWID.ToString();
        }

        /// <summary>
        /// Returns the MD5 digest of the UTF-8 bytes as 32 uppercase hex characters, or an empty
        /// string if hashing throws.
        /// </summary>
        private string GetHash(string strSrc)
        {
            string strDest = string.Empty;
            try
            {
                System.Text.StringBuilder hashbuilder = new System.Text.StringBuilder();
                System.Security.Cryptography.MD5 hasher = System.Security.Cryptography.MD5.Create();
                byte[] hashbytes = hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(strSrc));
                foreach (byte enbytes in hashbytes)
                {
                    hashbuilder.Append(enbytes.ToString("x2").ToUpper());
                }
                strDest = hashbuilder.ToString();
            }
            catch (Exception)
            {

            }
            return strDest;
        }

        private string Get_Hardhashcode(string strhardid)
        {
            string strHash = string.Empty;
            try
            {
                // Dashes are dropped before hashing, so "AB-CD" and "ABCD" give the same code.
                strhardid = strhardid.Replace("-", "");
                string strhashcode = GetHash(strhardid);
                // These are one-based positions into the 32-character digest. The loop body runs
                // exactly once. Positions 34 and 37 are past the end and are skipped, so 11
                // characters are taken.
                int[] xstep = { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 34, 37 };
                for (bool flagstep = true; flagstep; flagstep = false)
                {
                    foreach (int x in xstep)
                    {
                        if (x > strhashcode.Length)
                            flagstep = false;
                        else
                            strHash += strhashcode.Substring(x - 1, 1);
                    }
                }
                // With 11 sampled characters the else branch runs and appends the digest's first
                // character, giving exactly the 12 characters that ValidateKey compares against.
                if (strHash.Length > 12)
                    strHash = strHash.Substring(0, 12);
                else
                {                    
                    strHash += strhashcode.Substring(0, (12 - strHash.Length));
                }
            }
            catch (Exception)
            {
            }
            return strHash;
        }

        public string Get_Productcode(string strPrdname, string version)
        {
            string strHash = string.Empty;
            try
            {
                // Inputs "App" and "1.0" are hashed as "App v1.0". Trimming keeps stray spaces
                // around either argument out of the hash.
                strPrdname = strPrdname.Trim()+ ' '+'v' + version.Trim() ;
                string strhashcode = GetHash(strPrdname);
                // All ten positions fit inside the 32-character digest, so the result is always 10
                // characters. ValidateKey uses only the first five.
                int[] ystep = { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29 };
                for (bool flagstep = true; flagstep; flagstep = false)
                {
                    foreach (int y in ystep)
                    {
                        if (y > strhashcode.Length)
                            flagstep = false;
                        else
                            strHash += strhashcode.Substring(y - 1, 1);
                    }
                }
                if (strHash.Length > 10)
                    strHash = strHash.Substring(0, 10);
            }
            catch (Exception)
            {
            }
            return strHash;
        }

        /// <summary>
        /// Maps one letter to its offset from 'A' as text: 'A' gives "0" and 'C' gives "2".
        /// Convert.ToChar throws unless src is exactly one character.
        /// </summary>
        private string DecodeNum(string src)
        {
            char ch = Convert.ToChar(src);
            int retnum = Convert.ToInt32(ch);
            return Convert.ToString(retnum - 65);
        }

        private DateTime ExtractDate(string serialkey)
        {
            // Each field joins decoded letters as digit strings. The year is "20" followed by the
            // digits from indices 4 and 0. Month letters 'B' at index 10 and 'C' at index 6 read
            // "12". A day letter 'A' at 16 with 'H' at 12 reads "07", which is 7. An impossible
            // month or day makes the DateTime constructor throw, and ValidateKey turns that into
            // an invalid result.
            int iyear = Convert.ToInt32("20" + DecodeNum(serialkey.Substring(4, 1)).Trim() + DecodeNum(serialkey.Substring(0, 1)).Trim());
            int imonth = Convert.ToInt32(DecodeNum(serialkey.Substring(10, 1)) + DecodeNum(serialkey.Substring(6, 1)));
            int iday = Convert.ToInt32(DecodeNum(serialkey.Substring(16, 1)) + DecodeNum(serialkey.Substring(12, 1)));
            DateTime retDate = new DateTime(iyear, imonth, iday);
            return retDate;
        }

        private int ExtractGracetime(string serialkey)
        {            
            // Days of grace come from the letters at indices 18 and 22, so 'A' and 'E' give "04",
            // which is 4.
            int iGracetime = Convert.ToInt32(DecodeNum(serialkey.Substring(18, 1)) + DecodeNum(serialkey.Substring(22, 1)));
            return iGracetime;
        }

        public Serialinfo ValidateKey(string hardid, string serialkey, string prdcode)
        {
            Serialinfo serinfo = new Serialinfo();
            try
            {
                string strhasheddid = Get_Hardhashcode(hardid);
                // The twelve characters at indices 1-3, 7-9, 13-15 and 19-21 carry the hardware
                // code. The date and grace letters sit between them at 0, 4, 6, 10, 12, 16, 18 and
                // 22.
                string checkhardid = serialkey.Substring(1, 3) + serialkey.Substring(7, 3) + serialkey.Substring(13, 3) + serialkey.Substring(19, 3);
                // Everything from index 24 onward must equal the first five product-code
                // characters, so only a 29-character key can match. Any other length either fails
                // the comparison or throws, and both give isValid false.
                if (strhasheddid == checkhardid && serialkey.Substring(24) == prdcode.Substring(0, 5))
                {
                    // isValid is set before extraction. If ExtractDate or ExtractGracetime throws,
                    // the catch clears it again.
                    serinfo.isValid = true;
                    serinfo.validUpto = ExtractDate(serialkey);
                    serinfo.Gracetime = ExtractGracetime(serialkey);
                }
                else
                    serinfo.isValid = false;
            }
            catch (Exception)
            {
                serinfo.isValid = false;                
            }
            return serinfo;
        }
    }

    /// <summary>
    /// Result of ValidateKey. validUpto and Gracetime (in days) are filled only when the key
    /// matches; otherwise they keep their defaults.
    /// </summary>
    public class Serialinfo
    {
        bool isvalid;

        public bool isValid
        {
            get { return isvalid; }
            set { isvalid = value; }
        }

        DateTime validupto;

        public DateTime validUpto
        {
            get { return validupto; }
            set { validupto = value; }
        }

        int gracetime;

        public int Gracetime
        {
            get { return gracetime; }
            set { gracetime = value; }
        }
    }
}

/*
 * Builds a licence serial key from a computer identifier, a lease end, a grace value and a product
 * code. Get_Serialkey reduces the identifier to a 12-character fingerprint through
 * Get_Hardhashcode, which hashes it with GetHash. It then interleaves that fingerprint with the
 * lease end's year, month and day and the grace value, each padded to two digits by Getstr and
 * turned digit by digit into letters by GetChar. The key and its inputs come back in a SerialInfo,
 * whose fields keep their defaults when no key is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Security.Cryptography;

namespace SoltaTo
{
   public class clsService
    {
        /// <summary>
        /// Returns an empty SerialInfo when the current time is not before validupto or when any
        /// step throws, for example when prdcode is shorter than five characters.
        /// </summary>
        public SerialInfo Get_Serialkey(string computerId,DateTime validupto,int leasedays,int gracetime,string prdcode)
       {
           SerialInfo serinfo = new SerialInfo();
           try
           {
               string serialkey = string.Empty;
               string hardhashcode = Get_Hardhashcode(computerId);
               DateTime grantdate = DateTime.Now;
               if (grantdate < validupto)
               {
                   // Clamps the lease so it never runs past validupto: with 10 days left and
                   // leasedays 30, leasedays becomes 10.
                   int days = Convert.ToInt32((validupto.Date - grantdate.Date).TotalDays);
                   if(days < leasedays)
                   leasedays = days;
                   DateTime leaseupto = grantdate.AddDays(leasedays);
                   string strday = Getstr(Convert.ToString(leaseupto.Day).Trim()); string strmonth = Getstr(Convert.ToString(leaseupto.Month).Trim());
                   // Keeps the last two digits of a four-digit year.
                   string stryear = Convert.ToString(leaseupto.Year).Substring(2);
                   // Only the first two digits are used below, so a grace value above 99 is cut
                   // short.
                   string strgracetime = Getstr(Convert.ToString(gracetime));
                   // Builds four dash-separated groups of a letter, three fingerprint characters
                   // and a letter, then appends the first five characters of prdcode. Year, month
                   // and day put their second digit before the fingerprint slice and their first
                   // digit after it, while the grace value does the reverse. A month of 07 gives
                   // H, three characters, then A.
                   serialkey = GetChar(stryear.Substring(1, 1)) + hardhashcode.Substring(0, 3) + GetChar(stryear.Substring(0, 1)) + "-" + GetChar(strmonth.Substring(1, 1)) + hardhashcode.Substring(3, 3) + GetChar(strmonth.Substring(0, 1)) + "-" +
                       GetChar(strday.Substring(1, 1)) + hardhashcode.Substring(6, 3) + GetChar(strday.Substring(0, 1)) + "-" + GetChar(strgracetime.Substring(0, 1)) + hardhashcode.Substring(9, 3) + GetChar(strgracetime.Substring(1, 1)) + "-" + prdcode.Substring(0,5);
                   serinfo.ComputerId = computerId;
                   serinfo.Serialkey = serialkey;
                   serinfo.Grantdate = DateTime.Now.Date;
                   serinfo.Validupto = leaseupto.Date;
                   serinfo.Leasetime = leasedays;
                   serinfo.Gracetime = gracetime;
               }
           }
           catch (Exception){}
           return serinfo;
       }

        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 uppercase hex characters, or an empty string on
        /// failure.
        /// </summary>
        private string GetHash (string strSrc)
        {
          string strDest = string.Empty;
          try
          {
              StringBuilder hashbuilder = new StringBuilder();
              MD5 hasher = MD5.Create();
              byte[] hashbytes = hasher.ComputeHash(Encoding.UTF8.GetBytes(strSrc));
              foreach (byte b in hashbytes)
              {
                  hashbuilder.Append(b.ToString("x2").ToUpper());
              }
              strDest = hashbuilder.ToString();
          }
          catch(Exception){}
            return strDest;
        }

        private string Get_Hardhashcode(string strhardid)
        {
            string strHash = string.Empty;
            try
            {
                // Removes dashes, so identifiers that differ only in dashes give the same
                // fingerprint.
                strhardid = strhardid.Replace("-", "");
                string strhashcode = GetHash(strhardid);
                // With a 32-character hash the loop stops at 34, so positions 2, 3, 5 and on up to
                // 31 give 11 characters. The else branch then adds the hash's first character to
                // reach 12.
                int[] xstep = new int[] { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 34, 37 };
                for (bool flagstep = true; flagstep; flagstep = false)
                {
                    foreach (int x in xstep)
                    {
                        if (x > strhashcode.Length)
                        { flagstep = false; break; }
                        strHash += strhashcode.Substring(x - 1, 1);
                       
                    }
                }
                if (strHash.Length > 12)
                { strHash = strHash.Substring(0,12); }
                else
                {
                    strHash += strhashcode.Substring(0,12 - strHash.Length);
                }
            }
           catch(Exception){}
            return strHash;
        }


        /// <summary>
        /// Left-pads a single character with a zero and returns longer input unchanged.
        /// </summary>
        public string Getstr(string number)
        {
            string dateStr = string.Empty;
            if (number.Length == 1)
                dateStr = "0" + number;
            else
                dateStr = number;

            return dateStr;
        }

        private string GetChar(string number)
        {
            // Maps the digits 0 to 9 onto the letters A to J.
            int charcode = 65 + Convert.ToInt32(number);
            return Convert.ToString((char)charcode);
        }
    }

   /// <summary>
   /// Holds the result of Get_Serialkey, where Grantdate and Validupto are set without a time part.
   /// </summary>
   public class SerialInfo
   {
       private string strComputerId;
       public string ComputerId
       {
           get
           {
               return strComputerId;
           }
           set
           {
               strComputerId = value;
           }
       }

       private string strSerialkey;
       public string Serialkey
       {
           get
           {
               return strSerialkey;
           }
           set
           {
               strSerialkey = value;
           }
       }

       private DateTime grantdate;
       public DateTime Grantdate
       {
           get
           {
               return grantdate;
           }
           set
           {
               grantdate = value;
           }
       }

       private DateTime validupto;
       public DateTime Validupto
       {
           get
           {
               return validupto;
           }
           set
           {
               validupto = value;
           }
       }

       private int intleasetime;
       public int Leasetime
       {
           get
           {
               return intleasetime;
           }
           set
           {
               intleasetime = value;
           }
       }

       private int intgracetime;
       public int Gracetime
       {
           get
           {
               return intgracetime;
           }
           set
           {
               intgracetime = value;
           }
       }
   }
}

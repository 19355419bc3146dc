using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading; using System.Security.Cryptography;

namespace SoltaTo
{
   public class clsService
    {
        public SerialInfo Get_Serialkey(string computerId,DateTime validupto,int leasedays,int gracetime,string prdcode)
       {
           SerialInfo si = new SerialInfo();
           try
           {
               string slal = string.Empty;
               string cp = Get_Hardhashcode(computerId);
               DateTime gd = DateTime.Now;
               if (gd < validupto)
               {
                   int days = Convert.ToInt32((validupto.Date - gd.Date).TotalDays);
                   if(days < leasedays)
                   leasedays = days;
                   DateTime vd = gd.AddDays(leasedays);
                   string ld = Getstr(Convert.ToString(vd.Day).Trim()); string lm = Getstr(Convert.ToString(vd.Month).Trim());
                   string ly = Convert.ToString(vd.Year).Substring(2);
                   string gt = Getstr(Convert.ToString(gracetime));
                   slal = GetChar(ly.Substring(1, 1)) + cp.Substring(0, 3) + GetChar(ly.Substring(0, 1)) + "-" + GetChar(lm.Substring(1, 1)) + cp.Substring(3, 3) + GetChar(lm.Substring(0, 1)) + "-" +
                       GetChar(ld.Substring(1, 1)) + cp.Substring(6, 3) + GetChar(ld.Substring(0, 1)) + "-" + GetChar(gt.Substring(0, 1)) + cp.Substring(9, 3) + GetChar(gt.Substring(1, 1)) + "-" + prdcode.Substring(0,5);
                   si.ComputerId = computerId;
                   si.Serialkey = slal;
                   si.Grantdate = DateTime.Now.Date;
                   si.Validupto = vd.Date;
                   si.Leasetime = leasedays;
                   si.Gracetime = gracetime;
               }
           }
           catch (Exception){}
           return si;
       }

        private string GetHash (string strSrc)
        {
          string re = string.Empty;
          try
          {
              StringBuilder sb = new StringBuilder();
              MD5 hash = MD5.Create();
              byte[] bt = hash.ComputeHash(Encoding.UTF8.GetBytes(strSrc));
              foreach (byte b in bt)
              {
                  sb.Append(b.ToString("x2").ToUpper());
              }
              re = sb.ToString();
          }
          catch(Exception){}
            return re;
        }

        private string Get_Hardhashcode(string strhardid)
        {
            string re = string.Empty;
            try
            {
                strhardid = strhardid.Replace("-", "");
                string gh = GetHash(strhardid);
                int[] ia = new int[] { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 34, 37 };
                for (bool gi = true; gi; gi = false)
                {
                    foreach (int i in ia)
                    {
                        if (i > gh.Length)
                        { gi = false; break; }
                        re += gh.Substring(i - 1, 1);
                       
                    }
                }
                if (re.Length > 12)
                { re = re.Substring(0,12); }
                else
                {
                    re += gh.Substring(0,12 - re.Length);
                }
            }
           catch(Exception){}
            return re;
        }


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
            int a = Convert.ToInt32((65)) + Convert.ToInt32(number);
            return Convert.ToString(((char)a));
        }
    }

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

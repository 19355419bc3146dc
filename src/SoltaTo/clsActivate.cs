/*
 * Decides whether this installation is activated, using a serial key stored as XML in corelib.ini
 * beside the application and, when needed, the ActivateClient web service. Activate gets the
 * hardware id and product code through Client and validates the stored key. Depending on the key's
 * expiry and grace window, it accepts the key, renews it online or clears it. With no usable key
 * it requests one from the service. Pingstatus gates every service call, and each successful
 * online activation rewrites corelib.ini through clsFile with the returned key and lease.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

namespace SoltaTo
{
    public class clsActivate
    {
        /// <summary>
        /// Reports failure through CResult rather than throwing. Any exception ends in the catch
        /// with isValid false: a correlationid shorter than four characters, a failing native
        /// hardware-id call, or a failed service call. clienttype is passed to the service
        /// unchanged.
        /// </summary>
        public CResult Activate(string macaddress, string correlationid, string productname, string version, int clienttype = 1)
        {
            CResult objResult = new CResult();
            try
            {
                Client client = new Client();
                ///Getting the startup/root directory
                string currloc = AppDomain.CurrentDomain.BaseDirectory;
                string hid = Client.Get_HardwareId();
                string prdcode = client.Get_Productcode(productname,version);
                #region Activation File Local
                if(File.Exists(Path.Combine(currloc, "corelib.ini")))
                {
                    // The file's creation time is checked against the key's expiry below. A file
                    // created after the key's expiry date passes neither of the first two
                    // branches.
                    DateTime dtfilecrdate=File.GetCreationTime(Path.Combine(currloc, "corelib.ini"));
                    clsFile file = new clsFile();
                    Activation act = new Activation();
                    // ReadFile's return value is ignored. If reading fails, act keeps a null
                    // Serialkey, the Length check throws, and the outer catch reports an error.
                    file.ReadFile(act);
                    if (act.Serialkey.Length > 0)
                    {
                        Serialinfo serinfo = client.ValidateKey(hid, act.Serialkey, prdcode);
                        if (serinfo.isValid)
                        {
                            // Inside the validity period the key is accepted without contacting
                            // the service. If none of the three conditions below holds, objResult
                            // keeps its defaults: isValid false and Message null.
                            if (DateTime.Now <= serinfo.validUpto && dtfilecrdate <= serinfo.validUpto)
                            {
                                objResult.isValid = true;
                                objResult.Message = "Valid";
                            }
                            else if ((DateTime.Now > serinfo.validUpto && DateTime.Now <= serinfo.validUpto.AddDays(serinfo.Gracetime)) && dtfilecrdate <= serinfo.validUpto)
                            {
                                // This is the grace window. For example, a key valid until the
                                // 10th with Gracetime 5, checked on the 13th, lands here. The key
                                // is renewed online if the server answers; otherwise it stays
                                // valid and Logmsg warns of expiry.
                                string strhost = string.Empty;

                                if (Pingstatus(ref strhost))
                                {
                                    Service service = new Service();
                                    ActivateClientRequest activaterequest = new ActivateClientRequest();
                                    ClientInfo clientinfo = new ClientInfo();
                                    clientinfo.ClientUniqueId = hid;
                                    clientinfo.Clienttype = clienttype;
                                    clientinfo.CorrelationId = correlationid;
                                    clientinfo.Regionalcode = correlationid.Substring(0, 4);
                                    clientinfo.Macaddress = macaddress;
                                    clientinfo.Productcode = prdcode;
                                    clientinfo.Serialkey = act.Serialkey;
                                    activaterequest.client = clientinfo;
                                    activaterequest.isActivated = true;
                                    // The current key is sent with the request. A successful
                                    // response carries a replacement key, a lease in days and a
                                    // grace period, and these are written over corelib.ini.
                                    ActivateClientResponse res = service.ActivateClient(activaterequest);
                                    objResult.isValid = res.result.IsSucess;
                                    objResult.Message = res.result.Message;
                                    if (objResult.isValid)
                                    {
                                        Activation obj = new Activation();
                                        obj.Hardwareid = hid;
                                        obj.Serialkey = res.Serialkey;
                                        // Validupto is stored as culture-formatted text of now
                                        // plus the lease. Expiry checks in this method read the
                                        // date from the key itself, not from this field.
                                        obj.Validupto = Convert.ToString(DateTime.Now.AddDays(res.Leasetime));
                                        obj.Gracetime = Convert.ToString(res.Gracetime);
                                        file.WriteFile(obj);
                                    }
                                }
                                else
                                {
                                    // Without a server in the grace window, the key is still
                                    // accepted, so a key whose expiry date has just passed keeps
                                    // working offline until grace runs out.
                                    objResult.isValid = true;
                                    objResult.Message = "Valid";
                                    objResult.Logmsg = "Activation going to expire";
                                }
                            }
                            else if (DateTime.Now > serinfo.validUpto.AddDays(serinfo.Gracetime))
                            {
                                // Past expiry plus grace the activation fails and corelib.ini is
                                // overwritten with an empty key. Every later call then takes the
                                // empty-key branch and reports a connection failure until the file
                                // is replaced.
                                objResult.isValid = false;
                                objResult.Message = "Activation failed, Please contact Helpdesk for further assistance";
                                objResult.Logmsg = "Activation code has been expired";
                                Activation obj = new Activation();
                                obj.Hardwareid = hid;
                                obj.Serialkey = string.Empty;
                                obj.Validupto = Convert.ToString(DateTime.Now);
                                obj.Gracetime = "0";
                                file.WriteFile(obj);
                            }
                        }
                        else
                        {
                            // A stored key that fails validation is replaced by a fresh online
                            // activation sent with an empty serial. This covers a key for another
                            // machine or product, or a malformed key.
                            string strhost = string.Empty;
                            if (Pingstatus(ref strhost))
                            {
                                Service service = new Service();
                                ActivateClientRequest activaterequest = new ActivateClientRequest();
                                ClientInfo clientinfo = new ClientInfo();
                                clientinfo.ClientUniqueId = hid;
                                clientinfo.Clienttype = clienttype;
                                clientinfo.CorrelationId = correlationid;
                                clientinfo.Regionalcode = correlationid.Substring(0, 4);
                                clientinfo.Macaddress = macaddress;
                                clientinfo.Productcode = prdcode;
                                clientinfo.Serialkey = string.Empty;
                                activaterequest.client = clientinfo;
                                activaterequest.isActivated = true;
                                ActivateClientResponse res = service.ActivateClient(activaterequest);
                                objResult.isValid = res.result.IsSucess;
                                objResult.Message = res.result.Message;
                                if (objResult.isValid)
                                {
                                    Activation obj = new Activation();
                                    obj.Hardwareid = hid;
                                    obj.Serialkey = res.Serialkey;
                                    obj.Validupto = Convert.ToString(DateTime.Now.AddDays(res.Leasetime));
                                    obj.Gracetime = Convert.ToString(res.Gracetime);
                                    file.WriteFile(obj);

                                }
                            }
                            else
                            {
                                // With no server, a key is taken from clsService.Get_Serialkey,
                                // but only up to a fixed cutoff date. The expiry date and the two
                                // numbers passed to Get_Serialkey are hard-coded here.
                                if (DateTime.Now <= new DateTime(2013, 5, 31))
                                {
                                    clsService service = new clsService();
                                    SerialInfo sinf = service.Get_Serialkey(hid, new DateTime(2013, 5, 31), 92, 10, prdcode);
                                    if (serinfo != null)
                                    {
                                        Actfile objactfile = new Actfile();
                                        objactfile.Hardwareid = sinf.ComputerId;
                                        objactfile.Serialkey = sinf.Serialkey;
                                        objactfile.Gracetime = Convert.ToString(sinf.Gracetime);
                                        objactfile.Validupto = Convert.ToString(sinf.Validupto);
                                        Actfile reactfile = objactfile;
                                        // The result is serialized here directly instead of
                                        // through clsFile.WriteFile, but to the same path and in
                                        // the same Actfile format, so ReadFile can load it.
                                        XmlSerializer serializer = new XmlSerializer(reactfile.GetType());
                                        StreamWriter wstrm = new StreamWriter(Path.Combine(currloc, "corelib.ini"));
                                        serializer.Serialize(wstrm, reactfile);
                                        wstrm.Close();
                                        objResult.isValid = true;
                                        objResult.Message ="Success";
                                    }
                                }
                                else
                                {
                                    objResult.isValid = false;
                                    objResult.Message="Connection failed, please contact Helpdesk for further assistance";
                                }
                            }
                        }
                    }
                    else
                    {
                        // A file with an empty key, as written after expiry, is reported as a
                        // connection failure.
                        objResult.isValid = false;
                        objResult.Message = "Connection failed, please contact Helpdesk for further assistance";
                    }
                }
                else
                {
                    // There is no corelib.ini yet, so this is a first activation. It goes online
                    // when the server answers, and otherwise uses the same cutoff-limited fallback
                    // as above.
                    string strhost = string.Empty;
                    if (Pingstatus(ref strhost))
                    {
                        Service service = new Service();
                        ActivateClientRequest activaterequest = new ActivateClientRequest();
                        ClientInfo clientinfo = new ClientInfo();
                        clientinfo.ClientUniqueId = hid;
                        clientinfo.Clienttype = clienttype;
                        clientinfo.CorrelationId = correlationid;
                        clientinfo.Regionalcode = correlationid.Substring(0, 4);
                        clientinfo.Macaddress = macaddress;
                        clientinfo.Productcode = prdcode;
                        clientinfo.Serialkey = string.Empty;
                        activaterequest.client = clientinfo;
                        activaterequest.isActivated = true;
                        ActivateClientResponse res = service.ActivateClient(activaterequest);
                        objResult.isValid = res.result.IsSucess;
                        objResult.Message = res.result.Message;
                        if (objResult.isValid)
                        {
                            // A clsFile is created here because only the branch that found the
                            // file created one earlier.
                            clsFile file = new clsFile();
                            Activation obj = new Activation();
                            obj.Hardwareid = hid;
                            obj.Serialkey = res.Serialkey;
                            obj.Validupto = Convert.ToString(DateTime.Now.AddDays(res.Leasetime));
                            obj.Gracetime = Convert.ToString(res.Gracetime);
                            file.WriteFile(obj);
                        }
                    }
                    else
                    {
                        if (DateTime.Now <= new DateTime(2013, 5, 31))
                        {
                            clsService service = new clsService();
                            SerialInfo sinf = service.Get_Serialkey(hid, new DateTime(2013, 5, 31), 92, 10, prdcode);
                            if (sinf != null)
                            {
                                Actfile objactfile = new Actfile();
                                objactfile.Hardwareid = sinf.ComputerId;
                                objactfile.Serialkey = sinf.Serialkey;
                                objactfile.Gracetime = Convert.ToString(sinf.Gracetime);
                                objactfile.Validupto = Convert.ToString(sinf.Validupto);
                                Actfile reactfile = objactfile;
                                XmlSerializer serializer = new XmlSerializer(reactfile.GetType());
                                StreamWriter wstrm = new StreamWriter(Path.Combine(currloc, "corelib.ini"));
                                serializer.Serialize(wstrm, reactfile);
                                wstrm.Close();
                                objResult.isValid = true;
                                objResult.Message = "Success";
                            }
                        }
                        else
                        {
                            objResult.isValid = false;
                            objResult.Message = "Connection failed, please contact Helpdesk for further assistance";
                        }
                    }
                }
                #endregion
            }
            catch (Exception)
            {
                objResult.isValid = false;
                objResult.Message = "Error in Activating of the client";
            }
            return objResult;
        }
        
        /// <summary>
        /// The server address is the first line of aservice.ini, read relative to the current
        /// working directory rather than the application directory used for corelib.ini. The
        /// Service constructor resolves its URL the same way, so the host that is pinged is the one
        /// that is called.
        /// </summary>
        private bool Pingstatus(ref string strHost)
        {
            bool ret = false;
            string serverip = string.Empty;

            if (File.Exists("aservice.ini"))
            {
                using (StreamReader sr = new StreamReader("aservice.ini"))
                {
                    serverip = sr.ReadLine();
                }
            }
            else
            {
                serverip = "172.16.235.11";
            }

            // Only "localhost" skips the ping. Any other value must be a literal IP address,
            // because IPAddress.Parse throws on host names, and Activate's catch turns that into
            // an error result.
            if (serverip != "localhost")
            {
                IPAddress ip = IPAddress.Parse(serverip);

                Ping ping = new Ping();

                PingOptions options = new PingOptions();

                options.DontFragment = true;

                // The payload is 32 ASCII bytes, sent with fragmentation disabled.
                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
                int timeout = 2000;
                int counter = 0;
                // counter runs from 0 to 5, so there are up to six attempts of 2000 ms each, about
                // 12 seconds in the worst case. strHost is set only on a successful reply.
                do
                {

                    PingReply reply = ping.Send(ip, timeout, buffer, options);
                    if (reply.Status == IPStatus.Success)
                    {
                        strHost = serverip;
                        ret = true;
                        break;
                    }
                    counter++;
                }
                while (counter <= 5);
            }
            else if (serverip == "localhost")
            {
                ret = true;
                strHost = "localhost";
            }
            return ret;
        }
    }

    /// <summary>
    /// Outcome of Activate. isValid defaults to false, and Message and Logmsg stay null unless a
    /// branch sets them. Logmsg is set only on the grace-window and expiry paths.
    /// </summary>
    public class CResult
    {
        Boolean _isValid;
        string _Message;
        string _LogMsg;

        public bool isValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public string Logmsg
        {
            get { return _LogMsg; }
            set { _LogMsg = value; }
        }
    }

    /// <summary>
    /// In-memory form of the activation record. Every field is text, including the expiry and the
    /// grace days, exactly as clsFile writes it to corelib.ini.
    /// </summary>
    public class Activation
    {
        string hardwareid;

        public string Hardwareid
        {
            get { return hardwareid; }
            set { hardwareid = value; }
        }

        string serialkey;

        public string Serialkey
        {
            get { return serialkey; }
            set { serialkey = value; }
        }

        string validupto;

        public string Validupto
        {
            get { return validupto; }
            set { validupto = value; }
        }

        string gracetime;

        public string Gracetime
        {
            get { return gracetime; }
            set { gracetime = value; }
        }
    }

    /// <summary>
    /// Serialized shape of corelib.ini: a Clientinfo root with one element per property. ReadFile
    /// can only deserialize a file with this root name.
    /// </summary>
    [XmlRoot("Clientinfo")]
    public class Actfile
    {
        string hardwareid;

        [XmlElement("Hardwareid")]
        public string Hardwareid
        {
            get { return hardwareid; }
            set { hardwareid = value; }
        }

        string serialkey;

        [XmlElement("Serialkey")]
        public string Serialkey
        {
            get { return serialkey; }
            set { serialkey = value; }
        }

        string validupto;

        [XmlElement("Validupto")]
        public string Validupto
        {
            get { return validupto; }
            set { validupto = value; }
        }

        string gracetime;

        [XmlElement("Gracetime")]
        public string Gracetime
        {
            get { return gracetime; }
            set { gracetime = value; }
        }
    }

    public class clsFile
    {
        /// <summary>
        /// Fills the supplied object from corelib.ini in the application directory and returns
        /// true. On a missing file or any load or deserialization error it returns false and leaves
        /// actobj unchanged.
        /// </summary>
        public bool ReadFile(Activation actobj)
        {
            bool ret = false;
            try
            {
                string curloc = AppDomain.CurrentDomain.BaseDirectory;
                if(File.Exists(Path.Combine(curloc, "corelib.ini")))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched during Load.
                    doc.XmlResolver = null;
                    doc.Load(Path.Combine(curloc, "corelib.ini"));
                    // Reading from the document element hands XmlSerializer the Clientinfo root
                    // directly.
                    XmlNodeReader reader = new XmlNodeReader(doc.DocumentElement);
                    XmlSerializer serializer = new XmlSerializer(typeof(Actfile));
                    Actfile actfile = (Actfile)serializer.Deserialize(reader);
                    actobj.Hardwareid = actfile.Hardwareid;
                    actobj.Serialkey = actfile.Serialkey;
                    actobj.Validupto = actfile.Validupto;
                    actobj.Gracetime = actfile.Gracetime;
                    ret = true;
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Overwrites corelib.ini in the application directory with obj's four fields. Returns
        /// false if anything throws.
        /// </summary>
        public bool WriteFile(Activation obj)
        {
            bool ret = false;
            try
            {
                Actfile objactfile = new Actfile();
                objactfile.Hardwareid = obj.Hardwareid;
                objactfile.Serialkey = obj.Serialkey;
                objactfile.Gracetime = obj.Gracetime;
                objactfile.Validupto = obj.Validupto;
                string curloc = AppDomain.CurrentDomain.BaseDirectory;
                XmlSerializer serializer = new XmlSerializer(objactfile.GetType());
                StreamWriter wstrm = new StreamWriter(Path.Combine(curloc, "corelib.ini"));
                serializer.Serialize(wstrm, objactfile);
                wstrm.Close();
                ret = true;
            }
            catch (Exception)
            {

            }
            return ret;
        }
    }
}

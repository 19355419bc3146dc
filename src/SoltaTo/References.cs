using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://tempuri.org/")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(ResponseBase))]
public partial class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback ActivateClientOperationCompleted;
    
    public event ActivateClientCompletedEventHandler ActivateClientCompleted;

    public Service() 
    {
        string serverip = string.Empty;

        if(System.IO.File.Exists("aservice.ini"))
        {
            using(System.IO.StreamReader sr = new System.IO.StreamReader("aservice.ini"))
            {
                serverip = sr.ReadLine();
            }
        }
        else
        {
            serverip = "172.16.235.11";
        }

        this.Url = "http://" + serverip + "/ektpservice/service.asmx";
    }

    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ActivateClient", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ActivateClientResponse ActivateClient(ActivateClientRequest request) {
        object[] results = this.Invoke("ActivateClient", new object[] {
                    request});
        return ((ActivateClientResponse)(results[0]));
    }
    
    public System.IAsyncResult BeginActivateClient(ActivateClientRequest request, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("ActivateClient", new object[] {
                    request}, callback, asyncState);
    }
    
    public ActivateClientResponse EndActivateClient(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((ActivateClientResponse)(results[0]));
    }
    
    public void ActivateClientAsync(ActivateClientRequest request) {
        this.ActivateClientAsync(request, null);
    }
    
    public void ActivateClientAsync(ActivateClientRequest request, object userState) {
        if ((this.ActivateClientOperationCompleted == null)) {
            this.ActivateClientOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateClientOperationCompleted);
        }
        this.InvokeAsync("ActivateClient", new object[] {
                    request}, this.ActivateClientOperationCompleted, userState);
    }
    
    private void OnActivateClientOperationCompleted(object arg) {
        if ((this.ActivateClientCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.ActivateClientCompleted(this, new ActivateClientCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class ActivateClientRequest {
    
    private ClientInfo clientField;
    
    private bool isActivatedField;
    
    public ClientInfo client {
        get {
            return this.clientField;
        }
        set {
            this.clientField = value;
        }
    }
    
    public bool isActivated {
        get {
            return this.isActivatedField;
        }
        set {
            this.isActivatedField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class ClientInfo {
    
    private string clientUniqueIdField;
    
    private string macaddressField;
    
    private string regionalcodeField;
    
    private string correlationIdField;
    
    private string productcodeField;
    
    private int clienttypeField;

    private string serialkeyField;
    
    public string ClientUniqueId {
        get {
            return this.clientUniqueIdField;
        }
        set {
            this.clientUniqueIdField = value;
        }
    }
    
    public string Macaddress {
        get {
            return this.macaddressField;
        }
        set {
            this.macaddressField = value;
        }
    }
    
    public string Regionalcode {
        get {
            return this.regionalcodeField;
        }
        set {
            this.regionalcodeField = value;
        }
    }
    
    public string CorrelationId {
        get {
            return this.correlationIdField;
        }
        set {
            this.correlationIdField = value;
        }
    }
    
    public string Productcode {
        get {
            return this.productcodeField;
        }
        set {
            this.productcodeField = value;
        }
    }
    
    public int Clienttype {
        get {
            return this.clienttypeField;
        }
        set {
            this.clienttypeField = value;
        }
    }

    public string Serialkey
    {
        get
        {
            return this.serialkeyField;
        }
        set
        {
            this.serialkeyField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class Result {
    
    private bool isSucessField;
    
    private string messageField;
    
    public bool IsSucess {
        get {
            return this.isSucessField;
        }
        set {
            this.isSucessField = value;
        }
    }
    
    public string Message {
        get {
            return this.messageField;
        }
        set {
            this.messageField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(ActivateClientResponse))]
public partial class ResponseBase {
    
    private Result resultField;
    
    public Result result {
        get {
            return this.resultField;
        }
        set {
            this.resultField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class ActivateClientResponse : ResponseBase {
    
    private string serialkeyField;
    
    private int leasetimeField;
    
    private int gracetimeField;
    
    public string Serialkey {
        get {
            return this.serialkeyField;
        }
        set {
            this.serialkeyField = value;
        }
    }
    
    public int Leasetime {
        get {
            return this.leasetimeField;
        }
        set {
            this.leasetimeField = value;
        }
    }
    
    public int Gracetime {
        get {
            return this.gracetimeField;
        }
        set {
            this.gracetimeField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
public delegate void ActivateClientCompletedEventHandler(object sender, ActivateClientCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class ActivateClientCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal ActivateClientCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public ActivateClientResponse Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((ActivateClientResponse)(this.results[0]));
        }
    }
}

#pragma warning disable 1591

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
public delegate void ActivateClientCompletedEventHandler(object sender, ActivateClientCompletedEventArgs e);

#pragma warning restore 1591

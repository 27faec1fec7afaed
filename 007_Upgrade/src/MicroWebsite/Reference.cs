namespace Upgrade.MicroWebsite {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class HelloWorldRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="HelloWorld", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.HelloWorldRequestBody Body;
        
        public HelloWorldRequest() {
        }
        
        public HelloWorldRequest(Upgrade.MicroWebsite.HelloWorldRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class HelloWorldRequestBody {
        
        public HelloWorldRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class HelloWorldResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="HelloWorldResponse", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.HelloWorldResponseBody Body;
        
        public HelloWorldResponse() {
        }
        
        public HelloWorldResponse(Upgrade.MicroWebsite.HelloWorldResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestSoftwareRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestSoftware", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.GetLatestSoftwareRequestBody Body;
        
        public GetLatestSoftwareRequest() {
        }
        
        public GetLatestSoftwareRequest(Upgrade.MicroWebsite.GetLatestSoftwareRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class GetLatestSoftwareRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int type;
        
        public GetLatestSoftwareRequestBody() {
        }
        
        public GetLatestSoftwareRequestBody(int type) {
            this.type = type;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestSoftwareResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestSoftwareResponse", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.GetLatestSoftwareResponseBody Body;
        
        public GetLatestSoftwareResponse() {
        }
        
        public GetLatestSoftwareResponse(Upgrade.MicroWebsite.GetLatestSoftwareResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestTigerFirmwareRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestTigerFirmware", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.GetLatestTigerFirmwareRequestBody Body;
        
        public GetLatestTigerFirmwareRequest() {
        }
        
        public GetLatestTigerFirmwareRequest(Upgrade.MicroWebsite.GetLatestTigerFirmwareRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class GetLatestTigerFirmwareRequestBody {
        
        public GetLatestTigerFirmwareRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestTigerFirmwareResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestTigerFirmwareResponse", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.GetLatestTigerFirmwareResponseBody Body;
        
        public GetLatestTigerFirmwareResponse() {
        }
        
        public GetLatestTigerFirmwareResponse(Upgrade.MicroWebsite.GetLatestTigerFirmwareResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class GetLatestTigerFirmwareResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public System.Xml.XmlElement GetLatestTigerFirmwareResult;
        
        public GetLatestTigerFirmwareResponseBody() {
        }
        
        public GetLatestTigerFirmwareResponseBody(System.Xml.XmlElement GetLatestTigerFirmwareResult) {
            this.GetLatestTigerFirmwareResult = GetLatestTigerFirmwareResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestTigerPCRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestTigerPC", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.GetLatestTigerPCRequestBody Body;
        
        public GetLatestTigerPCRequest() {
        }
        
        public GetLatestTigerPCRequest(Upgrade.MicroWebsite.GetLatestTigerPCRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class GetLatestTigerPCRequestBody {
        
        public GetLatestTigerPCRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLatestTigerPCResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLatestTigerPCResponse", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.GetLatestTigerPCResponseBody Body;
        
        public GetLatestTigerPCResponse() {
        }
        
        public GetLatestTigerPCResponse(Upgrade.MicroWebsite.GetLatestTigerPCResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateLicenceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CreateLicence", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.CreateLicenceRequestBody Body;
        
        public CreateLicenceRequest() {
        }
        
        public CreateLicenceRequest(Upgrade.MicroWebsite.CreateLicenceRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class CreateLicenceRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string user;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string md5password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string serialno;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public System.Xml.XmlElement licence;
        
        public CreateLicenceRequestBody() {
        }
        
        public CreateLicenceRequestBody(string user, string md5password, string serialno, System.Xml.XmlElement licence) {
            this.user = user;
            this.md5password = md5password;
            this.serialno = serialno;
            this.licence = licence;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class CreateLicenceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CreateLicenceResponse", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.CreateLicenceResponseBody Body;
        
        public CreateLicenceResponse() {
        }
        
        public CreateLicenceResponse(Upgrade.MicroWebsite.CreateLicenceResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLicenceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLicence", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.GetLicenceRequestBody Body;
        
        public GetLicenceRequest() {
        }
        
        public GetLicenceRequest(Upgrade.MicroWebsite.GetLicenceRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class GetLicenceRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string userName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string md5Password;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string serialNo;
        
        public GetLicenceRequestBody() {
        }
        
        public GetLicenceRequestBody(string userName, string md5Password, string serialNo) {
            this.userName = userName;
            this.md5Password = md5Password;
            this.serialNo = serialNo;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetLicenceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetLicenceResponse", Namespace="http://tempuri.org/", Order=0)]
        public Upgrade.MicroWebsite.GetLicenceResponseBody Body;
        
        public GetLicenceResponse() {
        }
        
        public GetLicenceResponse(Upgrade.MicroWebsite.GetLicenceResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class T1WSSoapClient : System.ServiceModel.ClientBase<Upgrade.MicroWebsite.T1WSSoap>, Upgrade.MicroWebsite.T1WSSoap {
        
        public T1WSSoapClient() {
        }
        
        public T1WSSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public T1WSSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public T1WSSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public T1WSSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Upgrade.MicroWebsite.HelloWorldResponse Upgrade.MicroWebsite.T1WSSoap.HelloWorld(Upgrade.MicroWebsite.HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
        
        public string HelloWorld() {
            Upgrade.MicroWebsite.HelloWorldRequest inValue = new Upgrade.MicroWebsite.HelloWorldRequest();
            inValue.Body = new Upgrade.MicroWebsite.HelloWorldRequestBody();
            Upgrade.MicroWebsite.HelloWorldResponse retVal = ((Upgrade.MicroWebsite.T1WSSoap)(this)).HelloWorld(inValue);
            return retVal.Body.HelloWorldResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Upgrade.MicroWebsite.GetLatestSoftwareResponse Upgrade.MicroWebsite.T1WSSoap.GetLatestSoftware(Upgrade.MicroWebsite.GetLatestSoftwareRequest request) {
            return base.Channel.GetLatestSoftware(request);
        }
        
        public System.Xml.XmlElement GetLatestSoftware(int type) {
            Upgrade.MicroWebsite.GetLatestSoftwareRequest inValue = new Upgrade.MicroWebsite.GetLatestSoftwareRequest();
            inValue.Body = new Upgrade.MicroWebsite.GetLatestSoftwareRequestBody();
            inValue.Body.type = type;
            Upgrade.MicroWebsite.GetLatestSoftwareResponse retVal = ((Upgrade.MicroWebsite.T1WSSoap)(this)).GetLatestSoftware(inValue);
            return retVal.Body.GetLatestSoftwareResult;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Upgrade.MicroWebsite.GetLatestTigerFirmwareResponse Upgrade.MicroWebsite.T1WSSoap.GetLatestTigerFirmware(Upgrade.MicroWebsite.GetLatestTigerFirmwareRequest request) {
            return base.Channel.GetLatestTigerFirmware(request);
        }
        
        public System.Xml.XmlElement GetLatestTigerFirmware() {
            Upgrade.MicroWebsite.GetLatestTigerFirmwareRequest inValue = new Upgrade.MicroWebsite.GetLatestTigerFirmwareRequest();
            inValue.Body = new Upgrade.MicroWebsite.GetLatestTigerFirmwareRequestBody();
            Upgrade.MicroWebsite.GetLatestTigerFirmwareResponse retVal = ((Upgrade.MicroWebsite.T1WSSoap)(this)).GetLatestTigerFirmware(inValue);
            return retVal.Body.GetLatestTigerFirmwareResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Upgrade.MicroWebsite.GetLatestTigerPCResponse Upgrade.MicroWebsite.T1WSSoap.GetLatestTigerPC(Upgrade.MicroWebsite.GetLatestTigerPCRequest request) {
            return base.Channel.GetLatestTigerPC(request);
        }
        
        public System.Xml.XmlElement GetLatestTigerPC() {
            Upgrade.MicroWebsite.GetLatestTigerPCRequest inValue = new Upgrade.MicroWebsite.GetLatestTigerPCRequest();
            inValue.Body = new Upgrade.MicroWebsite.GetLatestTigerPCRequestBody();
            Upgrade.MicroWebsite.GetLatestTigerPCResponse retVal = ((Upgrade.MicroWebsite.T1WSSoap)(this)).GetLatestTigerPC(inValue);
            return retVal.Body.GetLatestTigerPCResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Upgrade.MicroWebsite.CreateLicenceResponse Upgrade.MicroWebsite.T1WSSoap.CreateLicence(Upgrade.MicroWebsite.CreateLicenceRequest request) {
            return base.Channel.CreateLicence(request);
        }
        
        public System.Xml.XmlElement CreateLicence(string user, string md5password, string serialno, System.Xml.XmlElement licence) {
            Upgrade.MicroWebsite.CreateLicenceRequest inValue = new Upgrade.MicroWebsite.CreateLicenceRequest();
            inValue.Body = new Upgrade.MicroWebsite.CreateLicenceRequestBody();
            inValue.Body.user = user;
            inValue.Body.md5password = md5password;
            inValue.Body.serialno = serialno;
            inValue.Body.licence = licence;
            Upgrade.MicroWebsite.CreateLicenceResponse retVal = ((Upgrade.MicroWebsite.T1WSSoap)(this)).CreateLicence(inValue);
            return retVal.Body.CreateLicenceResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Upgrade.MicroWebsite.GetLicenceResponse Upgrade.MicroWebsite.T1WSSoap.GetLicence(Upgrade.MicroWebsite.GetLicenceRequest request) {
            return base.Channel.GetLicence(request);
        }
        
        public System.Xml.XmlElement GetLicence(string userName, string md5Password, string serialNo) {
            Upgrade.MicroWebsite.GetLicenceRequest inValue = new Upgrade.MicroWebsite.GetLicenceRequest();
            inValue.Body = new Upgrade.MicroWebsite.GetLicenceRequestBody();
            inValue.Body.userName = userName;
            inValue.Body.md5Password = md5Password;
            inValue.Body.serialNo = serialNo;
            Upgrade.MicroWebsite.GetLicenceResponse retVal = ((Upgrade.MicroWebsite.T1WSSoap)(this)).GetLicence(inValue);
            return retVal.Body.GetLicenceResult;
        }
    }
}

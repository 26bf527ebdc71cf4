namespace ExceptionHandle.WebService {
    using System.Runtime.Serialization;
    using System;
    using System.Diagnostics;
    using System.Security.Permissions;
    using System.ServiceModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class HelloWorldRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="HelloWorld", Namespace="http://tempuri.org/", Order=0)]
        public ExceptionHandle.WebService.HelloWorldRequestBody Body;
        
        public HelloWorldRequest() {
        }
        
        public HelloWorldRequest(ExceptionHandle.WebService.HelloWorldRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class HelloWorldRequestBody {
        
        public HelloWorldRequestBody() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class HelloWorldResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="HelloWorldResponse", Namespace="http://tempuri.org/", Order=0)]
        public ExceptionHandle.WebService.HelloWorldResponseBody Body;
        
        public HelloWorldResponse() {
        }
        
        public HelloWorldResponse(ExceptionHandle.WebService.HelloWorldResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class HelloWorldResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string HelloWorldResult;
        
        public HelloWorldResponseBody() {
        }
        
        public HelloWorldResponseBody(string HelloWorldResult) {
            this.HelloWorldResult = HelloWorldResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadTextRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadText", Namespace="http://tempuri.org/", Order=0)]
        public ExceptionHandle.WebService.UploadTextRequestBody Body;
        
        public UploadTextRequest() {
        }
        
        public UploadTextRequest(ExceptionHandle.WebService.UploadTextRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UploadTextRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string txt;
        
        public UploadTextRequestBody() {
        }
        
        public UploadTextRequestBody(string txt) {
            this.txt = txt;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadTextResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadTextResponse", Namespace="http://tempuri.org/", Order=0)]
        public ExceptionHandle.WebService.UploadTextResponseBody Body;
        
        public UploadTextResponse() {
        }
        
        public UploadTextResponse(ExceptionHandle.WebService.UploadTextResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UploadTextResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool UploadTextResult;
        
        public UploadTextResponseBody() {
        }
        
        public UploadTextResponseBody(bool UploadTextResult) {
            this.UploadTextResult = UploadTextResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadErrorRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadError", Namespace="http://tempuri.org/", Order=0)]
        public ExceptionHandle.WebService.UploadErrorRequestBody Body;
        
        public UploadErrorRequest() {
        }
        
        public UploadErrorRequest(ExceptionHandle.WebService.UploadErrorRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UploadErrorRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string txt;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int type;
        
        public UploadErrorRequestBody() {
        }
        
        public UploadErrorRequestBody(string txt, int type) {
            this.txt = txt;
            this.type = type;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadErrorResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadErrorResponse", Namespace="http://tempuri.org/", Order=0)]
        public ExceptionHandle.WebService.UploadErrorResponseBody Body;
        
        public UploadErrorResponse() {
        }
        
        public UploadErrorResponse(ExceptionHandle.WebService.UploadErrorResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class UploadErrorResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool UploadErrorResult;
        
        public UploadErrorResponseBody() {
        }
        
        public UploadErrorResponseBody(bool UploadErrorResult) {
            this.UploadErrorResult = UploadErrorResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WebService.UploadErrorServiceSoap")]
    public interface UploadErrorServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        ExceptionHandle.WebService.HelloWorldResponse HelloWorld(ExceptionHandle.WebService.HelloWorldRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadText", ReplyAction="*")]
        ExceptionHandle.WebService.UploadTextResponse UploadText(ExceptionHandle.WebService.UploadTextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UploadError", ReplyAction="*")]
        ExceptionHandle.WebService.UploadErrorResponse UploadError(ExceptionHandle.WebService.UploadErrorRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class UploadErrorServiceSoapClient : System.ServiceModel.ClientBase<UploadErrorServiceSoap>, UploadErrorServiceSoap {
        
        public UploadErrorServiceSoapClient() {
        }
        
        public UploadErrorServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public UploadErrorServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UploadErrorServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UploadErrorServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExceptionHandle.WebService.HelloWorldResponse ExceptionHandle.WebService.UploadErrorServiceSoap.HelloWorld(ExceptionHandle.WebService.HelloWorldRequest request) {
            return base.Channel.HelloWorld(request);
        }
        
        public string HelloWorld() {
            ExceptionHandle.WebService.HelloWorldRequest inValue = new ExceptionHandle.WebService.HelloWorldRequest();
            inValue.Body = new ExceptionHandle.WebService.HelloWorldRequestBody();
            ExceptionHandle.WebService.HelloWorldResponse retVal = ((ExceptionHandle.WebService.UploadErrorServiceSoap)(this)).HelloWorld(inValue);
            return retVal.Body.HelloWorldResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExceptionHandle.WebService.UploadTextResponse ExceptionHandle.WebService.UploadErrorServiceSoap.UploadText(ExceptionHandle.WebService.UploadTextRequest request) {
            return base.Channel.UploadText(request);
        }
        
        public bool UploadText(string txt) {
            ExceptionHandle.WebService.UploadTextRequest inValue = new ExceptionHandle.WebService.UploadTextRequest();
            inValue.Body = new ExceptionHandle.WebService.UploadTextRequestBody();
            inValue.Body.txt = txt;
            ExceptionHandle.WebService.UploadTextResponse retVal = ((ExceptionHandle.WebService.UploadErrorServiceSoap)(this)).UploadText(inValue);
            return retVal.Body.UploadTextResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ExceptionHandle.WebService.UploadErrorResponse ExceptionHandle.WebService.UploadErrorServiceSoap.UploadError(ExceptionHandle.WebService.UploadErrorRequest request) {
            return base.Channel.UploadError(request);
        }
        
        public bool UploadError(string txt, int type) {
            ExceptionHandle.WebService.UploadErrorRequest inValue = new ExceptionHandle.WebService.UploadErrorRequest();
            inValue.Body = new ExceptionHandle.WebService.UploadErrorRequestBody();
            inValue.Body.txt = txt;
            inValue.Body.type = type;
            ExceptionHandle.WebService.UploadErrorResponse retVal = ((ExceptionHandle.WebService.UploadErrorServiceSoap)(this)).UploadError(inValue);
            return retVal.Body.UploadErrorResult;
        }
    }
}

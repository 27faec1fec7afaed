namespace Upgrade.MicroWebsite {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MicroWebsite.T1WSSoap")]
    public interface T1WSSoap {
        
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
        HelloWorldResponse HelloWorld(HelloWorldRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLatestSoftware", ReplyAction="*")]
        GetLatestSoftwareResponse GetLatestSoftware(GetLatestSoftwareRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLatestTigerFirmware", ReplyAction="*")]
        GetLatestTigerFirmwareResponse GetLatestTigerFirmware(GetLatestTigerFirmwareRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLatestTigerPC", ReplyAction="*")]
        GetLatestTigerPCResponse GetLatestTigerPC(GetLatestTigerPCRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/CreateLicence", ReplyAction="*")]
        CreateLicenceResponse CreateLicence(CreateLicenceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetLicence", ReplyAction="*")]
        GetLicenceResponse GetLicence(GetLicenceRequest request);
    }
}

using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.ServiceModel;


namespace DalveVan.SyleLioDirectoryService
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="DirectoryType", Namespace="http://schemas.datacontract.org/2004/07/DirectoryServiceLib")]
    public enum DirectoryType
    {
        [EnumMember()]
        AD = 0,
        
        [EnumMember()]
        OpenLDAP = 1
    }
    
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName="SyleLioDirectoryService.IDirectoryService")]
    public interface IDirectoryService
    {
        [OperationContract(Action="http://tempuri.org/IDirectoryService/Validate", ReplyAction="http://tempuri.org/IDirectoryService/ValidateResponse")]
        ValidateResponse Validate(DirectoryType dirtype, string username, string password);
    }
}

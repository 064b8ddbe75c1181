using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Threading;
using System;
using SelviRio.MobiView4.Api.Common;

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name = "MonitoringAPIServiceSoapBinding", Namespace = "http://service.api.mobileview.selvirio.com")]
public class MonitoringAPIService : ApiServiceBase
{

	private SendOrPostCallback findAssetManagerStatisticsOperationCompleted;

	private SendOrPostCallback findAllGatewaysOperationCompleted;

	private SendOrPostCallback findAllAssetManagersOperationCompleted;

	public MonitoringAPIService()
	{
		this.Url = "http://localhost/asset-manager-web/services/MonitoringAPIService";
	}

	public event findAssetManagerStatisticsCompletedEventHandler findAssetManagerStatisticsCompleted;

	public event findAllGatewaysCompletedEventHandler findAllGatewaysCompleted;

	public event findAllAssetManagersCompletedEventHandler findAllAssetManagersCompleted;

	[SoapDocumentMethodAttribute("", RequestNamespace = "http://service.api.mobileview.selvirio.com", ResponseNamespace = "http://service.api.mobileview.selvirio.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
	[return: System.Xml.Serialization.XmlArrayItemAttribute("", Namespace = "http://monitoring.dto.api.mobileview.selvirio.com", IsNullable = false)]
	[return: System.Xml.Serialization.XmlArrayAttribute("out", IsNullable = true)]
	public ProcessStatisticsDTO[] findAssetManagerStatistics()
	{
		object[] results = this.Invoke("findAssetManagerStatistics", new object[0]);
		return ((ProcessStatisticsDTO[])(results[0]));
	}

	public System.IAsyncResult BeginfindAssetManagerStatistics(System.AsyncCallback callback, object asyncState)
	{
		return this.BeginInvoke("findAssetManagerStatistics", new object[0], callback, asyncState);
	}

	public ProcessStatisticsDTO[] EndfindAssetManagerStatistics(System.IAsyncResult asyncResult)
	{
		object[] results = this.EndInvoke(asyncResult);
		return ((ProcessStatisticsDTO[])(results[0]));
	}

	public void findAssetManagerStatisticsAsync()
	{
		this.findAssetManagerStatisticsAsync(null);
	}

	public void findAssetManagerStatisticsAsync(object userState)
	{
		if ((this.findAssetManagerStatisticsOperationCompleted == null))
		{
			this.findAssetManagerStatisticsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetManagerStatisticsOperationCompleted);
		}
		this.InvokeAsync("findAssetManagerStatistics", new object[0], this.findAssetManagerStatisticsOperationCompleted, userState);
	}

	private void OnfindAssetManagerStatisticsOperationCompleted(object arg)
	{
		if ((this.findAssetManagerStatisticsCompleted != null))
		{
			System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
			this.findAssetManagerStatisticsCompleted(this, new findAssetManagerStatisticsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
		}
	}

	[SoapDocumentMethodAttribute("", RequestNamespace = "http://service.api.mobileview.selvirio.com", ResponseNamespace = "http://service.api.mobileview.selvirio.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
	[return: System.Xml.Serialization.XmlArrayAttribute("out", IsNullable = true)]
	[return: System.Xml.Serialization.XmlArrayItemAttribute("", Namespace = "http://monitoring.dto.api.mobileview.selvirio.com", IsNullable = false)]
	public GatewayInfoDTO[] findAllGateways()
	{
		object[] results = this.Invoke("findAllGateways", new object[0]);
		return ((GatewayInfoDTO[])(results[0]));
	}

	public System.IAsyncResult BeginfindAllGateways(System.AsyncCallback callback, object asyncState)
	{
		return this.BeginInvoke("findAllGateways", new object[0], callback, asyncState);
	}

	public GatewayInfoDTO[] EndfindAllGateways(System.IAsyncResult asyncResult)
	{
		object[] results = this.EndInvoke(asyncResult);
		return ((GatewayInfoDTO[])(results[0]));
	}

	public void findAllGatewaysAsync()
	{
		this.findAllGatewaysAsync(null);
	}

	public void findAllGatewaysAsync(object userState)
	{
		if ((this.findAllGatewaysOperationCompleted == null))
		{
			this.findAllGatewaysOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAllGatewaysOperationCompleted);
		}
		this.InvokeAsync("findAllGateways", new object[0], this.findAllGatewaysOperationCompleted, userState);
	}

	private void OnfindAllGatewaysOperationCompleted(object arg)
	{
		if ((this.findAllGatewaysCompleted != null))
		{
			System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
			this.findAllGatewaysCompleted(this, new findAllGatewaysCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
		}
	}

	[SoapDocumentMethodAttribute("", RequestNamespace = "http://service.api.mobileview.selvirio.com", ResponseNamespace = "http://service.api.mobileview.selvirio.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
	[return: System.Xml.Serialization.XmlArrayItemAttribute("", Namespace = "http://monitoring.dto.api.mobileview.selvirio.com", IsNullable = false)]
	[return: System.Xml.Serialization.XmlArrayAttribute("out", IsNullable = true)]
	public AssetManagerHeartbeatDTO[] findAllAssetManagers()
	{
		object[] results = this.Invoke("findAllAssetManagers", new object[0]);
		return ((AssetManagerHeartbeatDTO[])(results[0]));
	}

	public System.IAsyncResult BeginfindAllAssetManagers(System.AsyncCallback callback, object asyncState)
	{
		return this.BeginInvoke("findAllAssetManagers", new object[0], callback, asyncState);
	}

	public AssetManagerHeartbeatDTO[] EndfindAllAssetManagers(System.IAsyncResult asyncResult)
	{
		object[] results = this.EndInvoke(asyncResult);
		return ((AssetManagerHeartbeatDTO[])(results[0]));
	}

	public void findAllAssetManagersAsync()
	{
		this.findAllAssetManagersAsync(null);
	}

	public void findAllAssetManagersAsync(object userState)
	{
		if ((this.findAllAssetManagersOperationCompleted == null))
		{
			this.findAllAssetManagersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAllAssetManagersOperationCompleted);
		}
		this.InvokeAsync("findAllAssetManagers", new object[0], this.findAllAssetManagersOperationCompleted, userState);
	}

	private void OnfindAllAssetManagersOperationCompleted(object arg)
	{
		if ((this.findAllAssetManagersCompleted != null))
		{
			System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
			this.findAllAssetManagersCompleted(this, new findAllAssetManagersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
		}
	}

	public new void CancelAsync(object userState)
	{
		base.CancelAsync(userState);
	}
}

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://monitoring.dto.api.mobileview.selvirio.com")]
public class ProcessStatisticsDTO
{

	private System.Nullable<long> chunkProcessingTimeField;

	private System.Nullable<long> numberOfChunksField;

	private System.Nullable<long> numberOfFailedField;

	private System.Nullable<long> numberOfIgnoredField;

	private System.Nullable<long> numberOfSuccessField;

	private string processNameField;

	private System.Nullable<long> processingPerformanceLimitField;

	private System.Nullable<long> totalNumberField;

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<long> chunkProcessingTime
	{
		get
		{
			return this.chunkProcessingTimeField;
		}
		set
		{
			this.chunkProcessingTimeField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<long> numberOfChunks
	{
		get
		{
			return this.numberOfChunksField;
		}
		set
		{
			this.numberOfChunksField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<long> numberOfFailed
	{
		get
		{
			return this.numberOfFailedField;
		}
		set
		{
			this.numberOfFailedField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<long> numberOfIgnored
	{
		get
		{
			return this.numberOfIgnoredField;
		}
		set
		{
			this.numberOfIgnoredField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<long> numberOfSuccess
	{
		get
		{
			return this.numberOfSuccessField;
		}
		set
		{
			this.numberOfSuccessField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public string processName
	{
		get
		{
			return this.processNameField;
		}
		set
		{
			this.processNameField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<long> processingPerformanceLimit
	{
		get
		{
			return this.processingPerformanceLimitField;
		}
		set
		{
			this.processingPerformanceLimitField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<long> totalNumber
	{
		get
		{
			return this.totalNumberField;
		}
		set
		{
			this.totalNumberField = value;
		}
	}
}

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://monitoring.dto.api.mobileview.selvirio.com")]
public class AssetManagerHeartbeatDTO
{

	private System.Nullable<bool> activeField;

	private System.Nullable<System.DateTime> lastHeartbeatField;

	private string managerIdField;

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<bool> active
	{
		get
		{
			return this.activeField;
		}
		set
		{
			this.activeField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<System.DateTime> lastHeartbeat
	{
		get
		{
			return this.lastHeartbeatField;
		}
		set
		{
			this.lastHeartbeatField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public string managerId
	{
		get
		{
			return this.managerIdField;
		}
		set
		{
			this.managerIdField = value;
		}
	}
}

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://monitoring.dto.api.mobileview.selvirio.com")]
public class GatewayInfoDTO
{

	private System.Nullable<bool> engineConnectedField;

	private string engineIpField;

	private string engineVersionField;

	private GatewayDTO gatewayField;

	private string portField;

	private ProcessStatisticsDTO[] processStatisticsField;

	private string typeField;

	private System.Nullable<long> uptimeField;

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<bool> engineConnected
	{
		get
		{
			return this.engineConnectedField;
		}
		set
		{
			this.engineConnectedField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public string engineIp
	{
		get
		{
			return this.engineIpField;
		}
		set
		{
			this.engineIpField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public string engineVersion
	{
		get
		{
			return this.engineVersionField;
		}
		set
		{
			this.engineVersionField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public GatewayDTO gateway
	{
		get
		{
			return this.gatewayField;
		}
		set
		{
			this.gatewayField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public string port
	{
		get
		{
			return this.portField;
		}
		set
		{
			this.portField = value;
		}
	}

	[System.Xml.Serialization.XmlArrayAttribute(IsNullable = true)]
	public ProcessStatisticsDTO[] processStatistics
	{
		get
		{
			return this.processStatisticsField;
		}
		set
		{
			this.processStatisticsField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public string type
	{
		get
		{
			return this.typeField;
		}
		set
		{
			this.typeField = value;
		}
	}

	[System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
	public System.Nullable<long> uptime
	{
		get
		{
			return this.uptimeField;
		}
		set
		{
			this.uptimeField = value;
		}
	}
}

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class findAssetManagerStatisticsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
	private object[] results;

	internal findAssetManagerStatisticsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
			base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public ProcessStatisticsDTO[] Result
	{
		get
		{
			this.RaiseExceptionIfNecessary();
			return ((ProcessStatisticsDTO[])(this.results[0]));
		}
	}
}

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class findAllGatewaysCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
	private object[] results;

	internal findAllGatewaysCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
			base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public GatewayInfoDTO[] Result
	{
		get
		{
			this.RaiseExceptionIfNecessary();
			return ((GatewayInfoDTO[])(this.results[0]));
		}
	}
}

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public class findAllAssetManagersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{

	private object[] results;

	internal findAllAssetManagersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
		this.results = results;
	}

	public AssetManagerHeartbeatDTO[] Result
	{
		get
		{
			this.RaiseExceptionIfNecessary();
			return ((AssetManagerHeartbeatDTO[])(this.results[0]));
		}
	}
}

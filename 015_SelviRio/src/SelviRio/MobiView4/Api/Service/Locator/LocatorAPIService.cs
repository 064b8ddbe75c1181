#pragma warning disable 1591

namespace SelviRio.MobiView4.Api.Service.Locator {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LocatorAPIServiceSoapBinding", Namespace="http://service.api.mobileview.selvirio.com")]
    public class LocatorAPIService : SelviRio.MobiView4.Api.Common.ApiServiceBase {
        private System.Threading.SendOrPostCallback findAssetsCurrentLocationBySavedSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsCurrentLocationBySearchCriteriaOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsCurrentLocationByMapOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsCurrentLocationByZoneOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsNearAssetOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsCurrentLocationByCriteriaOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsCurrentLocationByAreaOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetCurrentLocationOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsNearAssetBySavedSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsCurrentLocationOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsNearPointBySavedSearchOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsHistoryLocationOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsNearAssetByCriteriaOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsNearPointByCriteriaOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsNearPointOperationCompleted;
        
        private System.Threading.SendOrPostCallback findAssetsHistoryZoneOperationCompleted;

        private findAssetsCurrentLocationBySavedSearchCompletedEventHandler findAssetsCurrentLocationBySavedSearchCompletedEvent;

        private findAssetsCurrentLocationBySearchCriteriaCompletedEventHandler findAssetsCurrentLocationBySearchCriteriaCompletedEvent;

        private findAssetsCurrentLocationByMapCompletedEventHandler findAssetsCurrentLocationByMapCompletedEvent;

        private findAssetsCurrentLocationByZoneCompletedEventHandler findAssetsCurrentLocationByZoneCompletedEvent;

        private findAssetsNearAssetCompletedEventHandler findAssetsNearAssetCompletedEvent;

        private findAssetsCurrentLocationByCriteriaCompletedEventHandler findAssetsCurrentLocationByCriteriaCompletedEvent;

        private findAssetsCurrentLocationByAreaCompletedEventHandler findAssetsCurrentLocationByAreaCompletedEvent;

        private findAssetCurrentLocationCompletedEventHandler findAssetCurrentLocationCompletedEvent;

        private findAssetsNearAssetBySavedSearchCompletedEventHandler findAssetsNearAssetBySavedSearchCompletedEvent;

        private findAssetsCurrentLocationCompletedEventHandler findAssetsCurrentLocationCompletedEvent;

        private findAssetsNearPointBySavedSearchCompletedEventHandler findAssetsNearPointBySavedSearchCompletedEvent;

        private findAssetsHistoryLocationCompletedEventHandler findAssetsHistoryLocationCompletedEvent;

        private findAssetsNearAssetByCriteriaCompletedEventHandler findAssetsNearAssetByCriteriaCompletedEvent;

        private findAssetsNearPointByCriteriaCompletedEventHandler findAssetsNearPointByCriteriaCompletedEvent;

        private findAssetsNearPointCompletedEventHandler findAssetsNearPointCompletedEvent;

        private findAssetsHistoryZoneCompletedEventHandler findAssetsHistoryZoneCompletedEvent;

        public LocatorAPIService() {
            this.Url = "http://localhost/asset-manager-web/services/LocatorAPIService";
        }

        public event findAssetsCurrentLocationBySavedSearchCompletedEventHandler findAssetsCurrentLocationBySavedSearchCompleted {
            add { this.findAssetsCurrentLocationBySavedSearchCompletedEvent += value; }
            remove { this.findAssetsCurrentLocationBySavedSearchCompletedEvent -= value; }
        }

        public event findAssetsCurrentLocationBySearchCriteriaCompletedEventHandler findAssetsCurrentLocationBySearchCriteriaCompleted {
            add { this.findAssetsCurrentLocationBySearchCriteriaCompletedEvent += value; }
            remove { this.findAssetsCurrentLocationBySearchCriteriaCompletedEvent -= value; }
        }

        public event findAssetsCurrentLocationByMapCompletedEventHandler findAssetsCurrentLocationByMapCompleted {
            add { this.findAssetsCurrentLocationByMapCompletedEvent += value; }
            remove { this.findAssetsCurrentLocationByMapCompletedEvent -= value; }
        }

        public event findAssetsCurrentLocationByZoneCompletedEventHandler findAssetsCurrentLocationByZoneCompleted {
            add { this.findAssetsCurrentLocationByZoneCompletedEvent += value; }
            remove { this.findAssetsCurrentLocationByZoneCompletedEvent -= value; }
        }

        public event findAssetsNearAssetCompletedEventHandler findAssetsNearAssetCompleted {
            add { this.findAssetsNearAssetCompletedEvent += value; }
            remove { this.findAssetsNearAssetCompletedEvent -= value; }
        }

        public event findAssetsCurrentLocationByCriteriaCompletedEventHandler findAssetsCurrentLocationByCriteriaCompleted {
            add { this.findAssetsCurrentLocationByCriteriaCompletedEvent += value; }
            remove { this.findAssetsCurrentLocationByCriteriaCompletedEvent -= value; }
        }

        public event findAssetsCurrentLocationByAreaCompletedEventHandler findAssetsCurrentLocationByAreaCompleted {
            add { this.findAssetsCurrentLocationByAreaCompletedEvent += value; }
            remove { this.findAssetsCurrentLocationByAreaCompletedEvent -= value; }
        }

        public event findAssetCurrentLocationCompletedEventHandler findAssetCurrentLocationCompleted {
            add { this.findAssetCurrentLocationCompletedEvent += value; }
            remove { this.findAssetCurrentLocationCompletedEvent -= value; }
        }

        public event findAssetsNearAssetBySavedSearchCompletedEventHandler findAssetsNearAssetBySavedSearchCompleted {
            add { this.findAssetsNearAssetBySavedSearchCompletedEvent += value; }
            remove { this.findAssetsNearAssetBySavedSearchCompletedEvent -= value; }
        }

        public event findAssetsCurrentLocationCompletedEventHandler findAssetsCurrentLocationCompleted {
            add { this.findAssetsCurrentLocationCompletedEvent += value; }
            remove { this.findAssetsCurrentLocationCompletedEvent -= value; }
        }

        public event findAssetsNearPointBySavedSearchCompletedEventHandler findAssetsNearPointBySavedSearchCompleted {
            add { this.findAssetsNearPointBySavedSearchCompletedEvent += value; }
            remove { this.findAssetsNearPointBySavedSearchCompletedEvent -= value; }
        }

        public event findAssetsHistoryLocationCompletedEventHandler findAssetsHistoryLocationCompleted {
            add { this.findAssetsHistoryLocationCompletedEvent += value; }
            remove { this.findAssetsHistoryLocationCompletedEvent -= value; }
        }

        public event findAssetsNearAssetByCriteriaCompletedEventHandler findAssetsNearAssetByCriteriaCompleted {
            add { this.findAssetsNearAssetByCriteriaCompletedEvent += value; }
            remove { this.findAssetsNearAssetByCriteriaCompletedEvent -= value; }
        }

        public event findAssetsNearPointByCriteriaCompletedEventHandler findAssetsNearPointByCriteriaCompleted {
            add { this.findAssetsNearPointByCriteriaCompletedEvent += value; }
            remove { this.findAssetsNearPointByCriteriaCompletedEvent -= value; }
        }

        public event findAssetsNearPointCompletedEventHandler findAssetsNearPointCompleted {
            add { this.findAssetsNearPointCompletedEvent += value; }
            remove { this.findAssetsNearPointCompletedEvent -= value; }
        }
        
        public event findAssetsHistoryZoneCompletedEventHandler findAssetsHistoryZoneCompleted {
            add { this.findAssetsHistoryZoneCompletedEvent += value; }
            remove { this.findAssetsHistoryZoneCompletedEvent -= value; }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsCurrentLocationBySavedSearch(long in0, AssetEntitiesLayout in1, QueryDTO in2) {
            object[] results = this.Invoke("findAssetsCurrentLocationBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsCurrentLocationBySavedSearch(long in0, AssetEntitiesLayout in1, QueryDTO in2, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsCurrentLocationBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsCurrentLocationBySavedSearch(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsCurrentLocationBySavedSearchAsync(long in0, AssetEntitiesLayout in1, QueryDTO in2) {
            this.findAssetsCurrentLocationBySavedSearchAsync(in0, in1, in2, null);
        }
        
        public void findAssetsCurrentLocationBySavedSearchAsync(long in0, AssetEntitiesLayout in1, QueryDTO in2, object userState) {
            if ((this.findAssetsCurrentLocationBySavedSearchOperationCompleted == null)) {
                this.findAssetsCurrentLocationBySavedSearchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsCurrentLocationBySavedSearchOperationCompleted);
            }
            this.InvokeAsync("findAssetsCurrentLocationBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2}, this.findAssetsCurrentLocationBySavedSearchOperationCompleted, userState);
        }
        
        private void OnfindAssetsCurrentLocationBySavedSearchOperationCompleted(object arg) {
            if ((this.findAssetsCurrentLocationBySavedSearchCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsCurrentLocationBySavedSearchCompletedEvent(this, new findAssetsCurrentLocationBySavedSearchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsCurrentLocationBySearchCriteria(AssetSearchCriteriaDTO in0, AssetEntitiesLayout in1, QueryDTO in2) {
            object[] results = this.Invoke("findAssetsCurrentLocationBySearchCriteria", new object[] {
                        in0,
                        in1,
                        in2});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsCurrentLocationBySearchCriteria(AssetSearchCriteriaDTO in0, AssetEntitiesLayout in1, QueryDTO in2, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsCurrentLocationBySearchCriteria", new object[] {
                        in0,
                        in1,
                        in2}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsCurrentLocationBySearchCriteria(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsCurrentLocationBySearchCriteriaAsync(AssetSearchCriteriaDTO in0, AssetEntitiesLayout in1, QueryDTO in2) {
            this.findAssetsCurrentLocationBySearchCriteriaAsync(in0, in1, in2, null);
        }
        
        public void findAssetsCurrentLocationBySearchCriteriaAsync(AssetSearchCriteriaDTO in0, AssetEntitiesLayout in1, QueryDTO in2, object userState) {
            if ((this.findAssetsCurrentLocationBySearchCriteriaOperationCompleted == null)) {
                this.findAssetsCurrentLocationBySearchCriteriaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsCurrentLocationBySearchCriteriaOperationCompleted);
            }
            this.InvokeAsync("findAssetsCurrentLocationBySearchCriteria", new object[] {
                        in0,
                        in1,
                        in2}, this.findAssetsCurrentLocationBySearchCriteriaOperationCompleted, userState);
        }
        
        private void OnfindAssetsCurrentLocationBySearchCriteriaOperationCompleted(object arg) {
            if ((this.findAssetsCurrentLocationBySearchCriteriaCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsCurrentLocationBySearchCriteriaCompletedEvent(this, new findAssetsCurrentLocationBySearchCriteriaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsCurrentLocationByMap(long in0, QueryDTO in1) {
            object[] results = this.Invoke("findAssetsCurrentLocationByMap", new object[] {
                        in0,
                        in1});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsCurrentLocationByMap(long in0, QueryDTO in1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsCurrentLocationByMap", new object[] {
                        in0,
                        in1}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsCurrentLocationByMap(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsCurrentLocationByMapAsync(long in0, QueryDTO in1) {
            this.findAssetsCurrentLocationByMapAsync(in0, in1, null);
        }
        
        public void findAssetsCurrentLocationByMapAsync(long in0, QueryDTO in1, object userState) {
            if ((this.findAssetsCurrentLocationByMapOperationCompleted == null)) {
                this.findAssetsCurrentLocationByMapOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsCurrentLocationByMapOperationCompleted);
            }
            this.InvokeAsync("findAssetsCurrentLocationByMap", new object[] {
                        in0,
                        in1}, this.findAssetsCurrentLocationByMapOperationCompleted, userState);
        }
        
        private void OnfindAssetsCurrentLocationByMapOperationCompleted(object arg) {
            if ((this.findAssetsCurrentLocationByMapCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsCurrentLocationByMapCompletedEvent(this, new findAssetsCurrentLocationByMapCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsCurrentLocationByZone(long in0, QueryDTO in1) {
            object[] results = this.Invoke("findAssetsCurrentLocationByZone", new object[] {
                        in0,
                        in1});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsCurrentLocationByZone(long in0, QueryDTO in1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsCurrentLocationByZone", new object[] {
                        in0,
                        in1}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsCurrentLocationByZone(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsCurrentLocationByZoneAsync(long in0, QueryDTO in1) {
            this.findAssetsCurrentLocationByZoneAsync(in0, in1, null);
        }
        
        public void findAssetsCurrentLocationByZoneAsync(long in0, QueryDTO in1, object userState) {
            if ((this.findAssetsCurrentLocationByZoneOperationCompleted == null)) {
                this.findAssetsCurrentLocationByZoneOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsCurrentLocationByZoneOperationCompleted);
            }
            this.InvokeAsync("findAssetsCurrentLocationByZone", new object[] {
                        in0,
                        in1}, this.findAssetsCurrentLocationByZoneOperationCompleted, userState);
        }
        
        private void OnfindAssetsCurrentLocationByZoneOperationCompleted(object arg) {
            if ((this.findAssetsCurrentLocationByZoneCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsCurrentLocationByZoneCompletedEvent(this, new findAssetsCurrentLocationByZoneCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsNearAsset(long in0, int in1, AssetCriteriaDTO in2, QueryDTO in3) {
            object[] results = this.Invoke("findAssetsNearAsset", new object[] {
                        in0,
                        in1,
                        in2,
                        in3});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsNearAsset(long in0, int in1, AssetCriteriaDTO in2, QueryDTO in3, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsNearAsset", new object[] {
                        in0,
                        in1,
                        in2,
                        in3}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsNearAsset(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsNearAssetAsync(long in0, int in1, AssetCriteriaDTO in2, QueryDTO in3) {
            this.findAssetsNearAssetAsync(in0, in1, in2, in3, null);
        }
        
        public void findAssetsNearAssetAsync(long in0, int in1, AssetCriteriaDTO in2, QueryDTO in3, object userState) {
            if ((this.findAssetsNearAssetOperationCompleted == null)) {
                this.findAssetsNearAssetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsNearAssetOperationCompleted);
            }
            this.InvokeAsync("findAssetsNearAsset", new object[] {
                        in0,
                        in1,
                        in2,
                        in3}, this.findAssetsNearAssetOperationCompleted, userState);
        }
        
        private void OnfindAssetsNearAssetOperationCompleted(object arg) {
            if ((this.findAssetsNearAssetCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsNearAssetCompletedEvent(this, new findAssetsNearAssetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsCurrentLocationByCriteria(AssetCriteriaDTO in0, QueryDTO in1) {
            object[] results = this.Invoke("findAssetsCurrentLocationByCriteria", new object[] {
                        in0,
                        in1});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsCurrentLocationByCriteria(AssetCriteriaDTO in0, QueryDTO in1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsCurrentLocationByCriteria", new object[] {
                        in0,
                        in1}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsCurrentLocationByCriteria(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsCurrentLocationByCriteriaAsync(AssetCriteriaDTO in0, QueryDTO in1) {
            this.findAssetsCurrentLocationByCriteriaAsync(in0, in1, null);
        }
        
        public void findAssetsCurrentLocationByCriteriaAsync(AssetCriteriaDTO in0, QueryDTO in1, object userState) {
            if ((this.findAssetsCurrentLocationByCriteriaOperationCompleted == null)) {
                this.findAssetsCurrentLocationByCriteriaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsCurrentLocationByCriteriaOperationCompleted);
            }
            this.InvokeAsync("findAssetsCurrentLocationByCriteria", new object[] {
                        in0,
                        in1}, this.findAssetsCurrentLocationByCriteriaOperationCompleted, userState);
        }
        
        private void OnfindAssetsCurrentLocationByCriteriaOperationCompleted(object arg) {
            if ((this.findAssetsCurrentLocationByCriteriaCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsCurrentLocationByCriteriaCompletedEvent(this, new findAssetsCurrentLocationByCriteriaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsCurrentLocationByArea(long in0, QueryDTO in1) {
            object[] results = this.Invoke("findAssetsCurrentLocationByArea", new object[] {
                        in0,
                        in1});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsCurrentLocationByArea(long in0, QueryDTO in1, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsCurrentLocationByArea", new object[] {
                        in0,
                        in1}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsCurrentLocationByArea(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsCurrentLocationByAreaAsync(long in0, QueryDTO in1) {
            this.findAssetsCurrentLocationByAreaAsync(in0, in1, null);
        }
        
        public void findAssetsCurrentLocationByAreaAsync(long in0, QueryDTO in1, object userState) {
            if ((this.findAssetsCurrentLocationByAreaOperationCompleted == null)) {
                this.findAssetsCurrentLocationByAreaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsCurrentLocationByAreaOperationCompleted);
            }
            this.InvokeAsync("findAssetsCurrentLocationByArea", new object[] {
                        in0,
                        in1}, this.findAssetsCurrentLocationByAreaOperationCompleted, userState);
        }
        
        private void OnfindAssetsCurrentLocationByAreaOperationCompleted(object arg) {
            if ((this.findAssetsCurrentLocationByAreaCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsCurrentLocationByAreaCompletedEvent(this, new findAssetsCurrentLocationByAreaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocationDTO findAssetCurrentLocation(long in0) {
            object[] results = this.Invoke("findAssetCurrentLocation", new object[] {
                        in0});
            return ((LocationDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetCurrentLocation(long in0, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetCurrentLocation", new object[] {
                        in0}, callback, asyncState);
        }
        
        public LocationDTO EndfindAssetCurrentLocation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocationDTO)(results[0]));
        }
        
        public void findAssetCurrentLocationAsync(long in0) {
            this.findAssetCurrentLocationAsync(in0, null);
        }
        
        public void findAssetCurrentLocationAsync(long in0, object userState) {
            if ((this.findAssetCurrentLocationOperationCompleted == null)) {
                this.findAssetCurrentLocationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetCurrentLocationOperationCompleted);
            }
            this.InvokeAsync("findAssetCurrentLocation", new object[] {
                        in0}, this.findAssetCurrentLocationOperationCompleted, userState);
        }
        
        private void OnfindAssetCurrentLocationOperationCompleted(object arg) {
            if ((this.findAssetCurrentLocationCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetCurrentLocationCompletedEvent(this, new findAssetCurrentLocationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsNearAssetBySavedSearch(long in0, int in1, long in2, AssetEntitiesLayout in3, QueryDTO in4) {
            object[] results = this.Invoke("findAssetsNearAssetBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsNearAssetBySavedSearch(long in0, int in1, long in2, AssetEntitiesLayout in3, QueryDTO in4, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsNearAssetBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsNearAssetBySavedSearch(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsNearAssetBySavedSearchAsync(long in0, int in1, long in2, AssetEntitiesLayout in3, QueryDTO in4) {
            this.findAssetsNearAssetBySavedSearchAsync(in0, in1, in2, in3, in4, null);
        }
        
        public void findAssetsNearAssetBySavedSearchAsync(long in0, int in1, long in2, AssetEntitiesLayout in3, QueryDTO in4, object userState) {
            if ((this.findAssetsNearAssetBySavedSearchOperationCompleted == null)) {
                this.findAssetsNearAssetBySavedSearchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsNearAssetBySavedSearchOperationCompleted);
            }
            this.InvokeAsync("findAssetsNearAssetBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4}, this.findAssetsNearAssetBySavedSearchOperationCompleted, userState);
        }
        
        private void OnfindAssetsNearAssetBySavedSearchOperationCompleted(object arg) {
            if ((this.findAssetsNearAssetBySavedSearchCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsNearAssetBySavedSearchCompletedEvent(this, new findAssetsNearAssetBySavedSearchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("out", IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://location.dto.api.mobileview.selvirio.com")]
        public LocationDTO[] findAssetsCurrentLocation([System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)] long[] in0) {
            object[] results = this.Invoke("findAssetsCurrentLocation", new object[] {
                        in0});
            return ((LocationDTO[])(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsCurrentLocation(long[] in0, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsCurrentLocation", new object[] {
                        in0}, callback, asyncState);
        }
        
        public LocationDTO[] EndfindAssetsCurrentLocation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocationDTO[])(results[0]));
        }
        
        public void findAssetsCurrentLocationAsync(long[] in0) {
            this.findAssetsCurrentLocationAsync(in0, null);
        }
        
        public void findAssetsCurrentLocationAsync(long[] in0, object userState) {
            if ((this.findAssetsCurrentLocationOperationCompleted == null)) {
                this.findAssetsCurrentLocationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsCurrentLocationOperationCompleted);
            }
            this.InvokeAsync("findAssetsCurrentLocation", new object[] {
                        in0}, this.findAssetsCurrentLocationOperationCompleted, userState);
        }
        
        private void OnfindAssetsCurrentLocationOperationCompleted(object arg) {
            if ((this.findAssetsCurrentLocationCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsCurrentLocationCompletedEvent(this, new findAssetsCurrentLocationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsNearPointBySavedSearch(long in0, PointDTO in1, int in2, long in3, AssetEntitiesLayout in4, QueryDTO in5) {
            object[] results = this.Invoke("findAssetsNearPointBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4,
                        in5});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsNearPointBySavedSearch(long in0, PointDTO in1, int in2, long in3, AssetEntitiesLayout in4, QueryDTO in5, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsNearPointBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4,
                        in5}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsNearPointBySavedSearch(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsNearPointBySavedSearchAsync(long in0, PointDTO in1, int in2, long in3, AssetEntitiesLayout in4, QueryDTO in5) {
            this.findAssetsNearPointBySavedSearchAsync(in0, in1, in2, in3, in4, in5, null);
        }
        
        public void findAssetsNearPointBySavedSearchAsync(long in0, PointDTO in1, int in2, long in3, AssetEntitiesLayout in4, QueryDTO in5, object userState) {
            if ((this.findAssetsNearPointBySavedSearchOperationCompleted == null)) {
                this.findAssetsNearPointBySavedSearchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsNearPointBySavedSearchOperationCompleted);
            }
            this.InvokeAsync("findAssetsNearPointBySavedSearch", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4,
                        in5}, this.findAssetsNearPointBySavedSearchOperationCompleted, userState);
        }
        
        private void OnfindAssetsNearPointBySavedSearchOperationCompleted(object arg) {
            if ((this.findAssetsNearPointBySavedSearchCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsNearPointBySavedSearchCompletedEvent(this, new findAssetsNearPointBySavedSearchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("out", IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://location.dto.api.mobileview.selvirio.com")]
        public LocationDTO[] findAssetsHistoryLocation([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> in0, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> in1, long in2) {
            object[] results = this.Invoke("findAssetsHistoryLocation", new object[] {
                        in0,
                        in1,
                        in2});
            return ((LocationDTO[])(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsHistoryLocation(System.Nullable<System.DateTime> in0, System.Nullable<System.DateTime> in1, long in2, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsHistoryLocation", new object[] {
                        in0,
                        in1,
                        in2}, callback, asyncState);
        }
        
        public LocationDTO[] EndfindAssetsHistoryLocation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocationDTO[])(results[0]));
        }
        
        public void findAssetsHistoryLocationAsync(System.Nullable<System.DateTime> in0, System.Nullable<System.DateTime> in1, long in2) {
            this.findAssetsHistoryLocationAsync(in0, in1, in2, null);
        }
        
        public void findAssetsHistoryLocationAsync(System.Nullable<System.DateTime> in0, System.Nullable<System.DateTime> in1, long in2, object userState) {
            if ((this.findAssetsHistoryLocationOperationCompleted == null)) {
                this.findAssetsHistoryLocationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsHistoryLocationOperationCompleted);
            }
            this.InvokeAsync("findAssetsHistoryLocation", new object[] {
                        in0,
                        in1,
                        in2}, this.findAssetsHistoryLocationOperationCompleted, userState);
        }
        
        private void OnfindAssetsHistoryLocationOperationCompleted(object arg) {
            if ((this.findAssetsHistoryLocationCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsHistoryLocationCompletedEvent(this, new findAssetsHistoryLocationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsNearAssetByCriteria(long in0, int in1, AssetSearchCriteriaDTO in2, AssetEntitiesLayout in3, QueryDTO in4) {
            object[] results = this.Invoke("findAssetsNearAssetByCriteria", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsNearAssetByCriteria(long in0, int in1, AssetSearchCriteriaDTO in2, AssetEntitiesLayout in3, QueryDTO in4, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsNearAssetByCriteria", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsNearAssetByCriteria(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsNearAssetByCriteriaAsync(long in0, int in1, AssetSearchCriteriaDTO in2, AssetEntitiesLayout in3, QueryDTO in4) {
            this.findAssetsNearAssetByCriteriaAsync(in0, in1, in2, in3, in4, null);
        }
        
        public void findAssetsNearAssetByCriteriaAsync(long in0, int in1, AssetSearchCriteriaDTO in2, AssetEntitiesLayout in3, QueryDTO in4, object userState) {
            if ((this.findAssetsNearAssetByCriteriaOperationCompleted == null)) {
                this.findAssetsNearAssetByCriteriaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsNearAssetByCriteriaOperationCompleted);
            }
            this.InvokeAsync("findAssetsNearAssetByCriteria", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4}, this.findAssetsNearAssetByCriteriaOperationCompleted, userState);
        }
        
        private void OnfindAssetsNearAssetByCriteriaOperationCompleted(object arg) {
            if ((this.findAssetsNearAssetByCriteriaCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsNearAssetByCriteriaCompletedEvent(this, new findAssetsNearAssetByCriteriaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsNearPointByCriteria(long in0, PointDTO in1, int in2, AssetSearchCriteriaDTO in3, AssetEntitiesLayout in4, QueryDTO in5) {
            object[] results = this.Invoke("findAssetsNearPointByCriteria", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4,
                        in5});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsNearPointByCriteria(long in0, PointDTO in1, int in2, AssetSearchCriteriaDTO in3, AssetEntitiesLayout in4, QueryDTO in5, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsNearPointByCriteria", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4,
                        in5}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsNearPointByCriteria(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsNearPointByCriteriaAsync(long in0, PointDTO in1, int in2, AssetSearchCriteriaDTO in3, AssetEntitiesLayout in4, QueryDTO in5) {
            this.findAssetsNearPointByCriteriaAsync(in0, in1, in2, in3, in4, in5, null);
        }
        
        public void findAssetsNearPointByCriteriaAsync(long in0, PointDTO in1, int in2, AssetSearchCriteriaDTO in3, AssetEntitiesLayout in4, QueryDTO in5, object userState) {
            if ((this.findAssetsNearPointByCriteriaOperationCompleted == null)) {
                this.findAssetsNearPointByCriteriaOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsNearPointByCriteriaOperationCompleted);
            }
            this.InvokeAsync("findAssetsNearPointByCriteria", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4,
                        in5}, this.findAssetsNearPointByCriteriaOperationCompleted, userState);
        }
        
        private void OnfindAssetsNearPointByCriteriaOperationCompleted(object arg) {
            if ((this.findAssetsNearPointByCriteriaCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsNearPointByCriteriaCompletedEvent(this, new findAssetsNearPointByCriteriaCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("out")]
        public LocatorQueryResultDTO findAssetsNearPoint(long in0, PointDTO in1, int in2, AssetCriteriaDTO in3, QueryDTO in4) {
            object[] results = this.Invoke("findAssetsNearPoint", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4});
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsNearPoint(long in0, PointDTO in1, int in2, AssetCriteriaDTO in3, QueryDTO in4, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsNearPoint", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4}, callback, asyncState);
        }
        
        public LocatorQueryResultDTO EndfindAssetsNearPoint(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LocatorQueryResultDTO)(results[0]));
        }
        
        public void findAssetsNearPointAsync(long in0, PointDTO in1, int in2, AssetCriteriaDTO in3, QueryDTO in4) {
            this.findAssetsNearPointAsync(in0, in1, in2, in3, in4, null);
        }
        
        public void findAssetsNearPointAsync(long in0, PointDTO in1, int in2, AssetCriteriaDTO in3, QueryDTO in4, object userState) {
            if ((this.findAssetsNearPointOperationCompleted == null)) {
                this.findAssetsNearPointOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsNearPointOperationCompleted);
            }
            this.InvokeAsync("findAssetsNearPoint", new object[] {
                        in0,
                        in1,
                        in2,
                        in3,
                        in4}, this.findAssetsNearPointOperationCompleted, userState);
        }
        
        private void OnfindAssetsNearPointOperationCompleted(object arg) {
            if ((this.findAssetsNearPointCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsNearPointCompletedEvent(this, new findAssetsNearPointCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("out", IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://location.dto.api.mobileview.selvirio.com")]
        public ZoneDTO[] findAssetsHistoryZone([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> in0, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<System.DateTime> in1, long in2) {
            object[] results = this.Invoke("findAssetsHistoryZone", new object[] {
                        in0,
                        in1,
                        in2});
            return ((ZoneDTO[])(results[0]));
        }
        
        public System.IAsyncResult BeginfindAssetsHistoryZone(System.Nullable<System.DateTime> in0, System.Nullable<System.DateTime> in1, long in2, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("findAssetsHistoryZone", new object[] {
                        in0,
                        in1,
                        in2}, callback, asyncState);
        }
        
        public ZoneDTO[] EndfindAssetsHistoryZone(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ZoneDTO[])(results[0]));
        }
        
        public void findAssetsHistoryZoneAsync(System.Nullable<System.DateTime> in0, System.Nullable<System.DateTime> in1, long in2) {
            this.findAssetsHistoryZoneAsync(in0, in1, in2, null);
        }
        
        public void findAssetsHistoryZoneAsync(System.Nullable<System.DateTime> in0, System.Nullable<System.DateTime> in1, long in2, object userState) {
            if ((this.findAssetsHistoryZoneOperationCompleted == null)) {
                this.findAssetsHistoryZoneOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindAssetsHistoryZoneOperationCompleted);
            }
            this.InvokeAsync("findAssetsHistoryZone", new object[] {
                        in0,
                        in1,
                        in2}, this.findAssetsHistoryZoneOperationCompleted, userState);
        }
        
        private void OnfindAssetsHistoryZoneOperationCompleted(object arg) {
            if ((this.findAssetsHistoryZoneCompletedEvent != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findAssetsHistoryZoneCompletedEvent(this, new findAssetsHistoryZoneCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }

    }
}

#pragma warning restore 1591

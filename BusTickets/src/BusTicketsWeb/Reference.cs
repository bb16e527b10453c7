namespace BusTicketsWeb {
    /// <summary>
    /// Eroarea lansata de metodele din WebService este generata sub forma unui obiect de tip MyServiceFault
    /// si embedded in obiectul FaultException
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    public partial class MyServiceFault : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int CodField;
        
        private string DetailsField;
        
        private string MessageField;
        
        private string MethodField;
        
        private System.DateTime TimeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Cod {
            get {
                return this.CodField;
            }
            set {
                this.CodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Details {
            get {
                return this.DetailsField;
            }
            set {
                this.DetailsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Method {
            get {
                return this.MethodField;
            }
            set {
                this.MethodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time {
            get {
                return this.TimeField;
            }
            set {
                this.TimeField = value;
            }
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IBusTickets")]
public interface IBusTickets {
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/GetParams", ReplyAction="http://tempuri.org/IBusTickets/GetParamsResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/GetParamsMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginGetParams(string dbname, string token, System.AsyncCallback callback, object asyncState);
    
    string EndGetParams(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/GetTrasee", ReplyAction="http://tempuri.org/IBusTickets/GetTraseeResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/GetTraseeMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginGetTrasee(string dbname, int idgrup, string token, System.AsyncCallback callback, object asyncState);
    
    string EndGetTrasee(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/GetBlackAndWhite", ReplyAction="http://tempuri.org/IBusTickets/GetBlackAndWhiteResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/GetBlackAndWhiteMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginGetBlackAndWhite(string dbname, string token, System.AsyncCallback callback, object asyncState);
    
    string EndGetBlackAndWhite(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/GetTraseeCurse", ReplyAction="http://tempuri.org/IBusTickets/GetTraseeCurseResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/GetTraseeCurseMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginGetTraseeCurse(string dbname, int idgrup, string token, System.AsyncCallback callback, object asyncState);
    
    string EndGetTraseeCurse(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/GetCalendarCurse", ReplyAction="http://tempuri.org/IBusTickets/GetCalendarCurseResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/GetCalendarCurseMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginGetCalendarCurse(string dbname, System.DateTime ds, string token, System.AsyncCallback callback, object asyncState);
    
    string EndGetCalendarCurse(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/GetLocalitati", ReplyAction="http://tempuri.org/IBusTickets/GetLocalitatiResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/GetLocalitatiMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginGetLocalitati(string dbname, int idgrup, string token, System.AsyncCallback callback, object asyncState);
    
    string EndGetLocalitati(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/GetTarife", ReplyAction="http://tempuri.org/IBusTickets/GetTarifeResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/GetTarifeMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginGetTarife(string dbname, int idgrup, string token, System.AsyncCallback callback, object asyncState);
    
    string EndGetTarife(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/GetBiletFooter", ReplyAction="http://tempuri.org/IBusTickets/GetBiletFooterResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/GetBiletFooterMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginGetBiletFooter(string dbname, int pId, string token, System.AsyncCallback callback, object asyncState);
    
    string EndGetBiletFooter(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/SaveGPS", ReplyAction="http://tempuri.org/IBusTickets/SaveGPSResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/SaveGPSMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginSaveGPS(string dbname, string token, string sGPS, System.AsyncCallback callback, object asyncState);
    
    string EndSaveGPS(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/SaveBilete", ReplyAction="http://tempuri.org/IBusTickets/SaveBileteResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/SaveBileteMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginSaveBilete(string dbname, string token, string sBil, System.AsyncCallback callback, object asyncState);
    
    string EndSaveBilete(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/SaveAbonament", ReplyAction="http://tempuri.org/IBusTickets/SaveAbonamentResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/SaveAbonamentMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginSaveAbonament(string dbname, string token, string sAbon, System.AsyncCallback callback, object asyncState);
    
    string EndSaveAbonament(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/SaveCursa", ReplyAction="http://tempuri.org/IBusTickets/SaveCursaResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/SaveCursaMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginSaveCursa(string dbname, string token, string sCursa, System.AsyncCallback callback, object asyncState);
    
    string EndSaveCursa(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/SaveRapoZ", ReplyAction="http://tempuri.org/IBusTickets/SaveRapoZResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/SaveRapoZMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    System.IAsyncResult BeginSaveRapoZ(string dbname, string token, string sRapoz, System.AsyncCallback callback, object asyncState);
    
    string EndSaveRapoZ(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IBusTickets/SaveBilet", ReplyAction="http://tempuri.org/IBusTickets/SaveBiletResponse")]
    [System.ServiceModel.FaultContractAttribute(typeof(BusTicketsWeb.MyServiceFault), Action="http://tempuri.org/IBusTickets/SaveBiletMyServiceFaultFault", Name="MyServiceFault", Namespace="http://schemas.datacontract.org/2004/07/BusTicketsWeb")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BusTicketsWeb.MyServiceFault))]
    System.IAsyncResult BeginSaveBilet(string dbname, string token, int pIdRow, string pSerieCasa, int pIdcSofer, object pNrZ, System.DateTime pData, object pOra, int pIdGrup, int pIdTrasb, int pIdPlecb, int pIdSosb, object pIdAb, int pNrb, decimal pPret, decimal pCotaTVA, byte Disc, byte pAnulat, byte pExtern, object pNrBilet, System.AsyncCallback callback, object asyncState);
    
    int EndSaveBilet(System.IAsyncResult result);
}

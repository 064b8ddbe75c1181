namespace ValviVik.CribMaster.Data.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValviVik.CribMaster.Data.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string IDS_0_1_HAVINGSITEID_2_CANNOTBEUSEDWITHRECORD_3_HAVINGSITEID_4 {
            get {
                return ResourceManager.GetString("IDS_0_1_HAVINGSITEID_2_CANNOTBEUSEDWITHRECORD_3_HAVINGSITEID_4", resourceCulture);
            }
        }
        
        internal static string IDS_0_1_TRANSFERS {
            get {
                return ResourceManager.GetString("IDS_0_1_TRANSFERS", resourceCulture);
            }
        }
        
        internal static string IDS_0_CANNOTBEUSEDWITH_1_VALUE_2 {
            get {
                return ResourceManager.GetString("IDS_0_CANNOTBEUSEDWITH_1_VALUE_2", resourceCulture);
            }
        }
        
        internal static string IDS_0_ISINACTIVE {
            get {
                return ResourceManager.GetString("IDS_0_ISINACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_0_MUSTBE_1_ORGREATER {
            get {
                return ResourceManager.GetString("IDS_0_MUSTBE_1_ORGREATER", resourceCulture);
            }
        }
        
        internal static string IDS_0_MUSTBELESSTHANOREQUALTO_1 {
            get {
                return ResourceManager.GetString("IDS_0_MUSTBELESSTHANOREQUALTO_1", resourceCulture);
            }
        }
        
        internal static string IDS_0_RECORDWITHKEYVALUE_1_DOESNOTEXISTSELECTANEXISTINGVALUE {
            get {
                return ResourceManager.GetString("IDS_0_RECORDWITHKEYVALUE_1_DOESNOTEXISTSELECTANEXISTINGVALUE", resourceCulture);
            }
        }
        
        internal static string IDS_ANISSUEBINOBJECTMAYNOTBESAVEDDIRECTLY {
            get {
                return ResourceManager.GetString("IDS_ANISSUEBINOBJECTMAYNOTBESAVEDDIRECTLY", resourceCulture);
            }
        }
        
        internal static string IDS_ANONZEROVALUEMUSTBEPROVIDEDFORFIELD_0 {
            get {
                return ResourceManager.GetString("IDS_ANONZEROVALUEMUSTBEPROVIDEDFORFIELD_0", resourceCulture);
            }
        }
        
        internal static string IDS_APPROVEEXPIRATEDITEM {
            get {
                return ResourceManager.GetString("IDS_APPROVEEXPIRATEDITEM", resourceCulture);
            }
        }
        
        internal static string IDS_AVALUEMUSTBEPROVIDEDFORFIELD_0 {
            get {
                return ResourceManager.GetString("IDS_AVALUEMUSTBEPROVIDEDFORFIELD_0", resourceCulture);
            }
        }
        
        internal static string IDS_BIN_0_CANNOTBECHANGEDTOCONSIGNEDTHEREARE_1_NONCONSIGNEDITEMSINTHEBIN {
            get {
                return ResourceManager.GetString("IDS_BIN_0_CANNOTBECHANGEDTOCONSIGNEDTHEREARE_1_NONCONSIGNEDITEMSINTHEBIN", resourceCulture);
            }
        }
        
        internal static string IDS_BIN_0_CONTAINSQUANTITYNOTASSOCIATEDTOLOTNUMBER {
            get {
                return ResourceManager.GetString("IDS_BIN_0_CONTAINSQUANTITYNOTASSOCIATEDTOLOTNUMBER", resourceCulture);
            }
        }
        
        internal static string IDS_BIN_0_ISINACTIVEUSEITEMNUMBERCANNOTBECHANGED {
            get {
                return ResourceManager.GetString("IDS_BIN_0_ISINACTIVEUSEITEMNUMBERCANNOTBECHANGED", resourceCulture);
            }
        }
        
        internal static string IDS_BIN_0_STILLCONTAINS_1_ITEMSITEMNUMBERCANNOTBECHANGED {
            get {
                return ResourceManager.GetString("IDS_BIN_0_STILLCONTAINS_1_ITEMSITEMNUMBERCANNOTBECHANGED", resourceCulture);
            }
        }
        
        internal static string IDS_BIN_0_STILLHAS_1_ITEMSONORDERITEMNUMBERCANNOTBECHANGED {
            get {
                return ResourceManager.GetString("IDS_BIN_0_STILLHAS_1_ITEMSONORDERITEMNUMBERCANNOTBECHANGED", resourceCulture);
            }
        }
        
        internal static string IDS_BINISNOTASSOCIATEDWITHANITEM {
            get {
                return ResourceManager.GetString("IDS_BINISNOTASSOCIATEDWITHANITEM", resourceCulture);
            }
        }
        
        internal static string IDS_BINQUANTITYCHANGEFROM_0_TO_1_PENDING {
            get {
                return ResourceManager.GetString("IDS_BINQUANTITYCHANGEFROM_0_TO_1_PENDING", resourceCulture);
            }
        }
        
        internal static string IDS_BINTYPE_0_DOESNOTALLOWASUPPLIEROVERRIDE {
            get {
                return ResourceManager.GetString("IDS_BINTYPE_0_DOESNOTALLOWASUPPLIEROVERRIDE", resourceCulture);
            }
        }
        
        internal static string IDS_BLANKET_0_ISASSIGNEDTOSITEID_1_ANDCANNOTBEUSEDWITHBIN_2_WITHSITEID_3 {
            get {
                return ResourceManager.GetString("IDS_BLANKET_0_ISASSIGNEDTOSITEID_1_ANDCANNOTBEUSEDWITHBIN_2_WITHSITEID_3", resourceCulture);
            }
        }
        
        internal static string IDS_CANNOTEXTRACTCRIBNUMBERFROMSTRING_0 {
            get {
                return ResourceManager.GetString("IDS_CANNOTEXTRACTCRIBNUMBERFROMSTRING_0", resourceCulture);
            }
        }
        
        internal static string IDS_CHECKINFAILED {
            get {
                return ResourceManager.GetString("IDS_CHECKINFAILED", resourceCulture);
            }
        }
        
        internal static string IDS_CRIB_0_SUPPLIEROPTIONORBINTYPEDOESNOTALLOWASUPPLIEROVERRIDE {
            get {
                return ResourceManager.GetString("IDS_CRIB_0_SUPPLIEROPTIONORBINTYPEDOESNOTALLOWASUPPLIEROVERRIDE", resourceCulture);
            }
        }
        
        internal static string IDS_CRIB_0_SUPPLIEROPTIONREQUIRESASUPPLIEROVERRIDE {
            get {
                return ResourceManager.GetString("IDS_CRIB_0_SUPPLIEROPTIONREQUIRESASUPPLIEROVERRIDE", resourceCulture);
            }
        }
        
        internal static string IDS_CRIBBIN {
            get {
                return ResourceManager.GetString("IDS_CRIBBIN", resourceCulture);
            }
        }
        
        internal static string IDS_DELETE {
            get {
                return ResourceManager.GetString("IDS_DELETE", resourceCulture);
            }
        }
        
        internal static string IDS_DENYAPPROVALOFEXPIRATEDITEM {
            get {
                return ResourceManager.GetString("IDS_DENYAPPROVALOFEXPIRATEDITEM", resourceCulture);
            }
        }
        
        internal static string IDS_DSCRPTRANSACTIONOF_0_PENDINGSERIALIZEDITEMBINQUANTITYWILLNOTBECHANGED {
            get {
                return ResourceManager.GetString("IDS_DSCRPTRANSACTIONOF_0_PENDINGSERIALIZEDITEMBINQUANTITYWILLNOTBECHANGED", resourceCulture);
            }
        }
        
        internal static string IDS_DUEDATETIMEISEARLIERTHANISSUETIME {
            get {
                return ResourceManager.GetString("IDS_DUEDATETIMEISEARLIERTHANISSUETIME", resourceCulture);
            }
        }
        
        internal static string IDS_EMPLOYEEWITHPERMISSIONSREQUIRED {
            get {
                return ResourceManager.GetString("IDS_EMPLOYEEWITHPERMISSIONSREQUIRED", resourceCulture);
            }
        }
        
        internal static string IDS_FICOCOSTACCOUNTINGISNOTENABLEDINTHISDATABASE {
            get {
                return ResourceManager.GetString("IDS_FICOCOSTACCOUNTINGISNOTENABLEDINTHISDATABASE", resourceCulture);
            }
        }
        
        internal static string IDS_FICOTRACKINGISNOTSUPPORTEDFORSERIALIZEDITEMS {
            get {
                return ResourceManager.GetString("IDS_FICOTRACKINGISNOTSUPPORTEDFORSERIALIZEDITEMS", resourceCulture);
            }
        }
        
        internal static string IDS_FIELD_0_ISNOTCURRENTLYBEINGUSEDANDMUSTBEEMPTY {
            get {
                return ResourceManager.GetString("IDS_FIELD_0_ISNOTCURRENTLYBEINGUSEDANDMUSTBEEMPTY", resourceCulture);
            }
        }
        
        internal static string IDS_FIELD_0_ISREQUIREDANDCANNOTBEEMPTY {
            get {
                return ResourceManager.GetString("IDS_FIELD_0_ISREQUIREDANDCANNOTBEEMPTY", resourceCulture);
            }
        }
        
        internal static string IDS_FIELD_0_MUSTBEBLANKUNLESSAVALUEISPRESENTINFIELD_1 {
            get {
                return ResourceManager.GetString("IDS_FIELD_0_MUSTBEBLANKUNLESSAVALUEISPRESENTINFIELD_1", resourceCulture);
            }
        }
        
        internal static string IDS_FORCEORDERQUANTITYISNOTAMULTIPLEOFCASESIZE_0 {
            get {
                return ResourceManager.GetString("IDS_FORCEORDERQUANTITYISNOTAMULTIPLEOFCASESIZE_0", resourceCulture);
            }
        }
        
        internal static string IDS_FUNCTION_0_NOTALLOWEDUNLESSAVALUEISPRESENTINFIELD_1 {
            get {
                return ResourceManager.GetString("IDS_FUNCTION_0_NOTALLOWEDUNLESSAVALUEISPRESENTINFIELD_1", resourceCulture);
            }
        }
        
        internal static string IDS_INTERFACEMUSTBEPROVIDEDFORINLINEQUANTITYCHANGES {
            get {
                return ResourceManager.GetString("IDS_INTERFACEMUSTBEPROVIDEDFORINLINEQUANTITYCHANGES", resourceCulture);
            }
        }
        
        internal static string IDS_INVALIDPRIMARYBINFORBIN_0_BINCANNOTBEITSOWNPRIMARYBIN {
            get {
                return ResourceManager.GetString("IDS_INVALIDPRIMARYBINFORBIN_0_BINCANNOTBEITSOWNPRIMARYBIN", resourceCulture);
            }
        }
        
        internal static string IDS_INVENTORY_LABELS {
            get {
                return ResourceManager.GetString("IDS_INVENTORY_LABELS", resourceCulture);
            }
        }
        
        internal static string IDS_ISSUETRANSACTIONHASALREADYBEENPROCESSED {
            get {
                return ResourceManager.GetString("IDS_ISSUETRANSACTIONHASALREADYBEENPROCESSED", resourceCulture);
            }
        }
        
        internal static string IDS_ITEMALREADYUSEDASREWORKED {
            get {
                return ResourceManager.GetString("IDS_ITEMALREADYUSEDASREWORKED", resourceCulture);
            }
        }
        
        internal static string IDS_ITEMISALREADYAREWORKEDITEM {
            get {
                return ResourceManager.GetString("IDS_ITEMISALREADYAREWORKEDITEM", resourceCulture);
            }
        }
        
        internal static string IDS_ITEMISNOTTYPEREWORKABLE {
            get {
                return ResourceManager.GetString("IDS_ITEMISNOTTYPEREWORKABLE", resourceCulture);
            }
        }
        
        internal static string IDS_ITEMNUMBERFORBIN_0_HASBEENCHANGEDALLUSAGEHISTORYFORTHISBINWILLBERESET {
            get {
                return ResourceManager.GetString("IDS_ITEMNUMBERFORBIN_0_HASBEENCHANGEDALLUSAGEHISTORYFORTHISBINWILLBERESET", resourceCulture);
            }
        }
        
        internal static string IDS_ITEMOBJECTVALUEMUSTMATCHCURRENTBIN {
            get {
                return ResourceManager.GetString("IDS_ITEMOBJECTVALUEMUSTMATCHCURRENTBIN", resourceCulture);
            }
        }
        
        internal static string IDS_ITEMS_0_ISNOTTRACKEDBYLOTNUMBER {
            get {
                return ResourceManager.GetString("IDS_ITEMS_0_ISNOTTRACKEDBYLOTNUMBER", resourceCulture);
            }
        }
        
        internal static string IDS_KEYSDELETEDFROMTABLES {
            get {
                return ResourceManager.GetString("IDS_KEYSDELETEDFROMTABLES", resourceCulture);
            }
        }
        
        internal static string IDS_KEYSMERGEDTOSINTABLES {
            get {
                return ResourceManager.GetString("IDS_KEYSMERGEDTOSINTABLES", resourceCulture);
            }
        }
        
        internal static string IDS_KEYSRENAMEDTOSINTABLES {
            get {
                return ResourceManager.GetString("IDS_KEYSRENAMEDTOSINTABLES", resourceCulture);
            }
        }
        
        internal static string IDS_LABORDOUBLEBOOKING {
            get {
                return ResourceManager.GetString("IDS_LABORDOUBLEBOOKING", resourceCulture);
            }
        }
        
        internal static string IDS_LOTNUMBER_0_ALREADYEXISTSFORITEM_1_VALUEMUSTBEUNIQUE {
            get {
                return ResourceManager.GetString("IDS_LOTNUMBER_0_ALREADYEXISTSFORITEM_1_VALUEMUSTBEUNIQUE", resourceCulture);
            }
        }
        
        internal static string IDS_MAINTENANCECRIBNOTSET {
            get {
                return ResourceManager.GetString("IDS_MAINTENANCECRIBNOTSET", resourceCulture);
            }
        }
        
        internal static string IDS_MAXVALUERULE {
            get {
                return ResourceManager.GetString("IDS_MAXVALUERULE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_0_ISALREADYINUSEASTHELOCALIDFOREMPLOYEE_1 {
            get {
                return ResourceManager.GetString("IDS_MSG_0_ISALREADYINUSEASTHELOCALIDFOREMPLOYEE_1", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ASSETREQUIREDONWO {
            get {
                return ResourceManager.GetString("IDS_MSG_ASSETREQUIREDONWO", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ATTRIBUTEREQUIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_ATTRIBUTEREQUIRED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ATTRINVALIDVALUE {
            get {
                return ResourceManager.GetString("IDS_MSG_ATTRINVALIDVALUE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_BADGENUMBER_0_ISALREADYINUSEBYEMPLOYEE_1 {
            get {
                return ResourceManager.GetString("IDS_MSG_BADGENUMBER_0_ISALREADYINUSEBYEMPLOYEE_1", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_BINDOESNOTCONTAINITEM {
            get {
                return ResourceManager.GetString("IDS_MSG_BINDOESNOTCONTAINITEM", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_BININUSECANNOTDELETE {
            get {
                return ResourceManager.GetString("IDS_MSG_BININUSECANNOTDELETE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_BINSTILLHASRESERVATIONACTIVE {
            get {
                return ResourceManager.GetString("IDS_MSG_BINSTILLHASRESERVATIONACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_BINTYPECANNOTBEUSED {
            get {
                return ResourceManager.GetString("IDS_MSG_BINTYPECANNOTBEUSED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CALIBRATIONRECORDLOCKED {
            get {
                return ResourceManager.GetString("IDS_MSG_CALIBRATIONRECORDLOCKED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CANNOTBEOWNPARENT {
            get {
                return ResourceManager.GetString("IDS_MSG_CANNOTBEOWNPARENT", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CANNOTCHANGEPRIMARYBINTYPEORITEM {
            get {
                return ResourceManager.GetString("IDS_MSG_CANNOTCHANGEPRIMARYBINTYPEORITEM", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CANNOTDELETESERIALIDWITHCRIBBIN {
            get {
                return ResourceManager.GetString("IDS_MSG_CANNOTDELETESERIALIDWITHCRIBBIN", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CLEARINGTHEREWORKEDITEMNUMBERMEANS {
            get {
                return ResourceManager.GetString("IDS_MSG_CLEARINGTHEREWORKEDITEMNUMBERMEANS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CLOSECOMMENTREQUIREDONWO {
            get {
                return ResourceManager.GetString("IDS_MSG_CLOSECOMMENTREQUIREDONWO", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CONSIGNMENTMISMATCH {
            get {
                return ResourceManager.GetString("IDS_MSG_CONSIGNMENTMISMATCH", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_COPYINGOFCALIBRATIONDATAISONLYPARTIALLYIMPLEMENTED {
            get {
                return ResourceManager.GetString("IDS_MSG_COPYINGOFCALIBRATIONDATAISONLYPARTIALLYIMPLEMENTED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_CRIBREQUIREDFORRELEASE {
            get {
                return ResourceManager.GetString("IDS_MSG_CRIBREQUIREDFORRELEASE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_DUPITEMFOUND {
            get {
                return ResourceManager.GetString("IDS_MSG_DUPITEMFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_DUPITEMFOUNDBLOCK {
            get {
                return ResourceManager.GetString("IDS_MSG_DUPITEMFOUNDBLOCK", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_DUPLICATEITEMFORSUPPLIER {
            get {
                return ResourceManager.GetString("IDS_MSG_DUPLICATEITEMFORSUPPLIER", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_EMPLOYEEGRANTEDPRIMARYACCESSTOSITE {
            get {
                return ResourceManager.GetString("IDS_MSG_EMPLOYEEGRANTEDPRIMARYACCESSTOSITE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_EMPLOYEEGRANTEDSECONDARYACCESSTOSITE {
            get {
                return ResourceManager.GetString("IDS_MSG_EMPLOYEEGRANTEDSECONDARYACCESSTOSITE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_EMPLOYEEWITHID_0_ISCURRENTLYLOGGEDINANDCANNOTBERENAMED {
            get {
                return ResourceManager.GetString("IDS_MSG_EMPLOYEEWITHID_0_ISCURRENTLYLOGGEDINANDCANNOTBERENAMED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ENDDATESHOUNDBELESSTHAN1CYCLEFROMCURRENTDATE {
            get {
                return ResourceManager.GetString("IDS_MSG_ENDDATESHOUNDBELESSTHAN1CYCLEFROMCURRENTDATE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ENDTIMEMUSTBELATERTHANSTARTTIME {
            get {
                return ResourceManager.GetString("IDS_MSG_ENDTIMEMUSTBELATERTHANSTARTTIME", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_FILEMIGHTNOTEXIST {
            get {
                return ResourceManager.GetString("IDS_MSG_FILEMIGHTNOTEXIST", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INCOMPATIBLEACCESSLEVEL {
            get {
                return ResourceManager.GetString("IDS_MSG_INCOMPATIBLEACCESSLEVEL", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INCOMPATIBLECRIBACCESS {
            get {
                return ResourceManager.GetString("IDS_MSG_INCOMPATIBLECRIBACCESS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INCOMPATIBLESITEACCESS {
            get {
                return ResourceManager.GetString("IDS_MSG_INCOMPATIBLESITEACCESS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INCONSISTENTPOSTATUS {
            get {
                return ResourceManager.GetString("IDS_MSG_INCONSISTENTPOSTATUS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INTERVALREQUIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_INTERVALREQUIRED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALIDEMAILADDRESS {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALIDEMAILADDRESS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALIDTIMEZONE {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALIDTIMEZONE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_INVALIDURL {
            get {
                return ResourceManager.GetString("IDS_MSG_INVALIDURL", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ISSUEEXCEEDSRESERVATION {
            get {
                return ResourceManager.GetString("IDS_MSG_ISSUEEXCEEDSRESERVATION", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ITEM_0_ISNOTAREWORKABLEITEM {
            get {
                return ResourceManager.GetString("IDS_MSG_ITEM_0_ISNOTAREWORKABLEITEM", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ITEM_0_MUSTBESERIALIZEDTHEREARE_1_SERIALIDWHICHEXISTFORTHISITEM {
            get {
                return ResourceManager.GetString("IDS_MSG_ITEM_0_MUSTBESERIALIZEDTHEREARE_1_SERIALIDWHICHEXISTFORTHISITEM", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ITEMTYPEFORITEM_0_CANNOTBECHANGEDFROM_1_TO_2 {
            get {
                return ResourceManager.GetString("IDS_MSG_ITEMTYPEFORITEM_0_CANNOTBECHANGEDFROM_1_TO_2", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_ITEMTYPEFORITEMCANNOTBECHANGEDTONONSERIALIZEDTYPE {
            get {
                return ResourceManager.GetString("IDS_MSG_ITEMTYPEFORITEMCANNOTBECHANGEDTONONSERIALIZEDTYPE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_KEYVALUEDOESNOTEXIST {
            get {
                return ResourceManager.GetString("IDS_MSG_KEYVALUEDOESNOTEXIST", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_KITLOCKED {
            get {
                return ResourceManager.GetString("IDS_MSG_KITLOCKED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_LABORREQUIREDTOCLOSEWO {
            get {
                return ResourceManager.GetString("IDS_MSG_LABORREQUIREDTOCLOSEWO", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_LOCALID_0_ISALREADYINUSEBYEMPLOYEE_1 {
            get {
                return ResourceManager.GetString("IDS_MSG_LOCALID_0_ISALREADYINUSEBYEMPLOYEE_1", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_LOTQUANTITYEXCEEDED {
            get {
                return ResourceManager.GetString("IDS_MSG_LOTQUANTITYEXCEEDED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_NOVALIDSUPPLIERITEMCONTRACT {
            get {
                return ResourceManager.GetString("IDS_MSG_NOVALIDSUPPLIERITEMCONTRACT", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_NOVALIDSUPPLIERITEMCONTRACTPO {
            get {
                return ResourceManager.GetString("IDS_MSG_NOVALIDSUPPLIERITEMCONTRACTPO", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_NOWORKORDERFOUND {
            get {
                return ResourceManager.GetString("IDS_MSG_NOWORKORDERFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_NSECONDARYBINSWILLBECHANGED {
            get {
                return ResourceManager.GetString("IDS_MSG_NSECONDARYBINSWILLBECHANGED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_PERMISSIONREQUIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_PERMISSIONREQUIRED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_POEXCEEDLIMITS {
            get {
                return ResourceManager.GetString("IDS_MSG_POEXCEEDLIMITS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_POEXCEEDLIMITSCHANGE {
            get {
                return ResourceManager.GetString("IDS_MSG_POEXCEEDLIMITSCHANGE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_PRIMARYCRIBBINNOTALLOWED {
            get {
                return ResourceManager.GetString("IDS_MSG_PRIMARYCRIBBINNOTALLOWED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_RECORDINACTIVE {
            get {
                return ResourceManager.GetString("IDS_MSG_RECORDINACTIVE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_RECORDNOTFOUND {
            get {
                return ResourceManager.GetString("IDS_MSG_RECORDNOTFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_RELATEDITEMMUSTBEDIFFERENT {
            get {
                return ResourceManager.GetString("IDS_MSG_RELATEDITEMMUSTBEDIFFERENT", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_RESERVATIONEXCEEDSQTY {
            get {
                return ResourceManager.GetString("IDS_MSG_RESERVATIONEXCEEDSQTY", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_REWORKITEMMUSTBEDIFFERENT {
            get {
                return ResourceManager.GetString("IDS_MSG_REWORKITEMMUSTBEDIFFERENT", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SITEACCESSREQUIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_SITEACCESSREQUIRED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SITECHILDDEPTH {
            get {
                return ResourceManager.GetString("IDS_MSG_SITECHILDDEPTH", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SITEPARENTDEPTH {
            get {
                return ResourceManager.GetString("IDS_MSG_SITEPARENTDEPTH", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_STARTDATESHOULDBEEARLIERTHANCURRENTDATE {
            get {
                return ResourceManager.GetString("IDS_MSG_STARTDATESHOULDBEEARLIERTHANCURRENTDATE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_STRINGREQUIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_STRINGREQUIRED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SUPPLIERITEMREQUIREDWHENNOITEM {
            get {
                return ResourceManager.GetString("IDS_MSG_SUPPLIERITEMREQUIREDWHENNOITEM", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SYSTEMRECORD {
            get {
                return ResourceManager.GetString("IDS_MSG_SYSTEMRECORD", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_SYSTEMRECORDCHANGE {
            get {
                return ResourceManager.GetString("IDS_MSG_SYSTEMRECORDCHANGE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_TABLESFIELDSHASINVALIDDATAN {
            get {
                return ResourceManager.GetString("IDS_MSG_TABLESFIELDSHASINVALIDDATAN", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_TABLESFIELDSHASINVALIDDATAS {
            get {
                return ResourceManager.GetString("IDS_MSG_TABLESFIELDSHASINVALIDDATAS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_TABLESKEYSFIELDSHASINVALIDDATAN {
            get {
                return ResourceManager.GetString("IDS_MSG_TABLESKEYSFIELDSHASINVALIDDATAN", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_TABLESKEYSFIELDSHASINVALIDDATAS {
            get {
                return ResourceManager.GetString("IDS_MSG_TABLESKEYSFIELDSHASINVALIDDATAS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_VALIDPASSWORDCHANGECONFIRMATIONREQUIRED {
            get {
                return ResourceManager.GetString("IDS_MSG_VALIDPASSWORDCHANGECONFIRMATIONREQUIRED", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_VALUEOUTOFRANGEF {
            get {
                return ResourceManager.GetString("IDS_MSG_VALUEOUTOFRANGEF", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_WARNCONSIGNMENTCHANGE {
            get {
                return ResourceManager.GetString("IDS_MSG_WARNCONSIGNMENTCHANGE", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_WARNRELATIONSHIPTYPEMISMATCH {
            get {
                return ResourceManager.GetString("IDS_MSG_WARNRELATIONSHIPTYPEMISMATCH", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_WOHASOPENLABORRECORDS {
            get {
                return ResourceManager.GetString("IDS_MSG_WOHASOPENLABORRECORDS", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_YOUARENOTAUTHORIZEDTOASSIGNACCESSLEVEL {
            get {
                return ResourceManager.GetString("IDS_MSG_YOUARENOTAUTHORIZEDTOASSIGNACCESSLEVEL", resourceCulture);
            }
        }
        
        internal static string IDS_MSG_YOUMAYNOTTRACKUSAGEONANITEMCODEDAUTOSCRAP {
            get {
                return ResourceManager.GetString("IDS_MSG_YOUMAYNOTTRACKUSAGEONANITEMCODEDAUTOSCRAP", resourceCulture);
            }
        }
        
        internal static string IDS_NONE {
            get {
                return ResourceManager.GetString("IDS_NONE", resourceCulture);
            }
        }
        
        internal static string IDS_OFFLINE {
            get {
                return ResourceManager.GetString("IDS_OFFLINE", resourceCulture);
            }
        }
        
        internal static string IDS_OKAY {
            get {
                return ResourceManager.GetString("IDS_OKAY", resourceCulture);
            }
        }
        
        internal static string IDS_ONLINE {
            get {
                return ResourceManager.GetString("IDS_ONLINE", resourceCulture);
            }
        }
        
        internal static string IDS_OTHERPENDINGCHANGESTOBIN_0_MUSTBESAVED {
            get {
                return ResourceManager.GetString("IDS_OTHERPENDINGCHANGESTOBIN_0_MUSTBESAVED", resourceCulture);
            }
        }
        
        internal static string IDS_OVERRIDECRIBCANNOTBESPECIFIEDFOR_0_ASSIGNEDTAG {
            get {
                return ResourceManager.GetString("IDS_OVERRIDECRIBCANNOTBESPECIFIEDFOR_0_ASSIGNEDTAG", resourceCulture);
            }
        }
        
        internal static string IDS_OVERRIDEVENDOR_0_DOESNOTMATCHPREFERREDVENDOR_1_FORCRIB_2 {
            get {
                return ResourceManager.GetString("IDS_OVERRIDEVENDOR_0_DOESNOTMATCHPREFERREDVENDOR_1_FORCRIB_2", resourceCulture);
            }
        }
        
        internal static string IDS_PERMISSION_0_REQUIREDFORCRIBBIN_1 {
            get {
                return ResourceManager.GetString("IDS_PERMISSION_0_REQUIREDFORCRIBBIN_1", resourceCulture);
            }
        }
        
        internal static string IDS_PLEASEENTERAMETERRUNUNITSINTERVAL {
            get {
                return ResourceManager.GetString("IDS_PLEASEENTERAMETERRUNUNITSINTERVAL", resourceCulture);
            }
        }
        
        internal static string IDS_PLEASESPECIFYNEXTDATEWHENUSINGINTERVALONCE {
            get {
                return ResourceManager.GetString("IDS_PLEASESPECIFYNEXTDATEWHENUSINGINTERVALONCE", resourceCulture);
            }
        }
        
        internal static string IDS_PLEASESPECIFYREASONCODEWHENUSINGINTERVAL {
            get {
                return ResourceManager.GetString("IDS_PLEASESPECIFYREASONCODEWHENUSINGINTERVAL", resourceCulture);
            }
        }
        
        internal static string IDS_PODCANNOTBECHANGEDTOSTATUSS {
            get {
                return ResourceManager.GetString("IDS_PODCANNOTBECHANGEDTOSTATUSS", resourceCulture);
            }
        }
        
        internal static string IDS_PRIMARYBINCOULDNOTBEFOUND {
            get {
                return ResourceManager.GetString("IDS_PRIMARYBINCOULDNOTBEFOUND", resourceCulture);
            }
        }
        
        internal static string IDS_PRIMARYBINREQUIRED {
            get {
                return ResourceManager.GetString("IDS_PRIMARYBINREQUIRED", resourceCulture);
            }
        }
        
        internal static string IDS_PURCHASING {
            get {
                return ResourceManager.GetString("IDS_PURCHASING", resourceCulture);
            }
        }
        
        internal static string IDS_READERSNOTREPORTING {
            get {
                return ResourceManager.GetString("IDS_READERSNOTREPORTING", resourceCulture);
            }
        }
        
        internal static string IDS_RECORDOFTYPE_0_WITH_1_KEYVALUE_2_3_ALREADYEXISTSVALUEMUSTBEUNIQUE {
            get {
                return ResourceManager.GetString("IDS_RECORDOFTYPE_0_WITH_1_KEYVALUE_2_3_ALREADYEXISTSVALUEMUSTBEUNIQUE", resourceCulture);
            }
        }
        
        internal static string IDS_RECOVERYMANAGEMENTCANNOTBECHANGEDWHILESCHEDULEDPRICECHANGEISPENDING {
            get {
                return ResourceManager.GetString("IDS_RECOVERYMANAGEMENTCANNOTBECHANGEDWHILESCHEDULEDPRICECHANGEISPENDING", resourceCulture);
            }
        }
        
        internal static string IDS_RECOVERYMANAGEMENTCANNOTBEUSEDWITHFIFOTRACKINGENABLED {
            get {
                return ResourceManager.GetString("IDS_RECOVERYMANAGEMENTCANNOTBEUSEDWITHFIFOTRACKINGENABLED", resourceCulture);
            }
        }
        
        internal static string IDS_RECOVERYMANAGEMENTWILLBEDISABLEDFORBIN_0_1_ITEMSWILLBEREMOVEDFROMBURNQUANTITY {
            get {
                return ResourceManager.GetString("IDS_RECOVERYMANAGEMENTWILLBEDISABLEDFORBIN_0_1_ITEMSWILLBEREMOVEDFROMBURNQUANTITY", resourceCulture);
            }
        }
        
        internal static string IDS_RECOVERYMANAGEMENTWILLBEENABLEDFORBIN_0_1_ITEMSWILLBEADDEDTOBURNQUANTITY {
            get {
                return ResourceManager.GetString("IDS_RECOVERYMANAGEMENTWILLBEENABLEDFORBIN_0_1_ITEMSWILLBEADDEDTOBURNQUANTITY", resourceCulture);
            }
        }
        
        internal static string IDS_RENAME {
            get {
                return ResourceManager.GetString("IDS_RENAME", resourceCulture);
            }
        }
        
        internal static string IDS_REQUESTEDQUANTITYFROMBINEXCEEDS {
            get {
                return ResourceManager.GetString("IDS_REQUESTEDQUANTITYFROMBINEXCEEDS", resourceCulture);
            }
        }
        
        internal static string IDS_RESERVATIONDDELETED {
            get {
                return ResourceManager.GetString("IDS_RESERVATIONDDELETED", resourceCulture);
            }
        }
        
        internal static string IDS_SERIALID_0_ISALREADYASSIGNEDTORFIDTAG_1 {
            get {
                return ResourceManager.GetString("IDS_SERIALID_0_ISALREADYASSIGNEDTORFIDTAG_1", resourceCulture);
            }
        }
        
        internal static string IDS_SERIALIDREQUIREDFORSERIALIZEDITEM_0 {
            get {
                return ResourceManager.GetString("IDS_SERIALIDREQUIREDFORSERIALIZEDITEM_0", resourceCulture);
            }
        }
        
        internal static string IDS_STOCKFROMBINNOTALLOWEDFORBINWITHTYPE_0 {
            get {
                return ResourceManager.GetString("IDS_STOCKFROMBINNOTALLOWEDFORBINWITHTYPE_0", resourceCulture);
            }
        }
        
        internal static string IDS_TAG_0_ISALREADYASSIGNEDTOCRIBBIN_1 {
            get {
                return ResourceManager.GetString("IDS_TAG_0_ISALREADYASSIGNEDTOCRIBBIN_1", resourceCulture);
            }
        }
        
        internal static string IDS_TAG_0_ISALREADYASSIGNEDTOEMPLOYEE_1 {
            get {
                return ResourceManager.GetString("IDS_TAG_0_ISALREADYASSIGNEDTOEMPLOYEE_1", resourceCulture);
            }
        }
        
        internal static string IDS_TAG_0_ISALREADYASSIGNEDTOITEMNUMBER_1 {
            get {
                return ResourceManager.GetString("IDS_TAG_0_ISALREADYASSIGNEDTOITEMNUMBER_1", resourceCulture);
            }
        }
        
        internal static string IDS_TAG_0_ISALREADYASSIGNEDTOSERIAL_1 {
            get {
                return ResourceManager.GetString("IDS_TAG_0_ISALREADYASSIGNEDTOSERIAL_1", resourceCulture);
            }
        }
        
        internal static string IDS_THEQUANTITYOFISLESSTHANTHE {
            get {
                return ResourceManager.GetString("IDS_THEQUANTITYOFISLESSTHANTHE", resourceCulture);
            }
        }
        
        internal static string IDS_THERECOMMENDEDVALUEFOR_0_IS_1_ORGREATER {
            get {
                return ResourceManager.GetString("IDS_THERECOMMENDEDVALUEFOR_0_IS_1_ORGREATER", resourceCulture);
            }
        }
        
        internal static string IDS_THERECOMMENDEDVALUEFOR_0_IS_1_ORLESS {
            get {
                return ResourceManager.GetString("IDS_THERECOMMENDEDVALUEFOR_0_IS_1_ORLESS", resourceCulture);
            }
        }
        
        internal static string IDS_THISBINHASNOITEMNUMBER {
            get {
                return ResourceManager.GetString("IDS_THISBINHASNOITEMNUMBER", resourceCulture);
            }
        }
        
        internal static string IDS_THISISASECONDARYBIN {
            get {
                return ResourceManager.GetString("IDS_THISISASECONDARYBIN", resourceCulture);
            }
        }
        
        internal static string IDS_THISISATEMPORARYBIN {
            get {
                return ResourceManager.GetString("IDS_THISISATEMPORARYBIN", resourceCulture);
            }
        }
        
        internal static string IDS_TRANSACTIONCANCELLED {
            get {
                return ResourceManager.GetString("IDS_TRANSACTIONCANCELLED", resourceCulture);
            }
        }
        
        internal static string IDS_UNKNOWN {
            get {
                return ResourceManager.GetString("IDS_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string IDS_WARN_PRIMARYCRIBBINPROMOTION {
            get {
                return ResourceManager.GetString("IDS_WARN_PRIMARYCRIBBINPROMOTION", resourceCulture);
            }
        }
        
        internal static string IDS_YOUARENOTAUTHORIZEDTOCHANGEWORKORDERSTATUS {
            get {
                return ResourceManager.GetString("IDS_YOUARENOTAUTHORIZEDTOCHANGEWORKORDERSTATUS", resourceCulture);
            }
        }
        
        internal static string IDS_YOUARENOTAUTHORIZEDTOCREATEWOTYPE {
            get {
                return ResourceManager.GetString("IDS_YOUARENOTAUTHORIZEDTOCREATEWOTYPE", resourceCulture);
            }
        }
    }
}

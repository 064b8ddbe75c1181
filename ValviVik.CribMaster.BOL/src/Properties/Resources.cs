/*
 * Holds this layer's English message texts as static read-only properties. Each getter returns a
 * fixed literal, so the class keeps no state and needs no call order. Many texts are composite
 * format strings with numbered placeholders that callers fill through string.Format. Format throws
 * a FormatException when it gets fewer arguments than the highest index plus one.
 */
namespace ValviVik.CribMaster.BOL.Properties
{
    /// <summary>
    /// The messages of this layer that other parts show (English).
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Takes three arguments in order: the bin, the crib that holds it, then the crib asked to
        /// issue it. For example, Format(text, "B1", "C1", "C2") gives "Bin B1 is in crib C1; it
        /// cannot be issued from crib C2."
        /// </summary>
        public static string IDS_BINISCRIBITEMCANNOTBEISSUED { get { return "Bin {0} is in crib {1}; it cannot be issued from crib {2}."; } }

        public static string IDS_BINNOTFOUNDPLEASE { get { return "Bin {0} was not found. Please enter another bin."; } }

        /// <summary>
        /// Takes four arguments: {0} and {1} fill the words after "transfer of", and {2} and {3}
        /// name the source and the destination.
        /// </summary>
        public static string IDS_COMPLETEONESTEPTRANSFEROF { get { return "Complete the one-step transfer of {0} {1} from {2} to {3}?"; } }

        public static string IDS_CREATEANEWREWORKEDBINTO { get { return "Create a new reworked bin to hold the reworked item?"; } }

        public static string IDS_CRIBN { get { return "Crib {0}"; } }

        /// <summary>
        /// The angle brackets are literal text, not markup, and this text takes no argument.
        /// </summary>
        public static string IDS_DEFAULTPRINTERFORREPORT { get { return "<Default printer for report>"; } }

        public static string IDS_IFREPLACEMENTSTOCKISEXPECTED { get { return "If replacement stock is expected, the return is added to the original purchase order. Is replacement stock expected?"; } }

        public static string IDS_INSUFFICIENTSTOCKINBIN { get { return "Insufficient stock in bin {0}."; } }

        public static string IDS_INVALIDEMPLOYEEID { get { return "Invalid employee ID."; } }

        /// <summary>
        /// Takes two counts in order: the items found off site, then the transfers created.
        /// </summary>
        public static string IDS_ITEMSAVAILABLEOFFSITEANDTRANSFERSCREATED { get { return "{0} item(s) are available off site; {1} transfer(s) were created."; } }

        public static string IDS_ITEMWITHSERIALIDALREADY { get { return "The item with serial ID {0} is already on the list."; } }

        public static string IDS_LOOKFORTRANSFERS { get { return "Look for stock in other cribs and create transfers before purchasing?"; } }

        public static string IDS_MARKASSEMBLYCOMPLETE { get { return "Mark assembly {0} complete?"; } }

        public static string IDS_MSG_ACCESSRESTRICTIONS { get { return "Item {0} is restricted for employee {1}."; } }

        /// <summary>
        /// Needs three arguments; the last one names what is missing or still has transfers.
        /// </summary>
        public static string IDS_MSG_ASSEMBLYCOMPONENTSMISSINGCANNOTMARKCOMPLETE { get { return "Assembly {0} (kit type {1}) cannot be marked complete: {2} is missing or still has transfers."; } }

        public static string IDS_MSG_CHANGEUNVERIFIEDKITWITHTRANSFERS { get { return "Kit {0} is in status {1}. Create the transfers anyway?"; } }

        public static string IDS_MSG_CHECKOUTSERIALIDSTATUS { get { return "Serial ID {0} cannot be checked out: its status is {1}."; } }

        public static string IDS_MSG_CONFIRMBINITEMASSIGNMENT { get { return "Assign item {0} to bin {1}?"; } }

        public static string IDS_MSG_CONFIRMSERIALIDCOUNT { get { return "{0} serial ID(s) counted. Save the count?"; } }

        public static string IDS_MSG_CONFIRMSERIALIDREISSUE { get { return "This serial ID is already issued. Reissue it?"; } }

        public static string IDS_MSG_EMPLOYEEIDREQUIRED { get { return "An employee ID is required."; } }

        public static string IDS_MSG_INVALIDSERIALID { get { return "Invalid serial ID {0}."; } }

        public static string IDS_MSG_NOISSUEPERMISSIONFORBIN { get { return "You have no permission to issue from bin {0}."; } }

        public static string IDS_MSG_RESETCOUNTEDSERIALIDLIST { get { return "Clear the list of counted serial IDs?"; } }

        public static string IDS_MSG_RETURNCANNOTINSPECTLOCKEDASSEMBLY { get { return "Assembly {0} is locked and cannot be inspected on return."; } }

        /// <summary>
        /// Takes the same four arguments, in the same order, as the one-step transfer question
        /// above.
        /// </summary>
        public static string IDS_MSG_TRANSFERCOMPLETED { get { return "Transfer of {0} {1} from {2} to {3} completed."; } }

        /// <summary>
        /// Takes five arguments. {0} is the transfer, and {1} to {4} are the four arguments of the
        /// completed-transfer text shifted by one, so passing only four arguments throws.
        /// </summary>
        public static string IDS_MSG_TRANSFERDELETED { get { return "Transfer {0} of {1} {2} from {3} to {4} deleted."; } }

        /// <summary>
        /// Takes the same five arguments, in the same order, as the deleted-transfer text.
        /// </summary>
        public static string IDS_MSG_TRANSFERSCHEDULED { get { return "Transfer {0} of {1} {2} from {3} to {4} scheduled."; } }

        public static string IDS_MSG_TRANSFERSERIALIDCANNOTBECHANGED { get { return "The serial ID of a transfer in transit cannot be changed."; } }

        /// <summary>
        /// The single quotes around {1} are literal characters, so the permission name appears
        /// quoted in the output.
        /// </summary>
        public static string IDS_MSG_TRANSPERMISSIONREQUIRED { get { return "Employee {0} needs the permission '{1}' in crib {2}."; } }

        /// <summary>
        /// A plain word, distinct from the bracketed unknown text further down, so the two give
        /// different output.
        /// </summary>
        public static string IDS_MSG_UNKNOWN { get { return "Unknown"; } }

        public static string IDS_PROPERTIES { get { return "Properties"; } }

        public static string IDS_REWORKBINALREADYEXISTS { get { return "Rework bin {0} of item {1} already exists."; } }

        public static string IDS_SCHEDULETRANSFEROF { get { return "Schedule the transfer of {0} {1} from {2} to {3}?"; } }

        public static string IDS_THEREWORKITEMHASNOTBEENCREATED { get { return "The rework item has not been created."; } }

        public static string IDS_TRANSFERSCREATED { get { return "{0} transfer(s) created."; } }

        public static string IDS_UNKNOWN { get { return "<Unknown>"; } }

        public static string IDS_WARNINGTHISBINMAYALREADYBEAREWORKBIN { get { return "Warning: this bin may already be a rework bin."; } }
    }
}

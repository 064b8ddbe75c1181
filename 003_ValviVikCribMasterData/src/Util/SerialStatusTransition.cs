/*
 * Defines which moves between gauge serial statuses are permitted, as a static table, plus a
 * second table whose entries each go from a status to itself and carry that status's own flags.
 * Each entry pairs a from and to status with a combined flags value and an access string that may
 * hold a "<type>" placeholder. GetStatusTransition scans the move table for a from/to pair and
 * filters by requested flags. GetNullStatusTransition and StatusAllowsCribBin instead index the
 * per-status table directly by the status's integer value. Clock helpers reduce any flags value to
 * its StartClock and StopClock bits, and both tables are built once with the class and handed back
 * by reference.
 */
using System;

namespace ValviVik.CribMaster.Data.Util {
    /// <summary>
    /// Each instance records one status move: the status it starts from, the status it ends in, the
    /// flags that govern it and an access string. The two static tables at the bottom of the class
    /// build the instances that the lookup methods return to callers.
    /// </summary>
    public class SerialStatusTransition {
        /// <summary>
        /// Status a serial is in before the move; GetStatusTransition matches on it together with
        /// ToStatus, so both must agree for an entry to be chosen.
        /// </summary>
        public GaugeStatuses FromStatus;
        /// <summary>
        /// Status after the move. In SerialStatusNullTrans it equals FromStatus for every entry,
        /// since those entries describe remaining in one status rather than leaving it.
        /// </summary>
        public GaugeStatuses ToStatus;
        /// <summary>
        /// Bitwise combination of SerialStatusTransitionFlags values. IsFlagSet, GetClockFlags and
        /// the flags filter in GetStatusTransition all read it by masking, so an entry can carry
        /// any mix, such as Gauge | Serial | Privileged | StartClock on the CheckedIn to CheckedOut
        /// move.
        /// </summary>
        public SerialStatusTransitionFlags Flags;
        /// <summary>
        /// Access text, empty in the move table apart from one entry and null in most per-status
        /// entries. A non-empty value can hold the "&lt;type&gt;" placeholder, as in
        /// "&lt;type&gt;:Remove From Service", which HasAccess replaces with a gauge type name.
        /// </summary>
        public string Access;

        /// <summary>
        /// Stores the arguments exactly as passed, with no checks: access may be null or empty, and
        /// flags may be any combination including Null, as the Unusable per-status entry uses.
        /// </summary>
        public SerialStatusTransition(
            GaugeStatuses fromStatus,
            GaugeStatuses toStatus,
            SerialStatusTransitionFlags flags,
            string access
        ) {
            this.FromStatus = fromStatus;
            this.ToStatus = toStatus;
            this.Flags = flags;
            // Access is kept even when null; HasAccess tests it with IsNullOrEmpty before doing
            // anything with it, so null and empty behave the same there.
            this.Access = access;
        }
        /// <summary>
        /// True when Flags shares a bit with Privileged. For example, the CheckedIn to CheckedOut
        /// entry reports true, while the Unassigned to Inactive entry, flagged Gauge only, reports
        /// false.
        /// </summary>
        public bool IsPrivileged { get { return IsFlagSet(SerialStatusTransitionFlags.Privileged); } }

        /// <summary>
        /// Tests for overlap, not equality. With a combined argument such as StartClock |
        /// StopClock, the result is true when either bit is present in Flags, not only when both
        /// are.
        /// </summary>
        public bool IsFlagSet(SerialStatusTransitionFlags flag) {
            return ((Flags & flag) != 0);
        }
        /// <summary>
        /// Instance form of the static GetClockFlags, applied to this entry's own Flags so callers
        /// holding an entry need not pass its flags back in.
        /// </summary>
        public SerialStatusTransitionFlags GetClockFlags() {
            return GetClockFlags(this.Flags);
        }

        /// <summary>
        /// Instance form of the static IsClockFlagSet, applied to this entry's own Flags.
        /// </summary>
        public bool IsClockFlagSet() {
            return IsClockFlagSet(this.Flags);
        }

        /// <summary>
        /// Keeps only the StartClock and StopClock bits of the argument and clears the rest. For
        /// the CheckedOut to CheckedIn entry, Gauge | Serial | Privileged | NoBinChange | StopClock
        /// reduces to StopClock; for Assembled to AssemblyCheckout it reduces to StartClock.
        /// </summary>
        public static SerialStatusTransitionFlags GetClockFlags(SerialStatusTransitionFlags flag) {
            // The two clock bits are combined into one mask first, so a value carrying both passes
            // both through together rather than only one.
            return (SerialStatusTransitionFlags.StartClock | SerialStatusTransitionFlags.StopClock) & flag;
        }

        /// <summary>
        /// Reports whether a flags value carries any clock instruction, by masking it with
        /// GetClockFlags and comparing the remainder with Null.
        /// </summary>
        public static bool IsClockFlagSet(SerialStatusTransitionFlags flags) {
            // Comparing the whole masked value against Null, rather than testing a single bit,
            // means StartClock alone, StopClock alone or both together all give true.
            return (GetClockFlags(flags) != SerialStatusTransitionFlags.Null);
        }

        /// <summary>
        /// Marked obsolete, so compiling any call to this method produces a warning.
        /// </summary>
        [Obsolete]
        public bool HasAccess(int crib, string gaugeType) {
            bool ret;

            ret = false;
            // A null or empty Access, which nearly every table entry has, skips the placeholder
            // step entirely.
            if (!String.IsNullOrEmpty(this.Access)) {
                String access;

                // Works on a local copy of the reference; string.Replace returns a new string, so
                // the Access field itself is left unchanged by the substitution.
                access = this.Access;
                // A non-empty gauge type replaces every occurrence of "<type>"; for example
                // "<type>:Remove From Service" with gaugeType "Caliper" becomes "Caliper:Remove
                // From Service".
                if (!String.IsNullOrEmpty(gaugeType)) {
                    access = access.Replace("<type>", gaugeType);
                } else {
                    // A null or empty gauge type falls back to the word Gauge, turning
                    // "<type>:Remove From Service" into "Gauge:Remove From Service".
                    access = access.Replace("<type>", "Gauge");
                }
            }
            return ret;
        }

        /// <summary>
        /// Enum overload: casts the status to its integer value and forwards to the int overload,
        /// which does the table lookup and carries its range rule.
        /// </summary>
        public static bool StatusAllowsCribBin(GaugeStatuses nStatus) {
            return StatusAllowsCribBin((int)nStatus);
        }

        /// <summary>
        /// Answers from the per-status table: a status allows a crib bin unless its
        /// SerialStatusNullTrans entry carries Remove. The Lost entry carries Remove |
        /// RetainEmployee, so Lost gives false; CheckedIn, flagged BinRequired | StopClock, gives
        /// true.
        /// </summary>
        public static bool StatusAllowsCribBin(int nStatus) {
            // nStatus is used directly as an array index, so a value below zero or above 12 throws
            // IndexOutOfRangeException rather than returning false.
            return (!SerialStatusNullTrans[nStatus].IsFlagSet(SerialStatusTransitionFlags.Remove));
        }

        /// <summary>
        /// Returns the per-status entry for remaining in the given status, found by the status's
        /// integer value. The object is the shared table element, so a change to its public fields
        /// is seen by every later lookup.
        /// </summary>
        public static SerialStatusTransition GetNullStatusTransition(GaugeStatuses status) {
            // Relies on the array order matching the enum's integer values: the element at
            // position n must be the one whose FromStatus is status n. Reordering either the enum
            // or the array pairs statuses with the wrong flags without any error, and an
            // out-of-range value throws IndexOutOfRangeException.
            return SerialStatusNullTrans[(int)status];
        }

        /// <summary>
        /// Finds the move from one status to another in SerialStatusTrans, taking plain integers
        /// and optionally requiring certain flags. Returns the table entry, or null when the pair
        /// is not listed or its entry lacks a requested flag.
        /// </summary>
        public static SerialStatusTransition GetStatusTransition(int fromStatus, int toStatus, int flags) {
            // Typed copies of the integer arguments, so the comparisons in the loop are enum to
            // enum.
            GaugeStatuses from;
            GaugeStatuses to;
            SerialStatusTransitionFlags aflags;

            // Casting an int to an enum does not check that the value is a defined member, so an
            // undefined status number simply matches no entry and the method returns null.
            from = (GaugeStatuses)fromStatus;
            to = (GaugeStatuses)toStatus;
            // flags acts as a requirement mask: passing Null asks for the move whatever its flags,
            // while any other value demands that each of its bits be present on the entry.
            aflags = (SerialStatusTransitionFlags)flags;
            // Scans the table in declaration order, so the first entry listed for a pair decides
            // the outcome.
            foreach (SerialStatusTransition statrans in SerialStatusTrans) {
                // Both statuses must match. Opposite directions are separate entries, e.g.
                // CheckedIn to CheckedOut and CheckedOut to CheckedIn are listed apart with
                // different flags.
                if (statrans.FromStatus == from && statrans.ToStatus == to) {
                    // && binds tighter than ||, so this reads: no requirement, or a non-zero
                    // requirement whose every bit is in the entry. Asking for Privileged on
                    // CheckedIn to CheckedOut passes because the entry has it; asking for
                    // BinRequired on the same pair fails because it does not. Asking for
                    // Privileged | BinRequired also fails, since all requested bits must be
                    // present, not just one.
                    if (aflags == SerialStatusTransitionFlags.Null || aflags != 0 && (aflags & statrans.Flags) == aflags) {
                        // Hands back the shared table object itself; its fields are public, so a
                        // caller that changes them alters the table for every later lookup.
                        return statrans;
                    }
                    // Stops after the first from/to match even when the flags test failed, so a
                    // flags mismatch returns null without looking at any later entry for the same
                    // pair.
                    break;
                }
            }
            // Reached when no entry has this from/to pair, for example OutOfService to CheckedIn,
            // since OutOfService appears as a source only for InCalibration. Also reached when the
            // first matching entry lacked a required flag; callers must handle null either way.
            return null;
        }

        /// <summary>
        /// Table of permitted status moves, grouped by source status. Each entry's flags say what
        /// the move involves, such as BinRequired, Remove, Privileged, ParentRequired,
        /// CheckCalibration, RetainParent or a clock bit, and other code reads them through
        /// IsFlagSet. A pair that does not appear is not a move GetStatusTransition will return.
        /// Access is empty on every entry except OutOfService to InCalibration, which carries
        /// "&lt;type&gt;:Remove From Service". Because the lookup stops at the first matching pair,
        /// a second entry added for an existing pair would never be reached.
        /// </summary>
        public static SerialStatusTransition[] SerialStatusTrans = {
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.Inactive,      //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.NoConfirm | SerialStatusTransitionFlags.CheckCalibration | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.Assembled,              //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),           //use the Certify Gauges screen
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.OffSite,                //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.InRepair,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unassigned,    //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.Unassigned,             //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.CheckedOut,             //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.StartClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.Inactive,               //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.Assembled,              //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.CheckCalibration,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.OffSite,                //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.InRepair,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedIn,     //fromStatus
                GaugeStatuses.AssemblyCheckout,       //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.ParentRequired | SerialStatusTransitionFlags.CheckCalibration | SerialStatusTransitionFlags.StartClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedOut,    //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.NoBinChange | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedOut,    //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedOut,    //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedOut,    //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.CheckedOut,    //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.NoBinChange | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.Unassigned,             //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.CheckedOut,             //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.StartClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.CheckCalibration,
                ""), //a heat treat assembly may be checked in incomplete
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.OffSite,                //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.InRepair,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Inactive,      //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.OutOfService,  //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge,
                "<type>:Remove From Service"),
            new SerialStatusTransition(
                GaugeStatuses.Scrapped,      //fromStatus
                GaugeStatuses.Unassigned,             //ToStatus
                SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Scrapped,      //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Assembled,     //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ReplenishParent | SerialStatusTransitionFlags.CheckCalibration,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Assembled,     //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Assembled,     //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.RetainParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Assembled,     //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.ReplenishParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Assembled,     //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ReplenishParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Assembled,     //fromStatus
                GaugeStatuses.InRepair,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.RetainParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Assembled,     //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.RetainParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Assembled,     //fromStatus
                GaugeStatuses.AssemblyCheckout,       //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.StartClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.Inactive,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.ExcludeIfParent | SerialStatusTransitionFlags.CheckCalibration,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ExcludeIfParent | SerialStatusTransitionFlags.CheckCalibration,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.CheckedOut,             //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ExcludeIfParent | SerialStatusTransitionFlags.CheckCalibration | SerialStatusTransitionFlags.StartClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.ReplenishParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ExcludeIfParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.Assembled,              //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.ParentRequired | SerialStatusTransitionFlags.CheckCalibration,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.OffSite,                //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ExcludeIfParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.InRepair,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ExcludeIfParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InCalibration, //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ExcludeIfParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.Unassigned,             //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.Inactive,               //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.CheckCalibration | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.OffSite,                //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.InRepair,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Lost,          //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.OffSite,       //fromStatus
                GaugeStatuses.Unassigned,             //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.OffSite,       //fromStatus
                GaugeStatuses.Inactive,               //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.OffSite,       //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.OffSite,       //fromStatus
                GaugeStatuses.OutOfService,             //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.OffSite,       //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.OffSite,       //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.OffSite,       //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.Assembled,              //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ParentRequired,
                ""), //a heat treat assembly was checkedIn unassembled and repaired
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.Unassigned,             //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.Inactive,               //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.CheckCalibration,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.InRepair,      //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.Unassigned,             //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.Inactive,               //ToStatus
                SerialStatusTransitionFlags.Gauge,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.CheckCalibration | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.OffSite,                //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.InRepair,               //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.Unusable,      //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.AssemblyCheckout,       //fromStatus
                GaugeStatuses.Assembled,              //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.RetainParent | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.AssemblyCheckout,       //fromStatus
                GaugeStatuses.CheckedIn,              //ToStatus
                SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ReplenishParent | SerialStatusTransitionFlags.CheckCalibration | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.AssemblyCheckout,       //fromStatus
                GaugeStatuses.Scrapped,               //ToStatus
                SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.Privileged,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.AssemblyCheckout,       //fromStatus
                GaugeStatuses.InCalibration,          //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.RetainParent | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.AssemblyCheckout,       //fromStatus
                GaugeStatuses.OutOfService,           //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.ReplenishParent | SerialStatusTransitionFlags.StopClock,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.AssemblyCheckout,       //fromStatus
                GaugeStatuses.Lost,                   //ToStatus
                SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.ReplenishParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.AssemblyCheckout,       //fromStatus
                GaugeStatuses.InRepair,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.RetainParent,
                ""),
            new SerialStatusTransition(
                GaugeStatuses.AssemblyCheckout,       //fromStatus
                GaugeStatuses.Unusable,               //ToStatus
                SerialStatusTransitionFlags.Gauge | SerialStatusTransitionFlags.Serial | SerialStatusTransitionFlags.RetainParent | SerialStatusTransitionFlags.StopClock,
                ""),
        };

        /// <summary>
        /// Per-status table, thirteen entries each going from a status to itself, in the order
        /// Unassigned through AssemblyCheckout given by the trailing comments. It is indexed by the
        /// status's integer value, never searched, so a new status needs its entry at the position
        /// matching its enum value. Remove here decides StatusAllowsCribBin, and the clock bits
        /// here can be read through the same helpers as move entries. Access is set only for
        /// OutOfService, Scrapped and InCalibration; the other entries leave it null.
        /// </summary>
        public static SerialStatusTransition[] SerialStatusNullTrans = {
            new SerialStatusTransition( //Unassigned
                    GaugeStatuses.Unassigned,    //fromStatus
                    GaugeStatuses.Unassigned,    //ToStatus
                    SerialStatusTransitionFlags.Remove,
                    null),
            new SerialStatusTransition( //CheckedIn
                    GaugeStatuses.CheckedIn,    //fromStatus
                    GaugeStatuses.CheckedIn,    //ToStatus
                    SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.StopClock,
                    null),
            new SerialStatusTransition( //CheckedOut
                    GaugeStatuses.CheckedOut,    //fromStatus
                    GaugeStatuses.CheckedOut,    //ToStatus
                    SerialStatusTransitionFlags.BinRequired | SerialStatusTransitionFlags.NoBinChange | SerialStatusTransitionFlags.StartClock | SerialStatusTransitionFlags.RetainEmployee,
                    null),
            new SerialStatusTransition( //Inactive
                    GaugeStatuses.Inactive,    //fromStatus
                    GaugeStatuses.Inactive,    //ToStatus
                    SerialStatusTransitionFlags.StopClock,
                    null),
            new SerialStatusTransition( //OutOfService
                    GaugeStatuses.OutOfService,    //fromStatus
                    GaugeStatuses.OutOfService,    //ToStatus
                    SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.StopClock,
                    "<type>:Remove From Service"),
            new SerialStatusTransition( //Scrapped
                    GaugeStatuses.Scrapped,    //fromStatus
                    GaugeStatuses.Scrapped,    //ToStatus
                    SerialStatusTransitionFlags.Remove,
                    "Transaction:Scrap Items"),
            new SerialStatusTransition( //Assembled
                    GaugeStatuses.Assembled,    //fromStatus
                    GaugeStatuses.Assembled,    //ToStatus
                    SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.RetainParent,
                    null),
            new SerialStatusTransition( //InCalibration
                    GaugeStatuses.InCalibration,    //fromStatus
                    GaugeStatuses.InCalibration,    //ToStatus
                    SerialStatusTransitionFlags.RetainParent | SerialStatusTransitionFlags.StopClock | SerialStatusTransitionFlags.RetainEmployee,
                    "Transaction:Certify Gauges"),
            new SerialStatusTransition( //Lost
                    GaugeStatuses.Lost,    //fromStatus
                    GaugeStatuses.Lost,    //ToStatus
                    SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.RetainEmployee,
                    null),
            new SerialStatusTransition( //OffSite
                    GaugeStatuses.OffSite,    //fromStatus
                    GaugeStatuses.OffSite,    //ToStatus
                    SerialStatusTransitionFlags.Remove,
                    null),
            new SerialStatusTransition( //InRepair
                    GaugeStatuses.InRepair,    //fromStatus
                    GaugeStatuses.InRepair,    //ToStatus
                    SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.RetainParent | SerialStatusTransitionFlags.StopClock,
                    null),
            new SerialStatusTransition( //Unusable
                    GaugeStatuses.Unusable,    //fromStatus
                    GaugeStatuses.Unusable,    //ToStatus
                    SerialStatusTransitionFlags.Null,
                    null),
            new SerialStatusTransition( //AssemblyCheckout
                    GaugeStatuses.AssemblyCheckout,    //fromStatus
                    GaugeStatuses.AssemblyCheckout,    //ToStatus
                    SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.RetainParent | SerialStatusTransitionFlags.RetainEmployee,
                    null) };
    }
}

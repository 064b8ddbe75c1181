
/*
 * Builds an XML description of chosen machines and replenishment frequencies by appending one
 * Machine element per recognised machine code to the root element the caller passes in. For each
 * machine, every recognised frequency code in repfreq becomes a Replenishment element with exactly
 * three ReplenishmentData rows, fed in turn by temp[0], temp[1] and temp[2]. Each row pairs a
 * quantity property, picked by machine and frequency, with that item's Title. The method changes
 * xroot in place and returns the last Machine element it built, or the xrow argument unchanged
 * when it builds none. It reads and writes nothing beyond its arguments.
 */
using System;
using System.Collections.Generic;
using Csla.Validation;
using System.Web;
using System.Web.Mvc;
using PrireZa.ImportManager;
using PrireZa.ImportManager.Data;
using CMWeb.Models;
using PrireZa.Web.Base;
using Csla;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.Web.Mvc;
using ClosedXML.Excel;
using CMWeb.Areas.ItemAnalyzer.Models;
using System.Xml.Linq;

namespace CMWeb.Areas.ItemAnalyzer.Controllers
{
    public partial class OpportunityController : PropertyBasePageController<OpportunityController, Opportunity>, ICMModel
    {
        /// <summary>
        /// Machine codes map as "0" to Prostock(s), "1" to ToolBox, "2" to WeighStation, and both
        /// "3" and "4" to ProLock. Frequency codes "0" to "5" map to Bi-Weekly, Weekly, 2X, 3X, 4X
        /// and 5X Weekly. Any other code in either array is skipped without an error. When a
        /// Machine element gets a Replenishment, temp must hold at least three items. Indices 0 to
        /// 2 are read directly, and the List indexer throws ArgumentOutOfRangeException past Count.
        /// Items after index 2 are never read.
        /// </summary>
        private static XElement GenerateMachineXml(bool hideProLock, string[] repfreq, string[] machines,
            List<CalcItemModel> temp, XElement xroot,
            XElement xrow)
        {
            // Declared once at method scope so every machine case can reuse them. Each machine
            // case assigns xratt before it is read, and each frequency case assigns xreplen and
            // xreplen_att, so no value carries over from one machine or frequency to the next.
            XAttribute xratt;
            // Holds the Replenishment element for the current frequency. It can be reassigned
            // freely after being added to xrow, because the added element stays in xrow's children
            // and overwriting the variable does not detach it.
            XElement xreplen;
            // The Type text for each frequency code is the same literal under all four machine
            // kinds, so a consumer can line up Replenishment elements across machines by their
            // Type value.
            XAttribute xreplen_att;

            // A null machines array skips all work: xroot is left as it was and the caller's xrow
            // is returned. An empty array has the same effect, because the foreach body never
            // runs.
            if (machines != null)
            {
                // Machines are handled in array order, so Machine elements land under xroot in
                // that order. A duplicated code adds a second, separate element rather than
                // merging with the first. Example: machines {"1", "0"} appends ToolBox and then
                // Prostock(s), and the Prostock(s) element is returned.
                foreach (string machine in machines)
                {
                    // A C# switch on a string uses ordinal equality, so values like " 0", "00" or
                    // "O" match no case. Such a code produces no element and leaves the pending
                    // return value as it was.
                    switch (machine)
                    {
                        // Prostock(s) reads the PS-prefixed bin counts from all three temp items,
                        // so every one of its rows carries a quantity.
                        case "0":
                            // xrow is a by-value parameter, so reassigning it here does not change
                            // the caller's variable; the caller sees the new element only through
                            // xroot or the return value. A fresh XElement is made for each machine
                            // occurrence, so xroot never receives one node twice. LINQ to XML
                            // would clone a node that already has a parent when it is added again.
                            xrow = new XElement("Machine");
                            // The Name attribute is created here but attached only after the
                            // frequency loop. LINQ to XML keeps attributes apart from child nodes,
                            // so the attribute still serialises in the start tag no matter when it
                            // is added.
                            xratt = new XAttribute("Name", "Prostock(s)");

                            // Frequencies are handled in repfreq order, and a repeated code yields
                            // a repeated Replenishment. If repfreq holds no recognised code, the
                            // Machine element is still appended, carrying only its Name attribute.
                            // repfreq must not be null here: foreach over a null array throws
                            // NullReferenceException.
                            foreach (string rep in repfreq)
                            {
                                // Every case of this switch builds the same shape: one
                                // Replenishment with a Type attribute and three ReplenishmentData
                                // children. Only the Type text and the property read for Value
                                // change from case to case.
                                switch (rep)
                                {
                                    // Bi-Weekly is code "0" and reads the BiWeekly property. In C#
                                    // the first case section is also where the locals shared by
                                    // this switch block are declared.
                                    case "0":
                                        // Each case creates its own Replenishment, so two
                                        // frequencies never share an element even when their Type
                                        // texts come out equal.
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "Bi-Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        // A local declared in a case section is in scope for the
                                        // whole switch block from its declaration onward. That is
                                        // why the later cases of this inner switch assign
                                        // xrepldata and its siblings without redeclaring them.
                                        // Braces around this case, or moving these declarations
                                        // into a later case, would stop the other cases from
                                        // compiling. Definite assignment still holds, because each
                                        // case assigns these variables before reading them.
                                        XElement xrepldata = new XElement("ReplenishmentData");
                                        // XAttribute converts the object value to text itself,
                                        // using invariant XmlConvert formatting for the standard
                                        // numeric and date types. It throws ArgumentNullException
                                        // if the value is null.
                                        XAttribute xrepldata_value = new XAttribute("Value", temp[0].PSBiWeeklyBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        // Description is the item's Title on every row, so a row
                                        // is identified only by its position and Title. A null
                                        // Title makes the XAttribute constructor throw, just as a
                                        // null Value would.
                                        XAttribute xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        // The second row always comes from temp[1]. Row position
                                        // under Replenishment equals the temp index, so a consumer
                                        // can read the rows in document order and map them back to
                                        // items 0, 1 and 2.
                                        XElement xrepldata2 = new XElement("ReplenishmentData");
                                        XAttribute xrepldata2_value = new XAttribute("Value", temp[1].PSBiWeeklyBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        XAttribute xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        // The third and last row comes from temp[2]. The three
                                        // rows are written out one by one rather than looped over
                                        // temp, so the output always has exactly three rows
                                        // whatever temp's Count is.
                                        XElement xrepldata3 = new XElement("ReplenishmentData");
                                        XAttribute xrepldata3_value = new XAttribute("Value", temp[2].PSBiWeeklyBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        XAttribute xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        // The Replenishment is attached once its rows are filled.
                                        // Attaching it earlier would give the same tree, because
                                        // Add keeps a reference to a node that has no parent.
                                        xrow.Add(xreplen);

                                        // This break ends only the inner frequency switch. Control
                                        // returns to the frequency foreach, not to the machine
                                        // loop.
                                        break;
                                    // Weekly, code "1", reads the Weekly property. The xrepldata
                                    // variables used below are the ones declared in case "0" of
                                    // this same switch block, now reassigned.
                                    case "1":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        // Reassigning xrepldata here replaces only the variable.
                                        // The Bi-Weekly row added earlier in this call stays in
                                        // its own Replenishment element.
                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].PSWeeklyBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PSWeeklyBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PSWeeklyBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    // Code "2" is labelled 2X Weekly and reads the Weekly2x
                                    // property. For codes "2" to "5" the multiplier in the Type
                                    // text equals the digit in the property name.
                                    case "2":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "2X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].PSWeekly2xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PSWeekly2xBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PSWeekly2xBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    // Code "3" gives 3X Weekly. The code digit equals the
                                    // multiplier only from "2" up; "0" and "1" stand for Bi-Weekly
                                    // and Weekly.
                                    case "3":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "3X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].PSWeekly3xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PSWeekly3xBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PSWeekly3xBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    // Worked example: a Prostock(s) machine with repfreq {"4"}
                                    // gives one Replenishment with Type 4X Weekly Replenishment.
                                    // Its three rows hold temp[0], temp[1] and
                                    // temp[2].PSWeekly4xBinsNeeded with the matching Titles.
                                    case "4":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "4X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].PSWeekly4xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PSWeekly4xBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PSWeekly4xBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    // 5X Weekly is the highest frequency handled. A code of "6" or
                                    // above falls through the switch with no element and no error,
                                    // and the Machine element is still completed below.
                                    case "5":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "5X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].PSWeekly5xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PSWeekly5xBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PSWeekly5xBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);
                                        break;
                                }
                            }
                            // XElement.Add would throw if the element already had an attribute
                            // named Name. That cannot happen here, because xrow was just created
                            // and gets its Name exactly once.
                            xrow.Add(xratt);
                            // The machine goes after any children xroot already has. Calling the
                            // method twice on one root therefore adds a second set of Machine
                            // elements rather than replacing the first.
                            xroot.Add(xrow);
                            // This break leaves the machine switch, and the machine foreach moves
                            // on to the next code. xrow keeps pointing at the element just
                            // appended, which is how the final return yields the last machine
                            // built.
                            break;
                        // ToolBox, code "1", reads TB-prefixed properties counted in coils rather
                        // than bins. Its layout otherwise matches Prostock(s) row for row, and all
                        // three rows carry a quantity.
                        case "1":
                            xrow = new XElement("Machine");
                            // The Name literal is the only text that tells machine kinds apart in
                            // the output. Code "1" always renders as ToolBox, whatever position it
                            // held in machines.
                            xratt = new XAttribute("Name", "ToolBox");

                            // This frequency loop runs over the same repfreq array as the
                            // Prostock(s) one. Every machine kind therefore lists the same Type
                            // values in the same order, apart from ProLock when it is hidden.
                            foreach (string rep in repfreq)
                            {
                                switch (rep)
                                {
                                    // Bi-Weekly for ToolBox opens a new inner switch block, a
                                    // sibling scope of the Prostock(s) block. That is why the same
                                    // local names can be declared again in its first case.
                                    case "0":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "Bi-Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        XElement xrepldata = new XElement("ReplenishmentData");
                                        // Example: machines {"1"} with repfreq {"0"} gives
                                        // ToolBox, then a Replenishment with Type Bi-Weekly
                                        // Replenishment, then three rows whose Values are
                                        // TBBiWeeklyCoilsNeeded from temp[0], temp[1] and temp[2].
                                        XAttribute xrepldata_value = new XAttribute("Value", temp[0].TBBiWeeklyCoilsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        XAttribute xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        XElement xrepldata2 = new XElement("ReplenishmentData");
                                        XAttribute xrepldata2_value = new XAttribute("Value", temp[1].TBBiWeeklyCoilsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        XAttribute xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        XElement xrepldata3 = new XElement("ReplenishmentData");
                                        XAttribute xrepldata3_value = new XAttribute("Value", temp[2].TBBiWeeklyCoilsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        XAttribute xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    // Weekly for ToolBox, code "1". Overwriting xreplen here
                                    // leaves the Bi-Weekly Replenishment already attached to xrow
                                    // in place.
                                    case "1":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].TBWeeklyCoilsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].TBWeeklyCoilsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].TBWeeklyCoilsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    // Only the property read differs among these frequency cases.
                                    // Changing a Type literal in one machine kind alone would make
                                    // the same frequency code render with different text under
                                    // different machines.
                                    case "2":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "2X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].TBWeekly2xCoilsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].TBWeekly2xCoilsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].TBWeekly2xCoilsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    // 3X Weekly for ToolBox reads the Weekly3x coil count. The row
                                    // order stays temp[0], temp[1], temp[2], as in every other
                                    // case.
                                    case "3":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "3X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].TBWeekly3xCoilsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].TBWeekly3xCoilsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].TBWeekly3xCoilsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "4":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "4X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].TBWeekly4xCoilsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].TBWeekly4xCoilsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].TBWeekly4xCoilsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    // This is the last frequency case for ToolBox. Once it breaks,
                                    // the foreach takes the next code from repfreq, and when none
                                    // remain the element is finished below.
                                    case "5":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "5X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].TBWeekly5xCoilsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].TBWeekly5xCoilsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].TBWeekly5xCoilsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);
                                        break;
                                } 
                            }
                            // Name is attached after the children, exactly as for Prostock(s), so
                            // every Machine element has the same structure whatever its kind.
                            xrow.Add(xratt);
                            // Appended in the same way as the other kinds. With machines {"0",
                            // "1"}, Prostock(s) is the first child added and ToolBox the second.
                            xroot.Add(xrow);

                            break;
                        // WeighStation, code "2", has a quantity only in its first row. Rows two
                        // and three get an empty Value but still carry the Titles of temp[1] and
                        // temp[2], keeping the three-row shape every machine shares.
                        case "2":
                            xrow = new XElement("Machine");
                            // The WeighStation name is fixed, and every WeighStation element has
                            // the same first-row-only pattern for whatever frequencies repfreq
                            // lists.
                            xratt = new XAttribute("Name", "WeighStation");

                            foreach (string rep in repfreq)
                            {
                                switch (rep)
                                {
                                    case "0":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "Bi-Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        XElement xrepldata = new XElement("ReplenishmentData");
                                        // Only temp[0] supplies a WeighStation quantity, read from
                                        // WSBiWeeklyBinsNeeded. No WS-prefixed property is read
                                        // from the other two items.
                                        XAttribute xrepldata_value = new XAttribute("Value", temp[0].WSBiWeeklyBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        XAttribute xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        XElement xrepldata2 = new XElement("ReplenishmentData");
                                        // An empty string is accepted by XAttribute, so this row
                                        // serialises with a Value attribute holding empty text
                                        // rather than leaving the attribute out. A consumer that
                                        // parses Value as a number must allow for this case.
                                        XAttribute xrepldata2_value = new XAttribute("Value", string.Empty);
                                        xrepldata2.Add(xrepldata2_value);
                                        // temp[1] is still indexed here to get its Title.
                                        // WeighStation therefore needs at least three items in
                                        // temp too, even though only the first gives a quantity.
                                        XAttribute xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        XElement xrepldata3 = new XElement("ReplenishmentData");
                                        // temp[2] likewise contributes only its Title. A null
                                        // Title here throws from the XAttribute constructor, as it
                                        // does for the other machines.
                                        XAttribute xrepldata3_value = new XAttribute("Value", string.Empty);
                                        xrepldata3.Add(xrepldata3_value);
                                        XAttribute xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        // The Replenishment is attached with its single quantity
                                        // and two Title-only rows, matching the Prostock(s) layout
                                        // so row positions line up across machines.
                                        xrow.Add(xreplen);

                                        break;
                                    case "1":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        // Weekly for WeighStation reads WSWeeklyBinsNeeded from
                                        // temp[0] alone. The empty-value rows that follow are
                                        // rebuilt for each frequency, not shared.
                                        xrepldata_value = new XAttribute("Value", temp[0].WSWeeklyBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", string.Empty);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", string.Empty);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "2":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "2X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        // For 2X Weekly, WSWeekly2xBinsNeeded is the only quantity
                                        // read. The second and third rows again get empty text.
                                        xrepldata_value = new XAttribute("Value", temp[0].WSWeekly2xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", string.Empty);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", string.Empty);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "3":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "3X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        // The 3X case keeps the first-row-only pattern. Reading a
                                        // quantity from temp[1] or temp[2] here would mean
                                        // changing both rows' Value literals.
                                        xrepldata_value = new XAttribute("Value", temp[0].WSWeekly3xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", string.Empty);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", string.Empty);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "4":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "4X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        // 4X Weekly for WeighStation reads WSWeekly4xBinsNeeded
                                        // from temp[0]. The rows after it carry only their Titles.
                                        xrepldata_value = new XAttribute("Value", temp[0].WSWeekly4xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", string.Empty);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", string.Empty);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "5":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "5X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        // 5X Weekly is the last WeighStation frequency. As in the
                                        // other machines, a higher code adds nothing.
                                        xrepldata_value = new XAttribute("Value", temp[0].WSWeekly5xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", string.Empty);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", string.Empty);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);
                                        break;
                                }
                            }
                            // Name is attached after the frequency loop. A WeighStation whose
                            // repfreq matched nothing still appears, carrying only its Name
                            // attribute.
                            xrow.Add(xratt);
                            xroot.Add(xrow);

                            break;
                        // Codes "3" and "4" share one case section, so both produce a ProLock
                        // element. A machines array holding both codes, or either one twice, adds
                        // that many ProLock elements.
                        case "3":
                        case "4":
                            // Inside a switch nested in a foreach, continue skips to the next
                            // machine code. It runs before xrow is reassigned, so a hidden ProLock
                            // neither reaches xroot nor changes the return value. Example:
                            // machines {"0", "3"} with hideProLock true appends only Prostock(s)
                            // and returns it.
                            if (hideProLock) continue;
                            // This point is reached only when hideProLock is false. The element is
                            // then built exactly like the other kinds.
                            xrow = new XElement("Machine");
                            xratt = new XAttribute("Name", "ProLock");

                            // ProLock reads PL-prefixed bin counts and, like Prostock(s) and
                            // ToolBox, fills all three rows with a quantity.
                            foreach (string rep in repfreq)
                            {
                                switch (rep)
                                {
                                    case "0":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "Bi-Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        // These declarations belong to the ProLock inner switch, a
                                        // scope separate from the other three machine kinds, so
                                        // reusing the names does not clash.
                                        XElement xrepldata = new XElement("ReplenishmentData");
                                        // Example: machines {"4"} with repfreq {"0", "1"} gives
                                        // one ProLock element with a Bi-Weekly and then a Weekly
                                        // Replenishment. The Bi-Weekly rows hold
                                        // PLBiWeeklyBinsNeeded from temp[0], temp[1] and temp[2].
                                        XAttribute xrepldata_value = new XAttribute("Value", temp[0].PLBiWeeklyBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        XAttribute xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        XElement xrepldata2 = new XElement("ReplenishmentData");
                                        XAttribute xrepldata2_value = new XAttribute("Value", temp[1].PLBiWeeklyBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        XAttribute xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        XElement xrepldata3 = new XElement("ReplenishmentData");
                                        XAttribute xrepldata3_value = new XAttribute("Value", temp[2].PLBiWeeklyBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        XAttribute xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "1":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        // Weekly for ProLock takes PLWeeklyBinsNeeded from each of
                                        // the three items in index order.
                                        xrepldata_value = new XAttribute("Value", temp[0].PLWeeklyBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PLWeeklyBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PLWeeklyBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "2":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "2X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].PLWeekly2xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PLWeekly2xBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PLWeekly2xBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "3":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "3X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].PLWeekly3xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PLWeekly3xBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PLWeekly3xBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "4":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "4X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        xrepldata_value = new XAttribute("Value", temp[0].PLWeekly4xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PLWeekly4xBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PLWeekly4xBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);

                                        break;
                                    case "5":
                                        xreplen = new XElement("Replenishment");
                                        xreplen_att = new XAttribute("Type", "5X Weekly Replenishment");
                                        xreplen.Add(xreplen_att);

                                        xrepldata = new XElement("ReplenishmentData");
                                        // 5X Weekly is the last ProLock frequency, reading
                                        // PLWeekly5xBinsNeeded for all three rows.
                                        xrepldata_value = new XAttribute("Value", temp[0].PLWeekly5xBinsNeeded);
                                        xrepldata.Add(xrepldata_value);
                                        xrepldata_description = new XAttribute("Description", temp[0].Title);
                                        xrepldata.Add(xrepldata_description);
                                        xreplen.Add(xrepldata);

                                        xrepldata2 = new XElement("ReplenishmentData");
                                        xrepldata2_value = new XAttribute("Value", temp[1].PLWeekly5xBinsNeeded);
                                        xrepldata2.Add(xrepldata2_value);
                                        xrepldata2_description = new XAttribute("Description", temp[1].Title);
                                        xrepldata2.Add(xrepldata2_description);
                                        xreplen.Add(xrepldata2);

                                        xrepldata3 = new XElement("ReplenishmentData");
                                        xrepldata3_value = new XAttribute("Value", temp[2].PLWeekly5xBinsNeeded);
                                        xrepldata3.Add(xrepldata3_value);
                                        xrepldata3_description = new XAttribute("Description", temp[2].Title);
                                        xrepldata3.Add(xrepldata3_description);
                                        xreplen.Add(xrepldata3);

                                        xrow.Add(xreplen);
                                        break;
                                }
                            }
                            // As for the other kinds, Name is added once to a freshly created
                            // element, so Add cannot hit a duplicate attribute.
                            xrow.Add(xratt);
                            // ProLock reaches xroot only when hideProLock is false. Its position
                            // among the machines follows the position of code "3" or "4" in the
                            // input.
                            xroot.Add(xrow);

                            break;
                    }
                }
            }

            // Returns the most recent Machine element, which is also the last child this call
            // added to xroot. If no element was built, the xrow argument comes back unchanged, so
            // the result alone does not show whether anything was appended.
            return xrow;
        }
    }
}

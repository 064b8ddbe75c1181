/*
 * Turns two arrays of numeric-string codes into LINQ to XML elements. Each frequency code in
 * repfreq yields one Replenishment element, appended to the caller's root. Each machine code in
 * machines adds a Machine element under that row. Every Machine holds exactly three
 * ReplenishmentData children, whose Value and Description come from the first three CalcItemModel
 * entries in temp, so temp needs at least three items whenever a machine code matches. The figure
 * read depends on both codes; for example, frequency "1" with machine "2" reads
 * WSWeeklyBinsNeeded. The root is changed in place, and the method also returns the last row it
 * built.
 */
using System;
using System.Collections.Generic;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Controllers;
using CMWeb.Areas.ItemAnalyzer.Models;
namespace CMWeb.Areas.ItemAnalyzer.Controllers
{
    public partial class OpportunityController : PropertyBasePageController<OpportunityController, Opportunity>, ICMModel
    {
        /// <summary>
        /// Static helper, so it uses no controller state and everything flows through its
        /// arguments. xroot is the only container that grows. xrow serves only as the fallback
        /// return value: each recognised frequency code overwrites it, and it comes back unchanged
        /// when repfreq is empty or holds only unrecognised codes. A null repfreq throws
        /// NullReferenceException, as does a null machines once a frequency matches, or a null
        /// xroot once a row is finished. Example: repfreq {"1","9","2"}, machines {"0","4"} and
        /// hideProLock true put two rows under xroot, Weekly then 2X Weekly, each with one
        /// Prostock(s) machine, and return the 2X Weekly row.
        /// </summary>
        private static System.Xml.Linq.XElement GenerateRepFreqXml(bool hideProLock, string[] repfreq, string[] machines, List<CalcItemModel> temp, System.Xml.Linq.XElement xroot, System.Xml.Linq.XElement xrow)
        {
            // These locals are shared by every branch and reassigned before each use, so no
            // element or attribute carries over from one machine or row to the next. attribute
            // holds the Type of the current row from its frequency case until it is attached after
            // the machine loop. element, replElement2 and replElement3 hold the data rows for
            // temp[0], temp[1] and temp[2], and attribute2 to attribute7 hold their Value and
            // Description pairs.
            System.Xml.Linq.XAttribute attribute = null;
            System.Xml.Linq.XElement replElement1 = null;
            System.Xml.Linq.XAttribute attribute1 = null;
            System.Xml.Linq.XElement element = null;
            System.Xml.Linq.XAttribute attribute2 = null;
            System.Xml.Linq.XAttribute attribute3 = null;
            System.Xml.Linq.XElement replElement2 = null;
            System.Xml.Linq.XAttribute attribute4 = null;
            System.Xml.Linq.XAttribute attribute5 = null;
            System.Xml.Linq.XElement replElement3 = null;
            System.Xml.Linq.XAttribute attribute6 = null;
            System.Xml.Linq.XAttribute attribute7 = null;
            // Frequency codes are handled in array order, and each recognised one appends its own
            // row to xroot. Duplicates such as {"1","1"} therefore produce two identical Weekly
            // rows, since nothing here removes duplicates or sorts the codes.
            foreach (string a in repfreq)
            {
                // The switch compares exact strings, so only "0" to "5" are recognised. Values
                // such as " 1", "01" or a null entry fall to the default branch. Every branch has
                // the same shape and differs only in the Type label and in which temp property
                // family supplies the Value.
                switch (a)
                {
                    // Code "0" selects the bi-weekly family: the Type label is "Once Bi-Weekly
                    // Replenishment" and each machine reads its BiWeekly property. With machines
                    // {"1"} this gives a Replenishment of that Type holding one Machine named
                    // "ToolBox", which has three ReplenishmentData children read from
                    // TBBiWeeklyCoilsNeeded.
                    case "0":
                        // A fresh row element is created for every recognised code and replaces
                        // whatever xrow referred to. Any earlier row is already attached to xroot,
                        // so only the eventual return value changes.
                        xrow = new System.Xml.Linq.XElement("Replenishment");
                        // The Type attribute is built now but added only after all machines. The
                        // serialized layout is the same, because LINQ to XML keeps attributes
                        // apart from child elements and writes them in the start tag.
                        attribute = new System.Xml.Linq.XAttribute("Type", "Once Bi-Weekly Replenishment");
                        // Machine codes are processed in the given order, so Machine children
                        // follow the order of machines. A repeated code adds a repeated Machine,
                        // and an empty machines array yields a row that has only its Type
                        // attribute.
                        foreach (string str in machines)
                        {
                            // In this frequency the recognised machine codes are "0" to "4", with
                            // "3" and "4" sharing one branch. Any other value adds nothing, and
                            // the loop moves to the next code.
                            switch (str)
                            {
                                // Machine code "0" emits a Machine named "Prostock(s)" whose three
                                // data rows read PSBiWeeklyBinsNeeded from temp[0], temp[1] and
                                // temp[2].
                                case "0":
                                    // The Name attribute is attached before the data children, and
                                    // the order of the later Add calls is the order in which the
                                    // ReplenishmentData elements appear in the output.
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    // Name is the only attribute on a Machine. Its value is fixed
                                    // per machine code and does not vary with frequency, so the
                                    // same string identifies a machine across rows.
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "Prostock(s)");
                                    replElement1.Add(attribute1);
                                    // ReplenishmentData for temp[0]: Value holds the figure for
                                    // this frequency and machine, and Description copies the
                                    // entry's Title so each figure is labelled with the item it
                                    // came from.
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // The null-coalescing fallback keeps null away from the
                                    // XAttribute constructor, which rejects it with
                                    // ArgumentNullException. A missing figure is therefore written
                                    // as an empty Value rather than dropping the attribute.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PSBiWeeklyBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    // Title has no fallback, so a null Title on any of the three
                                    // entries makes the XAttribute constructor throw
                                    // ArgumentNullException. That ends the whole build, and xroot
                                    // keeps only the rows appended before the failure, since the
                                    // current row is not yet attached.
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    // The temp[0] row becomes the first child. temp must hold at
                                    // least three entries here, or the List indexer throws
                                    // ArgumentOutOfRangeException; a null temp throws
                                    // NullReferenceException.
                                    replElement1.Add(element);
                                    // The second and third data rows repeat the pattern for
                                    // temp[1] and temp[2]. Entries beyond index 2 are never read,
                                    // so a longer list adds nothing to the output.
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // Example: if temp[1].PSBiWeeklyBinsNeeded is null and its
                                    // Title is "B", this step produces a ReplenishmentData with
                                    // Value "" and Description "B".
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PSBiWeeklyBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    // temp[2] supplies the third and last data row; with exactly
                                    // three entries it is the final item of the list.
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PSBiWeeklyBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    // The Machine is added to the current row only after its three
                                    // children are in place, so each Machine arrives complete.
                                    xrow.Add(replElement1);
                                    break;
                                // Machine code "1" emits "ToolBox" and reads a CoilsNeeded
                                // property instead of a BinsNeeded one, here
                                // TBBiWeeklyCoilsNeeded.
                                case "1":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ToolBox");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // The ToolBox figures come from TBBiWeeklyCoilsNeeded on each
                                    // of the three entries and become an empty string when null.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].TBBiWeeklyCoilsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].TBBiWeeklyCoilsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].TBBiWeeklyCoilsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                // Machine code "2" emits "WeighStation" and reads
                                // WSBiWeeklyBinsNeeded from the same three entries.
                                case "2":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "WeighStation");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // WSBiWeeklyBinsNeeded follows the same null rule; only the
                                    // property and the Name differ from the Prostock(s) branch.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].WSBiWeeklyBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].WSBiWeeklyBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].WSBiWeeklyBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                // Codes "3" and "4" share one branch, so both produce a Machine
                                // named "ProLock" with the same PLBiWeeklyBinsNeeded data. If
                                // machines contains both codes, the row gets two identical ProLock
                                // machines.
                                case "3":
                                case "4":
                                    // When hideProLock is true, this branch adds nothing for
                                    // either code, so the ProLock figures are left out of this row
                                    // and temp is not read for them.
                                    if (!hideProLock)
                                    {
                                        // When shown, the ProLock Machine is built like the
                                        // others: Name first, then the three data rows in temp
                                        // order.
                                        replElement1 = new System.Xml.Linq.XElement("Machine");
                                        attribute1 = new System.Xml.Linq.XAttribute("Name", "ProLock");
                                        replElement1.Add(attribute1);
                                        element = new System.Xml.Linq.XElement("ReplenishmentData");
                                        // Null PLBiWeeklyBinsNeeded values are written as empty
                                        // strings, as for the other machines.
                                        attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PLBiWeeklyBinsNeeded ?? string.Empty);
                                        element.Add(attribute2);
                                        attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                        element.Add(attribute3);
                                        replElement1.Add(element);
                                        replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                        attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PLBiWeeklyBinsNeeded ?? string.Empty);
                                        replElement2.Add(attribute4);
                                        attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                        replElement2.Add(attribute5);
                                        replElement1.Add(replElement2);
                                        replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                        attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PLBiWeeklyBinsNeeded ?? string.Empty);
                                        replElement3.Add(attribute6);
                                        attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                        replElement3.Add(attribute7);
                                        replElement1.Add(replElement3);
                                        xrow.Add(replElement1);
                                    }
                                    // The break sits outside the guard, so a hidden ProLock still
                                    // ends the case normally and the machine loop goes on to the
                                    // next code.
                                    break;
                            }
                        }
                        // Because Type is attached after the loop, the label is present even when
                        // no machine code matched.
                        xrow.Add(attribute);
                        // The row is appended to xroot as its own child, and rows build up in
                        // repfreq order. Nothing is removed from xroot first, so any elements the
                        // caller already placed there stay ahead of the new rows.
                        xroot.Add(xrow);
                        // This break leaves the frequency switch. The outer foreach then moves to
                        // the next frequency code, with xrow still pointing at the row just
                        // appended.
                        break;
                    // Code "1" builds a "Weekly Replenishment" row from the Weekly family:
                    // PSWeeklyBinsNeeded, TBWeeklyCoilsNeeded, WSWeeklyBinsNeeded and
                    // PLWeeklyBinsNeeded.
                    case "1":
                        // A new row replaces xrow again; a bi-weekly row from an earlier "0" code,
                        // if any, is already in xroot.
                        xrow = new System.Xml.Linq.XElement("Replenishment");
                        attribute = new System.Xml.Linq.XAttribute("Type", "Weekly Replenishment");
                        // Machine handling matches the bi-weekly row: codes "0" to "4" are
                        // recognised, duplicates repeat and unknown codes are skipped.
                        foreach (string str in machines)
                        {
                            switch (str)
                            {
                                case "0":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "Prostock(s)");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // Values come from PSWeeklyBinsNeeded on the first three
                                    // entries, with null written as an empty string.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PSWeeklyBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PSWeeklyBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PSWeeklyBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "1":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ToolBox");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // ToolBox again reads a CoilsNeeded figure, here
                                    // TBWeeklyCoilsNeeded, while the other machines read
                                    // BinsNeeded figures.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].TBWeeklyCoilsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].TBWeeklyCoilsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].TBWeeklyCoilsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "2":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "WeighStation");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // WeighStation reads WSWeeklyBinsNeeded from temp[0] to
                                    // temp[2].
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].WSWeeklyBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].WSWeeklyBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].WSWeeklyBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                // As in the bi-weekly row, "3" and "4" both map to ProLock, and
                                // each occurrence adds its own Machine when it is shown.
                                case "3":
                                case "4":
                                    // hideProLock is checked here too, so in the bi-weekly and
                                    // weekly rows a true flag drops ProLock.
                                    if (!hideProLock)
                                    {
                                        replElement1 = new System.Xml.Linq.XElement("Machine");
                                        attribute1 = new System.Xml.Linq.XAttribute("Name", "ProLock");
                                        replElement1.Add(attribute1);
                                        element = new System.Xml.Linq.XElement("ReplenishmentData");
                                        // PLWeeklyBinsNeeded supplies the ProLock values, with the
                                        // usual empty-string fallback.
                                        attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PLWeeklyBinsNeeded ?? string.Empty);
                                        element.Add(attribute2);
                                        attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                        element.Add(attribute3);
                                        replElement1.Add(element);
                                        replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                        attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PLWeeklyBinsNeeded ?? string.Empty);
                                        replElement2.Add(attribute4);
                                        attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                        replElement2.Add(attribute5);
                                        replElement1.Add(replElement2);
                                        replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                        attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PLWeeklyBinsNeeded ?? string.Empty);
                                        replElement3.Add(attribute6);
                                        attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                        replElement3.Add(attribute7);
                                        replElement1.Add(replElement3);
                                        xrow.Add(replElement1);
                                    }
                                    break;
                            }
                        }
                        // Type is attached after the machines, so the label exists even for a row
                        // with no Machine children.
                        xrow.Add(attribute);
                        // Appending before the break keeps rows in repfreq order inside xroot.
                        xroot.Add(xrow);
                        break;
                    // Code "2" builds a "2X Weekly Replenishment" row from the Weekly2x family,
                    // such as PSWeekly2xBinsNeeded and TBWeekly2xCoilsNeeded.
                    case "2":
                        xrow = new System.Xml.Linq.XElement("Replenishment");
                        attribute = new System.Xml.Linq.XAttribute("Type", "2X Weekly Replenishment");
                        foreach (string str in machines)
                        {
                            // From this frequency on, the machine switch has cases only for "0" to
                            // "3". Code "4" matches nothing and adds no Machine, and ProLock comes
                            // only from code "3".
                            switch (str)
                            {
                                case "0":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "Prostock(s)");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // Values are PSWeekly2xBinsNeeded from temp[0] to temp[2]; a
                                    // null figure becomes an empty Value.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PSWeekly2xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PSWeekly2xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PSWeekly2xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "1":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ToolBox");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // ToolBox reads TBWeekly2xCoilsNeeded.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].TBWeekly2xCoilsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].TBWeekly2xCoilsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].TBWeekly2xCoilsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "2":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "WeighStation");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // WeighStation reads WSWeekly2xBinsNeeded.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].WSWeekly2xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].WSWeekly2xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].WSWeekly2xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                // Code "3" adds ProLock from PLWeekly2xBinsNeeded without checking
                                // hideProLock, so in this row ProLock appears whenever machines
                                // contains "3", whatever the flag.
                                case "3":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ProLock");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PLWeekly2xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PLWeekly2xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PLWeekly2xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                            }
                        }
                        // The Type label goes on after the Machine children, as in the earlier
                        // rows.
                        xrow.Add(attribute);
                        // The 2X Weekly row joins xroot after any rows produced by codes earlier
                        // in repfreq.
                        xroot.Add(xrow);
                        break;
                    // Code "3" builds a "3X Weekly Replenishment" row from the Weekly3x family.
                    case "3":
                        xrow = new System.Xml.Linq.XElement("Replenishment");
                        attribute = new System.Xml.Linq.XAttribute("Type", "3X Weekly Replenishment");
                        // Only machine codes "0" to "3" are recognised here; "4" and any other
                        // value are skipped.
                        foreach (string str in machines)
                        {
                            switch (str)
                            {
                                case "0":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "Prostock(s)");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // Prostock(s) reads PSWeekly3xBinsNeeded from temp[0] to
                                    // temp[2], with null written as an empty string.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PSWeekly3xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PSWeekly3xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PSWeekly3xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "1":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ToolBox");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // ToolBox reads TBWeekly3xCoilsNeeded.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].TBWeekly3xCoilsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].TBWeekly3xCoilsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].TBWeekly3xCoilsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "2":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "WeighStation");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // WeighStation reads WSWeekly3xBinsNeeded.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].WSWeekly3xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].WSWeekly3xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].WSWeekly3xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                // ProLock is added for code "3" from PLWeekly3xBinsNeeded, again
                                // without a hideProLock check.
                                case "3":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ProLock");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PLWeekly3xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PLWeekly3xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PLWeekly3xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                            }
                        }
                        // The Type label is attached once all machines are in, and the row then
                        // joins xroot.
                        xrow.Add(attribute);
                        xroot.Add(xrow);
                        break;
                    // Code "4" builds a "4X Weekly Replenishment" row from the Weekly4x family.
                    case "4":
                        xrow = new System.Xml.Linq.XElement("Replenishment");
                        attribute = new System.Xml.Linq.XAttribute("Type", "4X Weekly Replenishment");
                        // Machine handling is the same as for the 2X and 3X rows: codes "0" to "3"
                        // only, with ProLock added on code "3" regardless of hideProLock.
                        foreach (string str in machines)
                        {
                            switch (str)
                            {
                                case "0":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "Prostock(s)");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // Prostock(s) reads PSWeekly4xBinsNeeded from the first three
                                    // entries.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PSWeekly4xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PSWeekly4xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PSWeekly4xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "1":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ToolBox");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // ToolBox reads TBWeekly4xCoilsNeeded.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].TBWeekly4xCoilsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].TBWeekly4xCoilsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].TBWeekly4xCoilsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "2":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "WeighStation");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // WeighStation reads WSWeekly4xBinsNeeded.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].WSWeekly4xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].WSWeekly4xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].WSWeekly4xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                // ProLock reads PLWeekly4xBinsNeeded and is not gated by
                                // hideProLock.
                                case "3":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ProLock");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PLWeekly4xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PLWeekly4xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PLWeekly4xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                            }
                        }
                        // Type goes on after the Machine children, then the row is appended to
                        // xroot.
                        xrow.Add(attribute);
                        xroot.Add(xrow);
                        break;
                    // Code "5" is the highest frequency recognised and builds a "5X Weekly
                    // Replenishment" row from the Weekly5x family; a code such as "6" reaches the
                    // default branch.
                    case "5":
                        xrow = new System.Xml.Linq.XElement("Replenishment");
                        attribute = new System.Xml.Linq.XAttribute("Type", "5X Weekly Replenishment");
                        foreach (string str in machines)
                        {
                            // Machine codes "0" to "3" are recognised, as in the other
                            // multi-per-week rows.
                            switch (str)
                            {
                                case "0":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "Prostock(s)");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // Prostock(s) reads PSWeekly5xBinsNeeded from temp[0] to
                                    // temp[2].
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PSWeekly5xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PSWeekly5xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PSWeekly5xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "1":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ToolBox");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // ToolBox reads TBWeekly5xCoilsNeeded.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].TBWeekly5xCoilsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].TBWeekly5xCoilsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].TBWeekly5xCoilsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                case "2":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "WeighStation");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    // WeighStation reads WSWeekly5xBinsNeeded.
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].WSWeekly5xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].WSWeekly5xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].WSWeekly5xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                                // ProLock reads PLWeekly5xBinsNeeded and appears whenever machines
                                // contains "3".
                                case "3":
                                    replElement1 = new System.Xml.Linq.XElement("Machine");
                                    attribute1 = new System.Xml.Linq.XAttribute("Name", "ProLock");
                                    replElement1.Add(attribute1);
                                    element = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute2 = new System.Xml.Linq.XAttribute("Value", temp[0].PLWeekly5xBinsNeeded ?? string.Empty);
                                    element.Add(attribute2);
                                    attribute3 = new System.Xml.Linq.XAttribute("Description", temp[0].Title);
                                    element.Add(attribute3);
                                    replElement1.Add(element);
                                    replElement2 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute4 = new System.Xml.Linq.XAttribute("Value", temp[1].PLWeekly5xBinsNeeded ?? string.Empty);
                                    replElement2.Add(attribute4);
                                    attribute5 = new System.Xml.Linq.XAttribute("Description", temp[1].Title);
                                    replElement2.Add(attribute5);
                                    replElement1.Add(replElement2);
                                    replElement3 = new System.Xml.Linq.XElement("ReplenishmentData");
                                    attribute6 = new System.Xml.Linq.XAttribute("Value", temp[2].PLWeekly5xBinsNeeded ?? string.Empty);
                                    replElement3.Add(attribute6);
                                    attribute7 = new System.Xml.Linq.XAttribute("Description", temp[2].Title);
                                    replElement3.Add(attribute7);
                                    replElement1.Add(replElement3);
                                    xrow.Add(replElement1);
                                    break;
                            }
                        }
                        // Type is attached last, so even a row with no matching machine carries
                        // its label.
                        xrow.Add(attribute);
                        // The 5X row joins xroot in repfreq order like every other row.
                        xroot.Add(xrow);
                        break;
                    // Unrecognised frequency codes, including null entries, go to the next
                    // iteration without creating a row, touching xroot or changing xrow.
                    default:
                        // continue here acts like break, since nothing follows the switch inside
                        // the loop.
                        continue;
                }
            }
            // The result is the last row appended to xroot, or, when no code was recognised, the
            // xrow argument unchanged, which may be null. Earlier rows can be reached only through
            // xroot, so callers that need every row should read xroot rather than the return
            // value.
            return xrow;
        }
    }
}

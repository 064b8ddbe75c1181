/*
 * Builds an XML report of machine sizing results and appends it under a root element that the
 * caller supplies. Each recognised machine code becomes one Machine element, and these are added
 * to xroot in the order of the machines array. Inside each machine, every recognised frequency
 * code becomes a Replenishment element with three ReplenishmentData rows. Each row takes its Value
 * from a per-item count property chosen by the machine and frequency, and its Description from
 * that item's Title. Only the first three entries of the item list are read. The root is changed
 * in place, and the last Machine built is also returned.
 */
using PrireZa.ImportManager;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Controllers;
using CMWeb.Areas.ItemAnalyzer.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Xml.Linq;

namespace CMWeb.Areas.ItemAnalyzer.Controllers
{
    public partial class OpportunityController : PropertyBasePageController<OpportunityController, Opportunity>, ICMModel
    {
        /// <summary>
        /// Appends Machine elements to xroot. Machine codes are "0" Prostock(s), "1" ToolBox, "2"
        /// WeighStation, and "3" or "4" ProLock; hideProLock suppresses the ProLock codes.
        /// Frequency codes "0" to "5" go from bi-weekly, through weekly, up to five times weekly.
        /// temp must hold at least three items whenever a recognised machine meets a recognised
        /// frequency. x is read only for the Prostock(s) note. The return value is the last Machine
        /// created, or the incoming xrow when none is created.
        /// </summary>
        private static XElement GenerateMachineXml(bool hideProLock, string[] repfreq, string[] machines, List<CalcItemModel> temp, XElement xroot, XElement xrow, PrireZa.ImportManager.Data.SolGenSizeCalculations.SizingSolution x)
        {
            // Every variable starts as null and is assigned a new XElement or XAttribute before
            // each use. No node built for one machine or frequency is shared with another, and
            // none of these variables carries meaningful state from one iteration to the next.
            XAttribute nameAttribute = null;
            XAttribute noteAttribute = null;
            XElement replenishment = null;
            XAttribute typeAttribute = null;
            XElement replenishmentData = null;
            XAttribute valueAttribute = null;
            XAttribute optionAttribute1 = null;
            XElement replenishmentData1 = null;
            XAttribute valueAttribute1 = null;
            XAttribute optionAttribute2 = null;
            XElement replenishmentData2 = null;
            XAttribute valueAttribute2 = null;
            XAttribute optionAttribute3 = null;

            #region spot counts
            // A null machine list skips all work: nothing is added to xroot and the incoming xrow
            // is returned as is. An empty array has the same effect, because the loop below never
            // runs.
            if (machines != null)
            {
                // Codes are compared as exact, case-sensitive strings. Values such as " 0", "00"
                // or "5" match no branch and are ignored without error. A code that appears twice
                // produces two separate Machine elements, each with its own copies of the data
                // rows.
                foreach (string machine in machines)
                {
                    // Code "0" is the only machine that carries a Note taken from the sizing
                    // solution. Its counts come from the PS-prefixed bin properties on each item.
                    if (machine == "0")
                    {
                        // Assigning to the parameter changes only the local reference; the
                        // caller's own variable is not affected. The new element is off-tree until
                        // the attach step after the frequency loop, and it becomes the return
                        // value unless a later machine replaces it.
                        xrow = new XElement("Machine");
                        nameAttribute = new XAttribute("Name", "Prostock(s)");
                        // x is dereferenced only in this branch, so a null solution fails only
                        // when code "0" is present. XAttribute rejects a null value with
                        // ArgumentNullException, so a null SolutionDescription stops the whole
                        // build at this point.
                        noteAttribute = new XAttribute("Note", x.SolutionDescription);

                        // Frequencies are handled in array order, and the Replenishment children
                        // follow repfreq order. A null repfreq throws here as soon as a recognised
                        // machine is reached. An empty array leaves the machine with attributes
                        // only. Unknown codes add nothing, and a repeated code adds a second,
                        // identical Replenishment block.
                        foreach (string rep in repfreq)
                        {
                            // Code "0" is bi-weekly. Codes "1" to "5" follow as weekly, then two,
                            // three, four and five times weekly. Every machine uses the same Type
                            // labels for the same codes, so only the count property differs
                            // between machines.
                            if (rep == "0")
                            {
                                replenishment = new XElement("Replenishment");
                                // Within one Machine, this Type text is the only thing that tells
                                // one Replenishment block apart from another. The data rows below
                                // carry no frequency marker of their own.
                                typeAttribute = new XAttribute("Type", "Bi-Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                // Each block always holds exactly three rows, for temp[0], temp[1]
                                // and temp[2] in that order. The list is indexed directly: fewer
                                // than three items throws ArgumentOutOfRangeException here, a null
                                // list throws NullReferenceException, and any items after the
                                // third are never read.
                                replenishmentData = new XElement("ReplenishmentData");
                                // XAttribute turns the count object into attribute text. For
                                // example, if the first item's bi-weekly count is 4 and its Title
                                // is "Item A", this row serialises as <ReplenishmentData Value="4"
                                // Description="Item A" />.
                                valueAttribute = new XAttribute("Value", temp[0].PSBiWeeklyBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                // The Description pairs each count with its item's Title, so every
                                // row carries its item's label alongside its position. A null
                                // Title would be rejected by the XAttribute constructor, in the
                                // same way as a null note.
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                // The second row reads the same property from temp[1]. The
                                // numbered variables are reassigned in every branch before use, so
                                // nothing from an earlier block leaks into this one.
                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].PSBiWeeklyBinsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                // The third row reads from temp[2]. Rows are written whatever
                                // their count, including zero; nothing in this method filters
                                // items or rows out.
                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].PSBiWeeklyBinsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                // The block is added to a machine that is not yet part of xroot.
                                // If any item lookup above throws, the exception leaves the method
                                // and this machine is never attached, but machines finished in
                                // earlier iterations stay in xroot.
                                xrow.Add(replenishment);
                            }
                            else if (rep == "1")
                            {
                                // Weekly uses PSWeeklyBinsNeeded. For example, with repfreq =
                                // {"1"}, this is the only branch taken for Prostock(s). The
                                // machine then holds a single block of Type "Weekly Replenishment"
                                // with three rows.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].PSWeeklyBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].PSWeeklyBinsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].PSWeeklyBinsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "2")
                            {
                                // For codes "2" to "5", the digit in the code equals the
                                // multiplier in the Type label. Code "2" reads
                                // PSWeekly2xBinsNeeded from each of the three items.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "2X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].PSWeekly2xBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].PSWeekly2xBinsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].PSWeekly2xBinsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "3")
                            {
                                // Code "3" has the same three-row shape and reads
                                // PSWeekly3xBinsNeeded, with labels from the same item Titles.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "3X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].PSWeekly3xBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].PSWeekly3xBinsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].PSWeekly3xBinsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "4")
                            {
                                // Code "4" reads PSWeekly4xBinsNeeded. As with the other codes,
                                // repfreq = {"4", "4"} would add this block twice.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "4X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].PSWeekly4xBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].PSWeekly4xBinsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].PSWeekly4xBinsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "5")
                            {
                                // Code "5" is the highest frequency handled. Any larger code falls
                                // through every comparison and adds no block to the machine.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "5X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].PSWeekly5xBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].PSWeekly5xBinsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].PSWeekly5xBinsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                        }

                        // Attributes are added after the children, but XElement keeps attributes
                        // separate from child nodes. The serialised element still shows Name and
                        // then Note on its opening tag, with the Replenishment blocks nested
                        // inside.
                        xrow.Add(nameAttribute);
                        xrow.Add(noteAttribute);
                        // Attaching only after the loop means a machine appears in xroot either
                        // complete or not at all. xrow stays referenced after this, so the
                        // returned element is already part of the tree.
                        xroot.Add(xrow);
                    }
                    else if (machine == "1")
                    {
                        // Code "1" builds ToolBox. It has no Note and reads the TB-prefixed coil
                        // counts instead of bin counts; otherwise its blocks have the same Type
                        // labels and three-row shape as Prostock(s).
                        xrow = new XElement("Machine");
                        nameAttribute = new XAttribute("Name", "ToolBox");

                        // This is the same frequency loop as for Prostock(s). It produces one
                        // block for each recognised code, in repfreq order, and still needs three
                        // items in temp.
                        foreach (string rep in repfreq)
                        {
                            // Bi-weekly for ToolBox reads TBBiWeeklyCoilsNeeded from each of the
                            // first three items.
                            if (rep == "0")
                            {
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "Bi-Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                // For example, if the counts for the three items were 2, 0 and 5,
                                // the block would hold rows with Value "2", "0" and "5", each
                                // paired with its item's Title.
                                valueAttribute = new XAttribute("Value", temp[0].TBBiWeeklyCoilsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].TBBiWeeklyCoilsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].TBBiWeeklyCoilsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "1")
                            {
                                // Weekly for ToolBox reads TBWeeklyCoilsNeeded. Only the property
                                // name differs from the Prostock(s) weekly branch.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].TBWeeklyCoilsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].TBWeeklyCoilsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].TBWeeklyCoilsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "2")
                            {
                                // Code "2" reads TBWeekly2xCoilsNeeded. The Type text is identical
                                // to the Prostock(s) block for the same code, so the parent
                                // machine's Name is what separates them in the output.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "2X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].TBWeekly2xCoilsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].TBWeekly2xCoilsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].TBWeekly2xCoilsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "3")
                            {
                                // Code "3" reads TBWeekly3xCoilsNeeded for each of the three
                                // items.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "3X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].TBWeekly3xCoilsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].TBWeekly3xCoilsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].TBWeekly3xCoilsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "4")
                            {
                                // Code "4" reads TBWeekly4xCoilsNeeded for each of the three
                                // items.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "4X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].TBWeekly4xCoilsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].TBWeekly4xCoilsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].TBWeekly4xCoilsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "5")
                            {
                                // Code "5" reads TBWeekly5xCoilsNeeded; higher codes are skipped
                                // here as well.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "5X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].TBWeekly5xCoilsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", temp[1].TBWeekly5xCoilsNeeded);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", temp[2].TBWeekly5xCoilsNeeded);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                        }

                        // ToolBox receives only a Name attribute. The solution object x is not
                        // consulted for this machine, so a null x does not affect it.
                        xrow.Add(nameAttribute);
                        // The element is attached after its blocks are complete, and it becomes
                        // the return value unless a later machine code builds another.
                        xroot.Add(xrow);
                    }
                    else if (machine == "2")
                    {
                        // Code "2" builds WeighStation. Only the first item gets a real count;
                        // rows two and three keep their item Titles but carry an empty Value.
                        xrow = new XElement("Machine");
                        nameAttribute = new XAttribute("Name", "WeighStation");

                        // This loop uses the same frequency codes and ordering as the other
                        // machines. The difference lies only in how the second and third rows are
                        // filled.
                        foreach (string rep in repfreq)
                        {
                            // Bi-weekly for WeighStation reads WSBiWeeklyBinsNeeded, but only from
                            // temp[0].
                            if (rep == "0")
                            {
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "Bi-Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                // temp[0] is the only item whose WS count is written in any
                                // WeighStation block.
                                valueAttribute = new XAttribute("Value", temp[0].WSBiWeeklyBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                // string.Empty writes Value="" rather than leaving the attribute
                                // out, so every ReplenishmentData element still has both
                                // attributes. temp[1] is still indexed for its Title, so the
                                // three-item minimum applies here as well.
                                valueAttribute1 = new XAttribute("Value", string.Empty);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                // The third row is also written with an empty Value and temp[2]'s
                                // Title. For example, a count of 6 for the first item gives Values
                                // "6", "" and "".
                                valueAttribute2 = new XAttribute("Value", string.Empty);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                // The block again holds three rows, which keeps the WeighStation
                                // output the same shape as the other machines even though only one
                                // value is filled.
                                xrow.Add(replenishment);
                            }
                            else if (rep == "1")
                            {
                                // Weekly for WeighStation reads WSWeeklyBinsNeeded for the first
                                // row only.
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                valueAttribute = new XAttribute("Value", temp[0].WSWeeklyBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                // The second and third rows are blank in every WeighStation
                                // frequency branch, not just the bi-weekly one.
                                valueAttribute1 = new XAttribute("Value", string.Empty);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", string.Empty);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "2")
                            {
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "2X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                // Code "2" reads WSWeekly2xBinsNeeded from temp[0]; the other two
                                // rows stay empty.
                                valueAttribute = new XAttribute("Value", temp[0].WSWeekly2xBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", string.Empty);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", string.Empty);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "3")
                            {
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "3X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                // Code "3" reads WSWeekly3xBinsNeeded from temp[0]; rows for
                                // temp[1] and temp[2] keep only their Titles.
                                valueAttribute = new XAttribute("Value", temp[0].WSWeekly3xBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", string.Empty);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", string.Empty);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "4")
                            {
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "4X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                // Code "4" reads WSWeekly4xBinsNeeded from temp[0].
                                valueAttribute = new XAttribute("Value", temp[0].WSWeekly4xBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                valueAttribute1 = new XAttribute("Value", string.Empty);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", string.Empty);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                            else if (rep == "5")
                            {
                                replenishment = new XElement("Replenishment");
                                typeAttribute = new XAttribute("Type", "5X Weekly Replenishment");
                                replenishment.Add(typeAttribute);

                                replenishmentData = new XElement("ReplenishmentData");
                                // Code "5" reads WSWeekly5xBinsNeeded from temp[0]. This is the
                                // last WeighStation frequency branch.
                                valueAttribute = new XAttribute("Value", temp[0].WSWeekly5xBinsNeeded);
                                replenishmentData.Add(valueAttribute);
                                optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                replenishmentData.Add(optionAttribute1);
                                replenishment.Add(replenishmentData);

                                replenishmentData1 = new XElement("ReplenishmentData");
                                // The pattern of empty values continues here: only the Description
                                // differs between the second and third rows.
                                valueAttribute1 = new XAttribute("Value", string.Empty);
                                replenishmentData1.Add(valueAttribute1);
                                optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                replenishmentData1.Add(optionAttribute2);
                                replenishment.Add(replenishmentData1);

                                replenishmentData2 = new XElement("ReplenishmentData");
                                valueAttribute2 = new XAttribute("Value", string.Empty);
                                replenishmentData2.Add(valueAttribute2);
                                optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                replenishmentData2.Add(optionAttribute3);
                                replenishment.Add(replenishmentData2);

                                xrow.Add(replenishment);
                            }
                        }

                        // WeighStation, like ToolBox, gets a Name but no Note.
                        xrow.Add(nameAttribute);
                        // Attaching completes the WeighStation machine. xrow now refers to it for
                        // the return value.
                        xroot.Add(xrow);
                    }
                    else if (machine == "3" || machine == "4")
                    {
                        // Codes "3" and "4" both build a ProLock machine, so a list holding both
                        // adds two identical ProLock elements. When hideProLock is true, these
                        // codes add nothing, and xrow still refers to whichever machine was built
                        // last, or to the incoming argument.
                        if (hideProLock == false)
                        {
                            // This branch is reached only when ProLock is not hidden. Its element,
                            // like the others, is built off-tree first.
                            xrow = new XElement("Machine");
                            // Both ProLock codes use the same Name, so the output does not show
                            // which of the two codes produced a given element.
                            nameAttribute = new XAttribute("Name", "ProLock");

                            // This is the same frequency loop as above, reading the PL-prefixed
                            // bin counts for all three items.
                            foreach (string rep in repfreq)
                            {
                                // Bi-weekly for ProLock reads PLBiWeeklyBinsNeeded.
                                if (rep == "0")
                                {
                                    replenishment = new XElement("Replenishment");
                                    typeAttribute = new XAttribute("Type", "Bi-Weekly Replenishment");
                                    replenishment.Add(typeAttribute);

                                    replenishmentData = new XElement("ReplenishmentData");
                                    // All three ProLock rows carry real counts, unlike
                                    // WeighStation, so temp[1] and temp[2] provide values as well
                                    // as Titles.
                                    valueAttribute = new XAttribute("Value", temp[0].PLBiWeeklyBinsNeeded);
                                    replenishmentData.Add(valueAttribute);
                                    optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                    replenishmentData.Add(optionAttribute1);
                                    replenishment.Add(replenishmentData);

                                    replenishmentData1 = new XElement("ReplenishmentData");
                                    // The second row reads temp[1].PLBiWeeklyBinsNeeded; the third
                                    // row, below, reads temp[2].
                                    valueAttribute1 = new XAttribute("Value", temp[1].PLBiWeeklyBinsNeeded);
                                    replenishmentData1.Add(valueAttribute1);
                                    optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                    replenishmentData1.Add(optionAttribute2);
                                    replenishment.Add(replenishmentData1);

                                    replenishmentData2 = new XElement("ReplenishmentData");
                                    valueAttribute2 = new XAttribute("Value", temp[2].PLBiWeeklyBinsNeeded);
                                    replenishmentData2.Add(valueAttribute2);
                                    optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                    replenishmentData2.Add(optionAttribute3);
                                    replenishment.Add(replenishmentData2);

                                    xrow.Add(replenishment);
                                }
                                else if (rep == "1")
                                {
                                    // Weekly for ProLock reads PLWeeklyBinsNeeded. For example,
                                    // with machines = {"3"} and repfreq = {"1", "0"}, the ProLock
                                    // machine holds a weekly block followed by a bi-weekly block.
                                    replenishment = new XElement("Replenishment");
                                    typeAttribute = new XAttribute("Type", "Weekly Replenishment");
                                    replenishment.Add(typeAttribute);

                                    replenishmentData = new XElement("ReplenishmentData");
                                    valueAttribute = new XAttribute("Value", temp[0].PLWeeklyBinsNeeded);
                                    replenishmentData.Add(valueAttribute);
                                    optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                    replenishmentData.Add(optionAttribute1);
                                    replenishment.Add(replenishmentData);

                                    replenishmentData1 = new XElement("ReplenishmentData");
                                    valueAttribute1 = new XAttribute("Value", temp[1].PLWeeklyBinsNeeded);
                                    replenishmentData1.Add(valueAttribute1);
                                    optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                    replenishmentData1.Add(optionAttribute2);
                                    replenishment.Add(replenishmentData1);

                                    replenishmentData2 = new XElement("ReplenishmentData");
                                    valueAttribute2 = new XAttribute("Value", temp[2].PLWeeklyBinsNeeded);
                                    replenishmentData2.Add(valueAttribute2);
                                    optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                    replenishmentData2.Add(optionAttribute3);
                                    replenishment.Add(replenishmentData2);

                                    xrow.Add(replenishment);
                                }
                                else if (rep == "2")
                                {
                                    // Code "2" reads PLWeekly2xBinsNeeded from each of the three
                                    // items.
                                    replenishment = new XElement("Replenishment");
                                    typeAttribute = new XAttribute("Type", "2X Weekly Replenishment");
                                    replenishment.Add(typeAttribute);

                                    replenishmentData = new XElement("ReplenishmentData");
                                    valueAttribute = new XAttribute("Value", temp[0].PLWeekly2xBinsNeeded);
                                    replenishmentData.Add(valueAttribute);
                                    optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                    replenishmentData.Add(optionAttribute1);
                                    replenishment.Add(replenishmentData);

                                    replenishmentData1 = new XElement("ReplenishmentData");
                                    valueAttribute1 = new XAttribute("Value", temp[1].PLWeekly2xBinsNeeded);
                                    replenishmentData1.Add(valueAttribute1);
                                    optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                    replenishmentData1.Add(optionAttribute2);
                                    replenishment.Add(replenishmentData1);

                                    replenishmentData2 = new XElement("ReplenishmentData");
                                    valueAttribute2 = new XAttribute("Value", temp[2].PLWeekly2xBinsNeeded);
                                    replenishmentData2.Add(valueAttribute2);
                                    optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                    replenishmentData2.Add(optionAttribute3);
                                    replenishment.Add(replenishmentData2);

                                    xrow.Add(replenishment);
                                }
                                else if (rep == "3")
                                {
                                    // Code "3" reads PLWeekly3xBinsNeeded from each of the three
                                    // items.
                                    replenishment = new XElement("Replenishment");
                                    typeAttribute = new XAttribute("Type", "3X Weekly Replenishment");
                                    replenishment.Add(typeAttribute);

                                    replenishmentData = new XElement("ReplenishmentData");
                                    valueAttribute = new XAttribute("Value", temp[0].PLWeekly3xBinsNeeded);
                                    replenishmentData.Add(valueAttribute);
                                    optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                    replenishmentData.Add(optionAttribute1);
                                    replenishment.Add(replenishmentData);

                                    replenishmentData1 = new XElement("ReplenishmentData");
                                    valueAttribute1 = new XAttribute("Value", temp[1].PLWeekly3xBinsNeeded);
                                    replenishmentData1.Add(valueAttribute1);
                                    optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                    replenishmentData1.Add(optionAttribute2);
                                    replenishment.Add(replenishmentData1);

                                    replenishmentData2 = new XElement("ReplenishmentData");
                                    valueAttribute2 = new XAttribute("Value", temp[2].PLWeekly3xBinsNeeded);
                                    replenishmentData2.Add(valueAttribute2);
                                    optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                    replenishmentData2.Add(optionAttribute3);
                                    replenishment.Add(replenishmentData2);

                                    xrow.Add(replenishment);
                                }
                                else if (rep == "4")
                                {
                                    // Code "4" reads PLWeekly4xBinsNeeded from each of the three
                                    // items.
                                    replenishment = new XElement("Replenishment");
                                    typeAttribute = new XAttribute("Type", "4X Weekly Replenishment");
                                    replenishment.Add(typeAttribute);

                                    replenishmentData = new XElement("ReplenishmentData");
                                    valueAttribute = new XAttribute("Value", temp[0].PLWeekly4xBinsNeeded);
                                    replenishmentData.Add(valueAttribute);
                                    optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                    replenishmentData.Add(optionAttribute1);
                                    replenishment.Add(replenishmentData);

                                    replenishmentData1 = new XElement("ReplenishmentData");
                                    valueAttribute1 = new XAttribute("Value", temp[1].PLWeekly4xBinsNeeded);
                                    replenishmentData1.Add(valueAttribute1);
                                    optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                    replenishmentData1.Add(optionAttribute2);
                                    replenishment.Add(replenishmentData1);

                                    replenishmentData2 = new XElement("ReplenishmentData");
                                    valueAttribute2 = new XAttribute("Value", temp[2].PLWeekly4xBinsNeeded);
                                    replenishmentData2.Add(valueAttribute2);
                                    optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                    replenishmentData2.Add(optionAttribute3);
                                    replenishment.Add(replenishmentData2);

                                    xrow.Add(replenishment);
                                }
                                else if (rep == "5")
                                {
                                    // Code "5" reads PLWeekly5xBinsNeeded. As elsewhere, codes
                                    // outside "0" to "5" are skipped.
                                    replenishment = new XElement("Replenishment");
                                    typeAttribute = new XAttribute("Type", "5X Weekly Replenishment");
                                    replenishment.Add(typeAttribute);

                                    replenishmentData = new XElement("ReplenishmentData");
                                    valueAttribute = new XAttribute("Value", temp[0].PLWeekly5xBinsNeeded);
                                    replenishmentData.Add(valueAttribute);
                                    optionAttribute1 = new XAttribute("Description", temp[0].Title);
                                    replenishmentData.Add(optionAttribute1);
                                    replenishment.Add(replenishmentData);

                                    replenishmentData1 = new XElement("ReplenishmentData");
                                    valueAttribute1 = new XAttribute("Value", temp[1].PLWeekly5xBinsNeeded);
                                    replenishmentData1.Add(valueAttribute1);
                                    optionAttribute2 = new XAttribute("Description", temp[1].Title);
                                    replenishmentData1.Add(optionAttribute2);
                                    replenishment.Add(replenishmentData1);

                                    replenishmentData2 = new XElement("ReplenishmentData");
                                    valueAttribute2 = new XAttribute("Value", temp[2].PLWeekly5xBinsNeeded);
                                    replenishmentData2.Add(valueAttribute2);
                                    optionAttribute3 = new XAttribute("Description", temp[2].Title);
                                    replenishmentData2.Add(optionAttribute3);
                                    replenishment.Add(replenishmentData2);

                                    xrow.Add(replenishment);
                                }
                            }

                            // ProLock gets a Name only, with no Note.
                            xrow.Add(nameAttribute);
                            // Attaching here happens once per "3" or "4" in the machines array
                            // while ProLock is shown.
                            xroot.Add(xrow);
                        }
                    }
                }
            }
            #endregion

            // Returns the most recently built Machine, which is already a child of xroot. If
            // nothing was built, it returns the incoming xrow; this happens with null or empty
            // machines, with no recognised codes, or with only hidden ProLock codes. For example,
            // machines = {"1", "0"} appends ToolBox and then Prostock(s) and returns the
            // Prostock(s) element. machines = {"4"} with hideProLock true returns the argument as
            // it was passed in.
            return xrow;
        }
    }
}

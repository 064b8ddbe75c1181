/*
 * Holds a Title and twenty-four text values in four groups of six, PS, TB, WS and PL, each group
 * running through the labels 1x / wk, 1x / 2wk and 2x to 5x / wk. Every value is a plain string
 * property over a private field, and every property except Title carries a DisplayColumn label and
 * a position index, numbered 0 to 23 in declaration order. Nothing is computed here: callers set
 * the strings and the class only stores them, marked serializable so the instance can pass through
 * runtime serialization.
 */
using System;
using ValviVik.CribMaster.Util;

namespace CMWeb.Areas.ItemAnalyzer.Models
{
    /// <summary>
    /// All fields are strings, so the object can be serialized as marked; adding a field of a
    /// non-serializable type would make serialization of this class throw.
    /// </summary>
    [Serializable]
    public class CalcItemModel
    {
        /// <summary>
        /// Each backing field starts as null, so a property that was never assigned reads back null
        /// rather than any default text.
        /// </summary>
        private string _title;
        /// <summary>
        /// PS group: the six fields follow the label order used by their properties, 1x / wk, 1x /
        /// 2wk, then 2x to 5x / wk.
        /// </summary>
        private string _pSWeeklyBinsNeeded;
        private string _pSBiWeeklyBinsNeeded;
        private string _pSWeekly2xBinsNeeded;
        private string _pSWeekly3xBinsNeeded;
        private string _pSWeekly4xBinsNeeded;
        private string _pSWeekly5xBinsNeeded;

        /// <summary>
        /// TB group: its values are named Coils rather than Bins, but it keeps the same six-step
        /// layout as the other groups.
        /// </summary>
        private string _tBWeeklyCoilsNeeded;
        private string _tBBiWeeklyCoilsNeeded;
        private string _tBWeekly2xCoilsNeeded;
        private string _tBWeekly3xCoilsNeeded;
        private string _tBWeekly4xCoilsNeeded;
        private string _tBWeekly5xCoilsNeeded;

        /// <summary>
        /// WS group, same six-step layout, with display indexes 12 to 17.
        /// </summary>
        private string _wSWeeklyBinsNeeded;
        private string _wSBiWeeklyBinsNeeded;
        private string _wSWeekly2xBinsNeeded;
        private string _wSWeekly3xBinsNeeded;
        private string _wSWeekly4xBinsNeeded;
        private string _wSWeekly5xBinsNeeded;

        /// <summary>
        /// PL group, same six-step layout, with display indexes 18 to 23.
        /// </summary>
        private string _pLWeeklyBinsNeeded;
        private string _pLBiWeeklyBinsNeeded;
        private string _pLWeekly2xBinsNeeded;
        private string _pLWeekly3xBinsNeeded;
        private string _pLWeekly4xBinsNeeded;
        private string _pLWeekly5xBinsNeeded;
        
        /// <summary>
        /// Title is the only property without a DisplayColumn attribute, so it has no place in the
        /// 0 to 23 column sequence.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                
                // The inequality test uses string value comparison, so assigning an equal string
                // skips the write; the stored value is the same either way, and null equals only
                // null. Every setter below repeats this pattern.
                if (_title != value)
                {   
                    _title = value;
                   
                }
            }
        }
        /// <summary>
        /// Labels repeat in each group, so 1x / wk appears at indexes 0, 6, 12 and 18; only the
        /// index tells the four columns apart.
        /// </summary>
        [DisplayColumn("1x / wk", 0)]
        public string PSWeeklyBinsNeeded
        {
            get { return _pSWeeklyBinsNeeded; }
            set
            {
                if (_pSWeeklyBinsNeeded != value)
                {
                    _pSWeeklyBinsNeeded = value;
                }
            }
        }
        /// <summary>
        /// Indexes step by one in declaration order: a group starts at six times its position, so
        /// PL, the fourth group, starts at 3 × 6 = 18, and PL 1x / 2wk is 18 + 1 = 19.
        /// </summary>
        [DisplayColumn("1x / 2wk", 1)]
        public string PSBiWeeklyBinsNeeded
        {
            get { return _pSBiWeeklyBinsNeeded; }
            set
            {
                if (_pSBiWeeklyBinsNeeded != value)
                {
                    _pSBiWeeklyBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("2x / wk", 2)]
        public string PSWeekly2xBinsNeeded
        {
            get { return _pSWeekly2xBinsNeeded; }
            set
            {
                if (_pSWeekly2xBinsNeeded != value)
                {
                    _pSWeekly2xBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("3x / wk", 3)]
        public string PSWeekly3xBinsNeeded
        {
            get { return _pSWeekly3xBinsNeeded; }
            set
            {
                if (_pSWeekly3xBinsNeeded != value)
                {
                    _pSWeekly3xBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("4x / wk", 4)]
        public string PSWeekly4xBinsNeeded
        {
            get { return _pSWeekly4xBinsNeeded; }
            set
            {
                if (_pSWeekly4xBinsNeeded != value)
                {
                    _pSWeekly4xBinsNeeded = value;
                }
            }
        }

        /// <summary>
        /// Index 5 closes the PS group and TB continues at 6, so inserting a column in one group
        /// means renumbering each later index to keep 0 to 23 contiguous.
        /// </summary>
        [DisplayColumn("5x / wk", 5)]
        public string PSWeekly5xBinsNeeded
        {
            get { return _pSWeekly5xBinsNeeded; }
            set
            {
                if (_pSWeekly5xBinsNeeded != value)
                {
                    _pSWeekly5xBinsNeeded = value;
                }
            }
        }
        /// <summary>
        /// TB starts at 6 with the same 1x / wk label as index 0, but as a separate column.
        /// </summary>
        [DisplayColumn("1x / wk", 6)]
        public string TBWeeklyCoilsNeeded
        {
            get { return _tBWeeklyCoilsNeeded; }
            set
            {
                if (_tBWeeklyCoilsNeeded != value)
                {
                    _tBWeeklyCoilsNeeded = value;
                }
            }
        }
        [DisplayColumn("1x / 2wk", 7)]
        public string TBBiWeeklyCoilsNeeded
        {
            get { return _tBBiWeeklyCoilsNeeded; }
            set
            {
                if (_tBBiWeeklyCoilsNeeded != value)
                {
                    _tBBiWeeklyCoilsNeeded = value;
                }
            }
        }
        [DisplayColumn("2x / wk", 8)]
        public string TBWeekly2xCoilsNeeded
        {
            get { return _tBWeekly2xCoilsNeeded; }
            set
            {
                if (_tBWeekly2xCoilsNeeded != value)
                {
                    _tBWeekly2xCoilsNeeded = value;
                }
            }
        }
        [DisplayColumn("3x / wk", 9)]
        public string TBWeekly3xCoilsNeeded
        {
            get { return _tBWeekly3xCoilsNeeded; }
            set
            {
                if (_tBWeekly3xCoilsNeeded != value)
                {
                    _tBWeekly3xCoilsNeeded = value;
                }
            }
        }
        [DisplayColumn("4x / wk", 10)]
        public string TBWeekly4xCoilsNeeded
        {
            get { return _tBWeekly4xCoilsNeeded; }
            set
            {
                if (_tBWeekly4xCoilsNeeded != value)
                {
                    _tBWeekly4xCoilsNeeded = value;
                }
            }
        }
        [DisplayColumn("5x / wk", 11)]
        public string TBWeekly5xCoilsNeeded
        {
            get { return _tBWeekly5xCoilsNeeded; }
            set
            {
                if (_tBWeekly5xCoilsNeeded != value)
                {
                    _tBWeekly5xCoilsNeeded = value;
                }
            }
        }
        /// <summary>
        /// WS starts at 12; its labels repeat the PS and TB wording.
        /// </summary>
        [DisplayColumn("1x / wk", 12)]
        public string WSWeeklyBinsNeeded
        {
            get { return _wSWeeklyBinsNeeded; }
            set
            {
                if (_wSWeeklyBinsNeeded != value)
                {
                    _wSWeeklyBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("1x / 2wk", 13)]
        public string WSBiWeeklyBinsNeeded
        {
            get { return _wSBiWeeklyBinsNeeded; }
            set
            {
                if (_wSBiWeeklyBinsNeeded != value)
                {
                    _wSBiWeeklyBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("2x / wk", 14)]
        public string WSWeekly2xBinsNeeded
        {
            get { return _wSWeekly2xBinsNeeded; }
            set
            {
                if (_wSWeekly2xBinsNeeded != value)
                {
                    _wSWeekly2xBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("3x / wk", 15)]
        public string WSWeekly3xBinsNeeded
        {
            get { return _wSWeekly3xBinsNeeded; }
            set
            {
                if (_wSWeekly3xBinsNeeded != value)
                {
                    _wSWeekly3xBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("4x / wk", 16)]
        public string WSWeekly4xBinsNeeded
        {
            get { return _wSWeekly4xBinsNeeded; }
            set
            {
                if (_wSWeekly4xBinsNeeded != value)
                {
                    _wSWeekly4xBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("5x / wk", 17)]
        public string WSWeekly5xBinsNeeded
        {
            get { return _wSWeekly5xBinsNeeded; }
            set
            {
                if (_wSWeekly5xBinsNeeded != value)
                {
                    _wSWeekly5xBinsNeeded = value;
                }
            }
        }
        /// <summary>
        /// PL starts at 18 and is the last group in the sequence.
        /// </summary>
        [DisplayColumn("1x / wk", 18)]
        public string PLWeeklyBinsNeeded
        {
            get { return _pLWeeklyBinsNeeded; }
            set
            {
                if (_pLWeeklyBinsNeeded != value)
                {
                    _pLWeeklyBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("1x / 2wk", 19)]
        public string PLBiWeeklyBinsNeeded
        {
            get { return _pLBiWeeklyBinsNeeded; }
            set
            {
                if (_pLBiWeeklyBinsNeeded != value)
                {
                    _pLBiWeeklyBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("2x / wk", 20)]
        public string PLWeekly2xBinsNeeded
        {
            get { return _pLWeekly2xBinsNeeded; }
            set
            {
                if (_pLWeekly2xBinsNeeded != value)
                {
                    _pLWeekly2xBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("3x / wk", 21)]
        public string PLWeekly3xBinsNeeded
        {
            get { return _pLWeekly3xBinsNeeded; }
            set
            {
                if (_pLWeekly3xBinsNeeded != value)
                {
                    _pLWeekly3xBinsNeeded = value;
                }
            }
        }
        [DisplayColumn("4x / wk", 22)]
        public string PLWeekly4xBinsNeeded
        {
            get { return _pLWeekly4xBinsNeeded; }
            set
            {
                if (_pLWeekly4xBinsNeeded != value)
                {
                    _pLWeekly4xBinsNeeded = value;
                }
            }
        }
        /// <summary>
        /// Index 23 is the highest in the class; a new column added after it would take 24.
        /// </summary>
        [DisplayColumn("5x / wk", 23)]
        public string PLWeekly5xBinsNeeded
        {
            get { return _pLWeekly5xBinsNeeded; }
            set
            {
                // As in every setter here, the value is stored as given, with no parsing or range
                // check, so any text or null is accepted.
                if (_pLWeekly5xBinsNeeded != value)
                {
                    _pLWeekly5xBinsNeeded = value;
                }
            }
        }
    }
}

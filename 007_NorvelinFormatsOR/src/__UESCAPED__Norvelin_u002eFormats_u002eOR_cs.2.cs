using System.Collections;
using GNU.Gettext;
namespace Norvelin.Formats.OR {
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_cs : GettextResourceSet {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_cs() {
        }
        public override string PluralForms {
            get {
                // Picks the plural form index from count n: 1 gives form 0, 2 to 4 give form 1,
                // and everything else, including 0 and 5, gives form 2.
                return "nplurals=3; plural=(n==1) ? 0 : (n>=2 && n<=4) ? 1 : 2;";
            }
        }
        protected override void ReadResources() {
            if (!TableInitialized) {
                lock (this) {
                    // Checked again under the lock so a second thread cannot add the entry twice,
                    // which would make Hashtable.Add throw.
                    if (!TableInitialized) {
                        if (Table == null) {
                            Table = new Hashtable();
                        }
                        Hashtable table = Table;
                        table.Add("Start time: {0}", "Začít v: {0}");
                        TableInitialized = true;
                    }
                }
            }
        }
        /// <summary>
        /// Returns an empty table because this set has no plural message ids.
        /// </summary>
        public static Hashtable GetMsgidPluralTable() {
            Hashtable table = new Hashtable();
            return table;
        }
    }
}

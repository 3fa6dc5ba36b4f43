/*
 * Supplies French gettext translations for six unit abbreviations, each mapped to itself, along
 * with the French plural rule. The table is filled once, on first read, using a double-checked
 * lock.
 */
using System;
using GNU.Gettext;
using System.Resources;
using System.Collections;
namespace NORVELIN.Common
{
    public class __UESCAPED__NORVELIN_u002eCommon_fr: GettextResourceSet {
        public __UESCAPED__NORVELIN_u002eCommon_fr(): base () {
        }

        public override String PluralForms {
            // With n > 1, counts 0 and 1 take form 0, and 2 takes form 1.
            get { return "nplurals=2; plural=(n > 1);"; }
        }

        protected override void ReadResources () {
            if (TableInitialized)
                return;
            lock (this) {
                // Rechecked under the lock because Hashtable.Add throws on a duplicate key if
                // another thread filled the table first.
                if (TableInitialized)
                    return;
                if (Table == null)
                    Table = new Hashtable();
                Hashtable tt = Table;
                tt.Add (@"m", @"m");
                tt.Add (@"km", @"km");
                tt.Add (@"mi", @"mi");
                tt.Add (@"yd", @"yd");
                tt.Add (@"km/h", @"km/h");
                tt.Add (@"mph", @"mph");
                TableInitialized = true;
            }
        }

        /// <summary>
        /// Returns a new, empty table, so this set has no plural entries.
        /// </summary>
        public static Hashtable GetMsgidPluralTable() {
            Hashtable table = new Hashtable();
            return table;
        }
    }
}

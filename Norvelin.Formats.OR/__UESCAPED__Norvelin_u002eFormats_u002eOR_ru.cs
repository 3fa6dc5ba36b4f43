/*
 * Provides a gettext resource set with one translated message and a three-way plural rule;
 * ReadResources fills the shared Table once.
 */
namespace Norvelin.Formats.OR {
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_ru : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_ru()  {
        }
        public override string PluralForms {
            get {
                // For n=21 the index is 0 (n%10 is 1, n%100 is 21), for n=3 it is 1, and for n=12
                // it is 2 because n%100 falls in 12 to 14.
                return "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);";
            }
        }
        protected override void ReadResources()  {
            if (!TableInitialized) {
                lock(this) {
                    // A thread that waited on the lock would otherwise Add the same key again,
                    // which Hashtable rejects.
                    if (!TableInitialized) {
                        if (Table == null) {
                            Table = new global::System.Collections.Hashtable();
                        }
                        global::System.Collections.Hashtable resourceStrings = Table;
                        resourceStrings.Add("Start time: {0}", "Время старта: {0}");
                        TableInitialized = true;
                    }
                }
            }
        }
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            // Each call builds a new empty table, since no message here has a plural msgid.
            global::System.Collections.Hashtable table = new global::System.Collections.Hashtable();
            return table;
        }
    }
}

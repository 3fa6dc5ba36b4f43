/*
 * Supplies German translations for the formats library as a gettext resource set, with a lazily
 * filled message table, a two-form plural rule and an empty plural table.
 */
namespace Norvelin.Formats.OR {
    /// <summary>
    /// Resource strings for Norvelin.Formats.OR.
    /// </summary>
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_de : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_de() {
        }

        public override string PluralForms {
            // Gives index 0 for exactly one and 1 otherwise: n=1 gives 0, while n=0 or n=2 give 1.
            get { return @"nplurals=2; plural=(n != 1);"; }
        }

        protected override void ReadResources() {
            // The second check under the lock stops a waiting thread from adding the entry again,
            // which Hashtable.Add rejects as a duplicate key.
            if (!TableInitialized)
            {
                lock (this)
                {
                    if (!TableInitialized)
                    {
                        // An existing table is kept and added to.
                        if (Table == null)
                            Table = new global::System.Collections.Hashtable();
                        global::System.Collections.Hashtable Translations = Table;

                        Translations.Add(@"Start time: {0}", @"Startzeit: {0}");

                        TableInitialized = true;
                    }
                }
            }
        }

        /// <summary>Returns the plural form table.</summary>
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            // A new empty table is returned on each call.
            global::System.Collections.Hashtable _MsgidPluralTable = new global::System.Collections.Hashtable();
            return _MsgidPluralTable;
        }
    }
}

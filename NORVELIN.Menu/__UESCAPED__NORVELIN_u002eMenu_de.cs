/*
 * Supplies German translations for menu strings as a gettext resource set: an English-to-German
 * lookup table filled once on demand, the plural-form rule, and an empty plural-message table.
 */
namespace NORVELIN.Menu
{
    public class __UESCAPED__NORVELIN_u002eMenu_de : global::GNU.Gettext.GettextResourceSet
    {
        public __UESCAPED__NORVELIN_u002eMenu_de()
        {
        }

        public override string PluralForms
        {
            get
            {
                // Gettext rule with two forms: n = 1 picks form 0, while n = 0 or n = 2 gives form
                // 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }

        protected override void ReadResources()
        {
            // Checked before locking so later calls skip the lock, then again inside it because
            // another thread may have filled the table meanwhile; Hashtable.Add throws on an
            // existing key.
            if (!TableInitialized)
            {
                lock (this)
                {
                    if (!TableInitialized)
                    {
                        if (Table == null)
                            Table = new System.Collections.Hashtable();
                        System.Collections.Hashtable resourceTable = Table;

                        resourceTable.Add("- Explore Route -", "- Route erkunden -");
                        resourceTable.Add("+ Explore in Activity Mode +", "+ Route erkunden im Aufgabenmodus +");
                        resourceTable.Add("Not same route:", "Nicht dieselbe Route:");
                        resourceTable.Add("load error:", "Ladefehler:");
                        resourceTable.Add("unnamed:", "unbenannt:");
                        resourceTable.Add("missing:", "fehlt:");
                        // The {0} placeholder stays in the German text so it formats with the same
                        // argument.
                        resourceTable.Add("Activity '{0}' is excluded.", "Aufgabe '{0}' wurde ausgeschlossen.");
                        resourceTable.Add("- Any Locomotive -", "- Beliebige Lokomotive -");
                        resourceTable.Add("Locomotive '{0}' is excluded.", "Lokomotive '{0}' wurde ausgeschlossen.");
                        resourceTable.Add("Start at: {0}", "Startpunkt: {0}");
                        resourceTable.Add("Heading to: {0}", "Richtung: {0}");
                        // Set last, once every entry is in the table.
                        TableInitialized = true;
                    }
                }
            }
        }

        public static System.Collections.Hashtable GetMsgidPluralTable()
        {
            // No message here has plural forms, so this table stays empty.
            System.Collections.Hashtable resourceTable = new System.Collections.Hashtable();
            return resourceTable;
        }
    }
}

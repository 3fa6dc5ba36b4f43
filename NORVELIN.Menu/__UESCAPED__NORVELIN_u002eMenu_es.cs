/*
 * Supplies Spanish translations of menu strings as a gettext resource set. On first read,
 * ReadResources fills the shared Table with English-to-Spanish pairs once, guarded by the
 * TableInitialized flag and a lock, while PluralForms gives the two-form plural rule.
 */
using System.Collections;
using System.Resources;
using GNU.Gettext;

namespace NORVELIN.Menu
{
    public class __UESCAPED__NORVELIN_u002eMenu_es : GettextResourceSet
    {
        public __UESCAPED__NORVELIN_u002eMenu_es()
        {
        }

        public override string PluralForms
        {
            get
            {
                // With n = 1 this selects form 0; with n = 0 or n = 2 it selects form 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }

        protected override void ReadResources()
        {
            if (!TableInitialized)
            {
                lock(this)
                {
                    // Checked again inside the lock so a thread that waited does not Add the same
                    // keys twice, which Hashtable.Add rejects.
                    if (!TableInitialized)
                    {
                        if (Table == null)
                            Table = new Hashtable();
                        Hashtable table = Table;
                        table.Add("- Explore Route -", "- Explorar ruta -");
                        table.Add("+ Explore in Activity Mode +", "+ Explorar en Modo Actividad +");
                        table.Add("Not same route:", "No es la misma ruta:");
                        table.Add("load error:", "error al cargar:");
                        table.Add("unnamed:", "sin nombre:");
                        table.Add("missing:", "perdido:");
                        // The {0} placeholder stays in each translation so the same format
                        // argument fills it.
                        table.Add("Activity '{0}' is excluded.", "La actividad '{0}' está excluida.");
                        table.Add("- Any Locomotive -", "- Cualquier Locomotora -");
                        table.Add("Locomotive '{0}' is excluded.", "La locomotora '{0}' está excluida.");
                        table.Add("Start at: {0}", "Inicio en: {0}");
                        table.Add("Heading to: {0}", "Dirección a: {0}");
                        TableInitialized = true;
                    }
                }
            }
        }

        public static Hashtable GetMsgidPluralTable()
        {
            // There are no plural entries, so a new empty table is returned on every call.
            Hashtable hashtable = new Hashtable();
            return hashtable;
        }
    }
}

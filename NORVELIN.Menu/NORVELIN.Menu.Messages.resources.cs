/*
 * Provides Portuguese translations of user-interface strings as a GNU Gettext resource set.
 * ReadResources fills the inherited Table once, mapping English message keys to translated text.
 * PluralForms supplies the plural rule, and GetMsgidPluralTable reports no plural entries.
 */
namespace NORVELIN.Menu {
    public class __UESCAPED__NORVELIN_u002eMenu_pt_BR : global::GNU.Gettext.GettextResourceSet {
        public __UESCAPED__NORVELIN_u002eMenu_pt_BR() {
        }
        /// <summary>
        /// Form index is 1 when n &gt; 1, else 0. For example, n = 0 or 1 gives the singular form,
        /// and n = 2 gives the plural.
        /// </summary>
        public override string PluralForms {
            get {
                return "nplurals=2; plural=(n > 1);";
            }
        }
        protected override void ReadResources() {
            // The outer check skips locking once filled. The inner check stops a thread that
            // waited on the lock from adding the same keys again, which Hashtable.Add would reject
            // with an exception.
            if (!TableInitialized) {
                global::System.Collections.Hashtable table;
                global::NORVELIN.Menu.__UESCAPED__NORVELIN_u002eMenu_pt_BR lockTarget;
                global::System.Threading.Monitor.Enter(lockTarget = this);
                try {
                    if (!TableInitialized) {
                        // An existing Table is kept and extended rather than replaced.
                        if (this.Table == null) {
                            this.Table = new global::System.Collections.Hashtable();
                        }
                        table = this.Table;
                        table.Add("- Explore Route -", "- Explorar Rota -");
                        table.Add("+ Explore in Activity Mode +", "+ Explorar no modo atividade +");
                        table.Add("Not same route:", "Não é a mesma rota:");
                        table.Add("load error:", "erro ao carregar:");
                        table.Add("unnamed:", "sem nome:");
                        table.Add("missing:", "corrompido:");
                        table.Add("Activity '{0}' is excluded.", "Atividade '{0}' foi excluída.");
                        table.Add("- Any Locomotive -", "- Qualquer locomotiva -");
                        table.Add("Locomotive '{0}' is excluded.", "Locomotiva '{0}' foi excluída.");
                        table.Add("Start at: {0}", "Iniciar em: {0}");
                        table.Add("Heading to: {0}", "Finalizar em: {0}");
                        // The flag is set only after every entry is added.
                        TableInitialized = true;
                    }
                } finally {
                    // The lock is released even if an Add throws.
                    global::System.Threading.Monitor.Exit(lockTarget);
                }
            }
        }
        /// <summary>
        /// A new empty table is built on each call, because no message here has plural forms.
        /// </summary>
        public static global::System.Collections.Hashtable GetMsgidPluralTable() {
            global::System.Collections.Hashtable table = new global::System.Collections.Hashtable();
            return table;
        }
    }
}

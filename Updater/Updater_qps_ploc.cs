namespace Updater {
    
    
    /// <summary>
    ///   Represents a set of translated resource strings.
    /// </summary>
    public class Updater_qps_ploc : global::GNU.Gettext.GettextResourceSet {
        
        /// <summary>
        ///   Creates a new instance of the GettextResourceSet class.
        /// </summary>
        public Updater_qps_ploc() {
        }
        
        /// <summary>
        ///   The plural formula for the language represented by this class.
        /// </summary>
        public override string PluralForms {
            get {
                // Two plural forms: index 0 when n is exactly 1, index 1 otherwise, so n = 0 and n
                // = 2 both pick index 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        /// <summary>
        ///   Read the resources from the compiled satellite assemblies.
        /// </summary>
        protected override void ReadResources() {
            // The unlocked check skips the lock once the table is filled; the second check inside
            // the lock keeps two threads from both adding the entry, since Hashtable.Add throws on
            // a duplicate key.
            if ((this.TableInitialized == false)) {
                System.Collections.Hashtable Table;
                lock (this) {
                    if ((this.TableInitialized == false)) {
                        if ((((System.Resources.ResourceSet)(this)).Table == null)) {
                            ((System.Resources.ResourceSet)(this)).Table = new System.Collections.Hashtable();
                        }
                        Table = ((System.Resources.ResourceSet)(this)).Table;
                        Table.Add("Open Rails Updater", "[Óƥèñ Ráïℓƨ Ûƥδáƭèř !!!]");
                        // Set only after the entry is added, so a thread passing the outer check
                        // never sees a half-filled table.
                        this.TableInitialized = true;
                    }
                }
            }
        }
        
        /// <summary>
        ///   Returns a mapping between English message IDs, and translated plural messages.
        /// </summary>
        /// <remarks>
        ///   This method is searched by the methods in the .NET's
        ///   <see cref="System.Resources.ResourceManager" /> class via Reflection
        ///   to detect resource strings with the pluralFormsTable in the resources.
        /// </remarks>
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            // No message here has plural forms, so the table stays empty.
            System.Collections.Hashtable Table = new System.Collections.Hashtable();
            return Table;
        }
    }
}

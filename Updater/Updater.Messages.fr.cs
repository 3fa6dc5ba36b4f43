/*
 * Supplies French text for the Updater as a gettext resource set. ReadResources fills the
 * inherited Table once with message-id-to-French pairs, guarded by double-checked locking on
 * TableInitialized. PluralForms gives the French plural rule, and GetMsgidPluralTable lists no
 * plural message ids.
 */
namespace Updater {
    
    
    /// <summary>
    ///A strongly-typed resource class used for language specific text handling, here for French language
    /// </summary>
    public class Updater_fr : GNU.Gettext.GettextResourceSet {
        
        #region Public Constructors

        public Updater_fr() {
        }
        #endregion

        #region Public Properties

        public override string PluralForms {
            // Two forms; the second is used only when n exceeds 1, so n = 0 and n = 1 both take
            // the singular.
            get { return "nplurals=2; plural=(n > 1);"; }
        }
        #endregion

        #region Protected Methods
        
        ///<summary>
        /// read in the french texts from the table
        /// </summary>
        protected override void ReadResources()
        {
            if ((this.TableInitialized == false))
            {
                lock (this)
                {
                    System.Collections.Hashtable _table;
                    // Rechecked under the lock so threads racing on first use add entries only
                    // once, since Hashtable.Add throws on a duplicate key.
                    if ((this.TableInitialized == false))
                    {
                        // Reuses a table the base class may already hold rather than replacing it.
                        if ((this.Table == null))
                        {
                            this.Table = new System.Collections.Hashtable();
                        }
                        _table = this.Table;
                        _table.Add("Open Rails Updater", "Mise à jour d\'Open Rails");
                        this.TableInitialized = true;
                    }
                }
            }
        }
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Builds a new empty table on each call.
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            System.Collections.Hashtable _Hashtable = new System.Collections.Hashtable();
            return _Hashtable;
        }
        #endregion
    }
}

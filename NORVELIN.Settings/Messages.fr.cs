using GNU.Gettext;

namespace NORVELIN.Settings {
    /// <summary>
    /// <para>This class represents a set of translated (localized) resources,
    /// in the French language. It is derived from the GettextResourceSet class,
    /// which provides some special capabilities for the GNU gettext format.</para>
    /// <para>You should not use this class directly, because it does not account
    /// for culture- specific fall-back rules. Use the Catalog class instead.</para>
    /// </summary>
    public class __UESCAPED__NORVELIN_u002eSettings_fr : GettextResourceSet
    {
        /// <summary>
        /// <para>Constructs a new resource set from the resources which satisfy
        /// the given criteria.</para>
        /// <para>You should not use this class directly, because it does not account
        /// for culture- specific fall-back rules. Use the Catalog class instead.</para>
        /// </summary>
        public
        __UESCAPED__NORVELIN_u002eSettings_fr ()
            : base ()
        {
        }

        /// <summary>
        /// <para>Returns the plural form for this resource set.</para>
        /// <para>This corresponds to the <c>Plural-Forms</c> entry in the
        /// <c>.po</c> header.</para>
        /// </summary>
        public override string PluralForms
        {
            get {
                // French plural rule: n of 0 or 1 selects form 0, n of 2 or more selects form 1;
                // for example "1 touche" and "2 touches".
                return "nplurals=2; plural=(n > 1);";
            }
        }

        /// <summary>
        /// <para>Lookup the string translation.</para>
        /// </summary>
        protected override void ReadResources ()
        {
            // Double-checked locking: the outer test skips the lock once loaded, and the inner
            // test stops a second thread that waited on the lock from adding the keys again, since
            // Hashtable.Add throws on a duplicate key.
            if (!TableInitialized)
            {
                lock (this)
                {
                    if (!TableInitialized)
                    {
                        if (Table == null)
                            Table = new System.Collections.Hashtable ();
                        System.Collections.Hashtable HashTable = Table;
                        // Keys must match the English msgids exactly, including the {0}
                        // placeholders, or the lookup misses.
                        HashTable.Add ("{0} requires and is modified by Shift", "{0} nécessite d'appuyer sur Shift");
                        HashTable.Add ("{0} requires and is modified by Control", "{0} nécessite d'appuyer sur Ctrl");
                        HashTable.Add ("{0} requires and is modified by Alt", "{0} nécessite d'appuyer sur Alt");
                        HashTable.Add ("{0} and {1} both match {2}", "{0} et {1} correspondent tous les deux à la touche {2}");
                        // Set only after every entry is added, so no thread skips the lock while
                        // the table is half filled.
                        TableInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// <para>Returns the pluralisation lookup table.</para>
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable ()
        {
            // Empty because no message here has a plural form.
            System.Collections.Hashtable HashTable = new System.Collections.Hashtable ();
            return HashTable;
        }
    }
}

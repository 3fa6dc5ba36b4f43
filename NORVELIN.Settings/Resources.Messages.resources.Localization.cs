namespace NORVELIN.Settings
{
    using GNU.Gettext;

    /// <summary>
    /// A resource set that returns the translated strings for the
    /// settings messages in the locale 'qps-ploc'.
    ///
    /// The plural formula is:
    ///   nplurals=2; plural=(n != 1);
    /// </summary>
    public class __UESCAPED__NORVELIN_u002eSettings_qps_ploc:GettextResourceSet
    {
        /// <summary>
        /// Creates a new resource set for reading the bundled translations.
        /// </summary>

        public __UESCAPED__NORVELIN_u002eSettings_qps_ploc() : base()
        {
        }

        public override string PluralForms
        {
            get
            {
                return "nplurals=2; plural=(n != 1);";
            }
        }

        protected override void ReadResources()
        {
            if (!TableInitialized)
            {
                lock (this)
                {
                    // Checked again under the lock because another thread may have filled the
                    // table while this one waited; a second fill would make Hashtable.Add throw on
                    // duplicate keys.
                    if (!TableInitialized)
                    {
                        if (Table == null)
                            Table = new System.Collections.Hashtable();
                        System.Collections.Hashtable t = Table;
                        t.Add("{0} requires and is modified by Shift", "[{0} řè9úïřèƨ áñδ ïƨ ₥ôδïƒïèδ β¥ §λïƒƭ !!!]");
                        t.Add("{0} requires and is modified by Control", "[{0} řè9úïřèƨ áñδ ïƨ ₥ôδïƒïèδ β¥ Çôñƭřôℓ !!!]");
                        t.Add("{0} requires and is modified by Alt", "[{0} řè9úïřèƨ áñδ ïƨ ₥ôδïƒïèδ β¥ Âℓƭ !!!]");
                        t.Add("{0} and {1} both match {2}", "[{0} áñδ {1} βôƭλ ₥áƭçλ {2} !!!]");
                        // Set only after every entry is added, so the unlocked check never skips a
                        // partly filled table.
                        TableInitialized = true;
                    }
                }
            }
        }

        public static System.Collections.Hashtable GetMsgidPluralTable()
        {
            // No entry has a plural form, so every call returns a new empty table.
            System.Collections.Hashtable t = new System.Collections.Hashtable();
            return t;
        }
    }
}

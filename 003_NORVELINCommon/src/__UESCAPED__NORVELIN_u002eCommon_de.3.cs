using System.Collections;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using GNU.Gettext;

namespace NORVELIN.Common
{
    /// <summary>
    ///Message Resource Class
    /// </summary>
    public class __UESCAPED__NORVELIN_u002eCommon_de : GettextResourceSet
    {
        /// <summary>
        ///Constructs a new message resource class.
        /// </summary>
        public __UESCAPED__NORVELIN_u002eCommon_de()
        {
        }

        /// <summary>
        /// The plural forms header.
        /// </summary>
        public override string PluralForms 
        {
            get
            {
                // Two forms: n = 1 takes form 0, any other n (including 0) takes form 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }

        /// <summary>
        /// Reads the resources for current culture.
        /// </summary>
        protected override void ReadResources()
        {
            // Checked once without the lock so later reads skip locking; checked again inside the
            // lock because another thread may have filled the table in between, and a second pass
            // would throw on duplicate keys from Hashtable.Add.
            if (!TableInitialized)
            {
                lock(this)
                {
                    if (!TableInitialized)
                    {
                        if (Table == null)
                            Table = new Hashtable();
                        Hashtable t = Table;
                        t.Add("m", "m");
                        t.Add("km", "km");
                        t.Add("mi", "mi");
                        t.Add("yd", "Yard");
                        t.Add("km/h", "km/h");
                        t.Add("mph", "mph");
                        // Set only after every entry is added, so an unlocked reader never sees a
                        // partly filled table.
                        TableInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the table containing msgid and msgid_plural strings.
        /// </summary>
        public static Hashtable GetMsgidPluralTable()
        {
            // This table has no plural entries, so an empty table is returned.
            Hashtable t = new Hashtable();
            return t;
        }
    }
}

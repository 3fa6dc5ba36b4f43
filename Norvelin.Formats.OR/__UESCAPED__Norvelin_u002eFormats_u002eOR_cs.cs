/*
 * Supplies a gettext resource set holding one translated message and a three-form plural rule. The
 * message table is filled lazily on first read, and the plural-msgid table is empty.
 */
using System.Resources;
using System.Collections;
using GNU.Gettext;

#pragma warning disable 436

namespace Norvelin.Formats.OR
{   
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_cs : GettextResourceSet
    {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_cs() 
        {
        }

        public override string PluralForms 
        {
            get
            {
                // Worked values: n=1 gives form 0, n=3 gives form 1, and n=0 or n=5 give form 2.
                return "nplurals=3; plural=(n==1) ? 0 : (n>=2 && n<=4) ? 1 : 2;";
            }
        }

        protected override void ReadResources()
        {
            if (!TableInitialized)
            {
                lock(this)
                {
                    // The second check stops a waiting thread from adding the key again, which
                    // Hashtable.Add would reject.
                    if (!TableInitialized)
                    {
                        if (Table == null)
                            Table = new Hashtable();
                        Hashtable t = Table;
                        t.Add("Start time: {0}", "Začít v: {0}");
                        TableInitialized = true;
                    }
                }
            }
        }
        
        public static Hashtable GetMsgidPluralTable()
        {
            // There are no plural msgids, so callers always get an empty table.
            Hashtable t = new Hashtable();
            return t;
        }
    }
}

/*
 * Supplies a gettext resource set with a two-form plural rule, a lazily filled table mapping two
 * English message templates to Hungarian text, and an empty plural-message table.
 */
namespace Norvelin.Formats.OR
{
    using System;
    using System.Collections;
    public class __UESCAPED__Norvelin_u002eFormats_u002eOR_hu : GNU.Gettext.GettextResourceSet
    {
        public __UESCAPED__Norvelin_u002eFormats_u002eOR_hu() {}
        /// <summary>
        /// Picks form 0 only when n equals 1 and form 1 otherwise, so n=0 or n=5 give form 1.
        /// </summary>
        public override String PluralForms { get { return "nplurals=2; plural=(n != 1);"; } }
        protected override void ReadResources()
        {
            if (!TableInitialized)
            {
        		lock(this)
        		{
                    // The second check stops a thread that waited on the lock from adding the same
                    // keys again, which Hashtable.Add would reject by throwing.
                    if (!TableInitialized)
                    {
	                    if (Table == null)
	                        Table = new Hashtable();
	                    Hashtable resources = Table;
	                    resources.Add("Selected train: {0}", "Kiválasztott vonat: {0}");
	                    resources.Add("Start time: {0}", "Indulási idő: {0}");
	                    TableInitialized = true;
        			}
        		}
            }
        }
        /// <summary>
        /// Builds a new empty table on each call, so no message here has plural variants.
        /// </summary>
        public static Hashtable GetMsgidPluralTable()
        {
            Hashtable htable = new Hashtable();
            return htable;
        }
    }
}

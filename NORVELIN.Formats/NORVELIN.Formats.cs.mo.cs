/*
 * Supplies Czech translations for two format strings as a gettext resource set, filling its lookup
 * table lazily on first read and declaring a three-form plural rule.
 */
using GNU.Gettext;
using System.Collections;
using System.Resources;
namespace NORVELIN.Formats {
public class __UESCAPED__NORVELIN_u002eFormats_cs : GettextResourceSet
{
    public __UESCAPED__NORVELIN_u002eFormats_cs(): base()
    {
    }

    public override string PluralForms
    {
	get
	{
	    // Traced: n=1 gives form 0, n=3 gives form 1, n=0 or n=5 gives form 2.
	    return "nplurals=3; plural=(n==1) ? 0 : (n>=2 && n<=4) ? 1 : 2;";
	}
    }


    protected override void ReadResources()
    {
	if (!this.TableInitialized)
	{
	    lock (this)
	    {
		// Rechecked under the lock so a second thread cannot repeat the Add calls, which would
		// throw on the duplicate keys.
		if (!this.TableInitialized)
		{
		    if (this.Table == null)
			this.Table = new Hashtable();
		    Hashtable table = this.Table;
		    table.Add("Selected train: {0}", "Zvolený vlak: {0}");
		    table.Add("Start time: {0}", "Začít v: {0}");
		    this.TableInitialized = true;
		}
	    }
	}
    }

    /// <summary>
    /// The returned table is always empty.
    /// </summary>
    public static Hashtable GetMsgidPluralTable()
    {
	Hashtable table = new Hashtable();
	return table;
    }
}
} // end of namespace NORVELIN.Formats

/*
 * Supplies Hungarian translations of measurement unit labels to the gettext resource machinery,
 * filling its lookup table once on first read and declaring a two-form plural rule.
 */
using System.Collections;
using System.Resources;
using GNU.Gettext;

namespace NORVELIN.Common
{
	using System.Collections;
	using System.Resources;
	using System.Collections.Concurrent;
	using GNU.Gettext;

	public class __UESCAPED__NORVELIN_u002eCommon_hu : GettextResourceSet
	{
	  public __UESCAPED__NORVELIN_u002eCommon_hu () : base () 
	  {
	  }

	  public override string PluralForms
	  {
		get 
		{
			 // A count of 1 selects form 0; any other count, including 0, selects form 1.
			 return "nplurals=2; plural=(n != 1);"; 
		}
	  }

	  protected override void ReadResources()
	  {
		if (!TableInitialized)
		{
			lock (this)
			{
				// The second check inside the lock stops a waiting thread from re-adding keys,
				// which Hashtable.Add would reject as duplicates.
				if (!TableInitialized)
				{
					if (Table == null)
						Table = new Hashtable();
					Hashtable table = Table;
					table.Add(@"m", @"m");
					table.Add(@"km", @"km");
					table.Add(@"mi", @"mf");
					table.Add(@"yd", @"yard");
					table.Add(@"km/h", @"km/h");
					table.Add(@"mph", @"mf/ó");
					TableInitialized = true;
				}
			}
		}
	  }

	  public static Hashtable GetMsgidPluralTable()
	  {
		Hashtable table = new Hashtable();
		// Empty because no message here has plural forms.
		return table;
	  }
	}
}

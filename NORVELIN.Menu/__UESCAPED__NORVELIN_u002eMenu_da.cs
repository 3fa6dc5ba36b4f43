/*
 * Supplies Danish message translations, filling a fixed English-to-Danish table once on first read
 * and choosing plurals with a two-form rule.
 */
namespace NORVELIN.Menu
{
	using System.Resources;
	
	public class __UESCAPED__NORVELIN_u002eMenu_da : GNU.Gettext.GettextResourceSet
	{
		public __UESCAPED__NORVELIN_u002eMenu_da() : 
				base()
		{
		}
		
		public override string PluralForms
		{
			get
			{
				// A count of 1 selects form 0; any other count, such as 0 or 2, selects form 1.
				return "nplurals=2; plural=(n != 1);";
			}
		}
		
		protected override void ReadResources()
		{
			if ((TableInitialized == false))
			{
				lock (this)
				{
					// The second check stops a thread that waited on the lock from adding the same
					// keys again, which Hashtable.Add would reject with an ArgumentException.
					if ((TableInitialized == false))
					{
						if ((Table == null))
						{
							Table = new System.Collections.Hashtable();
						}
						System.Collections.Hashtable ht = Table;
						ht.Add("- Explore Route -", "- Udforsk Rute -");
						ht.Add("load error:", "indlæsningsfejl:");
						ht.Add("unnamed:", "unavngivet:");
						ht.Add("missing:", "mangler:");
						ht.Add("Activity \'{0}\' is excluded.", "Aktivitet \'{0}\' er udelukket.");
						ht.Add("- Any Locomotive -", "- Alle lokomotiver -");
						ht.Add("Locomotive \'{0}\' is excluded.", "Lokomotiv \'{0}\' er udelukket.");
						ht.Add("Path Name: {0}", "Sti Navn: {0}");
						ht.Add("Start at: {0}", "Start i: {0}");
						ht.Add("Heading to: {0}", "Retning mod: {0}");
						TableInitialized = true;
					}
				}
			}
		}
		
		public static System.Collections.Hashtable GetMsgidPluralTable()
		{
			// No plural entries are added, so the returned table is always empty.
			System.Collections.Hashtable __acc = new System.Collections.Hashtable();
			return __acc;
		}
	}
}

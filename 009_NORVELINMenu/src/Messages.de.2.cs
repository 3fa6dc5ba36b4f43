using System;
using System.Resources;
using System.Collections;
using GNU.Gettext;

namespace NORVELIN.Menu {
public class __UESCAPED__NORVELIN_u002eMenu_de : GettextResourceSet
{
	public __UESCAPED__NORVELIN_u002eMenu_de() {}

	public override String PluralForms
	{
		get
		{
			// German has two plural forms: index 0 when n is 1, index 1 otherwise, e.g. n=0 or n=2
			// picks index 1.
			return "nplurals=2; plural=(n != 1);";
		}
	}

	protected override void ReadResources()
	{
		if (!TableInitialized)
		{
			lock (this)
			{
				// Second check inside the lock keeps a racing thread from re-adding keys, which
				// Hashtable.Add would reject as duplicates.
				if (!TableInitialized)
				{
					if (Table == null)
						Table = new Hashtable();
					Hashtable t = Table;
					t.Add("- Explore Route -", "- Route erkunden -");
					t.Add("load error:", "Ladefehler:");
					t.Add("unnamed:", "unbenannt:");
					t.Add("missing:", "fehlt:");
					t.Add("Activity '{0}' is excluded.", "Aufgabe '{0}' wurde ausgeschlossen.");
					t.Add("- Any Locomotive -", "- Beliebige Lokomotive -");
					t.Add("Locomotive '{0}' is excluded.", "Lokomotive '{0}' wurde ausgeschlossen.");
					TableInitialized = true;
				}
			}
		}
	}

	/// <summary>
	/// No entries have plural forms, so this table is always empty.
	/// </summary>
	public static Hashtable GetMsgidPluralTable()
	{
		Hashtable t = new Hashtable();
		return t;
	}
}
}

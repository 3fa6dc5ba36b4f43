using System.Collections;
using GNU.Gettext;

namespace NORVELIN.Menu
{
	// <summary>German translations of the menu messages
	// </summary>
	public class __UESCAPED__NORVELIN_u002eMenu_de : GettextResourceSet
	{
		public __UESCAPED__NORVELIN_u002eMenu_de()
		{
		}

		public override string PluralForms
		{
			get
			{
				// German uses one form for exactly one and another for all other counts, zero
				// included.
				return "nplurals=2; plural=(n != 1);";
			}
		}

		protected override void ReadResources()
		{
			if (!TableInitialized)
			{
				// Double-checked locking: the unlocked test skips the lock once filled, and the
				// second test inside the lock stops a thread that waited from adding the same keys
				// again, which would make Hashtable.Add throw.
				lock (this)
				{
					if (!TableInitialized)
					{
						if (Table == null)
							Table = new Hashtable();
						Hashtable table = Table;
						table.Add("- Explore Route -", "- Route erkunden -");
						table.Add("load error:", "Ladefehler:");
						table.Add("unnamed:", "unbenannt:");
						table.Add("missing:", "fehlt:");
						table.Add("Activity '{0}' is excluded.", "Aufgabe '{0}' wurde ausgeschlossen.");
						table.Add("- Any Locomotive -", "- Beliebeige Lokomotive -");
						table.Add("Locomotive '{0}' is excluded.", "Lokomotive '{0}' wurde ausgeschlossen.");
						// Set only after every entry is added, so readers never see a partial
						// table.
						TableInitialized = true;
					}
				}
			}
		}

		public static Hashtable GetMsgidPluralTable()
		{
			Hashtable table = new Hashtable();
			return table;
		}
	}
}

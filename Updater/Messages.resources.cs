/*
 * Supplies French strings for Gettext lookups in the updater, filling the shared lookup table once
 * on first read.
 */
namespace Updater
{
	public class Updater_fr : GNU.Gettext.GettextResourceSet 
	{
		public Updater_fr() : base()
		{
		}
	
		public override string PluralForms
		{
			// The expression gives index 0 for n of 0 or 1 and index 1 for n of 2 or more.
			get { return "nplurals=2; plural=(n > 1);"; }
		}

		protected override void ReadResources ()
		{
			System.Collections.Hashtable table;
			if (!TableInitialized)
			{
				lock (this)
				{
					// Checked again inside the lock so that two threads can't both add the entry.
					if (!TableInitialized)
					{
						if (Table == null)
							Table = new System.Collections.Hashtable ();
						table = Table;

						table.Add ("Open Rails Updater", "Mise à jour d'Open Rails");

						TableInitialized = true;
					}
				}
			}
		}

		public static System.Collections.Hashtable GetMsgidPluralTable ()
		{
			System.Collections.Hashtable table = new System.Collections.Hashtable ();
			return table;
		}
	}
}

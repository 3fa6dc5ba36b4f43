/*
 * Supplies gettext Portuguese translations: one message in a lazily filled table, plus a two-form
 * plural rule.
 */
namespace Updater
{
	public class Updater_pt_BR : GNU.Gettext.GettextResourceSet
	{
		public Updater_pt_BR() : 
				base()
		{
		}

		public override string PluralForms
		{
			get
			{
				return "nplurals=2; plural=(n > 1);";
			}
		}

		protected override void ReadResources()
		{
			System.Collections.Hashtable t;
			// Rechecked under the lock so a racing thread cannot Add the same key twice, which
			// Hashtable rejects.
			if ((TableInitialized == false))
			{
				lock (this)
				{
					if ((TableInitialized == false))
					{
						if ((this.Table == null))
						{
							this.Table = new System.Collections.Hashtable();
						}
						t = this.Table;
						t.Add("Open Rails Updater", "Atualizador do Open Rails");
						TableInitialized = true;
					}
				}
			}
		}

		/// <summary>
		/// No plural messages, so each call returns a new empty table.
		/// </summary>
		public static System.Collections.Hashtable GetMsgidPluralTable()
		{
			System.Collections.Hashtable htable = new System.Collections.Hashtable();
			return htable;
		}
	}
}

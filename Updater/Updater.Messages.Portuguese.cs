/*
 * Supplies the updater's Portuguese (Portugal) translations as a gettext resource set, with a
 * plural rule, a lazily filled message table and an empty plural table.
 */
using System.Resources;
using System.Collections;
using System.Security.Permissions;
using GNU.Gettext;

namespace Updater
{
	#region Portuguese (Portugal)
	// ****** Generated Class ******
	/// <summary>
	/// GetText resources used by Updater.pt_PT/>.
	/// </summary>
	public class Updater_pt_PT : GettextResourceSet
	{
		#region Public Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="Updater_pt_PT"/> class.
		/// </summary>
		public Updater_pt_PT() : base(){}
		#endregion

		#region Public Properties

		public override string PluralForms
		{
			// For n = 1 the rule picks form 0; any other n, including 0, picks form 1.
			get { return @"nplurals=2; plural=(n != 1);"; }
		}
		#endregion

		#region Protected Methods

		protected override void ReadResources()
		{
			if (!TableInitialized)
			{
				lock (this)
				{
					// Rechecked under the lock so a second thread cannot Add the same key again,
					// which Hashtable would reject.
					if (!TableInitialized)
					{
						if (Table == null)
							Table = new Hashtable();

						Hashtable t = Table;
						t.Add(@"Open Rails Updater", @"Actualização do Open Rails");

						TableInitialized = true;
					}
				}
			}
		}

		#endregion

		#region Public Methods

		public static Hashtable GetMsgidPluralTable()
		{
			// No message here has plural forms, so each call returns a new, empty table.
			Hashtable t = new Hashtable();

			return t;
		}
		#endregion

	}
	#endregion
}

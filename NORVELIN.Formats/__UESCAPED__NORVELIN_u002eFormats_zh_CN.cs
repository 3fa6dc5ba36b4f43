namespace NORVELIN.Formats
{
	using System.Resources;
	using System.Collections;
	using GNU.Gettext;


	/// <summary>
	/// ResourceSet class for culture "zh-CN".
	/// </summary>
	public class __UESCAPED__NORVELIN_u002eFormats_zh_CN : GettextResourceSet
	{
		/// <summary>
		/// Constructs a ResourceSet for culture "zh-CN".
		/// </summary>
		public __UESCAPED__NORVELIN_u002eFormats_zh_CN()
		{
		}


		/// <summary>
		/// The Plural-Forms entry of this resource.
		/// </summary>
		public override string PluralForms
		{ get { return "nplurals=1; plural=0;"; } }


		/// <summary>
		/// Load all resources into the table.
		/// </summary>
		protected override void ReadResources()
		{
			// Double-checked locking: the unlocked test skips the lock once loaded, and the test
			// repeated inside the lock stops a second thread that waited from adding the same key
			// again, which Hashtable.Add would reject.
			if (!TableInitialized)
			{
				lock (this)
				{
					if (!TableInitialized)
					{
						if (Table == null)
							Table = new Hashtable();
						Hashtable t = Table;	// avoid repeated indirection in the loop
						t.Add("Start time: {0}", "开始时间: {0}");
						// Set only after the entry is added, so no thread sees a half-filled
						// table.
						TableInitialized = true;
					}
				}
			}
		}


		/// <summary>
		/// Returns a table of all msgid_plural strings.
		/// </summary>
		public static Hashtable GetMsgidPluralTable()
		{
			// Chinese has one plural form, so no msgid has a plural entry and the table stays
			// empty.
			Hashtable t = new Hashtable();
			return t;
		}
	}
}

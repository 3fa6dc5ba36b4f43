using System;
using System.Collections;
using GNU.Gettext;

namespace Updater
{
   public class Updater_cs : GettextResourceSet 
   {
      public Updater_cs()
         : base()
      {
      }
      public override String PluralForms
      {
         get
         {
            // Picks form index 1 when n > 1, so n=0 or n=1 uses index 0 and n=2 uses index 1.
            return "nplurals=2; plural=(n > 1);";
         }
      }

      protected override void ReadResources()
      {
         // The flag is checked again under the lock so only one thread fills the table; a second
         // fill would throw, since Hashtable.Add rejects a duplicate key.
         if (!TableInitialized)
         {
            lock (this) 
            {
               if (!TableInitialized)
               {
                  if (Table == null)
                     Table = new Hashtable();
                  Hashtable _table = Table;

                  _table.Add("Open Rails Updater", "Open Rails Aktualizace");

                  TableInitialized = true;
               }
            }
         }
      }

      public static Hashtable GetMsgidPluralTable()
      {
         Hashtable _table = new Hashtable();

         return _table;
      }
   }
}

/*
 * Russian message catalog for the updater: supplies a plural rule and fills a one-entry lookup
 * table on first read.
 */
using System.Collections;
using System.Resources;
using GNU.Gettext;

namespace Updater {
public class Updater_ru: GettextResourceSet {

    public Updater_ru(): 
            base() {
        
    }

    public override string PluralForms {
        get { 
            // For example, n=21 gives form 0, while n=12 gives form 2 because 12%100 is not below
            // 12.
            return "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);";
        }
    }
    
    protected override void ReadResources() {
        if ((TableInitialized == false)) {
            lock(this) {
                // Checked again under the lock so a second thread cannot Add the same key twice,
                // which Hashtable rejects.
                if ((TableInitialized == false)) {
                    if ((this.Table == null)) {
                        this.Table = new Hashtable();
                    }
                    Hashtable temp = this.Table;
                    temp.Add("Open Rails Updater", "Установщик обновлений OR");
                    TableInitialized = true;
                }
            }
        }
    }

    public static Hashtable GetMsgidPluralTable() {
        // There are no plural messages, so each call returns a new empty table.
        Hashtable temp = new Hashtable();
        return temp;
    }
}
}

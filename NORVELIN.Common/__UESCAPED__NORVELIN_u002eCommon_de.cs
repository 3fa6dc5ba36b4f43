/*
 * Supplies German strings for gettext lookups. ReadResources fills the inherited Table once with
 * msgid-to-translation pairs. Most unit symbols map to themselves, a few map to German terms, and
 * three reverser labels are keyed by context. PluralForms gives the plural rule, and
 * GetMsgidPluralTable returns no plural entries.
 */
namespace NORVELIN.Common {
  public class __UESCAPED__NORVELIN_u002eCommon_de: GNU.Gettext.GettextResourceSet {
    public __UESCAPED__NORVELIN_u002eCommon_de() {
    }
    public override string PluralForms {
      get {
        // Two forms: index 0 when n is 1, index 1 otherwise, so n=0 or n=2 both select index 1.
        return "nplurals=2; plural=(n != 1);";
      }
    }
    protected override void ReadResources() {
      // The outer test skips the lock once the table is filled. The inner test stops a thread that
      // waited on the lock from adding again, since Hashtable.Add throws on a duplicate key.
      if (!TableInitialized) {
        lock(this) {
          if (!TableInitialized) {
            if (Table == null) {
              Table = new System.Collections.Hashtable();
            }
            System.Collections.Hashtable t = Table;
            t.Add("m", "m");
            t.Add("km", "km");
            t.Add("mm", "mm");
            t.Add("mi", "mi");
            t.Add("ft", "ft");
            t.Add("yd", "yd");
            t.Add("m²", "m²");
            t.Add("ft²", "ft²");
            t.Add("m³", "m³");
            t.Add("ft³", "ft³");
            t.Add("km/h", "km/h");
            t.Add("mph", "mph");
            t.Add("kPa", "kPa");
            t.Add("bar", "bar");
            t.Add("psi", "psi");
            t.Add("inHg", "inHg");
            t.Add("kgf/cm²", "kgf/cm²");
            t.Add("kgf/cm^2", "kgf/cm^2");
            t.Add("kg", "kg");
            t.Add("t", "t");
            t.Add("ltn", "ltn");
            t.Add("stn", "stn");
            t.Add("lb", "lb");
            t.Add("s", "s");
            t.Add("min", "min");
            t.Add("h", "h");
            t.Add("L", "L");
            t.Add("Imp.gal", "Imp.gal");
            t.Add("U.S.gal", "U.S.gal");
            t.Add("rpm", "U/min");
            t.Add("kW", "kW");
            t.Add("hp", "PS");
            t.Add("bhp", "bhp");
            t.Add("kJ", "kJ");
            t.Add("MJ", "MJ");
            t.Add("BTU", "BTU");
            t.Add("°C", "°C");
            t.Add("°F", "°F");
            t.Add("N", "N");
            t.Add("kN", "kN");
            t.Add("lbf", "lbf");
            t.Add("klbf", "klbf");
            // The key is the context, then the U+0004 separator, then the msgid, which is the
            // gettext form for context-qualified messages. Reverser's "N" is therefore an entry
            // distinct from the unit "N".
            t.Add("Reverser\u0004Forward", "Vorwärts");
            t.Add("Reverser\u0004Reverse", "Rückwärts");
            t.Add("Reverser\u0004N", "Neutral");
            // Set only after every Add, so the unlocked outer check cannot skip filling a table
            // that is still incomplete.
            TableInitialized = true;
          }
        }
      }
    }
    public static System.Collections.Hashtable GetMsgidPluralTable() {
      // Returns a new, empty table on each call, since no msgid here has a plural form.
      System.Collections.Hashtable t = new System.Collections.Hashtable();
      return t;
    }
  }
}

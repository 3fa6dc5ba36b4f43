/*
 * Supplies Chinese translations of measurement-unit abbreviations and reverser-position labels as
 * a gettext resource set. ReadResources fills the inherited Table once, guarded by
 * TableInitialized and a lock. PluralForms and GetMsgidPluralTable report one plural form and no
 * plural entries.
 */
namespace NORVELIN.Common {
  
  
  public class __UESCAPED__NORVELIN_u002eCommon_zh_CN : GNU.Gettext.GettextResourceSet {
    
    public  __UESCAPED__NORVELIN_u002eCommon_zh_CN() {
    }
    
    public override string PluralForms {
      get {
        // One plural form, index 0, for every count, so any plural lookup gets the same
        // translation.
        return "nplurals=1; plural=0;";
      }
    }
    
    protected override void ReadResources() {
      // Checked outside and again inside the lock so concurrent callers fill the table once;
      // Hashtable.Add throws on an existing key, so a second fill would fail.
      if ((TableInitialized == false)) {
        System.Collections.Hashtable Table;
        lock (this) {
          if ((TableInitialized == false)) {
            if ((this.Table == null)) {
              this.Table = new System.Collections.Hashtable();
            }
            Table = this.Table;
            Table.Add("m", "米");
            Table.Add("km", "公里");
            Table.Add("mm", "毫米");
            Table.Add("mi", "英里");
            Table.Add("ft", "英尺");
            Table.Add("yd", "码");
            Table.Add("m²", "平方米");
            Table.Add("ft²", "平方英尺");
            Table.Add("m³", "立方米");
            Table.Add("ft³", "立方英尺");
            Table.Add("km/h", "公里/小时");
            Table.Add("mph", "英里/小时");
            Table.Add("kPa", "千帕");
            Table.Add("bar", "巴");
            Table.Add("psi", "磅/平方英寸");
            Table.Add("inHg", "英寸汞柱");
            Table.Add("kgf/cm²", "公斤力/平方厘米");
            Table.Add("kg", "公斤");
            Table.Add("t", "吨");
            Table.Add("ltn", "长吨");
            Table.Add("stn", "短吨");
            Table.Add("lb", "磅");
            Table.Add("s", "秒");
            Table.Add("min", "分钟");
            Table.Add("h", "小时");
            Table.Add("L", "升");
            Table.Add("Imp.gal", "英加仑");
            Table.Add("U.S.gal", "美加仑");
            Table.Add("rpm", "转/分钟");
            Table.Add("kW", "千瓦");
            Table.Add("hp", "马力");
            Table.Add("bhp", "制动马力");
            Table.Add("kJ", "千焦");
            Table.Add("MJ", "兆焦");
            Table.Add("BTU", "英国热量单位");
            Table.Add("°C", "摄氏度");
            Table.Add("°F", "华氏度");
            Table.Add("N", "牛顿");
            Table.Add("kN", "千牛顿");
            Table.Add("lbf", "磅力");
            Table.Add("klbf", "千磅力");
            Table.Add("Reverser\u0004Forward", "向前");
            Table.Add("Reverser\u0004Reverse", "倒车");
            Table.Add("Reverser\u0004N", "空档");
            // Set only after every Add, so the outer check skips just a complete table.
            TableInitialized = true;
          }
        }
      }
    }
    
    public static System.Collections.Hashtable GetMsgidPluralTable() {
      System.Collections.Hashtable Table = new System.Collections.Hashtable();
      // Empty because no entry has a plural msgid.
      return Table;
    }
  }
}

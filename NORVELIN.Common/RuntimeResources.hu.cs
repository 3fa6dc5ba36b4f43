/*
 * Fills a Hungarian gettext catalogue for the NORVELIN.Common messages and provides its plural
 * rule. ReadResources does the fill under a lock on the instance, checking TableInitialized before
 * and after taking the lock, and sets that flag only once every entry is in the inherited Table.
 * Each key is the exact English text, with any context, command-group prefix or number written
 * into it, and the stored value is the text handed back for it. PluralForms gives the rule for
 * choosing between two forms. GetMsgidPluralTable hands out a fresh empty table, so the catalogue
 * holds no plural entries.
 */
using GNU.Gettext;
using System.Collections;
using System.Resources;
using System.Threading;
namespace NORVELIN.Common {
    /// <summary>
    /// Hungarian gettext resource set. Each entry maps an English msgid, optionally prefixed with a
    /// context, to its Hungarian text. The entries are placed in the inherited Table by
    /// ReadResources rather than by the constructor.
    /// </summary>
    public class __UESCAPED__NORVELIN_u002eCommon_hu : GNU.Gettext.GettextResourceSet {
        /// <summary>
        /// The constructor body is empty, so creating an instance builds no Hashtable and adds no
        /// entries. Anything that reads the catalogue must first go through ReadResources, which is
        /// the only place in this class that fills the table.
        /// </summary>
        public __UESCAPED__NORVELIN_u002eCommon_hu() {
        }
        /// <summary>
        /// Plural rule in gettext header syntax. There are two forms, and the expression picks the
        /// index: n = 1 gives (1 != 1) = 0, the first form; n = 0, 2 or 21 give 1, the second form.
        /// </summary>
        public override string PluralForms {
            get {
                // The consumer parses this header text; this class does not. With nplurals=2 the
                // valid indices are 0 and 1. Because (n != 1) can only yield 0 or 1, the index
                // stays in range for any n. For example, n = -1 gives 1 and n = 1 gives 0. A
                // change to the expression must keep every result below the nplurals count.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        /// <summary>
        /// Loads the whole catalogue into the base Table once. The lock object is this instance, so
        /// concurrent callers on the same instance are serialised and only one of them performs the
        /// fill.
        /// </summary>
        protected override void ReadResources() {
            // This local alias is assigned only on the fill path, after the table is known to
            // exist. Outside the locked block it is never read, so it needs no initial value on
            // the other paths.
            Hashtable _table;
            // Monitor.Enter with a ref bool throws ArgumentException if the flag is already true
            // when passed in. It must therefore start as false. It also stays false if Enter fails
            // before taking the lock, and the finally block reads that to skip Exit.
            bool _lockWasTaken = false;
            // For a class type, default(...) is null. The field gets its real value inside the
            // Enter argument itself, so Enter and Exit both work on the object assigned there.
            __UESCAPED__NORVELIN_u002eCommon_hu _lockOn = default(__UESCAPED__NORVELIN_u002eCommon_hu);
            // The unlocked first check lets every call after initialisation skip the Monitor
            // entirely.
            if ((TableInitialized == false)) {
                // Enter is called inside the try rather than before it. The finally block then
                // still runs if something interrupts the call right after the lock is taken, and
                // _lockWasTaken tells it whether there is a lock to release.
                try {
                    // This Enter overload sets _lockWasTaken to true only once the lock is
                    // actually held, so the finally block never exits a lock this call does not
                    // own. _lockOn keeps the locked object so that Exit releases the same one.
                    System.Threading.Monitor.Enter(_lockOn = this, ref _lockWasTaken);
                    // Re-check under the lock. A thread that waited here while another filled the
                    // table must not add the entries again, because Hashtable.Add throws
                    // ArgumentException for a key already present.
                    if ((TableInitialized == false)) {
                        // Reuses a table the base class has already created and adds to it instead
                        // of replacing it.
                        if ((base.Table == null)) {
                            // A new table is created only when the base left Table as null.
                            // Otherwise the existing object is kept, and any entries already in it
                            // stay alongside the ones added below.
                            base.Table = new System.Collections.Hashtable();
                        }
                        // _table and base.Table refer to the same object, so each Add below is
                        // visible through base.Table at once. This holds even before
                        // TableInitialized is set, though the flag is set only once all the Adds
                        // have run.
                        _table = base.Table;
                        // Keys must exactly match the English msgid text, including case and
                        // symbols, under Hashtable's default equality, so "L" and "l" or "N" and
                        // "n" would be separate keys. Every key in this list must differ from
                        // every other, because one repeated key makes Add throw and stops the fill
                        // part way through. Values may repeat, and many do: several msgids share
                        // one Hungarian text.
                        _table.Add("m", "m");
                        // Unit symbols are keyed on their exact spelling and case. "m", "km" and
                        // "mm" are three separate keys, and a lookup for "M" would match none of
                        // them.
                        _table.Add("km", "km");
                        _table.Add("mm", "mm");
                        // The key and its stored text differ here. A lookup for "mi" returns "mf",
                        // not the msgid itself, so callers display whatever value is stored and
                        // never the key.
                        _table.Add("mi", "mf");
                        _table.Add("ft", "láb");
                        _table.Add("yd", "yard");
                        // Superscript characters such as ² and ³ are single characters in the key.
                        // A lookup written as "m2" or "m^2" is a different string and finds
                        // nothing.
                        _table.Add("m²", "m²");
                        _table.Add("ft²", "láb²");
                        _table.Add("m³", "m³");
                        _table.Add("ft³", "láb³");
                        // The slash is ordinary text in the key, so "km/h" is one msgid. The
                        // lookup does no splitting or unit parsing.
                        _table.Add("km/h", "km/h");
                        _table.Add("mph", "mf/ó");
                        _table.Add("kPa", "kPa");
                        _table.Add("bar", "bar");
                        _table.Add("psi", "psi");
                        _table.Add("inHg", "inHg");
                        // The key and the stored value both contain a slash and a superscript.
                        // They are compared character by character exactly as written.
                        _table.Add("kgf/cm²", "kp/cm²");
                        _table.Add("kg", "kg");
                        _table.Add("t", "t");
                        // The hyphenated suffixes make "t", "t-uk" and "t-us" three distinct keys.
                        // Each returns its own stored text.
                        _table.Add("t-uk", "t-uk");
                        _table.Add("t-us", "t-us");
                        _table.Add("lb", "font");
                        _table.Add("s", "s");
                        _table.Add("min", "min");
                        _table.Add("h", "h");
                        // Upper-case "L" is the only litre key. Hashtable's default comparison is
                        // case sensitive, so a lookup for "l" does not reach it.
                        _table.Add("L", "L");
                        _table.Add("g-uk", "g-uk");
                        _table.Add("g-us", "g-us");
                        _table.Add("rpm", "f/min");
                        _table.Add("kW", "kW");
                        _table.Add("hp", "LE");
                        _table.Add("bhp", "bhp");
                        _table.Add("kJ", "kJ");
                        _table.Add("MJ", "MJ");
                        _table.Add("BTU", "BTU");
                        // The degree sign is part of each temperature key. "°C" and "°F" differ
                        // only in their final letter, which is enough to keep them apart.
                        _table.Add("°C", "°C");
                        _table.Add("°F", "°F");
                        // Plain "N" is a separate key from the "Reverser"-context "N" added below.
                        // A lookup without context reaches only this entry, which is returned
                        // unchanged.
                        _table.Add("N", "N");
                        _table.Add("kN", "kN");
                        _table.Add("lbf", "lbf");
                        _table.Add("klbf", "klbf");
                        _table.Add("Reverser\u0004Forward", "Előre");
                        _table.Add("Reverser\u0004Reverse", "Hátra");
                        // This key ends in "N" but carries the "Reverser" context, so it gets its
                        // own Hungarian text instead of the unit entry for plain "N".
                        _table.Add("Reverser\u0004N", "Semleges");
                        // The "Game " prefix is part of each of these msgids. A lookup must
                        // include it, because "Pause Menu" on its own is a different key.
                        _table.Add("Game Pause Menu", "Játék Szünet menü");
                        _table.Add("Game Save", "Játék Mentés");
                        _table.Add("Game Quit", "Játék Kilépés");
                        _table.Add("Game Pause", "Játék Szünet");
                        _table.Add("Game Screenshot", "Játék Képernyőkép");
                        _table.Add("Game Fullscreen", "Játék Teljes képernyő");
                        // The parentheses and the word inside them belong to the key. The full
                        // string, with the space before "(", must match for this entry to be
                        // found.
                        _table.Add("Game External Controller (RailDriver)", "Külső játékvezérlő (RailDriver)");
                        _table.Add("Game Facing Switch Ahead", "Játék Váltóállítás elöl");
                        _table.Add("Game Facing Switch Behind", "Játék Váltóállítás hátul");
                        _table.Add("Game Switch Picked", "Játék Váltóállítás kattintva");
                        _table.Add("Game Signal Picked", "Játék Jelzőállítás kattintva");
                        // This value is the same text as an earlier entry with a different key.
                        // The table accepts that, because only keys need to be unique, and both
                        // lookups return the same string.
                        _table.Add("Game Trailing Switch Ahead", "Játék Váltóállítás elöl");
                        _table.Add("Game Trailing Switch Behind", "Játék Váltóállítás hátul");
                        _table.Add("Game Switch With Mouse", "Játék Váltóállítás egérrel");
                        _table.Add("Game Uncouple With Mouse", "Játék Szétcsatolás egérrel");
                        _table.Add("Game Change Cab", "Játék Vezérállás váltása");
                        _table.Add("Game Request Control", "Játék Irányítás átvétele");
                        _table.Add("Game Multi Player Dispatcher", "Játék Forgalomirányító ablak");
                        _table.Add("Game Multi Player Texting", "Játék Üzenet küldése");
                        _table.Add("Game Switch Manual Mode", "Játék Kézi forgalomirányítás");
                        _table.Add("Game Clear Signal Forward", "Játék Vágányút beállítása elöl");
                        _table.Add("Game Clear Signal Backward", "Játék Vágányút beállítása hátul");
                        _table.Add("Game Reset Signal Forward", "Játék Vágányút törlése elöl");
                        _table.Add("Game Reset Signal Backward", "Játék Vágányút törlése hátul");
                        _table.Add("Game Autopilot Mode", "Játék Robotpilóta üzemmód");
                        _table.Add("Game Suspend Old Player", "Játék Korábbi játékos felfüggesztése");
                        // The "Display " group follows the same rule as the "Game " group. The
                        // category word is the first part of the key, so a lookup must include it.
                        _table.Add("Display Next Window Tab", "Megjelenítés Következő ablakfül");
                        _table.Add("Display Help Window", "Megjelenítés Súgóablak");
                        _table.Add("Display Track Monitor Window", "Megjelenítés Pályafigyelő ablak");
                        _table.Add("Display HUD", "Megjelenítés HUD");
                        _table.Add("Display Train Driving Window", "Megjelenítés Vonatok Listája");
                        _table.Add("Display Car Labels", "Megjelenítés Kocsik címkéi");
                        _table.Add("Display Station Labels", "Megjelenítés Állomások címkéi");
                        _table.Add("Display Switch Window", "Megjelenítés Váltóállító ablak");
                        _table.Add("Display Train Operations Window", "Megjelenítés Vonatvizsgáló ablak");
                        _table.Add("Display Next Station Window", "Megjelenítés Következő állomások ablaka");
                        _table.Add("Display Compass Window", "Megjelenítés Iránytű ablak");
                        _table.Add("Display Basic HUD Toggle", "Megjelenítés Alap HUD-ra váltás");
                        _table.Add("Display Train List Window", "Megjelenítés Vonatok Listája");
                        _table.Add("Display Passenger List Window", "Megjelenítés Vonatok Listája");
                        // The "Debug " entries are keyed the same way. Pairs such as "Speed Up"
                        // and "Speed Down" differ only in their last word, so each needs its own
                        // Add.
                        _table.Add("Debug Speed Up", "Hibakeresés Idő gyorsítása");
                        _table.Add("Debug Speed Down", "Hibakeresés Idő lassítása");
                        _table.Add("Debug Speed Reset", "Hibakeresés Időgyorsítás alaphelyzetbe");
                        _table.Add("Debug Overcast Increase", "Hibakeresés Borússág növelése");
                        _table.Add("Debug Overcast Decrease", "Hibakeresés Borússág csökkentése");
                        _table.Add("Debug Fog Increase", "Hibakeresés Köd növelése");
                        _table.Add("Debug Fog Decrease", "Hibakeresés Köd csökkentése");
                        _table.Add("Debug Precipitation Increase", "Hibakeresés Csapadék növelése");
                        _table.Add("Debug Precipitation Decrease", "Hibakeresés Csapadék csökkentése");
                        // Adding "Liquidity" makes this key distinct from "Debug Precipitation
                        // Increase" above. A lookup matches only on the whole key, never on a
                        // prefix, so the shorter key does not swallow this one.
                        _table.Add("Debug Precipitation Liquidity Increase", "Hibakeresés Csapadék növelése");
                        _table.Add("Debug Precipitation Liquidity Decrease", "Hibakeresés Csapadék csökkentése");
                        _table.Add("Debug Weather Change", "Hibakeresés Időjárás megváltoztatása");
                        _table.Add("Debug Clock Forwards", "Hibakeresés Óra előre");
                        _table.Add("Debug Clock Backwards", "Hibakeresés Óra hátra");
                        _table.Add("Debug Logger", "Hibakeresés Adatrögzítő");
                        _table.Add("Debug Lock Shadows", "Hibakeresés Árnyékok rögzítése");
                        // Multi-word keys keep single spaces between words. A lookup with doubled
                        // spaces or trailing blanks is a different string and is not found.
                        _table.Add("Debug Dump Keyboard Map", "Hibakeresés Billentyűzetkiosztás mentése");
                        _table.Add("Debug Log Render Frame", "Hibakeresés Render frame naplózása");
                        _table.Add("Debug Tracks", "Hibakeresés Vágányok");
                        _table.Add("Debug Signalling", "Hibakeresés Jelzők");
                        _table.Add("Debug Reset Wheel Slip", "Hibakeresés Kerékcsúszás leállítása");
                        _table.Add("Debug Toggle Advanced Adhesion", "Hibakeresés Fejlett súrlódás be/ki");
                        _table.Add("Debug Sound Form", "Hibakeresés Hang");
                        _table.Add("Debug Physics Form", "Hibakeresés Fizika");
                        _table.Add("Debug Toggle Confirmations", "Hibakeresés Fejlett súrlódás be/ki");
                        // Camera keys include their "Camera " prefix and punctuation, such as the
                        // parentheses in "Pan (Rotate) Left". "Pan (Rotate)" and "Rotate (Pan)"
                        // are therefore distinct keys even though the words are the same.
                        _table.Add("Camera Cab", "Kamera Vezérállás");
                        // "Camera " entries are keyed like the other groups, with the category
                        // word first. The stored Hungarian text for each is returned unchanged.
                        _table.Add("Camera Change Passenger Viewpoint", "Kamera Utaskamera");
                        _table.Add("Camera Toggle 3D Cab", "Kamera Vezérálláskép ki/be");
                        _table.Add("Camera Toggle Show Cab", "Kamera Vezérálláskép ki/be");
                        _table.Add("Camera Toggle Letterbox Cab", "Kamera Vezérálláskép ki/be");
                        _table.Add("Camera Head Out Forward", "Kamera Kihajolás előrenézve");
                        _table.Add("Camera Head Out Backward", "Kamera Kihajolás hátranézve");
                        _table.Add("Camera Outside Front", "Kamera Kívül elöl");
                        _table.Add("Camera Outside Rear", "Kamera Kívül hátul");
                        _table.Add("Camera Trackside", "Kamera Pálya mellett");
                        // This key contains "SpecialTracksidePoint" written with no spaces.
                        // "Camera Special Trackside Point" would be a different key and would not
                        // match.
                        _table.Add("Camera SpecialTracksidePoint", "Kamera Pálya mellett");
                        _table.Add("Camera Passenger", "Kamera Utaskamera");
                        _table.Add("Camera Brakeman", "Kamera Fékállás");
                        _table.Add("Camera Free", "Kamera Szabad");
                        _table.Add("Camera Previous Free", "Kamera Előző szabad");
                        _table.Add("Camera Reset", "Kamera Alaphelyzet");
                        _table.Add("Camera Move Fast", "Kamera Gyors mozgás");
                        _table.Add("Camera Move Slow", "Kamera Lassú mozgás");
                        _table.Add("Camera Pan (Rotate) Left", "Kamera Balra húzás (fordulás)");
                        _table.Add("Camera Pan (Rotate) Right", "Kamera Jobbra húzás (fordulás)");
                        _table.Add("Camera Pan (Rotate) Up", "Kamera Felfelé húzás (fordulás)");
                        _table.Add("Camera Pan (Rotate) Down", "Kamera Lefelé húzás (fordulás)");
                        // The "(Move Z)" suffix is part of the key. Zoom In and Zoom Out differ
                        // only in the word before the parentheses.
                        _table.Add("Camera Zoom In (Move Z)", "Kamera Nagyítás (Z irányba mozgás)");
                        _table.Add("Camera Zoom Out (Move Z)", "Kamera Kicsinyítés (Z irányba mozgás)");
                        _table.Add("Camera Rotate (Pan) Left", "Kamera Balra fordulás (húzás)");
                        _table.Add("Camera Rotate (Pan) Right", "Kamera Jobbra fordulás (húzás)");
                        _table.Add("Camera Rotate (Pan) Up", "Kamera Felfelé fordulás (húzás)");
                        _table.Add("Camera Rotate (Pan) Down", "Kamera Lefelé fordulás (húzás)");
                        // The four car-selection keys end in Next, Previous, First and Last. Each
                        // is a separate Add, so none can be reached by searching for a shared
                        // prefix.
                        _table.Add("Camera Car Next", "Kamera Következő kocsi");
                        _table.Add("Camera Car Previous", "Kamera Előző kocsi");
                        _table.Add("Camera Car First", "Kamera Első kocsi");
                        _table.Add("Camera Car Last", "Kamera Utolsó kocsi");
                        _table.Add("Camera Jumping Trains", "Kamera Másik vonat");
                        _table.Add("Camera Jump Back Player", "Kamera Játékos vonata");
                        _table.Add("Camera Jump See Switch", "Kamera Ugrás a váltóhoz");
                        _table.Add("Camera Vibrate", "Kamera Rázkódás");
                        _table.Add("Camera Scroll Right", "Kamera Jobbra húzás (fordulás)");
                        _table.Add("Camera Scroll Left", "Kamera Következő kocsi");
                        _table.Add("Camera Browse Backwards", "Kamera Kihajolás hátranézve");
                        _table.Add("Camera Browse Forwards", "Kamera Kihajolás előrenézve");
                        // Hashtable's default string equality compares by ordinal, code unit by
                        // code unit. Keys with accented letters such as "ř" match only when the
                        // lookup uses the same character sequence, so a decomposed form of the
                        // same letter would miss.
                        _table.Add("TCS Zapnout VZ", "");
                        _table.Add("TCS Přepnout VZ", "");
                        // Control keys carry a fixed prefix such as "Control_Classic " or
                        // "Control_CZSK " as part of the msgid. A lookup without that prefix will
                        // not find these entries.
                        _table.Add("Control_Classic Forwards", "Irányítás Előre");
                        // Forwards and Backwards are added as two separate keys, each with its own
                        // text.
                        _table.Add("Control_Classic Backwards", "Irányítás Hátra");
                        _table.Add("Control_Classic Throttle Increase", "Irányítás Menetszabályzó növelése");
                        _table.Add("Control_Classic Throttle Decrease", "Irányítás Menetszabályzó csökkentése");
                        _table.Add("Control_Classic Throttle Zero", "Irányítás Menetszabályzó alaphelyzetbe");
                        _table.Add("Control_Classic Gear Up", "Irányítás Sebességfokozat fel");
                        _table.Add("Control_Classic Gear Down", "Irányítás Sebességfokozat le");
                        _table.Add("Control_Classic Train Brake Increase", "Irányítás Vonatfék növelése");
                        _table.Add("Control_Classic Train Brake Decrease", "Irányítás Vonatfék csökkentése");
                        _table.Add("Control_Classic Train Brake Zero", "Irányítás Vonatfék alaphelyzetbe");
                        _table.Add("Control_Classic Engine Brake Increase", "Irányítás Mozdonyfék növelése");
                        _table.Add("Control_Classic Engine Brake Decrease", "Irányítás Mozdonyfék csökkentése");
                        // The trailing " Alternative" makes this key different from
                        // "Control_Classic Engine Brake Increase" above. Both are therefore
                        // present, even though their values are the same text.
                        _table.Add("Control_Classic Engine Brake Increase Alternative", "Irányítás Mozdonyfék növelése");
                        _table.Add("Control_Classic Engine Brake Decrease Alternative", "Irányítás Mozdonyfék csökkentése");
                        _table.Add("Control_Classic Brakeman Brake Increase", "Irányítás Vonatfék növelése");
                        _table.Add("Control_Classic Brakeman Brake Decrease", "Irányítás Vonatfék csökkentése");
                        _table.Add("Control_Classic Dynamic Brake Increase", "Irányítás Dinamikus fék növelése");
                        _table.Add("Control_Classic Dynamic Brake Decrease", "Irányítás Dinamikus fék csökkentése");
                        _table.Add("Control_Classic Bail Off", "Irányítás Fék kiengedése");
                        _table.Add("Control_Classic Initialize Brakes", "Irányítás Fékek üzembe helyezése");
                        _table.Add("Control_Classic Handbrake Full", "Irányítás Kézifék be");
                        _table.Add("Control_Classic Handbrake None", "Irányítás Kézifék ki");
                        // The slash in "Show/Hide" is ordinary text. The whole string, slash
                        // included, is one msgid.
                        _table.Add("Control_Classic Odometer Show/Hide", "Irányítás Útmérő Megjelenítés/Elrejtés");
                        _table.Add("Control_Classic Odometer Reset", "Irányítás Útmérő nullázása");
                        _table.Add("Control_Classic Odometer Direction", "Irányítás Útmérő Mérési iránya");
                        _table.Add("Control_Classic Retainers On", "Irányítás Légfékvisszatartó szelepek be");
                        _table.Add("Control_Classic Retainers Off", "Irányítás Légfékvisszatartó szelepek ki");
                        _table.Add("Control_Classic Brake Hose Connect", "Irányítás Fékvezeték csatlakoztatása");
                        _table.Add("Control_Classic Brake Hose Disconnect", "Irányítás Fékvezeték szétbontása");
                        _table.Add("Control_Classic Alerter", "Irányítás Éberségjelző");
                        _table.Add("Control_Classic Emergency Push Button", "Irányítás Vészfék ütőgomb");
                        _table.Add("Control_Classic Sander", "Irányítás Homokoló");
                        _table.Add("Control_Classic Sander Toggle", "Irányítás Homokoló ki/be");
                        _table.Add("Control_Classic Wiper", "Irányítás Ablaktörlő");
                        _table.Add("Control_Classic Horn", "Irányítás Kürt");
                        _table.Add("Control_Classic Bell", "Irányítás Harang");
                        _table.Add("Control_Classic Bell Toggle", "Irányítás Harang ki/be");
                        _table.Add("Control_Classic Door Left", "Irányítás Baloldali ajtók");
                        _table.Add("Control_Classic Door Right", "Irányítás Jobboldali ajtók");
                        _table.Add("Control_Classic Mirror", "Irányítás Tükrök");
                        _table.Add("Control_Classic Light", "Irányítás Fények");
                        _table.Add("Control_Classic Flood Light", "Irányítás Jobboldali ajtók");
                        // The digit is part of each pantograph key, so "Pantograph 1" to
                        // "Pantograph 4" are four entries. "Pantograph 5" has none.
                        _table.Add("Control_Classic Pantograph 1", "Irányítás 1-es áramszedő");
                        _table.Add("Control_Classic Pantograph 2", "Irányítás 2-es áramszedő");
                        _table.Add("Control_Classic Pantograph 3", "Irányítás 3-es áramszedő");
                        _table.Add("Control_Classic Pantograph 4", "Irányítás 4-es áramszedő");
                        _table.Add("Control_Classic Circuit Breaker Closing Order", "");
                        _table.Add("Control_Classic Circuit Breaker Opening Order", "");
                        _table.Add("Control_Classic Circuit Breaker Closing Authorization", "");
                        _table.Add("Control_Classic Diesel Player", "Irányítás Irányított gép");
                        _table.Add("Control_Classic Diesel Helper", "Irányítás Segédgép");
                        _table.Add("Control_Classic Headlight Increase", "Irányítás Homlokfény fel");
                        _table.Add("Control_Classic Headlight Decrease", "Irányítás Homlokfény le");
                        _table.Add("Control_Classic Injector 1 Increase", "Irányítás Bal gőzsugárszivattyú növelése");
                        _table.Add("Control_Classic Injector 1 Decrease", "Irányítás Bal gőzsugárszivattyú csökkentése");
                        // "Injector 1" is added after the longer "Injector 1 Increase" and
                        // "Decrease" keys. The order of Adds does not affect lookup, because a
                        // Hashtable finds each key by exact match, whatever order the entries went
                        // in.
                        _table.Add("Control_Classic Injector 1", "Irányítás Bal gőzsugárszivattyú");
                        _table.Add("Control_Classic Injector 2 Increase", "Irányítás Jobb gőzsugárszivattyú növelése");
                        _table.Add("Control_Classic Injector 2 Decrease", "Irányítás Jobb gőzsugárszivattyú csökkentése");
                        _table.Add("Control_Classic Injector 2", "Irányítás Jobb gőzsugárszivattyú");
                        _table.Add("Control_Classic Blowdown Valve", "");
                        _table.Add("Control_Classic Blower Increase", "Irányítás Gőzsugár-fúvóka nyitása");
                        _table.Add("Control_Classic Blower Decrease", "Irányítás Gőzsugár-szivattyú zárása");
                        _table.Add("Control_Classic Steam Heat Increase", "Irányítás Gőzfűtés növelése");
                        _table.Add("Control_Classic Steam Heat Decrease", "Irányítás Gőzfűtés csökkentése");
                        _table.Add("Control_Classic Damper Increase", "Irányítás Légbefúvó növelése");
                        _table.Add("Control_Classic Damper Decrease", "Irányítás Légbefúvó csökkentése");
                        _table.Add("Control_Classic Firebox Open", "Irányítás Tűzszekrény nyitása");
                        _table.Add("Control_Classic Firebox Close", "Irányítás Tűzszekrény zárása");
                        _table.Add("Control_Classic Firing Rate Increase", "Irányítás Tüzelőadagolás növelése");
                        _table.Add("Control_Classic Firing Rate Decrease", "Irányítás Tüzelőadagolás csökkentése");
                        _table.Add("Control_Classic Fire Shovel Full", "Irányítás Egy lapát szén rádobása");
                        _table.Add("Control_Classic Cylinder Cocks", "Irányítás Hengercsapok");
                        // The Large and Small ejector keys are distinct keys that store the same
                        // texts as the injector entries. Each msgid still needs its own entry.
                        _table.Add("Control_Classic Large Ejector Increase", "Irányítás Bal gőzsugárszivattyú növelése");
                        _table.Add("Control_Classic Large Ejector Decrease", "Irányítás Bal gőzsugárszivattyú csökkentése");
                        _table.Add("Control_Classic Small Ejector Increase", "Irányítás Bal gőzsugárszivattyú növelése");
                        _table.Add("Control_Classic Small Ejector Decrease", "Irányítás Bal gőzsugárszivattyú csökkentése");
                        _table.Add("Control_Classic Vacuum Exhauster", "");
                        _table.Add("Control_Classic Cylinder Compound", "Irányítás Kompaund Hengerek");
                        _table.Add("Control_Classic Firing", "Irányítás Tüzelés");
                        _table.Add("Control_Classic Refill", "Irányítás Üzemanyag-újratöltés");
                        _table.Add("Control_Classic Water Scoop", "");
                        // "ImmediateRefill" is written as one word inside this key. The form with
                        // a space is a separate string that is not in the table.
                        _table.Add("Control_Classic ImmediateRefill", "Irányítás Azonnali újratöltés");
                        _table.Add("Control_Classic Turntable Clockwise", "Irányítás Hengercsapok");
                        // This stored text does not begin with the "Irányítás " wording used by
                        // most neighbouring values. Values are returned exactly as stored, and
                        // nothing adds a prefix to them.
                        _table.Add("Control_Classic Turntable Counterclockwise", "Fordítókorong az óramutató járásával ellentétes irányba");
                        _table.Add("Control_Classic Cab Radio", "Vezetőállás Rádió");
                        _table.Add("Control_Classic AI Fire On", "Irányítás Tűzszekrény nyitása");
                        _table.Add("Control_Classic AI Fire Off", "Irányítás Fék kiengedése");
                        _table.Add("Control_Classic AI Fire Reset", "Irányítás Tűzszekrény zárása");
                        // "Battery" and "PowerKey" are the last "Control_Classic " keys. Their
                        // values are plain Hungarian text with no group wording in front.
                        _table.Add("Control_Classic Battery", "Akkufőkapcsoló");
                        _table.Add("Control_Classic PowerKey", "Pakketkulcs");
                        // The "Control_CZSK " prefix starts a separate key group. "Control_CZSK
                        // Mirel On" and "Control_Classic Mirel On" would be two different keys,
                        // and only the first appears here.
                        _table.Add("Control_CZSK Mirel Off", "Mirel kikapcsolása");
                        _table.Add("Control_CZSK Mirel On", "Mirel bekapcsolása");
                        _table.Add("Control_CZSK Speed Regulator Mode Increase", "Irányítás Gőzfűtés növelése");
                        _table.Add("Control_CZSK Speed Regulator Mode Descrease", "Irányítás Gőzfűtés csökkentése");
                        // Selected Speed Increase and Decrease each have their own entry, distinct
                        // from the "Speed Regulator Mode" keys above.
                        _table.Add("Control_CZSK Selected Speed Increase", "Menet/fék üzem kiválasztott sebesség növelése");
                        _table.Add("Control_CZSK Selected Speed Decrease", "Menet/fék üzem kiválasztott sebesség csökkentése");
                        _table.Add("Control_CZSK Speed Regulator Max Acceleration Increase", "");
                        _table.Add("Control_CZSK Speed Regulator Max Acceleration Decrease", "");
                        _table.Add("Control_CZSK Number Of Axles Increase", "Tengelyszám növelése");
                        _table.Add("Control_CZSK Number Of Axles Decrease", "Tengelyszám csökkentése");
                        _table.Add("Control_CZSK Restricted Speed Zone Active", "Automata menet/fék üzem csökkentett sebesség aktiválása");
                        _table.Add("Control_CZSK Cruise Control Mode Increase", "Automata menet/fék üzem kiválaszott sebesség növelése");
                        _table.Add("Control_CZSK Cruise Control Mode Decrease", "Automata menet/fék üzem kiválaszott sebesség csökkentése");
                        _table.Add("Control_CZSK Confirm Selected Speed", "Automata menet/fék üzem kiválaszott sebesség elfogadása");
                        // Parentheses and a slash are both inside this key. A lookup must
                        // reproduce "(Passenger/Cargo)" exactly to match.
                        _table.Add("Control_CZSK Train Type Change (Passenger/Cargo)", "Automata menet/fék üzem vonattípus kiválaszta (Személy/teher)");
                        // Each selectable speed is its own msgid with the number written into the
                        // text. There is one entry for every step of 10 from 10 to 200, and a
                        // lookup must use the same number and "kph/mph" wording to match.
                        _table.Add("Control_CZSK Select Speed 10 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 10km/h");
                        _table.Add("Control_CZSK Select Speed 20 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 20km/h");
                        _table.Add("Control_CZSK Select Speed 30 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 30km/h");
                        _table.Add("Control_CZSK Select Speed 40 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 40km/h");
                        _table.Add("Control_CZSK Select Speed 50 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 50km/h");
                        _table.Add("Control_CZSK Select Speed 60 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 60km/h");
                        _table.Add("Control_CZSK Select Speed 70 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 70km/h");
                        _table.Add("Control_CZSK Select Speed 80 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 80km/h");
                        _table.Add("Control_CZSK Select Speed 90 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 90km/h");
                        _table.Add("Control_CZSK Select Speed 100 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 100km/h");
                        _table.Add("Control_CZSK Select Speed 110 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 110km/h");
                        _table.Add("Control_CZSK Select Speed 120 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 120km/h");
                        _table.Add("Control_CZSK Select Speed 130 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 130km/h");
                        _table.Add("Control_CZSK Select Speed 140 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 140km/h");
                        _table.Add("Control_CZSK Select Speed 150 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 150km/h");
                        _table.Add("Control_CZSK Select Speed 160 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 160km/h");
                        _table.Add("Control_CZSK Select Speed 170 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 170km/h");
                        _table.Add("Control_CZSK Select Speed 180 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 180km/h");
                        _table.Add("Control_CZSK Select Speed 190 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 190km/h");
                        // 200 is the largest speed step with an entry. A lookup for "Control_CZSK
                        // Select Speed 210 kph/mph" finds nothing in this table. The stored value
                        // writes the unit as "km/h" with no space after the number.
                        _table.Add("Control_CZSK Select Speed 200 kph/mph", "Automata menet/fék üzem sebesség kiválasztása 200km/h");
                        // The \" escapes put literal quote characters into the stored Hungarian
                        // text. They are part of the value, not delimiters.
                        _table.Add("Control_CZSK Mirel Key Plus", "Mirel \"plussz\" gomb");
                        _table.Add("Control_CZSK Mirel Key Minus", "Mirel \"mínusz\" gomb");
                        _table.Add("Control_CZSK Mirel Key Enter", "Mirel \"enter\" gomb");
                        _table.Add("Control_CZSK Cab Select Increase", "Irányítás Gőzfűtés növelése");
                        _table.Add("Control_CZSK Cab Select Decrease", "Irányítás Gőzfűtés csökkentése");
                        _table.Add("Control_CZSK Display Key Position", "");
                        // "Change Key Position" and "Display Key Position" are separate keys, even
                        // though both end in "Key Position".
                        _table.Add("Control_CZSK Change Key Position", "Pakettkulcs be/ki");
                        // These keys differ only in their trailing " +" or " -" and in the system
                        // label. That is enough to make each one a separate key, but it means a
                        // retyped key must keep the exact spacing before the sign.
                        _table.Add("Control_CZSK HV2 1-system +", "Főmegszakító kiválasztása fel");
                        _table.Add("Control_CZSK HV3 2-system +", "Főmegszakító kiválasztása fel");
                        _table.Add("Control_CZSK HV3 2-system -", "Főmegszakító kiválasztása le");
                        _table.Add("Control_CZSK HV4 2-system +", "Főmegszakító kiválasztása fel");
                        _table.Add("Control_CZSK HV4 2-system -", "Főmegszakító kiválasztása le");
                        _table.Add("Control_CZSK HV5 2-system +", "Főmegszakító kiválasztása fel");
                        _table.Add("Control_CZSK HV5 2-system -", "Főmegszakító kiválasztása le");
                        // "Pantograph3" has no space before the digit, unlike the Control_Classic
                        // "Pantograph 1" style. The CZSK and Classic pantograph keys therefore
                        // never collide.
                        _table.Add("Control_CZSK Pantograph3 +", "Irányítás 1-es áramszedő");
                        _table.Add("Control_CZSK Pantograph3 -", "Irányítás 1-es áramszedő");
                        _table.Add("Control_CZSK Pantograph4 +", "Irányítás 1-es áramszedő");
                        _table.Add("Control_CZSK Pantograph4 -", "Irányítás 1-es áramszedő");
                        _table.Add("Control_CZSK Compressor I Combined +", "Légsűrítő kapcsoló fel");
                        _table.Add("Control_CZSK Compressor I Combined -", "Légsűrítő kapcsoló le");
                        _table.Add("Control_CZSK Compressor II Combined +", "Légsűrítő 2 kapcsoló fel");
                        _table.Add("Control_CZSK Compressor II Combined -", "Légsűrítő 2 kapcsoló le");
                        // "Off/On" with its slash is one token in the key. The stored text is a
                        // single phrase, not one text for each state.
                        _table.Add("Control_CZSK AuxCompressor Off/On", "Segédlégsűrítő bekapcsolása");
                        _table.Add("Control_CZSK Compressor I Mode Off/Auto", "1-es légsűrítő bekapcsolás/kikapcsolás/Automata");
                        _table.Add("Control_CZSK Compressor II Mode Off/Auto", "2-es légsűrítő bekapcsolás/kikapcsolás/Automata");
                        _table.Add("Control_CZSK Heating Off/On", "Vonatfűtés be/ki");
                        _table.Add("Control_CZSK Heating in Cab Off/On", "Vezetőállásfűtés be/ki");
                        // The voltage list "25kV/both/3kV" is one piece of text in the key. The
                        // stored value follows the same slash-separated layout.
                        _table.Add("Control_CZSK Locomotive PowerVoltage 25kV/both/3kV", "Feszültség beállítása 25kV/mindkettő/3kV");
                        _table.Add("Control_CZSK Quickrelease button", "");
                        _table.Add("Control_CZSK Lowpressurerelease button", "");
                        _table.Add("Control_CZSK Breakpower button", "Vészütőgomb");
                        // The Diesel Controller has three separate keys, ending in "+", "-" and
                        // "In/Out". Each one maps to its own stored text.
                        _table.Add("Control_CZSK Diesel Controller +", "Irányváltó előre");
                        _table.Add("Control_CZSK Diesel Controller -", "Irányváltó Hátra");
                        _table.Add("Control_CZSK Diesel Controller In/Out", "Irányváltó kar be/ki helyezése");
                        _table.Add("Control_CZSK RDST Breaker", "Éberségi kiömlőszelep be/ki");
                        _table.Add("Control_CZSK Lap button", "Irányítás Sebességfokozat le");
                        // The "Set " entries have no category prefix like the command groups
                        // above. Their keys are matched on the text exactly as written.
                        _table.Add("Set Power Supply Station Location", "Alállomások helyeinek beállítása");
                        // The Voltage keys end in "25k", "3k" and "0". Because keys compare as
                        // whole strings, "Set Voltage 3k" does not match "Set Voltage 3kV".
                        _table.Add("Set Voltage 25k", "Feszültség 25kV-ra állítva");
                        _table.Add("Set Voltage 3k", "Feszültség 3kV-ra állítva");
                        _table.Add("Set Voltage 0", "Feszültség 0-ra állítva");
                        // This is the last Add. Once it returns, the code goes on to set
                        // TableInitialized, so an exception from any earlier Add leaves the flag
                        // false.
                        _table.Add("Set Delete Voltage Marker", "");
                        // The flag is set only after the last Add has returned. If any Add throws,
                        // the flag stays false and the finally block still releases the lock.
                        TableInitialized = true;
                    }
                }
                finally {
                    // Exits only when Enter reported success, and releases the object that Enter
                    // locked.
                    if (_lockWasTaken) System.Threading.Monitor.Exit(_lockOn);
                }
            }
        }
        /// <summary>
        /// Builds and returns a new empty Hashtable on every call. Nothing is added to it here, so
        /// this catalogue supplies no plural msgid entries. Each caller also gets its own instance
        /// and can change it without affecting any other caller.
        /// </summary>
        public static Hashtable GetMsgidPluralTable() {
            // The method is static and creates a fresh table on every call. It needs neither an
            // instance nor the lock used by ReadResources.
            Hashtable _messages = new Hashtable();
            // The returned table has a Count of 0. A caller that looks up any plural msgid in it
            // gets no entry.
            return _messages;
        }
    }
}

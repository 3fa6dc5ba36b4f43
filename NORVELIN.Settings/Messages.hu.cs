/*
 * Supplies Hungarian translations for a set of English user-interface strings through the GNU
 * gettext resource-set mechanism. ReadResources fills the inherited Hashtable, which maps each
 * English message id to its Hungarian text. A lock and a flag make sure the fill completes only
 * once, even when several threads call at the same time. PluralForms gives the rule for choosing
 * between singular and plural text. GetMsgidPluralTable reports that no message here has a plural
 * variant. The constructor adds no entries, so the table stays empty until ReadResources has run.
 */
using System.Collections;
using System.Resources;
using System.Threading;
using GNU.Gettext;

namespace NORVELIN.Settings {
    /// <summary>
    /// Keeps all of its translations in the inherited Table and TableInitialized members, filling
    /// them lazily in ReadResources rather than when the object is built.
    /// </summary>
    public class __UESCAPED__NORVELIN_u002eSettings_hu : GettextResourceSet {
        /// <summary>
        /// The constructor body is empty, so creating an instance loads nothing; every entry
        /// arrives through ReadResources.
        /// </summary>
        public 
        __UESCAPED__NORVELIN_u002eSettings_hu() {
            }

        /// <summary>
        /// Returns the catalog's plural rule as a gettext plural-forms expression: nplurals
        /// declares how many forms exist, and plural computes a form index from a count n.
        /// </summary>
        public override string PluralForms {
            get {
                // Two forms: the expression yields 0 when n equals 1 and 1 otherwise, so n = 1
                // selects index 0, while n = 0, n = 2 or n = 5 select index 1.
                return "nplurals=2; plural=(n != 1);";
            }
        }

        /// <summary>
        /// Loads every translation into Table using double-checked locking, where the flag is
        /// tested once without the lock and once inside it.
        /// </summary>
        protected override void 
        ReadResources() {
            // Fast path: once the table is flagged as initialized, later calls return here without
            // ever taking the lock.
            if ((this.TableInitialized == false)) {
                // Locks on the instance itself, so any other code that locks this same object also
                // waits while the table is being filled.
                lock (this) {
                    // Re-checked under the lock because another thread may have completed the fill
                    // between the first test and getting the lock; Hashtable.Add throws
                    // ArgumentException for a key already present, so a second fill would fail on
                    // its first entry.
                    if ((this.TableInitialized == false)) {
                        // Creates the table only when none exists and otherwise reuses the
                        // existing one; any entry it already holds under one of the keys below
                        // would make the matching Add throw.
                        if ((this.Table == null)) {
                            this.Table = new Hashtable();
                        }
                        // Local alias for the same Hashtable object, so every Add below lands in
                        // this.Table.
                        Hashtable loadedTable = this.Table;
                        // Each key is an English message id and each value its Hungarian text.
                        // Keys must be unique and match the ids exactly, including case and
                        // spacing, because Hashtable compares string keys with case-sensitive
                        // ordinal equality. Each id begins with a group word, and its translation
                        // starts with the matching Hungarian word; this block is the Game group.
                        loadedTable.Add("Game Pause Menu", "Játék Szünet menü");
                        loadedTable.Add("Game Save", "Játék Mentés");
                        loadedTable.Add("Game Quit", "Játék Kilépés");
                        loadedTable.Add("Game Pause", "Játék Szünet");
                        loadedTable.Add("Game Screenshot", "Játék Képernyőkép");
                        loadedTable.Add("Game Fullscreen", "Játék Teljes képernyő");
                        loadedTable.Add("Game Switch Ahead", "Játék Váltóállítás elöl");
                        loadedTable.Add("Game Switch Behind", "Játék Váltóállítás hátul");
                        loadedTable.Add("Game Switch Picked", "Játék Váltóállítás kattintva");
                        loadedTable.Add("Game Signal Picked", "Játék Jelzőállítás kattintva");
                        loadedTable.Add("Game Switch With Mouse", "Játék Váltóállítás egérrel");
                        loadedTable.Add("Game Uncouple With Mouse", "Játék Szétcsatolás egérrel");
                        loadedTable.Add("Game Change Cab", "Játék Vezérállás váltása");
                        loadedTable.Add("Game Request Control", "Játék Irányítás átvétele");
                        loadedTable.Add("Game Multi Player Dispatcher", "Játék Forgalomirányító ablak");
                        loadedTable.Add("Game Multi Player Texting", "Játék Üzenet küldése");
                        loadedTable.Add("Game Switch Manual Mode", "Játék Kézi forgalomirányítás");
                        loadedTable.Add("Game Clear Signal Forward", "Játék Vágányút beállítása elöl");
                        loadedTable.Add("Game Clear Signal Backward", "Játék Vágányút beállítása hátul");
                        loadedTable.Add("Game Reset Signal Forward", "Játék Vágányút törlése elöl");
                        loadedTable.Add("Game Reset Signal Backward", "Játék Vágányút törlése hátul");
                        // Display group: each translation starts with Megjelenítés, the word used
                        // for Display throughout this block.
                        loadedTable.Add("Display Next Window Tab", "Megjelenítés Következő ablakfül");
                        loadedTable.Add("Display Help Window", "Megjelenítés Súgóablak");
                        loadedTable.Add("Display Track Monitor Window", "Megjelenítés Pályafigyelő ablak");
                        loadedTable.Add("Display HUD", "Megjelenítés HUD");
                        loadedTable.Add("Display Car Labels", "Megjelenítés Kocsik címkéi");
                        loadedTable.Add("Display Station Labels", "Megjelenítés Állomások címkéi");
                        loadedTable.Add("Display Switch Window", "Megjelenítés Váltóállító ablak");
                        loadedTable.Add("Display Train Operations Window", "Megjelenítés Vonatvizsgáló ablak");
                        loadedTable.Add("Display Next Station Window", "Megjelenítés Következő állomások ablaka");
                        loadedTable.Add("Display Compass Window", "Megjelenítés Iránytű ablak");
                        // Debug group: each translation starts with Hibakeresés, mirroring the
                        // Debug prefix of every key in this block.
                        loadedTable.Add("Debug Speed Up", "Hibakeresés Idő gyorsítása");
                        loadedTable.Add("Debug Speed Down", "Hibakeresés Idő lassítása");
                        loadedTable.Add("Debug Speed Reset", "Hibakeresés Időgyorsítás alaphelyzetbe");
                        loadedTable.Add("Debug Overcast Increase", "Hibakeresés Borússág növelése");
                        loadedTable.Add("Debug Overcast Decrease", "Hibakeresés Borússág csökkentése");
                        loadedTable.Add("Debug Fog Increase", "Hibakeresés Köd növelése");
                        loadedTable.Add("Debug Fog Decrease", "Hibakeresés Köd csökkentése");
                        loadedTable.Add("Debug Weather Change", "Hibakeresés Időjárás megváltoztatása");
                        loadedTable.Add("Debug Clock Forwards", "Hibakeresés Óra előre");
                        loadedTable.Add("Debug Clock Backwards", "Hibakeresés Óra hátra");
                        loadedTable.Add("Debug Logger", "Hibakeresés Adatrögzítő");
                        loadedTable.Add("Debug Lock Shadows", "Hibakeresés Árnyékok rögzítése");
                        loadedTable.Add("Debug Dump Keymap", "Hibakeresés Billentyűzetkép");
                        loadedTable.Add("Debug Log Render Frame", "Hibakeresés Render frame naplózása");
                        loadedTable.Add("Debug Tracks", "Hibakeresés Vágányok");
                        loadedTable.Add("Debug Signalling", "Hibakeresés Jelzők");
                        loadedTable.Add("Debug Reset Wheel Slip", "Hibakeresés Kerékcsúszás leállítása");
                        loadedTable.Add("Debug Toggle Advanced Adhesion", "Hibakeresés Fejlett súrlódás be/ki");
                        loadedTable.Add("Debug Sound Form", "Hibakeresés Hang");
                        loadedTable.Add("Debug Physics Form", "Hibakeresés Fizika");
                        loadedTable.Add("Debug Precipitation Increase", "Hibakeresés Csapadék növelése");
                        loadedTable.Add("Debug Precipitation Decrease", "Hibakeresés Csapadék csökkentése");
                        // Camera group: the prefix Kamera is kept in every translation, so entries
                        // remain grouped the same way as their English ids.
                        loadedTable.Add("Camera Cab", "Kamera Vezérállás");
                        loadedTable.Add("Camera 3D Cab", "Kamera 3D vezérállás");
                        loadedTable.Add("Camera Outside Front", "Kamera Kívül elöl");
                        loadedTable.Add("Camera Outside Rear", "Kamera Kívül hátul");
                        loadedTable.Add("Camera Trackside", "Kamera Pálya mellett");
                        loadedTable.Add("Camera Passenger", "Kamera Utaskamera");
                        loadedTable.Add("Camera Brakeman", "Kamera Fékállás");
                        loadedTable.Add("Camera Free", "Kamera Szabad");
                        loadedTable.Add("Camera Previous Free", "Kamera Előző szabad");
                        loadedTable.Add("Camera HeadOut Forward", "Kamera Ablakon kinézés előre");
                        loadedTable.Add("Camera HeadOut Backward", "Kamera Ablakon kinézés hátra");
                        loadedTable.Add("Camera Toggle Show Cab", "Kamera Vezérálláskép ki/be");
                        loadedTable.Add("Camera Reset", "Kamera Alaphelyzet");
                        loadedTable.Add("Camera Move Fast", "Kamera Gyors mozgás");
                        loadedTable.Add("Camera Move Slow", "Kamera Lassú mozgás");
                        loadedTable.Add("Camera Pan Left", "Kamera Pásztázás balra");
                        loadedTable.Add("Camera Pan Right", "Kamera Pásztázás jobbra");
                        loadedTable.Add("Camera Pan Up", "Kamera Pásztázás fel");
                        loadedTable.Add("Camera Pan Down", "Kamera Pásztázás le");
                        loadedTable.Add("Camera Zoom In", "Kamera Nagyítás");
                        loadedTable.Add("Camera Zoom Out", "Kamera Kicsinyítés");
                        loadedTable.Add("Camera Rotate Left", "Kamera Forgatás balra");
                        loadedTable.Add("Camera Rotate Right", "Kamera Forgatás jobbra");
                        loadedTable.Add("Camera Rotate Up", "Kamera Forgatás felfelé");
                        loadedTable.Add("Camera Rotate Down", "Kamera Forgatás lefelé");
                        loadedTable.Add("Camera Car Next", "Kamera Következő kocsi");
                        loadedTable.Add("Camera Car Previous", "Kamera Előző kocsi");
                        loadedTable.Add("Camera Car First", "Kamera Első kocsi");
                        loadedTable.Add("Camera Car Last", "Kamera Utolsó kocsi");
                        loadedTable.Add("Camera Jumping Trains", "Kamera Másik vonat");
                        loadedTable.Add("Camera Jump Back Player", "Kamera Játékos vonata");
                        loadedTable.Add("Camera Jump See Switch", "Kamera Ugrás a váltóhoz");
                        loadedTable.Add("Camera Vibrate", "Kamera Rázkódás");
                        loadedTable.Add("Camera Cab Rotate", "Kamera Vezérállás elforgatása");
                        // Control group: every translation starts with Irányítás. Numbered ids
                        // such as Pantograph1 and Injector2 are separate keys, each with its own
                        // entry.
                        loadedTable.Add("Control Forwards", "Irányítás Előre");
                        loadedTable.Add("Control Backwards", "Irányítás Hátra");
                        loadedTable.Add("Control Throttle Increase", "Irányítás Menetszabályzó növelése");
                        loadedTable.Add("Control Throttle Decrease", "Irányítás Menetszabályzó csökkentése");
                        loadedTable.Add("Control Gear Up", "Irányítás Sebességfokozat fel");
                        loadedTable.Add("Control Gear Down", "Irányítás Sebességfokozat le");
                        loadedTable.Add("Control Train Brake Increase", "Irányítás Vonatfék növelése");
                        loadedTable.Add("Control Train Brake Decrease", "Irányítás Vonatfék csökkentése");
                        loadedTable.Add("Control Engine Brake Increase", "Irányítás Mozdonyfék növelése");
                        loadedTable.Add("Control Engine Brake Decrease", "Irányítás Mozdonyfék csökkentése");
                        loadedTable.Add("Control Dynamic Brake Increase", "Irányítás Dinamikus fék növelése");
                        loadedTable.Add("Control Dynamic Brake Decrease", "Irányítás Dinamikus fék csökkentése");
                        loadedTable.Add("Control Bail Off", "Irányítás Fék kiengedése");
                        loadedTable.Add("Control Initialize Brakes", "Irányítás Fékek üzembe helyezése");
                        loadedTable.Add("Control Handbrake Full", "Irányítás Kézifék be");
                        loadedTable.Add("Control Handbrake None", "Irányítás Kézifék ki");
                        loadedTable.Add("Control Retainers On", "Irányítás Vonatrögzítőfék be");
                        loadedTable.Add("Control Retainers Off", "Irányítás Vonatrögzítőfék ki");
                        loadedTable.Add("Control Brake Hose Connect", "Irányítás Fékvezeték csatlakoztatása");
                        loadedTable.Add("Control Brake Hose Disconnect", "Irányítás Fékvezeték szétbontása");
                        loadedTable.Add("Control Alerter", "Irányítás Éberségjelző");
                        loadedTable.Add("Control Emergency Push Button", "Irányítás Vészfék ütőgomb");
                        loadedTable.Add("Control Sander", "Irányítás Homokoló");
                        loadedTable.Add("Control Sander Toggle", "Irányítás Homokoló ki/be");
                        loadedTable.Add("Control Wiper", "Irányítás Ablaktörlő");
                        loadedTable.Add("Control Horn", "Irányítás Kürt");
                        loadedTable.Add("Control Bell", "Irányítás Harang");
                        loadedTable.Add("Control Bell Toggle", "Irányítás Harang ki/be");
                        loadedTable.Add("Control Door Left", "Irányítás Baloldali ajtók");
                        loadedTable.Add("Control Door Right", "Irányítás Jobboldali ajtók");
                        loadedTable.Add("Control Mirror", "Irányítás Tükrök");
                        loadedTable.Add("Control Light", "Irányítás Fények");
                        loadedTable.Add("Control Pantograph1", "Irányítás 1-es áramszedő");
                        loadedTable.Add("Control Pantograph2", "Irányítás 2-es áramszedő");
                        loadedTable.Add("Control Diesel Player", "Irányítás Irányított gép");
                        loadedTable.Add("Control Diesel Helper", "Irányítás Segédgép");
                        loadedTable.Add("Control Headlight Increase", "Irányítás Homlokfény fel");
                        loadedTable.Add("Control Headlight Decrease", "Irányítás Homlokfény le");
                        loadedTable.Add("Control Injector1 Increase", "Irányítás Bal gőzsugárszivattyú növelése");
                        loadedTable.Add("Control Injector1 Decrease", "Irányítás Bal gőzsugárszivattyú csökkentése");
                        loadedTable.Add("Control Injector1", "Irányítás Bal gőzsugárszivattyú");
                        loadedTable.Add("Control Injector2 Increase", "Irányítás Jobb gőzsugárszivattyú növelése");
                        loadedTable.Add("Control Injector2 Decrease", "Irányítás Jobb gőzsugárszivattyú csökkentése");
                        loadedTable.Add("Control Injector2", "Irányítás Jobb gőzsugárszivattyú");
                        loadedTable.Add("Control Blower Increase", "Irányítás Gőzsugár-fúvóka nyitása");
                        loadedTable.Add("Control Blower Decrease", "Irányítás Gőzsugár-szivattyú zárása");
                        loadedTable.Add("Control Damper Increase", "Irányítás Légbefúvó növelése");
                        loadedTable.Add("Control Damper Decrease", "Irányítás Légbefúvó csökkentése");
                        loadedTable.Add("Control Firebox Open", "Irányítás Tűzszekrény nyitása");
                        loadedTable.Add("Control Firebox Close", "Irányítás Tűzszekrény zárása");
                        loadedTable.Add("Control Firing Rate Increase", "Irányítás Tüzelőadagolás növelése");
                        loadedTable.Add("Control Firing Rate Decrease", "Irányítás Tüzelőadagolás csökkentése");
                        loadedTable.Add("Control Fire Shovel Full", "Irányítás Egy lapát szén rádobása");
                        loadedTable.Add("Control Cylinder Cocks", "Irányítás Hengercsapok");
                        loadedTable.Add("Control Firing", "Irányítás Tüzelés");
                        loadedTable.Add("Control Refill", "Irányítás Üzemanyag-újratöltés");
                        // These three entries each carry one composite-format placeholder, {0},
                        // and every translation keeps it so the same argument is substituted when
                        // the text is formatted. Unlike the entries above, they are full sentences
                        // with no group prefix.
                        loadedTable.Add("{0} requires and is modified by Shift", "A {0} parancs eleve használja a Shift-et, nem lehet módosítani is vele");
                        loadedTable.Add("{0} requires and is modified by Control", "A {0} parancs eleve használja a Control-t, nem lehet módosítani is vele");
                        loadedTable.Add("{0} requires and is modified by Alt", "A {0} parancs eleve használja az Alt-ot, nem lehet módosítani is vele");
                        // Keeps all three placeholders, {0}, {1} and {2}, in the same order as the
                        // key. A placeholder index with no matching argument makes String.Format
                        // throw FormatException, so a translation must not introduce an index the
                        // key lacks.
                        loadedTable.Add("{0} and {1} both match {2}", "{0} és {1} is ehhez rendelve: {2}");
                        // Set only after the last Add, so a thread passing the unlocked test never
                        // treats a partly filled table as complete; if any Add throws first, the
                        // flag stays false.
                        this.TableInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds and returns a new, empty Hashtable on every call, so none of this catalog's
        /// message ids has a plural form. Each caller gets its own instance, and changing one
        /// leaves the others and this resource set unaffected.
        /// </summary>
        public static Hashtable GetMsgidPluralTable() {
            Hashtable loadedTable = new Hashtable();
            return loadedTable;
        }
    }
}

using System;
using System.Collections;
using System.Resources;
using GNU.Gettext;
namespace RunActivity {
	/// <summary>
	/// Derives from GettextResourceSet and overrides two of its members: PluralForms, which
	/// supplies the plural rule, and ReadResources, which fills the inherited Table. The static
	/// GetMsgidPluralTable needs no instance and shares no state with them.
	/// </summary>
	public class RunActivity_hu:GettextResourceSet {
		/// <summary>
		/// Set to true only as the last step of ReadResources, after every entry has been added. It
		/// is read both outside and inside the lock. A thread that sees true skips the lock
		/// entirely, while one that sees false must recheck under the lock before filling the
		/// table.
		/// </summary>
		private bool TableInitialized;
		/// <summary>
		/// The constructor adds no entries; every translation is added later by ReadResources.
		/// </summary>
		public RunActivity_hu():base() {
		}
		/// <summary>
		/// Plural rule in gettext header syntax: nplurals=2 says each count-dependent entry holds
		/// two forms, and plural=(n != 1) gives the index into that pair. For n = 1 the expression
		/// is false, giving index 0; for n = 0, 2 or 25 it is true, giving index 1. The length of
		/// every string[] value added in ReadResources and GetMsgidPluralTable has to match
		/// nplurals.
		/// </summary>
		public override string PluralForms {
			get {
				return "nplurals=2; plural=(n != 1);"
				;
			}
		}
		/// <summary>
		/// Populates the inherited Table with every Hungarian translation, using double-checked
		/// locking so that one completed pass fills the table even when several threads request
		/// strings at the same time. Keys are compared with the Hashtable's default comparer, so
		/// matching is exact and case-sensitive, including spaces, punctuation and embedded
		/// newlines.
		/// </summary>
		protected override void ReadResources() {
			// Fast path: once the flag is true, later calls return without taking the lock or
			// touching the table.
			if (!TableInitialized) {
				// Locks on the instance itself, so only one thread at a time can run the Adds; any
				// other code that locks the same object also contends with this block.
				lock (this) {
					// Second check under the lock: a thread that waited while another filled the
					// table finds the flag already true and skips the Adds. Without this check it
					// would repeat them, and Hashtable.Add throws on the first key that is already
					// present.
					if (!TableInitialized) {
						// Allocates the table only when the base class has not already provided
						// one. An existing table is kept and the entries below are added into it,
						// so it must not already contain any of these keys.
						if (Table == null) Table = new Hashtable();
						// Local alias for the inherited field, used by every Add that follows;
						// both names refer to the same Hashtable object.
						Hashtable table = Table;
						// From here on each entry maps an English message id to its Hungarian
						// text. Hashtable.Add throws ArgumentException if a key is added twice, so
						// every key in this method must be distinct.
						table.Add("Free", "Szabadmozgatású"
						);
						table.Add("Outside Front", "Elülső külső"
						);
						table.Add("Outside Rear", "Hátsó külső"
						);
						table.Add("Brakeman", "Fékezőállás"
						);
						table.Add("Passenger", "Utas"
						);
						table.Add("3D Cab", "3D vezérállás"
						);
						table.Add("Head out", "Kihajolt"
						);
						table.Add("Cab", "Vezérállás"
						);
						table.Add("Trackside", "Pályamenti"
						);
						// A string[] value marks a count-dependent message keyed by its singular
						// English id. Element 0 is used when the plural rule yields 0 (n = 1), and
						// element 1 when it yields 1. Here both elements hold the same text, so
						// counts of 1 and 4 produce the same word.
						table.Add("{0:F0} texture", new string[] {
							"{0: F0} textúra",
							"{0: F0} textúra"
																 }
						);
						table.Add("{0:F0} material", new string[] {
							"{0: F0} anyag",
							"{0: F0} anyag"
																 }
						);
						table.Add("{0:F0} shape", new string[] {
							"{0:F0} modell",
							"{0:F0} modell"
																}
						);
						table.Add("{0:F0} tile", new string[] {
							"{0:F0} mező",
							"{0:F0} mező"
															  }
						);
						table.Add("Cab view not available", "Vezérállás nem elérhető"
						);
						table.Add("In MP, use Alt-F4 to quit directly", "Többrésztvevős módból csak Alt+F4 -gyel lehet kilépni"
						);
						table.Add("Automatic platform and siding labels visible.", "Automatikus peron- és mellékvágánycímkék láthatók."
						);
						table.Add("Platform and siding labels visible.", "Peron- és mellékvágánycímkék láthatók."
						);
						table.Add("Platform labels visible.", "Peroncímkék láthatók."
						);
						table.Add("Siding labels visible.", "Mellékvágánycímkék láthatók."
						);
						table.Add("Platform and siding labels hidden.", "Peron- és mellékvágánycímkék elrejtve."
						);
						table.Add("Train labels visible.", "Vonatcímkék láthatók."
						);
						table.Add("Car labels visible.", "Kocsicímkék láthatók."
						);
						table.Add("Train and car labels hidden.", "Vonat- és kocsicímkék elrejtve."
						);
						table.Add("This car doesn't have a 2D cab", "Ennek a kocsinak nincs 2D vezérállása"
						);
						table.Add("This car doesn't have a 3D cab", "Ennek a kocsinak nincs 3D vezérállása"
						);
						table.Add("messages suppressed", "Visszajelzések elrejtve"
						);
						table.Add("All messages visible", "Kocsicímkék láthatók."
						);
						table.Add("Switched to player control", "Robotpilóta kikapcsolva"
						);
						table.Add("You can't switch from manual to autopilot mode", "Helyi forgalomirányításból nem lehet robotpilótára váltani"
						);
						table.Add("Switched to autopilot", "Robotpilóta bekapcsolva"
						);
						table.Add("Game saved", "A játékállás elmentve"
						);
						// Values for keys with a {0} item keep that item, so the argument placed
						// into the English text is placed into the Hungarian text too; here a
						// suffix follows it directly.
						table.Add("Allowed speed raised to {0}", "A megengedett sebesség {0}-ra emelkedett"
						);
						table.Add("Vibrating at level {0}", "Vibrálás szintje: {0}"
						);
						table.Add("Keyboard map list saved to '{0}'.", "Billentyűzetkiosztási lista mentve: '{0}'."
						);
						table.Add("Keyboard map image saved to '{0}'.", "Billentyűzetkiosztási ábra mentve: '{0}'."
						);
						// Another two-form entry. Because both stored strings are equal, the
						// sentence does not change between one stored viewpoint and several.
						table.Add("{0} viewpoint stored. Use Shift+8 to restore viewpoints.", new string[] {
							"{0} nézőpont van eltárolva. Használd a Shift+B -t a visszaállításhoz.",
							"{0} nézőpont van eltárolva. Használd a Shift+B -t a visszaállításhoz."
																											   }
						);
						// Keys may be whole sentences. This entry matches only a request identical
						// to the key character for character, including the spaces around the
						// colon.
						table.Add("Restoring wrong weather type : trying to restore dynamic weather but save contains user controlled weather", "Rossz időjárástípus betöltése: dinamikus időjárást nem lehet betölteni felhasználó által beállított időjárású mentésből"
						);
						table.Add("Restoring wrong weather type : trying to restore user controlled weather but save contains dynamic weather", "Rossz időjárástípus betöltése: felhasználó által beállított időjárást nem lehet betölteni dinamikus időjárású mentésből"
						);
						table.Add("Increased daylight offset to {0} h", "Időeltolás növelve {0} órára"
						);
						table.Add("Decreased daylight offset to {0} h", "Időeltolás csökkentve {0} órára"
						);
						table.Add("Switching Request Sent to the Server", "A vágányútállítási kérelem el lett küldve az irányítónak"
						);
						table.Add("MSG to Server", "Üzenet a kiszolgálónak"
						);
						table.Add("MSG to All", "Ózenet mindenkinek"
						);
						table.Add("View Train", "Vonat megtekintése"
						);
						// Short keys such as "m" are stored like any other. The value equals the
						// key here, so this entry yields the same text back.
						table.Add("m", "m"
						);
						table.Add("Remove", "Eltávolítás"
						);
						table.Add("Auto Switch", "Auto váltás"
						);
						table.Add("Show Avatars", "Avatárok megjelenítése"
						);
						table.Add("MSG to Selected", "Üzenet a kiválasztottnak"
						);
						table.Add("Compose MSG", "Üzenet szerkesztése"
						);
						table.Add("Res", "Res"
						);
						table.Add("Reply to Selected", "Válasz a kiválasztottnak"
						);
						table.Add("Draw Path", "Útvonal megjelnítése"
						);
						table.Add("Pick Signals", "Jelzők kiválaszthatók"
						);
						table.Add("Pick Switches", "Váltók kiválaszthatók"
						);
						table.Add("Can Join", "Csatlakozhat"
						);
						table.Add("Assist", "Segítő"
						);
						table.Add("Normal", "Normál"
						);
						table.Add("Follow", "Követés"
						);
						table.Add("Penalty", "Büntetés"
						);
						table.Add("Prefer Green", "Zöld előnyben részesítése"
						);
						table.Add("See in Game", "Megtekintés játékban"
						);
						// "Simulation Time", "SimulationTime" and, further on, "Simulation time"
						// are three distinct keys because the default comparison is sensitive to
						// case and spaces. Adding any of them a second time with identical text
						// would throw.
						table.Add("Simulation Time", "Szimulációs idő"
						);
						table.Add("SimulationTime", "SzimulációsIdő"
						);
						table.Add("Show:", "Megjelenítés:"
						);
						table.Add("Platform labels", "Peroncímkék"
						);
						table.Add("Siding labels", "Mellékvágánycímkék"
						);
						table.Add("Signals", "Jelzők"
						);
						table.Add("Signal state", "Jelzésképek"
						);
						table.Add("Train labels", "Vonatcímkék"
						);
						table.Add("Key", "Azonosítók"
						);
						table.Add("Active only", "Csak az aktívak"
						);
						table.Add("All", "Mind"
						);
						table.Add("Daylight offset (hrs)", "Időeltolás (óra)"
						);
						table.Add("Background color", "Háttérszín"
						);
						table.Add("Switches", "Váltók"
						);
						table.Add("To pan, drag with left mouse.", "Pásztázáshoz húzd bal egérgombbal."
						);
						table.Add("Name", "Név"
						);
						table.Add("Dispatch", ""
						);
						table.Add("Timetable", "Menetrend"
						);
						table.Add("State", "Állapot"
						);
						table.Add("To zoom, drag with left and right mouse or scroll mouse wheel.", "Nagyítás bal- és jobbgombbal egyszerre húzással vagy egérgörgővel."
						);
						table.Add("To zoom in to a location, press Shift and click the left mouse.", "Adott helyre nagyítás Shift és bal egérgombbal."
						);
						table.Add("To zoom out of a location, press Alt and click the left mouse.", "Visszakicsinyítés Alt és bal egérgombbal."
						);
						table.Add("Platforms", "Peronok"
						);
						// "Map Window" here and "Map window" further down differ only in the case
						// of one letter. Both can therefore be added, and both map to the same
						// Hungarian text.
						table.Add("Map Window", "Térképablak"
						);
						table.Add("Clear All", "Összes törlése"
						);
						// Different keys may share a value: "Reply Selected" and "Reply to
						// Selected" both give the same phrase. Only keys need to be unique, not
						// values.
						table.Add("Reply Selected", "Válasz a kiválasztottnak"
						);
						table.Add("MessageViewer", "Üzenetablak"
						);
						// Identity entries such as "-" and "0" store the key as its own value, so
						// this entry returns the text unchanged.
						table.Add("-", "-"
						);
						table.Add("0", "0"
						);
						table.Add("Active sounds", "Aktív hangok"
						);
						table.Add("Inactive sounds", "Inaktív hangok"
						);
						table.Add("Sound cache", "Hangok gyorsítótára"
						);
						table.Add("Selected sound", "Kiválasztott hang"
						);
						table.Add("3D", "3D"
						);
						table.Add("Speed", "Sebesség"
						);
						table.Add("Variable 2", "Variable 2"
						);
						table.Add("Variable 3", "Variable 3"
						);
						table.Add("Variable 1", "Variable 1"
						);
						table.Add("Distance", "Távolság"
						);
						table.Add("Volume", "Hangerő"
						);
						table.Add("WavCache", ""
						);
						table.Add("AL Sources", ""
						);
						table.Add("Sound Debug", "Hang hibakeresés"
						);
						table.Add("View Self", "Saját vonat megtekintése"
						);
						table.Add("You", "Te"
						);
						table.Add("Helper", "Segéd"
						);
						table.Add("Disconnected", "nincs cs."
						);
						table.Add("Demote this player", "Játékos lefokozása"
						);
						table.Add("Make this player an assistant", "Játékos legyen asszisztens"
						);
						table.Add("Learn more", "További információ"
						);
						table.Add("You are the dispatcher in this multiplayer session", "Te vagy a diszpécser ebben a többjátékos munkamenetben."
						);
						table.Add("Message all players", "Üzenet minden játékosnak"
						);
						table.Add(">", ""
						);
						table.Add("Messages:", "Üzenetek:"
						);
						table.Add("Simulation time", "Szimulációs idő"
						);
						table.Add("Map customization", "Térkép testreszabása"
						);
						table.Add("All trains", "Minden vonat"
						);
						table.Add("Only active trains", "Csak aktív vonatok"
						);
						table.Add("Train state", "Vonatállapot"
						);
						table.Add("Map features", "Térkép jellemzői"
						);
						table.Add("Rotate between themes", "Témaváltás"
						);
						table.Add("Show simulation time", "Szimulációs idő megjelenítése"
						);
						table.Add("Use anti-aliasing", "Anti-aliasing használata"
						);
						table.Add("Multiplayer settings", "Többjátékos beállítások"
						);
						table.Add("Penalty for speeding && SPAD", "Büntetés gyorshajtásért && SPAD"
						);
						table.Add("Prefer green signals", "Zöld jelzők előnyben részesítése"
						);
						table.Add("Allow new players to join", "Új játékosok csatlakozhatnak"
						);
						table.Add("Map settings and controls", "Térképbeállítások és funkciók"
						);
						table.Add("Follow my train on the map", "A vonatom követése a térképen"
						);
						table.Add("Jump to my train on the map", "Ugrás a vonatomhoz a térképen"
						);
						table.Add("Jump to my train in game", "Ugrás a vonatomhoz a játékban"
						);
						table.Add("Map resolution (m):", "Térképfelbontás (m):"
						);
						table.Add("Allow throwing switches", "A váltók állíthatók"
						);
						table.Add("Allow changing signals", "A jelzők módosíthatók"
						);
						table.Add("Draw next path section", "Előrelátható útvonalszakasz rajzolása"
						);
						table.Add("Players", "Játékosok"
						);
						table.Add("Message the selected player", "Üzenet a kiválasztott játékosnak"
						);
						table.Add("Reply to the selected player", "Válasz a kiválasztott játékosnak"
						);
						table.Add("Player", "Játékos"
						);
						table.Add("Jump to this player in game", "Ugrás ehhez a játékoshoz a játékban"
						);
						table.Add("Follow on the map", "Követés a térképen"
						);
						table.Add("Kick from multiplayer session", "Kirúgás a többjátékos módból"
						);
						table.Add("Set switch to...", "Váltóállítás..."
						);
						table.Add("Main route", "fővágány"
						);
						table.Add("Side route", "Mellékvágány"
						);
						table.Add("Set signal aspect to...", "Jelző aspektus beállítása..."
						);
						table.Add("System controlled", "Rendszer által vezérelt"
						);
						table.Add("Stop", "Megállj"
						);
						table.Add("Approach", ""
						);
						table.Add("Proceed", "Szabad"
						);
						table.Add("Allow call on", "Hívás engedélyezése"
						);
						table.Add("Jump to this train in game", "Ugrás ehhez a vonathoz a játékban"
						);
						table.Add("Follow this train on the map", "A vonat követése a térképen"
						);
						table.Add("Map window", "Térképablak"
						);
						table.Add("Activity Events", "Szolgálat eseményei"
						);
						table.Add("without success", "sikertelenül"
						);
						table.Add("Resume", "Folytatás"
						);
						table.Add("Pause", "Szünet"
						);
						table.Add("Resume and close box", "Folytatás és bezárás"
						);
						table.Add("Close box", "Ablak bezárása"
						);
						table.Add("Quit activity", "Szolgálat befejezése"
						);
						table.Add("Status: Activity paused", "Állapot: Szolgálat szüneteltetve"
						);
						table.Add("Status: Activity resumed", "Állapot: Szolgálat folytatva"
						);
						table.Add("End Activity", "Szolgálat vége"
						);
						table.Add("Status: Activity running", "Állapot: Activity fut"
						);
						// The \n in the key is a real newline character, so a request must contain
						// a newline at the same position to match this entry.
						table.Add("This activity has ended {0}.\nFor a detailed evaluation, see the Help Window (F1).", "A szolgálat {0} ért véget.Részletes kiértékelésért lásd a Súgóablakot <F1>."
						);
						table.Add("Event: {0}", "Esemény: {0}"
						);
						table.Add("Train: {0}", "Vonat: {0}"
						);
						table.Add("Car Operation Menu", "Kocsivizsgálat"
						);
						table.Add("Car ID", "Azonosító"
						);
						// Opposite actions can share one value: "Unset Handbrake" and "Set
						// Handbrake" give the same label. The same holds for the power, MU,
						// battery, angle-cock and bleed-valve pairs that follow.
						table.Add("Unset Handbrake", "Kézifék"
						);
						table.Add("Set Handbrake", "Kézifék"
						);
						table.Add("Power Off", "Főmegszakító"
						);
						table.Add("Power On", "Főmegszakító"
						);
						table.Add("Disconnect MU Connection", "Távvezérlőkábel (szét)csatolása"
						);
						table.Add("Connect MU Connection", "Távvezérlőkábel (szét)csatolása"
						);
						table.Add("Battery Switch Off", "Akkumulátorkapcsoló"
						);
						table.Add("Battery Switch On", "Akkumulátorkapcsoló"
						);
						table.Add("Disonnect Electric Train Supply", "Villamos fűtés"
						);
						table.Add("Connect Electric Train Supply", "Villamos fűtés"
						);
						table.Add("Disconnect Front Brake Hose", ""
						);
						table.Add("Connect Front Brake Hose", ""
						);
						table.Add("Disconnect Rear Brake Hose", ""
						);
						table.Add("Connect Rear Brake Hose", "Légvezetékek"
						);
						table.Add("Close Front Angle Cock", "Első végelzárószelep nyit/zár"
						);
						table.Add("Open Front Angle Cock", "Első végelzárószelep nyit/zár"
						);
						table.Add("Close Rear Angle Cock", "Hátsó végelzárószelep nyit/zár"
						);
						table.Add("Open Rear Angle Cock", "Hátsó végelzárószelep nyit/zár"
						);
						table.Add("Close Bleed Off Valve", "Kieresztőszelep nyit/zár"
						);
						table.Add("Open Bleed Off Valve", "Kieresztőszelep nyit/zár"
						);
						table.Add("Close window", "Ablak bezárása"
						);
						table.Add("Handbrake set", "Kézifék: be"
						);
						table.Add("Handbrake off", "Kézifék: ki"
						);
						table.Add("Power OFF command sent", "Leállítási parancs elküldve"
						);
						table.Add("Power ON command sent", "Elindítási parancs elküldve"
						);
						table.Add("No power command for this type of car!", "Ezt a típusú kocsit nem lehet gépként elindítani!"
						);
						table.Add("MU signal connected", "Távvezérlő kábel csatlakoztatva"
						);
						table.Add("MU signal disconnected", "Távvezérlő kábel szétcsatolva"
						);
						table.Add("No MU command for this type of car!", "Távvezérlés nem lehetséges ennél a típusú kocsinál."
						);
						table.Add("Switch off battery command sent", "Akkumulátor kikapcsolási parancs elküldve"
						);
						table.Add("Switch on battery command sent", "Akkumulátor bekapcsolási parancs elküldve"
						);
						table.Add("Front ETS cable connected", "Első vonatfűtési kábel csatlakoztatva"
						);
						table.Add("Front ETS cable disconnected", "Első vonatfűtési kábel szétcsatlakoztatva"
						);
						table.Add("This car doesn't have an ETS system", "Ez a kocsi nem rendelkezik el. vonatfűtéssel"
						);
						table.Add("Front brake hose connected", "Első féktömlők csatolva"
						);
						table.Add("Front brake hose disconnected", "Első féktömlők szétcsatolva"
						);
						table.Add("Rear brake hose connected", "Első féktömlők csatolva"
						);
						table.Add("Rear brake hose disconnected", "Első féktömlők szétcsatolva"
						);
						table.Add("Front angle cock opened", "Első végelzáró kinyitva"
						);
						table.Add("Front angle cock closed", "Első végelzáró lezárva"
						);
						table.Add("Rear angle cock opened", "Hátsó végelzáró kinyitva"
						);
						table.Add("Rear angle cock closed", "Hátsó végelzáró lezárva"
						);
						table.Add("Bleed off valve opened", "Kieresztőszelep nyitva"
						);
						table.Add("Bleed off valve closed", "Kieresztőszelep lezárva"
						);
						table.Add("Compass", "Iránytű"
						);
						table.Add("Lat:", "Szél:"
						);
						table.Add("Lon:", "Hossz:"
						);
						table.Add("Compose Message (e.g.   receiver1, receiver2: message body)", "Üzenet beírása (pl. címzett1, címzett2: üenet szövege)"
						);
						table.Add("EOT List", "Vonatvégvezérlők"
						);
						table.Add("Filename", "Fájlnév"
						);
						table.Add("Folder Name", "Könyvtárnév"
						);
						table.Add("Can't attach EOT if player train not stopped", ""
						);
						table.Add("Player train already has a mounted EOT", ""
						);
						table.Add("Can't mount an EOT if another one is mounted", ""
						);
						table.Add("Help", "Súgó"
						);
						table.Add("Key Commands", "Billentyűparancsok"
						);
						table.Add("Briefing", "Eligazítás"
						);
						table.Add("Station", "Állomás"
						);
						table.Add("Arrive", "Érkezés"
						);
						table.Add("Actual", "Tényleges"
						);
						table.Add("Depart", "Indulás"
						);
						table.Add("(missed)", "(kihagyva)"
						);
						table.Add("Work Orders", "Menetutasítás"
						);
						// A count-dependent entry whose two forms differ. For n = 1 the rule
						// yields index 0 and "Feladat" is chosen; for n = 3 it yields index 1 and
						// "Feladatok" is chosen.
						table.Add("Task", new string[] {
							"Feladat",
							"Feladatok"
													   }
						);
						table.Add("Car(s)", "Kocsi"
						);
						table.Add("Location", "Állomás"
						);
						table.Add("Status", "Állapot"
						);
						table.Add("Assemble Train", "Kocsirendezés"
						);
						table.Add("At Location", "Állomás"
						);
						table.Add("Drop Off", "Lecsatolás"
						);
						table.Add("Pick Up", "Rácsatolás"
						);
						table.Add("Done", "Kész"
						);
						table.Add("Evaluation", "Kiértékelés"
						);
						table.Add("This Activity has ended.", "Ez a szolgálat teljesítve."
						);
						table.Add("Timetable:", "Menetrend:"
						);
						table.Add("- Station stops: ", "- Állomási megállások: "
						);
						table.Add("- Remaining station stops: ", "- Maradék állomási megállások: "
						);
						table.Add("- Missed station stops: ", "- Elszalasztott állomási megállások: "
						);
						// A key of a single space maps to a single space. Leading and trailing
						// spaces in keys are significant, so " ", "- " and " = " below are
						// separate entries from each other and from "-" and "= ".
						table.Add(" ", " "
						);
						table.Add("Work orders:", "Menetutasítás:"
						);
						table.Add("Assemble Train At Location", "Kocsirendezés adott helyen"
						);
						table.Add("- Tasks: ", "- Feladatok: "
						);
						table.Add("- Accomplished: ", "- Elvégzett: "
						);
						table.Add("- Coupling speed limits: ", "- Csatolások sebességhatárai: "
						);
						table.Add("Procedures", "Eljárások"
						);
						table.Add("A report file was created:", "Riportfájl elkészítve:"
						);
						table.Add("Diesel.", "Dízel."
						);
						table.Add("Steam.", "Gőz."
						);
						table.Add("Electric.", "Villany."
						);
						table.Add("- ", "- "
						);
						table.Add("= ", "= "
						);
						table.Add(" = ", " = "
						);
						// Count-dependent with equal forms: a delay of 1 minute and a delay of 12
						// minutes give the same Hungarian sentence, with the count inserted at
						// {0}.
						table.Add("Current Delay: {0} minute", new string[] {
							"Pillanatnyi késés: {0} perc",
							"Pillanatnyi késés: {0} perc"
																			}
						);
						// A key with no format item can still be count-dependent. The count
						// selects "Feladat elvégezve" for n = 1 and "Feladatok elvégezve" for any
						// other n, even though no number appears in the text.
						table.Add("Task accomplished", new string[] {
							"Feladat elvégezve",
							"Feladatok elvégezve"
																	}
						);
						// Same shape as the delay entry: index 0 for n = 1, index 1 for n = 0 or n
						// above 1, both giving "{0} perc".
						table.Add("{0} minute", new string[] {
							"{0} perc",
							"{0} perc"
															 }
						);
						table.Add("Throttle", "Menetszabályzó"
						);
						table.Add("Power In/Out", "Teljesítmény Be/Ki"
						);
						table.Add("Motive force", "Mozgatóerő"
						);
						table.Add("Num of substeps", "Allépések száma"
						);
						table.Add("Memory", "Memória"
						);
						table.Add("GCs", "GC-k"
						);
						table.Add("Frame time", "Frame idő"
						);
						table.Add("Render process", "Render folyamat"
						);
						table.Add("Updater process", "Updater folyamat"
						);
						table.Add("Loader process", "Loader folyamat"
						);
						table.Add("Sound process", "Sound folyamat"
						);
						table.Add("Version", "Verzió"
						);
						table.Add("Time", "Idő"
						);
						table.Add("Replay", "Visszajátszás"
						);
						table.Add("Gradient", "Pályaemelkedés"
						);
						table.Add("Direction", "Irány"
						);
						table.Add("Regulator", "Töltésszabályzó"
						);
						table.Add("Train brake", "Vonatfék"
						);
						table.Add("Retainers", "Visszatartó szelepek"
						);
						table.Add("Engine brake", "Mozdonyfék"
						);
						table.Add("Brakemen brake", "Fékezőszemélyzet"
						);
						table.Add("Dynamic brake", "Dinamikus fék"
						);
						table.Add("Cruise control status", ""
						);
						table.Add("Speed target", ""
						);
						table.Add("Max acceleration", ""
						);
						table.Add("Multiple Units", "Mozdonycsoport"
						);
						table.Add("FPS", "FPS"
						);
						table.Add("Autopilot", "Robotpilóta"
						);
						table.Add("Wheel slip", "Kerékmegperdülés"
						);
						table.Add("Wheel slip warning", "Kerékmegperdülési figyelmeztetés"
						);
						table.Add("Wheel skid", "Kerékmegcsúszás"
						);
						table.Add("Sander blocked", "Homokoló letiltva"
						);
						table.Add("Sander on", "Homokoló üzemben"
						);
						table.Add("Left", "Bal"
						);
						table.Add("Right", "Jobb"
						);
						table.Add("Doors open", "Ajtók nyitva"
						);
						table.Add("MultiPlayerStatus: ", "MultiPlayer Állapot: "
						);
						table.Add("Dispatcher", "Irányító"
						);
						table.Add("Client", "Résztvevő"
						);
						table.Add("CONSIST INFORMATION", "SZERELVÉNY INFORMÁCIÓI"
						);
						table.Add("Tilted", "Dönthető"
						);
						table.Add("Type", "Típus"
						);
						table.Add("Length", "Hossz"
						);
						table.Add("Weight", "Tömeg"
						);
						table.Add("Tonnage", "Tonna"
						);
						table.Add("Control Mode", "Irányítási mód"
						);
						table.Add("Out of Control", "Irányítás nélkül"
						);
						table.Add("Cab Aspect", "Jelzéskép"
						);
						table.Add("Yes", "Igen"
						);
						table.Add("No", "Nem"
						);
						table.Add("Freight", "Teher"
						);
						table.Add("Pass", "Személy"
						);
						table.Add("Car", "Kocsi"
						);
						table.Add("Flipped", "Fordított"
						);
						table.Add("Drv/Cabs", "Vezethető"
						);
						table.Add("Wheels", "Tengelyek"
						);
						table.Add("Temp", "Hőm"
						);
						table.Add("LOCOMOTIVE INFORMATION", "MOZDONY INFORMÁCIÓI"
						);
						table.Add("off", "ki"
						);
						table.Add("PlayerLoco", "VezetettGép"
						);
						table.Add("Loco", "Mozdony"
						);
						table.Add("MU'd", "Távvez"
						);
						table.Add("Power", "Főmegszakító"
						);
						table.Add("Force", "Erők"
						);
						table.Add("DISTRIBUTED POWER INFORMATION", "GÉPCSOPORT-INFORMÁCIÓK"
						);
						table.Add("POWER SUPPLY INFORMATION", "ENERGIAELLÁTÁSI INFORMÁCIÓK"
						);
						table.Add("Wagon", "Vagon"
						);
						table.Add("MainPS", "Főüzem"
						);
						table.Add("AuxPS", "Segédüz."
						);
						table.Add("Battery", "Akku"
						);
						table.Add("LowVoltPS", "KisFeszE"
						);
						table.Add("CabPS", "VezÁllE"
						);
						table.Add("ETS", "El. fűtés"
						);
						table.Add("ETSCable", "Fűtéskábel"
						);
						table.Add("connected", "csatl."
						);
						table.Add("disconnected", "nincs cs."
						);
						table.Add("BRAKE INFORMATION", "FÉKINFORMÁCIÓK"
						);
						table.Add("Exhauster", ""
						);
						table.Add("on", "be"
						);
						table.Add("Large Ejector", "Nagy légsűrítő"
						);
						table.Add("Small Ejector", "Kis légsűrítő"
						);
						table.Add("Pressure", "Nyomás"
						);
						table.Add("Vacuum Pump", "Vákuumszivattyú"
						);
						table.Add("Brake Sys Vol", "Fékr Térf"
						);
						table.Add("Train Pipe", "Átmenőfék"
						);
						table.Add("Brake Cyl", "Féktartály"
						);
						table.Add("Air Vol", "Levegőtérfogat"
						);
						table.Add("No compressor or reservoir fitted", "Nincs kompresszor és tartály"
						);
						table.Add("Main reservoir", "Főlégtartály"
						);
						table.Add("Compressor", "Légsűrítő"
						);
						table.Add("Flow", "Fogyaszt."
						);
						table.Add("BrkCyl", "Fékheng"
						);
						table.Add("BrkPipe", "Fővez"
						);
						table.Add("Handbrk", "Kézifék"
						);
						table.Add("Conn", "Csatlás"
						);
						table.Add("AnglCock", "Végelzáró"
						);
						table.Add("VacRes", "VákTart"
						);
						table.Add("Brk", "Fék"
						);
						table.Add("SrvPipe", ""
						);
						table.Add("AuxRes", "KészlLT"
						);
						table.Add("ErgRes", "VészLT"
						);
						table.Add("StrPipe", ""
						);
						table.Add("CtrlRes", ""
						);
						table.Add("RetValve", "Visszat"
						);
						table.Add("TripleValve", "Kormányszelep"
						);
						table.Add("BleedOff", "KieresztőSz"
						);
						table.Add("MRPipe", "FőlégVez"
						);
						table.Add("FORCE INFORMATION", "ERŐINFORMÁCIÓK"
						);
						table.Add("(Advanced adhesion model)", "(Fejlett csúszási modell)"
						);
						table.Add("Conditions", "Csúszási állapot"
						);
						table.Add("Axle drive force", "Tengely hajtóerő"
						);
						table.Add("Axle brake force", "Tengely fékezőerő"
						);
						table.Add("Number of substeps", "Allépések száma"
						);
						table.Add("Axle out force", "Tengely eredő erő"
						);
						table.Add("Comp Axle out force", "Kompenzált teng. eredő erő"
						);
						table.Add("Wheel speed", "Keréksebesség"
						);
						table.Add("Wheel ang. pos.", ""
						);
						table.Add("Loco Adhesion", "Mozdony tapadása"
						);
						table.Add("Wagon Adhesion", "Vagon tapadása"
						);
						table.Add("(Simple adhesion model)", "(Egyszerűsített csúszási modell)"
						);
						table.Add("Wind Speed:", "Szélsebesség:"
						);
						table.Add("Wind Direction:", "Szélirány:"
						);
						table.Add("Train Direction:", "Haladási irány:"
						);
						table.Add("ResWind:", "Eredő szélseb:"
						);
						table.Add("ResSpeed:", "Eredő sebesség:"
						);
						table.Add("Total", "Össz"
						);
						table.Add("Motive", "Mozgató"
						);
						table.Add("Brake", "Fékező"
						);
						table.Add("Friction", "Súrlód"
						);
						table.Add("Gravity", "Gravit"
						);
						table.Add("Curve", "Ívellenáll"
						);
						table.Add("Tunnel", "Alagút"
						);
						table.Add("Wind", "Szél"
						);
						table.Add("Coupler", "Vonókész"
						);
						table.Add("Slack", ""
						);
						table.Add("Mass", "Tömeg"
						);
						table.Add("Brk Frict.", ""
						);
						table.Add("Brk Slide", ""
						);
						table.Add("Bear Temp", "Csapágyhőm"
						);
						table.Add("DerailCoeff", "Siklási együtth"
						);
						table.Add("DISPATCHER INFORMATION : active trains : ", "FORGALOMIRÁNYÍTÁSI INFORMÁCIÓK : aktív vonatok : "
						);
						table.Add("Train", "Vonat"
						);
						table.Add("Travelled", "MegtettÚt"
						);
						table.Add("Max", "Max"
						);
						table.Add("AI mode", "AI mód"
						);
						table.Add("AI data", "AI adatok"
						);
						table.Add("Mode", "Mód"
						);
						table.Add("Auth", "Engedély"
						);
						table.Add("Signal", "Jelző"
						);
						table.Add("Consist", "Szerelv"
						);
						table.Add("Path", "Útvonal"
						);
						table.Add("WEATHER INFORMATION", "IDŐJÁRÁSI INFORMÁCIÓK"
						);
						table.Add("Visibility", "Látótávolság"
						);
						table.Add("Cloud cover", "Felhőzet"
						);
						table.Add("Intensity", "Csapadékintenzitás"
						);
						table.Add("Liquidity", "Nedvesség"
						);
						table.Add("Amb Temp", "Külső hőmérséklet"
						);
						table.Add("DEBUG INFORMATION", "HIBAKERESÉSI INFORMÁCIÓK"
						);
						table.Add("Logging enabled", "Naplózás"
						);
						table.Add("Build", "Build"
						);
						table.Add("CPU", "CPU"
						);
						table.Add("GPU", "GPU"
						);
						table.Add("CPU Memory", "CPU memória"
						);
						table.Add("GPU Memory", "GPU memória"
						);
						table.Add("Adapter", "Adapter"
						);
						table.Add("Shadow maps", "Árnyéktérképek"
						);
						table.Add("Shadow primitives", "Árnyék primitívek"
						);
						table.Add("Render primitives", "Render primitívek"
						);
						table.Add("wait", "várakozás"
						);
						table.Add("Total process", "Összes folyamat"
						);
						table.Add("Camera", "Kamera"
						);
						// Format items keep their .NET format specifiers in the value. N2 prints
						// two decimals with group separators, so 1234.5 becomes 1,234.50 under the
						// invariant culture; only the unit text after it differs.
						table.Add("{0:N2} mph", "{0:N2} mf/h"
						);
						table.Add("{0:N2} Deg", "{0:N2} fok"
						);
						table.Add("{0:N0} m", "{0:N0} m"
						);
						// F0 prints no decimals, so 57.6 appears as 58 before the percent sign;
						// key and value are identical.
						table.Add("{0:F0} %", "{0:F0} %"
						);
						table.Add("{0:F4} p/s/m^2", ""
						);
						table.Add("{0:F1},{1:F1} m/s", ""
						);
						table.Add("{0:F0}% ({1})", ""
						);
						table.Add("{0:F0} FPS (50th/95th/99th percentiles {1:F1} / {2:F1} / {3:F1} ms, DirectX feature level >= {4})", ""
						);
						// Format indices need not appear in numeric order: each {n} picks the
						// argument at position n. The key starts at {3} and ends with {0} to {2},
						// and a value for it could order them differently as long as it keeps the
						// same indices.
						table.Add("{3}, {4}, {5}, {6} ({7:F0} kB/frame allocated, {0:F0}/{1:F0}/{2:F0} GCs)", ""
						);
						table.Add("{0:F0} MB private, {1:F0} MB working set, {2:F0} MB private working set, {3:F0} MB managed, {4:F0} MB virtual", ""
						);
						table.Add("{0:F0} MB committed, {1:F0} MB dedicated, {2:F0} MB shared", ""
						);
						table.Add("{0} ({1:F0} MB)", ""
						);
						table.Add("{0}/{1}", ""
						);
						table.Add("({0}x{0})", ""
						);
						table.Add("{0:F0}", ""
						);
						table.Add("{0:F0}% ({1:F0}% {2})", ""
						);
						// Two equal forms again, so 1 and 8 logical processors differ only in the
						// number inserted at {0}.
						table.Add("{0} logical processor", new string[] {
							"{0} logikai processzor",
							"{0} logikai processzor"
																		}
						);
						table.Add("Cab\u0004R", "H"
						);
						table.Add("Cab\u0004F", "E"
						);
						table.Add("Cab\u0004D", "V"
						);
						// One message id under two contexts: "Reverser" under Steam and under
						// NonSteam yield different words. The plain key "Reverser" added later is
						// a third, context-free entry.
						table.Add("Steam\u0004Reverser", "Vezérmű"
						);
						table.Add("NonSteam\u0004Reverser", "Irányváltó"
						);
						table.Add("Pantograph\u0004Panto", "Áramsz"
						);
						table.Add("Engine\u0004Eng", "Motor"
						);
						table.Add("CircuitBreaker\u0004CB", "FőMegsz"
						);
						table.Add("TractionCutOffRelay\u0004TCOR", "VontTiltóR"
						);
						table.Add("MultiPlayer Info", "MultiPlayer Infó"
						);
						table.Add("Connection to the server is lost, will play as single mode", "A kiszolgálóval való kapcsolat megszakadt, egyrésztvevős módban folytatódik a játék"
						);
						table.Add("Next Station", "Menetrend"
						);
						table.Add("Waiting for train to attach", "Várakozás vonat csatlakozására"
						);
						table.Add("Waiting for train to attach : ", "Várakozás vonat csatlakozására: "
						);
						table.Add("Waiting for transfer", ""
						);
						table.Add("Train inactive.", "A vonat inaktív."
						);
						table.Add("Train static.", "A vonat statikus."
						);
						table.Add("Train not active.", "A vonat nem aktív."
						);
						// A leading space belongs to the key and is kept in the value, so the
						// translated phrase keeps its gap from whatever text precedes it.
						table.Add(" Activated by other train.", " Másik vonat által aktiválva."
						);
						table.Add(" Activation time : ", " Aktiválási idő: "
						);
						table.Add("Train has terminated.", "A vonat végállomásra ért."
						);
						table.Add("No more stations.", "Nincs több állomás."
						);
						// Key and value both end with a space. The space is part of the exact key,
						// so the same text without it would not match this entry.
						table.Add("Transfer units at next station with train ", "Elegycsere a következő állomáson ezzel a vonattal: "
						);
						table.Add("Transfer units with train ", "Elegycsere ezzel a vonattal: "
						);
						table.Add("Train is to attach to : ", "Ez a vonat csatolva lesz ezzel: "
						);
						// The leading " ; " is part of the key, and the value keeps it character
						// for character before the Hungarian phrase.
						table.Add(" ; other train not yet ready", " ; a másik vonat még nincs kész"
						);
						table.Add("Train is to pickup train at end of path", "A vonat felvesz elegyet az útja végén"
						);
						table.Add("Pick up train ahead", "Elegy felvétele elöl"
						);
						table.Add("Transfer units with train ahead", "Elegy cseréje az elöl lévő vonattal"
						);
						table.Add("Activity completed.", "Szolgálat teljesítve."
						);
						table.Add("Odometer {0}", "Útmérő {0}"
						);
						// Non-ASCII characters such as the degree sign are part of the key and
						// must match exactly. The {0:F0} item shows the field of view as a whole
						// number.
						table.Add("FOV: {0:F0}°", "Látószög: {0:F0}°"
						);
						table.Add("Pause Menu", "Szünet"
						);
						// The value keeps both indices of the key, {1} and {0}, in the same
						// relative order, with a Hungarian suffix attached directly after {1}.
						table.Add("Quit {1} ({0})", "Kilépés {1}ből ({0})"
						);
						table.Add("Save your game ({0})", "Játék mentése ({0})"
						);
						table.Add("Continue playing ({0})", "Játék folytatása ({0})"
						);
						table.Add("Switch", "Váltó"
						);
						table.Add("Track Monitor", "Pályafigyelő"
						);
						table.Add("Auto Signal", "KÖFI"
						);
						table.Add("Node", "Csomóponti"
						);
						table.Add("Manual", "Kézi forgalomirányítás"
						);
						table.Add("Explorer", "Vonalbejárás"
						);
						table.Add("OutOfControl : ", "Irányítás nélkül : "
						);
						table.Add("Inactive", "Inaktív"
						);
						table.Add("Turntable", "Fordítókorong"
						);
						table.Add("Unknown", "Ismeretlen"
						);
						table.Add("Speed:", "Sebesség:"
						);
						table.Add("Projected:", "Előrejelzett:"
						);
						table.Add("Limit:", "Megengedett:"
						);
						// Leading and repeated inner spaces belong to the key, so only a request
						// with this exact column layout finds it. The value uses its own spacing.
						table.Add(" Milepost   Limit     Dist", "Szelvény Lassúmenet Táv"
						);
						table.Add("FLOW", ""
						);
						table.Add("Fuel", "Üzemanyag"
						);
						table.Add("FUEL", ""
						);
						table.Add("Load", "Terhelés"
						);
						table.Add("LOAD", ""
						);
						table.Add("Loco Groups", "Gépcsoport"
						);
						table.Add("GRUP", ""
						);
						table.Add("Oil Pressure", "Olajnyomás"
						);
						table.Add("OIL", ""
						);
						table.Add("POWR", ""
						);
						table.Add("Remote", "Távvezérelt"
						);
						table.Add("RMT", ""
						);
						table.Add("RPM", "ford/perc"
						);
						table.Add("Reverser", "Irányváltó"
						);
						table.Add("REVR", ""
						);
						table.Add("STAT", ""
						);
						table.Add("Temperature", "Hőmérséklet"
						);
						table.Add("TEMP", ""
						);
						table.Add("THRO", ""
						);
						table.Add("TIME", ""
						);
						table.Add("Tractive Effort", "Vonóerő"
						);
						table.Add("TRACT", ""
						);
						table.Add("Forward", "Előrefelé"
						);
						table.Add("Forw.", ""
						);
						table.Add("Idle", ""
						);
						table.Add("Running", ""
						);
						table.Add("Runn", ""
						);
						table.Add("Train Dpu Info", "Gépcsoport infó"
						);
						// Leading and trailing spaces around the sentence are part of the key and
						// must be present in a matching request.
						table.Add(" Distributed power management not available with this player train. ", ""
						);
						table.Add("BP", ""
						);
						table.Add("EQ", ""
						);
						table.Add("V", ""
						);
						table.Add("AI Fireman", "Autofűtő"
						);
						table.Add("AIFR", ""
						);
						table.Add("AUTO", ""
						);
						table.Add("Battery switch", "Akkumulátorkapcsoló"
						);
						table.Add("BATT", ""
						);
						table.Add("Boiler pressure", "Kazánnyomás"
						);
						table.Add("PRES", ""
						);
						table.Add("Boiler water glass", "Kazán vízszintfigyelő"
						);
						table.Add("WATR", ""
						);
						table.Add("Boiler water level", "Kazánvízszint"
						);
						table.Add("LEVL", ""
						);
						table.Add("CCStatus", "Állapot"
						);
						table.Add("CCST", ""
						);
						table.Add("Circuit breaker", "Főmegszakító"
						);
						table.Add("CIRC", ""
						);
						table.Add("Cylinder cocks", "Hengercsapok"
						);
						table.Add("CCOK", ""
						);
						table.Add("DIRC", ""
						);
						table.Add("DRLC", ""
						);
						table.Add("DOOR", ""
						);
						table.Add("BDYN", ""
						);
						table.Add("Electric train supply", "Villamos fűtés"
						);
						table.Add("TSUP", ""
						);
						table.Add("BLOC", ""
						);
						table.Add("Engine", "Gép"
						);
						table.Add("ENGN", ""
						);
						table.Add("Fire mass", "Tűztömeg"
						);
						table.Add("FIRE", ""
						);
						table.Add("Fixed gear", "Rögzített seb.fokozat"
						);
						table.Add("GEAR", ""
						);
						table.Add("Fuel levels", "Készletszintek"
						);
						table.Add("Gear", "Seb.fokozat"
						);
						table.Add("GRAD", ""
						);
						table.Add("Grate limit", "Rostély korlát"
						);
						table.Add("GRAT", ""
						);
						table.Add("Master key", "Mesterkulcs"
						);
						table.Add("MAST", ""
						);
						table.Add("MaxAccel", ""
						);
						table.Add("MACC", ""
						);
						table.Add("Pantographs", "Áramszedők"
						);
						table.Add("PANT", ""
						);
						table.Add("REGL", ""
						);
						table.Add("RPLY", ""
						);
						table.Add("RETN", ""
						);
						table.Add("Sander", "Homokoló"
						);
						table.Add("SAND", ""
						);
						table.Add("SPED", ""
						);
						table.Add("Steam usage", "Gőzfelhasználás"
						);
						table.Add("STEM", ""
						);
						table.Add("Target", ""
						);
						table.Add("TARG", ""
						);
						table.Add("Traction cut-off relay", "Vontatástiltó relé"
						);
						table.Add("TRAC", ""
						);
						table.Add("BTRN", ""
						);
						table.Add("Wheel", "Tengely"
						);
						table.Add("WHEL", ""
						);
						table.Add("(absolute)", "(abszolút)"
						);
						table.Add("(Abs.)", ""
						);
						table.Add("apply Service", ""
						);
						table.Add("Apply", "Működtetés"
						);
						table.Add("Apply Quick", "Gyorsműködtetés"
						);
						table.Add("ApplQ", ""
						);
						table.Add("Apply Slow", "Lassú működtetés"
						);
						table.Add("ApplS", ""
						);
						table.Add("coal", "szén"
						);
						table.Add("c", ""
						);
						table.Add("Cont. Service", "Folyamatos üzem"
						);
						table.Add("Serv", ""
						);
						table.Add("Emergency Braking Push Button", "Vészfék ütőgomb"
						);
						table.Add("EmerBPB", ""
						);
						table.Add("Lap Self", "Fokozatos fékezés"
						);
						table.Add("LapS", ""
						);
						table.Add("Minimum Reduction", "Elsőfokozati nyomáscsökkentés"
						);
						table.Add("MRedc", ""
						);
						table.Add("(safe range)", "(biztonságos)"
						);
						table.Add("(safe)", ""
						);
						table.Add("skid", "csúszás"
						);
						table.Add("Skid", ""
						);
						table.Add("slip warning", "kerékmegperdülési figyelmeztetés"
						);
						table.Add("Warning", "Figyelmeztetés"
						);
						table.Add("slip", ""
						);
						table.Add("Slip", ""
						);
						table.Add("Vac. Cont. Service", "Vákuum folyamatos üzem"
						);
						table.Add("Vac.Serv", ""
						);
						table.Add("water", "víz"
						);
						table.Add("w", ""
						);
						table.Add("Train Driving Info", "Vonatvezetési infó"
						);
						table.Add("bar", ""
						);
						table.Add("inHg", ""
						);
						// The superscript two in "kgf/cm²" is a single non-ASCII character of the
						// key and takes part in the match like any other.
						table.Add("kgf/cm²", ""
						);
						table.Add("kPa", ""
						);
						table.Add("psi", ""
						);
						table.Add("cfm", ""
						);
						table.Add("L/s", ""
						);
						table.Add("lib./pal.", ""
						);
						table.Add("pal.rtuti", ""
						);
						table.Add("Open", "Nyitva"
						);
						table.Add("Closed", "Zárva"
						);
						table.Add("Blocked", "Tiltva"
						);
						table.Add("On", "Be"
						);
						table.Add("Off", "Ki"
						);
						table.Add("BC", ""
						);
						table.Add("EOT", ""
						);
						table.Add("Lead", ""
						);
						table.Add("Setup", "Beállítás"
						);
						table.Add("Up", "Fel"
						);
						table.Add("Reset", "Alaphelyzet"
						);
						table.Add("Exceeded", "Túllépte"
						);
						table.Add("Derailed", "Kisiklott"
						);
						table.Add("Train List", "Vonatok listája"
						);
						table.Add("Number", "Szám"
						);
						table.Add("Service Name", "Szervíznév"
						);
						table.Add("Viewed", "Figyelt"
						);
						table.Add("Train in turntable not aligned to a track can't be selected", "Nem vágányirányba állított fordítókorongon lévő vonat nem választható"
						);
						table.Add("Player train can't be switched when in turntable not aligned to a track", "Nem lehet vonatot váltani amíg a fordítókorong nincs egy vágány irányába állítva"
						);
						table.Add("Train Operations", "Vonatvizsgálat"
						);
						table.Add("In Timetable Mode uncoupling using this window is not allowed", "Fordítókorongon a szétcsatolás ebben az ablakban nem támogatott"
						);
						table.Add("Timetable Detach Menu", "Menetrend szétcsatolási menü"
						);
						table.Add("This train is about to split.", "A vonat szét lesz csatolva."
						);
						table.Add("Use 'cab switch' command to select cab in required portion.", "Használd a vezérállásváltás parancsot a megfelelő részben a vezérállás kiválasztásához."
						);
						table.Add("Perform Detach", "Szétcsatolás elvégzése"
						);
						table.Add("static consist", "statikus szerelvény"
						);
						table.Add("Rear", "Vége"
						);
						table.Add("Front", "Eleje"
						);
						table.Add("This portion will continue as train : {0}", "Ez a vonatrész {0} vonatként folytatja"
						);
						table.Add("{0} portion will form train : {1}", "A {0} vonatrészből {1} vonat lesz"
						);
						// The value repeats every character of the key and then appends the
						// Hungarian accented capitals ÁÍŰŐÜÖÚÓÉ and their nine lowercase forms.
						// The returned string is therefore 18 characters longer than the key.
						table.Add("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890 \",.-+|!$%&/()=?;:'_[]", "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890 \",.-+|!$%&/()=?;:'_[]ÁÍŰŐÜÖÚÓÉáíűőüöúóé"
						);
						table.Add("Game save is not allowed during container load/unload", "Játékmentés nem lehetséges konténerrakodás közben"
						);
						table.Add("Activity Save file '*.save' not found in folder {0}", "A {0} könyvtár nem tartalmaz '*.save' mentést"
						);
						// Hyphenated ids such as "freight-grain" are single keys; the hyphen is
						// matched literally and the value is a plain word.
						table.Add("freight-grain", "szemestermény"
						);
						table.Add("freight-coal", "szén"
						);
						table.Add("freight-gravel", "kavics"
						);
						table.Add("freight-sand", "homok"
						);
						table.Add("diesel oil", "dízelolaj"
						);
						table.Add("wood", "fa"
						);
						table.Add("sand", "homok"
						);
						table.Add("freight-general", "vegyesteher"
						);
						table.Add("freight-livestock", "élőállat"
						);
						table.Add("freight-fuel", "olaj"
						);
						table.Add("freight-milk", "tej"
						);
						table.Add("mail", "posta"
						);
						table.Add("container", "konténer"
						);
						table.Add("Refill: Immediate refill process selected, refilling immediately.", "Feltöltés: Azonnali feltöltés aktiválva."
						);
						table.Add("Refill: Electric loco and no pickup. Command rejected", "Feltöltés: Villanymozdony üzemanyag nélkül. Parancs visszautasítva"
						);
						table.Add("Incompatible pickup type", "Nem megfelelő üzemanyag"
						);
						table.Add("Starting refill", "A feltöltés megkezdődött"
						);
						// Both format items of the key, {0} and {1}, stay in the value, {0} with a
						// suffix attached, so both arguments still appear in the translated
						// sentence.
						table.Add("Container crane: Distance to {0} supply is {1}.", "Konténerdaru: Távolság a {0}ig {1}."
						);
						table.Add("Refill: Distance to {0} supply is {1}.", "Feltöltés: A {0} töltőhelyétől való távolság {1}."
						);
						table.Add("Refill: Loco must be stationary to refill {0}.", "Feltöltés: A mozdonynak álló helyzetben kell lennie a {0} feltöltéséhez."
						);
						table.Add("Refill: Loco speed must exceed {0}.", "Feltöltés: A mozdony sebességének magasabbnak kell lennie {0}-nál."
						);
						table.Add("Refill: Loco speed must not exceed {0}.", "Feltöltés: A mozdony sebessége nem lehet több {0}-nál."
						);
						table.Add("Refill: {0} supply now replenished.", "Feltöltés: A {0} feltöltve a vételezési helyen."
						);
						table.Add("Unload: {0} fuel or freight now unloaded.", "Lerakodás: {0} áru kirakodva."
						);
						table.Add("wag file not equipped for containers", "A wag fájl nincs felkészítve konténerekre"
						);
						table.Add("{0} now loaded.", "{0} felrakodva."
						);
						table.Add("{0} now unloaded.", "{0} lerakodva."
						);
						// This count-dependent entry, like the others, also appears in
						// GetMsgidPluralTable. The two copies are separate arrays, so a change to
						// a form has to be made in both places to keep them in step.
						table.Add("{0} meter", new string[] {
							"{0} méter",
							"{0} méter"
															}
						);
						table.Add("Next", "Következő"
						);
						table.Add("Close", "Bezárás"
						);
						table.Add("Scale Up", "Nagyítás"
						);
						table.Add("Scale Down", "Kicsinyítés"
						);
						table.Add("Acknowledge", "Jóváhagyás"
						);
						table.Add("Scroll Up", "Görgetés fel"
						);
						table.Add("Scroll Down", "Görgetés le"
						);
						table.Add("Projected", "Előrejelzett"
						);
						table.Add("Limit", "Megengedett"
						);
						table.Add("Cab ORIEN", "Vezérállás"
						);
						table.Add("Backward", "Hátrafelé"
						);
						table.Add("Milepost", "Mérföldkő"
						);
						table.Add("Dist", "Táv"
						);
						table.Add("SwitchPanel\u0004Switch Ahead", "Vágányútállítás a vonat előtt"
						);
						table.Add("SwitchPanel\u0004Switch Behind", "Vágányútállítás a vonat mögött"
						);
						table.Add("SwitchPanel\u0004Change Cab", "váltás megtörtént"
						);
						table.Add("SwitchPanel\u0004Map", "Max"
						);
						table.Add("SwitchPanel\u0004Switch Manual", "Vágányútállítás a vonat előtt"
						);
						table.Add("SwitchPanel\u0004Clear Signal Forward", ""
						);
						table.Add("SwitchPanel\u0004Autopilot", "Robotpilóta"
						);
						table.Add("SwitchPanel\u0004Track Monitor", "Pályafigyelő"
						);
						table.Add("SwitchPanel\u0004HUD", ""
						);
						table.Add("SwitchPanel\u0004Train Driving", "Vonatvezetési infó"
						);
						table.Add("SwitchPanel\u0004Switch", "Váltó"
						);
						table.Add("SwitchPanel\u0004Train Operations", "Vonatvizsgálat"
						);
						table.Add("SwitchPanel\u0004Train Dpu", "Gépcsoport infó"
						);
						table.Add("SwitchPanel\u0004Next Station", "Menetrend"
						);
						table.Add("SwitchPanel\u0004Train List", "Vonatok listája"
						);
						table.Add("SwitchPanel\u0004EOT List", "Vonatvégvezérlők"
						);
						table.Add("SwitchPanel\u0004Direction", "Irány"
						);
						table.Add("SwitchPanel\u0004Gear", "Seb.fokozat"
						);
						table.Add("SwitchPanel\u0004Handbrake", "Kézifék"
						);
						table.Add("SwitchPanel\u0004Brake hose", "Légvezetékek"
						);
						table.Add("SwitchPanel\u0004Alerter", "Éberségjelzés"
						);
						table.Add("SwitchPanel\u0004Emergency", "Gyorsfék"
						);
						table.Add("SwitchPanel\u0004Sander", "Homokoló"
						);
						table.Add("SwitchPanel\u0004Wiper", "Ablaktörlő"
						);
						table.Add("SwitchPanel\u0004Door Left", "Baloldali ajtók"
						);
						table.Add("SwitchPanel\u0004Door Right", "Jobboldali ajtók"
						);
						table.Add("SwitchPanel\u0004Light", "Jobb"
						);
						table.Add("SwitchPanel\u0004Pantograph 1", "1-es áramszedő"
						);
						table.Add("SwitchPanel\u0004Pantograph 2", "2-es áramszedő"
						);
						table.Add("SwitchPanel\u0004Battery Switch", "Akkumulátorkapcsoló"
						);
						table.Add("SwitchPanel\u0004Master Key", "Mesterkulcs"
						);
						table.Add("SwitchPanel\u0004Circuit Breaker", "Főmegszakító"
						);
						table.Add("SwitchPanel\u0004Traction Cut-Off", "Vontatástiltó relé"
						);
						table.Add("SwitchPanel\u0004Diesel Player", "Játékos"
						);
						table.Add("SwitchPanel\u0004Diesel Helper", "Segéd"
						);
						table.Add("SwitchPanel\u0004Front light", "Teher"
						);
						table.Add("SwitchPanel\u0004Cyl Cocks", "HCsap"
						);
						table.Add("SwitchPanel\u0004Retainers", "Visszatartó szelepek"
						);
						table.Add("Dim", "tompított"
						);
						table.Add("Bright", "távolsági"
						);
						table.Add("Always On", ""
						);
						table.Add("Automatic", "Auto váltás"
						);
						table.Add("Always on", ""
						);
						table.Add("Full", ""
						);
						table.Add("Connected", "csatl."
						);
						table.Add("BrakeStatus\u0004EOT", ""
						);
						table.Add("BrakeStatus\u0004Flow", "Fogyaszt."
						);
						table.Add("DieselEngine\u0004Engine", "Gép"
						);
						table.Add("PowerSupply\u0004On", "Van"
						);
						table.Add("PowerSupply\u0004Power", "Feszültség"
						);
						table.Add("DieselEngine\u0004Running", "Üzemben"
						);
						table.Add("DieselEngine\u0004Stopped", "Leállítva"
						);
						// Set only after the last Add. If any Add throws, the flag stays false and
						// the exception leaves the method through the lock.
						TableInitialized = true;
					}
				}
			}
		}
		/// <summary>
		/// Returns a new Hashtable holding only the count-dependent messages, keyed by the singular
		/// English id, with the same two forms that ReadResources stores. It is static and reads
		/// neither Table nor TableInitialized, so it can be called without an instance and without
		/// triggering the fill.
		/// </summary>
		public static Hashtable GetMsgidPluralTable() {
			// A fresh table on every call, so changes a caller makes to it reach neither other
			// callers nor any instance's Table.
			Hashtable table = new Hashtable();
			// The eleven entries below must match, key for key and form for form, the string[]
			// entries added in ReadResources. Each method builds its own arrays, so editing one
			// list leaves the other unchanged.
			table.Add("{0:F0} texture", new string[] {
				"{0: F0} textúra",
				"{0: F0} textúra"
													 }
			);
			table.Add("{0:F0} material", new string[] {
				"{0: F0} anyag",
				"{0: F0} anyag"
													 }
			);
			table.Add("{0:F0} shape", new string[] {
				"{0:F0} modell",
				"{0:F0} modell"
													}
			);
			table.Add("{0:F0} tile", new string[] {
				"{0:F0} mező",
				"{0:F0} mező"
												  }
			);
			table.Add("{0} viewpoint stored. Use Shift+8 to restore viewpoints.", new string[] {
				"{0} nézőpont van eltárolva. Használd a Shift+B -t a visszaállításhoz.",
				"{0} nézőpont van eltárolva. Használd a Shift+B -t a visszaállításhoz."
																								   }
			);
			// Same two-form entry as in ReadResources: index 0 "Feladat" for n = 1, index 1
			// "Feladatok" otherwise.
			table.Add("Task", new string[] {
				"Feladat",
				"Feladatok"
										   }
			);
			table.Add("Current Delay: {0} minute", new string[] {
				"Pillanatnyi késés: {0} perc",
				"Pillanatnyi késés: {0} perc"
																}
			);
			table.Add("Task accomplished", new string[] {
				"Feladat elvégezve",
				"Feladatok elvégezve"
														}
			);
			// Both forms are "{0} perc", so with n = 1 or n = 30 only the number inserted at {0}
			// differs.
			table.Add("{0} minute", new string[] {
				"{0} perc",
				"{0} perc"
												 }
			);
			table.Add("{0} logical processor", new string[] {
				"{0} logikai processzor",
				"{0} logikai processzor"
															}
			);
			// Last of the eleven entries; its key and both forms mirror the meter entry in
			// ReadResources.
			table.Add("{0} meter", new string[] {
				"{0} méter",
				"{0} méter"
												}
			);
			// Hands the populated table to the caller; this method keeps no reference to it.
			return table;
		}
	}
}

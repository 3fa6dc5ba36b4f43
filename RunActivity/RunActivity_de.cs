/*
 * Supplies German text for the RunActivity user interface through the GNU gettext resource-set
 * mechanism. ReadResources fills the inherited Table once, mapping each English message id either
 * to a German string or to a two-element array holding the singular and plural forms. PluralForms
 * tells the gettext layer how to choose between those two array slots from a count. Keys that
 * carry a context are built as context, then the U+0004 separator, then the message id, so one
 * English word can translate differently per context. GetMsgidPluralTable is a separate static
 * copy of only the plural entries and never touches Table. A flag and a lock make sure the table
 * is built only once, even if several threads make their first lookup at the same time.
 */
using System;
using System.Collections;
using System.Resources;
using GNU.Gettext;

namespace RunActivity
{
	/// <summary>
	/// Each instance owns its own Table. The German strings exist only in this code, so changing a
	/// translation means editing the matching Add call. For a plural id, the matching entry in
	/// GetMsgidPluralTable must be edited as well.
	/// </summary>
	public class RunActivity_de : GettextResourceSet
	{
		/// <summary>
		/// Stays false from construction until the last Add in ReadResources has run. Both checks
		/// there read it, so it must become true only after the whole table is filled.
		/// </summary>
		bool TableInitialized;

		/// <summary>
		/// Does no work, so constructing an instance is cheap; the table stays unfilled until
		/// ReadResources runs.
		/// </summary>
		public RunActivity_de() {
		}

		/// <summary>
		/// Gettext plural header with two forms. The expression (n != 1) yields 0 for n = 1 and 1
		/// for every other count, including 0. That number indexes the string arrays in Table: "{0}
		/// minute" with n = 1 gives index 0, "{0} Minute"; with n = 5 or n = 0 it gives index 1,
		/// "{0} Minuten".
		/// </summary>
		public override string PluralForms {
			get {
				return "nplurals=2; plural=(n != 1);";
			}
		}

		/// <summary>
		/// Double-checked fill. The outer test skips the lock on every call after the first. The
		/// inner test stops a thread that waited on the lock from adding everything a second time.
		/// A second pass would fail at its first line, because Hashtable.Add throws
		/// ArgumentException when the key is already present.
		/// </summary>
		protected override void ReadResources() {
			// Fast path: once the flag is true, the method returns without taking the lock.
			if (!TableInitialized) {
				// Locks on the instance itself, so any other code that locks the same object waits
				// on this fill.
				lock (this) {
		// Re-checked while holding the lock; a thread that waited while another thread filled the
		// table finds the flag true and leaves without adding.
		if(!TableInitialized) {
			// A Table that already exists is kept, and these entries are added next to whatever it
			// holds; any key already present would make Add throw.
			if (Table == null)
				Table = new Hashtable();
			// Keys are compared with the Hashtable default, which for strings is ordinal and
			// case-sensitive, so "On" and "on" are separate entries. Every key in this block must
			// be unique: a repeated key throws and stops the fill before TableInitialized is set.
			Hashtable t = Table;
			// Camera view names come first; plain string values are returned as they are for a
			// singular lookup.
			t.Add("Free", "Frei beweglich");
			t.Add("Outside Front", "Außen 1 (Zugspitze)");
			t.Add("Outside Rear", "Außen 2 (Zugende)");
			t.Add("Brakeman", "Bremser");
			t.Add("Passenger", "Passagier");
			t.Add("3D Cab", "3D-Führerstand");
			t.Add("Head out", "Hinauslehnen");
			t.Add("Cab", "Führerstand");
			t.Add("Trackside", "Beobachter");
			// Plural entries store a string array instead of a string: index 0 is the German
			// singular and index 1 the plural, chosen by the PluralForms expression. With n = 1,
			// "{0:F0} texture" gives "{0:F0} Textur"; with n = 3 it gives "{0:F0} Texturen". The
			// {0:F0} placeholder formats the count with no decimals and appears in both forms.
			t.Add("{0:F0} texture", new string[] { "{0:F0} Textur", "{0:F0} Texturen" } );
			t.Add("{0:F0} material", new string[] { "{0:F0} Material", "{0:F0} Materialien" } );
			t.Add("{0:F0} shape", new string[] { "{0:F0} Form", "{0:F0} Formen" } );
			t.Add("{0:F0} tile", new string[] { "{0:F0} Tile", "{0:F0} Tiles" } );
			t.Add("Cab view not available", "Führerstandsansicht nicht vorhanden");
			t.Add("In MP, use Alt-F4 to quit directly", "Benutzen Sie Alt-F4, um den Mehrspielermodus direkt zu beenden");
			t.Add("Automatic platform and siding labels visible.", "Bahnsteig- und Nebengleisnamen bei Zugannäherung sichtbar.");
			t.Add("Platform and siding labels visible.", "Bahnsteig- und Nebengleisnamen sichtbar.");
			t.Add("Platform labels visible.", "Bahnsteignamen sichtbar.");
			t.Add("Siding labels visible.", "Nebengleisnamen sichtbar.");
			t.Add("Platform and siding labels hidden.", "Bahnsteig- und Nebengleisnamen ausgeblendet.");
			t.Add("Train labels visible.", "Zuglabels sichtbar.");
			t.Add("Car labels visible.", "Fahrzeuglabels sichtbar.");
			t.Add("Train and car labels hidden.", "Zug- und Fahrzeugnamen ausgeblendet.");
			t.Add("This car doesn't have a 2D cab", "Dieses Fahrzeug hat kein 2D-Führerstand");
			t.Add("This car doesn't have a 3D cab", "Dieses Fahrzeug hat kein 3D-Führerstand");
			// The German value ends in a run of spaces; lookups return it exactly, trailing spaces
			// included.
			t.Add("messages suppressed", "Meldungen ausgeblendet       ");
			t.Add("All messages visible", "Alle Nachrichten sichtbar");
			t.Add("Switched to player control", "Manuelle Steuerung reaktiviert");
			t.Add("You can't switch from manual to autopilot mode", "Wechsel zum Autopiloten im manuellen Modus nicht möglich");
			t.Add("Switched to autopilot", "Autopilot aktiviert");
			t.Add("Game saved", "Spiel gespeichert");
			// Placeholders such as {0} are filled in later by the caller, so a translation keeps
			// every index its English key uses.
			t.Add("Allowed speed raised to {0}", "Geschwindigkeitsbegrenzung auf {0} erhöht.");
			t.Add("Vibrating at level {0}", "Vibrationslevel {0}");
			t.Add("Keyboard map list saved to '{0}'.", "Tastenbelegung (Liste) in '{0}' gespeichert.");
			t.Add("Keyboard map image saved to '{0}'.", "Tastenbelegung (Grafik) in '{0}' gespeichert.");
			// Both forms keep {0} at the start so the count still shows; only the noun changes
			// between index 0 and index 1.
			t.Add("{0} viewpoint stored. Use Shift+8 to restore viewpoints.", new string[] { "{0} Kameraeinstellung gespeichert. Shift+8 zum Reaktivieren.", "{0} Kameraeinstellungen gespeichert. Shift+8 zum Reaktivieren." } );
			t.Add("Restoring wrong weather type : trying to restore dynamic weather but save contains user controlled weather", "Falschen Wettertyp geladen: Versuche dynamisches Wetter wiederherzustellen, während gespeichertes Spiel benutzerdefiniertes Wetter enthält");
			t.Add("Restoring wrong weather type : trying to restore user controlled weather but save contains dynamic weather", "Falschen Wettertyp geladen: Versuche benutzerdefiniertes Wetter wiederherzustellen, während gespeichertes Spiel dynamisches Wetter enthält");
			t.Add("Increased daylight offset to {0} h", "Tageslicht-Versatz erhöht auf {0} h");
			t.Add("Decreased daylight offset to {0} h", "Tageslicht-Versatz gesenkt auf {0} h");
			t.Add("Clear All", "Alle aufheben");
			t.Add("Reply Selected", "Ausgew. antw.");
			t.Add("Compose MSG", "Nachr. verfassen");
			t.Add("MessageViewer", "Nachrichtenansicht");
			// Some entries map a key to an identical value, such as "-", "0", "3D" or ">"; a
			// lookup still finds them as ordinary entries.
			t.Add("-", "-");
			t.Add("0", "0");
			// Labels for the sound debugging view; several values are abbreviated, for example
			// "Geschw" and "Entferng".
			t.Add("Active sounds", "Aktive Sounds");
			t.Add("Inactive sounds", "Inaktive Sounds");
			t.Add("Sound cache", "Sound-Cache");
			t.Add("Selected sound", "Ausgewählter Sound");
			t.Add("3D", "3D");
			t.Add("Speed", "Geschw");
			t.Add("Variable 2", "Variable 2");
			t.Add("Variable 3", "Variable 3");
			t.Add("Variable 1", "Variable 1");
			t.Add("Distance", "Entferng");
			t.Add("Volume", "Lautstärke");
			t.Add("WavCache", "WavCache");
			t.Add("AL Sources", "AL Quellen");
			t.Add("Sound Debug", "Sound-Debugging");
			// Multiplayer and dispatcher strings; "You" maps to the formal "Sie", which the German
			// text uses throughout.
			t.Add("Message the selected player", "Nachricht an ausgewählten Spieler");
			t.Add("Reply to the selected player", "Ausgewähltem Spieler antworten");
			t.Add("Player", "Spieler");
			t.Add("Make this player an assistant", "Dieser Spieler wird Assistent");
			t.Add("Jump to this player in game", "Zu diesem Spieler im Spiel");
			t.Add("Follow on the map", "Auf der Karte folgen");
			t.Add("Kick from multiplayer session", "Aus Mehrspielersitzung entfernen");
			t.Add("Set switch to...", "Stelle Weiche auf...");
			t.Add("Main route", "Hauptroute");
			t.Add("Side route", "Nebenroute");
			t.Add("Set signal aspect to...", "Stelle Signal auf...");
			t.Add("System controlled", "Systemgesteuert");
			t.Add("Stop", "Halt");
			t.Add("Approach", "Halt erwarten");
			t.Add("Proceed", "Fahrt");
			t.Add("Jump to this train in game", "Zu diesem Zug im Spiel");
			t.Add("Follow this train on the map", "Zug auf der Karte folgen");
			t.Add("You", "Sie");
			t.Add("Helper", "Helfer");
			t.Add("Disconnected", "Getrennt");
			t.Add("Switching Request Sent to the Server", "Weichenstellanfrage an Server gesendet");
			t.Add("Demote this player", "Diesen Spieler herabstufen");
			t.Add("Learn more", "Mehr erfahren");
			t.Add("You are the dispatcher in this multiplayer session", "Sie sind Disponent in dieser Mehrspielersitzung");
			t.Add("Message all players", "Nachricht an alle Spieler");
			t.Add(">", ">");
			t.Add("Messages:", "Meldungen:");
			t.Add("Simulation time", "Simulationszeit");
			// Map window option and toggle labels.
			t.Add("Map customization", "Kartenanpassung");
			t.Add("All trains", "Alle Züge");
			t.Add("Only active trains", "Nur aktive Züge");
			t.Add("Train state", "Zugstatus");
			t.Add("Train labels", "Zuglabels");
			t.Add("Signal state", "Signalmodus");
			t.Add("Signals", "Signale");
			t.Add("Switches", "Weichen");
			t.Add("Siding labels", "Nebengleisnamen");
			t.Add("Platform labels", "Bahnsteignamen");
			t.Add("Platforms", "Bahnsteige");
			t.Add("Map features", "Kartenelemente");
			t.Add("Rotate between themes", "Zwischen Themes wechseln");
			t.Add("Show simulation time", "Simulationszeit anzeigen");
			t.Add("Use anti-aliasing", "Anti-Aliasing");
			t.Add("Multiplayer settings", "Mehrspieler-Einstellungen");
			// The key contains a doubled ampersand, while the German value writes "und". A lookup
			// matches only if the caller passes the key with both ampersands exactly as written.
			t.Add("Penalty for speeding && SPAD", "Strafe für Geschwindigkeitsüberschreitung und Fahrt gegen Halt");
			t.Add("Prefer green signals", "Grün vorziehen");
			t.Add("Allow new players to join", "Neue Spieler zulassen");
			t.Add("Map settings and controls", "Karteneinstellungen/-steuerung");
			t.Add("Follow my train on the map", "Meinem Zug folgen (Karte)");
			t.Add("Jump to my train on the map", "Zu meinem Zug springen (Karte)");
			t.Add("Jump to my train in game", "Zu meinem Zug springen (Spiel)");
			t.Add("Map resolution (m):", "Kartenauflösg. (m):");
			t.Add("Allow throwing switches", "Weichen stellen erlauben");
			t.Add("Allow changing signals", "Signale stellen erlauben");
			t.Add("Draw next path section", "Nächst. Pfadabschn. zeichnen");
			t.Add("Players", "Spieler");
			t.Add("Allow call on", "Fahrt in besetztes Gleis erlauben");
			t.Add("Map window", "Kartenfenster");
			// Activity window texts and status lines.
			t.Add("Activity Events", "Aufgabenereignisse");
			t.Add("without success", "erfolglos");
			t.Add("Resume", "Fortsetzen");
			t.Add("Pause", "Pause");
			t.Add("Resume and close box", "Forts & Fenster schließen");
			t.Add("Close box", "Fenster schließen");
			t.Add("Quit activity", "Aufgabe abbrechen");
			t.Add("Status: Activity paused", "Status: Aufgabe pausiert");
			t.Add("Status: Activity resumed", "Status: Aufgabe fortgesetzt");
			t.Add("End Activity", "Aufgabe beenden");
			t.Add("Status: Activity running", "Status: Aufgabe läuft");
			// The key contains a \n newline escape, and the German value keeps it, so the message
			// still splits into two lines with {0} in the first.
			t.Add("This activity has ended {0}.\nFor a detailed evaluation, see the Help Window (F1).", "Sie haben die Aufgabe {0} abgeschlossen.\nÖffnen Sie das Hilfefenster (F1), um eine detaillierte Auswertung zu sehen.");
			t.Add("Event: {0}", "Ereignis: {0}");
			t.Add("Train: {0}", "Zug: {0}");
			// Car operation menu items come in Connect/Disconnect, Open/Close and Set/Unset pairs,
			// and each member of a pair is its own key.
			t.Add("Car Operation Menu", "Rollmaterial-Bedienungsmenü");
			t.Add("Car ID", "Wagen-Nummer");
			t.Add("Unset Handbrake", "Handbremse lösen");
			t.Add("Set Handbrake", "Handbremse anlegen");
			t.Add("Power Off", "Strom aus");
			t.Add("Power On", "Strom ein");
			t.Add("Disconnect MU Connection", "Mehrfachsteuerung trennen");
			t.Add("Connect MU Connection", "Mehrfachsteuerung verbinden");
			t.Add("Battery Switch Off", "Batterieschalter aus");
			t.Add("Battery Switch On", "Batterieschalter Ein");
			t.Add("Disonnect Electric Train Supply", "Zugsammelschiene trennen");
			t.Add("Connect Electric Train Supply", "Zugsammelschiene verbinden");
			t.Add("Disconnect Front Brake Hose", "Vorderen Bremsschlauch trennen");
			t.Add("Connect Front Brake Hose", "Vorderen Bremsschlauch verbinden");
			t.Add("Disconnect Rear Brake Hose", "Hinteren Bremsschlauch trennen");
			t.Add("Connect Rear Brake Hose", "Hinteren Bremsschlauch verbinden");
			t.Add("Close Front Angle Cock", "Vorderes Bremsleitungsventil schließen");
			t.Add("Open Front Angle Cock", "Vorderes Bremsleitungsventil öffnen");
			t.Add("Close Rear Angle Cock", "Hinteres Bremsleitungsventil schließen");
			t.Add("Open Rear Angle Cock", "Hinteres Bremsleitungsventil öffnen");
			t.Add("Close Bleed Off Valve", "Druckablassventil schließen");
			t.Add("Open Bleed Off Valve", "Druckablassventil öffnen");
			t.Add("Close window", "Fenster schließen");
			// Confirmation messages shown after a car operation has been carried out.
			t.Add("Handbrake set", "Handbremse angezogen");
			t.Add("Handbrake off", "Handbremse gelöst");
			t.Add("Power OFF command sent", "Motor-aus-Kommando gesendet");
			t.Add("Power ON command sent", "Motor-an-Kommando gesendet");
			t.Add("No power command for this type of car!", "Kein Motoren-Kommando für diese Art Rollmaterial!");
			t.Add("MU signal connected", "Mehrfachsteuerung verbunden");
			t.Add("MU signal disconnected", "Mehrfachsteuerungs getrennt");
			t.Add("No MU command for this type of car!", "Keine Mehrfachsteuerung für diese Art Rollmaterial!");
			t.Add("Switch off battery command sent", "Batterie-aus-Kommando gesendet");
			t.Add("Switch on battery command sent", "Batterie-an-Kommando gesendet");
			t.Add("Front ETS cable connected", "Zugsammelschiene vorn verbunden");
			t.Add("Front ETS cable disconnected", "Zugsammelschiene vorn getrennt");
			t.Add("This car doesn't have an ETS system", "Dieses Fahrzeug hat keine Stromversorgung");
			t.Add("Front brake hose connected", "Vorderer Bremsschlauch verbunden");
			t.Add("Front brake hose disconnected", "Vorderer Bremsschlauch getrennt");
			t.Add("Rear brake hose connected", "Hinterer Bremsschlauch verbunden");
			t.Add("Rear brake hose disconnected", "Hinterer Bremsschlauch getrennt");
			t.Add("Front angle cock opened", "Vorderes Bremsleitungsventil geöffnet");
			t.Add("Front angle cock closed", "Vorderes Bremsleitungsventil geschlossen");
			t.Add("Rear angle cock opened", "Hinteres Bremsleitungsventil geöffnet");
			t.Add("Rear angle cock closed", "Hinteres Bremsleitungsventil geschlossen");
			t.Add("Bleed off valve opened", "Druckablassventil geöffnet");
			t.Add("Bleed off valve closed", "Druckablassventil geschlossen");
			t.Add("Compass", "Kompass");
			// Latitude and longitude labels shrink to single letters in German.
			t.Add("Lat:", "B:");
			t.Add("Lon:", "L:");
			t.Add("Compose Message (e.g.   receiver1, receiver2: message body)", "Nachricht verfassen (z.B. Empfänger1, Empfänger2: Nachricht)");
			t.Add("EOT List", "EOT-Liste");
			t.Add("Filename", "Dateiname");
			t.Add("Folder Name", "Ordnername");
			t.Add("Can't attach EOT if player train not stopped", "Kann EOT nicht an fahrenden Zug anhängen");
			t.Add("Player train already has a mounted EOT", "Spielerzug hat bereits ein EOT-Gerät");
			t.Add("Can't mount an EOT if another one is mounted", "Kann EOT nicht anhängen, da bereits eins vorhanden ist");
			t.Add("Help", "Hilfe");
			// Help window tab names and timetable column headings.
			t.Add("Key Commands", "Tastatur");
			t.Add("Briefing", "Einweisung");
			t.Add("Timetable", "Fahrplan");
			t.Add("Station", "Station");
			t.Add("Arrive", "Ankunft");
			t.Add("Actual", "Ist");
			t.Add("Depart", "Abfahrt");
			t.Add("(missed)", "(ausgelassen)");
			t.Add("Work Orders", "Arbeitsaufträge");
			// Both plural slots hold the same word, so the count changes nothing: n = 1 and n = 4
			// both return "Auftrag".
			t.Add("Task", new string[] { "Auftrag", "Auftrag" } );
			t.Add("Car(s)", "Wagen");
			t.Add("Location", "Ort");
			t.Add("Status", "Status");
			t.Add("Assemble Train", "Zug zusammenstellen");
			t.Add("At Location", "Am Ort");
			t.Add("Drop Off", "Abstellen");
			t.Add("Pick Up", "Aufnehmen");
			t.Add("Done", "Abgeschlossen");
			t.Add("Evaluation", "Auswertung");
			t.Add("This Activity has ended.", "Diese Aufgabe ist beendet.");
			t.Add("Timetable:", "Fahrplan:");
			// Several evaluation keys begin with a dash or end with a space. A lookup must use the
			// key with those characters, and the German values keep them in the same places.
			t.Add("- Station stops: ", "- Bahnhofaufenthalte: ");
			t.Add("- Remaining station stops: ", "- Verbleibende Bahnhofshalte: ");
			t.Add("- Missed station stops: ", "- Verpasste Bahnhofshalte: ");
			// A key made of one space maps to one space.
			t.Add(" ", " ");
			t.Add("Work orders:", "Arbeitsaufträge:");
			t.Add("Assemble Train At Location", "Zug zusammenstellen am Ort");
			t.Add("- Tasks: ", "- Aufträge: ");
			t.Add("- Accomplished: ", "- Abgeschlossen: ");
			t.Add("- Coupling speed limits: ", "- Kuppelgeschwindikeitslimit: ");
			t.Add("Procedures", "Bedienung");
			t.Add("A report file was created:", "Eine Reportdatei wurde erstellt:");
			t.Add("Diesel.", "Diesel.");
			t.Add("Steam.", "Dampf.");
			t.Add("Electric.", "Elektr.");
			t.Add("- ", "- ");
			t.Add("= ", "= ");
			t.Add(" = ", " = ");
			// With n = 1 this gives "Aktuelle Verspätung: {0} Minute". With n = 0 or n = 2 it
			// gives the plural with "Minuten", since (n != 1) is true for both.
			t.Add("Current Delay: {0} minute", new string[] { "Aktuelle Verspätung: {0} Minute", "Aktuelle Verspätung: {0} Minuten" } );
			t.Add("Task accomplished", new string[] { "Auftrag erledigt", "Aufträge erledigt" } );
			t.Add("{0} minute", new string[] { "{0} Minute", "{0} Minuten" } );
			// HUD and performance labels. "Throttle" here and "Regulator" below both map to
			// "Regler": two keys with one value.
			t.Add("Throttle", "Regler");
			t.Add("Power In/Out", "Aufgenommene/abgegebene Leistung");
			t.Add("Motive force", "Antriebskräfte");
			t.Add("Num of substeps", "Anz Teilschritte");
			t.Add("Memory", "Speicher");
			// The German value carries the English abbreviation in parentheses after the German
			// term.
			t.Add("GCs", "Speicherbereinigungen (GCs)");
			t.Add("Frame time", "Framezeit");
			t.Add("Render process", "Render-Prozess");
			t.Add("Updater process", "Updater-Prozess");
			t.Add("Loader process", "Lade-Prozess");
			t.Add("Sound process", "Sound-Prozess");
			t.Add("Version", "Version");
			t.Add("Time", "Zeit");
			t.Add("Replay", "Abspielen");
			t.Add("Gradient", "Steigung");
			t.Add("Direction", "Richtung");
			t.Add("Regulator", "Regler");
			t.Add("Train brake", "Zugbremse");
			t.Add("Retainers", "Bremsdruckhalteventile");
			t.Add("Engine brake", "Lokbremse");
			t.Add("Brakemen brake", "Bremserbremse");
			t.Add("Dynamic brake", "Dyn. Bremse");
			t.Add("Cruise control status", "AFB-Zustand");
			t.Add("Speed target", "AFB Vziel");
			t.Add("Max acceleration", "Max. Beschleunigung");
			t.Add("Multiple Units", "Mehrfachtraktion");
			t.Add("FPS", "FPS");
			t.Add("Autopilot", "Autopilot");
			// "Wheel slip" and "Wheel skid" both translate to "Radschlupf"; they are different
			// keys, so they do not collide.
			t.Add("Wheel slip", "Radschlupf");
			t.Add("Wheel slip warning", "Radschlupf-Warnung");
			t.Add("Wheel skid", "Radschlupf");
			t.Add("Sander blocked", "Sander blockiert");
			t.Add("Sander on", "Sander an");
			t.Add("Left", "Links");
			t.Add("Right", "Rechts");
			t.Add("Doors open", "Türen offen");
			t.Add("MultiPlayerStatus: ", "Mehrspieler-Status: ");
			t.Add("Dispatcher", "Disponent");
			t.Add("Client", "Client");
			// Consist information page headings and cell values.
			t.Add("CONSIST INFORMATION", "ZUGVERBANDS-INFORMATION");
			t.Add("Tilted", "Neigetech");
			t.Add("Type", "Typ");
			t.Add("Length", "Länge");
			t.Add("Weight", "Gewicht");
			t.Add("Tonnage", "Tonnage");
			t.Add("Control Mode", "Kontrollmodus");
			t.Add("Out of Control", "Außer Kontrolle");
			t.Add("Cab Aspect", "Führerstand-Signalanzeige");
			t.Add("Yes", "Ja");
			t.Add("No", "Nein");
			t.Add("Freight", "Güter");
			t.Add("Pass", "Pers");
			t.Add("Car", "Wagen");
			t.Add("Flipped", "Gedreht");
			t.Add("Drv/Cabs", "Fahrb/Fst");
			t.Add("Wheels", "Räder");
			t.Add("Temp", "Temp");
			t.Add("LOCOMOTIVE INFORMATION", "LOKOMOTIV-INFORMATION");
			t.Add("off", "aus");
			t.Add("PlayerLoco", "SpielerLok");
			t.Add("Loco", "Lok");
			t.Add("MU'd", "MfTr");
			t.Add("Power", "Strom");
			t.Add("Force", "Zugkraft");
			// Heading keys in capitals are distinct from their mixed-case words and map to
			// capitalized German headings.
			t.Add("DISTRIBUTED POWER INFORMATION", "MEHRFACHTRAKTIONS-INFORMATION");
			t.Add("POWER SUPPLY INFORMATION", "STROMVERSORGUNGS-INFORMATION");
			t.Add("Wagon", "Wagen");
			t.Add("MainPS", "HauptVs");
			t.Add("AuxPS", "HilfVs");
			t.Add("Battery", "Batterie");
			t.Add("LowVoltPS", "NiedSpVs");
			t.Add("CabPS", "FstVs");
			t.Add("ETS", "ZS");
			t.Add("ETSCable", "ZS-Kabel");
			t.Add("connected", "verbunden");
			t.Add("disconnected", "getrennt");
			t.Add("BRAKE INFORMATION", "BREMS-INFORMATION");
			// Brake information column headings, many abbreviated in both languages.
			t.Add("Exhauster", "Vakuum-Sauglüfter");
			t.Add("on", "ein");
			t.Add("Large Ejector", "Gr. DmpfStr-VakP");
			t.Add("Small Ejector", "Kl. DmpfStr-VakP");
			t.Add("Pressure", "Pressure");
			t.Add("Vacuum Pump", "Vakuumpumpe");
			t.Add("Brake Sys Vol", "Bremssytemvolumen");
			t.Add("Train Pipe", "Bremsleitung");
			t.Add("Brake Cyl", "BremsZyl");
			t.Add("Air Vol", "LuftVol");
			t.Add("No compressor or reservoir fitted", "Kein Kompressor oder Luftbehälter");
			t.Add("Main reservoir", "Hauptdruckbehälter");
			t.Add("Compressor", "Kompressor");
			t.Add("Flow", "Fluss");
			t.Add("BrkCyl", "BreZyl");
			t.Add("BrkPipe", "BreLtg");
			t.Add("Handbrk", "HandBre");
			t.Add("Conn", "Vbdg");
			t.Add("AnglCock", "VbdgVent");
			t.Add("VacRes", "VakBeh");
			t.Add("Brk", "Brm");
			t.Add("SrvPipe", "SteuLtg");
			t.Add("AuxRes", "HilfBeh");
			t.Add("ErgRes", "NotBeh");
			t.Add("StrPipe", "DirLtg");
			t.Add("CtrlRes", "SteuBeh");
			t.Add("SuppRes", "UntsBeh");
			t.Add("RetValve", "HalteVent");
			t.Add("TripleValve", "3wegVent");
			t.Add("BleedOff", "DruckAblass");
			t.Add("MRPipe", "DruckLtg");
			// Force information page labels and the two adhesion-model notes.
			t.Add("FORCE INFORMATION", "KRÄFTE-INFORMATION");
			t.Add("(Advanced adhesion model)", "(Detaillierteres Reibungsmodell)");
			t.Add("Wheel slip (Thres)", "Radschlupf(grenze)");
			t.Add("Conditions", "Schienenbeding");
			t.Add("Axle drive force", "Achsantriebskraft");
			t.Add("Axle brake force", "Achsbremskraft");
			t.Add("Number of substeps", "Anzahl Teilschritte");
			t.Add("Wheel Adh. (Max)", "Radhaftg. (max.)");
			t.Add("Axle out force", "Ges. Achskraft");
			t.Add("Comp Axle out force", "Berechn. Achskraft");
			t.Add("Wheel speed (Slip)", "Radgeschw(Schlupf)");
			t.Add("Wheel ang. pos.", "Raddrehwinkel");
			t.Add("Loco Adhesion", "Reibung der Lok");
			t.Add("Wagon Adhesion", "Wagenreibung");
			t.Add("(Simple adhesion model)", "(Einfacheres Reibungsmodell)");
			t.Add("Wind", "Wind");
			t.Add("Train", "Zug");
			t.Add("Result", "Result.");
			t.Add("Total", "Gesamt");
			t.Add("Motive", "Zugkraft");
			t.Add("Brake", "Bremse");
			t.Add("Friction", "Reibung");
			t.Add("Gravity", "Schwerkr");
			t.Add("Curve", "Kurve");
			t.Add("Tunnel", "Tunnel");
			t.Add("Coupler", "Kupplung");
			t.Add("Slack", "Kplg.spiel");
			t.Add("Mass", "Masse");
			t.Add("Superelev", "Überhöhg.");
			t.Add("Brk Frict.", "Bremsrbg.");
			t.Add("Brk Slide", "Br.schlupf");
			t.Add("Bear Temp", "LagerTemp");
			t.Add("DerailCoeff", "EntglKoeff");
			// The dispatcher header keeps its spaced colons and trailing space in the German
			// value.
			t.Add("DISPATCHER INFORMATION : active trains : ", "DISPONENTEN-INFORMATION : aktive Züge : ");
			t.Add("Travelled", "Gereist");
			t.Add("Max", "Max");
			t.Add("AI mode", "KI-Modus");
			t.Add("AI data", "KI-Daten");
			t.Add("Mode", "Modus");
			t.Add("Auth", "Erlaubnis");
			t.Add("Signal", "Signal");
			t.Add("Consist", "Zugverbd");
			t.Add("Path", "Fahrstraße");
			// Weather and debug page labels.
			t.Add("WEATHER INFORMATION", "WETTER-INFORMATION");
			t.Add("Visibility", "Sichtweite");
			t.Add("Cloud cover", "Bewölkt");
			t.Add("Intensity", "Intensität");
			t.Add("Liquidity", "Wässrigkeit");
			t.Add("Amb Temp", "Umg.Temp");
			t.Add("DEBUG INFORMATION", "DEBUGGING-INFORMATION");
			t.Add("Logging enabled", "Logger aktiviert");
			t.Add("Build", "Build");
			t.Add("CPU", "CPU");
			t.Add("GPU", "GPU");
			t.Add("CPU Memory", "CPU-Speicher");
			t.Add("GPU Memory", "GPU-Speicher");
			t.Add("Adapter", "Grafik-Adapter");
			t.Add("Shadow maps", "Schatten Maps");
			t.Add("Shadow primitives", "Schatten f. Primitive");
			t.Add("Render primitives", "Darstell.primitiven");
			t.Add("wait", "warten");
			t.Add("Total process", "Gesamt-Prozess");
			t.Add("Camera", "Kamera");
			// Format-only entries: {0:N0} prints the value with group separators and no decimals,
			// and {0:F4} prints four decimals; the unit text stays as in English.
			t.Add("{0:N0} m", "{0:N0} m");
			t.Add("{0:F0} %", "{0:F0} %");
			t.Add("{0:F4} p/s/m^2", "{0:F4} p/s/m^2");
			// Four arguments are used. Only "gusts" becomes "Böen", and indices 0 to 3 stay where
			// they were.
			t.Add("{0:F0} ° / {1:F1} m/s ({2:F0} ° / {3:F1} m/s gusts)", "{0:F0} ° / {1:F1} m/s ({2:F0} ° / {3:F1} m/s Böen)");
			t.Add("{0:F0}% ({1})", "{0:F0}% ({1})");
			// Five arguments: the frame rate, three percentile times and a feature level. The
			// German value keeps the same argument indices.
			t.Add("{0:F0} FPS (50th/95th/99th percentiles {1:F1} / {2:F1} / {3:F1} ms, DirectX feature level >= {4})", "{0:F0} FPS (50./95./99. Perzentile {1:F1} / {2:F1} / {3:F1} ms, DirectX Featurelevel >=  {4})");
			// The key uses {3} to {6} first, then {7}, {0}, {1} and {2}. String.Format accepts
			// indices in any order, so the caller still passes all eight arguments in index order.
			t.Add("{3}, {4}, {5}, {6} ({7:F0} kB/frame allocated, {0:F0}/{1:F0}/{2:F0} GCs)", "{3}, {4}, {5}, {6} ({7:F0} kB/Frame zugeteilt, {0:F0}/{1:F0}/{2:F0} SpeicherbereinigungenGCs)");
			t.Add("{0:F0} MB private, {1:F0} MB working set, {2:F0} MB private working set, {3:F0} MB managed, {4:F0} MB virtual", "{0:F0} MB privat, {1:F0} MB Arbeitssatz, {2:F0} MB privater Arbeitssatz, {3:F0} MB verwaltet, {4:F0} MB virtuell");
			t.Add("{0:F0} MB committed, {1:F0} MB dedicated, {2:F0} MB shared", "{0:F0} MB zugesichert, {1:F0} MB dediziert, {2:F0} MB gemeinsam");
			t.Add("{0} ({1:F0} MB)", "{0} ({1:F0} MB)");
			t.Add("{0}/{1}", "{0}/{1}");
			// {0} appears twice, so one argument fills both sides: a value of 2048 prints
			// "(2048x2048)".
			t.Add("({0}x{0})", "({0}x{0})");
			t.Add("{0:F0}", "{0:F0}");
			t.Add("{0:F0}% ({1:F0}% {2})", "{0:F0}% ({1:F0}% {2})");
			// n = 1 gives "{0} logischer Prozessor"; n = 8 gives "{0} logische Prozessoren".
			t.Add("{0} logical processor", new string[] { "{0} logischer Prozessor", "{0} logische Prozessoren" } );
			// Context keys join a context word and a short message id with the U+0004 separator,
			// the gettext convention for message contexts. The context "Cab" keeps the one-letter
			// ids R, F and D apart from other keys: context Cab with id F returns "V".
			t.Add("Cab\x04R", "H");
			t.Add("Cab\u0004F", "V");
			t.Add("Cab\u0004D", "F");
			// The id "Reverser" gets different values under the Steam and NonSteam contexts and a
			// third as a plain key further down; all three are separate entries.
			t.Add("Steam\x04Reverser", "Steuerng");
			t.Add("NonSteam\x04Reverser", "Richtgsw");
			t.Add("Pantograph\x04Panto", "Panto");
			t.Add("Engine\u0004Eng", "Mot");
			t.Add("CircuitBreaker\u0004CB", "HS");
			t.Add("TractionCutOffRelay\x04TCOR", "FMoS");
			// Multiplayer connection and train status messages.
			t.Add("MultiPlayer Info", "Mehrspieler-Info");
			t.Add("Connection to the server is lost, will play as single mode", "Serververbindung unterbrochen, fortsetzung im Einzelspielermodus.");
			t.Add("Next Station", "Nächste Station");
			t.Add("Waiting for train to attach", "Warte bis Zug ankuppelt");
			t.Add("Waiting for train to attach : ", "Warte bis Zug ankuppelt: ");
			t.Add("Waiting for transfer", "Warte auf Verschub");
			t.Add("Train inactive.", "Zug inaktiv.");
			t.Add("Train static.", "Zug abgestellt.");
			t.Add("Train not active.", "Zug nicht aktiv.");
			t.Add(" Activated by other train.", " Durch anderen Zug aktiviert.");
			t.Add(" Activation time : ", " Aktivierungszeit : ");
			t.Add("Train has terminated.", "Zug endet hier.");
			t.Add("No more stations.", "Keine weiteren Stationen.");
			// Values that end in a space keep it, so text appended after the looked-up string
			// stays separated.
			t.Add("Transfer units at next station with train ", "Verschiebe Zugverband an der nächsten Station mit deinem Zug ");
			t.Add("Transfer units with train ", "Verschiebe Zugverband mit deinem Zug ");
			t.Add("Train is to attach to : ", "Zug ist zu kuppeln an: ");
			t.Add(" ; other train not yet ready", " ; anderer Zug noch nicht fertig");
			t.Add("Train is to pickup train at end of path", "Zug soll am Ende des Pfades anderen Zug ankuppeln");
			t.Add("Pick up train ahead", "Zug voraus ankuppeln");
			t.Add("Transfer units with train ahead", "Verschiebe Zugverband mit Zug vorne");
			t.Add("Activity completed.", "Aufgabe abgeschlossen.");
			t.Add("Odometer {0}", "Wegmesser {0}");
			t.Add("FOV: {0:F0}°", "Blickwinkel: {0:F0}°");
			t.Add("Pause Menu", "Pause (Menü)");
			// {1} moves to the front in German. Each index still names the same argument, so the
			// caller's argument order does not change.
			t.Add("Quit {1} ({0})", "{1} beenden ({0})");
			t.Add("Save your game ({0})", "Spiel speichern ({0})");
			t.Add("Continue playing ({0})", "Weiterspielen ({0})");
			t.Add("Switch", "Weiche");
			t.Add("Track Monitor", "Streckenmonitor");
			t.Add("Auto Signal", "Auto Signal");
			t.Add("Node", "Node");
			t.Add("Manual", "Manuell");
			t.Add("Explorer", "Erkundung");
			t.Add("OutOfControl : ", "AußerKontrolle: ");
			t.Add("Inactive", "Inaktiv");
			t.Add("Turntable", "Drehscheibe");
			t.Add("Unknown", "Unbekannt");
			t.Add("Speed:", "Geschwindigk.:");
			t.Add("Projected:", "Prognose:");
			t.Add("Limit:", "Begrenzung:");
			// A column header whose spacing is kept in the German value, with each word replaced
			// in place.
			t.Add(" Milepost   Limit     Dist", " km-Stein   Limit     Abst");
			t.Add("Train Operations Viewer", "Zugbedienungs-Anzeige");
			t.Add("In Timetable Mode uncoupling using this window is not allowed", "Im Fahrplanmodus ist das Abkuppeln über dieses Fenster nicht möglich");
			t.Add("On", "Ein");
			t.Add("DieselEngine\u0004Engine", "Motor");
			t.Add("DieselEngine\x04Running", "An");
			t.Add("DieselEngine\x04Stopped", "Aus");
			t.Add("Train Car Operations", "Zug-Wagenbedienung");
			t.Add("PowerSupply\x04Power", "Stromzufuhr");
			t.Add("PowerSupply\x04On", "Ein");
			// Upper-case four-letter ids such as "FUEL" are separate keys from their long forms
			// such as "Fuel", and they map to short German abbreviations.
			t.Add("FLOW", "Flus");
			t.Add("Fuel", "Treibstoff");
			t.Add("FUEL", "Krft");
			t.Add("Load", "Belastung");
			t.Add("LOAD", "Last");
			t.Add("Loco Groups", "Lokgruppen");
			t.Add("GRUP", "Grup");
			t.Add("Oil Pressure", "Öldruck");
			t.Add("OIL", "ÖlD");
			t.Add("POWR", "Strm");
			t.Add("Remote", "Fernsteuerung");
			t.Add("RMT", "Fern");
			t.Add("RPM", "UpM");
			t.Add("Reverser", "Steuerung");
			t.Add("REVR", "Steu");
			t.Add("STAT", "Stat");
			t.Add("Temperature", "Temperatur");
			t.Add("TEMP", "Temp");
			t.Add("THRO", "Rglr");
			t.Add("TIME", "Zeit");
			t.Add("Tractive Effort", "Zugkraft");
			t.Add("TRACT", "Zugkr");
			t.Add("Forward", "Vorwärts");
			t.Add("Forw.", "Vorw.");
			t.Add("Idle", "Leer");
			// "Running" and "Runn" are distinct keys with the same value.
			t.Add("Running", "An");
			t.Add("Runn", "An");
			t.Add("Train Dpu Info", "Mehrfachtraktions-Info");
			t.Add(" Distributed power management not available with this player train. ", " Mehrfachtraktion nicht möglich für diesen Spielerzug. ");
			t.Add("BP", "BD");
			t.Add("EQ", "AU");
			t.Add("AI Fireman", "KI Heizer");
			t.Add("AIFR", "KIHz");
			t.Add("AUTO", "Auto");
			t.Add("Battery switch", "Batterieschalter");
			t.Add("BATT", "BatS");
			t.Add("Blowndown valve", "Abschlammventil");
			t.Add("BLWV", "AbsV");
			t.Add("Boiler pressure", "Kesseldruck");
			t.Add("PRES", "KsDr");
			t.Add("Boiler water glass", "Wasserschauglas");
			t.Add("WATR", "WsGl");
			t.Add("Boiler water level", "Wassersta. Kessel");
			t.Add("LEVL", "WaKs");
			t.Add("Booster air valve", "Boosterluftventil");
			t.Add("BAIR", "BLuf");
			t.Add("Booster idle valve", "Boosterleerlaufventil");
			t.Add("BIDL", "BLer");
			t.Add("Booster latch", "Boosterkupplung");
			t.Add("BLCH", "BKup");
			t.Add("Booster", "Booster");
			t.Add("BOST", "Bost");
			// Driving info long labels are each followed by their four-letter short key.
			t.Add("CCStatus", "ZHStatus");
			t.Add("CCST", "ZhSt");
			t.Add("Circuit breaker", "Hauptschalter");
			t.Add("CIRC", "HptS");
			t.Add("Cylinder cocks", "Zylinderhähne");
			t.Add("CCOK", "ZyHn");
			t.Add("DIRC", "RiWe");
			t.Add("DRLC", "Entg");
			t.Add("DOOR", "TürO");
			t.Add("BDYN", "DynB");
			t.Add("Electric train supply", "Zugsammelschiene");
			t.Add("TSUP", "ZS");
			t.Add("BLOC", "LokB");
			t.Add("Engine", "Motor");
			t.Add("ENGN", "Motr");
			t.Add("Fire mass", "Feuermasse");
			t.Add("FIRE", "Feur");
			t.Add("Fixed gear", "Starrer Gang");
			t.Add("GEAR", "Gang");
			t.Add("Fuel levels", "Kraftstoffstände");
			t.Add("Gear", "Gang");
			t.Add("GRAD", "Stei");
			t.Add("Grate limit", "Rostgrenze");
			t.Add("GRAT", "Rost");
			t.Add("Master key", "Schlüsselschalter");
			t.Add("MAST", "Schl");
			t.Add("MaxAccel", "MaxBeschl");
			t.Add("MACC", "MBes");
			t.Add("Pantographs", "Pantographen");
			t.Add("PANT", "Pant");
			t.Add("REGL", "Rglr");
			t.Add("RPLY", "Wdh");
			t.Add("RETN", "HalV");
			t.Add("Sander", "Sander");
			t.Add("SAND", "Sand");
			t.Add("SPED", "Gsch");
			t.Add("Steam usage", "Dampfnutzung");
			t.Add("STEM", "Damf");
			t.Add("Target", "Zielgeschw");
			t.Add("TARG", "Ziel");
			t.Add("Traction cut-off relay", "Fahrmotorschütz");
			t.Add("TRAC", "FMoS");
			t.Add("BTRN", "ZugB");
			t.Add("Water scoop", "Wasserschöpfrohr");
			t.Add("WSCO", "WSch");
			t.Add("Wheel", "Räder");
			t.Add("WHEL", "Rädr");
			t.Add("(absolute)", "(absolut)");
			t.Add("(Abs.)", "(Abs.)");
			// Brake controller notch names and their abbreviations, each short form being its own
			// key.
			t.Add("apply Service", "Vollservice");
			t.Add("Apply", "Anwenden");
			t.Add("Apply Quick", "Anw. Schnell");
			t.Add("ApplQ", "AnwendenQ");
			t.Add("Apply Slow", "Anw. Schleppend");
			t.Add("ApplS", "AnwendenS");
			t.Add("coal", "Kohle");
			// The single-letter keys "c" and "w" are ordinary entries; "w" maps to itself.
			t.Add("c", "k");
			t.Add("Cont. Service", "Dauerservice");
			t.Add("Serv", "Brems");
			t.Add("Emergency Braking Push Button", "Drucktaste für Notbremsung");
			t.Add("EmerBPB", "NotBrTa");
			t.Add("Lap Self", "Selbsthalt");
			t.Add("LapS", "Selb");
			t.Add("Minimum Reduction", "Kleinste Entlüftung");
			t.Add("MRedc", "MinBr");
			t.Add("(safe range)", "(sicherer Bereich)");
			t.Add("(safe)", "(sicherer)");
			t.Add("skid", "Glei");
			t.Add("Skid", "Gleiten");
			t.Add("slip warning", "Radschlupf-Warnung");
			t.Add("Warning", "Warnung");
			t.Add("slip", "Schl");
			t.Add("Slip", "Schlupf");
			t.Add("Vac. Cont. Service", "Vak. Bremsen");
			t.Add("Vac.Serv", "VakBrems");
			t.Add("water", "Wasser");
			t.Add("w", "w");
			t.Add("Train Driving Info", "Zugfahrt-Info");
			// Unit labels; most keep the English spelling.
			t.Add("bar", "Bar");
			t.Add("inHg", "inHg");
			t.Add("kgf/cm²", "kgf/cm²");
			t.Add("kPa", "kPa");
			t.Add("psi", "psi");
			t.Add("cfm", "cfm");
			t.Add("L/s", "L/s");
			t.Add("lib./pal.", "lib./pal.");
			t.Add("pal.rtuti", "pal.rtuti");
			t.Add("Open", "Offen");
			t.Add("Closed", "Zu");
			t.Add("Engaged", "Eingelegt");
			t.Add("Disengaged", "Ausgelegt");
			t.Add("Blocked", "Gesperrt");
			t.Add("Off", "Aus");
			t.Add("BC", "BZ");
			t.Add("Lead", "Leitung");
			t.Add("Setup", "Setup");
			t.Add("Up", "Oben");
			t.Add("Broken", "Defekt");
			t.Add("Down", "Unten");
			t.Add("Run", "Fahrt");
			t.Add("Locked", "Gesperrt");
			t.Add("Opened", "Geöffnet");
			t.Add("Reset", "Zurücksetzen");
			t.Add("Exceeded", "Überschritten");
			t.Add("Normal", "Normal");
			t.Add("Derailed", "Entgleist");
			t.Add("BrakeStatus\x04V", "V");
			t.Add("BrakeStatus\u0004Flow", "Fluss");
			t.Add("BrakeStatus\u0004EOT", "EOT");
			t.Add("Train List", "Zugliste");
			t.Add("Number", "Nummer");
			t.Add("Service Name", "Dienstname");
			t.Add("Viewed", "Angesehen");
			// Train list and timetable detach window texts.
			t.Add("Train in turntable not aligned to a track can't be selected", "Zug auf Drehscheibe nicht wählbar, wenn Drehscheibe zu keinem Gleis ausgerichtet ist");
			t.Add("Player train can't be switched when in turntable not aligned to a track", "Der Spielerzug kann nicht gewechselt werden, wenn die Drehscheibe zu keinem Gleis ausgerichtet ist");
			t.Add("Train Operations", "Zugbedienung");
			t.Add("Timetable Detach Menu", "Fahrplanmodus Abkuppel-Menü");
			t.Add("This train is about to split.", "Dieser Zug wird gleich geteilt.");
			// The German value contains \" escapes, which become literal double quotes in the
			// string.
			t.Add("Use 'cab switch' command to select cab in required portion.", "Benutzen Sie \"Führerstand wechseln\" um in einen Führerstand im entsprechenden Teil des Zugverbandes zu wechseln.");
			t.Add("Perform Detach", "Jetzt abkuppeln");
			t.Add("static consist", "Abgestellter Zugverband");
			t.Add("Rear", "Hinten");
			t.Add("Front", "Vorne");
			t.Add("This portion will continue as train : {0}", "Dieser Zugteil fährt weiter als Zug: {0}");
			t.Add("{0} portion will form train : {1}", "Fahrzeuge aus {0} bilden Zug: {1}");
			// The key is a run of characters. The German value holds the same characters plus Ä,
			// Ö, Ü, ä, ö, ü, ß and the symbols #, € and @, so it is longer than the key.
			t.Add("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890 \",.-+|!$%&/()=?;:'_[]", "AÄBCDEFGHIJKLMNOÖPQRSTUÜVWXYZaäbcdefghijklmnoöpqrsßtuüvwxyz1234567890 \",.-+|!$%&/()=?;:'_[]#€@");
			t.Add("Game save is not allowed during container load/unload", "Speichern unzulässig während Container-Be-/Entladung");
			t.Add("Activity Save file '*.save' not found in folder {0}", "Aufgaben-Spielstandsdatei '*.save' konnte nicht gefunden werden. Ordnerpfad: {0}");
			// Cargo and fuel type names.
			t.Add("freight-grain", "Güter (Getreide)");
			t.Add("freight-coal", "Güter (Kohle)");
			t.Add("freight-gravel", "Güter (Schotter)");
			t.Add("freight-sand", "Güter (Sand)");
			t.Add("diesel oil", "Diesel");
			t.Add("wood", "Holz");
			t.Add("sand", "Sand");
			t.Add("freight-general", "Güter (Allgemein)");
			t.Add("freight-livestock", "Güter (Vieh)");
			t.Add("freight-fuel", "Güter (Treibstoff)");
			t.Add("freight-milk", "Güter (Milch)");
			t.Add("mail", "Post");
			t.Add("container", "Container");
			// Refill and container messages; each keeps the placeholders of its key.
			t.Add("Refill: Immediate refill process selected, refilling immediately.", "Auftanken: Sofortiges Auffüllen gewählt, wird sofort aufgefüllt.");
			t.Add("Refill: Electric loco and no pickup. Command rejected", "Auffüllen: E-Lok, kein Auffüllbereich. Nicht ausgeführt");
			t.Add("Incompatible pickup type", "Inkompatibler Fracht-Typ");
			t.Add("Starting refill", "Tanken beginnen");
			t.Add("Container crane: Distance to {0} supply is {1}.", "Containerkran: Entfernung zur nächsten {0}-Stelle: {1}.");
			t.Add("Refill: Distance to {0} supply is {1}.", "Auftanken: Entfernung zur nächsten {0}-Tankstelle: {1}.");
			t.Add("Refill: Loco must be stationary to refill {0}.", "Auftanken: Lokomotive muss stillstehen, um {0} auftanken zu können.");
			t.Add("Refill: Loco speed must exceed {0}.", "Auftanken: Geschwindigkeit muss größer als {0} sein.");
			t.Add("Refill: Loco speed must not exceed {0}.", "Auftanken: Geschwindigkeit darf nicht größer als {0} sein.");
			t.Add("Refill: {0} supply now replenished.", "Auftanken: {0} Vorrat jetzt ergänzt.");
			t.Add("Unload: {0} fuel or freight now unloaded.", "Entladen: {0} Treibstoff / Fracht entladen.");
			t.Add("wag file not equipped for containers", "WAG-Datei nicht für Container eingerichtet");
			t.Add("{0} now loaded.", "{0} jetzt beladen.");
			t.Add("{0} now unloaded.", "{0} jetzt entladen.");
			// As with "Task", both slots are equal, so n = 1 and n = 100 both give "{0} Meter".
			t.Add("{0} meter", new string[] { "{0} Meter", "{0} Meter" } );
			// Track monitor button and column labels.
			t.Add("Next", "Weiter");
			t.Add("Close", "Zu");
			t.Add("Scale Up", "Einzoomen");
			t.Add("Scale Down", "Auszoomen");
			t.Add("Acknowledge", "Übernehmen");
			t.Add("Scroll Up", "Aufwärts");
			t.Add("Scroll Down", "Abwärts");
			t.Add("Projected", "Prognose");
			t.Add("Limit", "Begrenzung");
			t.Add("Cab ORIEN", "Fst RICHT");
			t.Add("Backward", "Rückwärts");
			t.Add("Milepost", "km-Stein");
			t.Add("Dist", "Entf");
			t.Add("V", "V");
			t.Add("EOT", "EOT");
			t.Add("SwitchPanel\x04Switch Ahead", "Weiche vorne");
			t.Add("SwitchPanel\x04Switch Behind", "Weiche hinten");
			t.Add("SwitchPanel\u0004Change Cab", "Führerstand wechseln");
			t.Add("SwitchPanel\x04Map", "Karte");
			t.Add("SwitchPanel\x04Switch Manual", "Handweiche");
			t.Add("SwitchPanel\u0004Clear Signal Forward", "Signal vorne \"Fahrt\"");
			t.Add("SwitchPanel\u0004Autopilot", "Autopilot");
			t.Add("SwitchPanel\x04Track Monitor", "Streckenmonitor");
			t.Add("SwitchPanel\x04HUD", "HUD");
			t.Add("SwitchPanel\x04Train Driving", "Zugfahrt");
			t.Add("SwitchPanel\x04Switch", "Weiche");
			t.Add("SwitchPanel\x04Train Operations", "Zugbedienung");
			t.Add("SwitchPanel\x04Train Dpu", "Mehrfachtraktion");
			t.Add("SwitchPanel\x04Next Station", "Nächste Station");
			t.Add("SwitchPanel\x04Train List", "Zugliste");
			t.Add("SwitchPanel\u0004EOT List", "EOT-Liste");
			t.Add("SwitchPanel\u0004Direction", "Richtung");
			t.Add("SwitchPanel\x04Gear", "Gang");
			t.Add("SwitchPanel\x04Handbrake", "Handbremse");
			t.Add("SwitchPanel\u0004Brake hose", "Bremsschlauch");
			t.Add("SwitchPanel\u0004Alerter", "SIFA");
			t.Add("SwitchPanel\u0004Emergency", "Notbremse");
			t.Add("SwitchPanel\x04Sander", "Sander");
			t.Add("SwitchPanel\x04Wiper", "Scheibenwischer");
			t.Add("SwitchPanel\u0004Door Left", "linke Türen");
			t.Add("SwitchPanel\u0004Door Right", "rechte Türen");
			t.Add("SwitchPanel\x04Light", "Licht");
			t.Add("SwitchPanel\x04Pantograph 1", "Pantograph 1");
			t.Add("SwitchPanel\x04Pantograph 2", "Pantograph 2");
			t.Add("SwitchPanel\u0004Battery Switch", "Batterieschalter");
			t.Add("SwitchPanel\x04Master Key", "Schlüsselschalter");
			t.Add("SwitchPanel\u0004Circuit Breaker", "Hauptschalter");
			t.Add("SwitchPanel\x04Traction Cut-Off", "Fahrmotorschütz");
			t.Add("SwitchPanel\u0004Diesel Player", "Motor Spielerlok");
			t.Add("SwitchPanel\u0004Diesel Helper", "Motor Hilfsloks");
			t.Add("SwitchPanel\u0004Front light", "Licht vorne");
			t.Add("SwitchPanel\u0004Cyl Cocks", "ZylHähne");
			t.Add("SwitchPanel\x04Retainers", "Bremsdruckhalteventile");
			// Light and state words used by other panels.
			t.Add("Dim", "abblenden");
			t.Add("Bright", "aufblenden");
			// "Always On" and "Always on" differ only in case and are stored as two entries.
			t.Add("Always On", "Immer Ein");
			t.Add("Automatic", "Automatisch");
			t.Add("Always on", "Immer ein");
			t.Add("Full", "Voll");
			t.Add("Connected", "Verbunden");
		// Set last and inside the lock, so the flag turns true only once every Add above has
		// succeeded.
		TableInitialized = true;
		}
				}
			}
		}

		/// <summary>
		/// Builds a new Hashtable on each call holding only the eleven plural entries, with the
		/// same keys and the same singular/plural arrays as ReadResources. It neither reads nor
		/// changes Table or TableInitialized, so it needs no instance. An edit to a plural
		/// translation has to be made in both places to keep them equal.
		/// </summary>
		public static Hashtable GetMsgidPluralTable() {
			Hashtable table = new Hashtable();
			table.Add("{0:F0} texture", new string[] { "{0:F0} Textur", "{0:F0} Texturen" } );
			table.Add("{0:F0} material", new string[] { "{0:F0} Material", "{0:F0} Materialien" } );
			table.Add("{0:F0} shape", new string[] { "{0:F0} Form", "{0:F0} Formen" } );
			table.Add("{0:F0} tile", new string[] { "{0:F0} Tile", "{0:F0} Tiles" } );
			table.Add("{0} viewpoint stored. Use Shift+8 to restore viewpoints.", new string[] { "{0} Kameraeinstellung gespeichert. Shift+8 zum Reaktivieren.", "{0} Kameraeinstellungen gespeichert. Shift+8 zum Reaktivieren." } );
			// Index 0 and index 1 are identical here, as in the instance table.
			table.Add("Task", new string[] { "Auftrag", "Auftrag" } );
			table.Add("Current Delay: {0} minute", new string[] { "Aktuelle Verspätung: {0} Minute", "Aktuelle Verspätung: {0} Minuten" } );
			table.Add("Task accomplished", new string[] { "Auftrag erledigt", "Aufträge erledigt" } );
			table.Add("{0} minute", new string[] { "{0} Minute", "{0} Minuten" } );
			table.Add("{0} logical processor", new string[] { "{0} logischer Prozessor", "{0} logische Prozessoren" } );
			table.Add("{0} meter", new string[] { "{0} Meter", "{0} Meter" } );
			// Each caller receives its own table, so changes to it affect no other call.
			return table;
		}
	}
}

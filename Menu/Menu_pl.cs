/*
 * Supplies the Polish strings for gettext lookups in the menu, as a GettextResourceSet subclass
 * whose table maps each literal msgid to its Polish text. ReadResources fills the inherited Table
 * the first time it is called. It adds the entries under a lock and then sets a flag, so later
 * calls return at once. One entry holds its plural forms as a string array, and PluralForms
 * supplies the gettext rule that maps a count to an index in such an array. GetMsgidPluralTable
 * builds a separate table that holds only that plural msgid.
 */
using System;
using System.Collections;
using System.Resources;
using GNU.Gettext;

namespace Menu {
	/// <summary>
	/// The class overrides two members of GettextResourceSet and adds one static helper. Instance
	/// state is only the TableInitialized flag plus the inherited Table. Every message is written
	/// in code, so changing a translation means editing the Add calls in ReadResources. A plural
	/// entry must also be kept in step with GetMsgidPluralTable.
	/// </summary>
	public class Menu_pl: GettextResourceSet {
		/// <summary>
		/// Becomes true only as the last step of ReadResources, after every entry has been added.
		/// It is read both outside and inside the lock, so the fill runs once per instance. It
		/// starts false, so the first ReadResources call always takes the lock.
		/// </summary>
		bool TableInitialized;

		/// <summary>
		/// Does no work of its own. The table is built on the first ReadResources call, not here,
		/// so constructing an instance costs only the base construction.
		/// </summary>
		public Menu_pl () : base () {}

		/// <summary>
		/// Returns the plural rule in gettext Plural-Forms syntax. nplurals=3 means each plural
		/// entry carries three strings, and the plural expression maps a count n to index 0, 1 or 2
		/// in that array.
		/// </summary>
		public override String PluralForms {
			// Traced through the expression: n=1 gives 0. n=3 has n%10=3 and n%100=3, below 12, so
			// it gives 1. n=22 has n%10=2 and n%100=22, above 14, so it gives 1. n=12 has n%10=2,
			// but n%100=12 falls in 12..14, so it gives 2. n=5, n=11, n=21 and n=0 fail the 2..4
			// test and give 2, because only n equal to exactly 1 yields 0.
			get {  return "nplurals=3; plural=(n==1 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);"; }
		}

		/// <summary>
		/// Fills the inherited Table with every msgid-to-translation pair for this language. Once
		/// the fill is complete, a repeat call returns without touching the lock, so it can be
		/// called before every lookup. Keys are matched as exact text, including case, punctuation,
		/// placeholders, leading spaces and line breaks. A caller's msgid must therefore equal a
		/// key here character for character.
		/// </summary>
		protected override void ReadResources () {
			// Fast path: once the flag is true the table is complete and no lock is taken.
			if (!TableInitialized) {
				// Locks on the instance itself, so two threads arriving here for the same object
				// fill the table one at a time. Any other code that locks this same object also
				// waits here.
				lock(this) {
					// Checked again inside the lock. A thread that waited while another thread
					// filled the table sees true here and skips the Adds, which would otherwise
					// throw ArgumentException on the first key already present.
					if (!TableInitialized) {
						// Table comes from the base class and may already exist. A new Hashtable
						// is created only when it is null, and any existing entries are kept. A
						// key already present in it would make the matching Add below throw.
						if (Table == null)
							Table = new Hashtable();
						// Local alias for the inherited field, used by every Add that follows.
						Hashtable t = Table;
						// Each call adds one pair. The (Object) casts only widen the strings to
						// Hashtable's Object parameters and change no value. Hashtable.Add throws
						// ArgumentException on a duplicate key, so a new msgid must not repeat one
						// already added. If any Add throws, the flag stays false and the table is
						// left partly filled.
						t.Add ((Object) "Save Packs", (Object) "Zapisz pakiety");
						t.Add ((Object) "All files", (Object) "Wszystkie pliki");
						// Placeholders such as {0} are filled by String.Format after lookup, so a
						// translation must keep the same indices as its key. Here both sides keep
						// {0} for the pack name; only its position in the sentence may move.
						t.Add ((Object) "Save Pack '{0}' imported successfully.", (Object) "Pakiet zapisu '{0}' zaimportowany pomyślnie.");
						t.Add ((Object) "Save Pack '{0}' exported successfully.", (Object) "Pakiet zapisu '{0}' wyeksportowany pomyślnie.");
						// This is the only entry whose value is a string array rather than a
						// string. It holds one element per plural form, three in line with
						// nplurals=3, and the same key and array contents appear in
						// GetMsgidPluralTable. Code reading Table gets an Object back and must
						// handle both value types. For a count of 3 the PluralForms rule yields
						// index 1, which selects the second element.
						t.Add ((Object) "Save Pack folder contains {0} save pack:", (Object) new String [] {"", "Save Pack folder contains {0} save pack:", "Save Pack folder contains {0} save pack:"});
						t.Add ((Object) "Open Save Packs folder", (Object) "Otwórz folder z zapisanymi pakietami");
						t.Add ((Object) "Export to Save Pack", (Object) "Eksport paczki zapisu");
						t.Add ((Object) "Import Save Pack", (Object) "Import paczki zapisu");
						t.Add ((Object) "Import and export saved games", (Object) "Import/eksport zapisanych gier");
						// Symbol keys map to themselves. Keeping them in the table still makes
						// lookups for them hit and return the same text.
						t.Add ((Object) "✔", (Object) "✔");
						t.Add ((Object) "✘", (Object) "✘");
						t.Add ((Object) "↺", (Object) "↺");
						// Keys need not be sentences: an identifier-like msgid such as this one is
						// matched literally, like any other key.
						t.Add ((Object) "EditKey", (Object) "Edytuj klawisz");
						t.Add ((Object) "Accept changes", (Object) "Zatwierdź zmiany");
						t.Add ((Object) "Cancel changes", (Object) "Anuluj zmiany");
						t.Add ((Object) "Press any key", (Object) "Naciśnij dowolny klawisz");
						t.Add ((Object) "Reset to default", (Object) "Przywróc domyślne");
						// Season, weather, difficulty and weekday names are separate single-word
						// keys. Each needs its own entry because lookups never split or combine
						// keys.
						t.Add ((Object) "Spring", (Object) "Wiosna");
						t.Add ((Object) "Summer", (Object) "Lato");
						t.Add ((Object) "Autumn", (Object) "Jesień");
						t.Add ((Object) "Winter", (Object) "Zima");
						t.Add ((Object) "Clear", (Object) "Czysto");
						t.Add ((Object) "Snow", (Object) "Śnieg");
						t.Add ((Object) "Rain", (Object) "Deszcz");
						t.Add ((Object) "Easy", (Object) "Łatwy");
						t.Add ((Object) "Medium", (Object) "Średni");
						t.Add ((Object) "Hard", (Object) "Trudny");
						t.Add ((Object) "Monday", (Object) "Poniedziałek");
						t.Add ((Object) "Tuesday", (Object) "Wtorek");
						t.Add ((Object) "Wednesday", (Object) "Środa");
						t.Add ((Object) "Thursday", (Object) "Czwartek");
						t.Add ((Object) "Friday", (Object) "Piątek");
						t.Add ((Object) "Saturday", (Object) "Sobota");
						t.Add ((Object) "Sunday", (Object) "Niedziela");
						t.Add ((Object) "Cloudy", (Object) "Pochmurny");
						t.Add ((Object) "Overcast", (Object) "Zachmurzenie");
						t.Add ((Object) "Foggy day", (Object) "Mgła");
						t.Add ((Object) "Rain/snowing day", (Object) "Deszcz/Śnieżyca");
						t.Add ((Object) "Heavy rain/snow", (Object) "Ulewny deszcz/Śnieg");
						t.Add ((Object) "Storm", (Object) "Burza");
						t.Add ((Object) "Dynamic", (Object) "Dynamiczna");
						t.Add ((Object) "Update check failed", (Object) "Sprawdzenie aktualizacji nie powiodło się");
						// Both strings contain a literal double-quote character, written as \" in
						// source. The numbers 4-10 are plain text, not placeholders, so
						// String.Format has nothing to replace in this entry.
						t.Add ((Object) "User name must be 4-10 characters long, cannot contain space, ', \" or - and must not start with a digit.", (Object) "Nazwa użytkownika musi mieć długość 4-10 znaków, nie może zawierać spacji, ', \" lub - i nie może zaczynać się od cyfry.");
						t.Add ((Object) "Activity Briefing", (Object) "Odprawa");
						t.Add ((Object) "Update to {0}", (Object) "Zaktualizuj do {0}");
						// The \n\n in both strings are real newline characters. The key only
						// matches a msgid with the same two line breaks before {0}, and the
						// translation keeps them so the error text still starts on its own
						// paragraph.
						t.Add ((Object) "The update check failed due to an error:\n\n{0}", (Object) "Sprawdzenie aktualizacji nie powiodło się z powodu błędu:\n\n{0}");
						t.Add ((Object) "The update failed due to an error:\n\n{0}", (Object) "Aktualizacja nie powiodła się z powodu błędu:\n\n{0}");
						t.Add ((Object) "Route: {0}", (Object) "Trasa: {0}");
						t.Add ((Object) "Locomotive: {0}", (Object) "Lokomotywa: {0}");
						t.Add ((Object) "Activity: {0}", (Object) "Zadanie: {0}");
						t.Add ((Object) "Path: {0}", (Object) "Przebieg: {0}");
						t.Add ((Object) "Starting at: {0}", (Object) "Punkt startowy: {0}");
						t.Add ((Object) "Heading to: {0}", (Object) "Jedzie do: {0}");
						t.Add ((Object) "Timetable set: {0}", (Object) "Plik rozkładu jazdy: {0}");
						t.Add ((Object) "Timetable: {0}", (Object) "Rozkład jazdy: {0}");
						t.Add ((Object) "Train: {0}", (Object) "Pociąg: {0}");
						t.Add ((Object) "Consist: {0}", (Object) "Skład: {0}");
						t.Add ((Object) "Windowed", (Object) "W oknie");
						t.Add ((Object) "Start", (Object) "Start");
						t.Add ((Object) "Open Rails CZ/SK", (Object) "Open Rails CZ/SK");
						t.Add ((Object) "Logging", (Object) "Plik log");
						t.Add ((Object) "Options", (Object) "Opcje");
						t.Add ((Object) "Resume/ Replay...", (Object) "Wznów/powtórz...");
						t.Add ((Object) "Tools ▼", (Object) "Narzędzia ▼");
						t.Add ((Object) "Route:", (Object) "Trasa:");
						t.Add ((Object) "Host/port:", (Object) "Host/port:");
						t.Add ((Object) "User name:", (Object) "Nazwa użytkownika:");
						t.Add ((Object) "Multiplayer", (Object) "Tryb wieloosobowy");
						t.Add ((Object) "Server", (Object) "Server");
						t.Add ((Object) "Client", (Object) "Client");
						t.Add ((Object) "Start MP", (Object) "Start MP");
						t.Add ((Object) "Resume MP", (Object) "Wznów MP");
						t.Add ((Object) "Singleplayer", (Object) "Jeden gracz");
						t.Add ((Object) "Installation profile:", (Object) "Profil:");
						t.Add ((Object) "Documents ▼", (Object) "Dokumenty ▼");
						t.Add ((Object) "Mode:", (Object) "Tryb:");
						t.Add ((Object) "Activity", (Object) "Zadanie");
						t.Add ((Object) "Timetable", (Object) "Rozkład jazdy");
						t.Add ((Object) "Weather advanced:", (Object) "Pogoda:");
						// Keys are matched as literal text whatever language they are written in,
						// so a key need not be English.
						t.Add ((Object) "načítám...", (Object) "wczytuję...");
						t.Add ((Object) "Debrief evaluation:", (Object) "Ocena podsumowująca:");
						t.Add ((Object) "Activity:", (Object) "Zadanie:");
						t.Add ((Object) "Locomotive:", (Object) "Lokomotywa:");
						t.Add ((Object) "Consist:", (Object) "Skład:");
						t.Add ((Object) "Starting at:", (Object) "Punkt startowy:");
						t.Add ((Object) "Heading to:", (Object) "Jedzie do:");
						t.Add ((Object) "Duration:", (Object) "Czas trwania:");
						t.Add ((Object) "Time:", (Object) "Czas:");
						t.Add ((Object) "Difficulty:", (Object) "Trudność:");
						t.Add ((Object) "Season:", (Object) "Pora roku:");
						t.Add ((Object) "Weather File:", (Object) "Plik pogodowy:");
						t.Add ((Object) "Train:", (Object) "Pociąg:");
						t.Add ((Object) "Timetable:", (Object) "Rozkład jazdy:");
						t.Add ((Object) "Day:", (Object) "Dzień:");
						t.Add ((Object) "Weather:", (Object) "Pogoda:");
						t.Add ((Object) "Timetable set:", (Object) "Plik rokładu jazdy:");
						t.Add ((Object) "Testing", (Object) "Testowanie");
						t.Add ((Object) "What's new?", (Object) "Co nowego?");
						t.Add ((Object) "Route", (Object) "Trasa");
						t.Add ((Object) "Player's location", (Object) "Lokacja gracza");
						t.Add ((Object) "Metric", (Object) "Metryczne");
						t.Add ((Object) "Imperial US", (Object) "Imperialne US");
						t.Add ((Object) "Imperial UK", (Object) "Imperialne UK");
						t.Add ((Object) "Automatic", (Object) "Automatyczny");
						// Unit names and separator words from here on map to unchanged text. The
						// entry still has to exist for a lookup to find a value in this table.
						t.Add ((Object) "bar", (Object) "bar");
						t.Add ((Object) "psi", (Object) "psi");
						t.Add ((Object) "inHg", (Object) "inHg");
						t.Add ((Object) "kgf/cm²", (Object) "kgf/cm2");
						t.Add ((Object) "comma", (Object) "comma");
						t.Add ((Object) "semicolon", (Object) "semicolon");
						t.Add ((Object) "tab", (Object) "tab");
						t.Add ((Object) "space", (Object) "space");
						t.Add ((Object) "route", (Object) "route");
						t.Add ((Object) "m/s", (Object) "m/s");
						t.Add ((Object) "km/h", (Object) "km/h");
						t.Add ((Object) "mph", (Object) "mph");
						t.Add ((Object) "Time", (Object) "Czas");
						t.Add ((Object) "Train Speed", (Object) "Prędkość pociągu");
						t.Add ((Object) "Max. Speed", (Object) "Maksymalna prędkość");
						t.Add ((Object) "Signal State", (Object) "Sygnał");
						t.Add ((Object) "Track Elevation", (Object) "Profil linii");
						t.Add ((Object) "Direction", (Object) "Kierunek");
						t.Add ((Object) "Control Mode", (Object) "Tryb sterowania");
						t.Add ((Object) "Distance Travelled", (Object) "Przebyta odległość");
						t.Add ((Object) "Throttle %", (Object) "Przepustnica %");
						t.Add ((Object) "Brake Cyl Press", (Object) "Ciśnienie w przewodzie hamulcowym");
						t.Add ((Object) "Dyn Brake %", (Object) "Hamulec dynamiczny%");
						t.Add ((Object) "Gear Setting", (Object) "Ustawienie biegów");
						t.Add ((Object) "Stable (recommended)", (Object) "Stabilna (zalecana)");
						t.Add ((Object) "Unstable", (Object) "Niestabilna");
						t.Add ((Object) "None", (Object) "Żaden");
						t.Add ((Object) "Infrequent updates to official, hand-picked versions. Recommended for most users.", (Object) "Rzadkie aktualizacje do wersji oficjalnych. Zalecane dla większości użytkowników.");
						t.Add ((Object) "Weekly updates which may contain noticable defects. For project supporters.", (Object) "Cotygodniowe aktualizacje, które mogą być zoptymalizowane i działać poprawnie. Dla zaangażowanych w projekt.");
						t.Add ((Object) "Daily updates which may contain serious defects. For developers only.", (Object) "Codzienne aktualizacje - tylko dla deweloperów.");
						t.Add ((Object) "No updates.", (Object) "Bez aktualizacji.");
						t.Add ((Object) "Click to change this key", (Object) "Naciśnij żeby zmienić ten klawisz");
						// The trailing \n\n is part of both key and value. A caller's msgid must
						// end with the same two newlines to match, and text placed after the
						// translation still follows a blank line.
						t.Add ((Object) "Continue with conflicting key assignments?\n\n", (Object) "Kontynuować mimo sprzecznie przypisanych klawiszy?\n\n");
						t.Add ((Object) "Remove all custom key assignments?", (Object) "Usunąć wszystkie niestandardowo przypisane klawisze?");
						t.Add ((Object) "A listing of all keyboard commands and keys has been placed here:\n\n", (Object) "Lista wszystkich poleceń i klawiszy została umieszczona tutaj:\n\n");
						t.Add ((Object) "No errors found.", (Object) "Nie znaleziono żadnych błędów.");
						t.Add ((Object) "Very easy", (Object) "Bardzo łatwy");
						t.Add ((Object) "MSTS Compatible", (Object) "Kompatybilny z MSTS");
						t.Add ((Object) "Normal", (Object) "Normalny");
						t.Add ((Object) "Very Hard", (Object) "Bardzo trudny");
						t.Add ((Object) "Good luck!", (Object) "Powodzenia!");
						t.Add ((Object) "Disabled", (Object) "Wyłączony");
						t.Add ((Object) "Select an installation profile (MSTS folder) to add:", (Object) "Wybierz profil instalacyjny (lub folder MSTS), aby dodać:");
						// These format items carry a format string after the colon: F0 prints the
						// number with no decimals. For arguments 60.0, 75.2 and 91.6 the output
						// shows 60°, 75° and 92°. The translation must keep all three indices,
						// {0}, {1} and {2}, each with its F0 specifier.
						t.Add ((Object) "{0:F0}° vertical FOV is the same as:\n{1:F0}° horizontal FOV on 4:3\n{2:F0}° horizontal FOV on 16:9", (Object) "{0:F0}° pionowy FOV jest taki sam jak:\n{1:F0}° poziomy FOV on 4:3\n{2:F0}° poziomy FOV on 16:9");
						// A key made only of a placeholder and a percent sign. With argument 25 it
						// formats as 25%, the same in both languages.
						t.Add ((Object) "{0}%", (Object) "{0}%");
						// These five level labels take a number for {0}. The - and + signs are
						// literal text around the placeholder, so with 50 the first label reads
						// -50% inside the parentheses.
						t.Add ((Object) "No detail (-{0}%)", (Object) "Brak detali (-{0}%)");
						t.Add ((Object) "Less detail (-{0}%)", (Object) "Mniej detali (-{0}%)");
						t.Add ((Object) "Default detail (+{0}%)", (Object) "Domyślny poziom detali (+{0}%)");
						t.Add ((Object) "More detail (+{0}%)", (Object) "Więcej detali (+{0}%)");
						t.Add ((Object) "All detail (+{0}%)", (Object) "Wszystkie detale (+{0}%)");
						t.Add ((Object) "SigCFG defined", (Object) "Zdefiniowany SigCFG");
						t.Add ((Object) "Route defined", (Object) "Zdefiniowana trasa");
						t.Add ((Object) "OR CZ/SK", (Object) "OR CZ/SK");
						t.Add ((Object) "No sound", (Object) "Brak dźwięku");
						t.Add ((Object) "Lowest", (Object) "Najniższe");
						t.Add ((Object) "Low", (Object) "Niskie");
						t.Add ((Object) "High", (Object) "Wysokie");
						t.Add ((Object) "Ultra", (Object) "Ultra");
						t.Add ((Object) "OK", (Object) "OK");
						t.Add ((Object) "Brake pipe charging rate (PSI/s)", (Object) "Szybkość ładowania przewodu hamulcowego (PSI/s)");
						t.Add ((Object) "Cancel", (Object) "Anuluj");
						t.Add ((Object) "Alerter in cab", (Object) "Czuwak w kabinie");
						t.Add ((Object) "Control confirmations", (Object) "Potwierdzenia kontrolne");
						t.Add ((Object) "Map window", (Object) "Okno z mapą");
						t.Add ((Object) "General", (Object) "Ogólne");
						t.Add ((Object) "Reduce memory usage", (Object) "Zmniejsz zużycie pamięci RAM");
						t.Add ((Object) "Save commands for replay", (Object) "Zapisz polecenia do ponownego odtworzenia");
						t.Add ((Object) "Port number", (Object) "Numer portu");
						t.Add ((Object) "Enable webserver", (Object) "Włącz serwer WWW");
						t.Add ((Object) "Watchdog", (Object) "Watchdog");
						t.Add ((Object) "Disable TCS scripts", (Object) "Wyłącz skrypty TCS");
						t.Add ((Object) "Other units", (Object) "Inne jednostki");
						t.Add ((Object) "Pressure unit", (Object) "Jednostka ciśnienia");
						t.Add ((Object) "Language", (Object) "Język");
						t.Add ((Object) "Also in external views", (Object) "Także dla widoków zewnętrznych");
						t.Add ((Object) "Audio", (Object) "Dźwięk");
						t.Add ((Object) "Sound for train depart:", (Object) "Dźwięk dla odjazdu pociągu:");
						t.Add ((Object) "Generic sound for locos and wagons", (Object) "Generyczny dźwięk lokomotyw i wagonów");
						t.Add ((Object) "% external sound heard internally", (Object) "% dźwięków z zewnątrz słyszanych wewnątrz");
						t.Add ((Object) "% sound volume", (Object) "% głośności");
						t.Add ((Object) "Sound detail level", (Object) "Dźwięk - poziom detali");
						t.Add ((Object) "MSTS Bin compatible sound", (Object) "Dźwięki kompatybilne z MSTS Bin");
						t.Add ((Object) "Video", (Object) "Grafika");
						t.Add ((Object) "Level of detail bias:", (Object) "Poziom szczegółowości:");
						t.Add ((Object) "Extend object maximum viewing distance to horizon", (Object) "Rysuj odległość obiektu do horyzontu");
						t.Add ((Object) "Signal light glow", (Object) "Blask świateł sygnalizatorów");
						t.Add ((Object) "Shadows settings:", (Object) "Ustawienia cieni:");
						t.Add ((Object) "Night signal lightglow:", (Object) "Blask świateł sygnalizatorów w nocy:");
						t.Add ((Object) "Day signal lightglow:", (Object) "Blask świateł sygnalizatorów w dzień:");
						t.Add ((Object) "View from the cabin compatible with MSTS / OR", (Object) "Widok z kabiny kompatybilny z MSTS/OR");
						t.Add ((Object) "XXX", (Object) "XXX");
						t.Add ((Object) "Anti-aliasing:", (Object) "Wygładzanie:");
						t.Add ((Object) "Shadow for all shapes", (Object) "Cienie na wszystkich obiektach");
						t.Add ((Object) "Night Brightness:", (Object) "Jasność w nocy:");
						t.Add ((Object) "Ambient daylight brightness:", (Object) "Jasność otoczenia w dzień:");
						t.Add ((Object) "Viewing distance (km)", (Object) "Widoczność (w km)");
						t.Add ((Object) "Distant mountains", (Object) "Odległe góry");
						t.Add ((Object) "Viewing distance (m)", (Object) "Widoczność (w m)");
						t.Add ((Object) "Viewing vertical FOV", (Object) "Pionowy FOV");
						t.Add ((Object) "% cab 2D stretch", (Object) "% rozciągnięcia kabiny 2D");
						t.Add ((Object) "World object density", (Object) "Gęstość obiektów świata");
						t.Add ((Object) "Dynamic shadows", (Object) "Cienie dynamiczne");
						t.Add ((Object) "Video Advanced", (Object) "Zaawansowane ustawienia");
						t.Add ((Object) "Window size (type WIDTHxHEIGHT for custom size)", (Object) "Rozmiar okna (wpisz WIDTHxHEIGHT, aby uzyskać rozmiar niestandardowy)");
						t.Add ((Object) "Double overhead wires", (Object) "Generowana podwójna sieć trakcyjna");
						t.Add ((Object) "Overhead wire", (Object) "Generowana sieć trakcyjna");
						t.Add ((Object) "Model instancing", (Object) "Instancja modelu");
						t.Add ((Object) "Vertical sync", (Object) "Synchronizacja pionowa");
						t.Add ((Object) "Fast full-screen alt-tab", (Object) "Szybki alt-tab dla pełnego ekranu");
						t.Add ((Object) "Glass on in-game windows", (Object) "Przezroczyste okienka HUD");
						t.Add ((Object) "Show shape warnings", (Object) "Pokaż ostrzeżenia o błędach");
						t.Add ((Object) "Load day/night textures only when needed", (Object) "Wczytaj dzienne/nocne tekstury tylko kiedy trzeba");
						t.Add ((Object) "MSTS environments", (Object) "Środowisko MSTS");
						t.Add ((Object) "Load DDS textures in preference to ACE", (Object) "Wczytaj domyślnie tekstury DDS zamiast ACE");
						t.Add ((Object) "Simulation", (Object) "Symulacja");
						t.Add ((Object) "Correct questionable braking params", (Object) "Popraw wątpliwe parametry hamowania");
						t.Add ((Object) "Cars vibration", (Object) "Drgania");
						t.Add ((Object) "Adhesion factor random change:", (Object) "Losowa zmiana współczynnika przyczepności:");
						t.Add ((Object) "Adhesion factor correction:", (Object) "Korekcja współczynnika przyczepności:");
						t.Add ((Object) "Level:", (Object) "Poziom:");
						t.Add ((Object) "Adhesion proportional to rain/snow/fog", (Object) "Przyczepność proporcjonalna do deszczu/śniegu/mgły");
						t.Add ((Object) "Manual coupling", (Object) "Manualne sprzęganie");
						t.Add ((Object) "Retainer valve on all cars", (Object) "Zawór zwrotny we wszystkich pojazdach");
						t.Add ((Object) "Cold Start (locomotive needs to be revived)", (Object) "Zimny start (należy przygotować pojazd do jazdy)");
						t.Add ((Object) "Activity Options", (Object) "Opcje zadania");
						t.Add ((Object) "Dynamically generate random passangers count", (Object) "Dynamicznie wygeneruj losową liczbę pasażerów");
						t.Add ((Object) "Maximum passengers percent", (Object) "Maksymalny procent pasażerów");
						t.Add ((Object) "Minimum passengers percent", (Object) "Minimalny procent pasażerów");
						t.Add ((Object) "MSTS Activities Compatibility Mode", (Object) "Zadania kompatybilne z MSTS");
						t.Add ((Object) "Generate random passengers count", (Object) "Wygeneruj losową liczbę pasażerów");
						t.Add ((Object) "Location-linked passing path processing", (Object) "Przetwarzanie ścieżki przejazdu powiązanej z lokalizacją");
						t.Add ((Object) "Open/close doors in AI trains", (Object) "Otwieranie/zamykanie drzwi przez pojazdy sterowane AI");
						t.Add ((Object) "Forced red at station stops", (Object) "Wymuś S1 przy postoju na stacji");
						t.Add ((Object) "Steam locomotive hot start", (Object) "Parowóz przygotowany do jazdy");
						t.Add ((Object) "Curve dependent speed limit", (Object) "Prędkość zależna od promienia łuku");
						t.Add ((Object) "Curve dependent resistance", (Object) "Wpływ promienia łuku na opór");
						t.Add ((Object) "Tunnel dependent resistance", (Object) "Wpływ tunelu na opór");
						t.Add ((Object) "Wind dependent resistance", (Object) "Wpływ wiatru na opór");
						t.Add ((Object) "Override non-electrified route line-voltage", (Object) "Zastąp napięcie dla linii niezelektryfikowanej");
						t.Add ((Object) "Adhesion moving average filter size", (Object) "Przyczepność, ruchomy średni rozmiar filtra");
						t.Add ((Object) "Break couplers", (Object) "Zrywanie sprzęgów");
						t.Add ((Object) "Advanced adhesion model", (Object) "Zaawansowany model przyczepności");
						t.Add ((Object) "Keyboard", (Object) "Klawiatura");
						t.Add ((Object) "Export", (Object) "Eksport");
						t.Add ((Object) "Defaults", (Object) "Domyślnie");
						t.Add ((Object) "Check", (Object) "Sprawdź");
						t.Add ((Object) "RailDriver", (Object) "RailDriver (zewnętrzny kontroler)");
						t.Add ((Object) "Calibration", (Object) "Kalibracja");
						t.Add ((Object) "Legend", (Object) "Legenda");
						t.Add ((Object) "Reverse Levers", (Object) "Odwrócone dźwignie");
						t.Add ((Object) "Full Range Throttle", (Object) "Pełny zakres przepustnicy");
						t.Add ((Object) "Reverse Independent Brake Direction", (Object) "Odwróć niezależny kierunek hamowania");
						t.Add ((Object) "Reverse Auto Brake Direction", (Object) "Odwróć niezależny kierunek hamowania");
						t.Add ((Object) "Reverse Throttle Direction", (Object) "Odwrócona przepustnica");
						t.Add ((Object) "Reverse Reverser Direction", (Object) "Odwróc kierunek nawrotnika");
						t.Add ((Object) "Data logger", (Object) "Rejestrator danych");
						t.Add ((Object) "Speed units", (Object) "Jednostka prędkości");
						t.Add ((Object) "Log miscellaneous data", (Object) "Rejestruj różne dane");
						t.Add ((Object) "Log performance data", (Object) "Rejestruj dane dotyczące wydajności");
						t.Add ((Object) "Start logging with the simulation start", (Object) "Rozpocznij rejestrację wraz z rozpoczęciem symulacji");
						t.Add ((Object) "Separator", (Object) "Separator");
						t.Add ((Object) "Log physics data", (Object) "Rejestruj dane dla fizyki");
						t.Add ((Object) "Log Steam performance data", (Object) "Rejestruj dane dotyczące wydajności pary");
						t.Add ((Object) "Verbose ENG/WAG configuration messages", (Object) "Szczegółowe komunikaty konfiguracyjne ENG/WAG");
						t.Add ((Object) "Evaluation", (Object) "Rejestrator");
						t.Add ((Object) "Interval (sec)", (Object) "Interwał (w sek)");
						t.Add ((Object) "Log station stops", (Object) "Rejestruj postoje na stacjach");
						t.Add ((Object) "Log train speed", (Object) "Rejestruj prędkość pociągu");
						t.Add ((Object) "Content", (Object) "Zawartość");
						t.Add ((Object) "Delete", (Object) "Usuń");
						t.Add ((Object) "Installation profile", (Object) "Profil");
						t.Add ((Object) "Change...", (Object) "Zmień...");
						t.Add ((Object) "Name:", (Object) "Nazwa:");
						t.Add ((Object) "Path:", (Object) "Ścieżka:");
						t.Add ((Object) "Add...", (Object) "Dodaj...");
						t.Add ((Object) "Experimental", (Object) "Eksperymentalne");
						t.Add ((Object) "1", (Object) "1");
						t.Add ((Object) "Target frame rate", (Object) "Docelowa liczba klatek na sekundę");
						t.Add ((Object) "Automatically tune settings to keep performance level", (Object) "Dostosuj ustawienia, żeby utrzymać wydajność");
						t.Add ((Object) "Precipitation box length (m)", (Object) "Precipitation box długość (w m)");
						t.Add ((Object) "Precipitation box width (m)", (Object) "Precipitation box szerokość (w m)");
						t.Add ((Object) "Precipitation box height (m)", (Object) "Precipitation box wysokość (w m)");
						t.Add ((Object) "Level", (Object) "Poziom");
						t.Add ((Object) "Activity weather randomization", (Object) "Losowość pogody w zadaniu");
						t.Add ((Object) "Activity randomization", (Object) "Losowość w zadaniu");
						t.Add ((Object) "ETCS circular speed gauge", (Object) "Okrągły miernik prędkości ETCS");
						t.Add ((Object) "Gauge (mm)", (Object) "Rozstaw szyn (mm)");
						t.Add ((Object) "Minimum length (m)", (Object) "Minimalna długość (m)");
						t.Add ((Object) "Experimental features that may slow down the game, use at your own risk.", (Object) "Tych opcji używasz na własną odpowiedziallność.");
						t.Add ((Object) "Super-elevation", (Object) "Przechył");
						// \r\n inside the key is a carriage return followed by a line feed.
						// Lookups must pass the same two characters at that point for this entry
						// to match.
						t.Add ((Object) "Use data logger to record your simulation data (in-game command: F12).\r\nPlease remember that the size of the dump file grows with the simulation time!", (Object) "Użyj rejestratora danych, aby zapisać dane symulacji (polecenie w grze: F12).\r\nPamiętaj, że rozmiar plikurośnie wraz z upływem czasu!");
						t.Add ((Object) "Installation profiles tell Open Rails where to look for game content. Add each full and mini-route MSTS installation.", (Object) "Profile instalacyjne informują Open Rails, gdzie szukać zawartości gry.");
						t.Add ((Object) "Name", (Object) "Nazwa");
						t.Add ((Object) "Path", (Object) "Ścieżka");
						t.Add ((Object) "Default is OR CZ/SK", (Object) "Domyślnie OR CZ/SK");
						// The key ends with \r\n\r\n while the value ends with \n\n. Only the key
						// has to match the caller's text; the value is returned exactly as
						// written.
						t.Add ((Object) "Min 0 Max 100. Higher: louder sound\r\n\r\n", (Object) "Min 0 Maks 100. Im wyższa wartość tym głośniej\n\n");
						t.Add ((Object) "Sound Volume 0-100", (Object) "Głośność 0-100");
						t.Add ((Object) "Default is 0%", (Object) "Domyślnie 0%");
						t.Add ((Object) "Default is medium", (Object) "Domyślnie średnie");
						t.Add ((Object) "Default is 50%", (Object) "Domyślnie 50%");
						t.Add ((Object) "Default is 25%", (Object) "Domyślnie 25%");
						t.Add ((Object) "Default is 2x MSAA", (Object) "Domyślnie 2x MSAA");
						t.Add ((Object) "Default is 20%", (Object) "Domyślnie 20%");
						t.Add ((Object) "Default is 100%", (Object) "Domyślnie 100%");
						t.Add ((Object) "Distance to see mountains", (Object) "Odległość żeby zobaczyć góry");
						t.Add ((Object) "Load the factory default key assignments.", (Object) "Wczytaj domyślne.");
						t.Add ((Object) "Check for incorrect key assignments.", (Object) "Sprawdź, czy przypisanie klawiszy jest prawidłowe.");
						t.Add ((Object) "Load the factory default button assignments.", (Object) "Przywróć domyślne.");
						t.Add ((Object) "Calibrate the lever position reading", (Object) "Skalibrować odczyt położenia dźwigni");
						t.Add ((Object) "Use the full range of the Throttle Lever. There will be no Auto Brake!", (Object) "Wykorzystaj pełny zakres dźwigni przepustnicy. Nie będzie automatycznego hamulca!");
						t.Add ((Object) "0: no randomization, 1: moderate, 2: significant; 3: high (may be unrealistic)", (Object) "0: brak losowości, 1: umiarkowana 2: znacząca 3: duża (może być nierealistyczna)");
						t.Add ((Object) "Shortest curve to have elevation", (Object) "Najkrótszy promień łuku dla przechyłu");
						t.Add ((Object) "0: no elevation, 1: 9cm max; 10: 18cm max", (Object) "0: brak przechyłu, 1: 9cm maks; 10: 18cm maks");
						t.Add ((Object) "0 to clip cab view, 100 to stretch it. For cab views that match the display, use 100.", (Object) "0, aby przyciąć widok kabiny, 100, aby go rozciągnąć. W przypadku widoków kabiny zgodnych z wyświetlaczem użyj wartości 100.");
						t.Add ((Object) "\"Generate random passengers count\" option must be checked to enable this feature!", (Object) "Generuj losową liczbę pasażerów. Opcja musi być zaznaczona, żeby działała!");
						// The key has two spaces and then \r\n before the second sentence. A
						// caller's msgid must reproduce that exactly, while the returned value
						// uses a single space and \n instead.
						t.Add ((Object) "Generate a listing of your keyboard assignments.  \r\nThe output is placed on your desktop.", (Object) "Wygeneruj listę przypisań klawiatury. \nDane wyjściowe zostaną umieszczone na pulpicie.");
						t.Add ((Object) "Show a legend of RailDriver board with button and lever description. Press cancel to close again.", (Object) "Wyświetl legendę tablicy RailDriver z opisem przycisków i dźwigni. Naciśnij przycisk Anuluj, aby zamknąć ponownie.");
						t.Add ((Object) "Click to change this button", (Object) "Kliknij, aby zmienić ten klawisz");
						t.Add ((Object) "Remove all custom button assignments?", (Object) "Usunąć wszystkie niestandardowe przypisanie klawiszy?");
						t.Add ((Object) "A listing of all Raildriver button assignments has been placed here:\n\n", (Object) "Lista wszystkich przypisań przycisków Raildrivera została umieszczona tutaj:\n\n");
						t.Add ((Object) "Press any RailDriver button to Assign. Press Backspace to remove an assignment.", (Object) "Naciśnij dowolny przycisk RailDriver, aby przypisać. Naciśnij Backspace, aby usunąć przypisanie.");
						t.Add ((Object) "Explore in Activity Mode", (Object) "Zwiedzaj w trybie zadania");
						t.Add ((Object) "Explore Route", (Object) "Zwiedzaj trasę");
						t.Add ((Object) "To prevent crashes and unexpected behaviour, Open Rails invalidates games saved from older versions if they fail to restore.\n", (Object) "Aby zapobiec awariom i nieoczekiwanym zachowaniom, Open Rails unieważnia gry zapisane ze starszych wersji, jeśli nie zostaną przywrócone.\n");
						t.Add ((Object) "Warning: Save {0} found from a route with an unexpected name:\n{1}.\n\n", (Object) "Ostrzeżenie: zapisz {0} znalezione na trasie o nieoczekiwanej nazwie:\n{1}.\n\n");
						// {0} and {1} are separate arguments and both stay in the translation. For
						// arguments 3 and 10 the Polish sentence begins with 3 z 10.
						t.Add ((Object) "{0} of {1} saves for this route are no longer valid.", (Object) "{0} z {1} zapisów dla tej trasy jest już nieważnych.");
						// The key uses its placeholders in the order {1}, {0}, {2}, and the
						// translation keeps the same order. Each argument index keeps its meaning
						// however the words are arranged.
						t.Add ((Object) "Restoring from a save made by version {1} of {0} may be incompatible with current version {2}. Please do not report any problems that may result.\n\nContinue?", (Object) "Przywracanie z zapisu wykonanego przez wersję {1} z {0} może być niezgodne z bieżącą wersją {2}. Proszę nie zgłaszać żadnych problemów, które mogą z tego wyniknąć.\n\nKontynuować?");
						t.Add ((Object) "The selected file contains Debrief Eval data.\nBut Debrief Evaluation checkbox (Main menu) is unchecked.\nYou cannot continue with the Evaluation on course.\n\nContinue?", (Object) "Wybrany plik zawiera dane podsumowujące.\nJednak pole wyboru Ocena podsumowania (menu główne) nie jest zaznaczone.\nNie możesz kontynuować oceny na kursie.\n\nKontynuować?");
						// {0} is a count formatted into one fixed sentence. This key has no plural
						// array, so the wording does not change with the number.
						t.Add ((Object) "{0} invalid saves have been deleted.", (Object) "Usunięto {0} nieprawidłowych zapisów.");
						t.Add ((Object) "Resume", (Object) "Kontynuuj");
						t.Add ((Object) "Undelete", (Object) "Przywróć");
						t.Add ((Object) "Delete all invalid saves", (Object) "Usuń wszystkie nieprawidłowe zapisy");
						t.Add ((Object) "Import/ export", (Object) "Importuj/eksportuj");
						t.Add ((Object) "Invalid saves", (Object) "Nieprawidłowe zapisy");
						t.Add ((Object) "Replay from previous save", (Object) "Wczytaj poprzedni zapis");
						t.Add ((Object) "Replay from start", (Object) "Wczytaj od początku");
						t.Add ((Object) "Pause replay at end", (Object) "Wstrzymaj powtórkę na końcu");
						t.Add ((Object) "Pause seconds before end:", (Object) "Pauza na kilka sekund przed końcem:");
						t.Add ((Object) "Saved Games", (Object) "Zapisane gry");
						t.Add ((Object) "File", (Object) "Plik");
						t.Add ((Object) "Saved At", (Object) "Zapisano w");
						t.Add ((Object) "Distance", (Object) "Dystans");
						t.Add ((Object) "Tile", (Object) "Kafel");
						t.Add ((Object) "Valid", (Object) "Ważny");
						t.Add ((Object) "Eval", (Object) "Podsumowanie");
						t.Add ((Object) "Deletes the currently selected save or saves.", (Object) "Usuń wszystkie zaznaczone pliki.");
						t.Add ((Object) "Restores all saves deleted in this session.", (Object) "Przywraca wszystkie zapisy usunięte w tej sesji.");
						t.Add ((Object) "Aktualizace databáze Mirelu. Zabere to jen pár vteřin..", (Object) "Aktualizacja bazy danych Mirel. Zajmie to tylko kilka sekund..");
						t.Add ((Object) "SplashWindow", (Object) "Okno powitalne");
						t.Add ((Object) "Test all", (Object) "Sprawdź wszystko");
						t.Add ((Object) "Test", (Object) "Sprawdź");
						t.Add ((Object) "Summary", (Object) "Podsumowanie");
						t.Add ((Object) "Details", (Object) "Szczegóły");
						t.Add ((Object) "Override user settings when running tests", (Object) "Nadpisz ustawienia użytkownika podczas testu");
						t.Add ((Object) "Clear sort", (Object) "Wyczyść sortowanie");
						// ToTest, ActivityFilePath and DefaultSort are literal keys like EditKey
						// above. Hashtable's default comparison is case-sensitive, so their
						// capitalisation must match exactly.
						t.Add ((Object) "ToTest", (Object) "Testuj");
						t.Add ((Object) "ActivityFilePath", (Object) "Ścieżka pliku zadania");
						t.Add ((Object) "DefaultSort", (Object) "Domyślne sortowanie");
						t.Add ((Object) "Tested", (Object) "Sprawdzony");
						t.Add ((Object) "Passed", (Object) "Przeszedł");
						t.Add ((Object) "Errors", (Object) "Błędy");
						t.Add ((Object) "Load", (Object) "Wczytaj");
						t.Add ((Object) "FPS", (Object) "Klatki na sekundę");
						// The indented keys from here on are distinct msgids from their unindented
						// counterparts above. The leading spaces are part of the key, so both
						// versions coexist without a duplicate-key throw, and each translation
						// keeps the same indentation.
						t.Add ((Object) "     Brake pipe charging rate (PSI/s)", (Object) "     Szybkość ładowania przewodu hamulcowego (PSI/s)");
						t.Add ((Object) "       Graduated release air brakes", (Object) "       Hamulce pneumatyczne ze stopniowanym zwalnianiem");
						t.Add ((Object) "       Alerter in cab", (Object) "       Czuwak w kabinie");
						t.Add ((Object) "       Control confirmations", (Object) "       Wyświetlanie kontrolek");
						t.Add ((Object) "       Map window", (Object) "       Mapa");
						t.Add ((Object) "       Enable webserver", (Object) "       Włącz serwer WWW");
						t.Add ((Object) "Run at 32 bit on Win64", (Object) "Uruchom w 32bit na Winx64");
						t.Add ((Object) "       Overspeed monitor", (Object) "       Monitor przekraczania prędkości");
						t.Add ((Object) "       Disable TCS scripts", (Object) "       Wyłącz skrytpty TCS");
						t.Add ((Object) "     Other units", (Object) "     Inne jednostki");
						t.Add ((Object) "     Pressure unit", (Object) "     Jednostka ciśnienia");
						t.Add ((Object) "     Language", (Object) "     Język");
						t.Add ((Object) "       Retainer valve on all cars", (Object) "       Zawór zwrotny dla wszystkich wagonów");
						t.Add ((Object) "0x", (Object) "0x");
						t.Add ((Object) "MultiSampling (Anti-Aliasing):", (Object) "MultiSampling (wygładzanie):");
						t.Add ((Object) "Simple controls and physics", (Object) "Uproszczone sterowanie i fizyka");
						t.Add ((Object) "Updater", (Object) "Aktualizator");
						t.Add ((Object) "Update mode:", (Object) "Tryb aktualizacji:");
						// This key differs from the earlier "Correct questionable braking params"
						// only in its last word, so both are distinct keys and both Adds succeed.
						t.Add ((Object) "Correct questionable braking parameters", (Object) "Skoryguj wątpliwe parametry hamowania");
						// The % sign in these default labels is plain text; String.Format gives it
						// no meaning outside braces.
						t.Add ((Object) "Default is 10%", (Object) "Domyślnie 10%");
						t.Add ((Object) "Default is 130%", (Object) "Domyślnie 130%");
						// Set after the last Add, so a thread that passes the outer check finds
						// every entry. If the flag were set before the Adds, such a thread could
						// skip the fill and miss entries.
						TableInitialized = true;
					}
				}
			}
		}

		/// <summary>
		/// Builds and returns a new Hashtable on each call, independent of Table and of any
		/// instance. It lists only the msgids that carry plural forms, with their string arrays;
		/// here that is one entry. Because the method is static, it can be called without creating
		/// a Menu_pl instance or filling its table.
		/// </summary>
		public static Hashtable GetMsgidPluralTable () {
			Hashtable t = new Hashtable();
			// Must match the plural entry in ReadResources in both key and array contents. A new
			// array is created here, so changing the returned one leaves Table untouched.
			t.Add ((Object) "Save Pack folder contains {0} save pack:", (Object) new String [] {"", "Save Pack folder contains {0} save pack:", "Save Pack folder contains {0} save pack:"});
			// The caller owns the returned table; this class keeps no reference to it.
			return t;
		}
	}
}

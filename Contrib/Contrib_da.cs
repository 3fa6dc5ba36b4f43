/*
 * Supplies Danish translations for a gettext-style message catalog by deriving from
 * GettextResourceSet and filling its inherited Table with pairs that map source text to translated
 * text. Nothing is loaded at construction; ReadResources builds the whole table in one pass when
 * it is called, and the inherited TableInitialized flag records that the work is done. PluralForms
 * supplies the rule for choosing between singular and plural translations. GetMsgidPluralTable is
 * static and independent of the instance table, and it holds no plural messages for this catalog.
 * Keys are matched as exact strings, so spacing, punctuation, ampersands and line breaks are part
 * of every key.
 */
using System;
using System.Resources;
using System.Collections;

using GNU.Gettext;

namespace Contrib
{
	// Helper class to access a Gettext message catalog
	public class Contrib_da : GettextResourceSet
	{
		/// <summary>
		/// Does no work of its own beyond the base constructor; the Table stays unfilled until
		/// ReadResources runs, so creating an instance is cheap and the many Add calls happen only
		/// when that method is first called.
		/// </summary>
		public Contrib_da() : base()
		{
		}

		/// <summary>
		/// Returns the gettext plural-forms header for this catalog: nplurals gives how many plural
		/// variants a message has, and the plural expression computes which variant index a count n
		/// selects. The string is fixed and does not depend on whether ReadResources has run.
		/// </summary>
		public override string PluralForms
		{
			// plural=(n != 1) yields 0 when n is 1 and 1 otherwise, so n = 0 selects index 1, n =
			// 1 selects index 0, and n = 5 selects index 1; nplurals=2 must stay in step with the
			// largest index the expression can produce.
			get { return "nplurals=2; plural=(n != 1);"; }
		}

		/// <summary>
		/// Fills the inherited Table with one entry per message, keyed by the source text and
		/// holding its translation. It checks the flag, takes the lock, and checks the flag again,
		/// so concurrent callers add the entries only once. Returns without doing anything once the
		/// table is complete.
		/// </summary>
		protected override void ReadResources()
		{
			// Fast path for every call after a completed load; the lock is not taken when the flag
			// is already set.
			if (TableInitialized) return;

			// Locks on the instance itself, so any other code that locks this same object will
			// wait for the load to finish, and vice versa.
			lock (this)
			{
				// Re-checked under the lock because another thread may have finished the load
				// while this one was waiting; without this check that thread's keys would be added
				// a second time and Hashtable.Add would throw on the first repeated key.
				if (TableInitialized) return;

				// Creates the table only when none exists; an existing Table is kept and filled in
				// place rather than replaced, so anything already in it must not share a key with
				// the entries below.
				if (Table == null)
					Table = new Hashtable();

				// Local alias for the inherited property, so every Add below goes into the same
				// Hashtable instance.
				Hashtable table = Table;
				// Hashtable.Add throws ArgumentException when the key is already present, so each
				// key added in this method must be unique across the whole list; changing a
				// translation means editing the value on its existing line rather than adding a
				// second line with the same key.
				table.Add("Activity Editor", "Aktivitets Editor");
				// Identity pairs like this keep the source text as the translation; they are real
				// entries, so a lookup finds them and gets back the same characters.
				table.Add("0.1", "0.1");
				table.Add("Copyright by Open Rails project", "Copyright Open Rails projektet");
				table.Add("OR", "OR");
				table.Add("Tool intended for the creation of activities for the Open simulator Rail.", "Værktøj til oprettelse af aktiviteter for Open Rails simulatoren.");
				// The default comparison is case-sensitive and exact, so "&OK", "OK" and " OK "
				// further down are three separate entries; a lookup has to pass the text with its
				// ampersand and surrounding spaces to hit the matching one.
				table.Add("&OK", "&OK");
				table.Add("Version 0.1", "Version 0.1");
				// Entries such as this one pair a key with an empty string as the value; they are
				// added exactly like translated entries, and this method does not skip or filter
				// them.
				table.Add("AboutActEdit", "");
				table.Add("OK", "OK");
				table.Add("ActionDuration", "");
				table.Add("Pre-delay :", "");
				table.Add("ControlStartProperties", "");
				// Keys may contain embedded carriage-return and line-feed pairs; the lookup text
				// must contain the same \r\n sequence, since a version using \n alone, or without
				// the final line break, would not match this key.
				table.Add("ActionDuration:\r\nHow long does the action takes.  With a minimum of 10sec and a maximum of 25sec.\r\n", "ActionDuration:\r\nHvor længe varer opgaven. Med et minimum på 10 sek og et maksimum på 25 sek.\r\n");
				table.Add("Pre-Delay:\r\nDefine the advance period for this action before the end of caller.\r\nMinimum 1sec, maximu 20sec, and not over the ActionDuration\r\n", "");
				table.Add("No Parameter to set", "Ingen parameter at sætte");
				table.Add("ControlStoppedProperties", "");
				table.Add("Delay :", "Forsinkelse :");
				table.Add("Required Trigger Distance :", "Nødvendig udløser afstand :");
				table.Add("HornProperties", "");
				table.Add("Activiti Description", "Aktivitet Beskrivelse");
				table.Add("Activity Description", "Aktivitets beskrivelse");
				// Here the value repeats the key unchanged, so the translated text for this label
				// is identical to the source text.
				table.Add("Path Events", "Path Events");
				table.Add("Remove", "Fjern");
				table.Add("Edit", "Rediger");
				table.Add("Description", "Beskrivelse");
				table.Add("Consist :", "Consist :");
				table.Add("Description :", "Beskrivelse :");
				// Trailing spaces belong to the key: "Activity Name : " here and "Activity Name"
				// further down are distinct entries, and a lookup with the trailing space trimmed
				// finds only the second one.
				table.Add("Activity Name : ", "Aktivitets Navn :");
				table.Add("Traffic Description", "Trafik Beskrivelse");
				table.Add("StartActivity", "");
				table.Add("Give your description :", "Giv din beskrivelse :");
				table.Add("Environment", "Omgivelser");
				table.Add("Place Name : ", "Sted Navn :");
				table.Add("WAIT Activity Description", "WAIT Aktivitet Beskrivelse");
				table.Add("WaitActivity", "");
				table.Add("NoMoreAct", "");
				table.Add("menuStrip1", "");
				table.Add("File", "Fil");
				table.Add("New", "Ny");
				table.Add("Activity", "Aktivitet");
				table.Add("Traffic", "Trafik");
				table.Add("Save", "Gem");
				table.Add("Metadata", "Metadata");
				table.Add("Save As", "Gem som");
				table.Add("Load Activity", "Hent aktivitet");
				table.Add("Load Metada", "Hent Metadata");
				table.Add("Quit", "Afslut");
				table.Add("Tools", "Værktøjer");
				table.Add("Options", "Indstillinger");
				table.Add("Import", "Importer");
				table.Add("Help", "Hjælp");
				table.Add("About Activity Editor", "Om Aktivitets Editoren");
				table.Add("statusStrip1", "");
				table.Add("Status", "Status");
				table.Add("v", "");
				table.Add("Edit Description", "Rediger Beskrivelse");
				table.Add("Add Station Area", "Tilføj Stations-område");
				table.Add("Station Configuration", "Station indstillinger");
				table.Add("Add Tag", "Tilføj Tag");
				table.Add("Add Station", "Tilføj Station");
				table.Add("Edit MetaSegment", "Rediger MetaSegment");
				table.Add("Move", "Flyt");
				table.Add("Rotate", "Roter");
				table.Add("Activity Start", "Aktivitet Start");
				table.Add("Activity Stop", "Aktivitet Stop");
				table.Add("Waiting Point", "Vente punkt");
				table.Add("Action Point", "Begivenhed Point");
				table.Add("Action Check", "Opgave Check");
				table.Add("toolStripButton10", "");
				table.Add("Click to start new Activity Description (not ready)", "Klik for at starte ny Aktivitet Beskrivelse (ikke klar)");
				table.Add("Click to create new Traffic description (not ready)", "Klik for at starte ny Trafik Beskrivelse (ikke klar)");
				table.Add("Click to load an existing OR Activity (not ready)", "Klik for at hente en eksisterende OR aktivitet (ikke klar)");
				table.Add("Click to Edit Metadata for a specified route", "Klik for at redigere Metadata for en valgt rute");
				table.Add("Form1", "");
				table.Add("Route MetaData", "Rute Metadata");
				table.Add("Display", "Skærm");
				table.Add("x", "");
				table.Add("Tag", "");
				table.Add("Station", "Station");
				table.Add("Center view", "Center visning");
				table.Add("Editor Options", "Editor Indstillinger");
				table.Add("Show Platform Label", "Vis platform markører");
				table.Add("Zoom level :", "Zoom niveau :");
				table.Add("Size of snap circle :", "Størrelse på fastgjort cirkel :");
				table.Add("Show Snap circle", "Vis Snap Cirkel");
				table.Add("Show all Signal", "Vis alle signaler");
				table.Add("Editor Preference", "Editor Setup");
				table.Add("Path Options", "Sti indstillinger");
				table.Add("Please, configure your paths", "Indstil venligst dine paths");
				table.Add("Add", "Tilføj");
				table.Add("Route Paths", "Rute Sti");
				table.Add("Browse", "Gennemse");
				table.Add("MSTS Path :", "MSTS Path :");
				table.Add("Debug Options", "");
				table.Add("Show Snap Track Info", "Vis Fastgjort Spor Info");
				table.Add("Show Snap Info", "Vis Snap oplysninger");
				table.Add("Show Snap Line", "Vis Snap Linier");
				table.Add("Show Ruler", "Vis Lineal");
				table.Add("Show Track Info", "Vis Spor Oplysninger");
				table.Add("Show Tiles", "Vis fliser");
				table.Add("Actions Configuration", "Konfiguration af opgaver");
				table.Add("< remove", "< fjern");
				table.Add("Add >", "Tilføj >");
				table.Add("Configuration for Generic Auxiliary Actions", "");
				table.Add("Please, give a name", "Navngiv venligst");
				table.Add("TC Section : ", "");
				table.Add("Buffer Label : ", "Buffer Etiket :");
				table.Add("Buffer Direction : ", "Buffer Retning :");
				table.Add("BufferInterface", "");
				table.Add("Not yet implemented", "Endnu ikke implementeret");
				table.Add("Connection Direction : ", "Forbindelse Retning :");
				table.Add("Connection Label : ", "Forbindelse Etiket :");
				table.Add("Station Route Interface", "Station Rute Grænseflade");
				table.Add("Please Load Paths:", "Hent stier:");
				table.Add("List of Paths seems OK:", "Listen over stier er OK:");
				// Keys made only of symbols are stored like any other text and match only when the
				// whole lookup string is exactly those characters.
				table.Add("###", "");
				table.Add("Loaded:", "Hentet:");
				table.Add("Station :", "Station :");
				table.Add("From", "Fra");
				// Leading and trailing spaces count here as well, so " To " matches only text
				// padded on both sides; the value's own spacing is returned exactly as written.
				table.Add(" To ", " Til");
				table.Add("Max. Platform Length", "Max. Platform Længde");
				table.Add("Max. Siding Length", "Max. Sidespor Længde");
				table.Add("Number of Platform", "Antal Platforme");
				table.Add("Number of Siding", "Antal sidespor");
				table.Add("Max. Passing Length", "Max. Overhanlings Længde");
				table.Add("Load Paths", "Hent Stier");
				table.Add("label7", "");
				table.Add("Segment Label : ", "");
				table.Add("TrackSegmentInterface", "");
				table.Add("Activity Name", "Aktivitets Navn");
				table.Add("Route Path", "Rute Sti");
				table.Add("Activity Editor: Create new activity", "Aktivitets Editor: Opret ny aktivitet");
				table.Add("Route Configuration: Select Route", "Rute Indstillinger: Vælg Rute");
				table.Add("Activity Editor: Specify Train Info", "Aktivitets Editor: Angiv Tog Informationer");
				table.Add("Select Train Consist", "Vælg Tog Consist");
				table.Add("Train Name (Opt.)", "Tog Navn (Opt.)");
				// The ampersand appears in both key and value at the same place, so it survives
				// translation unchanged along with the surrounding arrow and spaces.
				table.Add("< &Back", "< &Back");
				table.Add("&Next >", "&Next >");
				table.Add("Cancel", "Annuller");
				table.Add("&Finish", "&Finish");
				table.Add("Welcome to the Sample Setup Wizard", "Velkommen til Prøve installationsguiden");
				table.Add("Sample Header Title", "Prøve Overskrift Titel");
				table.Add("Sample header subtitle will help a user complete a certain task in the Sample wizard by clarifying the task in some way.", "Prøve overskrift undertekst vil hjælpe en bruger til at fuldføre en bestemt opgave i Prøve-guiden ved at afklare opgaven på en eller anden måde.");
				table.Add("Loading...", "Indlæser...");
				table.Add("Open Rails Content Manager", "Open Rails Content Manager");
				// Both key and value end in \n, so the translated text keeps the trailing line
				// break that the source text had; a lookup without that final \n would not find
				// this entry.
				table.Add("The path you are working on has un-saved changes.\n", "I den sti du arbejder på findes der ændringer som endnu ikke er gemt.\n");
				table.Add("Do you really want to Quit?", "Vil du virkelig afslutte spillet?");
				table.Add("Directory is not a valid install directory.\nThe install directory needs to contain ROUTES, GLOBAL, ...", "Mappen er ikke en gyldig installations mappe.\nInstallations mappen skal indeholde ROUTES, GLOBAL...");
				table.Add("Loading route...", "Indlæser rute...");
				table.Add("Route cannot be loaded. Sorry", "Rute kan ikke indlæses. Beklager");
				table.Add("Loading .pat file ...", "Indlæser .pat fil ...");
				table.Add("Processing .pat file ...", "Behandler .pat fil ...");
				table.Add("Select broken path color", "Vælg farve for brudt sti");
				table.Add("Select path color (main)", "Vælg farve for primær sti");
				table.Add("Select path color (siding)", "Vælg sti-farve (sidespor)");
				table.Add("Select background color", "Vælg baggrundsfarve");
				table.Add("Select text color", "Vælg farve for tekst");
				table.Add("Select junction color", "Vælg farve for kryds");
				table.Add("Select endnode color", "Vælg farve for buffer");
				table.Add("Select siding color", "Vælg farve for sidespor");
				table.Add("Select crossing color", "Vælg farve for jernbaneoverskæring");
				table.Add("Select road crossing color", "Vælg farve for vejkryds");
				table.Add("Select speedpost color", "Vælg farve for hastigheds-begrænsninger");
				table.Add("Select other-paths color", "Vælg farve for andre stier");
				table.Add("Loading terrain data ...", "Indlæser terræn data ...");
				table.Add("Loading trackfile .trk ...", "Indlæser sporfil .trk ...");
				table.Add("Loading track database .tdb ...", "Indlæser spor database .tdb ...");
				table.Add("Loading tsection.dat ...", "Indlæser tsection.dat ...");
				table.Add("Finding the angles to draw signals, endnodes, ...", "Søger vinklerne til at tegne signalerne ... ");
				table.Add("Not to be used, template only", "Skal ikke bruges, kun skabelon");
				table.Add("Place start point", "Placer startpunkt");
				table.Add("Remove start point", "Fjern startpunkt");
				table.Add("Clear path (keep tail)", "Fri bane (keep tail)");
				table.Add("Change start direction", "Skift start-retning");
				table.Add("Place end point", "Placer slutpunkt");
				table.Add("Remove end point", "Fjern slutpunkt");
				table.Add("Place reversal point", "Placer vendepunkt");
				table.Add("Remove reversal point", "Fjern vendepunkt");
				table.Add("Place wait point", "Placer ventepunkt");
				table.Add("Edit wait point", "Rediger ventepunkt");
				table.Add("Remove wait point", "Fjern ventepunkt");
				table.Add("Take other exit", "Tag et andet spor");
				table.Add("Add passing path", "Tilføj passerings-sti");
				table.Add("Start passing path", "Start passerings-sti");
				table.Add("Remove passing path", "Fjern passerings-sti");
				table.Add("Fix invalid node", "Fix ugyldig node");
				table.Add("Delete rest of path", "Slet resten af stien");
				table.Add("Cut path here and store its tail", "Skær sti her og gem halen");
				table.Add("Auto-fix broken nodes", "Auto-fix brudte knuder");
				table.Add("Reconnect to tail", "Tilslut til halen");
				table.Add("Reconnect passing path", "Tilslut passerings-sti");
				table.Add("Draw path until here", "Tegn stien indtil her");
				table.Add("Draw path until next broken point", "Tegn stien indtil næste brudt punkt");
				table.Add("Reversing broken paths is not supported", "Vende brudte stier understøttes ikke");
				table.Add("Reversing a path without start node is not supported", "Vende en sti uden start-punkt understøttes ikke");
				table.Add("Reversing a path without end node is not supported", "Vende en sti uden slut-punkt understøttes ikke");
				table.Add("Saving broken paths might not always work correctly.\n", "At gemme brudte stier virker ikke altid optimalt.\n");
				table.Add("Set as invalid in .pat file", "Sæt som ugyldig i .pat fil");
				table.Add("Closest junction is too far away", "Nærmeste sporskifter er for langt væk");
				table.Add("Not able to place node on track", "Er ikke i stand til at placere knude på sporet");
				table.Add("Dangling siding node", "Hængende sidespor node");
				table.Add("Unknown", "Ukendt");
				// Hashtable keys are compared with Equals, so this key matches only the string
				// "1"; a lookup with the integer 1 would not be equal to it and would not find the
				// entry.
				table.Add("1", "");
				table.Add("99", "");
				table.Add("Please restart TrackViewer in order to load the new language.", "Genstart TrackViewer for at indlæse det nye sprog.");
				table.Add("<Select path>", "<Vælg sti>");
				table.Add("<Select station>", "<Vælg station>");
				table.Add("<Select platform>", "<Vælg platform>");
				table.Add("<Select siding>", "<Vælg sidesport>");
				// The shortcut-help keys use runs of spaces for alignment and end in \n; all of
				// those characters are part of each key, so a spelling with a single space, or
				// without the line feed, would not be found.
				table.Add("left  arrow:  Shift left\n", "pil venstre: Venstre skift\n");
				table.Add("down  arrow:  Shift down\n", "pil ned: Skift ned\n");
				table.Add("right arrow:  Shift right\n", "pil højre: Højre skift\n");
				table.Add("up    arrow:  Shift up\n", "pil op: Skift ned\n");
				table.Add("C:  Shift to center of current path node\n", "C: Skift til centrum af nuværende sti node\n");
				table.Add("shift-C:  Shift to center of current mouse location\n", "skift-C: Skift til centrum af aktuel museplacering\n");
				table.Add("PgUp:  Show more of the path\n", "PgUp: Vis mere af stien\n");
				table.Add("PgDn:  Show less of the path\n", "PgDn: Vis mindre af stien\n");
				table.Add("shift-PgUp:  Show the full path\n", "skift-PgUp: Vis den fulde sti\n");
				table.Add("shift-PgDn:  Show only start point of path\n", "skift-PgDn: Vis kun startpunktet på stien\n");
				table.Add("ctrl-Z: Undo in path editor\n", "crtl->: Fortryd i sti-editoren\n");
				table.Add("ctrl-Y: Redo in path editor\n", "ctrl-Y: Gentag i sti-editoren\n");
				table.Add("This is NORVELIN TrackViewer, version ", "Dette er NORVELIN TrackViewer, version ");
				table.Add("It is a 'Contribution' to NORVELIN, and as such\n", "Det er et 'bidrag' til NORVELIN, og som sådan\n");
				table.Add("not an integral part of NORVELIN.", "ikke en integreret del af NORVELIN.");
				table.Add("Currently all intended and planned editor features have been implemented.", "I øjeblikket er alle tilsigtede og planlagte redigerings-egenskaber blevet implementeret.");
				table.Add("Documentation is available", "Dokumentation er tilgængelig");
				table.Add("Known limitations", "Kendte begrænsninger");
				table.Add("* The saved-paths have not been tested with MSTS or NORVELIN.", "* De gemte stier er ikke blevet testet med MSTS eller NORVELIN.");
				table.Add("* Possibly non-standard junctions (> 1 incoming or > 2 outgoing tracks) might not work.", "* Muligvis ikke-standard kryds (> 1 indgående eller > 2 udgående spor) virker måske ikke.");
				table.Add("Feedback is appreciated.", "Tilbagemelding er værdsat.");
				table.Add("Path metadata", "Metadata af sti");
				table.Add("Path ID", "Sti ID");
				table.Add("Path name", "Sti navn");
				table.Add("Path start", "Sti start");
				table.Add("Path end", "Sti slut");
				// Distinct from the unpadded "OK" key above because of the surrounding spaces;
				// both entries can exist in the table without Add throwing.
				table.Add(" OK ", " OK ");
				table.Add(" Cancel ", " Annuller ");
				table.Add("(Un)couple Point", "(Fra)koblings punkt");
				table.Add("Uncouple  ", "Frakobl ");
				table.Add("Couple  ", "Tilkobl");
				table.Add("cars, wait for ", "vogne, vent i ");
				table.Add("seconds", "sekunder");
				table.Add("Wait Point", "Vente punkt");
				table.Add("Wait time: ", "Ventetid: ");
				table.Add("minutes", "minutter");
				table.Add("Openrails advanced shunting options:", "Openrails avancerede rangering indstillinger:");
				table.Add("Wait until:  ", "Vent indtil: ");
				// A key of a single colon matches only when the entire lookup string is that one
				// character, not when a colon appears inside longer text.
				table.Add(":", "");
				table.Add("HH:MM", "");
				table.Add("Uncouple: keep ", "Frakobl: behold");
				table.Add(" cars, and wait", " vogne, vent i");
				table.Add("seconds. ", "sekunder.");
				table.Add("Keep rear", "Behold bagerst");
				table.Add("Join and split", "Tilslut og del");
				table.Add("Wait time code as decimal =", "Ventetid som decimal =");
				table.Add("00000", "");
				table.Add("hexadecimal =", "");
				table.Add("0000", "");
				table.Add("(Re)load route", "(Gen)indlæs rute");
				table.Add("Select install folder", "Vælg installations mappe");
				table.Add("Select route", "Vælg rute");
				table.Add("Search by index", "Søg med index");
				table.Add("Search trackNode", "Søg trackNode");
				table.Add("Search trackNode for roads", "Søg trackNode til veje");
				table.Add("Search trackItem", "Søg trackItem");
				table.Add("Search trackItem for roads", "Søg trackItem til veje");
				table.Add("Quit (Q)", "Afslut (Q)");
				table.Add("View", "Vis");
				table.Add("Center around station", "Centrer omkring station");
				table.Add("Center around platform", "Centrer omkring platform");
				table.Add("Center around siding", "Centrer omkring sidespor");
				table.Add("Paths", "Sti");
				table.Add("Show path (F11)", "Vis sti (F11)");
				table.Add("Show raw path from .pat file (shift F11)", "Vis sti fra .pat fil (shift-F11)");
				table.Add("Track Coloring", "Spor Farvesætning");
				table.Add("Color tracks", "Farvede spor");
				table.Add("Highlight tracks (F10)", "Fremhæv spor (F10)");
				table.Add("Additional views", "Yderligere visninger");
				table.Add("Show inset", "Vis minikort");
				table.Add("Show world tiles", "Vis World Tiles");
				table.Add("Show grid lines", "Vis net linjer");
				table.Add("Show scale ruler", "Vis målestoks skala");
				table.Add("Show longitude/latitude", "Vis længde/breddegrad");
				table.Add("Use miles i.s.o. meters", "Brug mil i stedet for meter");
				table.Add("Save current zoom", "Gem den aktuelle zoom");
				table.Add("Restore saved zoom", "Gendan gemte zoom");
				table.Add("Zoom in (=)", "Zoom ind (=)");
				table.Add("Zoom out (-)", "Zoom ud (-)");
				table.Add("Zoom to tile (z)", "Zoom til Tile (z)");
				table.Add("Zoom reset (r)", "Reset Zoom (r)");
				table.Add("Anti aliasing (needs restart)", "Anti aliasing (kræver genstart)");
				table.Add("Track items", "Spor emner");
				table.Add("Show all items", "Vis Alle emner");
				table.Add("Show no items", "Vis ingen emner");
				table.Add("Highlight items (shift-F10)", "Fremhæv genstande (shift-F10)");
				table.Add("Junctions/ends", "Knudepunkt/afslutninger");
				table.Add("Show junctions", "Vis knudepunkter");
				table.Add("Show end nodes", "Vis slutpunkter");
				table.Add("Show crossovers", "Vis overgange");
				table.Add("Sidings", "Sidespor");
				table.Add("Show siding markers (F9)", "Vis sidespor markører (F9)");
				table.Add("Show siding names (shift-F9)", "Vis sidespor navne (shift-F9)");
				table.Add("Platforms", "Platforme");
				table.Add("Show platform markers (F8)", "Vis platform markører (F8)");
				table.Add("Show platform names (shift-F8)", "Vis platform navne (shift-F8)");
				table.Add("Show station names (shift-F8)", "Vis stations navne (shift-F8)");
				table.Add("Interactives", "Interaktive objekter");
				table.Add("Show signals (F7)", "Vis signaler (F7)");
				table.Add("Show also other signals", "Vis også andre signaler");
				table.Add("Show level crossings", "Vis jernbaneoverskæringer");
				table.Add("Show hazards", "Vis farer");
				table.Add("Show fuel/pickups", "Vis forsyningskilder");
				table.Add("Show sound regions", "Vis lydområder");
				table.Add("Posts", "Poster");
				table.Add("Show speed limits (F5)", "Vis hastighedsbegrænsninger (F5)");
				table.Add("Show mileposts (shift F5)", "Vis MilePosts (shift-F5)");
				table.Add("Roads", "Veje");
				table.Add("Draw roads", "Tegn veje");
				table.Add("Show car spawners", "Se vejtraffik");
				table.Add("Show road crossings", "Vis fodgænger overgange");
				table.Add("Statusbar", "Statusliste");
				table.Add("Show vector section info", "Vis VectorSection oplysninger");
				table.Add("Show PAT file info", "Vis PAT fil oplysninger");
				table.Add("Show Path info", "Vis Sti oplysninger");
				table.Add("Preferences", "Indstillinger");
				table.Add("Zooming is centered on mouse (m)", "Zoom ind centreret om musen (m)");
				table.Add("Select language", "Vælg sprog");
				table.Add("Path-Editor", "Redigering af Sti");
				table.Add("==Supporting MSTS paths only==", "==Understøtter kun MSTS stier==");
				table.Add("Load path", "Hent sti");
				table.Add("Show other paths", "Vis andre stier");
				table.Add("Save path", "Gem sti");
				table.Add("Save visited stations", "Gem besøgte stationer");
				table.Add("Enable editing", "Aktiver redigering");
				table.Add("New path", "Ny sti");
				table.Add("Edit path metadata", "Rediger sti metadata");
				table.Add("Reverse path", "Omvendt sti");
				table.Add("Shortcuts", "Genveje");
				table.Add("About", "Om");
				table.Add("Paths to draw", "Stier at tegne");
				table.Add("Clear all", "Ryd alt");
				table.Add("Search", "Søg");
				table.Add("Shows tileX and tileZ of the world location at the mouse pointer", "Vis placeringen af tileX og tileZ-koordinater ved musemarkøren");
				table.Add("Shows X-coordinate (without tileX) at the mouse pointer", "Vis X-koordinater (uden tileX) ved musemarkøren");
				table.Add("Shows Z-coordinate (without tileZ) at the mouse pointer", "Vis Z-koordinater (uden tileZ) ved musemarkøren");
				table.Add("Trackindex", "Sporindex");
				table.Add("Index in the Track DataBase (.tdb) file", "Index i Spor Databasen (.tdb) fil");
				table.Add("Item", "Objekt");
				table.Add("Any other relevant information. Make your choice via Statusbar menu", "Alle andre relevante oplysninger. Vælg via Statusbar menu");

				// Set last, after every Add has succeeded, so the unlocked check at the top never
				// sees true while the table is only partly filled; if an Add throws, the flag
				// stays false.
				TableInitialized = true;
			}
		}

		/// <summary>
		/// Returns the table of plural messages for this catalog. No entries are added to it, so a
		/// caller always receives an empty table, whatever state the instance tables are in.
		/// </summary>
		static public Hashtable GetMsgidPluralTable()
		{
			// A new Hashtable is created on each call, so changes a caller makes to the returned
			// table are not seen by any other caller or by later calls.
			Hashtable table = new Hashtable();

			// Returned without adding anything; entries added by ReadResources go only into the
			// instance Table and never appear in this table.
			return table;
		}
	}
}

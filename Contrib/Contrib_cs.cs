/*
 * Czech message catalog for the GNU.Gettext resource framework. A GettextResourceSet subclass
 * fills the inherited Table with English source strings as keys and Czech text as values, and its
 * PluralForms string gives the rule for choosing among three plural variants. ReadResources fills
 * the table on first use, guarded by a volatile flag and a double-checked lock on the instance so
 * that concurrent first calls do not add the entries twice. Most values are single strings, but
 * six are three-element string arrays indexed by the plural rule. GetMsgidPluralTable rebuilds
 * those same six plural entries in a new Hashtable that does not depend on any instance.
 */
namespace Contrib
{
using System;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Collections;

using GNU.Gettext;

/// <summary>
/// The base class owns Table and the lookup logic. This subclass supplies only the contents of the
/// table, through ReadResources, and the plural rule, through PluralForms, so changing the catalog
/// never touches lookup code.
/// </summary>
public class Contrib_cs : GettextResourceSet
{
  /// <summary>
  /// The constructor body does no work. The strings reach Table only when ReadResources runs, so an
  /// instance starts out with nothing added by this class.
  /// </summary>
  public Contrib_cs() : base()
  {
  }

  /// <summary>
  /// The plural rule is written in the usual gettext header syntax. nplurals=3 means every array
  /// value in Table must have exactly three elements, at indices 0, 1 and 2.
  /// </summary>
  public override string PluralForms
  {
    get
    {
      // Worked cases for n: n=1 gives 0. n=2, 3 or 4 gives 1. n=0, 5, 11, 12, 21 or 22 gives 2,
      // because the middle branch tests only the range 2..4 and never the last digit. So with n=3
      // the second array element is chosen, and with n=7 the third.
      return "nplurals=3; plural=(n==1) ? 0 : (n>=2 && n<=4) ? 1 : 2;";
    }
  }

  /// <summary>
  /// The flag is volatile so that the unlocked test in ReadResources sees the true written by
  /// another thread inside the lock. Without it, a thread could keep reading a stale false and
  /// enter the lock needlessly. The flag is per instance, so each Contrib_cs object fills its own
  /// Table.
  /// </summary>
  volatile bool TableInitialized;

  /// <summary>
  /// Adds every translation to Table in a single pass. The pass must finish before TableInitialized
  /// becomes true. Hashtable.Add throws ArgumentException on a key that is already present, so
  /// every key in the list must be distinct and must not already be in Table.
  /// </summary>
  protected override void ReadResources()
  {
    // The outer test lets every call after the first return at once, without the lock. The inner
    // test runs after lock(this) is taken, and it stops a thread that waited on the lock from
    // repeating the pass; a repeat would throw at the first duplicate Add. Any outside code that
    // locks the same instance contends for this lock.
    if (!TableInitialized)
     lock(this)
      if (!TableInitialized)
      {
        // Table is created only if it is still null. An existing table is added to as it stands,
        // so any entry already in it whose key matches one below makes that Add throw and ends the
        // pass before the flag is set.
        if (Table == null)
	  Table = new Hashtable();
        // The local alias points to the same Hashtable object as Table, so every Add below changes
        // the shared table directly; nothing is copied.
        Hashtable temp_table = Table;
        // Keys are matched with the default Hashtable equality for strings, which is ordinal and
        // case-sensitive. The key must therefore be the exact English text, character for
        // character, including case and spacing.
        temp_table.Add("Activity Editor", "Editor aktivit");
        // When key and value are identical, a lookup still hits the entry and returns the same
        // text. The entry makes the string a known key even though nothing changes for display.
        temp_table.Add("0.1", "0.1");
        temp_table.Add("Copyright by Open Rails project", "Chráněno autorským právem Open Rails projektu");
        temp_table.Add("OR", "OR");
        temp_table.Add("Tool intended for the creation of activities for the Open simulator Rail.", "Nástroj určený pro vytváření aktivit pro Open Rails.");
        // The ampersand marks the access-key letter in menu and button captions. The value keeps
        // it in front of the same letter, so the shortcut survives translation. Removing it from
        // the key would create a different key.
        temp_table.Add("&OK", "&OK");
        temp_table.Add("Version 0.1", "Verze 0.1");
        // Identifier-like keys are matched literally like every other key. The value is ordinary
        // Czech text, so whatever requests this key gets readable text back.
        temp_table.Add("AboutActEdit", "O Editoru aktivit");
        temp_table.Add("OK", "OK");
        temp_table.Add("ActionDuration", "Délka akce");
        // The key has a space before the colon and the value does not. The key must be matched
        // exactly, so a request for the text without that space would not find this entry.
        temp_table.Add("Pre-delay :", "Zpoždění:");
        temp_table.Add("ControlStartProperties", "Kontrola počátečních vlastností");
        // The key contains CR LF pairs and a double space after the first sentence. A lookup must
        // pass the same line endings and spacing, because a bare LF gives a different key. The
        // value also ends with CR LF, so the break at the end is kept.
        temp_table.Add("ActionDuration:\r\nHow long does the action takes.  With a minimum of 10sec and a maximum of 25sec.\r\n", "Délka akce:\r\nJak dlouho akce trvá. Nejméně 10 s a maximálně 25 s.\r\n");
        // Like the entry above, this multi-line key uses CR LF separators throughout. Its value
        // keeps three lines, with the same CR LF pair at each break and at the end.
        temp_table.Add("Pre-Delay:\r\nDefine the advance period for this action before the end of caller.\r\nMinimum 1sec, maximu 20sec, and not over the ActionDuration\r\n", "Zpoždění:\r\nDefinovat předběžnou dobu zpoždění před koncem volání.\r\nMin. 1 s, max. 20 s a nepřekročit délku akce\r\n");
        temp_table.Add("No Parameter to set", "Žádný parametr pro nastavení");
        temp_table.Add("ControlStoppedProperties", "Kontrola zastavených vlastností");
        // This key and the pre-delay key map to the same Czech word. Values may repeat freely;
        // only keys must be unique, because Add rejects only duplicate keys.
        temp_table.Add("Delay :", "Zpoždění:");
        temp_table.Add("Required Trigger Distance :", "Požadovaná vzdálenost spouštění:");
        temp_table.Add("HornProperties", "Vlastnosti houkačky");
        // This key and the next differ in one letter and map to the same value. Each is its own
        // entry, so a request for either spelling finds the translation.
        temp_table.Add("Activiti Description", "Popis aktivity");
        temp_table.Add("Activity Description", "Popis aktivity");
        temp_table.Add("Path Events", "Události cesty");
        temp_table.Add("Remove", "Odstranit");
        temp_table.Add("Edit", "Editovat");
        temp_table.Add("Description", "Popis");
        // Label keys with a space before the colon are distinct from the same words without it.
        // The value drops that space, as the other colon labels here do.
        temp_table.Add("Consist :", "Sestava:");
        temp_table.Add("Description :", "Popis:");
        // The trailing space is part of the key. A request without it misses this entry, even
        // though the value ends without a space.
        temp_table.Add("Activity Name : ", "Název aktivity:");
        temp_table.Add("Traffic Description", "Popis dopravy");
        // This value also appears for the activity-start key further down. Two different English
        // keys can intentionally yield one Czech text.
        temp_table.Add("StartActivity", "Začátek aktivity");
        temp_table.Add("Give your description :", "Vložte svůj popis:");
        temp_table.Add("Environment", "Prostředí");
        // The trailing space is kept in both key and value, so text appended after the translated
        // label stays separated from it.
        temp_table.Add("Place Name : ", "Název lokality: ");
        temp_table.Add("WAIT Activity Description", "Popis čekací aktivity");
        temp_table.Add("WaitActivity", "Čekací aktivita");
        temp_table.Add("NoMoreAct", "Žádné další aktivity");
        // Control-name keys map to themselves. A lookup of a default designer name returns it
        // unchanged rather than missing.
        temp_table.Add("menuStrip1", "menuStrip1");
        temp_table.Add("File", "Soubor");
        temp_table.Add("New", "Nový");
        temp_table.Add("Activity", "Aktivita");
        temp_table.Add("Traffic", "Doprava");
        temp_table.Add("Save", "Uložit");
        temp_table.Add("Metadata", "Metadata");
        temp_table.Add("Save As", "Uložit jako");
        temp_table.Add("Load Activity", "Nahrát aktivitu");
        temp_table.Add("Load Metada", "Nahrát metada");
        temp_table.Add("Quit", "Skončit");
        temp_table.Add("Tools", "Nástroje");
        temp_table.Add("Options", "Možnosti");
        temp_table.Add("Import", "Importovat");
        temp_table.Add("Help", "Nápověda");
        temp_table.Add("About Activity Editor", "O editoru aktivit");
        temp_table.Add("statusStrip1", "statusStrip1");
        temp_table.Add("Status", "Stav");
        // Lookups compare whole strings, so this one-letter key matches only a request for exactly
        // that letter, never a letter inside a longer text.
        temp_table.Add("v", "v");
        temp_table.Add("Edit Description", "Editovat popis");
        temp_table.Add("Add Station Area", "Přidat plochu stanice");
        temp_table.Add("Station Configuration", "Konfigurace stanice");
        temp_table.Add("Add Tag", "Přidat značku");
        temp_table.Add("Add Station", "Přidat stanici");
        temp_table.Add("Edit MetaSegment", "Editovat segment metadat");
        temp_table.Add("Move", "Přesunout");
        temp_table.Add("Rotate", "Otočit");
        temp_table.Add("Activity Start", "Začátek aktivity");
        temp_table.Add("Activity Stop", "Konec aktivity");
        // The waiting-point key here and the capitalised wait-point key further down both map to
        // the same Czech value. They stay separate because the keys differ.
        temp_table.Add("Waiting Point", "Bod čekání");
        temp_table.Add("Action Point", "Bod akce");
        temp_table.Add("Action Check", "Kontrola akce");
        // This is another designer control name mapped to itself, like the strip names above.
        temp_table.Add("toolStripButton10", "toolStripButton10");
        temp_table.Add("Click to start new Activity Description (not ready)", "Kliknutím začít nový Popis aktivity (není připraveno)");
        temp_table.Add("Click to create new Traffic description (not ready)", "Kliknutím vytvořit nový Popis dopravy (není připraveno)");
        temp_table.Add("Click to load an existing OR Activity (not ready)", "Kliknutím nahrát existující OR aktivitu (není připraveno)");
        temp_table.Add("Click to Edit Metadata for a specified route", "Kliknutím editovat metadata pro zvolenou trať");
        // The default form name maps to itself, so a form title that was never renamed shows
        // unchanged.
        temp_table.Add("Form1", "Form1");
        temp_table.Add("Route MetaData", "Metadata tratě");
        temp_table.Add("Display", "Displej");
        // As with the other single-letter key, only an exact match on this one letter returns it.
        temp_table.Add("x", "x");
        temp_table.Add("Tag", "Značka");
        temp_table.Add("Station", "Stanice");
        temp_table.Add("Center view", "Centrovat pohled");
        // This key and the editor-preference key further on share one value. Either English
        // caption produces the same Czech heading.
        temp_table.Add("Editor Options", "Nastavení editoru");
        temp_table.Add("Show Platform Label", "Zobrazit označení nástupišť");
        // The colon label with a space before the colon is matched exactly. The value has no such
        // space.
        temp_table.Add("Zoom level :", "Úroveň zooomu:");
        temp_table.Add("Size of snap circle :", "Velikost uchopovací kružnice:");
        temp_table.Add("Show Snap circle", "Zobrazit uchopovací kružnici");
        temp_table.Add("Show all Signal", "Zobrazit všechna návěstidla");
        temp_table.Add("Editor Preference", "Nastavení editoru");
        temp_table.Add("Path Options", "Možnosti cest");
        temp_table.Add("Please, configure your paths", "Prosím nakonfigurujte svoje cesty");
        temp_table.Add("Add", "Přidat");
        temp_table.Add("Route Paths", "Cesty tratě");
        temp_table.Add("Browse", "Procházet");
        temp_table.Add("MSTS Path :", "MSTS cesta:");
        temp_table.Add("Debug Options", "Nastavení ladění");
        temp_table.Add("Show Snap Track Info", "Zobrazit uchopovací informace o trati");
        temp_table.Add("Show Snap Info", "Zobrazit uchopovací informace");
        temp_table.Add("Show Snap Line", "Zobrazit uchopovací čáru");
        temp_table.Add("Show Ruler", "Zobrazit pravítko");
        temp_table.Add("Show Track Info", "Zobrazit informace o trati");
        temp_table.Add("Show Tiles", "Zobrazit dlaždice");
        temp_table.Add("Actions Configuration", "Konfigurace akcí");
        temp_table.Add("< remove", "< odstranit");
        temp_table.Add("Add >", "Přidat >");
        temp_table.Add("Configuration for Generic Auxiliary Actions", "Konfigurace generických pomocných akcí");
        temp_table.Add("Please, give a name", "Prosím zadejte jméno");
        temp_table.Add("TC Section : ", "TC sekce: ");
        temp_table.Add("Buffer Label : ", "Značka zarážedla: ");
        temp_table.Add("Buffer Direction : ", "Směr zarážedla: ");
        temp_table.Add("BufferInterface", "Rozhraní zarážedla");
        temp_table.Add("Not yet implemented", "Zatím není implementováno");
        temp_table.Add("Connection Direction : ", "Směr připojení: ");
        temp_table.Add("Connection Label : ", "Značka připojení: ");
        temp_table.Add("Station Route Interface", "Rozhraní stanice tratě");
        temp_table.Add("Please Load Paths:", "Prosím nahrajte cesty:");
        temp_table.Add("List of Paths seems OK:", "Seznam cest vypadá OK:");
        // Punctuation-only keys are stored like text. The value is identical, so display is
        // unchanged.
        temp_table.Add("###", "###");
        temp_table.Add("Loaded:", "Nahráno:");
        temp_table.Add("Station :", "Stanice:");
        // Short words like this are whole keys. A lookup of this one word returns the one-letter
        // Czech preposition, whatever the sentence around it.
        temp_table.Add("From", "Z");
        // The leading and trailing spaces belong to the key and are kept in the value, so the
        // fragment joins its neighbours with the spacing intact.
        temp_table.Add(" To ", " Do ");
        temp_table.Add("Max. Platform Length", "Max. délka nástupiště");
        temp_table.Add("Max. Siding Length", "Max. délka vedlejší koleje");
        temp_table.Add("Number of Platform", "Počet nástupišť");
        temp_table.Add("Number of Siding", "Počet vedlejších kolejí");
        temp_table.Add("Max. Passing Length", "Max. alternativní délka");
        temp_table.Add("Load Paths", "Nahrát cesty");
        temp_table.Add("label7", "label7");
        temp_table.Add("Segment Label : ", "Značka segmentu: ");
        temp_table.Add("TrackSegmentInterface", "Rozhraní segmentu tratě");
        temp_table.Add("Activity Name", "Název aktivity");
        temp_table.Add("Route Path", "Cesta tratě");
        temp_table.Add("Activity Editor: Create new activity", "Editor aktivit: Vytvořit novou aktivitu");
        temp_table.Add("Route Configuration: Select Route", "Konfigurace tratě: zvolte trať");
        temp_table.Add("Activity Editor: Specify Train Info", "Editor aktivit: zadejte informace o vlaku");
        temp_table.Add("Select Train Consist", "Vybrat vlakovou sestavu");
        temp_table.Add("Train Name (Opt.)", "Jméno vlaku (volitelné)");
        // The ampersand moves with the word it marks. Here it sits before the first letter of the
        // Czech word, so the access key becomes that letter.
        temp_table.Add("< &Back", "< &Zpět");
        // Both the ampersand and the trailing angle bracket are kept. Only the word between them
        // is translated.
        temp_table.Add("&Next >", "&Další >");
        // This bare key is separate from the padded key with spaces on both sides further down.
        // Each needs its own entry.
        temp_table.Add("Cancel", "Storno");
        temp_table.Add("&Finish", "&Dokončit");
        temp_table.Add("Welcome to the Sample Setup Wizard", "Vítejte v Průvodci příkladů nastavení");
        temp_table.Add("Sample Header Title", "Příklad názvu záhlaví");
        temp_table.Add("Sample header subtitle will help a user complete a certain task in the Sample wizard by clarifying the task in some way.", "Příklad názvu záhlaví pomůže uživateli dokončit daný úkol v Průvodci příkladů nastavení vysvětlením úkolu konkrétním způsobem.");
        temp_table.Add("Loading...", "Nahrávám...");
        temp_table.Add("Open Rails Content Manager", "Správce obsahu Open Rails");
        // Key and value both end with LF, so when this text is followed by another message, the
        // second one starts on a new line in either language.
        temp_table.Add("The path you are working on has un-saved changes.\n", "Cesta, na které pracujete má neuložené změny.\n");
        temp_table.Add("Do you really want to Quit?", "Opravdu chcete odejít?");
        // The embedded LF is kept at the same point in the value, so the two-line layout of the
        // message is the same after translation.
        temp_table.Add("Directory is not a valid install directory.\nThe install directory needs to contain ROUTES, GLOBAL, ...", "Adresář není platným instalačním adresářem.\nJe třeba, aby obsahoval podadresáře ROUTES, GLOBAL...");
        temp_table.Add("Loading route...", "Nahrávám trať...");
        temp_table.Add("Route cannot be loaded. Sorry", "Trať nelze načíst, je nám líto");
        temp_table.Add("Loading .pat file ...", "Nahrávám soubor .pat...");
        temp_table.Add("Processing .pat file ...", "Zpracovávám soubor .pat...");
        temp_table.Add("Path has been modified. Loading a new path will discard changes.", "Cesta byla změněna. Načtení nové cesty zruší změny.");
        temp_table.Add("Do you want to continue?", "Chcete pokračovat?");
        temp_table.Add("Trackviewer Path Editor", "Trackviewer editor cest");
        temp_table.Add("Select broken path color", "Vybrat barvu pro vadnou cestu");
        temp_table.Add("Select path color (main)", "Vybrat barvu cesty (hlavní)");
        temp_table.Add("Select path color (siding)", "Vybrat barvu cesty (vedlejší)");
        temp_table.Add("Select color for multi-colored straight tracks", "Vybrat barvu pro vícebarevné rovné tratě");
        temp_table.Add("Select color for multi-colored curved tracks", "Vybrat barvu pro vícebarevné zahnuté tratě");
        temp_table.Add("Select color for mono-colored tracks", "Vybrat barvu pro jednobarevné tratě");
        temp_table.Add("Select color for tracks on terrain", "Vybrat barvu pro tratě v terénu");
        temp_table.Add("Select color for multi-colored straight roads", "Vybrat barvu pro vícebarevné rovné silnice");
        temp_table.Add("Select color for multi-colored curved roads", "Vybrat barvu pro vícebarevné zahnuté silnice");
        temp_table.Add("Select color for mono-colored roads", "Vybrat barvu pro jednobarevné silnice");
        temp_table.Add("Select color for roads on terrain", "Vybrat barvu pro silnice v terénu");
        temp_table.Add("Select background color", "Vybrat barvu pozadí");
        temp_table.Add("Select text color", "Vybrat barvu textu");
        temp_table.Add("Select junction color", "Vybrat barvu uzlů");
        temp_table.Add("Select endnode color", "Vybrat barvu koncového uzlu");
        temp_table.Add("Select siding color", "Vybrat barvu vedlejších kolejí");
        temp_table.Add("Select crossing color", "Vybrat barvu křížení");
        temp_table.Add("Select road crossing color", "Vybrat barvu křížení se silnicí");
        temp_table.Add("Select speedpost color", "Vybrat barvu rychlostních limitů");
        temp_table.Add("Select other-paths color", "Vybrat barvu dalších cest");
        // The value keeps {0} and {1} in the same order and joined by the same hyphen. The same
        // argument list therefore fills either text through composite formatting.
        temp_table.Add("Loading terrain ace-files {0}-{1}", "Nahrávám ace soubory terénu {0}-{1}");
        temp_table.Add("Loading trackfile .trk ...", "Nahrávám soubor tratě .trk...");
        temp_table.Add("Loading track database .tdb ...", "Nahrávám databázi tratě .tdb...");
        temp_table.Add("Loading tsection.dat ...", "Nahrávám tsection.dat...");
        temp_table.Add("Loading road track database .rdb ...", "Nahrávám databázi tratí a silnic .rdb ...");
        temp_table.Add("Finding the angles to draw signals, endnodes, ...", "Hledám úhly k vykreslení návěstidel, koncových uzlů atd...");
        temp_table.Add("Place start point", "Umístit výchozí bod");
        temp_table.Add("Remove start point", "Odstranit výchozí bod");
        temp_table.Add("Clear path (keep tail)", "Vyčistit cestu (zachovat konec)");
        temp_table.Add("Change start direction", "Změnit výchozí orientaci");
        temp_table.Add("Place end point", "Umístit koncový bod");
        temp_table.Add("Remove end point", "Odstranit koncový bod");
        temp_table.Add("Place reversal point", "Umístit bod obrácení");
        temp_table.Add("Remove reversal point", "Odstranit bod obrácení");
        temp_table.Add("Place wait point", "Umístit bod čekání");
        temp_table.Add("Edit wait point", "Editovat bod čekání");
        temp_table.Add("Remove wait point", "Odstranit bod čekání");
        temp_table.Add("Take other exit", "Použít jiný výjezd");
        temp_table.Add("Add passing path", "Přidat alternativní trasu");
        temp_table.Add("Start passing path", "Začátek alternativní trasy");
        temp_table.Add("Remove passing path", "Odstranit alternativní trasu");
        temp_table.Add("Fix invalid point", "Opravit neplatný bod");
        temp_table.Add("Delete rest of path", "Smazat zbytek cesty");
        temp_table.Add("Cut path here and store its tail", "Rozříznout cestu zde a ponechat její konec");
        temp_table.Add("Auto-fix broken points", "Automaticky opravit vadné body");
        temp_table.Add("Reconnect to tail", "Připojit na konec");
        temp_table.Add("Reconnect passing path", "Připojit alternativní trasu hlavního tahu");
        temp_table.Add("Draw path until here", "Nakreslit cestu až sem");
        temp_table.Add("Draw path until next broken point", "Nakreslit cestu do dalšího vadného bodu");
        temp_table.Add("Reversing broken paths is not supported", "Reverzní vadné cesty nejsou podporovány");
        temp_table.Add("Reversing a path without start node is not supported", "Obrácení cesty bez výchozího uzlu není podporováno.");
        temp_table.Add("Reversing a path without end node is not supported", "Obrácení cesty bez koncového uzlu není podporováno.");
        // The embedded LF splits the message into two lines in both languages.
        temp_table.Add("Path does not even have a start node.\nSaving is not possible.", "Cesta neobsahuje výchozí uzel.\nNelze ji uložit.");
        // The leading asterisk and space are kept. The bullet prefix is part of the key, so a
        // lookup must include it.
        temp_table.Add("* The path does not have a well-defined end-point", "* Cesta nemá správně nadefinovaný koncový bod");
        temp_table.Add("* The path has a stored and not-yet reconnected tail", "* Cesta obsahuje uložený a zatím nepřipojený konec");
        temp_table.Add("The current path is not finished:", "Aktuální cesta není dokončena:");
        temp_table.Add("Saving broken paths might not always work correctly.", "Uložení vadných cest nemusí vždy fungovat správně.");
        temp_table.Add("The MSTS format for defining broken paths is not understood very well.", "Formát MSTS pro definici vadných cest není ještě zcela pochopen.");
        temp_table.Add("Reopening it in TrackViewer, however, is likely to work.", "Opětovné načtení do TrackVieweru pravděpodobně bude fungovat.");
        temp_table.Add("Set as invalid in .pat file", "Nastavit jako neplatné v .pat souboru");
        temp_table.Add("Closest junction is too far away", "Nejbližší uzel je příliš daleko");
        temp_table.Add("Not able to place node on track", "Není možné umístit uzel na trať");
        temp_table.Add("Dangling siding node", "Pendlující uzel vedlejší koleje");
        temp_table.Add("Unknown", "Neznámé");
        // Numeric keys map to themselves. As strings, "1" and "10" are unrelated keys; neither is
        // a prefix match for the other.
        temp_table.Add("1", "1");
        temp_table.Add("10", "10");
        temp_table.Add("99", "99");
        temp_table.Add("Please restart TrackViewer in order to load the new language.", "Pro změnu jazyka prosím restartujte TrackViewer.");
        temp_table.Add("<Select path>", "<Vybrat cestu>");
        temp_table.Add("<Select station>", "<Vybrat stanici>");
        temp_table.Add("<Select platform>", "<Vybrat nástupiště>");
        temp_table.Add("<Select siding>", "<Vybrat vedlejší kolej>");
        // Each keyboard-help line ends in LF, and so does its value, so joining these entries in
        // order produces one shortcut per line. The spacing inside the key must be copied exactly.
        temp_table.Add("left  arrow:  Shift left\n", "šipka doleva:  posunout vlevo\n");
        temp_table.Add("down  arrow:  Shift down\n", "šipka dolů:  posunout dolů\n");
        temp_table.Add("right arrow:  Shift right\n", "šipka doprava:  posunout vpravo\n");
        // The key pads the arrow name with extra spaces so that it lines up with the other arrow
        // lines. Those spaces are part of the key and must be passed unchanged.
        temp_table.Add("up    arrow:  Shift up\n", "šipka nahoru:  posunout nahoru\n");
        // The single capital letter at the start is kept in the value, because it names the key to
        // press, not a word to translate.
        temp_table.Add("C:  Shift to center of current path node\n", "C:  posun do středu aktuálního uzlu cesty\n");
        // The lowercase modifier prefix is kept as written in this older help block. The later
        // tab-separated block uses a different form of the same shortcuts, and those are separate
        // keys.
        temp_table.Add("shift-C:  Shift to center of current mouse location\n", "shift-C:  posun do středu aktuálního umístění myši\n");
        temp_table.Add("PgUp:  Show more of the path\n", "PgUp:  zobrazit více cesty\n");
        temp_table.Add("PgDn:  Show less of the path\n", "PgDn:  zobrazit méně cesty\n");
        temp_table.Add("shift-PgUp:  Show the full path\n", "shift-PgUp:  zobrazit celou cestu\n");
        temp_table.Add("shift-PgDn:  Show only start point of path\n", "shift-PgDn:  zobrazit pouze výchozí bod cesty\n");
        // The value keeps the modifier-and-letter prefix and the final LF. Only the description
        // after the colon is translated.
        temp_table.Add("ctrl-Z: Undo in path editor\n", "ctrl-Z: krok zpět v editoru cesty\n");
        temp_table.Add("ctrl-Y: Redo in path editor\n", "ctrl-Y: znovu v editoru cesty\n");
        // The trailing space in key and value leaves room for a version number appended after this
        // text.
        temp_table.Add("This is NORVELIN TrackViewer, version ", "Toto je NORVELIN TrackViewer, verze ");
        // This key ends with LF and the next one has none. The values follow the same pattern, so
        // the two entries join into the same two-line text in Czech.
        temp_table.Add("It is a 'Contribution' to NORVELIN, and as such\n", "Toto je 'příspěvek' do NORVELIN a jako takový\n");
        temp_table.Add("not an integral part of NORVELIN.", "není součástí NORVELIN.");
        temp_table.Add("Documentation is available", "Dokumentace je dostupná");
        // The arrow character must appear exactly in the key. A request that uses an ASCII
        // substitute would not match.
        temp_table.Add("Right column → OR_Trackviewer", "Pravý sloupec → OR_Trackviewer");
        temp_table.Add("Path metadata", "Metadata cesty");
        temp_table.Add("Path ID", "ID cesty");
        temp_table.Add("Path name", "Název cesty");
        temp_table.Add("Path start", "Začátek cesty");
        temp_table.Add("Path end", "Konec cesty");
        temp_table.Add("Player path", "Trasa hráče");
        // The padding spaces make this key distinct from the plain OK key. The value keeps the
        // same padding, so the caption width stays the same.
        temp_table.Add(" OK ", " OK ");
        // This padded key is separate from the unpadded cancel key and keeps its spaces in the
        // value.
        temp_table.Add(" Cancel ", " Storno ");
        temp_table.Add("(Un)couple Point", "Připojovací/odpoj. bod");
        // The two trailing spaces are part of the key and the value. A request with one space
        // would miss this entry.
        temp_table.Add("Uncouple  ", "Rozpojit  ");
        temp_table.Add("Couple  ", "Spojit  ");
        // This fragment ends in a space in both languages, so a number or time can follow
        // directly.
        temp_table.Add("cars, wait for ", "vozidla, čekající na ");
        temp_table.Add("seconds", "sekund");
        temp_table.Add("Wait Point", "Bod čekání");
        temp_table.Add("Wait time: ", "Doba čekání:");
        temp_table.Add("minutes", "minut");
        temp_table.Add("Openrails advanced shunting options:", "Pokročilé možnosti posunování v Openrails:");
        // The two trailing spaces make this key differ from the shorter wait-until label further
        // down. Both entries are needed.
        temp_table.Add("Wait until:  ", "Čekat dokud:");
        // A lone colon is a key in its own right and maps to itself.
        temp_table.Add(":", ":");
        // The time-format hint is kept as it stands in both languages.
        temp_table.Add("HH:MM", "HH:MM");
        // Key and value end in a space, ready for a count to be appended.
        temp_table.Add("Uncouple: keep ", "Rozpojit: zachovat ");
        // The leading space lets this fragment follow a number directly.
        temp_table.Add(" cars, and wait", " vozů a čekat");
        // The period and trailing space are kept, so the next fragment joins as a new sentence.
        temp_table.Add("seconds. ", "sekund. ");
        temp_table.Add("Keep rear", "Zachovat zadní");
        temp_table.Add("Join and split", "Připojit a rozdělit");
        temp_table.Add("AI train request to pass red signal", "AI vlaku požaduje projet červenou na návěstidle");
        temp_table.Add("Blow horn for", "Zahoukat na");
        temp_table.Add("Wait time code as decimal =", "Kód doby čekání decimálně =");
        // Two digit-only keys of different lengths, five zeros here and four below, are separate
        // entries. Each maps to itself.
        temp_table.Add("00000", "00000");
        temp_table.Add("hexadecimal =", "hexadecimálně =");
        temp_table.Add("0000", "0000");
        temp_table.Add("Charting the path", "Vytvářím schéma trasy");
        // The combined sentence and its two halves below are three independent entries. A lookup
        // of the long text uses only this entry, not the halves.
        temp_table.Add("Save the data of the chart in json format into a .js file.The saved data can then be used to show the chart on an HTML5 canvas.", "Uložit data schématu do souboru .js ve formátu json. Uložená data mohou být později použita pro zobrazení schématu v HTML5 canvasu.");
        temp_table.Add("Save json", "Uložit json");
        // This first half is looked up on its own; it does not need the long combined entry to
        // exist.
        temp_table.Add("Save the data of the chart in json format into a .js file.", "Uložit data schématu do souboru .js ve formátu json.");
        // This is the second half, a separate key from the combined sentence above.
        temp_table.Add("The saved data can then be used to show the chart on an HTML5 canvas.", "Uložená data mohou být později použita pro zobrazení schématu v HTML5 canvasu.");
        temp_table.Add("(Re)load route", "Nahrát trať");
        temp_table.Add("Select install folder", "Vybrat instalační adresář");
        temp_table.Add("Select route", "Vybrat trať");
        temp_table.Add("Search by index", "Hledat podle indexu");
        temp_table.Add("Search trackNode", "Hledat uzel trati");
        temp_table.Add("Search trackNode for roads", "Hledat uzel trati pro silnice");
        temp_table.Add("Search trackItem", "Hledat položku trati");
        temp_table.Add("Search trackItem for roads", "Hledat položku trati pro silnice");
        temp_table.Add("Quit (Q)", "Ukončit");
        temp_table.Add("View", "Zobrazit");
        temp_table.Add("Center around station", "Vycentrovat na stanici");
        temp_table.Add("Center around platform", "Vycentrovat na nástupiště");
        temp_table.Add("Center around siding", "Vycentrovat na vedlejší kolej");
        temp_table.Add("Paths", "Cesty");
        // The function-key hint in parentheses is part of the key and is kept verbatim in the
        // value.
        temp_table.Add("Show path (F11)", "Zobrazit cestu (F11)");
        // The modifier spelled with a space here differs from the hyphenated spelling in a later
        // key. The two are separate entries with separate values.
        temp_table.Add("Show raw path from .pat file (shift F11)", "Zobrazit náhled cesty ze souboru .pat (shift F11)");
        temp_table.Add("Track Coloring", "Barvy tratě");
        temp_table.Add("Color tracks", "Barevné tratě");
        temp_table.Add("Highlight tracks (F10)", "Zvýraznit tratě (F10)");
        temp_table.Add("Additional views", "Další pohledy");
        temp_table.Add("Show inset", "Zobrazit náhled mapy");
        temp_table.Add("Show world tiles", "Zobrazit dlaždice světa");
        temp_table.Add("Show grid lines", "Zobrazit mřížku");
        temp_table.Add("Show scale ruler", "Zobrazit stupnici pravítka");
        temp_table.Add("Show longitude/latitude", "Zobrazit zeměpisnou délku/šířku");
        temp_table.Add("Save current zoom", "Uložit aktuální zoom");
        temp_table.Add("Restore saved zoom", "Načíst uložený zoom");
        // The key in parentheses names the key to press and is left untranslated.
        temp_table.Add("Zoom in (=)", "Přiblížit (=)");
        temp_table.Add("Zoom out (-)", "Oddálit (-)");
        // The lowercase letter in parentheses makes this key differ from the capitalised variant
        // further down. Each gets its own value.
        temp_table.Add("Zoom to tile (z)", "Zoom na dlaždice (z)");
        // The same case rule applies: lowercase and uppercase hint letters are separate keys.
        temp_table.Add("Zoom reset (r)", "Zoom resetovat (r)");
        // The parenthetical note is translated along with the label, because it is prose rather
        // than a key name.
        temp_table.Add("Anti aliasing (needs restart)", "Vyhlazování hran (je nutný restart)");
        temp_table.Add("Track items", "Položky trati");
        temp_table.Add("Show all items", "Zobrazovat všechny položky");
        temp_table.Add("Show no items", "Nezobrazovat žádné položky");
        temp_table.Add("Highlight items (shift-F10)", "Zvýraznit položky (shift-F10)");
        temp_table.Add("Junctions/ends", "Uzly/konce");
        temp_table.Add("Show junctions", "Zobrazit uzly");
        temp_table.Add("Show end nodes", "Zobrazit koncové uzly");
        temp_table.Add("Show crossovers", "Zobrazit křížení");
        temp_table.Add("Sidings", "Vedlejší koleje");
        temp_table.Add("Show siding markers (F9)", "Zobrazit značky vedlejších kolejí (F9)");
        temp_table.Add("Show siding names (shift-F9)", "Zobrazit názvy vedlejších kolejí (shift-F9)");
        temp_table.Add("Platforms", "Nástupiště");
        temp_table.Add("Show platform markers (F8)", "Zobrazit značky nástupišť (F8)");
        temp_table.Add("Show platform names (shift-F8)", "Zobrazit názvy nástupišť (shift-F8)");
        temp_table.Add("Show station names (shift-F8)", "Zobrazit názvy stanic (shift-F8)");
        temp_table.Add("Interactives", "Interaktivní prvky");
        temp_table.Add("Show signals (F7)", "Zobrazit návěstidla (F7)");
        temp_table.Add("Show also other signals", "Zobrazit i ostatní návěstidla");
        temp_table.Add("Show level crossings", "Zobrazit úrovňové přejezdy");
        temp_table.Add("Show hazards", "Zobrazit nebezpečí");
        temp_table.Add("Show fuel/pickups", "Zobrazit místa doplnění paliva/nakládky");
        temp_table.Add("Show sound regions", "Zobrazit zvukové regiony");
        temp_table.Add("Posts", "Značky");
        temp_table.Add("Show speed limits (F5)", "Zobrazit rychlostní limity (F5)");
        // The spaced modifier spelling here differs from the hyphenated one further down, so both
        // entries exist and each needs its own translation.
        temp_table.Add("Show mileposts (shift F5)", "Zobrazit milníky (shift F5)");
        temp_table.Add("Roads", "Silnice");
        temp_table.Add("Draw roads", "Nakreslit silnice");
        temp_table.Add("Show car spawners", "Zobrazit silniční provoz");
        temp_table.Add("Show road crossings", "Zobrazit křižovatky silnic");
        temp_table.Add("Statusbar", "Stavový řádek");
        temp_table.Add("Show vector section info", "Zobrazit informace o vektorové sekci");
        temp_table.Add("Show PAT file info", "Zobrazit informace o PAT souboru");
        temp_table.Add("Show Path info", "Zobrazit informace o cestě");
        temp_table.Add("Show terrain info", "Zobrazit informace o terénu");
        temp_table.Add("Show signal info", "Zobrazit informace o návěstidle");
        temp_table.Add("Preferences", "Nastavení");
        // The lowercase hint letter makes this key differ from the later one with an uppercase
        // letter.
        temp_table.Add("Zooming is centered on mouse (m)", "Zoomování je centrováno na myš (m)");
        // The abbreviation inside the key must be matched exactly, periods included.
        temp_table.Add("Use miles i.s.o. meters", "Použít míle místo metrů");
        temp_table.Add("Select language", "Nastavit jazyk");
        temp_table.Add("Path-Editor", "Editor cest");
        // The equals-sign borders are part of the key and are kept in the value.
        temp_table.Add("==Supporting MSTS paths only==", "==Podpora cest pouze z MSTS==");
        temp_table.Add("Load path", "Načíst trasu");
        temp_table.Add("Show other paths", "Zobrazit ostatní trasy");
        temp_table.Add("Save path", "Uložit cestu");
        temp_table.Add("Save visited stations", "Uložit projeté stanice");
        temp_table.Add("Show chart (in development)", "Zobrazit schéma (ve vývoji)");
        temp_table.Add("Enable editing", "Povolit úpravy");
        temp_table.Add("New path", "Nová trasa");
        temp_table.Add("Edit path metadata", "Upravit metadata trasy");
        temp_table.Add("Reverse path", "Obrátit trasu");
        temp_table.Add("Terrain", "Terén");
        temp_table.Add("Show terrain textures (F6)", "Zobrazit textury terénu (F6)");
        // The modifier and key name in parentheses stay as written in the value.
        temp_table.Add("Show DM terrain textures (ctrl-F6)", "Zobrazit DM textury terénu (ctrl-F6)");
        // Here the value writes the modifier with a plus sign while the key uses a hyphen. Only
        // the key needs the exact spelling for a lookup; the value is display text.
        temp_table.Add("Show patch lines (shift-F6)", "Zobrazit hranice dílů terénu (Shift+F6)");
        temp_table.Add("Shortcuts", "Zkratky");
        temp_table.Add("Documentation", "Dokumentace");
        temp_table.Add("About", "O programu");
        temp_table.Add("Paths to draw", "Cesty k nakreslení");
        temp_table.Add("Clear all", "Vyčistit vše");
        temp_table.Add("Search", "Hledat");
        temp_table.Add("Shows tileX and tileZ of the world location at the mouse pointer", "Zobrazit X dlaždice a Z dlaždice polohy v daném světě na ukazateli myši");
        temp_table.Add("Shows X-coordinate (without tileX) at the mouse pointer", "Zobrazit souřadnici X (bez X dlaždice) na ukazateli myši");
        temp_table.Add("Shows Z-coordinate (without tileZ) at the mouse pointer", "Zobrazit souřadnici Z (bez Z dlaždice) na ukazateli myši");
        temp_table.Add("Trackindex", "Index tratě");
        temp_table.Add("Index in the Track DataBase (.tdb) file", "Index v souboru databáze tratě (.tdb)");
        temp_table.Add("Item", "Položka");
        temp_table.Add("Any other relevant information. Make your choice via Statusbar menu", "Další důležitá informace. Zvolte možnost z menu ze stavové lišty");
        // The leading pipe and spaces let this fragment be appended to a status text; both
        // languages keep them.
        temp_table.Add(" | DIMENSIONS MISSING", " | CHYBÍ ROZMĚRY");
        // Five placeholders keep their order in the value. {3:0.0} keeps its format specifier, so
        // 12.345 shows as 12.3 in both languages, and {4} stays right after the unit with no
        // space.
        temp_table.Add("{0}  [{1}] | {2} cars | {3:0.0} m{4}", "{0}  [{1}] | {2} voz. | {3:0.0} m{4}");
        // The trailing space leaves room for a consist name to follow.
        temp_table.Add("Invalid consist: ", "Neplatný consist: ");
        temp_table.Add("New activity", "Nová aktivita");
        temp_table.Add("The file does not contain a complete activity definition.", "Soubor neobsahuje úplnou definici aktivity.");
        // The leading separator matches the status-line pieces above, and only the word is
        // translated.
        temp_table.Add(" | path: ", " | cesta: ");
        temp_table.Add(" | consist: ", " | souprava: ");
        // This is a file-dialog filter string: label|pattern pairs separated by pipes. The value
        // keeps four fields with the patterns unchanged and translates only the second label.
        temp_table.Add("MSTS/Open Rails Activity (*.act)|*.act|All files (*.*)|*.*", "MSTS/Open Rails Activity (*.act)|*.act|Všechny soubory (*.*)|*.*");
        // Ending in two LFs leaves a blank line before whatever follows, in both languages.
        temp_table.Add("The activity belongs to a different route.\n\n", "Aktivita patří do jiné tratě.\n\n");
        // The trailing space separates the label from an appended route identifier.
        temp_table.Add("Activity RouteID: ", "RouteID aktivity: ");
        temp_table.Add("Current RouteID: ", "Aktuální RouteID: ");
        // The double LF at the end matches the other error openers, so detail text follows after a
        // blank line.
        temp_table.Add("Could not open the activity.\n\n", "Aktivitu se nepodařilo otevřít.\n\n");
        // This key ends in LF and the next has none, so the two join as two lines.
        temp_table.Add("The consist can currently be changed only for a new activity created by this editor.\n", "Soupravu nyní měníme jen u nové aktivity vytvořené tímto editorem.\n");
        temp_table.Add("For a loaded existing activity, its original .srv is not changed yet.", "U načtené existující aktivity zatím její původní .srv neměníme.");
        // The doubled backslash is a C# escape for a single backslash. The stored key holds one
        // backslash, and a lookup must match that.
        temp_table.Add("No usable consist was found in the TRAINS\\CONSISTS folder.", "Ve složce TRAINS\\CONSISTS nebyla nalezena žádná použitelná souprava.");
        temp_table.Add("You are currently editing an AI path. Its settings are in the Traffic window.", "Právě upravujete trasu AI vlaku. Její nastavení najdete v okně AI provoz.");
        temp_table.Add("Activity Editor - Traffic", "Editor aktivit - AI provoz");
        temp_table.Add("First place the path start point and create the path on the map.", "Nejprve umístěte výchozí bod trasy a vytvořte trasu v mapě.");
        temp_table.Add("Activity Editor - path", "Editor aktivit - cesta");
        temp_table.Add("First finish the path and place its end point.", "Nejprve dokončete trasu a umístěte její koncový bod.");
        temp_table.Add("The path contains broken or invalid nodes. Repair it first.", "Trasa obsahuje poškozené nebo neplatné uzly. Nejdříve ji opravte.");
        // The identifier label inside the sentence is kept untranslated in the value.
        temp_table.Add("Enter the Path ID. The Path ID is also the name of the new .pat file.", "Zadejte Path ID. Path ID je zároveň název nového .pat souboru.");
        temp_table.Add("The Path ID contains a character that cannot be used in a file name.", "Path ID obsahuje znak, který nelze použít v názvu souboru.");
        // This key ends in LF so that a file path can follow on its own line. The value keeps the
        // LF.
        temp_table.Add("This path file already exists:\n", "Soubor této trasy už existuje:\n");
        // This piece starts with two LFs and is meant to follow a path. Both languages keep that
        // leading blank line.
        temp_table.Add("\n\nChoose a different Path ID so the new activity does not overwrite another .pat file.", "\n\nZvolte jiné Path ID, aby nová aktivita nepřepsala cizí .pat.");
        temp_table.Add("Enter the Player Service name. This name will be used as the .srv file name.", "Zadejte název Player Service. Tento název bude použit jako název .srv souboru.");
        temp_table.Add("Activity Editor - service", "Editor aktivit - služba");
        temp_table.Add("The Player Service name contains a character that cannot be used in a file name.", "Název Player Service obsahuje znak, který nelze použít v názvu souboru.");
        // This is the same path-then-advice pattern as above: the trailing LF lets a file name
        // follow.
        temp_table.Add("This Player Service file already exists:\n", "Soubor tohoto Player Service už existuje:\n");
        // The leading double LF in both key and value puts the advice on its own paragraph after
        // the file name.
        temp_table.Add("\n\nChoose a different name so the new activity does not overwrite another .srv file.", "\n\nZvolte jiný název, aby nová aktivita nepřepsala cizí .srv.");
        temp_table.Add("Confirm the path metadata with OK first.", "Nejdříve potvrďte metadata cesty tlačítkem OK.");
        temp_table.Add("Complete a valid player path first.", "Nejprve dokončete platnou hráčskou trasu.");
        // This key ends with two LFs and differs from the plain sentence further down only by
        // them. Both are separate entries.
        temp_table.Add("No platform was found on the created path.\n\n", "Na vytvořené trase nebylo nalezeno žádné nástupiště.\n\n");
        temp_table.Add("Check that the path actually runs through platforms in the TDB.", "Zkontrolujte, zda trasa skutečně vede přes platformy v TDB.");
        temp_table.Add("Activity Editor - stops", "Editor aktivit - zastávky");
        // Both embedded LF pairs are kept, so the message keeps its blank line between the two
        // sentences.
        temp_table.Add("The player path, service and timetable are ready.\n\nYou can now save the .act activity.", "Trasa hráče, služba a jízdní řád jsou připravené.\n\nNyní můžete uložit aktivitu .act.");
        temp_table.Add("Select the player consist first.", "Nejdříve vyberte hráčskou soupravu.");
        temp_table.Add("The path does not have a start point yet.", "Trasa zatím nemá ani počáteční bod.");
        temp_table.Add("Activity Editor - player path", "Editor aktivit - trasa hráče");
        temp_table.Add("The player path must have an end point before it can be saved.", "Trasa hráče musí mít před uložením definovaný koncový bod.");
        temp_table.Add("The player path contains broken or invalid nodes. Repair it first.", "Trasa hráče obsahuje poškozené nebo neplatné uzly. Nejdříve ji opravte.");
        // The leading LF begins a new line before the label, and the trailing space leaves room
        // for the name.
        temp_table.Add("\nPlayer service: ", "\nService hráče: ");
        // The trailing LF lets the saved path follow on its own line.
        temp_table.Add("The player path was saved:\n", "Trasa hráče byla uložena:\n");
        // The trailing space is kept so that the service name joins directly.
        temp_table.Add("Player Service already exists: ", "Player Service už existuje: ");
        temp_table.Add("Restricted speed zones can currently be edited only in a new activity created by this editor.", "Pomalé jízdy zatím upravujeme u nové aktivity vytvořené tímto editorem.");
        temp_table.Add("Activity Editor - restricted speed zones", "Editor aktivit - pomalé jízdy");
        temp_table.Add("Click closer to the railway track.", "Klikněte blíž k železniční koleji.");
        temp_table.Add("Activity Editor - restricted speed zone", "Editor aktivit - pomalá jízda");
        temp_table.Add("Could not determine the position on the track.", "Pozici na koleji se nepodařilo určit.");
        temp_table.Add("A wait point can be inserted only into the currently open and editable player or AI path.", "Čekací bod lze vložit pouze do právě otevřené a editovatelné trasy hráče nebo AI vlaku.");
        temp_table.Add("Activity Editor - wait points", "Editor aktivit - čekací body");
        temp_table.Add("Click directly on an already created section of the path currently being edited.", "Klikněte přímo na již vytvořenou část aktuálně editované trasy.");
        temp_table.Add("Static consists can be edited only after the player part of the activity is complete.", "Statické soupravy lze upravovat až po dokončení hráčské části aktivity.");
        temp_table.Add("Activity Editor - static consists", "Editor aktivit - statické soupravy");
        temp_table.Add("Activity Editor - static consist", "Editor aktivit - statická souprava");
        temp_table.Add("Traffic can be added only after the player path, service and timetable have been completed and saved.", "AI provoz lze přidávat až po dokončení a uložení trasy hráče, služby a jízdního řádu.");
        temp_table.Add("Traffic ID", "Traffic ID");
        temp_table.Add("The Traffic file already exists:\n", "Traffic soubor už existuje:\n");
        temp_table.Add("\n\nChoose a different Traffic ID so the editor does not overwrite another .trf file.", "\n\nZvolte jiné Traffic ID, aby editor nepřepsal cizí .trf.");
        // The value replaces the straight single quotes around the menu caption with Czech-style
        // quotation marks. Only the key must keep the exact ASCII quotes.
        temp_table.Add("The AI train is ready for path creation.\n\nDraw the path on the map just like the player path. Once it has both a start and an end point, choose 'Finish AI path and timetable...' in Activity Editor.", "AI vlak je připravený k vytvoření trasy.\n\nV mapě nakreslete jeho trasu stejně jako trasu hráče. Jakmile má počáteční i koncový bod, zvolte „Dokončit AI trasu a jízdní řád…“.");
        temp_table.Add("Could not load the AI train consist: ", "Soupravu AI vlaku se nepodařilo načíst: ");
        temp_table.Add("The original AI path was not found. The editor will create a new empty path.", "Původní AI cesta nebyla nalezena. Editor vytvoří novou prázdnou trasu.");
        temp_table.Add("Edit the AI path on the map. Then choose 'Finish AI path and timetable...'.", "V mapě upravte trasu AI vlaku. Po dokončení zvolte „Dokončit AI trasu a jízdní řád…“.");
        temp_table.Add("Service ID (.srv)", "Service ID (.srv)");
        temp_table.Add("Path ID (.pat)", "Path ID (.pat)");
        temp_table.Add("The AI Service ID must not be the same as the Player Service ID.", "AI Service ID nesmí být stejné jako Player Service ID.");
        temp_table.Add("The AI Path ID must not be the same as the player path.", "AI Path ID nesmí být stejné jako hráčská cesta.");
        // The key ends with an opening apostrophe, and the value too, so the identifier and the
        // closing quote come from separate pieces joined afterwards.
        temp_table.Add("Traffic already contains AI Service ID '", "Traffic už obsahuje AI Service ID '");
        // This is the same open-quote ending as the line above, for a path identifier.
        temp_table.Add("Traffic already contains AI Path ID '", "Traffic už obsahuje AI Path ID '");
        temp_table.Add("The service file already exists:\n", "Service soubor už existuje:\n");
        // The leading double LF places this advice after a blank line when it is joined to the
        // message before it.
        temp_table.Add("\n\nChoose a different Service ID.", "\n\nZvolte jiné Service ID.");
        temp_table.Add("The path file already exists:\n", "Path soubor už existuje:\n");
        temp_table.Add("\n\nChoose a different Path ID.", "\n\nZvolte jiné Path ID.");
        // The trailing space lets a field name follow directly.
        temp_table.Add("Fill in ", "Vyplňte ");
        // The leading space lets this piece follow a field name.
        temp_table.Add(" contains a character that cannot be used in a file name.", " obsahuje znak, který nelze použít v názvu souboru.");
        temp_table.Add("The AI path does not have a start point yet.", "AI trasa zatím nemá počáteční bod.");
        temp_table.Add("The AI path must have an end point.", "AI trasa musí mít koncový bod.");
        temp_table.Add("The AI path contains broken or invalid nodes. Repair it first.", "AI trasa obsahuje poškozené nebo neplatné uzly. Nejdříve ji opravte.");
        // The key runs across an LF pair and ends with a label and a space, so a service name can
        // be appended. The value keeps the same shape.
        temp_table.Add("The AI train was saved to Traffic.\n\nService: ", "AI vlak byl uložen do AI provozu.\n\nSlužba: ");
        // The leading LF starts a new line before the stops label.
        temp_table.Add("\nStops: ", "\nZastávky: ");
        // The leading double LF separates this note from the preceding list.
        temp_table.Add("\n\nThe editor has returned to the player path. Remember to save the .act activity afterwards.", "\n\nEditor se vrátil na trasu hráče. Pro zápis změn do aktivity uložte soubor .act.");
        temp_table.Add("Could not save the AI train.\n\n", "AI vlak se nepodařilo uložit.\n\n");
        temp_table.Add("Discard the unfinished AI path edit?", "Zahodit rozpracovanou úpravu AI trasy?");
        temp_table.Add("Could not update the Traffic file.\n\n", "Traffic soubor se nepodařilo aktualizovat.\n\n");
        temp_table.Add("Traffic file already exists: ", "Traffic soubor už existuje: ");
        // This filter has a single label|pattern pair. The label is translated and the pattern is
        // left unchanged.
        temp_table.Add("MSTS/Open Rails Activity (*.act)|*.act", "MSTS/Open Rails aktivita (*.act)|*.act");
        temp_table.Add("The new activity cannot be saved as .act yet.\n\n", "Novou aktivitu ještě nelze uložit jako .act.\n\n");
        // This is the first of three pieces of one message. It ends with a comma and a space so
        // that the second piece continues the sentence.
        temp_table.Add("First complete the Player path and confirm the path metadata. Then select the stops, ", "Nejdříve dokončete Player path a potvrďte metadata cesty. Potom vyberte zastávky, ");
        // The second piece ends with two LFs, leaving a blank line before the third.
        temp_table.Add("fill in the timetable and passenger counts. Activity Editor will then create its own .pat and .srv files.\n\n", "vyplňte jízdní řád a počet cestujících. Activity Editor následně vytvoří vlastní .pat a .srv.\n\n");
        // The third piece closes the message and has no trailing break.
        temp_table.Add("Only then can the complete .act file be saved.", "Teprve potom lze uložit kompletní .act.");
        temp_table.Add("The activity was saved:\n", "Aktivita byla uložena:\n");
        temp_table.Add("Could not save the activity.\n\n", "Aktivitu se nepodařilo uložit.\n\n");
        temp_table.Add("The new activity has not been saved yet.\n\nDo you want to discard this unfinished activity?", "Nová aktivita ještě nebyla uložena.\n\nChcete tuto rozpracovanou aktivitu zahodit?");
        temp_table.Add("The activity has been changed. Do you want to save the changes before continuing?", "Aktivita byla změněna. Chcete změny před pokračováním uložit?");
        temp_table.Add("The AI path is unfinished and has not been completed. Do you want to discard it?", "AI trasa je rozpracovaná a nebyla dokončena. Chcete ji zahodit?");
        temp_table.Add("The player path has been changed. Do you want to save it before continuing?", "Trasa hráče byla změněna. Chcete ji před pokračováním uložit?");
        temp_table.Add("Load a route first.", "Nejdříve načtěte trať.");
        // The trailing LF lets the path that failed to load appear on the next line.
        temp_table.Add("Player Service refers to a path that could not be loaded:\n", "Player Service odkazuje na cestu, kterou se nepodařilo načíst:\n");
        temp_table.Add("Activity Editor - path metadata", "Editor aktivit - metadata cesty");
        // The trailing space joins this sentence to the following OK note.
        temp_table.Add("Enter the Path ID and then create the path directly on the map. This window may remain open. ", "Zadejte Path ID a potom vytvořte trasu přímo v mapě. Toto okno může zůstat otevřené. ");
        temp_table.Add("OK can be completed only after both the start and end points have been placed.", "OK bude možné dokončit až po umístění výchozího i koncového bodu.");
        temp_table.Add("Path ID:", "ID cesty:");
        temp_table.Add("Path name:", "Název cesty:");
        temp_table.Add("Service ID (.srv):", "ID služby (.srv):");
        temp_table.Add("Start name:", "Název startu:");
        temp_table.Add("End name:", "Název cíle:");
        temp_table.Add("Close", "Zavřít");
        temp_table.Add("New activity - basic information", "Nová aktivita - základní údaje");
        temp_table.Add("Activity properties", "Vlastnosti aktivity");
        temp_table.Add("Name:", "Název:");
        temp_table.Add("Description:", "Popis:");
        temp_table.Add("Briefing:", "Briefing:");
        temp_table.Add("Player files:", "Soubory hráče:");
        // The time-format hint inside the label is identical in both languages, so the value
        // equals the key.
        temp_table.Add("Start (HH:MM:SS):", "Start (HH:MM:SS):");
        temp_table.Add("Duration (HH:MM):", "Délka (HH:MM):");
        temp_table.Add("Spring", "Jaro");
        temp_table.Add("Summer", "Léto");
        temp_table.Add("Autumn", "Podzim");
        temp_table.Add("Winter", "Zima");
        temp_table.Add("Season:", "Roční období:");
        // One key has exactly one value, so this word always comes back with its weather sense. A
        // different sense needs a different key, as the clear-selection key further down does.
        temp_table.Add("Clear", "Jasno");
        temp_table.Add("Snow", "Sníh");
        temp_table.Add("Rain", "Déšť");
        temp_table.Add("Weather:", "Počasí:");
        // The difficulty levels are single-word keys, so any other use of these words also gets
        // these forms.
        temp_table.Add("Easy", "Lehká");
        temp_table.Add("Medium", "Střední");
        temp_table.Add("Hard", "Těžká");
        temp_table.Add("Difficulty:", "Obtížnost:");
        // The unit in parentheses is kept unchanged in the value.
        temp_table.Add("Starting speed (m/s):", "Počáteční rychlost (m/s):");
        temp_table.Add("After confirming the basic information, select an existing .con consist, enter a Path ID and create the path. After completing the path, select the stops and set arrivals, departures and passenger counts. Activity Editor will then create its own .pat, .srv and .act files.", "Po potvrzení základních údajů vyberete existující soupravu .con, zadáte Path ID a vytvoříte trasu. Po dokončení trasy vyberete zastávky, nastavíte příjezdy, odjezdy a počet cestujících. Activity Editor pak vytvoří vlastní .pat, .srv a .act.");
        temp_table.Add("For an existing activity, its Player Service, timetable, traffic, events and other Tr_Activity_File content are preserved.", "U existující aktivity zůstává její Player Service, jízdní řád, traffic, eventy a další obsah Tr_Activity_File zachován.");
        // The trailing LF lets the path line follow on its own line.
        temp_table.Add("Service: new (created when the new Player path is saved)\n", "Service: nový (vytvoří se při uložení nové Player path)\n");
        // The trailing space leaves room for a path name.
        temp_table.Add("Path: ", "Cesta: ");
        temp_table.Add("new - not saved yet", "nová - zatím neuložená");
        temp_table.Add("Consist: ", "Souprava: ");
        temp_table.Add("will be selected in the next step", "bude vybrána v dalším kroku");
        temp_table.Add("Service: ", "Service: ");
        // The parentheses are part of the key. A bare word without them is a different key.
        temp_table.Add("(none)", "(není)");
        temp_table.Add("Enter the activity name.", "Zadejte název aktivity.");
        temp_table.Add("The start time must be in HH:MM:SS format.", "Čas začátku musí být ve formátu HH:MM:SS.");
        temp_table.Add("The duration must be in HH:MM format.", "Délka musí být ve formátu HH:MM.");
        // The unit stays in the value, so the limit reads the same in both languages.
        temp_table.Add("The starting speed must be a non-negative whole number in m/s.", "Počáteční rychlost musí být nezáporné celé číslo v m/s.");
        // First half of a two-piece instruction. The trailing comma and space let the next piece
        // continue the sentence.
        temp_table.Add("A restricted speed zone is saved only in the .act file. Set the speed and warning distance, ", "Pomalá jízda se ukládá pouze do .act. Nastavte rychlost a vzdálenost předvěsti, ");
        // Second half of the instruction above. It has no leading space, because the first piece
        // already ends with one.
        temp_table.Add("click Add from map, then mark the start and end of the restriction on the map.", "klikněte na Přidat z mapy a potom v mapě označte začátek a konec omezení.");
        temp_table.Add("Start", "Začátek");
        temp_table.Add("Warning", "Předvěst");
        temp_table.Add("Signs", "Značky");
        // The unit label in parentheses is left as it is.
        temp_table.Add("Speed (km/h):", "Rychlost (km/h):");
        temp_table.Add("Warning distance (m):", "Předvěst (m):");
        temp_table.Add("Signs:", "Značky:");
        temp_table.Add("Ready.", "Připraveno.");
        temp_table.Add("Save values", "Uložit hodnoty");
        temp_table.Add("Add from map", "Přidat z mapy");
        // The uppercase word marks emphasis and stays uppercase in the value.
        temp_table.Add("Click the START of the restricted speed zone on the map (right button = cancel).", "Klikněte v mapě na ZAČÁTEK pomalé jízdy (pravé tlačítko = zrušit).");
        temp_table.Add("Start saved. Click the END of the restricted speed zone on the map (right button = cancel).", "Začátek uložen. Klikněte v mapě na KONEC pomalé jízdy (pravé tlačítko = zrušit).");
        temp_table.Add("Static consist", "Statická souprava");
        temp_table.Add("reversed", "obráceně");
        temp_table.Add("forward", "vpřed");
        // The value keeps all four placeholders in order, so the same arguments fill either text.
        temp_table.Add("ID {0} | {1} | {2} cars | {3}", "ID {0} | {1} | {2} voz. | {3}");
        // The trailing space joins this sentence to the following one.
        temp_table.Add("A static consist is saved directly in the .act file. Click Add consist, select an existing .con, then click the track on the map where it should stand. ", "Statická souprava se ukládá přímo do .act. Klikněte na Přidat soupravu, vyberte existující .con a potom klikněte v mapě na kolej, kde má stát. ");
        temp_table.Add("The consist can later be moved, reversed or removed.", "Soupravu lze později přemístit, obrátit nebo odstranit.");
        temp_table.Add("Add consist...", "Přidat soupravu...");
        temp_table.Add("Move on map", "Přemístit v mapě");
        temp_table.Add("Reverse direction", "Obrátit směr");
        // This fragment ends with an opening apostrophe. The name and the closing fragment two
        // lines below follow it.
        temp_table.Add("Remove static consist '", "Odstranit statickou soupravu '");
        // The closing quote and question mark form their own key, shared by any prompt that ends
        // this way.
        temp_table.Add("'?", "'?");
        temp_table.Add("Move the mouse over the track; the consist will move along it. Left-click to confirm the position, right-click to cancel.", "Pohybujte myší nad kolejí; souprava se po ní posouvá. Levým tlačítkem polohu potvrďte, pravým zrušte.");
        temp_table.Add("Click the track on the map where the static consist should stand (right button = cancel).", "Klikněte v mapě na kolej, kde má statická souprava stát (pravé tlačítko = zrušit).");
        temp_table.Add("(unnamed station)", "(bez názvu stanice)");
        temp_table.Add("Activity Editor - stops on path", "Editor aktivit - zastávky na trase");
        // The whole two-sentence text is one key, so it must be requested as a unit.
        temp_table.Add("Select the platforms where the player train should stop. The list follows the travel order on the newly created path.", "Zaškrtněte nástupiště, na kterých má hráčský vlak zastavit. Seznam je v pořadí jízdy po právě vytvořené trase.");
        temp_table.Add("Timetable...", "Jízdní řád...");
        temp_table.Add("Select all", "Vybrat vše");
        temp_table.Add("Clear selection", "Zrušit výběr");
        temp_table.Add("No platform was found on the created path.", "Na vytvořené trase nebylo nalezeno žádné nástupiště.");
        temp_table.Add("Select at least one stop.", "Vyberte alespoň jednu zastávku.");
        temp_table.Add("Activity Editor - player timetable", "Editor aktivit - jízdní řád hráče");
        // Long help paragraphs are single keys like short labels, and they are matched exactly
        // over their full length.
        temp_table.Add("On first opening, times are set to the activity start time. Arrival at the first stop is fixed only when the player path starts at that platform; otherwise the arrival can be edited. The Passengers column is saved to the .act file for the specific platform.", "Časy jsou při prvním otevření nastaveny na čas startu aktivity. Příjezd v první zastávce je pevně svázán se startem aktivity pouze tehdy, když cesta hráče začíná u tohoto nástupiště; jinak lze příjezd změnit. Sloupec Cestující se uloží do .act pro konkrétní nástupiště.");
        temp_table.Add("Station / platform", "Stanice / nástupiště");
        temp_table.Add("Arrival", "Příjezd");
        temp_table.Add("Passengers", "Cestující");
        // This is the lead-in of an error built from pieces. The trailing space lets the stop name
        // follow.
        temp_table.Add("Invalid arrival time at stop ", "Neplatný čas příjezdu u zastávky ");
        // The leading period closes the sentence that precedes it.
        temp_table.Add(". Use HH:MM:SS.", ". Použijte HH:MM:SS.");
        temp_table.Add("Invalid departure time at stop ", "Neplatný čas odjezdu u zastávky ");
        temp_table.Add("Passenger count at stop ", "Počet cestujících u zastávky ");
        // The leading space lets this ending follow a stop name or number.
        temp_table.Add(" must be a non-negative whole number.", " musí být nezáporné celé číslo.");
        temp_table.Add("Departure at stop ", "Odjezd u zastávky ");
        // This is another ending fragment with a leading space, paired with the departure lead-in
        // above it.
        temp_table.Add(" must not be earlier than arrival.", " nesmí být dříve než příjezd.");
        temp_table.Add("Arrival at stop ", "Příjezd do zastávky ");
        // The leading space joins this ending to the arrival lead-in just above.
        temp_table.Add(" must not be earlier than departure from the previous stop.", " nesmí být dříve než odjezd z předchozí zastávky.");
        // All five placeholders stay in order. The count in {4} is followed by an abbreviation, so
        // this text has no plural forms.
        temp_table.Add("{0} | {1} | {2} | {3} | {4} stops", "{0} | {1} | {2} | {3} | {4} zast.");
        temp_table.Add("(no service)", "(bez service)");
        temp_table.Add("(no path)", "(bez path)");
        temp_table.Add("(no consist)", "(bez soupravy)");
        temp_table.Add("Activity Editor - AI train", "Editor aktivit - AI vlak");
        // The single quotes around the menu caption in the key become Czech quotation marks in the
        // value.
        temp_table.Add("Set the AI service and its path. After confirmation you will return to the map, where you can draw the path just like the player path. Then use 'Finish AI path and timetable'.", "Nastavte AI službu a její cestu. Po potvrzení se vrátíte do mapy, kde trasu nakreslíte stejně jako trasu hráče. Poté zvolte „Dokončit AI trasu a jízdní řád…“.");
        temp_table.Add("AI service name:", "Název AI služby:");
        temp_table.Add("Path ID (.pat):", "ID cesty (.pat):");
        temp_table.Add("AI train start:", "Start AI vlaku:");
        temp_table.Add("Enter the start time as HH:MM:SS.", "Čas startu zadejte jako HH:MM:SS.");
        temp_table.Add("Activity Editor - AI train stops", "Editor aktivit - zastávky AI vlaku");
        temp_table.Add("Select the platforms where the AI train should stop. If the train should only pass through, use 'No stops'.", "Vyberte nástupiště, na kterých má AI vlak zastavit. Pokud má pouze projet, zvolte „Bez zastavení“.");
        temp_table.Add("No stops", "Bez zastavení");
        temp_table.Add("No platform was found on the created path. The AI train can be saved as a non-stop train.", "Na vytvořené trase nebylo nalezeno žádné nástupiště. AI vlak lze uložit jako průjezdný vlak bez zastavení.");
        temp_table.Add("Select at least one stop, or use 'No stops'.", "Vyberte alespoň jednu zastávku, nebo použijte 'Bez zastavení'.");
        temp_table.Add("Activity Editor - AI train timetable", "Editor aktivit - jízdní řád AI vlaku");
        // The trailing space leaves room for a time. The value rewrites the lead-in as a label
        // with a colon.
        temp_table.Add("AI train start is ", "Start AI vlaku: ");
        temp_table.Add(". Stop times must follow the travel order and must not be earlier than the service start.", ". Časy zastávek musí odpovídat pořadí jízdy a nesmí být dříve než start služby. Ve sloupci Cestující zadejte počet čekajících cestujících pro dané nástupiště.");
        temp_table.Add("Arrival must not be earlier than the AI train start.", "Příjezd nesmí být dříve než start AI vlaku.");
        temp_table.Add("Activity Editor - AI traffic", "Editor aktivit - AI provoz");
        temp_table.Add("Each AI train has its own .srv and .pat. All AI services in this activity are written to one .trf file and also to Traffic_Definition in the .act file.", "Každý AI vlak má vlastní .srv a .pat. Všechny AI služby této aktivity se zapisují do jednoho .trf a zároveň do Traffic_Definition v .act.");
        temp_table.Add("Traffic ID (.trf):", "ID provozu (.trf):");
        temp_table.Add("Apply", "Použít");
        temp_table.Add("Add AI train...", "Přidat AI vlak...");
        temp_table.Add("Edit AI train...", "Upravit AI vlak...");
        temp_table.Add("Traffic ID is set to: ", "ID provozu je nastaveno na: ");
        temp_table.Add("Remove AI train '", "Odstranit AI vlak '");
        // This fragment opens with the closing quote and question mark, then two LFs and the
        // explanation. It follows the remove-train lead-in above.
        temp_table.Add("'?\n\nThe editor will remove its Traffic entry and also its own .srv and .pat files.", "'?\n\nEditor odstraní jeho záznam z Trafficu a také jeho vlastní .srv a .pat soubor.");
        temp_table.Add("Activity Editor - select consist", "Editor aktivit - vybrat soupravu");
        temp_table.Add("Select", "Vybrat");
        temp_table.Add("Search:", "Hledat:");
        temp_table.Add("Select a consist.", "Vyberte soupravu.");
        // {2:0.00} keeps two decimals, so 23.456 formats as 23.46. {3} follows the unit directly,
        // so any suffix passed in carries its own leading text.
        temp_table.Add("File: {0}.con   |   vehicles: {1}   |   length from Wagon(Size): {2:0.00} m{3}", "Soubor: {0}.con   |   vozidel: {1}   |   délka podle Wagon(Size): {2:0.00} m{3}");
        // The leading LF puts the warning under the line it is appended to.
        temp_table.Add("\nWarning: the Size dimensions could not be loaded for at least one vehicle, so the preview will be incomplete.", "\nPozor: nejméně u jednoho vozidla se nepodařilo načíst rozměry Size; náhled proto nebude úplný.");
        // The key ends in two LFs, so the explanation that follows starts after a blank line.
        temp_table.Add("Wagon(Size) could not be loaded for at least one vehicle.\n\n", "U nejméně jednoho vozidla se nepodařilo načíst Wagon(Size).\n\n");
        // The trailing space joins this sentence to the next fragment.
        temp_table.Add("The train position preview requires the actual dimensions of all vehicles, so this consist cannot be used yet. ", "Pro náhled polohy vlaku potřebujeme skutečné rozměry všech vozidel, proto tuto soupravu zatím nelze použít. ");
        temp_table.Add("Check the consist .eng/.wag files.", "Zkontrolujte .eng/.wag soubory soupravy.");
        temp_table.Add("Activity Editor v1 does not yet edit compressed MSTS .act files. Save the activity as an uncompressed text .act file first.", "Komprimované MSTS .act soubory zatím Activity Editor v1 neupravuje. Uložte aktivitu nejprve jako nekomprimovaný textový .act.");
        temp_table.Add("The file does not appear to be a text MSTS/Open Rails STF file.", "Soubor nevypadá jako textový MSTS/Open Rails STF soubor.");
        temp_table.Add("Traffic ID is empty.", "Traffic ID není vyplněn.");
        temp_table.Add("The Tr_Activity_File block was not found in the activity.", "V aktivitě nebyl nalezen blok Tr_Activity_File.");
        temp_table.Add("The following block was not found in the activity: ", "V aktivitě nebyl nalezen blok ");
        temp_table.Add("The Tr_Activity_Header block was not found in the activity.", "V aktivitě nebyl nalezen blok Tr_Activity_Header.");
        temp_table.Add("Unterminated block ", "Neukončený blok ");
        temp_table.Add("No consist is selected.", "Není vybrána souprava.");
        temp_table.Add("The player path has not been created.", "Není vytvořena hráčská cesta.");
        temp_table.Add("No AI consist is selected.", "Není vybrána AI souprava.");
        temp_table.Add("The AI path has not been created.", "Není vytvořena AI cesta.");
        temp_table.Add("Wait for a set time", "Čekat zadaný čas");
        // The help text is one key and is looked up whole. Its value explains the same rule in
        // Czech.
        temp_table.Add("Classic wait point. When the train reaches the point, it stops and waits for the specified number of minutes and seconds. The value is stored directly as seconds in the .pat file.", "Klasický čekací bod. Vlak po dosažení bodu zastaví a čeká zadaný počet minut a sekund. Hodnota je uložena přímo jako počet sekund v .pat.");
        temp_table.Add("Wait until a specific time", "Čekat do konkrétního času");
        temp_table.Add("Open Rails waits until the specified HH:MM time. Internally, code 3HHMM is used. For AI this is useful, for example, for an exact departure from a point on the path.", "Open Rails čeká do zadaného času HH:MM. Interně se používá kód 3HHMM. U AI je to vhodné například pro přesný odjezd z místa na trase.");
        temp_table.Add("Uncouple cars - keep the front part", "Odpojit vozy – ponechat přední část");
        temp_table.Add("After stopping, the train is split. The specified number of vehicles from the front of the train in the current direction of travel remain coupled (locomotives are counted). The uncoupled part becomes a static consist. Code 4NNSS.", "Po zastavení se souprava rozdělí. Zůstane připojen zadaný počet vozů od čela vlaku v aktuálním směru jízdy (lokomotivy se započítávají). Odpojená část se stane statickou soupravou. Kód 4NNSS.");
        temp_table.Add("Uncouple cars - keep the rear part", "Odpojit vozy – ponechat zadní část");
        temp_table.Add("After stopping, the train is split and the specified number of vehicles from the rear end in the current direction of travel remain coupled. Locomotives are counted. Code 5NNSS.", "Po zastavení se souprava rozdělí a zůstane připojen zadaný počet vozů od zadního konce v aktuálním směru jízdy. Lokomotivy se započítávají. Kód 5NNSS.");
        temp_table.Add("Join another train / Join & split", "Spojit s jiným vlakem / Join & split");
        temp_table.Add("Code 60001. OR treats the point as an unconditional join with a nearby train. It is used for joining and splitting trains in activities.", "Kód 60001. OR vyhodnotí bod jako bezpodmínečné spojení s blízkým vlakem. Používá se pro spojování a rozdělování vlaků v aktivitách.");
        temp_table.Add("Number of cars to attach / leave", "Počet vozů pro připojení / zanechání");
        temp_table.Add("Special OpenRails Evolution function (49900-49999). Sets the number of cars to leave or take over during the following joining operation between live trains. A value of 0 means all possible cars except the locomotive.", "Speciální funkce OpenRails Evolution (49900–49999). Nastaví počet vozů, které se mají při následné operaci spojení mezi živými vlaky zanechat nebo převzít. Hodnota 0 znamená všechny možné vozy mimo lokomotivu.");
        temp_table.Add("AI has priority over player", "AI má přednost před hráčem");
        temp_table.Add("Special OpenRails Evolution point, code 40000. When reached, it gives AI traffic priority over the player train when setting the route. Intended for an AI train.", "Speciální bod OpenRails Evolution, kód 40000. Po jeho dosažení nastaví AI provozu prioritu před vlakem hráče při stavění cesty. Určeno pro AI vlak.");
        temp_table.Add("AI without power - allow pushing", "AI bez napětí – nechat se tlačit");
        temp_table.Add("Special OpenRails Evolution point, code 40001. At this point the AI switches to an unpowered state; the runtime uses this function for a power outage and a situation where the AI is pushed by the player. Intended for AI.", "Speciální bod OpenRails Evolution, kód 40001. AI v místě bodu přejde do stavu bez napětí; runtime tuto funkci používá pro napěťovou výluku a situaci, kdy se AI nechá tlačit hráčem. Určeno pro AI.");
        temp_table.Add("Stop before the normal station stopping point", "Zastavit před běžným místem ve stanici");
        temp_table.Add("Special OpenRails Evolution point (49001-49899). Moves the AI stopping position in the station by the specified number of metres before the standard stopping point. Range 1-899 m.", "Speciální bod OpenRails Evolution (49001–49899). Posune místo zastavení AI ve stanici o zadaný počet metrů před standardní zastavovací bod. Rozsah 1–899 m.");
        temp_table.Add("Stop after the normal station stopping point", "Zastavit za běžným místem ve stanici");
        temp_table.Add("Special OpenRails Evolution point (59001-59899). Moves the AI stopping position in the station by the specified number of metres after the standard stopping point. Range 1-899 m.", "Speciální bod OpenRails Evolution (59001–59899). Posune místo zastavení AI ve stanici o zadaný počet metrů za standardní zastavovací bod. Rozsah 1–899 m.");
        temp_table.Add("Request permission to pass a signal at Stop", "Požádat o projetí návěstidla Stůj");
        temp_table.Add("Code 60002. When the AI reaches this point, it asks OR for permission to pass the next signal at Stop. The runtime then handles the permission and a short wait.", "Kód 60002. AI po dosažení bodu požádá OR o povolení projet následující návěstidlo v poloze Stůj. Runtime následně zpracuje povolení a krátké vyčkání.");
        temp_table.Add("Sound horn for 1-10 seconds", "Zahoukat 1–10 sekund");
        temp_table.Add("Codes 60011-60020. At this point the AI uses the horn for the specified duration. For 1 s, OpenRails Evolution autopilot uses a short whistle; a longer value means horn sounding.", "Kódy 60011–60020. AI v tomto místě použije houkačku po zadanou dobu. Pro 1 s používá OpenRails Evolution v autopilotu krátké písknutí, delší hodnota znamená houkání.");
        temp_table.Add("US horn sequence", "Americká houkací sekvence");
        temp_table.Add("Code 60021. OR starts the predefined US horn sequence.", "Kód 60021. OR spustí předdefinovanou americkou sekvenci houkačky.");
        temp_table.Add("Wait point", "Čekací bod");
        temp_table.Add("Select a function on the left.", "Vyberte funkci vlevo.");
        temp_table.Add("Add wait point (WP)", "Přidat čekací bod (WP)");
        temp_table.Add("Edit wait point (WP)", "Upravit čekací bod (WP)");
        temp_table.Add("Remove wait point (WP)", "Odstranit čekací bod (WP)");
        temp_table.Add("AI path: ", "AI trasa: ");
        temp_table.Add("Finish AI path and timetable...", "Dokončit AI trasu a jízdní řád...");
        temp_table.Add("Save player path...", "Uložit trasu hráče...");
        // Status fragments begin with a pipe and spaces so that they can be appended one after
        // another.
        temp_table.Add(" | path: new", " | cesta: nová");
        temp_table.Add(" | consist: (none)", " | souprava: (není)");
        temp_table.Add(" | AI: ", " | AI: ");
        // The opening parenthesis with a leading space starts an aside. The closing text comes
        // from elsewhere.
        temp_table.Add(" (edit: ", " (úprava: ");
        temp_table.Add(" | static: ", " | statické: ");
        temp_table.Add("Current: ", "Aktuální: ");
        // This key includes both the label and the empty marker, so it is separate from the bare
        // label key above it.
        temp_table.Add("Current: (none)", "Aktuální: (žádná)");
        // The leading underscore marks an access key in captions that use underscore mnemonics.
        // The value keeps it at the start.
        temp_table.Add("_Activity-Editor", "_Editor aktivit");
        // The equals-sign borders are kept around the translated phrase.
        temp_table.Add("==Supporting MSTS/Open Rails activities==", "==Podpora aktivit MSTS/Open Rails==");
        temp_table.Add("New activity...", "Nová aktivita...");
        temp_table.Add("Open activity...", "Otevřít aktivitu...");
        temp_table.Add("Properties...", "Vlastnosti...");
        temp_table.Add("Player consist...", "Souprava hráče...");
        temp_table.Add("Stops and timetable...", "Zastávky a jízdní řád...");
        temp_table.Add("Wait points (WP)...", "Čekací body (WP)...");
        temp_table.Add("Restricted speed zones...", "Pomalé jízdy...");
        temp_table.Add("AI traffic (Traffic)...", "AI provoz (Traffic)...");
        temp_table.Add("Static consists...", "Statické soupravy...");
        temp_table.Add("Cancel AI path editing", "Zrušit úpravu AI trasy");
        temp_table.Add("Save activity", "Uložit aktivitu");
        temp_table.Add("Save activity as...", "Uložit aktivitu jako...");
        temp_table.Add("Path belongs to current activity", "Trasa patří k aktuální aktivitě");
        temp_table.Add("Extend with other path", "Prodloužit jinou trasou");
        temp_table.Add("Show chart", "Zobrazit graf");
        temp_table.Add("Highlight last-drawn section", "Zvýraznit poslední nakreslený úsek");
        temp_table.Add("Show current mouse action", "Zobrazit aktuální akci myši");
        temp_table.Add("Shift-PgUp also extends path", "Shift-PgUp také prodlužuje trasu");
        temp_table.Add("Auto-fix broken nodes", "Automaticky opravit poškozené uzly");
        temp_table.Add("Auto-fix all broken paths", "Automaticky opravit všechny poškozené trasy");
        temp_table.Add("Close activity", "Zavřít aktivitu");
        temp_table.Add("Wait point (WP)", "Čekací bod (WP)");
        temp_table.Add("Wait point type / WP", "Typ čekacího bodu / WP");
        temp_table.Add("Waiting", "Čekání");
        temp_table.Add("Train operations", "Manipulace se soupravou");
        temp_table.Add("AI traffic - OpenRails Evolution", "AI provoz – OpenRails Evolution");
        temp_table.Add("Sound / horn", "Zvuk / houkání");
        temp_table.Add("Wait:", "Čekat:");
        temp_table.Add("Wait until:", "Čekat do:");
        temp_table.Add("Cars to keep:", "Ponechat vozů:");
        // The two leading spaces indent this label under the one above it. Key and value both keep
        // them.
        temp_table.Add("  wait after uncoupling:", "  čekat po odpojení:");
        temp_table.Add("Stop offset:", "Posun zastavení:");
        temp_table.Add("Number of cars:", "Počet vozů:");
        // This is an indented parenthetical hint. The digit and the spacing are part of the key.
        temp_table.Add("  (0 = all possible)", "  (0 = všechny možné)");
        temp_table.Add("Horn duration:", "Délka houkání:");
        // The key uses an ASCII hyphen in the range and the value uses an en dash. Only the key
        // needs the ASCII form for a lookup.
        temp_table.Add(" s (1-10)", " s (1–10)");
        temp_table.Add("Technical value stored in .pat", "Technická hodnota uložená do .pat");
        // The trailing space separates the label from the decimal number appended after it.
        temp_table.Add("Decimal: ", "Desítkově: ");
        // The leading spaces set the gap between the decimal and hex parts, and the value keeps
        // all five.
        temp_table.Add("     Hex: ", "     Hex: ");
        temp_table.Add("You do not need to enter the value manually - the editor creates it from the selected function.", "Hodnotu není potřeba zadávat ručně – editor ji vytvoří podle zvolené funkce.");
        // The LF and {0} are kept in place, so the extension argument lands after the line break
        // in both languages.
        temp_table.Add("Route cannot be loaded.\nExtension {0} is not supported", "Trať nelze načíst.\nPřípona {0} není podporována");
        temp_table.Add("Route cannot be loaded.\n{0} does not exist", "Trať nelze načíst.\n{0} neexistuje");
        // Both placeholders are kept, in the order {0} then {1}, so the file and folder arguments
        // map to the same spots.
        temp_table.Add("Route cannot be loaded.\nWhile trying to open {0} the folder {1} was inferred as (MSTS or similar) install folder but does not contain expected files", "Trať nelze načíst.\nPři pokusu otevřít {0} byla složka {1} rozpoznána jako instalační složka MSTS (nebo podobná), ale neobsahuje očekávané soubory");
        temp_table.Add("Route cannot be loaded.\n{0} somehow could not be translated into a loadable route", "Trať nelze načíst.\n{0} se nepodařilo převést na načitatelnou trať");
        temp_table.Add("This will open every single .pat file for this route, (try to) fix all broken nodes, and save the modified path. ", "Tímto se otevře každý soubor .pat této tratě, program se pokusí opravit všechny poškozené uzly a upravenou cestu uloží. ");
        temp_table.Add("Potentially it will therefore change all .pat files on disc.", "Může tedy dojít ke změně všech souborů .pat na disku.");
        temp_table.Add("This can be useful when a route has been changed and you want all paths to be corrected.", "To může být užitečné po změně tratě, když chcete opravit všechny cesty.");
        temp_table.Add("Select item text color", "Vybrat barvu textu položek");
        // The value adds no placeholder and drops none; {2} still receives the factor.
        temp_table.Add("Loading terrain ace-files {0}-{1} (scaled down with a factor {2})", "Načítám terénní soubory ACE {0}-{1} (zmenšeno faktorem {2})");
        temp_table.Add("Rescaling previously loaded ace-files", "Měním měřítko dříve načtených souborů ACE");
        temp_table.Add("The .json file could not be read properly.", "Soubor .json se nepodařilo správně načíst.");
        temp_table.Add("Some labels could not be read properly.", "Některé popisky se nepodařilo správně načíst.");
        temp_table.Add("None of the labels could be read properly", "Žádný z popisků se nepodařilo správně načíst");
        temp_table.Add("There were no labels read", "Nebyly načteny žádné popisky");
        // This key has a trailing space and no dots. It is separate from the key with three dots
        // used for the same step above.
        temp_table.Add("Processing .pat file ", "Zpracovávám soubor .pat ");
        // The whole sentence pair is one key and must be matched as a unit.
        temp_table.Add("The selected path contains no or only 1 node. The current path was not extended.", "Vybraná cesta neobsahuje žádný nebo pouze jeden uzel. Aktuální cesta nebyla prodloužena.");
        temp_table.Add("The selected path has been added as tail and then reconnected.", "Vybraná cesta byla přidána jako pokračování a znovu připojena.");
        temp_table.Add("The selected path has been added as tail. It was not possible to reconnect automatically.", "Vybraná cesta byla přidána jako pokračování. Automatické znovupřipojení se nezdařilo.");
        temp_table.Add("11", "11");
        // The keyboard list uses a tab between the shortcut and the description and ends each line
        // with LF. The value keeps both, so the columns line up when the lines are joined.
        temp_table.Add("ctrl-R\tReload the route\n", "Ctrl+R\tZnovu načíst trať\n");
        temp_table.Add("Q\tQuit\n", "Q\tUkončit\n");
        // The parenthetical note in the key is dropped in the value. The lookup still needs the
        // full key text.
        temp_table.Add("=\tZoom-in (and keep zooming)\n", "=\tPřibližovat\n");
        temp_table.Add("shift-=\tZoom-in\n", "Shift+=\tPřiblížit\n");
        temp_table.Add("-\tZoom-out (and keep zooming)\n", "-\tOddalovat\n");
        temp_table.Add("shift--\tZoom-out\n", "Shift+-\tOddálit\n");
        temp_table.Add("Z\tZoom to tile\n", "Z\tPřiblížit na dlaždici\n");
        temp_table.Add("M\tToggle zoom center\n", "M\tPřepnout střed přibližování\n");
        temp_table.Add("R\tZoom reset\n", "R\tObnovit přiblížení\n");
        temp_table.Add("L\tAdd label\n", "L\tPřidat popisek\n");
        // This line has two tabs after the shortcut, and the value keeps two, so the column stays
        // aligned.
        temp_table.Add("shift-C\t\tShift center to current mouse location\n", "Shift+C\t\tPřesunout střed na aktuální pozici myši\n");
        temp_table.Add("left arrow\tShift left\n", "šipka vlevo\tPosunout vlevo\n");
        temp_table.Add("down arrow\tShift down\n", "šipka dolů\tPosunout dolů\n");
        temp_table.Add("right arrow\tShift right\n", "šipka vpravo\tPosunout vpravo\n");
        // A double tab after the longer arrow name keeps this line in step with the ones above.
        temp_table.Add("up arrow\t\tShift up\n", "šipka nahoru\t\tPosunout nahoru\n");
        temp_table.Add("F5\tShow speed-limits\n", "F5\tZobrazit rychlostní limity\n");
        temp_table.Add("shift-F5\tShow mileposts\n", "Shift+F5\tZobrazit kilometrovníky\n");
        temp_table.Add("F6\tShow terrain\n", "F6\tZobrazit terén\n");
        temp_table.Add("ctrl-F6\tShow DM terrain\n", "Ctrl+F6\tZobrazit DM terén\n");
        temp_table.Add("shift-F6\tShow terrain patch lines\n", "Shift+F6\tZobrazit hranice dílů terénu\n");
        temp_table.Add("F7\tshow signals\n", "F7\tZobrazit návěstidla\n");
        temp_table.Add("F8\tShow platforms\n", "F8\tZobrazit nástupiště\n");
        temp_table.Add("shift-F8\tShow platform-names\n", "Shift+F8\tZobrazit názvy nástupišť\n");
        temp_table.Add("F9\tShow sidings\n", "F9\tZobrazit vedlejší koleje\n");
        temp_table.Add("shift-F9\tShow siding-names\n", "Shift+F9\tZobrazit názvy vedlejších kolejí\n");
        temp_table.Add("F10\tHighlight tracks\n", "F10\tZvýraznit tratě\n");
        temp_table.Add("shift-F10\tHighlight items\n", "Shift+F10\tZvýraznit položky\n");
        temp_table.Add("F11\tShow path\n", "F11\tZobrazit cestu\n");
        temp_table.Add("shift-F11\tShow raw path\n", "Shift+F11\tZobrazit surovou cestu\n");
        // Lines with a short shortcut name use two tabs to reach the description column.
        temp_table.Add("C\t\tShift to center of current path node\n", "C\t\tPřesunout na střed aktuálního uzlu cesty\n");
        temp_table.Add("PgUp\t\tShow more of the path\n", "PgUp\t\tZobrazit větší část cesty\n");
        temp_table.Add("PgDn\t\tShow less of the path\n", "PgDn\t\tZobrazit menší část cesty\n");
        // A single tab is enough after this longer shortcut name.
        temp_table.Add("shift-PgUp\tShow the full path\n", "Shift+PgUp\tZobrazit celou cestu\n");
        temp_table.Add("shift-PgDn\tShow only start point of path\n", "Shift+PgDn\tZobrazit pouze počáteční bod cesty\n");
        temp_table.Add("E\t\tPlace end-point\n", "E\t\tUmístit koncový bod\n");
        temp_table.Add("W\t\tPlace a wait-point\n", "W\t\tUmístit čekací bod\n");
        temp_table.Add("ctrl-Z\t\tUndo in path editor\n", "Ctrl+Z\t\tZpět v editoru cest\n");
        temp_table.Add("ctrl-Y\t\tRedo in path editor\n", "Ctrl+Y\t\tZnovu v editoru cest\n");
        // The question mark in the shortcut is literal text, not a wildcard; the key is matched
        // exactly.
        temp_table.Add("alt-?\t\tVarious keys to open submenus\n", "Alt+?\t\tRůzné klávesy pro otevření podnabídek\n");
        temp_table.Add("Keyboard shortcuts", "Klávesové zkratky");
        // The arrow character is part of the key, as in the earlier right-column entry, and the
        // two keys differ in the words after it.
        temp_table.Add("Right column → Open Rails Trackviewer", "Pravý sloupec → Open Rails TrackViewer");
        temp_table.Add("Do you want to go to the website?", "Chcete přejít na webovou stránku?");
        temp_table.Add("Label", "Popisek");
        temp_table.Add("Delete label", "Odstranit popisek");
        temp_table.Add("Result of auto correcting all paths", "Výsledek automatické opravy všech cest");
        // The leading LF and twelve spaces are part of the key. The value keeps them, so the text
        // keeps its indentation on a new line.
        temp_table.Add("\n            Save the above overview", "\n            Uložit výše uvedený přehled");
        temp_table.Add("directly", "přímo");
        temp_table.Add("individually with confirmation", "jednotlivě s potvrzením");
        // This uses the same LF-plus-indentation prefix as above, before the cancel caption.
        temp_table.Add("\n            Cancel", "\n            Zrušit");
        // The sentence begins with the unit word and ends in the explanation of a special number.
        // Both parts are one key.
        temp_table.Add("seconds.  11 = American horn sequence.", "sekund.  11 = americká sekvence houkání.");
        // The underscore access-key marker moves with the translation. Here it sits before the
        // first letter of the Czech word.
        temp_table.Add("_File", "_Soubor");
        // The prefix in parentheses and the shortcut in the trailing parentheses are both part of
        // the key. Only the words are translated.
        temp_table.Add("(Re)load route (ctrl-R)", "(Znovu) načíst trať (Ctrl+R)");
        temp_table.Add("_View", "_Zobrazení");
        // The hyphenated modifier makes this key differ from the spaced spelling earlier, so both
        // entries coexist.
        temp_table.Add("Show raw path from .pat file (shift-F11)", "Zobrazit surovou cestu ze souboru .pat (Shift+F11)");
        temp_table.Add("Labels", "Popisky");
        temp_table.Add("Show labels", "Zobrazit popisky");
        temp_table.Add("For adding a label, press L", "Pro přidání popisku stiskněte L");
        temp_table.Add("Load labels", "Načíst popisky");
        temp_table.Add("Save labels", "Uložit popisky");
        // The uppercase hint letter makes this key differ from the lowercase variant earlier on.
        temp_table.Add("Zoom to tile (Z)", "Přiblížit na dlaždici (Z)");
        temp_table.Add("Zoom reset (R)", "Obnovit přiblížení (R)");
        // The underscore sits before the first letter of the second English word. The value places
        // it before the first letter of its own second word, so the access key follows the
        // translated word.
        temp_table.Add("Track _items", "Položky _tratě");
        // The hyphenated spelling of the modifier separates this key from the spaced one earlier,
        // and the values differ too.
        temp_table.Add("Show mileposts (shift-F5)", "Zobrazit kilometrovníky (Shift+F5)");
        temp_table.Add("_Statusbar", "_Stavový řádek");
        temp_table.Add("Show platform/station names", "Zobrazit názvy nástupišť/stanic");
        temp_table.Add("_Preferences", "_Nastavení");
        // This uppercase-letter version of the mouse-zoom key is separate from the lowercase one
        // earlier.
        temp_table.Add("Zooming is centered on mouse (M)", "Přibližování je centrováno na kurzor myši (M)");
        // The underscore in the middle of the key marks the access key. The value moves it to the
        // start of its own word.
        temp_table.Add("Path-_Editor", "_Editor cest");
        temp_table.Add("Auto-fix all broken nodes", "Automaticky opravit všechny poškozené uzly");
        temp_table.Add("_Terrain", "_Terén");
        temp_table.Add("Memory reduction options", "Možnosti snížení spotřeby paměti");
        temp_table.Add("No reduction", "Bez snížení");
        temp_table.Add("Automatic reduction", "Automatické snížení");
        temp_table.Add("Reduce by linear factor 2", "Snížit lineárně faktorem 2");
        temp_table.Add("Reduce by linear factor 4", "Snížit lineárně faktorem 4");
        temp_table.Add("Reduce by linear factor 8", "Snížit lineárně faktorem 8");
        temp_table.Add("Reduce by linear factor 16", "Snížit lineárně faktorem 16");
        temp_table.Add("_Help", "_Nápověda");
        temp_table.Add("Select paths to draw", "Vybrat cesty k vykreslení");
        // The trailing space-equals-space lets an index number follow directly.
        temp_table.Add("trackNode index = ", "index uzlu tratě = ");
        temp_table.Add("trackItem index = ", "index položky tratě = ");
        temp_table.Add("road trackNode index = ", "index uzlu silnice = ");
        temp_table.Add("road trackItem index = ", "index položky silnice = ");
        temp_table.Add("Edit label", "Upravit popisek");
        temp_table.Add("No action possible\nPerhaps paths are not drawn.", "Není možná žádná akce\nCesty pravděpodobně nejsou vykresleny.");
        temp_table.Add("The .pat file is somehow incomplete. Cannot load the path.", "Soubor .pat je neúplný. Cestu nelze načíst.");
        temp_table.Add("Question", "Dotaz");
        // A single label|pattern filter pair; the pattern part stays unchanged.
        temp_table.Add("JSON Files (.json)|*.json", "Soubory JSON (.json)|*.json");
        temp_table.Add("Javascript Files (.js)|*.js", "Soubory JavaScript (.js)|*.js");
        temp_table.Add("PAT Files (.pat)|*.pat", "Soubory PAT (.pat)|*.pat");
        temp_table.Add("Text documents (.txt)|*.txt", "Textové dokumenty (.txt)|*.txt");
        // {0} and {1} are kept, with the LF pairs and the four-space indent before {1}. The
        // trailing space joins further text after the last sentence.
        temp_table.Add("A fatal error has occurred and {0} cannot continue.\n\n    {1}\n\nThis error may be due to bad data or a bug. ", "Došlo k závažné chybě a {0} nemůže pokračovat.\n\n    {1}\n\nChybu mohou způsobovat vadná data nebo chyba programu. ");
        temp_table.Add("Departure", "Odjezd");
        temp_table.Add("End", "Konec");
        temp_table.Add("Speed", "Rychlost");
        temp_table.Add("All percentage values must be whole numbers from 0 to 100.", "Všechny procentní hodnoty musí být celá čísla od 0 do 100.");
        temp_table.Add("Animals (%):", "Zvířata (%):");
        temp_table.Add("Basic information", "Základní údaje");
        temp_table.Add("Coal (%):", "Uhlí (%):");
        temp_table.Add("Consists with missing Wagon(Size) dimensions cannot be used because the editor needs the real vehicle lengths for the map preview.", "Soupravy s chybějícími rozměry Wagon(Size) nelze použít, protože editor potřebuje skutečné délky vozidel pro náhled v mapě.");
        temp_table.Add("Diesel fuel (%):", "Nafta (%):");
        temp_table.Add("Edit the basic properties of the activity here. Fuel and animal values are percentages from 0 to 100. Player files and the remaining activity content are preserved.", "Zde můžete upravit základní vlastnosti aktivity. Hodnoty paliva a zvířat jsou v procentech od 0 do 100. Soubory hráče a ostatní obsah aktivity zůstanou zachovány.");
        temp_table.Add("Fuel levels set the initial percentage of the corresponding locomotive or tender supply. Animals controls animal hazards defined by the route.", "Hodnoty paliva určují počáteční procento příslušné zásoby lokomotivy nebo tendru. Zvířata řídí výskyt zvířecích překážek definovaných tratí.");
        temp_table.Add("Initial fuel and hazards", "Počáteční zásoby a okolí");
        temp_table.Add("Select a consist for the train. You can filter the list by name or ID. Double-click a consist or press Select to confirm it.", "Vyberte soupravu vlaku. Seznam můžete filtrovat podle názvu nebo ID. Výběr potvrdíte dvojklikem na soupravu nebo tlačítkem Vybrat.");
        temp_table.Add("Set the basic properties of the activity. Fuel and animal values are percentages from 0 to 100. The editor will create the Player path and related files in the following steps.", "Nastavte základní vlastnosti aktivity. Hodnoty paliva a zvířat jsou v procentech od 0 do 100. Cestu hráče a související soubory editor vytvoří v dalších krocích.");
        temp_table.Add("Time and environment", "Čas a prostředí");
        temp_table.Add("Water (%):", "Voda (%):");
        temp_table.Add("Player service", "Služba hráče");
        temp_table.Add("Action event", "Akční událost");
        // The trailing space lets a duration follow.
        temp_table.Add("After ", "Po ");
        temp_table.Add("Assemble train", "Sestavit soupravu");
        temp_table.Add("Assemble train at siding", "Sestavit soupravu na odstavné koleji");
        temp_table.Add("Complete all stops", "Dokončit všechny zastávky");
        temp_table.Add("Drop off wagons at siding", "Odstavit vozy na odstavné koleji");
        temp_table.Add("Location event", "Polohová událost");
        temp_table.Add("Pick up wagons", "Připojit vozy");
        // This key and the next differ only by a trailing space. Both are separate entries with
        // matching values.
        temp_table.Add("Reach speed", "Dosáhnout rychlosti");
        // The variant with a trailing space is used where a number follows.
        temp_table.Add("Reach speed ", "Dosáhnout rychlosti ");
        temp_table.Add("Time event", "Časová událost");
        // Lowercase words are separate keys from their capitalised forms.
        temp_table.Add("pass", "průjezd");
        temp_table.Add("position not set", "poloha nenastavena");
        // This lowercase key is distinct from the capitalised one further down, and the two map to
        // different Czech words.
        temp_table.Add("stop", "zastavení");
        // The label maps to itself, trailing space included.
        temp_table.Add("AI: ", "AI: ");
        temp_table.Add("Action:", "Akce:");
        temp_table.Add("Activation level:", "Úroveň aktivace:");
        temp_table.Add("Activity Editor - edit event", "Editor aktivit - upravit událost");
        temp_table.Add("Activity Editor - new event", "Editor aktivit - nová událost");
        temp_table.Add("After confirming, click the railway track on the map to set the event position. You can pan the map by dragging before the final click.", "Po potvrzení klikněte v mapě na kolej, kde se má událost aktivovat. Před konečným kliknutím můžete mapu normálně posouvat tažením.");
        temp_table.Add("Define when the event should trigger. Event results (messages, success/failure, links, sound and weather) will be edited separately.", "Nastavte, kdy se má událost spustit. Výsledky události (zprávy, úspěch/neúspěch, vazby, zvuk a počasí) se budou upravovat samostatně.");
        temp_table.Add("Enter the time as HH:MM:SS.", "Zadejte čas ve formátu HH:MM:SS.");
        temp_table.Add("Event type:", "Typ události:");
        temp_table.Add("Location behavior:", "Chování v místě:");
        temp_table.Add("Player train", "Vlak hráče");
        temp_table.Add("The current map position is preserved. Use 'Move on map' in the event list to change it.", "Aktuální poloha v mapě zůstane zachována. Pro její změnu použijte v seznamu událostí „Přemístit v mapě“.");
        temp_table.Add("The time is measured from the activity start, not from midnight.", "Čas se počítá od začátku aktivity, nikoli od půlnoci.");
        temp_table.Add("This first event stage supports 'Complete all stops' and 'Reach speed'. Wagon and siding actions will be added in the next event stage.", "V této první části eventů jsou podporovány akce „Dokončit všechny zastávky“ a „Dosáhnout rychlosti“. Práce s vozy a odstavnými kolejemi bude doplněna v další části.");
        temp_table.Add("Time after activity start:", "Čas od začátku aktivity:");
        temp_table.Add("Trigger only after the train stops in the area", "Spustit až po zastavení vlaku v oblasti");
        temp_table.Add("Trigger radius (m):", "Poloměr aktivace (m):");
        temp_table.Add("Triggering train:", "Spouštěcí vlak:");
        temp_table.Add("Activity Editor - events", "Editor aktivit - události");
        temp_table.Add("Add event...", "Přidat událost...");
        temp_table.Add("Condition", "Podmínka");
        temp_table.Add("Edit...", "Upravit...");
        temp_table.Add("Events define WHEN something happens in an activity. In this first stage you can create time events, map/location events and the basic action events 'Complete all stops' and 'Reach speed'.", "Události určují, KDY se má v aktivitě něco stát. V této první části můžete vytvářet časové události, polohové události v mapě a základní akční události „Dokončit všechny zastávky“ a „Dosáhnout rychlosti“.");
        temp_table.Add("Move around the map as needed, then click the railway track where the location event should trigger. Right-click cancels placement.", "V mapě se přesuňte podle potřeby a potom klikněte na kolej, kde se má polohová událost spustit. Pravým tlačítkem umístění zrušíte.");
        // This fragment ends with an opening apostrophe, ready for the event name and the closing
        // fragment shared with other prompts.
        temp_table.Add("Remove event '", "Odstranit událost '");
        // The parenthesised placeholder text is its own key, separate from the unnamed-station key
        // earlier.
        temp_table.Add("(unnamed)", "(bez názvu)");
        temp_table.Add("Events can be edited after the player part of the activity is complete.", "Události lze upravovat po dokončení hráčské části aktivity.");
        temp_table.Add("New event", "Nová událost");
        temp_table.Add("The selected railway position could not be resolved.", "Vybranou polohu na koleji se nepodařilo určit.");
        temp_table.Add("This legacy event type is preserved for compatibility, but this editor does not offer detailed editing for it.", "Tento starší typ události je zachován kvůli kompatibilitě, ale tento editor pro něj nenabízí podrobnou úpravu.");
        temp_table.Add("Events...", "Události...");
        // A pipe-led status fragment with a trailing space, like the other status pieces.
        temp_table.Add(" | events: ", " | události: ");
        temp_table.Add("Type", "Typ");
        temp_table.Add("Name", "Název");
        // The leading space lets this fragment follow a time value.
        temp_table.Add(" from activity start", " od začátku aktivity");
        temp_table.Add("Advanced settings", "Pokročilé nastavení");
        temp_table.Add("After a certain time from activity start", "Po určitém čase od začátku aktivity");
        temp_table.Add("After a condition is met", "Po splnění podmínky");
        temp_table.Add("After clicking 'Continue to map', the window closes. Move around the map as needed, then click the railway track where the event should trigger.", "Po kliknutí na „Pokračovat do mapy“ se okno zavře. Mapu si můžete podle potřeby posunout a potom klikněte na kolej v místě, kde se má událost spustit.");
        temp_table.Add("After condition", "Po podmínce");
        temp_table.Add("After time", "Po čase");
        temp_table.Add("All scheduled stops are completed", "Po dokončení všech naplánovaných zastávek");
        temp_table.Add("All scheduled stops completed", "Všechny naplánované zastávky dokončeny");
        temp_table.Add("An event defines WHEN something should happen. First choose the trigger below. What happens afterwards (message, success/failure, sound, weather...) will be added in the next step.", "Událost určuje, KDY se má něco stát. Nejprve níže vyberte způsob spuštění. Co se má stát potom (zpráva, úspěch/neúspěch, zvuk, počasí...), doplníme v dalším kroku.");
        temp_table.Add("At a location on the map", "Na určitém místě v mapě");
        temp_table.Add("At map location", "Na místě v mapě");
        temp_table.Add("Behavior:", "Chování:");
        temp_table.Add("Continue to map", "Pokračovat do mapy");
        temp_table.Add("Event name (optional):", "Název události (volitelné):");
        temp_table.Add("Events define WHEN something should happen. Click 'Add event...', choose when it should trigger, and set the condition. For 'At a location on the map', you will then return to the map and click the railway track.", "Události určují, KDY se má v aktivitě něco stát. Klikněte na „Přidat událost...“, vyberte, kdy se má spustit, a nastavte podmínku. U volby „Na určitém místě v mapě“ se potom vrátíte do mapy a kliknete na kolej.");
        temp_table.Add("Normally leave this at 1. Change it only when creating linked events.", "Běžně ponechte hodnotu 1. Měňte ji jen při vytváření navazujících událostí.");
        temp_table.Add("Nothing is placed on the map. The event triggers automatically after the entered time has elapsed.", "Do mapy se nic neumísťuje. Událost se spustí automaticky po uplynutí zadaného času.");
        temp_table.Add("Nothing is placed on the map. The event triggers automatically when the selected condition is met.", "Do mapy se nic neumísťuje. Událost se spustí automaticky po splnění vybrané podmínky.");
        temp_table.Add("Pass through point", "Průjezd bodem");
        temp_table.Add("Radius around point (m):", "Okruh kolem bodu (m):");
        temp_table.Add("Require the train to stop inside the area", "Vyžadovat zastavení vlaku v tomto okruhu");
        temp_table.Add("Speed is reached", "Dosažení rychlosti");
        // The trailing space lets a speed value follow.
        temp_table.Add("Speed reaches ", "Dosažení rychlosti ");
        temp_table.Add("Stop in area", "Zastavení v oblasti");
        temp_table.Add("This event already has a map position. Saving keeps it; use 'Move on map' in the event list to change it.", "Událost už má polohu v mapě. Uložením ji zachováte; pro změnu použijte v seznamu událostí „Přemístit v mapě“.");
        temp_table.Add("Train:", "Vlak:");
        temp_table.Add("Trigger after (HH:MM:SS):", "Spustit po (HH:MM:SS):");
        temp_table.Add("Trigger after:", "Spustit po:");
        temp_table.Add("When should the event trigger?", "Kdy se má událost spustit?");
        // The trailing space leaves room for a distance.
        temp_table.Add("radius ", "okruh ");
        temp_table.Add("Activity Editor - event result", "Editor aktivit - výsledek události");
        temp_table.Add("Choose what should happen when this event is fulfilled. A message, activity result and links to other events can be combined.", "Vyberte, co se má stát po splnění této události. Lze kombinovat zprávu, výsledek aktivity a vazby na další události.");
        temp_table.Add("Message in game", "Zpráva ve hře");
        temp_table.Add("Show a message when the event triggers", "Zobrazit zprávu při spuštění události");
        temp_table.Add("Activity result", "Výsledek aktivity");
        temp_table.Add("Continue the activity", "Pokračovat v aktivitě");
        temp_table.Add("Finish the activity successfully", "Úspěšně dokončit aktivitu");
        temp_table.Add("End the activity as failed", "Ukončit aktivitu neúspěchem");
        temp_table.Add("Failure message:", "Text při neúspěchu:");
        temp_table.Add("Links to other events", "Vazby na jiné události");
        temp_table.Add("Optionally connect this event to another event. You can activate it or change its activation level.", "Volitelně můžete tuto událost navázat na jinou událost. Můžete ji aktivovat nebo změnit její úroveň aktivace.");
        // The colon makes this key differ from the column header without it further down.
        temp_table.Add("Target event:", "Cílová událost:");
        temp_table.Add("Add link", "Přidat vazbu");
        temp_table.Add("Target event", "Cílová událost");
        temp_table.Add("Action", "Akce");
        temp_table.Add("Remove link", "Odstranit vazbu");
        // The action names in the key are rendered in Czech in the value; the lookup uses only the
        // English key.
        temp_table.Add("Activation level normally stays at 1. Linked events use the standard Open Rails Activate/Increase/Decrease/Restore outcomes.", "Úroveň aktivace běžně zůstává 1. Navázané události používají standardní výsledky Open Rails Aktivovat/Zvýšit/Snížit/Obnovit.");
        temp_table.Add("Any existing sound, weather or waiting-train outcome is preserved and is not changed in this step.", "Případný existující zvuk, změna počasí nebo restart čekajícího vlaku zůstane zachován a v tomto kroku se nemění.");
        temp_table.Add("No other event is available. Create another event first if you want to make a link.", "Není k dispozici žádná další událost. Pokud chcete vytvořit vazbu, nejprve vytvořte další událost.");
        temp_table.Add("Activate event", "Aktivovat událost");
        temp_table.Add("Increase activation level", "Zvýšit úroveň aktivace");
        temp_table.Add("Decrease activation level", "Snížit úroveň aktivace");
        temp_table.Add("Restore activation level", "Obnovit úroveň aktivace");
        temp_table.Add("Select a target event and an action.", "Vyberte cílovou událost a akci.");
        temp_table.Add("This link already exists.", "Tato vazba už existuje.");
        temp_table.Add("(missing event)", "(chybějící událost)");
        temp_table.Add("Enter the message text or turn off 'Show a message'.", "Zadejte text zprávy, nebo vypněte volbu „Zobrazit zprávu“.");
        temp_table.Add("Enter the failure message.", "Zadejte text při neúspěchu.");
        temp_table.Add("Result", "Výsledek");
        temp_table.Add("What happens...", "Co se stane...");
        temp_table.Add("Create the event in two steps: first set WHEN it should trigger, then select it and click 'What happens...' to choose the result. Only location events are placed by clicking the map.", "Událost vytvoříte ve dvou krocích: nejprve nastavte, KDY se má spustit, potom ji vyberte a klikněte na „Co se stane...“, kde nastavíte výsledek. Pouze polohové události se umísťují kliknutím do mapy.");
        temp_table.Add("No result", "Bez výsledku");
        temp_table.Add("Message", "Zpráva");
        temp_table.Add("Success", "Úspěch");
        temp_table.Add("Failure", "Neúspěch");
        temp_table.Add("Links", "Vazby");
        temp_table.Add("Sound", "Zvuk");
        temp_table.Add("Weather", "Počasí");
        temp_table.Add("Restart AI train", "Restart AI vlaku");
        temp_table.Add("This window sets WHEN the event should trigger. After saving, select the event in the list and use 'What happens...' to set its result.", "Toto okno nastavuje, KDY se má událost spustit. Po uložení vyberte událost v seznamu a přes „Co se stane...“ nastavte její výsledek.");
        temp_table.Add("This pop-up message is intended mainly for events after which the activity continues. If the event ends the activity, Open Rails shows the completion window instead.", "Tato vyskakovací zpráva je určená hlavně pro události, po kterých aktivita pokračuje. Pokud událost aktivitu ukončí, Open Rails místo ní zobrazí závěrečné okno.");
        temp_table.Add("Text in the completion window:", "Text v závěrečném okně:");
        temp_table.Add("For a failed activity this text is also stored as the ActivityFail value.", "Při neúspěchu aktivity se tento text zároveň uloží jako hodnota ActivityFail.");
        temp_table.Add("Enter the text for the failed activity completion window.", "Zadejte text pro závěrečné okno neúspěšné aktivity.");
        temp_table.Add("Activity Editor - wagons and siding", "Editor aktivit - vozy a kolej");
        temp_table.Add("Clear siding", "Zrušit výběr koleje");
        temp_table.Add("Clear wagon selection", "Zrušit výběr vozů");
        temp_table.Add("Click a purple siding marker in the map. You can drag the map normally. Right-click cancels siding selection.", "Klikněte v mapě na fialovou značku cílové koleje. Mapu můžete normálně posouvat. Pravým tlačítkem výběr koleje zrušíte.");
        temp_table.Add("Click closer to a purple siding marker.", "Klikněte blíže k fialové značce koleje.");
        temp_table.Add("Click directly on one of the highlighted player/static wagons.", "Klikněte přímo na jeden ze zvýrazněných vozů hráče nebo statické soupravy.");
        temp_table.Add("Click the highlighted player/static wagons to select or deselect them. You can drag the map normally. Right-click the map when the wagon selection is finished.", "Klikáním na zvýrazněné vozy hráče nebo statických souprav je vyberete či odeberete z výběru. Mapu můžete normálně posouvat. Po dokončení výběru klikněte do mapy pravým tlačítkem.");
        temp_table.Add("Done", "Hotovo");
        // The value ends with an opening low quotation mark. The closing mark is at the start of
        // the values of the next two keys, so the pair only balances when the pieces are joined in
        // order.
        temp_table.Add("Event '", "Událost „");
        // The value starts with the closing quotation mark that pairs with the opening one above.
        temp_table.Add("' has no target siding selected. Open 'Wagons / siding...' and select the siding in the map.", "“ nemá vybranou cílovou kolej. Otevřete „Vozy / kolej...“ a vyberte kolej v mapě.");
        // The same closing mark starts this alternative ending, so either fragment completes the
        // quoted name.
        temp_table.Add("' has no wagons selected. Open 'Wagons / siding...' and select the required wagons in the map.", "“ nemá vybrané žádné vozy. Otevřete „Vozy / kolej...“ a vyberte požadované vozy v mapě.");
        temp_table.Add("No siding selected yet.", "Zatím není vybraná cílová kolej.");
        temp_table.Add("Save this condition first. Then use 'Wagons / siding...' in the event list and click the required player/static wagons directly in the map. No wagon UID is entered manually.", "Nejprve tuto podmínku uložte. Potom v seznamu událostí použijte „Vozy / kolej...“ a přímo v mapě vyberte požadované vozy hráče nebo statických souprav. Žádné UID vozu se nezadává ručně.");
        temp_table.Add("Save this condition first. Then use 'Wagons / siding...' in the event list: select the required wagons directly in the map and then click the target siding marker. No UID or siding number is entered manually.", "Nejprve tuto podmínku uložte. Potom v seznamu událostí použijte „Vozy / kolej...“: přímo v mapě vyberte požadované vozy a následně cílovou kolej. Žádné UID ani číslo koleje se nezadává ručně.");
        temp_table.Add("Select every vehicle which must form the completed train, then select the target siding. The condition is fulfilled only when that complete train is at the selected siding.", "Vyberte všechny vozy, které mají tvořit výslednou soupravu, a potom cílovou kolej. Podmínka se splní pouze tehdy, když se celá takto sestavená souprava nachází na vybrané koleji.");
        temp_table.Add("Select every vehicle which must form the completed train. For this condition the resulting train must contain exactly the selected vehicles, so include the player locomotive/cars too when they are part of the final train.", "Vyberte všechny vozy, které mají tvořit výslednou soupravu. Výsledný vlak musí obsahovat přesně vybraná vozidla, proto vyberte i lokomotivu a vozy hráče, pokud mají být součástí výsledné soupravy.");
        temp_table.Add("Select siding on map...", "Vybrat kolej v mapě...");
        temp_table.Add("Select the required vehicles directly in the map. Internal wagon IDs are generated automatically.", "Vyberte požadované vozy přímo v mapě. Interní ID vozů vytvoří editor automaticky.");
        temp_table.Add("Select the wagons involved in the drop-off and then select the target siding. The editor writes the normal MSTS/Open Rails wagon work order and siding reference.", "Vyberte vozy, které se mají odstavit, a potom cílovou kolej. Editor sám zapíše standardní údaje MSTS/Open Rails pro vozy i kolej.");
        temp_table.Add("Select the wagons which must become part of the player train. Click 'Select wagons on map', then click individual player/static wagons. Click again to remove a wagon from the selection. Right-click the map when finished.", "Vyberte vozy, které se mají stát součástí vlaku hráče. Klikněte na „Vybrat vozy v mapě...“ a potom na jednotlivé vozy hráče nebo statických souprav. Opětovným kliknutím vůz z výběru odeberete. Po dokončení klikněte do mapy pravým tlačítkem.");
        temp_table.Add("Select wagons on map...", "Vybrat vozy v mapě...");
        temp_table.Add("Selected wagons", "Vybrané vozy");
        temp_table.Add("Selected wagons are dropped off at a siding", "Odstavit vybrané vozy na koleji");
        temp_table.Add("Selected wagons are picked up", "Připojit vybrané vozy");
        // The single placeholder stays at the end in both languages.
        temp_table.Add("Selected wagons: {0}", "Vybrané vozy: {0}");
        temp_table.Add("Siding", "Kolej");
        temp_table.Add("Source", "Zdroj");
        temp_table.Add("Target siding", "Cílová kolej");
        temp_table.Add("Task: ", "Úloha: ");
        temp_table.Add("The editor stores the technical wagon UID and siding ID automatically. You do not need to enter any internal numbers.", "Technické UID vozů a ID koleje ukládá editor automaticky. Žádná interní čísla nemusíte zadávat.");
        temp_table.Add("The selected train is assembled", "Sestavit vybranou soupravu");
        temp_table.Add("The selected train is assembled at a siding", "Sestavit vybranou soupravu na koleji");
        temp_table.Add("Unknown siding", "Neznámá kolej");
        temp_table.Add("Unknown source", "Neznámý zdroj");
        temp_table.Add("Vehicle", "Vozidlo");
        temp_table.Add("Vehicle UID ", "Vozidlo UID ");
        temp_table.Add("Wagons / siding...", "Vozy / kolej...");
        temp_table.Add("siding #", "kolej #");
        temp_table.Add("siding not selected", "kolej není vybraná");
        temp_table.Add("Wagon/siding selection is active in the map. Finish or cancel it there before editing another event.", "V mapě právě probíhá výběr vozů nebo koleje. Než začnete upravovat jinou událost, výběr v mapě dokončete nebo zrušte.");
        temp_table.Add("siding selected", "kolej vybrána");
        temp_table.Add("Create the event in two steps: first set WHEN it should trigger, then use 'What happens...' to choose the result. Location events are placed in the map; wagon/siding conditions use 'Wagons / siding...' to select their vehicles and track directly in the map.", "Událost vytvoříte ve dvou krocích: nejprve nastavte, KDY se má spustit, potom přes „Co se stane...“ nastavte její výsledek. Polohové události se umísťují do mapy; u podmínek s vozy a kolejí použijte „Vozy / kolej...“ a vše vyberte přímo v mapě.");
        temp_table.Add("Activity Editor - sound and weather", "Editor aktivit - zvuk a počasí");
        temp_table.Add("Choose an optional WAV sound or a dynamic weather change for this event. The editor writes the standard Open Rails outcome syntax; no file paths or coordinates have to be entered manually.", "Zvolte volitelný WAV zvuk nebo dynamickou změnu počasí pro tuto událost. Editor zapíše standardní výsledek Open Rails; cesty k souborům ani souřadnice nemusíte zadávat ručně.");
        temp_table.Add("WAV sound", "WAV zvuk");
        temp_table.Add("Play a WAV sound when the event triggers", "Přehrát WAV zvuk po spuštění události");
        temp_table.Add("Sound file:", "Zvukový soubor:");
        temp_table.Add("Browse...", "Procházet...");
        temp_table.Add("Play as:", "Přehrát jako:");
        temp_table.Add("On-board announcement", "Palubní hlášení");
        temp_table.Add("Driver's cab", "Kabina strojvedoucího");
        temp_table.Add("Passenger view", "Pohled cestujícího");
        temp_table.Add("At the train", "U vlaku");
        temp_table.Add("Fixed place on the map", "Pevné místo v mapě");
        temp_table.Add("After pressing the button, move around the map and click the railway track near the place where the sound should come from. Right-click cancels selection.", "Po stisknutí tlačítka se můžete v mapě pohybovat a potom klikněte na kolej poblíž místa, odkud má zvuk vycházet. Pravé tlačítko výběr zruší.");
        temp_table.Add("Select place on map...", "Vybrat místo v mapě...");
        temp_table.Add("Remove sound", "Odstranit zvuk");
        temp_table.Add("Weather change", "Změna počasí");
        temp_table.Add("Change weather when the event triggers", "Změnit počasí po spuštění události");
        temp_table.Add("Cloudiness", "Oblačnost");
        temp_table.Add("Fog visibility", "Dohlednost v mlze");
        temp_table.Add("Precipitation", "Srážky");
        temp_table.Add("transition (s):", "přechod (s):");
        temp_table.Add("Only the checked weather values are changed. A transition time of 0 applies the target immediately. Existing advanced fog parameters are preserved when reopening an activity.", "Změní se jen zaškrtnuté hodnoty počasí. Přechod 0 s nastaví cílovou hodnotu okamžitě. Existující pokročilé parametry mlhy se při znovuotevření aktivity zachovají.");
        temp_table.Add("Sound position selection is active. Move around the map and click the railway track near the sound source. Right-click cancels selection.", "Je aktivní výběr polohy zvuku. Pohybujte se v mapě a klikněte na kolej poblíž zdroje zvuku. Pravé tlačítko výběr zruší.");
        // Four placeholders are kept, two with the 0.0 specifier, so 123.456 formats as 123.5 in
        // both texts.
        temp_table.Add("Selected: tile {0}, {1}; position {2:0.0}, {3:0.0}", "Vybráno: čtverec {0}, {1}; poloha {2:0.0}, {3:0.0}");
        temp_table.Add("No sound position selected yet.", "Poloha zvuku zatím není vybrána.");
        temp_table.Add("In this Open Rails version, sound and weather share one event trigger channel and cannot be started reliably by the same event. Use two events with the same condition if you need both.", "V této verzi Open Rails používají zvuk a počasí společný kanál spouštění události, takže je nelze spolehlivě spustit jednou událostí současně. Pokud potřebujete obojí, vytvořte dvě události se stejnou podmínkou.");
        temp_table.Add("Select a WAV sound file first.", "Nejdříve vyberte WAV zvukový soubor.");
        temp_table.Add("This editor stage supports WAV files only.", "Tato část editoru zatím podporuje pouze soubory WAV.");
        temp_table.Add("Select the fixed sound position on the map first.", "Nejdříve vyberte pevnou polohu zvuku v mapě.");
        temp_table.Add("Choose at least one weather value to change.", "Vyberte alespoň jednu hodnotu počasí, která se má změnit.");
        temp_table.Add("Select WAV sound", "Vybrat WAV zvuk");
        // This filter has two label|pattern pairs. Only the labels are translated, and both
        // patterns stay as they are.
        temp_table.Add("WAV sound (*.wav)|*.wav|All files (*.*)|*.*", "WAV zvuk (*.wav)|*.wav|Všechny soubory (*.*)|*.*");
        temp_table.Add("Sound / weather...", "Zvuk / počasí...");
        temp_table.Add("Sound position selection is active in the map. Click the railway track near the sound source; right-click cancels selection.", "V mapě je aktivní výběr polohy zvuku. Klikněte na kolej poblíž zdroje zvuku; pravé tlačítko výběr zruší.");
        temp_table.Add("The selected WAV file no longer exists.", "Vybraný WAV soubor už neexistuje.");
        // The doubled backslash stores one backslash. The lookup text must contain a single
        // backslash at that point.
        temp_table.Add("The WAV file could not be copied to ROUTE\\ACTIVITY_SOUND.", "WAV soubor se nepodařilo zkopírovat do ROUTE\\ACTIVITY_SOUND.");
        temp_table.Add("Sound / weather editing is open. Finish or cancel that window before editing another event.", "Je otevřené nastavení zvuku / počasí. Nejdříve toto okno uložte nebo zrušte, potom můžete upravovat jinou událost.");
        temp_table.Add("Single-track section - traffic in both directions", "Jednokolejný úsek – provoz v obou směrech");
        temp_table.Add("Both directions", "Oba směry");
        temp_table.Add("One direction", "Jeden směr");
        temp_table.Add("Activity Editor - no-power zones", "Editor aktivit – beznapěťové úseky");
        temp_table.Add("Create a no-power zone by clicking its START and END on the track. The warning sign is optional; 500 m is the default distance.", "Beznapěťový úsek vytvoříte kliknutím na jeho ZAČÁTEK a KONEC na koleji. Předvěst je volitelná; výchozí vzdálenost je 500 m.");
        temp_table.Add("Place warning sign", "Umístit předvěst");
        // The short answer word is a key on its own, separate from any longer phrase that starts
        // with it.
        temp_table.Add("No", "Ne");
        temp_table.Add("Click the START of the no-power zone on the map (right button = cancel).", "Klikněte v mapě na ZAČÁTEK beznapěťového úseku (pravé tlačítko = zrušit).");
        temp_table.Add("Now click the END of the no-power zone on the map (right button = cancel).", "Nyní klikněte v mapě na KONEC beznapěťového úseku (pravé tlačítko = zrušit).");
        temp_table.Add("No-power zones can currently be edited only in an activity owned by this editor.", "Beznapěťové úseky lze nyní upravovat pouze v aktivitě vytvořené nebo převzaté tímto editorem.");
        temp_table.Add("Activity Editor - no-power zone", "Editor aktivit – beznapěťový úsek");
        temp_table.Add("No-power zones...", "Beznapěťové úseky...");
        temp_table.Add("The AI train was saved to the activity.\n\nService: ", "AI vlak byl úspěšně uložen do aktivity.\n\nSlužba: ");
        temp_table.Add("The AI train was added to Traffic.\n\nService: ", "AI vlak byl přidán do AI provozu.\n\nSlužba: ");
        temp_table.Add("\n\nThe editor has returned to the player path. The .act activity was updated automatically.", "\n\nEditor se vrátil na trasu hráče. Soubor .act byl automaticky aktualizován.");
        temp_table.Add("\n\nThe editor has returned to the player path. Save the .act activity to write these changes, including passenger counts.", "\n\nEditor se vrátil na trasu hráče. Aktivitu nyní uložte, aby se změny včetně počtu cestujících zapsaly do souboru .act.");
        temp_table.Add("Consist editor...", "Editor souprav...");
        temp_table.Add("Open an external TSRE consist editor. New or changed .con files are detected automatically.", "Otevře externí editor souprav TSRE. Nové nebo změněné soubory .con se automaticky načtou.");
        temp_table.Add("Select TSRE consist editor", "Vyberte editor souprav TSRE");
        // Both filter labels are translated and both patterns stay unchanged.
        temp_table.Add("Programs (*.exe)|*.exe|All files (*.*)|*.*", "Programy (*.exe)|*.exe|Všechny soubory (*.*)|*.*");
        temp_table.Add("The consist editor could not be started.", "Editor souprav se nepodařilo spustit.");
        temp_table.Add("Edit consist", "Upravit");
        temp_table.Add("Open the selected consist directly in TSRE CZ.", "Otevře vybranou soupravu přímo v TSRE CZ.");
        temp_table.Add("Special OpenRails Evolution function:", "Speciální funkce OpenRails Evolution:");
        temp_table.Add("No special function", "Žádná speciální funkce");
        temp_table.Add("Full brake test (UZB)", "Úplná zkouška brzdy (UZB)");
        temp_table.Add("Simple brake test (JZB)", "Jednoduchá zkouška brzdy (JZB)");
        temp_table.Add("Shunter - toggle", "Posunovač – přepnout");
        temp_table.Add("Brake tests start once. Shunter toggles its current state; use another time event to turn it off again.", "Zkouška brzdy se spustí jednorázově. Posunovač přepíná svůj aktuální stav; pro jeho opětovné vypnutí použijte další časovou událost.");
        temp_table.Add("Consist", "Souprava");
        temp_table.Add("Player train...", "Hráčský vlak...");
        temp_table.Add("AI train...", "AI vlak...");
        temp_table.Add("Stops and timetable", "Zastávky a jízdní řád");
        temp_table.Add("Activity Editor - select AI train", "Editor aktivit – výběr AI vlaku");
        temp_table.Add("Select the AI train to edit.", "Vyberte AI vlak, který chcete upravit.");
        temp_table.Add("Select an AI train.", "Vyberte AI vlak.");
        temp_table.Add("There is no AI train whose consist can be changed.", "V aktivitě není žádný AI vlak, u kterého lze změnit soupravu.");
        temp_table.Add("Activity Editor - AI train consist", "Editor aktivit – souprava AI vlaku");
        temp_table.Add("Select the AI train whose consist you want to change. The path and timetable will remain unchanged.", "Vyberte AI vlak, u kterého chcete změnit soupravu. Trasa ani jízdní řád se nezmění.");
        temp_table.Add("Could not change the AI train consist.\n\n", "Soupravu AI vlaku se nepodařilo změnit.\n\n");
        temp_table.Add("No AI train is available in this activity.", "V této aktivitě není k dispozici žádný AI vlak.");
        temp_table.Add("There is no AI train whose stops and timetable can be edited.", "V aktivitě není žádný AI vlak, u kterého lze upravit zastávky a jízdní řád.");
        temp_table.Add("Activity Editor - AI train stops and timetable", "Editor aktivit – zastávky a jízdní řád AI vlaku");
        temp_table.Add("Select the AI train whose stops and timetable you want to edit. Its path and consist will remain unchanged.", "Vyberte AI vlak, u kterého chcete upravit zastávky a jízdní řád. Jeho trasa ani souprava se nezmění.");
        temp_table.Add("The AI path was not found: ", "Trasa AI vlaku nebyla nalezena: ");
        temp_table.Add("The AI train stops and timetable were updated. The AI path and consist were not changed.", "Zastávky a jízdní řád AI vlaku byly aktualizovány. Trasa ani souprava se nezměnily.");
        temp_table.Add("Could not update the AI train stops and timetable.\n\n", "Zastávky a jízdní řád AI vlaku se nepodařilo aktualizovat.\n\n");
        temp_table.Add("Cloudy", "Oblačno");
        temp_table.Add("Overcast", "Zataženo");
        temp_table.Add("Foggy day", "Mlha");
        temp_table.Add("Rain/snowing day", "Deštivý den/sněžení");
        temp_table.Add("Heavy rain/snow", "Silný déšť/sníh");
        temp_table.Add("Storm", "Průtrž mračen");
        temp_table.Add("Path source:", "Zdroj cesty:");
        temp_table.Add("Create a new path", "Vytvořit novou cestu");
        temp_table.Add("Using an existing path does not create a copy. If you edit and save it in Activity Editor, the same .pat file will change for every other activity or service that uses this path. To keep the original path unchanged, create a new path instead.", "Použití existující cesty nevytváří kopii. Pokud ji v Editoru aktivit upravíte a uložíte, změní se stejný soubor .pat také ve všech ostatních aktivitách nebo službách, které tuto cestu používají. Chcete-li původní cestu zachovat, vytvořte raději novou cestu.");
        temp_table.Add("fill in the timetable and passenger counts. Activity Editor will then save the selected player path and create its own .srv file.\n\n", "vyplňte jízdní řád a počty cestujících. Editor aktivit potom uloží vybranou cestu hráče a vytvoří vlastní soubor .srv.\n\n");
        temp_table.Add("Arrival at the first stop must not be earlier than the activity start time.", "Příjezd v první zastávce nesmí být dříve než začátek aktivity.");
        temp_table.Add("Failed signals...", "Nefunkční návěstidla...");
        temp_table.Add("Activity Editor - failed signals", "Editor aktivit - nefunkční návěstidla");
        temp_table.Add("Failed signals can currently be edited only in an activity owned by this editor.", "Nefunkční návěstidla lze nyní upravovat pouze v aktivitě spravované tímto editorem.");
        temp_table.Add("Select failed signals for this activity directly on the map.", "Vyberte nefunkční návěstidla pro tuto aktivitu přímo v mapě.");
        temp_table.Add("Signal ID", "ID návěstidla");
        temp_table.Add("Go to", "Přejít na");
        temp_table.Add("Select on map", "Vybrat na mapě");
        temp_table.Add("Remove all", "Smazat vše");
        temp_table.Add("Click a signal on the map (right button = cancel).", "Klikněte na návěstidlo v mapě (pravé tlačítko = zrušit).");
        temp_table.Add("Before selecting a failed signal, first enable signals via Track items / Interactive items / Show signals (F7).", "Před výběrem nefunkčního návěstidla nejprve zapněte návěstidla přes Položky tratě / Interaktivní prvky / Zobrazit návěstidla (F7).");
        temp_table.Add("Click directly on a displayed signal.", "Klikněte přímo na zobrazené návěstidlo.");
        temp_table.Add("The selected item is not a valid signal in the track database.", "Vybraná položka není platné návěstidlo v databázi kolejí.");
        temp_table.Add("The selected signal is already in the failed-signal list.", "Vybrané návěstidlo už je v seznamu nefunkčních návěstidel.");
        // The number in the key is repeated in the value, so the stated limit reads the same in
        // both languages.
        temp_table.Add("This activity already contains the maximum of 100 failed signals supported by Open Rails.", "Tato aktivita už obsahuje maximální počet 100 nefunkčních návěstidel podporovaný Open Rails.");
        temp_table.Add("Failure type", "Typ poruchy");
        temp_table.Add("Signal indication failure", "Porucha návěstní části");
        temp_table.Add("Interlocking failure", "Porucha zabezpečovacího zařízení");
        temp_table.Add("The selected signal is already in the failed-signal list with this failure type.", "Vybrané návěstidlo už je v seznamu nefunkčních návěstidel s tímto typem poruchy.");
        temp_table.Add("Signalling - OpenRails Evolution", "Návěstidla – OpenRails Evolution");
        temp_table.Add("Virtual track occupation", "Virtuální obsazení koleje");
        temp_table.Add("Special OpenRails Evolution point, code 60003. The track-circuit section containing this point is treated as virtually occupied without creating a dummy service. Place it behind a signal when you need the signal to react to an occupied section and allow a real permission-to-pass request. For a player train use TAB at the signal; for AI place WP 60002 before the signal. The virtual occupation is released automatically when the train using this path enters that section.", "Speciální bod OpenRails Evolution, kód 60003. Kolejový obvod, ve kterém tento bod leží, je považován za virtuálně obsazený bez vytvoření pomocného servisu. Umístěte jej za návěstidlo, pokud má návěstidlo reagovat na obsazený úsek a má být možné skutečně požádat o projetí návěstidla Stůj. U vlaku hráče použijte u návěstidla TAB; pro AI umístěte před návěstidlo WP 60002. Virtuální obsazení se automaticky zruší, jakmile vlak používající tuto cestu do daného úseku vjede.");
        temp_table.Add("The activity was created successfully.", "Aktivita byla úspěšně vytvořena.");
        temp_table.Add("Activity changes were saved successfully.", "Změny aktivity byly úspěšně uloženy.");
        temp_table.Add("There are no changes to save.", "Nejsou žádné změny k uložení.");
        temp_table.Add("Failed level crossings...", "Nefunkční přejezdy...");
        temp_table.Add("Activity Editor - failed level crossings", "Editor aktivit - nefunkční přejezdy");
        temp_table.Add("Select a failed level crossing by clicking one of its displayed grey track-crossing circles.", "Vyberte nefunkční přejezd kliknutím na jedno z jeho zobrazených šedých koleček přejezdu.");
        temp_table.Add("Crossing ID", "ID přejezdu");
        temp_table.Add("PZZ out of service", "PZZ mimo činnost");
        temp_table.Add("Click a displayed grey level-crossing circle; right-click cancels.", "Klikněte na zobrazené šedé kolečko přejezdu; pravé tlačítko výběr zruší.");
        temp_table.Add("Failed level crossings can currently be edited only in an activity owned by this editor.", "Nefunkční přejezdy lze nyní upravovat pouze v aktivitě spravované tímto editorem.");
        temp_table.Add("Before selecting a failed level crossing, first enable Track items / Interactive items / Show level crossings.", "Před výběrem nefunkčního přejezdu nejprve zapněte Položky tratě / Interaktivní prvky / Zobrazit úrovňové přejezdy.");
        temp_table.Add("Click directly on a displayed grey level-crossing circle.", "Klikněte přímo na zobrazené šedé kolečko úrovňového přejezdu.");
        temp_table.Add("The selected item is not a valid railway level crossing in the track database.", "Vybraná položka není platným železničním úrovňovým přejezdem v databázi tratě.");
        temp_table.Add("Passengers - OpenRails Evolution", "Cestující – OpenRails Evolution");
        temp_table.Add("Platform passenger transfer / boarding lock", "Přestup cestujících / blokace nástupu");
        temp_table.Add("Boarding lock:", "Pozastavení nástupu:");
        // The leading space joins this unit after a number. The value uses an en dash in the range
        // while the key keeps a hyphen.
        temp_table.Add(" min (1-54)", " min (1–54)");
        temp_table.Add("PLAYER passengers out:", "Vystoupí z PLAYER vlaku:");
        // This is the same pattern as above: a leading space, and a hyphen in the key shown as an
        // en dash in the value.
        temp_table.Add(" % (0-100)", " % (0–100)");
        temp_table.Add("OpenRails Evolution PAX waypoint (6MMUU). The point marks the whole platform; the train does not need to pass the physical WP position. MM is the boarding lock in minutes (1-54). UU is the percentage of continuing PLAYER passengers forced to leave the train; value 100 is stored internally as 99. During the lock AI does not board. A terminal AI at this platform keeps its passengers in cars for later takeover by PLAYER.", "PAX čekací bod OpenRails Evolution (6MMUU). Bod označuje celé nástupiště; vlak nemusí projet přes fyzickou polohu WP. MM je doba pozastavení nástupu v minutách (1–54). UU je procento pokračujících cestujících vlaku PLAYER, kteří musí vystoupit; hodnota 100 se interně ukládá jako 99. Během blokace AI nenabírá nové cestující. Koncový AI vlak u tohoto nástupiště ponechá cestující ve vozech pro pozdější převzetí vlakem PLAYER.");
        temp_table.Add("2D activity simulation...", "2D simulace aktivity...");
        temp_table.Add("2D activity simulation", "2D simulace aktivity");
        temp_table.Add("Save the activity to disk before starting the 2D simulation.", "Před spuštěním 2D simulace uložte aktivitu na disk.");
        temp_table.Add("The 2D simulation always reads the saved activity and its referenced files from disk. Save your changes first, then press Refresh simulation.", "2D simulace vždy načítá uloženou aktivitu a její odkazované soubory z disku. Nejprve změny uložte a potom stiskněte Obnovit simulaci.");
        temp_table.Add("Loading saved activity...", "Načítám uloženou aktivitu...");
        temp_table.Add("Fast-forwarding to selected time...", "Přetáčím simulaci na zvolený čas...");
        temp_table.Add("Simulation loaded and paused.", "Simulace je načtená a pozastavená.");
        temp_table.Add("Simulation running.", "Simulace běží.");
        temp_table.Add("Simulation stopped.", "Simulace zastavena.");
        temp_table.Add("Simulation could not be started.", "Simulaci se nepodařilo spustit.");
        temp_table.Add("The simulation uses the real Open Rails simulation core without 3D rendering. It always reloads the saved .act, .srv, .pat and .trf files from disk.", "Simulace používá skutečné simulační jádro Open Rails bez 3D vykreslování. Při obnovení vždy znovu načte uložené soubory .act, .srv, .pat a .trf z disku.");
        temp_table.Add("Start simulation at:", "Spustit simulaci od:");
        temp_table.Add("Speed:", "Rychlost:");
        temp_table.Add("Refresh simulation", "Obnovit simulaci");
        temp_table.Add("Pause", "Pozastavit");
        temp_table.Add("Stop", "Zastavit");
        // The arrow characters inside the key must match exactly for the lookup to hit.
        temp_table.Add("Workflow: edit → save → Refresh simulation. Refresh keeps your map position and loads the newly saved activity.", "Postup: upravit → uložit → Obnovit simulaci. Obnovení zachová polohu mapy a načte nově uloženou aktivitu.");
        // This key and the later one with a trailing space differ only by that space, so each
        // needs its own entry.
        temp_table.Add("Simulation time:", "Čas simulace:");
        temp_table.Add("Error:", "Chyba:");
        temp_table.Add("Save the activity first. The 2D simulation always works with the files currently stored on disk.", "Nejprve uložte aktivitu. 2D simulace vždy pracuje se soubory, které jsou aktuálně uložené na disku.");
        temp_table.Add("The player path could not be prepared for editing.", "Cestu hráče se nepodařilo připravit k editaci.");
        temp_table.Add("WP", "WP");
        temp_table.Add("Wait", "Čekání");
        temp_table.Add("Wait until", "Čekání do");
        temp_table.Add("Cars", "Vozy");
        temp_table.Add("Delay", "Prodleva");
        temp_table.Add("Blow horn", "Houkačka");
        temp_table.Add("Boarding lock", "Zákaz nástupu");
        temp_table.Add("Player passengers exit", "Vystoupí cestující PLAYER");
        temp_table.Add("Reverse point", "Bod změny směru");
        temp_table.Add("PLAYER path", "Cesta PLAYER");
        temp_table.Add("AI path", "Cesta AI");
        temp_table.Add("Edit paths", "Editace tras");
        temp_table.Add("Run", "Spustit");
        temp_table.Add("Save AI path...", "Uložit trasu AI...");
        temp_table.Add("Activity Editor - path editing", "Editor aktivit – editace tras");
        temp_table.Add("Activity Editor - AI path editing", "Editor aktivit – editace trasy AI");
        temp_table.Add("Select the AI train whose path you want to edit. Only the selected path will be shown on the map.", "Vyberte AI vlak, jehož trasu chcete upravit. Na mapě bude zobrazena pouze vybraná trasa.");
        temp_table.Add("The AI path could not be prepared for editing.", "Trasu AI vlaku se nepodařilo připravit k editaci.");
        temp_table.Add("The selected AI service has no path ID.", "Vybraný AI vlak nemá ID trasy.");
        temp_table.Add("The player path was not found: ", "Cesta hráče nebyla nalezena: ");
        temp_table.Add("The player path does not have a start point yet.", "Cesta hráče zatím nemá počáteční bod.");
        temp_table.Add("The player path has no Path ID and cannot be saved.", "Cesta hráče nemá Path ID a nelze ji uložit.");
        temp_table.Add("The selected AI path has unsaved changes. Do you want to save the activity before switching paths?", "Vybraná trasa AI má neuložené změny. Chcete je před přepnutím trasy uložit?");
        // The trailing space makes this a separate key from the colon label above it.
        temp_table.Add("Simulation time: ", "Čas simulace: ");
        temp_table.Add("The AI path must have an end point before it can be saved.", "Trasa AI vlaku musí mít před uložením koncový bod.");
        temp_table.Add("AI - build forced route", "AI – postavit nucenou cestu");
        temp_table.Add("AI - forced route target / stop", "AI – cíl nucené cesty / zastavení");
        temp_table.Add("Special OpenRails Evolution point, code 60004. Place it before the signal which must be cleared for this AI train. The point itself does not stop the train. When the AI approaches it, Evolution reserves and aligns the .pat route up to the following WP 60005 and forces the first normal signal in that corridor to a clear aspect. Use only together with a following WP 60005 on the same subpath.", "Speciální bod OpenRails Evolution, kód 60004. Umístěte jej před návěstidlo, které se má tomuto AI vlaku postavit na Volno. Samotný bod vlak nezastavuje. Když se k němu AI přiblíží, Evolution rezervuje a nastaví cestu podle .pat až k následujícímu WP 60005 a prvnímu hlavnímu návěstidlu v tomto koridoru vynutí volný znak. Používejte pouze společně s následujícím WP 60005 ve stejné části trasy.");
        temp_table.Add("Special OpenRails Evolution point, code 60005. This is the target of the preceding WP 60004. The AI follows its existing .pat route to this point, brakes for it as for a normal waiting point and stops here even when the .pat path continues farther. The forced signal override ends here.", "Speciální bod OpenRails Evolution, kód 60005. Jde o cíl předchozího WP 60004. AI k němu jede po své existující trase .pat, brzdí k němu jako k běžnému čekacímu bodu a zde zastaví, i když trasa .pat pokračuje dál. Zde také končí vynucené postavení návěstidla na Volno.");
        temp_table.Add("Open timetable helper", "Otevřít pomocníka jízdního řádu");
        temp_table.Add("Timetable helper is running", "Pomocník jízdního řádu je spuštěný");
        temp_table.Add("The timetable helper was not found. Start it once normally so it can register its location.", "Pomocný program jízdního řádu nebyl nalezen. Spusťte jej jednou samostatně, aby si zaregistroval své umístění.");
        temp_table.Add("Unable to start the timetable helper:", "Pomocníka jízdního řádu se nepodařilo spustit:");
        temp_table.Add("Timetable helper transfer failed:", "Přenos z pomocníka jízdního řádu selhal:");
        temp_table.Add("The timetable helper returned an unsupported protocol version.", "Pomocník jízdního řádu vrátil nepodporovanou verzi komunikačního protokolu.");
        temp_table.Add("The timetable helper returned no usable stops.", "Pomocník jízdního řádu nevrátil žádné použitelné zastávky.");
        // Two placeholders in the same order, {0} then {1}, so the counts land in the same places.
        temp_table.Add("Imported {0} of {1} timetable stops.", "Přeneseno {0} z {1} zastávek jízdního řádu.");
        temp_table.Add("Unmatched stops:", "Nespárované zastávky:");
        temp_table.Add("PLAYER - allow passing signal", "PLAYER – dovolit jízdu kolem návěstidla");
        temp_table.Add("Activate at:", "Aktivovat v:");
        temp_table.Add("At the selected time OpenRails Evolution grants the player train permission to pass the first signal after this point. It does not align switches, reserve a route or change track occupation. If the signal provides a shunting indication it is shown first; otherwise Evolution requests the signal's standard Call-On indication. If neither visual indication exists, the physical signal remains at Stop but the permission to pass is still active and is shown in Track Monitor. The permission ends after the player train passes the signal.", "V nastavený čas OpenRails Evolution udělí hráčskému vlaku oprávnění projet první návěstidlo za tímto bodem. Nemění výhybky, nerezervuje jízdní cestu ani nemění obsazení koleje. Pokud má návěstidlo nalinkovanou posunovou návěst, použije se přednostně; jinak Evolution požádá standardní logiku návěstidla o Přivolávací návěst. Pokud není dostupný ani jeden vizuální způsob, fyzické návěstidlo zůstane na Stůj, ale oprávnění k projetí je stále aktivní a zobrazí se v Monitoru tratě. Oprávnění se zruší po projetí návěstidla hráčským vlakem.");
        temp_table.Add("Loading consists...", "Načítám soupravy...");
        temp_table.Add("Usable", "Použitelné");
        temp_table.Add("With missing dimensions", "S chybějícími rozměry");
        temp_table.Add("ID", "ID");
        temp_table.Add("Length", "Délka");
        temp_table.Add("Missing dimensions", "Chybí rozměry");
        // Four placeholders are kept in order. This summary is one plain string; the four plural
        // entries near the end cover the same counts one by one.
        temp_table.Add("{0} consists | {1} usable | {2} with missing dimensions | {3} shown", "{0} souprav | {1} použitelných | {2} s chybějícími rozměry | {3} zobrazeno");
        temp_table.Add("The window is ready. Consist files and vehicle dimensions are being loaded in the background.", "Okno je připravené. Soubory souprav a rozměry vozidel se načítají na pozadí.");
        temp_table.Add("No consist was found in the TRAINS\\CONSISTS folder.", "Ve složce TRAINS\\CONSISTS nebyla nalezena žádná souprava.");
        temp_table.Add("No consist matches the current filter.", "Aktuálnímu filtru neodpovídá žádná souprava.");
        temp_table.Add("Select a consist to see its vehicles and dimensions.", "Vyberte soupravu pro zobrazení jejích vozidel a rozměrů.");
        // The 0.0 specifier stays on {1}, so 245.67 formats as 245.7.
        temp_table.Add("{0} cars | {1:0.0} m | {2}", "{0} voz. | {1:0.0} m | {2}");
        temp_table.Add("DIMENSIONS MISSING", "CHYBÍ ROZMĚRY");
        temp_table.Add("Stops", "Zastávky");
        temp_table.Add("Dwell", "Pobyt");
        temp_table.Add("Shift times from:", "Posunout časy od:");
        temp_table.Add("by:", "o:");
        temp_table.Add("Use format +HH:MM:SS or -HH:MM:SS.", "Použijte formát +HH:MM:SS nebo -HH:MM:SS.");
        temp_table.Add("Shift times", "Posunout časy");
        // This plain entry ends in the plural English noun and holds a single string. The entry
        // further down that ends in the singular noun holds the three-way plural array; they are
        // different keys.
        temp_table.Add("Activity start: {0}   •   {1} stops", "Začátek aktivity: {0}   •   {1} zastávek");
        temp_table.Add("AI train start: {0}   •   {1} stops", "Start AI vlaku: {0}   •   {1} zastávek");
        temp_table.Add("This arrival is fixed by the activity start because the player path starts at this platform.", "Tento příjezd je pevně daný začátkem aktivity, protože cesta hráče začíná u tohoto nástupiště.");
        temp_table.Add("Timetable is valid.", "Jízdní řád je v pořádku.");
        temp_table.Add("Changes applied. You can continue editing the timetable.", "Změny byly použity. V úpravách jízdního řádu můžete pokračovat.");
        // The sample time shifts are kept verbatim in the value.
        temp_table.Add("Enter a valid time shift, for example +00:05:00 or -00:02:00.", "Zadejte platný posun času, například +00:05:00 nebo -00:02:00.");
        // The range bounds are identical in both languages and appear only as text; nothing here
        // enforces them.
        temp_table.Add("Time shift would move a value outside the supported range 00:00:00-47:59:59.", "Posun času by přesunul některou hodnotu mimo podporovaný rozsah 00:00:00–47:59:59.");
        // This multi-line prompt keeps its blank line and one answer per line, separated by LFs.
        temp_table.Add("Do you want to apply the timetable and continue?\n\nYes = apply the timetable and continue.\nNo = close without applying it.\nCancel = stay in this window.", "Chcete jízdní řád použít a pokračovat?\n\nAno = použít jízdní řád a pokračovat.\nNe = zavřít bez jeho použití.\nStorno = zůstat v tomto okně.");
        temp_table.Add("Type two digits for hours, minutes and seconds. The cursor moves automatically. Times after midnight are shown as 00-23 and stored on the correct next day automatically.", "Zadejte dvě číslice pro hodiny, minuty a sekundy. Kurzor se přesouvá automaticky. Časy po půlnoci se zobrazují jako 00–23 a editor je automaticky uloží do správného následujícího dne.");
        temp_table.Add("Next day", "Následující den");
        temp_table.Add(". Use HH:MM:SS with hours 00-23.", ". Použijte HH:MM:SS s hodinami 00–23.");
        temp_table.Add("Time confirmation was cancelled.", "Potvrzení času bylo zrušeno.");
        temp_table.Add("The resolved arrival time is outside the supported range of two timetable days.", "Vyhodnocený čas příjezdu je mimo podporovaný rozsah dvou dnů jízdního řádu.");
        temp_table.Add("The resolved departure time is outside the supported range of two timetable days.", "Vyhodnocený čas odjezdu je mimo podporovaný rozsah dvou dnů jízdního řádu.");
        // {0} stays inside the first sentence. The LF layout of the answer choices matches the
        // key.
        temp_table.Add("The arrival time at {0} is the same as the previous time. Is this stop on the next day?\n\nYes = next day (D+1)\nNo = same day\nCancel = return to editing.", "Čas příjezdu ve stanici {0} je stejný jako předchozí čas. Patří tato zastávka do následujícího dne?\n\nAno = následující den (D+1)\nNe = stejný den\nStorno = zpět k úpravám.");
        // This is the first plural entry. Its value is a string array instead of a string, so
        // Table now holds both kinds and a reader has to check the value type. The array order
        // follows the plural rule: n=1 takes element 0, n=3 takes element 1, n=7 takes element 2.
        temp_table.Add("Activity start: {0}   •   {1} stop", new string[] {
        "Začátek aktivity: {0}   •   {1} zastávka",
        "Začátek aktivity: {0}   •   {1} zastávky",
        "Začátek aktivity: {0}   •   {1} zastávek"});
        // This plural array uses the same three-form order as above. With n=21 the rule gives 2,
        // so the third form is used even though 21 ends in 1.
        temp_table.Add("AI train start: {0}   •   {1} stop", new string[] {
        "Start AI vlaku: {0}   •   {1} zastávka",
        "Start AI vlaku: {0}   •   {1} zastávky",
        "Start AI vlaku: {0}   •   {1} zastávek"});
        // For this key n=4 gives index 1, the second element, and n=5 gives index 2, the third.
        temp_table.Add("{0} consist", new string[] {
        "{0} souprava",
        "{0} soupravy",
        "{0} souprav"});
        // The key is the English singular. With n=0 the rule falls through to 2, so a zero count
        // takes the third element.
        temp_table.Add("{0} usable consist", new string[] {
        "{0} použitelná souprava",
        "{0} použitelné soupravy",
        "{0} použitelných souprav"});
        // Each of the three forms keeps the placeholder {0}, so whichever is chosen still receives
        // the count.
        temp_table.Add("{0} consist with missing dimensions", new string[] {
        "{0} souprava s chybějícími rozměry",
        "{0} soupravy s chybějícími rozměry",
        "{0} souprav s chybějícími rozměry"});
        // This is the last plural entry in the table, and its key and array must stay the same as
        // the last one built by GetMsgidPluralTable.
        temp_table.Add("{0} shown consist", new string[] {
        "{0} zobrazená souprava",
        "{0} zobrazené soupravy",
        "{0} zobrazených souprav"});
        // Plain string entries resume after the plural block. Their values are ordinary strings
        // again.
        temp_table.Add("Move start", "Přesunout začátek");
        temp_table.Add("Move end", "Přesunout konec");
        temp_table.Add("Save type", "Uložit typ");
        temp_table.Add("Click the new signal on the map (right button = cancel).", "Klikněte na nové návěstidlo v mapě (pravé tlačítko = zrušit).");
        // The compound word in the key is matched whole; hyphens count as ordinary characters.
        temp_table.Add("The selected signal is already used by another failed-signal entry.", "Vybrané návěstidlo už používá jiný záznam nefunkčního návěstidla.");
        temp_table.Add("Click the new START of the restricted speed zone on the map (right button = cancel).", "Klikněte v mapě na nový ZAČÁTEK pomalé jízdy (pravé tlačítko = zrušit).");
        temp_table.Add("Click the new END of the restricted speed zone on the map (right button = cancel).", "Klikněte v mapě na nový KONEC pomalé jízdy (pravé tlačítko = zrušit).");
        temp_table.Add("Click the new START of the no-power zone on the map (right button = cancel).", "Klikněte v mapě na nový ZAČÁTEK beznapěťového úseku (pravé tlačítko = zrušit).");
        temp_table.Add("Click the new END of the no-power zone on the map (right button = cancel).", "Klikněte v mapě na nový KONEC beznapěťového úseku (pravé tlačítko = zrušit).");
        temp_table.Add("Click the new displayed grey level-crossing circle; right-click cancels.", "Klikněte na nové zobrazené šedé kolečko přejezdu; pravé tlačítko výběr zruší.");
        temp_table.Add("The selected level crossing is already used by another failed-crossing entry.", "Vybraný přejezd už používá jiný záznam nefunkčního přejezdu.");
        temp_table.Add("Change consist...", "Změnit soupravu...");
        temp_table.Add("Protect station stop from early departure", "Ochrana pobytu ve stanici před předčasným odjezdem");
        // The whole paragraph is a single key. Editing any word of the English text requires
        // editing this key to match.
        temp_table.Add("Special OpenRails Evolution point, code 60006. Protects the associated scheduled station stop from being completed by an early movement, for example when shunting or running around a consist. The marker must be on the train path within 2 km along the route from the stop (and closest to that stop), but the train does not need to pass it. It creates no waiting action. After the scheduled departure time, normal station departure rules apply.", "Speciální bod OpenRails Evolution, kód 60006. Chrání příslušný plánovaný pobyt ve stanici před ukončením při předčasném rozjezdu, například při posunu nebo objíždění soupravy. Bod musí ležet na cestě vlaku do 2 km po trase od zastávky (a musí k ní být nejblíže), ale vlak přes něj nemusí projet. Nevytváří žádné čekání. Po plánovaném čase odjezdu platí běžná pravidla ukončení pobytu.");
        temp_table.Add("Player - protect station stop", "Hráč – ochrana pobytu");
        temp_table.Add("Player - signal permission", "Hráč – průjezd návěstidlem");
        temp_table.Add("AI - priority over player", "AI – přednost před hráčem");
        temp_table.Add("AI - allow pushing", "AI – povolit sunutí");
        temp_table.Add("AI - stop before platform", "AI – zastavit před peronem");
        temp_table.Add("AI - stop after platform", "AI – zastavit za peronem");
        temp_table.Add("AI - pass signal at Stop", "AI – požádat o projetí Stůj");
        temp_table.Add("AI - forced route start", "AI – začátek nucené cesty");
        temp_table.Add("AI - forced route end / stop", "AI – konec nucené cesty / zastavení");
        temp_table.Add("Uncouple - keep front", "Odpojit – ponechat přední část");
        temp_table.Add("Uncouple - keep rear", "Odpojit – ponechat zadní část");
        temp_table.Add("Join / split trains", "Spojit / rozpojit vlaky");
        temp_table.Add("Cars to attach / leave", "Počet vozů k připojení / odpojení");
        temp_table.Add("AI traffic", "Provoz AI");
        temp_table.Add("Signals", "Návěstidla");
        temp_table.Add("Activity Editor - consist editor", "Editor aktivit – editor souprav");
        // The three trailing dots in the key become a single ellipsis character in the value. The
        // key keeps the ASCII dots.
        temp_table.Add("Create consist...", "Vytvořit soupravu…");
        temp_table.Add("Create a consist directly in the Activity Editor.", "Vytvořit soupravu přímo v Editoru aktivit.");
        temp_table.Add("Edit the selected consist directly in the Activity Editor.", "Upravit vybranou soupravu přímo v Editoru aktivit.");
        temp_table.Add("File name:", "Název souboru:");
        temp_table.Add("New consist", "Nová souprava");
        temp_table.Add("Available locomotives and wagons", "Dostupné lokomotivy a vozy");
        temp_table.Add("Search vehicles by name or folder", "Hledat vozy podle názvu nebo složky");
        temp_table.Add("Locomotives", "Lokomotivy");
        temp_table.Add("Wagons", "Vozy");
        temp_table.Add("Add to consist", "Přidat do soupravy");
        temp_table.Add("Vehicles in consist (front to rear)", "Řazení soupravy (čelo → konec)");
        temp_table.Add("Up", "Nahoru");
        temp_table.Add("Down", "Dolů");
        temp_table.Add("Flip", "Otočit");
        temp_table.Add("Duplicate", "Duplikovat");
        temp_table.Add("Loading vehicle catalog...", "Načítám katalog vozidel…");
        // {0}/{1} is kept in order in the value, so the progress counts appear the same way.
        temp_table.Add("Loading vehicle previews: {0}/{1}", "Načítám náhledy vozidel: {0}/{1}");
        // The value moves the placeholder to the end. Composite formatting places an argument by
        // index, not position, so the count still fills it.
        temp_table.Add("{0} vehicles available", "Dostupných vozidel: {0}");
        temp_table.Add("Vehicle catalog could not be loaded:", "Katalog vozidel nelze načíst:");
        // Both placeholders keep their indices, with {1} inside the parentheses as in the key.
        temp_table.Add("{0} vehicles ({1} locomotives)", "{0} vozidel ({1} lokomotiv)");
        temp_table.Add("Add at least one vehicle.", "Přidej alespoň jedno vozidlo.");
        temp_table.Add("Enter a valid consist file name.", "Zadej platný název souboru soupravy.");
        temp_table.Add("Change the file name to save a copy.", "Pro uložení kopie změň název souboru.");
        temp_table.Add("Overwrite the existing consist?", "Přepsat existující soupravu?");
        temp_table.Add("Consist saved:", "Souprava uložena:");
        temp_table.Add("Consist could not be saved:", "Soupravu se nepodařilo uložit:");
        temp_table.Add("Save changes to the consist?", "Uložit změny soupravy?");
        temp_table.Add("Cannot open consist:", "Nelze otevřít soupravu:");
        temp_table.Add("Save as...", "Uložit jako…");
        temp_table.Add("Reading vehicle descriptions: {0}/{1}", "Načítám údaje o vozidlech: {0}/{1}");
        temp_table.Add("Vehicle metadata could not be indexed:", "Údaje o vozidlech se nepodařilo načíst:");
        temp_table.Add("All", "Vše");
        temp_table.Add("Electric", "Elektrické");
        temp_table.Add("Diesel", "Dieselové");
        temp_table.Add("Steam", "Parní");
        temp_table.Add("Passenger", "Osobní");
        temp_table.Add("Freight", "Nákladní");
        temp_table.Add("Tender", "Tendr");
        temp_table.Add("All vehicles", "Všechna vozidla");
        temp_table.Add("Select a missing vehicle and check the consist to see suggestions.", "Vyberte chybějící vozidlo a spusťte kontrolu soupravy pro návrhy náhrad.");
        temp_table.Add("All available vehicles. Select a missing vehicle to replace it.", "Všechna dostupná vozidla. Vyberte chybějící vozidlo pro náhradu.");
        temp_table.Add("Check consist", "Zkontrolovat soupravu");
        temp_table.Add("Replace", "Nahradit");
        temp_table.Add("Replace all matches", "Nahradit všechny výskyty");
        temp_table.Add("MISSING", "CHYBÍ");
        // The value puts {0} in the middle of the sentence. It is still filled by the same
        // argument.
        temp_table.Add("{0} vehicles missing from this consist. Use Check consist.", "V soupravě chybí {0} vozidel. Použijte Zkontrolovat soupravu.");
        temp_table.Add("All vehicles in this consist are available.", "Všechna vozidla v soupravě jsou dostupná.");
        // The value turns the count into a trailing label-and-colon form and keeps {0}.
        temp_table.Add("{0} missing vehicles found. Select a suggested PNG replacement or search the full catalog.", "Nalezeno chybějících vozidel: {0}. Vyberte náhradu s PNG nebo ji vyhledejte v celém katalogu.");
        temp_table.Add("Searching for similar vehicles...", "Vyhledávám podobná vozidla…");
        // {0} and {1} are both kept, with {1} in parentheses in both texts.
        temp_table.Add("Suggested replacements for {0} ({1}). Verify the vehicle before replacing.", "Doporučené náhrady za {0} ({1}). Před výměnou vozidlo zkontrolujte.");
        temp_table.Add("No close match found. Use the full catalog to choose a replacement manually.", "Nenašel jsem podobné vozidlo. Náhradu vyberte ručně z celého katalogu.");
        temp_table.Add("Could not search for replacements:", "Nepodařilo se vyhledat náhrady:");
        // Three placeholders and three LF breaks are kept, so the multi-line prompt lays out the
        // same.
        temp_table.Add("Replace {0} with {1}?\nOriginal UiD, position and Flip will be preserved.\nVehicles affected: {2}.\nThe consist will not be saved automatically.", "Nahradit {0} za {1}?\nPůvodní UiD, pozice a Flip zůstanou zachované.\nPočet dotčených vozidel: {2}.\nSouprava se automaticky neuloží.");
        // The value reorders the sentence around {0} and {1}, with their indices unchanged.
        temp_table.Add("Replacement applied to {0} vehicle(s). {1} still missing. Save to write .con.", "Nahrazených vozidel: {0}. Stále chybí: {1}. Pro zápis do .con soupravu uložte.");
        temp_table.Add("Consists", "Soupravy");
        temp_table.Add("Repair missing vehicles...", "Opravit chybějící vozidla…");
        temp_table.Add("Repair missing vehicles", "Oprava chybějících vozidel");
        // Both doubled backslashes store single backslashes, which a lookup must match.
        temp_table.Add("Select a folder containing TRAINS\\CONSISTS and TRAINS\\TRAINSET.", "Vyber složku obsahující TRAINS\\CONSISTS a TRAINS\\TRAINSET.");
        temp_table.Add("The selected folder must contain TRAINS\\CONSISTS and TRAINS\\TRAINSET.", "Vybraná složka musí obsahovat TRAINS\\CONSISTS a TRAINS\\TRAINSET.");
        temp_table.Add("Only consists containing missing ENG/WAG files are shown.", "Zobrazeny jsou pouze soupravy s chybějícími soubory ENG/WAG.");
        temp_table.Add("Missing vehicles", "Chybějící vozidla");
        temp_table.Add("Missing ENG/WAG references", "Chybějící odkazy ENG/WAG");
        temp_table.Add("Refresh", "Obnovit");
        // This key uses forward slashes, so it is distinct from the backslash variant a few lines
        // above.
        temp_table.Add("This installation must contain TRAINS/CONSISTS and TRAINS/TRAINSET.", "Instalace musí obsahovat TRAINS/CONSISTS a TRAINS/TRAINSET.");
        temp_table.Add("Checking consist files...", "Kontroluji soubory souprav…");
        // All three placeholders are kept, and the value reorders the wording around {1}.
        temp_table.Add("Checked {0} consists; {1} have missing vehicles. Unreadable files: {2}.", "Zkontrolováno {0} souprav; chybějící vozidla má {1}. Nečitelné soubory: {2}.");
        temp_table.Add("Cannot check consists:", "Nelze zkontrolovat soupravy:");
        temp_table.Add("{0} vehicles missing from this consist.", "V této soupravě chybí {0} vozidel.");
        temp_table.Add("Filter suggested replacements", "Filtrovat doporučené náhrady");
        temp_table.Add("{0} missing vehicles found. Choose a suggested PNG replacement.", "Nalezeno chybějících vozidel: {0}. Vyberte některou z doporučených náhrad s PNG.");
        temp_table.Add("No matching replacement candidates were found.", "Nebyly nalezeny žádné odpovídající náhrady.");
        temp_table.Add("Vehicle card", "Karta vozidla");
        temp_table.Add("Consist information", "Informace o soupravě");
        temp_table.Add("Total vehicles", "Celkem vozidel");
        temp_table.Add("Total length", "Celková délka");
        temp_table.Add("Total mass", "Celková hmotnost");
        temp_table.Add("Known values (incomplete)", "Známé hodnoty (neúplné)");
        temp_table.Add("Known length", "Zjištěná délka");
        temp_table.Add("Known mass", "Zjištěná hmotnost");
        temp_table.Add("Consist check", "Kontrola soupravy");
        temp_table.Add("Missing length data", "Neznámá délka");
        temp_table.Add("Missing mass data", "Neznámá hmotnost");
        temp_table.Add("Catalogue is loading", "Katalog se načítá");
        temp_table.Add("Some vehicle models are missing", "Některé modely chybějí");
        temp_table.Add("Some parameters are unknown", "Některé parametry nejsou známé");
        temp_table.Add("Consist complete", "Souprava je kompletní");
        temp_table.Add("Passenger coach", "Osobní vůz");
        temp_table.Add("Freight wagon", "Nákladní vůz");
        temp_table.Add("Electric locomotive", "Elektrická lokomotiva");
        temp_table.Add("Diesel locomotive", "Dieselová lokomotiva");
        temp_table.Add("Steam locomotive", "Parní lokomotiva");
        temp_table.Add("Unknown vehicle type", "Neznámý typ vozidla");
        temp_table.Add("Vehicle type", "Typ vozidla");
        temp_table.Add("Full path", "Úplná cesta");
        temp_table.Add("Model file", "Soubor modelu");
        temp_table.Add("Loading technical details...", "Načítání technických údajů...");
        temp_table.Add("No technical data available", "Technické údaje nejsou dostupné");
        // The multiplication sign is part of both key and value, not a letter x.
        temp_table.Add("Dimensions (W × H × L)", "Rozměry (Š × V × D)");
        temp_table.Add("Mass", "Hmotnost");
        temp_table.Add("Maximum speed", "Maximální rychlost");
        temp_table.Add("Maximum power", "Maximální výkon");
        temp_table.Add("Maximum tractive force", "Maximální tažná síla");
        temp_table.Add("Brake system", "Brzdový systém");
        temp_table.Add("Couplings", "Spřáhla");
        temp_table.Add("Technical details could not be loaded:", "Technické údaje se nepodařilo načíst:");
        temp_table.Add("Move forward", "Posunout dopředu");
        temp_table.Add("Move backward", "Posunout dozadu");
        temp_table.Add("Folder", "Složka");
        temp_table.Add("Maximum consist speed", "Maximální rychlost soupravy");
        temp_table.Add("Speed (km/h)", "Rychlost (km/h)");
        temp_table.Add("From locomotives", "Podle lokomotiv");
        // The leading digit is part of the key and is kept in the value.
        temp_table.Add("0 means the speed of the leading locomotive", "0 znamená rychlost vedoucí lokomotivy");
        // The numeric bounds appear only as text. The entry maps the message; it does not check
        // any speed.
        temp_table.Add("Enter a valid speed from 0 to 500 km/h.", "Zadejte platnou rychlost od 0 do 500 km/h.");
        temp_table.Add("No locomotives in this consist.", "V soupravě nejsou žádné lokomotivy.");
        temp_table.Add("Cannot determine the speed of every locomotive.", "Nelze určit maximální rychlost všech lokomotiv.");
        temp_table.Add("Cannot read locomotive speeds:", "Nepodařilo se načíst rychlosti lokomotiv:");
        // The flag is set only after the last Add. Another thread that passes the unlocked test
        // therefore never sees a partly filled table. If any Add above throws, this line is never
        // reached and the flag stays false.
        TableInitialized = true;
      }
  }

  /// <summary>
  /// Static, so it needs no instance and does not read Table or the flag. Each call builds and
  /// returns a new Hashtable with the same six plural entries that ReadResources adds as string
  /// arrays.
  /// </summary>
  static public Hashtable GetMsgidPluralTable()
  {
    // A new table on every call means changes a caller makes to one returned table never reach
    // later calls or any instance Table.
    Hashtable table = new Hashtable();
    // The key and the three forms are the same as the first plural entry in ReadResources. The new
    // string[] creates arrays separate from those in Table, so the two copies must be kept equal
    // by hand when either is edited.
    table.Add("Activity start: {0}   •   {1} stop", new string[] {
    "Začátek aktivity: {0}   •   {1} zastávka",
    "Začátek aktivity: {0}   •   {1} zastávky",
    "Začátek aktivity: {0}   •   {1} zastávek"});
    table.Add("AI train start: {0}   •   {1} stop", new string[] {
    "Start AI vlaku: {0}   •   {1} zastávka",
    "Start AI vlaku: {0}   •   {1} zastávky",
    "Start AI vlaku: {0}   •   {1} zastávek"});
    // The same three-form order applies: singular, then the 2..4 form, then the form for every
    // other count.
    table.Add("{0} consist", new string[] {
    "{0} souprava",
    "{0} soupravy",
    "{0} souprav"});
    table.Add("{0} usable consist", new string[] {
    "{0} použitelná souprava",
    "{0} použitelné soupravy",
    "{0} použitelných souprav"});
    table.Add("{0} consist with missing dimensions", new string[] {
    "{0} souprava s chybějícími rozměry",
    "{0} soupravy s chybějícími rozměry",
    "{0} souprav s chybějícími rozměry"});
    // This is the sixth and last entry, matching the last plural entry in ReadResources.
    table.Add("{0} shown consist", new string[] {
    "{0} zobrazená souprava",
    "{0} zobrazené soupravy",
    "{0} zobrazených souprav"});
    // The returned table contains only the plural keys, so a key missing from it has no array form
    // in this catalog.
    return table;
  }
}

}

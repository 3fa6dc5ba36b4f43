/*
 * Supplies Italian translations for user-interface strings by filling a hashtable that maps each
 * English message to its Italian text, for use through the gettext resource-set base class. The
 * table is filled lazily the first time ReadResources runs, under a lock, and a flag stops it from
 * being filled again. PluralForms gives the rule for picking between singular and plural forms.
 * GetMsgidPluralTable returns an empty table, since no message here has plural variants.
 */
using GNU.Gettext;

namespace Contrib {
  /// <summary>
  /// Holds one Italian catalogue as a subclass of GettextResourceSet, overriding only the plural
  /// rule and the loading of the message table.
  /// </summary>
  public class Contrib_it : GettextResourceSet
  {
    /// <summary>
    /// Does no work itself; the table is filled on demand by ReadResources, not at construction.
    /// </summary>
    public Contrib_it ()
    {
    }

    /// <summary>
    /// Gives the plural rule in the usual gettext header syntax: two forms, with index 0 for
    /// exactly one item and index 1 for every other count.
    /// </summary>
    public override string PluralForms
    {
      // Worked cases: n = 1 makes (n != 1) false, giving form 0; n = 0 or n = 2 makes it true,
      // giving form 1.
      get { return "nplurals=2; plural=(n != 1);"; }
    }

    /// <summary>
    /// Fills Table with every English-to-Italian pair, using a check, lock and re-check so that
    /// callers racing on the first load don't add the entries twice.
    /// </summary>
    protected override void ReadResources ()
    {
      // This first check skips the lock once the table is loaded, so later lookups do not contend
      // for it.
      if (!TableInitialized)
        {
          // Locks on this instance, so loads are serialized per resource-set object; the lock is
          // released even if an Add throws.
          lock (this)
            {
              // This second check is needed because another thread may have finished loading while
              // this one waited for the lock; without it the Adds would run again.
              if (!TableInitialized)
                {
                  // Keeps a Table that is already set and only creates a new Hashtable when none
                  // exists, so the entries are added into whichever table the base class exposes.
                  if (Table == null)
                    Table = new global::System.Collections.Hashtable ();
                  // Each key is an exact English message and each value its Italian text.
                  // Hashtable.Add throws ArgumentException on a key already present, so every key
                  // in this list must be distinct.
                  Table.Add ("Loading...", "Caricamento...");
                  Table.Add ("Open Rails Content Manager", "Gestore contenuti di Open Rails");
                  // Keys are matched exactly, control characters included: this one ends in a
                  // newline, so a lookup without the trailing "\n" would not find it.
                  Table.Add ("The path you are working on has un-saved changes.\n", "Ci sono modifiche non salvate nel path che stai creando.\n");
                  Table.Add ("Do you really want to Quit?", "Confermi la chiusura?");
                  // Both the key and the value embed a newline, so the translated message keeps
                  // the same two-line layout as the English.
                  Table.Add ("Directory is not a valid install directory.\nThe install directory needs to contain ROUTES, GLOBAL, ...", "La directory del profilo non è valida.\nLa directory deve contenere ROUTES, GLOBAL, ...");
                  Table.Add ("Loading route...", "Caricamento route...");
                  Table.Add ("Route cannot be loaded. Sorry", "La route non può essere caricata.");
                  Table.Add ("Loading .pat file ...", "Caricamento file .pat ...");
                  Table.Add ("Processing .pat file ...", "Elaborazione file .pat ...");
                  Table.Add ("Loading trackfile .trk ...", "Caricamento file .trk ...");
                  Table.Add ("Loading track database .tdb ...", "Caricamento database .tdb ...");
                  Table.Add ("Loading tsection.dat ...", "Caricamento tsection.dat ...");
                  Table.Add ("Finding the angles to draw signals ...", "Ricerca degli angoli per disegnare i segnali ...");
                  Table.Add ("Not to be used, template only", "Non usare, è solo un modello");
                  Table.Add ("Place start point", "Piazza il punto di partenza");
                  Table.Add ("Remove start point", "Rimuovi il punto di partenza");
                  Table.Add ("Change start direction", "Cambia la direzione iniziale");
                  Table.Add ("Place end point", "Piazza il punto di arrivo");
                  Table.Add ("Remove end point", "Rimuovi il puto di arrivo");
                  Table.Add ("Place reversal point", "Piazza un punto di inversione");
                  Table.Add ("Remove reversal point", "Rimuovi il punto di inversione");
                  Table.Add ("Place wait point", "Piazza punto di attesa");
                  Table.Add ("Edit wait point", "Termine punto di attesa");
                  Table.Add ("Remove wait point", "Rimuovi il punto di attesa");
                  Table.Add ("Take other exit", "Prendi un'altra uscita");
                  Table.Add ("Add passing path", "Aggiungi un percorso di passaggio");
                  Table.Add ("Start passing path", "Inizio del percorso di passaggio");
                  Table.Add ("Remove passing path", "Rimuovi il percorso di passaggio");
                  Table.Add ("Remove broken point", "Rimuovi il punto interrotto");
                  Table.Add ("Remove everything after this point", "Rimuovi tutto dopo questo punto");
                  Table.Add ("Cut path here and store its tail", "Taglia il percorso qui e memorizza la testata");
                  Table.Add ("Auto-fix broken nodes", "Sistema automaticamente i nodi interrotti");
                  Table.Add ("Reconnect to tail", "Riconnetti alla testata");
                  Table.Add ("Reconnect passing path", "Riconnetti il percorso di passaggio");
                  Table.Add ("Draw path until here", "Traccia il percorso fino a qui");
                  Table.Add ("Draw path until next broken point", "Traccia il percorso fino al prossimo punto interrotto");
                  Table.Add ("Saving broken paths is not supported", "Non è possibile salvare percorsi interrotti");
                  Table.Add ("Closest junction is too far away", "La prossima giunzione è troppo lontana");
                  Table.Add ("Not able to place node on track", "Impossibile piazzare il nodo sulla traccia");
                  Table.Add ("Path metadata", "Metadata del Path");
                  Table.Add ("Path ID", "ID del Path ");
                  Table.Add ("Path name", "Nome del Path");
                  Table.Add ("Path start", "Inizio del Path");
                  Table.Add ("Path end", "Termine del Path");
                  // This key includes its surrounding spaces and maps to an empty string; it is a
                  // separate entry from any unpadded "OK".
                  Table.Add (" OK ", "");
                  // " Cancel " with spaces and plain "Cancel" further down are two distinct keys,
                  // and both map to "Annulla"; the spacing has to match the caller's string
                  // exactly.
                  Table.Add (" Cancel ", "Annulla");
                  Table.Add ("(Un)couple Point", "Punto di aggancio / sgancio");
                  // The key ends in two spaces while the value has none, so whitespace is not
                  // carried over from key to translation.
                  Table.Add ("Uncouple  ", "Sgancio");
                  Table.Add ("Couple  ", "Aggancio");
                  Table.Add ("cars, wait for ", "rotabili, attendi per");
                  Table.Add ("seconds", "secondi");
                  Table.Add ("Wait Point", "Punto di attesa");
                  Table.Add ("Wait time = ", "Tempo di attesa = ");
                  Table.Add ("minutes", "minuti");
                  Table.Add ("File", "");
                  Table.Add ("(Re)load route", "(Ri)carica route");
                  Table.Add ("Select install folder", "Scegli cartella di installazione");
                  Table.Add ("Select route", "Scegli la route");
                  Table.Add ("Search by index", "Cerca per indice");
                  Table.Add ("Search trackNode", "Cerca nodo");
                  Table.Add ("Search trackNode for roads", "Cerca nodo stradale");
                  Table.Add ("Search trackItem", "Cerca per elemento");
                  Table.Add ("Search trackItem for roads", "Cerca per elemento stradale");
                  Table.Add ("Quit (Q)", "Esci (Q)");
                  Table.Add ("View", "Visualizza");
                  Table.Add ("Center around platform", "Centra sul marciapiede");
                  Table.Add ("Center around siding", "Centra sulla banchina");
                  Table.Add ("Show inset", "Mostra mappa complessiva");
                  Table.Add ("Show world tiles", "Mostra i tile");
                  Table.Add ("Show scale ruler", "Mostra righello");
                  Table.Add ("Show longitude/latitude", "Mostra longitudine/latitudine");
                  Table.Add ("Use miles i.s.o. meters", "Usa miglia invece dei metri");
                  Table.Add ("Save current zoom", "Salva il livello di zoom");
                  Table.Add ("Restore saved zoom", "Ripristina il livello di zoom salvato");
                  // The shortcut shown in parentheses is just part of the text; the Italian labels
                  // show different keys, and nothing in this class handles input.
                  Table.Add ("Zoom in (=)", "Aumenta Zoom (ì)");
                  Table.Add ("Zoom out (-)", "Diminuisci Zoom (')");
                  Table.Add ("Zoom to tile (z)", "Zooma al tile (w)");
                  Table.Add ("Zoom reset (r)", "Reset Zoom (r)");
                  Table.Add ("Anti aliasing (needs restart)", "Anti aliasing (necessita riavvio)");
                  Table.Add ("Tracks", "Tracce");
                  Table.Add ("Color tracks", "Colora le tracce");
                  Table.Add ("Junctions/ends", "Punti di incrocio / termine");
                  Table.Add ("Show junctions", "Mostra gli incroci");
                  Table.Add ("Show end nodes", "Mostra i punti terminali");
                  Table.Add ("Sidings", "Banchina");
                  Table.Add ("Show siding markers (F9)", "Mostra i marcatori delle banchine (f9)");
                  Table.Add ("Show siding names (shift-F9)", "Mostra i nomi delle banchine (shift-F9)");
                  Table.Add ("Platforms", "Marciapiede");
                  Table.Add ("Show platform markers (F8)", "Mostra i marcatori dei marciapiedi (F8)");
                  Table.Add ("Show platform names (shift-F8)", "Mostra i nomi dei marciapiedi (shift-F8)");
                  Table.Add ("Interactives", "Oggetti interattivi");
                  Table.Add ("Show signals (F7)", "Mostra i segnali (F7)");
                  Table.Add ("Show level crossings", "Mostra i passaggi a livello");
                  Table.Add ("Show hazards", "Mostra ostacoli");
                  Table.Add ("Show fuel/pickups", "Mostra punti di rifornimento");
                  Table.Add ("Show sound regions", "Mostra le aree sonore");
                  Table.Add ("Posts", "Indicatori");
                  Table.Add ("Show speed limits (F5)", "Mostra limiti di velocità (F5)");
                  Table.Add ("Show mileposts (shift F5)", "Mostra gli indicatori kilometrici (shift-F5)");
                  Table.Add ("Paths", "");
                  Table.Add ("Show path (F11)", "Mostra il path (F11)");
                  Table.Add ("Show raw path from .pat file (shift F11)", "");
                  Table.Add ("Roads", "Strade");
                  Table.Add ("Draw roads", "Mostra strade");
                  Table.Add ("Show car spawners", "Mostra il traffico stradale");
                  Table.Add ("Show road crossings", "Mostra attraversamenti stradali");
                  Table.Add ("Statusbar", "Barra di stato");
                  Table.Add ("Show vector section info", "Mostra informazioni sulle shape");
                  Table.Add ("Show PAT file info", "Mostra informazioni sul file PAT");
                  Table.Add ("Show Path info", "Mostra informazioni sul path");
                  Table.Add ("Preferences", "Preferenze");
                  Table.Add ("Select background color", "Scegli il colore di sfondo");
                  Table.Add ("Zooming is centered on mouse", "Il punto di zoom è centrato sul mouse");
                  Table.Add ("Path-Editor", "");
                  Table.Add ("==Supporting MSTS paths only==", "");
                  Table.Add ("Select path", "Scegli il path");
                  Table.Add ("Path Editor is under construction!", "L'editor dei path è in costruzione!");
                  Table.Add ("Save path", "Salva il path");
                  Table.Add ("Enable editing", "Abilita modifica");
                  Table.Add ("New path", "Nuovo path");
                  Table.Add ("Edit path metadata", "Modifica i metadata del path");
                  Table.Add ("Known limitations", "Limitazioni note");
                  Table.Add ("Help", "Aiuto");
                  Table.Add ("Shortcuts", "Scorciatoie");
                  Table.Add ("About", "Info");
                  Table.Add ("Search", "Cerca");
                  // This is the unpadded "Cancel", kept apart from " Cancel " above because
                  // Hashtable keys compare by exact string.
                  Table.Add ("Cancel", "Annulla");
                  Table.Add ("Shows tileX and tileZ of the world location at the mouse pointer", "Mostra la posizione del tile X e Z del puntatore del mouse");
                  Table.Add ("Shows X-coordinate (without tileX) at the mouse pointer", "Mostra la coordinata X (senza tile) del puntatore del mouse");
                  Table.Add ("Shows Z-coordinate (without tileZ) at the mouse pointer", "Mostra la coordinata Z (senza tile) del puntatore del mouse");
                  Table.Add ("Trackindex", "");
                  Table.Add ("Index in the Track DataBase (.tdb) file", "Indice nel DataBase delle tracce (file .tdb)");
                  Table.Add ("Item", "Elemento");
                  Table.Add ("Any other relevant information. Make your choice via Statusbar menu", "Altre informazioni. Scegli dal menu della barra di stato");
                  // The flag is set only after every Add has succeeded, so a thread reading true
                  // outside the lock finds a full table; if an Add throws, the flag stays false.
                  TableInitialized = true;
                }
            }
        }
    }

    /// <summary>
    /// Builds a new, empty Hashtable on each call and returns it, because no message in this
    /// catalogue has a plural form.
    /// </summary>
    public static global::System.Collections.Hashtable GetMsgidPluralTable ()
    {
      // A fresh table per call means callers do not share one instance, and anything a caller adds
      // to it stays local to that caller.
      global::System.Collections.Hashtable Table = new global::System.Collections.Hashtable ();
      return Table;
    }
  }
}

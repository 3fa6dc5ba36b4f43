/*
 * Supplies Slovak translations for the English texts of an activity and path editor and its map
 * viewer, as a gettext resource set keyed by the exact English msgid. ReadResources fills the
 * translations into a Hashtable once, guarded by a flag and a lock. Simple msgids map to one
 * string, and plural msgids map to a three-element string array. PluralForms returns the rule that
 * turns a count into an index into those arrays. The static GetMsgidPluralTable rebuilds only the
 * plural entries, in a fresh table of its own.
 */
using System;
using System.Collections;
using System.Resources;
using GNU.Gettext;

namespace Contrib
{
    /// <summary>
    /// Translations from English to Slovak for the file Contrib.Messages.resources.
    /// </summary>
    public class Contrib_sk : GettextResourceSet
    {
        /// <summary>
        /// Constructs a new resource table for the translation 'English to Slovak'.
        /// Loads its content only once per application run, upon the first access to a msgid.
        /// </summary>
        public Contrib_sk() : base() {}

        /// <summary>
        /// Gets the plural formula, required for getting the translation of messages with different plural forms.
        /// </summary>
        public override string PluralForms
        {
            // The compiler joins the two literals below into one constant, so every call returns
            // the same text. Nothing here reads state, so the rule can be read before
            // ReadResources has filled the table.
            get
            {
                // The rule picks index 0 only when n is exactly 1, index 1 when n is 2, 3 or 4,
                // and index 2 for everything else, including 0 and larger numbers ending in 1,
                // such as 21. Traced: n=1 gives 0 and 'zastávka'; n=3 gives 1 and 'zastávky'; n=5,
                // 0 or 21 give 2 and 'zastávok'. nplurals=3 matches the three forms stored for
                // each plural msgid in this class.
                return
                    "nplurals=3; plural=((n==1) ? 0 : " +
                    "(n>=2 && n<=4) ? 1 : 2);";
            }
        }

        /// <summary>
        /// This flag is set only after the last entry has been added, so a reader that sees true
        /// can use the table without taking the lock. It is an instance field that starts at false,
        /// so it guards this object only; a second Contrib_sk object runs the load again for
        /// itself.
        /// </summary>
        bool TableInitialized;

        /// <summary>
        /// Loads the translation table from the manifest resources, to the Table.
        /// </summary>
        protected override void ReadResources() {
            // Fast path: once the flag is true, every later call returns here without locking.
            // This keeps repeated lookups cheap after the first load.
            if (!TableInitialized)
            {
                // The lock serializes the first load. Two threads can both pass the outer check
                // while the flag is false, and the lock makes the second one wait until the first
                // has finished adding entries. It locks on the instance itself, so any other code
                // that locks the same object also waits here.
                lock(this)
                {
                    // This second check runs inside the lock. A thread that waited behind the
                    // loader finds the flag already true and leaves. Without this check, the
                    // waiting thread would run every Add again, and Hashtable.Add throws
                    // ArgumentException for a key that is already present.
                    if (!TableInitialized)
                    {
                        // A table that already exists is reused, so its reference and any entries
                        // in it are kept. A new Hashtable is created only when none exists yet.
                        if (Table == null)
                            Table = new Hashtable();
                        // t is a short local alias; every Add below writes straight into Table.
                        // Each key is matched by exact, case-sensitive string equality with the
                        // English msgid a caller passes. Spaces, punctuation, escape sequences and
                        // letter case in a key must therefore agree with the caller's text for a
                        // translation to be found.
                        Hashtable t = Table;
// Entries that start with a separator such as ' | ' are pieces meant to be appended to other text.
// The translation keeps the same leading separator and spacing, so the joined status text lines up
// the same way in both languages. Each msgid may be added only once in this method, since Add
// rejects duplicates.
t.Add(" | DIMENSIONS MISSING", " | CHÝBAJÚ ROZMERY");
// This is a composite format string, and String.Format fills its placeholders by index. The
// translation therefore keeps every placeholder {0} to {4} and the '0.0' format on {3}. With
// 187.26 as the fourth argument, both languages print '187.3 m'. Word order may change, but an
// index beyond the supplied arguments makes String.Format throw FormatException.
t.Add("{0}  [{1}] | {2} cars | {3:0.0} m{4}", "{0}  [{1}] | {2} voz. | {3:0.0} m{4}");
// The trailing space after the colon marks a prefix: whatever text follows is appended directly.
// The Slovak value keeps the same trailing space so the two parts do not run together.
t.Add("Invalid consist: ", "Neplatná súprava: ");
t.Add("New activity", "Nová aktivita");
t.Add("The file does not contain a complete activity definition.", "Súbor neobsahuje úplnú definíciu aktivity.");
// These status pieces differ from 'Path: ' and 'Consist: ' further down only by the leading ' | '
// separator. Because lookups are exact, they are separate msgids with separate translations.
t.Add(" | path: ", " | cesta: ");
t.Add(" | consist: ", " | súprava: ");
// A file dialog filter alternates a display label and a pattern, split on '|'. The translation
// changes only the labels and keeps '*.act' and '*.*'. The four parts stay as two label/pattern
// pairs, so the dialog lists the same files in both languages.
t.Add("MSTS/Open Rails Activity (*.act)|*.act|All files (*.*)|*.*", "MSTS/Open Rails Activity (*.act)|*.act|Všetky súbory (*.*)|*.*");
// The message ends with two newlines, so further text, such as the two RouteID lines below, starts
// after a blank line. The translation keeps both escape sequences.
t.Add("The activity belongs to a different route.\n\n", "Aktivita patrí do inej trate.\n\n");
// These are label pieces with a trailing space, and a value follows each one. The two keys differ
// only in their first word, so each has its own lookup.
t.Add("Activity RouteID: ", "RouteID aktivity: ");
t.Add("Current RouteID: ", "Aktuálne RouteID: ");
t.Add("Activity Editor", "Editor aktivít");
// This is another message head ending in a blank line, which leaves room for detail text appended
// after it.
t.Add("Could not open the activity.\n\n", "Aktivitu sa nepodarilo otvoriť.\n\n");
// This ends in a single '\n', unlike the message heads above that end in '\n\n'. An appended line
// therefore follows directly, with no blank line between them.
t.Add("The consist can currently be changed only for a new activity created by this editor.\n", "Súpravu je momentálne možné zmeniť iba pri novej aktivite vytvorenej týmto editorom.\n");
t.Add("For a loaded existing activity, its original .srv is not changed yet.", "Pri načítanej existujúcej aktivite zatiaľ nemeníme jej pôvodný .srv.");
// In the C# literal, '\\' is one backslash, so the stored key contains TRAINS\CONSISTS with a
// single backslash. The translation escapes it the same way.
t.Add("No usable consist was found in the TRAINS\\CONSISTS folder.", "V priečinku TRAINS\\CONSISTS sa nenašla žiadna použiteľná súprava.");
// Error texts that point to another window name it by its Slovak title, 'AI prevádzka', which is
// the same wording the window title on the next line uses.
t.Add("You are currently editing an AI path. Its settings are in the Traffic window.", "Práve upravujete trasu AI vlaku. Jej nastavenia nájdete v okne AI prevádzka.");
// Window titles share the 'Activity Editor - ' prefix, but each full title is its own msgid. The
// prefix becomes 'Editor aktivít - ' in every one, and a new title needs a new entry of its own.
t.Add("Activity Editor - Traffic", "Editor aktivít - AI prevádzka");
t.Add("First place the path start point and create the path on the map.", "Najprv umiestnite počiatočný bod trasy a vytvorte trasu v mape.");
t.Add("Activity Editor - path", "Editor aktivít - cesta");
t.Add("First finish the path and place its end point.", "Najprv dokončite trasu a umiestnite jej koncový bod.");
// The same sentence exists for the plain path, the player path and the AI path. Each wording is a
// separate key with its own Slovak subject.
t.Add("The path contains broken or invalid nodes. Repair it first.", "Trasa obsahuje poškodené alebo neplatné uzly. Najprv ju opravte.");
// The instruction and validation texts for one input field are separate msgids, each looked up on
// its own. Changing the English wording of one leaves the others matching.
t.Add("Enter the Path ID. The Path ID is also the name of the new .pat file.", "Zadajte Path ID. Path ID je zároveň názov nového súboru .pat.");
t.Add("The Path ID contains a character that cannot be used in a file name.", "Path ID obsahuje znak, ktorý nemožno použiť v názve súboru.");
// This head ends with a newline, and the next entry begins with two newlines. A file path
// therefore fits on its own line between them, and the tail adds a blank line before its advice.
t.Add("This path file already exists:\n", "Súbor tejto trasy už existuje:\n");
t.Add("\n\nChoose a different Path ID so the new activity does not overwrite another .pat file.", "\n\nZvoľte iné Path ID, aby nová aktivita neprepísala cudzí súbor .pat.");
t.Add("Enter the Player Service name. This name will be used as the .srv file name.", "Zadajte názov Player Service. Tento názov sa použije ako názov súboru .srv.");
t.Add("Activity Editor - service", "Editor aktivít - služba");
t.Add("The Player Service name contains a character that cannot be used in a file name.", "Názov Player Service obsahuje znak, ktorý nemožno použiť v názve súboru.");
t.Add("This Player Service file already exists:\n", "Súbor tohto Player Service už existuje:\n");
t.Add("\n\nChoose a different name so the new activity does not overwrite another .srv file.", "\n\nZvoľte iný názov, aby nová aktivita neprepísala cudzí súbor .srv.");
t.Add("Confirm the path metadata with OK first.", "Najprv potvrďte metadáta cesty tlačidlom OK.");
t.Add("Complete a valid player path first.", "Najprv dokončite platnú hráčsku trasu.");
// This is the same text as a later msgid, but with '\n\n' added. The two are different keys, so
// both need entries.
t.Add("No platform was found on the created path.\n\n", "Na vytvorenej trase sa nenašlo žiadne nástupište.\n\n");
t.Add("Check that the path actually runs through platforms in the TDB.", "Skontrolujte, či trasa skutočne vedie cez nástupištia v TDB.");
t.Add("Activity Editor - stops", "Editor aktivít - zastávky");
// Newlines inside the value are kept as in the key: the two '\n\n' pairs split the message into
// three paragraphs in both languages.
t.Add("The player path, service and timetable are ready.\n\nYou can now save the .act activity.", "Trasa hráča, služba a cestovný poriadok sú pripravené.\n\nTeraz môžete uložiť aktivitu .act.");
t.Add("Select the player consist first.", "Najprv vyberte hráčsku súpravu.");
t.Add("The path does not have a start point yet.", "Trasa zatiaľ nemá počiatočný bod.");
t.Add("Activity Editor - player path", "Editor aktivít - trasa hráča");
t.Add("The player path must have an end point before it can be saved.", "Trasa hráča musí mať pred uložením definovaný koncový bod.");
t.Add("The player path contains broken or invalid nodes. Repair it first.", "Trasa hráča obsahuje poškodené alebo neplatné uzly. Najprv ju opravte.");
// The leading newline starts this piece on a fresh line after whatever precedes it.
t.Add("\nPlayer service: ", "\nSlužba hráča: ");
t.Add("The player path was saved:\n", "Trasa hráča bola uložená:\n");
t.Add("Player Service already exists: ", "Player Service už existuje: ");
// Several keys refer to restricted speed zones. Slovak renders them all with 'pomalá jazda' in its
// singular and plural forms, so titles, menu items and prompts use the same term.
t.Add("Restricted speed zones can currently be edited only in a new activity created by this editor.", "Pomalé jazdy je momentálne možné upravovať iba pri novej aktivite vytvorenej týmto editorom.");
t.Add("Activity Editor - restricted speed zones", "Editor aktivít - pomalé jazdy");
t.Add("Click closer to the railway track.", "Kliknite bližšie k železničnej koľaji.");
t.Add("Activity Editor - restricted speed zone", "Editor aktivít - pomalá jazda");
t.Add("Could not determine the position on the track.", "Nepodarilo sa určiť polohu na koľaji.");
t.Add("A wait point can be inserted only into the currently open and editable player or AI path.", "Čakací bod možno vložiť iba do práve otvorenej a upravovateľnej trasy hráča alebo AI vlaku.");
t.Add("Activity Editor - wait points", "Editor aktivít - čakacie body");
t.Add("Click directly on an already created section of the path currently being edited.", "Kliknite priamo na už vytvorenú časť práve upravovanej trasy.");
// Precondition messages for each editor part begin with the part name, and Slovak also puts the
// part first, with the verb after it.
t.Add("Static consists can be edited only after the player part of the activity is complete.", "Statické súpravy možno upravovať až po dokončení hráčskej časti aktivity.");
t.Add("Activity Editor - static consists", "Editor aktivít - statické súpravy");
t.Add("Activity Editor - static consist", "Editor aktivít - statická súprava");
t.Add("Traffic can be added only after the player path, service and timetable have been completed and saved.", "AI prevádzku možno pridať až po dokončení a uložení trasy hráča, služby a cestovného poriadku.");
// The Slovak value equals the English key, but the entry is still listed so the lookup finds an
// explicit translation for this msgid. The same holds for the other identical pairs in this table.
t.Add("Traffic ID", "Traffic ID");
t.Add("The Traffic file already exists:\n", "Súbor Traffic už existuje:\n");
t.Add("\n\nChoose a different Traffic ID so the editor does not overwrite another .trf file.", "\n\nZvoľte iné Traffic ID, aby editor neprepísal cudzí súbor .trf.");
// Quoted menu names inside the value use Slovak quotation marks „…“ and the single ellipsis
// character, while the key keeps straight quotes and three dots. Only the key has to match the
// caller's text, so values may use any characters.
t.Add("The AI train is ready for path creation.\n\nDraw the path on the map just like the player path. Once it has both a start and an end point, choose 'Finish AI path and timetable...' in Activity Editor.", "AI vlak je pripravený na vytvorenie trasy.\n\nV mape nakreslite jeho trasu rovnako ako trasu hráča. Keď má počiatočný aj koncový bod, zvoľte „Dokončiť AI trasu a cestovný poriadok…“.");
t.Add("Could not load the AI train consist: ", "Nepodarilo sa načítať súpravu AI vlaku: ");
t.Add("The original AI path was not found. The editor will create a new empty path.", "Pôvodná AI cesta sa nenašla. Editor vytvorí novú prázdnu trasu.");
t.Add("Edit the AI path on the map. Then choose 'Finish AI path and timetable...'.", "V mape upravte trasu AI vlaku. Po dokončení zvoľte „Dokončiť AI trasu a cestovný poriadok…“.");
// These field labels have no colon. The forms with a trailing ':' further down are distinct
// msgids.
t.Add("Service ID (.srv)", "Service ID (.srv)");
t.Add("Path ID (.pat)", "Path ID (.pat)");
// Validation texts name IDs by their English field names, 'Service ID' and 'Path ID'. The Slovak
// values keep those names, matching the untranslated field labels such as 'Service ID (.srv)'.
t.Add("The AI Service ID must not be the same as the Player Service ID.", "AI Service ID nesmie byť rovnaké ako Player Service ID.");
t.Add("The AI Path ID must not be the same as the player path.", "AI Path ID nesmie byť rovnaké ako hráčska cesta.");
// This ends in an opening apostrophe, so an ID and a closing piece are expected after it. The
// translation keeps the apostrophe so the quoted ID is framed the same way.
t.Add("Traffic already contains AI Service ID '", "Traffic už obsahuje AI Service ID '");
t.Add("Traffic already contains AI Path ID '", "Traffic už obsahuje AI Path ID '");
// The service and path variants of 'file already exists' each have a tail beginning with '\n\n',
// which opens the advice paragraph below them.
t.Add("The service file already exists:\n", "Súbor služby už existuje:\n");
t.Add("\n\nChoose a different Service ID.", "\n\nZvoľte iné Service ID.");
t.Add("The path file already exists:\n", "Súbor cesty už existuje:\n");
t.Add("\n\nChoose a different Path ID.", "\n\nZvoľte iné Path ID.");
// This prefix ends with a space. Together with ' contains a character...' below, it shows how
// pieces with leading or trailing spaces join around a field name without doubled or missing
// spaces.
t.Add("Fill in ", "Vyplňte ");
t.Add(" contains a character that cannot be used in a file name.", " obsahuje znak, ktorý nemožno použiť v názve súboru.");
t.Add("The AI path does not have a start point yet.", "AI trasa zatiaľ nemá počiatočný bod.");
t.Add("The AI path must have an end point.", "AI trasa musí mať koncový bod.");
t.Add("The AI path contains broken or invalid nodes. Repair it first.", "AI trasa obsahuje poškodené alebo neplatné uzly. Najprv ju opravte.");
// The value combines a two-newline paragraph break with a trailing label. A service name follows,
// and '\nStops: ' from the next entry can then begin the following line.
t.Add("The AI train was saved to Traffic.\n\nService: ", "AI vlak bol uložený do AI prevádzky.\n\nSlužba: ");
t.Add("\nStops: ", "\nZastávky: ");
// It starts with '\n\n', so this sentence forms its own paragraph after the service and stops
// text.
t.Add("\n\nThe editor has returned to the player path. Remember to save the .act activity afterwards.", "\n\nEditor sa vrátil na trasu hráča. Zmeny zapíšete do aktivity uložením súboru .act.");
t.Add("Could not save the AI train.\n\n", "AI vlak sa nepodarilo uložiť.\n\n");
t.Add("Discard the unfinished AI path edit?", "Zahodiť rozpracovanú úpravu AI trasy?");
t.Add("Could not update the Traffic file.\n\n", "Súbor Traffic sa nepodarilo aktualizovať.\n\n");
t.Add("Traffic file already exists: ", "Súbor Traffic už existuje: ");
// This filter has a single label/pattern pair, unlike the four-part filter near the top. Both are
// separate msgids, and each keeps its pattern unchanged.
t.Add("MSTS/Open Rails Activity (*.act)|*.act", "MSTS/Open Rails aktivita (*.act)|*.act");
t.Add("The new activity cannot be saved as .act yet.\n\n", "Novú aktivitu ešte nemožno uložiť ako .act.\n\n");
// This is the first of three pieces ending in a space or in '\n\n'. Taken in order they form one
// long explanation, and each piece is translated to end where the next Slovak piece begins.
t.Add("First complete the Player path and confirm the path metadata. Then select the stops, ", "Najprv dokončite Player path a potvrďte metadáta cesty. Potom vyberte zastávky, ");
// This is the middle piece. A second middle piece further down opens with the same first sentence
// but continues differently; it is a separate key.
t.Add("fill in the timetable and passenger counts. Activity Editor will then create its own .pat and .srv files.\n\n", "vyplňte cestovný poriadok a počet cestujúcich. Activity Editor následne vytvorí vlastné súbory .pat a .srv.\n\n");
t.Add("Only then can the complete .act file be saved.", "Až potom možno uložiť kompletný súbor .act.");
t.Add("The activity was saved:\n", "Aktivita bola uložená:\n");
t.Add("Could not save the activity.\n\n", "Aktivitu sa nepodarilo uložiť.\n\n");
t.Add("The new activity has not been saved yet.\n\nDo you want to discard this unfinished activity?", "Nová aktivita ešte nebola uložená.\n\nChcete túto rozpracovanú aktivitu zahodiť?");
t.Add("The activity has been changed. Do you want to save the changes before continuing?", "Aktivita bola zmenená. Chcete zmeny pred pokračovaním uložiť?");
t.Add("The AI path is unfinished and has not been completed. Do you want to discard it?", "AI trasa je rozpracovaná a nebola dokončená. Chcete ju zahodiť?");
t.Add("The player path has been changed. Do you want to save it before continuing?", "Trasa hráča bola zmenená. Chcete ju pred pokračovaním uložiť?");
t.Add("Load a route first.", "Najprv načítajte trať.");
// The message ends with a newline, so the path name that could not be loaded appears on the line
// after the sentence.
t.Add("Player Service refers to a path that could not be loaded:\n", "Player Service odkazuje na cestu, ktorú sa nepodarilo načítať:\n");
t.Add("Activity Editor - path metadata", "Editor aktivít - metadáta cesty");
// The sentence ends in a space, so the next entry's sentence can follow directly on the same line.
t.Add("Enter the Path ID and then create the path directly on the map. This window may remain open. ", "Zadajte Path ID a potom vytvorte trasu priamo v mape. Toto okno môže zostať otvorené. ");
t.Add("OK can be completed only after both the start and end points have been placed.", "OK bude možné dokončiť až po umiestnení počiatočného aj koncového bodu.");
// Labels with a trailing colon translate independently. 'Path ID:' keeps the untranslated 'Path
// ID', while the bare 'Path ID' further down becomes 'ID cesty'. The same words can translate
// differently under different keys.
t.Add("Path ID:", "Path ID:");
t.Add("Path name:", "Názov cesty:");
t.Add("Service ID (.srv):", "Service ID (.srv):");
t.Add("Start name:", "Názov začiatku:");
t.Add("End name:", "Názov cieľa:");
// Button captions that read the same in both languages are kept as identity entries, just like the
// field names above.
t.Add("OK", "OK");
t.Add("Close", "Zavrieť");
t.Add("New activity - basic information", "Nová aktivita - základné údaje");
t.Add("Activity properties", "Vlastnosti aktivity");
t.Add("Cancel", "Zrušiť");
t.Add("Name:", "Názov:");
t.Add("Description:", "Popis:");
// 'Briefing:' stays as it is. An identity value like this still counts as a translation found in
// the table.
t.Add("Briefing:", "Briefing:");
t.Add("Player files:", "Súbory hráča:");
// The 'HH:MM:SS' and 'HH:MM' patterns inside labels keep their English letters in the Slovak text.
// This matches the format hints in the validation messages further down.
t.Add("Start (HH:MM:SS):", "Začiatok (HH:MM:SS):");
t.Add("Duration (HH:MM):", "Trvanie (HH:MM):");
// Season, weather and difficulty values are single-word msgids, each looked up on its own. The
// Slovak difficulty adjectives below all take the feminine ending, and every caller of those keys
// receives that same ending.
t.Add("Spring", "Jar");
t.Add("Summer", "Leto");
t.Add("Autumn", "Jeseň");
t.Add("Winter", "Zima");
t.Add("Season:", "Ročné obdobie:");
// A msgid has one translation for every caller. 'Clear' here becomes the weather word 'Jasno', so
// any caller that looks up the bare word 'Clear' receives that weather word. Texts such as 'Clear
// all' and 'Clear selection' are different keys and get their own wording.
t.Add("Clear", "Jasno");
t.Add("Snow", "Sneh");
t.Add("Rain", "Dážď");
t.Add("Weather:", "Počasie:");
t.Add("Easy", "Ľahká");
t.Add("Medium", "Stredná");
t.Add("Hard", "Ťažká");
t.Add("Difficulty:", "Obtiažnosť:");
// The unit '(m/s)' is kept. The validation message for the starting speed further down repeats the
// same unit.
t.Add("Starting speed (m/s):", "Počiatočná rýchlosť (m/s):");
// A whole paragraph is one key. It names the files to be created, and the Slovak keeps the
// extensions .con, .pat, .srv and .act exactly.
t.Add("After confirming the basic information, select an existing .con consist, enter a Path ID and create the path. After completing the path, select the stops and set arrivals, departures and passenger counts. Activity Editor will then create its own .pat, .srv and .act files.", "Po potvrdení základných údajov vyberte existujúcu súpravu .con, zadajte Path ID a vytvorte trasu. Po dokončení trasy vyberte zastávky, nastavte príchody, odchody a počet cestujúcich. Activity Editor potom vytvorí vlastné súbory .pat, .srv a .act.");
// 'Tr_Activity_File' is a block name and stays as written in the value.
t.Add("For an existing activity, its Player Service, timetable, traffic, events and other Tr_Activity_File content are preserved.", "Pri existujúcej aktivite zostanú zachované jej Player Service, cestovný poriadok, traffic, eventy a ďalší obsah Tr_Activity_File.");
// The message ends with a newline, so the Path and Consist lines built from the pieces below can
// follow on their own lines.
t.Add("Service: new (created when the new Player path is saved)\n", "Služba: nová (vytvorí sa pri uložení novej Player path)\n");
t.Add("Path: ", "Cesta: ");
t.Add("new - not saved yet", "nová - zatiaľ neuložená");
t.Add("Consist: ", "Súprava: ");
// This lowercase phrase fits after a label such as 'Consist: ', so it starts with a small letter
// in both languages.
t.Add("will be selected in the next step", "vyberie sa v ďalšom kroku");
t.Add("Service: ", "Služba: ");
// '(none)' maps to the feminine '(žiadna)', and every caller of this key gets that form. Other
// bracketed placeholders, such as '(no path)' and '(no consist)', are separate keys with their own
// forms.
t.Add("(none)", "(žiadna)");
t.Add("Enter the activity name.", "Zadajte názov aktivity.");
// Validation messages spell out the expected format. The Slovak text keeps the same pattern
// letters, so the hint matches what the user types.
t.Add("The start time must be in HH:MM:SS format.", "Čas začiatku musí byť vo formáte HH:MM:SS.");
t.Add("The duration must be in HH:MM format.", "Trvanie musí byť vo formáte HH:MM.");
t.Add("The starting speed must be a non-negative whole number in m/s.", "Počiatočná rýchlosť musí byť nezáporné celé číslo v m/s.");
// This is two-piece help text: this part ends with a comma and a space, and the next entry
// completes the sentence.
t.Add("A restricted speed zone is saved only in the .act file. Set the speed and warning distance, ", "Pomalá jazda sa ukladá iba do súboru .act. Nastavte rýchlosť a vzdialenosť predzvesti, ");
t.Add("click Add from map, then mark the start and end of the restriction on the map.", "kliknite na Pridať z mapy a potom v mape označte začiatok a koniec obmedzenia.");
// These are one-word column or tab captions. Short keys such as 'Start', 'Warning' and 'Signs'
// share one translation with every other caller that looks up the same word.
t.Add("Start", "Začiatok");
t.Add("Warning", "Predzvesť");
t.Add("Signs", "Značky");
t.Add("Speed (km/h):", "Rýchlosť (km/h):");
t.Add("Warning distance (m):", "Predzvesť (m):");
t.Add("Signs:", "Značky:");
t.Add("Ready.", "Pripravené.");
t.Add("Remove", "Odstrániť");
t.Add("Save values", "Uložiť hodnoty");
t.Add("Add from map", "Pridať z mapy");
// The capitalised START and END inside the prompt become ZAČIATOK and KONIEC, so the emphasis
// survives translation. The bracketed hint about the right button stays at the end.
t.Add("Click the START of the restricted speed zone on the map (right button = cancel).", "Kliknite v mape na ZAČIATOK pomalej jazdy (pravé tlačidlo = zrušiť).");
t.Add("Start saved. Click the END of the restricted speed zone on the map (right button = cancel).", "Začiatok uložený. Kliknite v mape na KONIEC pomalej jazdy (pravé tlačidlo = zrušiť).");
t.Add("Static consist", "Statická súprava");
// The direction words stay lowercase in Slovak as in English, so they read correctly when placed
// inside a longer line.
t.Add("reversed", "obrátene");
t.Add("forward", "dopredu");
// This line has four placeholders. 'cars' is abbreviated to 'voz.', so the word needs no agreement
// with {2}: 1, 3 and 7 all print as 'voz.'. The '{2} cars' line near the top uses the same
// abbreviation.
t.Add("ID {0} | {1} | {2} cars | {3}", "ID {0} | {1} | {2} voz. | {3}");
// The text ends with a space so the next entry's sentence continues the same paragraph.
t.Add("A static consist is saved directly in the .act file. Click Add consist, select an existing .con, then click the track on the map where it should stand. ", "Statická súprava sa ukladá priamo do súboru .act. Kliknite na Pridať súpravu, vyberte existujúci súbor .con a potom kliknite v mape na koľaj, kde má stáť. ");
t.Add("The consist can later be moved, reversed or removed.", "Súpravu možno neskôr premiestniť, obrátiť alebo odstrániť.");
t.Add("Add consist...", "Pridať súpravu...");
t.Add("Move on map", "Premiestniť v mape");
t.Add("Reverse direction", "Obrátiť smer");
// This piece ends with an opening apostrophe. The consist name and the short closing piece "'?"
// complete the question.
t.Add("Remove static consist '", "Odstrániť statickú súpravu '");
// This is a shared closing piece. Any caller appending "'?" after a quoted name gets the same
// unchanged text, since both languages use the same characters here.
t.Add("'?", "'?");
t.Add("Move the mouse over the track; the consist will move along it. Left-click to confirm the position, right-click to cancel.", "Pohybujte myšou nad koľajou; súprava sa po nej posúva. Ľavým tlačidlom potvrďte polohu, pravým ju zrušte.");
t.Add("Click the track on the map where the static consist should stand (right button = cancel).", "Kliknite v mape na koľaj, kde má statická súprava stáť (pravé tlačidlo = zrušiť).");
t.Add("(unnamed station)", "(bez názvu stanice)");
t.Add("Activity Editor - stops on path", "Editor aktivít - zastávky na trase");
t.Add("Select the platforms where the player train should stop. The list follows the travel order on the newly created path.", "Začiarknite nástupištia, na ktorých má hráčsky vlak zastaviť. Zoznam je v poradí jazdy po práve vytvorenej trase.");
t.Add("Timetable...", "Cestovný poriadok...");
t.Add("Select all", "Vybrať všetko");
t.Add("Clear selection", "Zrušiť výber");
// This is the same wording as the earlier msgid, but without the trailing blank line, so it is a
// separate entry.
t.Add("No platform was found on the created path.", "Na vytvorenej trase sa nenašlo žiadne nástupište.");
t.Add("Select at least one stop.", "Vyberte aspoň jednu zastávku.");
t.Add("Activity Editor - player timetable", "Editor aktivít - cestovný poriadok hráča");
// A long help paragraph is a single msgid. Changing any character of the English text, even one
// space, means this entry no longer matches and a new translation is needed.
t.Add("On first opening, times are set to the activity start time. Arrival at the first stop is fixed only when the player path starts at that platform; otherwise the arrival can be edited. The Passengers column is saved to the .act file for the specific platform.", "Pri prvom otvorení sú časy nastavené na čas začiatku aktivity. Príchod do prvej zastávky je pevne zviazaný so začiatkom aktivity iba vtedy, keď cesta hráča začína pri tomto nástupišti; inak možno príchod zmeniť. Stĺpec Cestujúci sa uloží do súboru .act pre konkrétne nástupište.");
t.Add("Station / platform", "Stanica / nástupište");
t.Add("Arrival", "Príchod");
t.Add("Passengers", "Cestujúci");
// These pieces go around a stop label. This key, then a stop label '3', then the '. Use HH:MM:SS.'
// key, in that order, give 'Neplatný čas príchodu pri zastávke 3. Použite HH:MM:SS.'. The trailing
// and leading spaces of each piece supply the gaps.
t.Add("Invalid arrival time at stop ", "Neplatný čas príchodu pri zastávke ");
t.Add(". Use HH:MM:SS.", ". Použite HH:MM:SS.");
t.Add("Invalid departure time at stop ", "Neplatný čas odchodu pri zastávke ");
// This prefix pairs with ' must be a non-negative whole number.' below, with the stop label
// between them.
t.Add("Passenger count at stop ", "Počet cestujúcich pri zastávke ");
t.Add(" must be a non-negative whole number.", " musí byť nezáporné celé číslo.");
// This is another prefix and suffix around a stop label. Slovak changes the preposition with the
// verb ('zo zastávky' for departure, 'do zastávky' for arrival). Each prefix is therefore its own
// key rather than one shared 'at stop' piece.
t.Add("Departure at stop ", "Odchod zo zastávky ");
t.Add(" must not be earlier than arrival.", " nesmie byť skôr než príchod.");
t.Add("Arrival at stop ", "Príchod do zastávky ");
t.Add(" must not be earlier than departure from the previous stop.", " nesmie byť skôr než odchod z predchádzajúcej zastávky.");
// This line has five placeholders, with the abbreviated 'zast.' after {4}. The abbreviation reads
// the same for any count, for example 1 or 12.
t.Add("{0} | {1} | {2} | {3} | {4} stops", "{0} | {1} | {2} | {3} | {4} zast.");
t.Add("(no service)", "(bez služby)");
t.Add("(no path)", "(bez cesty)");
// The bracketed placeholders all use 'bez' with the genitive: 'bez služby', 'bez cesty', 'bez
// súpravy'. Each is its own key.
t.Add("(no consist)", "(bez súpravy)");
t.Add("Activity Editor - AI train", "Editor aktivít - AI vlak");
t.Add("Set the AI service and its path. After confirmation you will return to the map, where you can draw the path just like the player path. Then use 'Finish AI path and timetable'.", "Nastavte AI službu a jej cestu. Po potvrdení sa vrátite do mapy, kde trasu nakreslíte rovnako ako trasu hráča. Potom zvoľte „Dokončiť AI trasu a cestovný poriadok…“.");
t.Add("AI service name:", "Názov AI služby:");
t.Add("Path ID (.pat):", "Path ID (.pat):");
t.Add("AI train start:", "Začiatok AI vlaku:");
t.Add("Enter the start time as HH:MM:SS.", "Čas začiatku zadajte vo formáte HH:MM:SS.");
t.Add("Activity Editor - AI train stops", "Editor aktivít - zastávky AI vlaku");
// The text refers to the 'No stops' button by its caption. The Slovak quotes 'Bez zastavenia',
// which is the value stored for that key just below, so the two agree.
t.Add("Select the platforms where the AI train should stop. If the train should only pass through, use 'No stops'.", "Vyberte nástupištia, na ktorých má AI vlak zastaviť. Ak má iba prejsť, zvoľte „Bez zastavenia“.");
t.Add("No stops", "Bez zastavenia");
t.Add("No platform was found on the created path. The AI train can be saved as a non-stop train.", "Na vytvorenej trase sa nenašlo žiadne nástupište. AI vlak možno uložiť ako priebežný vlak bez zastavenia.");
t.Add("Select at least one stop, or use 'No stops'.", "Vyberte aspoň jednu zastávku alebo použite „Bez zastavenia“.");
t.Add("Activity Editor - AI train timetable", "Editor aktivít - cestovný poriadok AI vlaku");
// The value drops the English 'is' and ends with a colon and a space. An appended start time
// therefore reads 'Začiatok AI vlaku: 08:15:00'.
t.Add("AI train start is ", "Začiatok AI vlaku: ");
// The text begins with '. ' to close the sentence around the start time inserted before it.
t.Add(". Stop times must follow the travel order and must not be earlier than the service start.", ". Časy zastávok musia zodpovedať poradiu jazdy a nesmú byť skoršie než začiatok služby. V stĺpci Cestujúci zadajte počet čakajúcich cestujúcich pre dané nástupište.");
t.Add("Arrival must not be earlier than the AI train start.", "Príchod nesmie byť skôr než začiatok AI vlaku.");
t.Add("Activity Editor - AI traffic", "Editor aktivít - AI prevádzka");
t.Add("Each AI train has its own .srv and .pat. All AI services in this activity are written to one .trf file and also to Traffic_Definition in the .act file.", "Každý AI vlak má vlastné súbory .srv a .pat. Všetky AI služby tejto aktivity sa zapisujú do jedného súboru .trf a zároveň do Traffic_Definition v súbore .act.");
t.Add("Traffic ID (.trf):", "Traffic ID (.trf):");
t.Add("Apply", "Použiť");
t.Add("Add AI train...", "Pridať AI vlak...");
t.Add("Edit AI train...", "Upraviť AI vlak...");
t.Add("Traffic ID is set to: ", "Traffic ID je nastavené na: ");
// This is the opening piece of a removal question. Its closing piece starts with "'?" and
// continues with a blank line and an explanation, which makes it a different key from the bare
// "'?" above.
t.Add("Remove AI train '", "Odstrániť AI vlak '");
t.Add("'?\n\nThe editor will remove its Traffic entry and also its own .srv and .pat files.", "'?\n\nEditor odstráni jeho záznam z Trafficu aj jeho vlastné súbory .srv a .pat.");
t.Add("Activity Editor - select consist", "Editor aktivít - výber súpravy");
t.Add("Select", "Vybrať");
t.Add("Search:", "Hľadať:");
t.Add("Select a consist.", "Vyberte súpravu.");
// '{2:0.00}' keeps two decimals: a length of 85.456 prints as '85.46 m'. The runs of three spaces
// around the bars are kept in the value, so the columns look the same in both languages.
t.Add("File: {0}.con   |   vehicles: {1}   |   length from Wagon(Size): {2:0.00} m{3}", "Súbor: {0}.con   |   vozidiel: {1}   |   dĺžka podľa Wagon(Size): {2:0.00} m{3}");
// It starts with a newline, so the warning shows on a line below whatever it is appended to.
t.Add("\nWarning: the Size dimensions could not be loaded for at least one vehicle, so the preview will be incomplete.", "\nPozor: najmenej pri jednom vozidle sa nepodarilo načítať rozmery Size, preto bude náhľad neúplný.");
// This is a three-piece message: a head with a blank line, a sentence ending in a space, and a
// final sentence. Keeping each piece's ending lets the pieces be joined in order.
t.Add("Wagon(Size) could not be loaded for at least one vehicle.\n\n", "Pri najmenej jednom vozidle sa nepodarilo načítať Wagon(Size).\n\n");
t.Add("The train position preview requires the actual dimensions of all vehicles, so this consist cannot be used yet. ", "Náhľad polohy vlaku vyžaduje skutočné rozmery všetkých vozidiel, preto túto súpravu zatiaľ nemožno použiť. ");
t.Add("Check the consist .eng/.wag files.", "Skontrolujte súbory .eng/.wag súpravy.");
t.Add("Activity Editor v1 does not yet edit compressed MSTS .act files. Save the activity as an uncompressed text .act file first.", "Activity Editor v1 zatiaľ neupravuje komprimované súbory MSTS .act. Najprv uložte aktivitu ako nekomprimovaný textový súbor .act.");
t.Add("The file does not appear to be a text MSTS/Open Rails STF file.", "Súbor nevyzerá ako textový súbor MSTS/Open Rails STF.");
t.Add("Traffic ID is empty.", "Traffic ID nie je vyplnené.");
t.Add("The Tr_Activity_File block was not found in the activity.", "V aktivite sa nenašiel blok Tr_Activity_File.");
// The text ends with a space because the name of the missing block is appended. The Slovak wording
// is rearranged so the block name comes last: 'V aktivite sa nenašiel blok ...'.
t.Add("The following block was not found in the activity: ", "V aktivite sa nenašiel blok ");
t.Add("The Tr_Activity_Header block was not found in the activity.", "V aktivite sa nenašiel blok Tr_Activity_Header.");
t.Add("Unterminated block ", "Neukončený blok ");
t.Add("No consist is selected.", "Nie je vybraná súprava.");
t.Add("The player path has not been created.", "Hráčska cesta nebola vytvorená.");
t.Add("No AI consist is selected.", "Nie je vybraná AI súprava.");
t.Add("The AI path has not been created.", "AI cesta nebola vytvorená.");
t.Add("Wait for a set time", "Čakať zadaný čas");
// Each wait-point function has a short name msgid and a longer description msgid. The descriptions
// contain the numeric codes and ranges of the function, and the Slovak text keeps every code,
// range and unit digit for digit.
t.Add("Classic wait point. When the train reaches the point, it stops and waits for the specified number of minutes and seconds. The value is stored directly as seconds in the .pat file.", "Klasický čakací bod. Vlak po dosiahnutí bodu zastaví a čaká zadaný počet minút a sekúnd. Hodnota je uložená priamo ako počet sekúnd v súbore .pat.");
t.Add("Wait until a specific time", "Čakať do konkrétneho času");
// Pattern letters inside codes such as '3HHMM' or '4NNSS' stay as written, since they describe a
// digit layout rather than words.
t.Add("Open Rails waits until the specified HH:MM time. Internally, code 3HHMM is used. For AI this is useful, for example, for an exact departure from a point on the path.", "Open Rails čaká do zadaného času HH:MM. Interne sa používa kód 3HHMM. Pri AI je to vhodné napríklad na presný odchod z miesta na trase.");
t.Add("Uncouple cars - keep the front part", "Odpojiť vozne - ponechať prednú časť");
t.Add("After stopping, the train is split. The specified number of vehicles from the front of the train in the current direction of travel remain coupled (locomotives are counted). The uncoupled part becomes a static consist. Code 4NNSS.", "Po zastavení sa súprava rozdelí. Pripojený zostane zadaný počet vozidiel od čela vlaku v aktuálnom smere jazdy (lokomotívy sa započítavajú). Odpojená časť sa stane statickou súpravou. Kód 4NNSS.");
t.Add("Uncouple cars - keep the rear part", "Odpojiť vozne - ponechať zadnú časť");
t.Add("After stopping, the train is split and the specified number of vehicles from the rear end in the current direction of travel remain coupled. Locomotives are counted. Code 5NNSS.", "Po zastavení sa súprava rozdelí a pripojený zostane zadaný počet vozidiel od zadného konca v aktuálnom smere jazdy. Lokomotívy sa započítavajú. Kód 5NNSS.");
t.Add("Join another train / Join & split", "Spojiť s iným vlakom / Join & split");
t.Add("Code 60001. OR treats the point as an unconditional join with a nearby train. It is used for joining and splitting trains in activities.", "Kód 60001. OR vyhodnotí bod ako bezpodmienečné spojenie s blízkym vlakom. Používa sa na spájanie a rozdeľovanie vlakov v aktivitách.");
t.Add("Number of cars to attach / leave", "Počet vozňov na pripojenie / ponechanie");
// The range '49900-49999' and the stated meaning of 0 are kept exactly; only the explanatory words
// change.
t.Add("Special OpenRails Evolution function (49900-49999). Sets the number of cars to leave or take over during the following joining operation between live trains. A value of 0 means all possible cars except the locomotive.", "Špeciálna funkcia OpenRails Evolution (49900-49999). Nastaví počet vozňov, ktoré sa majú pri nasledujúcej operácii spojenia medzi živými vlakmi ponechať alebo prevziať. Hodnota 0 znamená všetky možné vozne okrem lokomotívy.");
t.Add("AI has priority over player", "AI má prednosť pred hráčom");
t.Add("Special OpenRails Evolution point, code 40000. When reached, it gives AI traffic priority over the player train when setting the route. Intended for an AI train.", "Špeciálny bod OpenRails Evolution, kód 40000. Po jeho dosiahnutí dá AI prevádzke pri stavaní cesty prednosť pred vlakom hráča. Určené pre AI vlak.");
t.Add("AI without power - allow pushing", "AI bez napätia - nechať sa tlačiť");
t.Add("Special OpenRails Evolution point, code 40001. At this point the AI switches to an unpowered state; the runtime uses this function for a power outage and a situation where the AI is pushed by the player. Intended for AI.", "Špeciálny bod OpenRails Evolution, kód 40001. V tomto bode AI prejde do stavu bez napätia; runtime túto funkciu používa pri výpadku napájania a v situácii, keď AI tlačí hráč. Určené pre AI.");
t.Add("Stop before the normal station stopping point", "Zastaviť pred bežným miestom zastavenia v stanici");
// Metre ranges such as '1-899 m' keep the ASCII hyphen of the key here. Some later values use an
// en dash instead, which changes only what is shown.
t.Add("Special OpenRails Evolution point (49001-49899). Moves the AI stopping position in the station by the specified number of metres before the standard stopping point. Range 1-899 m.", "Špeciálny bod OpenRails Evolution (49001-49899). Posunie miesto zastavenia AI v stanici o zadaný počet metrov pred štandardný bod zastavenia. Rozsah 1-899 m.");
t.Add("Stop after the normal station stopping point", "Zastaviť za bežným miestom zastavenia v stanici");
t.Add("Special OpenRails Evolution point (59001-59899). Moves the AI stopping position in the station by the specified number of metres after the standard stopping point. Range 1-899 m.", "Špeciálny bod OpenRails Evolution (59001-59899). Posunie miesto zastavenia AI v stanici o zadaný počet metrov za štandardný bod zastavenia. Rozsah 1-899 m.");
t.Add("Request permission to pass a signal at Stop", "Požiadať o povolenie prejsť návestidlo Stoj");
t.Add("Code 60002. When the AI reaches this point, it asks OR for permission to pass the next signal at Stop. The runtime then handles the permission and a short wait.", "Kód 60002. Keď AI dosiahne tento bod, požiada OR o povolenie prejsť nasledujúce návestidlo v polohe Stoj. Runtime potom spracuje povolenie a krátke čakanie.");
t.Add("Sound horn for 1-10 seconds", "Zahúkať 1-10 sekúnd");
t.Add("Codes 60011-60020. At this point the AI uses the horn for the specified duration. For 1 s, OpenRails Evolution autopilot uses a short whistle; a longer value means horn sounding.", "Kódy 60011-60020. V tomto bode AI použije húkačku počas zadanej doby. Pri 1 s používa autopilot OpenRails Evolution krátke zapísknutie; dlhšia hodnota znamená húkanie.");
t.Add("US horn sequence", "Americká sekvencia húkania");
t.Add("Code 60021. OR starts the predefined US horn sequence.", "Kód 60021. OR spustí preddefinovanú americkú sekvenciu húkania.");
t.Add("Wait point", "Čakací bod");
t.Add("Select a function on the left.", "Vyberte funkciu vľavo.");
// Captions ending in '(WP)' keep the abbreviation unchanged. 'WP' is also an identity entry
// further down.
t.Add("Add wait point (WP)", "Pridať čakací bod (WP)");
t.Add("Edit wait point (WP)", "Upraviť čakací bod (WP)");
t.Add("Remove wait point (WP)", "Odstrániť čakací bod (WP)");
// This is a label prefix with a trailing space; a path name follows it.
t.Add("AI path: ", "AI trasa: ");
t.Add("Finish AI path and timetable...", "Dokončiť AI trasu a cestovný poriadok...");
t.Add("Player path", "Trasa hráča");
t.Add("Save player path...", "Uložiť trasu hráča...");
// ' | path: new' is a single key rather than ' | path: ' followed by a translated 'new'. This lets
// the Slovak 'nová' be chosen here in the right gender.
t.Add(" | path: new", " | cesta: nová");
t.Add(" | consist: (none)", " | súprava: (žiadna)");
// ' | AI: ' and ' (edit: ' open further fields of the status line. The closing bracket is not part
// of these keys.
t.Add(" | AI: ", " | AI: ");
t.Add(" (edit: ", " (úprava: ");
t.Add(" | static: ", " | statické: ");
t.Add("Current: ", "Aktuálna: ");
// 'Current: (none)' is stored whole, separate from 'Current: ' plus '(none)'. Both keep 'Aktuálna'
// in the value.
t.Add("Current: (none)", "Aktuálna: (žiadna)");
// An underscore before a letter marks a menu access key. The translation keeps one underscore,
// placed at the start of the Slovak word, so the menu still has a shortcut letter.
t.Add("_Activity-Editor", "_Editor aktivít");
// The '==' markers at both ends are copied unchanged around the translated words.
t.Add("==Supporting MSTS/Open Rails activities==", "==Podpora aktivít MSTS/Open Rails==");
t.Add("New activity...", "Nová aktivita...");
t.Add("Open activity...", "Otvoriť aktivitu...");
t.Add("Properties...", "Vlastnosti...");
t.Add("Player consist...", "Súprava hráča...");
t.Add("Stops and timetable...", "Zastávky a cestovný poriadok...");
t.Add("Wait points (WP)...", "Čakacie body (WP)...");
t.Add("Restricted speed zones...", "Pomalé jazdy...");
t.Add("AI traffic (Traffic)...", "AI prevádzka (Traffic)...");
t.Add("Static consists...", "Statické súpravy...");
t.Add("Cancel AI path editing", "Zrušiť úpravu AI trasy");
t.Add("Save activity", "Uložiť aktivitu");
t.Add("Save activity as...", "Uložiť aktivitu ako...");
t.Add("Path belongs to current activity", "Trasa patrí k aktuálnej aktivite");
t.Add("Load path", "Načítať trasu");
t.Add("Show other paths", "Zobraziť ostatné trasy");
t.Add("New path", "Nová trasa");
t.Add("Extend with other path", "Predĺžiť inou trasou");
t.Add("Edit path metadata", "Upraviť metadáta trasy");
t.Add("Reverse path", "Obrátiť trasu");
t.Add("Show chart", "Zobraziť graf");
t.Add("Save visited stations", "Uložiť prejdené stanice");
t.Add("Highlight last-drawn section", "Zvýrazniť naposledy nakreslený úsek");
t.Add("Enable editing", "Povoliť úpravy");
t.Add("Show current mouse action", "Zobraziť aktuálnu akciu myši");
t.Add("Shift-PgUp also extends path", "Shift-PgUp tiež predlžuje trasu");
t.Add("Auto-fix broken nodes", "Automaticky opraviť poškodené uzly");
t.Add("Auto-fix all broken paths", "Automaticky opraviť všetky poškodené trasy");
t.Add("Close activity", "Zavrieť aktivitu");
t.Add("Wait point (WP)", "Čakací bod (WP)");
t.Add("Wait point type / WP", "Typ čakacieho bodu / WP");
t.Add("Waiting", "Čakanie");
t.Add("Train operations", "Manipulácia so súpravou");
t.Add("AI traffic - OpenRails Evolution", "AI prevádzka - OpenRails Evolution");
t.Add("Sound / horn", "Zvuk / húkanie");
t.Add("Wait:", "Čakať:");
t.Add("Wait until:", "Čakať do:");
t.Add("Cars to keep:", "Ponechať vozňov:");
// The two leading spaces are part of both the key and the value, which indents this label under
// the one before it.
t.Add("  wait after uncoupling:", "  čakať po odpojení:");
t.Add("Stop offset:", "Posun zastavenia:");
t.Add("Number of cars:", "Počet vozňov:");
// Leading spaces again belong to both the key and the value, so the hint stays indented.
t.Add("  (0 = all possible)", "  (0 = všetky možné)");
t.Add("Horn duration:", "Dĺžka húkania:");
// This unit and range suffix has a leading space and is identical in both languages.
t.Add(" s (1-10)", " s (1-10)");
t.Add("Technical value stored in .pat", "Technická hodnota uložená v súbore .pat");
// 'Decimal: ' and '     Hex: ' carry their own padding. The five spaces before 'Hex' are kept, so
// the two values line up in the Slovak text too.
t.Add("Decimal: ", "Desiatkovo: ");
t.Add("     Hex: ", "     Hex: ");
t.Add("You do not need to enter the value manually - the editor creates it from the selected function.", "Hodnotu netreba zadávať ručne - editor ju vytvorí podľa zvolenej funkcie.");
// The route load errors put '\n' between the headline and the detail and use {0} and {1} for
// names. The Slovak headline is the same for all four, so only the detail line differs.
t.Add("Route cannot be loaded.\nExtension {0} is not supported", "Trať sa nedá načítať.\nPrípona {0} nie je podporovaná");
t.Add("Route cannot be loaded.\n{0} does not exist", "Trať sa nedá načítať.\n{0} neexistuje");
t.Add("Route cannot be loaded.\nWhile trying to open {0} the folder {1} was inferred as (MSTS or similar) install folder but does not contain expected files", "Trať sa nedá načítať.\nPri pokuse otvoriť {0} bol priečinok {1} rozpoznaný ako inštalačný priečinok MSTS (alebo podobný), ale neobsahuje očakávané súbory");
t.Add("Route cannot be loaded.\n{0} somehow could not be translated into a loadable route", "Trať sa nedá načítať.\n{0} sa nepodarilo previesť na načítateľnú trať");
// Three consecutive entries form one warning: the first ends with a space, and the other two are
// full sentences.
t.Add("This will open every single .pat file for this route, (try to) fix all broken nodes, and save the modified path. ", "Týmto sa otvorí každý súbor .pat tejto trate, program sa pokúsi opraviť všetky poškodené uzly a upravenú cestu uloží. ");
t.Add("Potentially it will therefore change all .pat files on disc.", "Môže teda dôjsť k zmene všetkých súborov .pat na disku.");
t.Add("This can be useful when a route has been changed and you want all paths to be corrected.", "To môže byť užitočné po zmene trate, keď chcete opraviť všetky cesty.");
t.Add("Select item text color", "Vybrať farbu textu položiek");
// This has three placeholders: a range {0}-{1} and a factor {2}. With 1, 16 and 4, the Slovak text
// reads 'Načítavam terénne súbory ACE 1-16 (zmenšené faktorom 4)'.
t.Add("Loading terrain ace-files {0}-{1} (scaled down with a factor {2})", "Načítavam terénne súbory ACE {0}-{1} (zmenšené faktorom {2})");
t.Add("Rescaling previously loaded ace-files", "Mením mierku predtým načítaných súborov ACE");
t.Add("The .json file could not be read properly.", "Súbor .json sa nepodarilo správne načítať.");
t.Add("Some labels could not be read properly.", "Niektoré popisky sa nepodarilo správne načítať.");
t.Add("None of the labels could be read properly", "Žiadny z popiskov sa nepodarilo správne načítať");
t.Add("There were no labels read", "Neboli načítané žiadne popisky");
t.Add("Processing .pat file ", "Spracúvam súbor .pat ");
t.Add("The selected path contains no or only 1 node. The current path was not extended.", "Vybraná cesta neobsahuje žiadny alebo iba jeden uzol. Aktuálna cesta nebola predĺžená.");
t.Add("The selected path has been added as tail and then reconnected.", "Vybraná cesta bola pridaná ako pokračovanie a znovu pripojená.");
t.Add("The selected path has been added as tail. It was not possible to reconnect automatically.", "Vybraná cesta bola pridaná ako pokračovanie. Automatické opätovné pripojenie sa nepodarilo.");
// Numeric strings are entered as keys that map to the same digits, so the table gives them back
// unchanged.
t.Add("11", "11");
// In shortcut help lines, a tab separates the key from its description and a trailing '\n' ends
// each line, so the lines can be joined into one block. The translation writes key names as
// 'Ctrl+R' instead of 'ctrl-R' and keeps the tab and newline.
t.Add("ctrl-R\tReload the route\n", "Ctrl+R\tZnova načítať trať\n");
t.Add("Q\tQuit\n", "Q\tUkončiť\n");
// The Slovak for '=' and '-' drops the bracketed '(and keep zooming)'. It expresses the repeated
// action with the imperfective 'Približovať', while the shift variants use the perfective
// 'Priblížiť' for a single step.
t.Add("=\tZoom-in (and keep zooming)\n", "=\tPribližovať\n");
t.Add("shift-=\tZoom-in\n", "Shift+=\tPriblížiť\n");
t.Add("-\tZoom-out (and keep zooming)\n", "-\tVzďaľovať\n");
t.Add("shift--\tZoom-out\n", "Shift+-\tOddialiť\n");
t.Add("Z\tZoom to tile\n", "Z\tPriblížiť na dlaždicu\n");
t.Add("M\tToggle zoom center\n", "M\tPrepnúť stred približovania\n");
t.Add("R\tZoom reset\n", "R\tObnoviť priblíženie\n");
t.Add("L\tAdd label\n", "L\tPridať popisok\n");
// Two tabs after the key align the description with the other lines. The tab count is kept per
// line, so the 'Shift+C' and 'šípka nahor' lines keep their double tab.
t.Add("shift-C\t\tShift center to current mouse location\n", "Shift+C\t\tPresunúť stred na aktuálnu polohu myši\n");
// Arrow-key names are spelled out in Slovak words, and the tab and newline structure stays as in
// the key.
t.Add("left arrow\tShift left\n", "šípka vľavo\tPosunúť vľavo\n");
t.Add("down arrow\tShift down\n", "šípka nadol\tPosunúť nadol\n");
t.Add("right arrow\tShift right\n", "šípka vpravo\tPosunúť vpravo\n");
t.Add("up arrow\t\tShift up\n", "šípka nahor\t\tPosunúť nahor\n");
t.Add("F5\tShow speed-limits\n", "F5\tZobraziť rýchlostné limity\n");
t.Add("shift-F5\tShow mileposts\n", "Shift+F5\tZobraziť kilometrovníky\n");
t.Add("F6\tShow terrain\n", "F6\tZobraziť terén\n");
t.Add("ctrl-F6\tShow DM terrain\n", "Ctrl+F6\tZobraziť DM terén\n");
t.Add("shift-F6\tShow terrain patch lines\n", "Shift+F6\tZobraziť hranice dielov terénu\n");
t.Add("F7\tshow signals\n", "F7\tZobraziť návestidlá\n");
t.Add("F8\tShow platforms\n", "F8\tZobraziť nástupištia\n");
t.Add("shift-F8\tShow platform-names\n", "Shift+F8\tZobraziť názvy nástupíšť\n");
t.Add("F9\tShow sidings\n", "F9\tZobraziť vedľajšie koľaje\n");
t.Add("shift-F9\tShow siding-names\n", "Shift+F9\tZobraziť názvy vedľajších koľají\n");
t.Add("F10\tHighlight tracks\n", "F10\tZvýrazniť trate\n");
t.Add("shift-F10\tHighlight items\n", "Shift+F10\tZvýrazniť položky\n");
t.Add("F11\tShow path\n", "F11\tZobraziť cestu\n");
t.Add("shift-F11\tShow raw path\n", "Shift+F11\tZobraziť surovú cestu\n");
t.Add("C\t\tShift to center of current path node\n", "C\t\tPresunúť na stred aktuálneho uzla cesty\n");
t.Add("PgUp\t\tShow more of the path\n", "PgUp\t\tZobraziť väčšiu časť cesty\n");
t.Add("PgDn\t\tShow less of the path\n", "PgDn\t\tZobraziť menšiu časť cesty\n");
t.Add("shift-PgUp\tShow the full path\n", "Shift+PgUp\tZobraziť celú cestu\n");
t.Add("shift-PgDn\tShow only start point of path\n", "Shift+PgDn\tZobraziť iba začiatočný bod cesty\n");
t.Add("E\t\tPlace end-point\n", "E\t\tUmiestniť koncový bod\n");
t.Add("W\t\tPlace a wait-point\n", "W\t\tUmiestniť čakací bod\n");
t.Add("ctrl-Z\t\tUndo in path editor\n", "Ctrl+Z\t\tSpäť v editore ciest\n");
t.Add("ctrl-Y\t\tRedo in path editor\n", "Ctrl+Y\t\tZnova v editore ciest\n");
t.Add("alt-?\t\tVarious keys to open submenus\n", "Alt+?\t\tRôzne klávesy na otvorenie podponúk\n");
t.Add("Keyboard shortcuts", "Klávesové skratky");
// Both the key and the value contain the arrow character '→'. The key must match the caller's
// text, including this non-ASCII character.
t.Add("Right column → Open Rails Trackviewer", "Pravý stĺpec → Open Rails TrackViewer");
t.Add("Do you want to go to the website?", "Chcete prejsť na webovú stránku?");
t.Add("Label", "Popisok");
t.Add("Delete label", "Odstrániť popisok");
t.Add("Result of auto correcting all paths", "Výsledok automatickej opravy všetkých ciest");
// A newline and twelve spaces at the start are part of both the key and the value, so the text
// sits on its own indented line.
t.Add("\n            Save the above overview", "\n            Uložiť vyššie uvedený prehľad");
t.Add("directly", "priamo");
t.Add("individually with confirmation", "jednotlivo s potvrdením");
t.Add("\n            Cancel", "\n            Zrušiť");
// This continuation piece starts with 'seconds.' and has a double space before the number. The
// number and its meaning are kept as given.
t.Add("seconds.  11 = American horn sequence.", "sekúnd.  11 = americká sekvencia trúbenia.");
t.Add("_File", "_Súbor");
t.Add("(Re)load route (ctrl-R)", "(Znova) načítať trať (Ctrl+R)");
t.Add("_View", "_Zobrazenie");
t.Add("Show raw path from .pat file (shift-F11)", "Zobraziť surovú cestu zo súboru .pat (Shift+F11)");
t.Add("Labels", "Popisky");
t.Add("Show labels", "Zobraziť popisky");
t.Add("For adding a label, press L", "Na pridanie popisku stlačte L");
t.Add("Load labels", "Načítať popisky");
t.Add("Save labels", "Uložiť popisky");
t.Add("Zoom to tile (Z)", "Priblížiť na dlaždicu (Z)");
t.Add("Zoom reset (R)", "Obnoviť priblíženie (R)");
// An access-key underscore can sit inside a caption. 'Track _items' marks its second word, and the
// Slovak 'Položky _trate' also marks its second word.
t.Add("Track _items", "Položky _trate");
t.Add("Show mileposts (shift-F5)", "Zobraziť kilometrovníky (Shift+F5)");
t.Add("_Statusbar", "_Stavový riadok");
t.Add("Show platform/station names", "Zobraziť názvy nástupíšť/staníc");
t.Add("_Preferences", "_Nastavenia");
t.Add("Zooming is centered on mouse (M)", "Približovanie je centrované na kurzor myši (M)");
// 'Path-_Editor' has the underscore after a hyphen. The Slovak '_Editor ciest' moves it to the
// first letter because the word order changes.
t.Add("Path-_Editor", "_Editor ciest");
t.Add("Auto-fix all broken nodes", "Automaticky opraviť všetky poškodené uzly");
t.Add("_Terrain", "_Terén");
t.Add("Memory reduction options", "Možnosti zníženia spotreby pamäte");
t.Add("No reduction", "Bez zníženia");
t.Add("Automatic reduction", "Automatické zníženie");
// The factor values 2, 4, 8 and 16 are separate keys, each a whole caption. Adding a new factor
// needs a new entry rather than a formatted one.
t.Add("Reduce by linear factor 2", "Znížiť lineárne faktorom 2");
t.Add("Reduce by linear factor 4", "Znížiť lineárne faktorom 4");
t.Add("Reduce by linear factor 8", "Znížiť lineárne faktorom 8");
t.Add("Reduce by linear factor 16", "Znížiť lineárne faktorom 16");
t.Add("_Help", "_Pomoc");
t.Add("Select paths to draw", "Vybrať cesty na vykreslenie");
// Prefixes ending in ' = ' take an index appended after them. 'trackNode' and 'trackItem' are
// technical names that the Slovak text describes in words.
t.Add("trackNode index = ", "index uzla trate = ");
t.Add("trackItem index = ", "index položky trate = ");
t.Add("road trackNode index = ", "index uzla cesty = ");
t.Add("road trackItem index = ", "index položky cesty = ");
t.Add("Edit label", "Upraviť popisok");
t.Add("No action possible\nPerhaps paths are not drawn.", "Nie je možná žiadna akcia\nCesty pravdepodobne nie sú vykreslené.");
t.Add("The .pat file is somehow incomplete. Cannot load the path.", "Súbor .pat je neúplný. Cestu nie je možné načítať.");
t.Add("Question", "Otázka");
// These are single-pair file filters: a label, '|' and a pattern. The pattern after the bar stays
// as in the key.
t.Add("JSON Files (.json)|*.json", "Súbory JSON (.json)|*.json");
t.Add("Javascript Files (.js)|*.js", "Súbory JavaScript (.js)|*.js");
t.Add("PAT Files (.pat)|*.pat", "Súbory PAT (.pat)|*.pat");
t.Add("Text documents (.txt)|*.txt", "Textové dokumenty (.txt)|*.txt");
// {0} is a name and {1} an error text. The error sits on its own line indented by four spaces, and
// the piece ends with a space for a following sentence.
t.Add("A fatal error has occurred and {0} cannot continue.\n\n    {1}\n\nThis error may be due to bad data or a bug. ", "Vyskytla sa závažná chyba a {0} nemôže pokračovať.\n\n    {1}\n\nChybu môžu spôsobovať chybné údaje alebo chyba programu. ");
t.Add("Track Coloring", "Farby trate");
t.Add("Center around station", "Vycentrovať na stanicu");
t.Add("Center around platform", "Vycentrovať na nástupište");
t.Add("Center around siding", "Vycentrovať na vedľajšiu koľaj");
t.Add("Show longitude/latitude", "Zobraziť zemepisnú dĺžku/šírku");
t.Add("Zoom in (=)", "Priblížiť (=)");
t.Add("Zoom out (-)", "Oddialiť (-)");
t.Add("Interactives", "Interaktívne prvky");
t.Add("Show also other signals", "Zobraziť aj ostatné návestidlá");
t.Add("Show fuel/pickups", "Zobraziť miesta doplnenia paliva/nakládky");
t.Add("Show patch lines (shift-F6)", "Zobraziť hranice dielov terénu (Shift+F6)");
// The message ends with a newline, so the question in the next entry can be shown on the line
// below.
t.Add("The path you are working on has un-saved changes.\n", "Cesta, na ktorej pracujete, obsahuje neuložené zmeny.\n");
t.Add("Do you really want to Quit?", "Naozaj chcete skončiť?");
// Folder names such as ROUTES and GLOBAL stay in capitals in the value, as in the key, since they
// name folders on disk.
t.Add("Directory is not a valid install directory.\nThe install directory needs to contain ROUTES, GLOBAL, ...", "Priečinok nie je platným inštalačným priečinkom.\nInštalačný priečinok musí obsahovať ROUTES, GLOBAL, ...");
t.Add("Loading route...", "Načítavam trať...");
t.Add("Route cannot be loaded. Sorry", "Trať sa nedá načítať.");
t.Add("Loading .pat file ...", "Načítavam súbor .pat...");
t.Add("Processing .pat file ...", "Spracúvam súbor .pat...");
t.Add("Path has been modified. Loading a new path will discard changes.", "Cesta bola upravená. Načítaním novej cesty sa zmeny zahodia.");
t.Add("Do you want to continue?", "Chcete pokračovať?");
t.Add("Trackviewer Path Editor", "TrackViewer – editor ciest");
// Each colour picker title is its own msgid. The Slovak 'cesta' serves both for the editor's paths
// and for roads, so the English track/road distinction rests on the rest of each caption.
t.Add("Select broken path color", "Vybrať farbu poškodenej cesty");
t.Add("Select path color (main)", "Vybrať farbu cesty (hlavná)");
t.Add("Select path color (siding)", "Vybrať farbu cesty (vedľajšia)");
t.Add("Select color for multi-colored straight tracks", "Vybrať farbu viacfarebných rovných tratí");
t.Add("Select color for multi-colored curved tracks", "Vybrať farbu viacfarebných oblúkových tratí");
t.Add("Select color for mono-colored tracks", "Vybrať farbu jednofarebných tratí");
t.Add("Select color for tracks on terrain", "Vybrať farbu tratí v teréne");
t.Add("Select color for multi-colored straight roads", "Vybrať farbu viacfarebných rovných ciest");
t.Add("Select color for multi-colored curved roads", "Vybrať farbu viacfarebných zakrivených ciest");
t.Add("Select color for mono-colored roads", "Vybrať farbu jednofarebných ciest");
t.Add("Select color for roads on terrain", "Vybrať farbu ciest v teréne");
t.Add("Select background color", "Vybrať farbu pozadia");
t.Add("Select text color", "Vybrať farbu textu");
t.Add("Select junction color", "Vybrať farbu uzlov");
t.Add("Select endnode color", "Vybrať farbu koncového uzla");
t.Add("Select siding color", "Vybrať farbu vedľajších koľají");
t.Add("Select crossing color", "Vybrať farbu kríženia");
t.Add("Select road crossing color", "Vybrať farbu cestného kríženia");
t.Add("Select speedpost color", "Vybrať farbu rýchlostných značiek");
t.Add("Select other-paths color", "Vybrať farbu ostatných ciest");
// Loading messages end in '...' with a space before the dots. The translation keeps the three dots
// but drops the space, which changes only how the text looks.
t.Add("Loading trackfile .trk ...", "Načítavam súbor trate .trk...");
t.Add("Loading track database .tdb ...", "Načítavam databázu trate .tdb...");
t.Add("Loading tsection.dat ...", "Načítavam tsection.dat...");
t.Add("Loading road track database .rdb ...", "Načítavam databázu ciest .rdb...");
t.Add("Finding the angles to draw signals, endnodes, ...", "Zisťujem uhly na vykreslenie návestidiel, koncových uzlov, ...");
// Each context action caption is a full msgid, so every 'Place' and 'Remove' pair needs two
// entries.
t.Add("Place start point", "Umiestniť počiatočný bod");
t.Add("Remove start point", "Odstrániť počiatočný bod");
t.Add("Clear path (keep tail)", "Vyčistiť cestu (ponechať koniec)");
t.Add("Change start direction", "Zmeniť počiatočný smer");
t.Add("Place end point", "Umiestniť koncový bod");
t.Add("Remove end point", "Odstrániť koncový bod");
t.Add("Place reversal point", "Umiestniť bod obratu");
t.Add("Remove reversal point", "Odstrániť bod obratu");
t.Add("Place wait point", "Umiestniť čakací bod");
t.Add("Edit wait point", "Upraviť čakací bod");
t.Add("Remove wait point", "Odstrániť čakací bod");
t.Add("Take other exit", "Použiť iný výjazd");
t.Add("Add passing path", "Pridať alternatívnu cestu");
t.Add("Start passing path", "Začať alternatívnu cestu");
t.Add("Remove passing path", "Odstrániť alternatívnu cestu");
t.Add("Fix invalid point", "Opraviť neplatný bod");
t.Add("Delete rest of path", "Odstrániť zvyšok cesty");
t.Add("Cut path here and store its tail", "Rozdeliť cestu tu a uložiť jej koniec");
t.Add("Auto-fix broken points", "Automaticky opraviť poškodené body");
t.Add("Reconnect to tail", "Znovu pripojiť ku koncu");
t.Add("Reconnect passing path", "Znovu pripojiť alternatívnu cestu");
t.Add("Draw path until here", "Nakresliť cestu až sem");
t.Add("Draw path until next broken point", "Nakresliť cestu po ďalší poškodený bod");
t.Add("Reversing broken paths is not supported", "Obrátenie poškodených ciest nie je podporované");
t.Add("Reversing a path without start node is not supported", "Obrátenie cesty bez počiatočného uzla nie je podporované");
t.Add("Reversing a path without end node is not supported", "Obrátenie cesty bez koncového uzla nie je podporované");
// The '\n' splits the value into two lines exactly where the key does.
t.Add("Path does not even have a start node.\nSaving is not possible.", "Cesta nemá počiatočný uzol.\nUloženie nie je možné.");
// Lines beginning with '* ' are list items. The asterisk and space are kept, so several such lines
// look the same in Slovak.
t.Add("* The path does not have a well-defined end-point", "* Cesta nemá správne definovaný koncový bod");
t.Add("* The path has a stored and not-yet reconnected tail", "* Cesta obsahuje uložený a zatiaľ nepripojený koniec");
t.Add("The current path is not finished:", "Aktuálna cesta nie je dokončená:");
t.Add("Saving broken paths might not always work correctly.", "Uloženie poškodených ciest nemusí vždy fungovať správne.");
t.Add("The MSTS format for defining broken paths is not understood very well.", "Formát MSTS na definovanie poškodených ciest nie je úplne objasnený.");
t.Add("Reopening it in TrackViewer, however, is likely to work.", "Opätovné otvorenie v TrackVieweri však pravdepodobne bude fungovať.");
t.Add("Set as invalid in .pat file", "Nastaviť ako neplatné v súbore .pat");
t.Add("Closest junction is too far away", "Najbližší uzol je príliš ďaleko");
t.Add("Not able to place node on track", "Uzol nie je možné umiestniť na trať");
t.Add("Dangling siding node", "Nepripojený uzol vedľajšej koľaje");
t.Add("Unknown", "Neznáme");
// '1' and '99' are identity entries like '11' above; they return the same digits.
t.Add("1", "1");
t.Add("99", "99");
t.Add("Please restart TrackViewer in order to load the new language.", "Na načítanie nového jazyka reštartujte TrackViewer.");
// Angle-bracket placeholders such as '<Select path>' keep their brackets, so they read as a prompt
// in the Slovak list too.
t.Add("<Select path>", "<Vybrať cestu>");
t.Add("<Select station>", "<Vybrať stanicu>");
t.Add("<Select platform>", "<Vybrať nástupište>");
t.Add("<Select siding>", "<Vybrať vedľajšiu koľaj>");
// The text ends in ', version ' with a trailing space, so an appended version text follows the
// comma and a space.
t.Add("This is NORVELIN TrackViewer, version ", "Toto je NORVELIN TrackViewer, verzia ");
// The text ends with '\n', and the next entry continues the same sentence on the next line.
t.Add("It is a 'Contribution' to NORVELIN, and as such\n", "Je to 'príspevok' do NORVELIN, a preto\n");
t.Add("not an integral part of NORVELIN.", "nie je neoddeliteľnou súčasťou NORVELIN.");
t.Add("Documentation is available", "Dokumentácia je dostupná");
t.Add("Documentation", "Dokumentácia");
t.Add("Path metadata", "Metadáta cesty");
t.Add("Path ID", "ID cesty");
t.Add("Path name", "Názov cesty");
t.Add("Path start", "Začiatok cesty");
t.Add("Path end", "Koniec cesty");
// The padded captions ' OK ' and ' Cancel ' are distinct from 'OK' and 'Cancel', because the
// spaces are part of the keys.
t.Add(" OK ", " OK ");
t.Add(" Cancel ", " Zrušiť ");
t.Add("(Un)couple Point", "Bod (od)pojenia");
// Both captions end with two spaces, kept in Slovak, so whatever follows them stays spaced off.
t.Add("Uncouple  ", "Odpojiť  ");
t.Add("Couple  ", "Pripojiť  ");
// This fragment sits between a number of cars and a number of seconds. 'cars, wait for ' becomes
// 'vozov, čakať ', and 'seconds' follows as its own key.
t.Add("cars, wait for ", "vozov, čakať ");
t.Add("seconds", "sekúnd");
t.Add("Wait Point", "Čakací bod");
t.Add("Wait time: ", "Doba čakania: ");
t.Add("minutes", "minút");
t.Add("Openrails advanced shunting options:", "Pokročilé možnosti posunu Open Rails:");
t.Add("Wait until:  ", "Čakať do:  ");
// A lone ':' maps to itself, and it is still an entry, so the lookup succeeds for it.
t.Add(":", ":");
t.Add("HH:MM", "HH:MM");
t.Add("Uncouple: keep ", "Odpojiť: ponechať ");
t.Add(" cars, and wait", " vozov a čakať");
t.Add("seconds. ", "sekúnd. ");
t.Add("Keep rear", "Ponechať zadnú časť");
t.Add("Join and split", "Spojiť a rozdeliť");
t.Add("AI train request to pass red signal", "Požiadavka AI vlaku na prejdenie návestidla Stoj");
t.Add("Blow horn for", "Trúbiť");
// These are code display pieces. The labels end with '=', and the zero strings '00000' and '0000'
// are identity entries of five and four characters.
t.Add("Wait time code as decimal =", "Kód doby čakania desiatkovo =");
t.Add("00000", "00000");
t.Add("hexadecimal =", "hexadecimálne =");
t.Add("0000", "0000");
t.Add("Charting the path", "Vytváram graf cesty");
// This long entry and the two entries below hold the same text, once joined with no space after
// 'file.' and once split. The Slovak value of the joined key has a space at that point.
t.Add("Save the data of the chart in json format into a .js file.The saved data can then be used to show the chart on an HTML5 canvas.", "Uložiť údaje grafu vo formáte JSON do súboru .js. Uložené údaje možno potom použiť na zobrazenie grafu na HTML5 canvas.");
t.Add("Save json", "Uložiť JSON");
t.Add("Save the data of the chart in json format into a .js file.", "Uložiť údaje grafu vo formáte JSON do súboru .js.");
t.Add("The saved data can then be used to show the chart on an HTML5 canvas.", "Uložené údaje možno potom použiť na zobrazenie grafu na HTML5 canvas.");
t.Add("Select install folder", "Vybrať inštalačný priečinok");
t.Add("Select route", "Vybrať trať");
t.Add("Search by index", "Hľadať podľa indexu");
t.Add("Search trackNode", "Hľadať uzol trate");
t.Add("Search trackNode for roads", "Hľadať uzol cesty");
t.Add("Search trackItem", "Hľadať položku trate");
t.Add("Search trackItem for roads", "Hľadať položku cesty");
t.Add("Quit (Q)", "Ukončiť (Q)");
t.Add("Paths", "Cesty");
t.Add("Show path (F11)", "Zobraziť cestu (F11)");
t.Add("Color tracks", "Farebné trate");
t.Add("Highlight tracks (F10)", "Zvýrazniť trate (F10)");
t.Add("Additional views", "Ďalšie zobrazenia");
t.Add("Show inset", "Zobraziť náhľad mapy");
t.Add("Show world tiles", "Zobraziť dlaždice sveta");
t.Add("Show grid lines", "Zobraziť mriežku");
t.Add("Show scale ruler", "Zobraziť mierku");
t.Add("Save current zoom", "Uložiť aktuálne priblíženie");
t.Add("Restore saved zoom", "Obnoviť uložené priblíženie");
t.Add("Anti aliasing (needs restart)", "Vyhladzovanie hrán (vyžaduje reštart)");
t.Add("Show all items", "Zobraziť všetky položky");
t.Add("Show no items", "Nezobraziť žiadne položky");
t.Add("Highlight items (shift-F10)", "Zvýrazniť položky (Shift+F10)");
t.Add("Junctions/ends", "Uzly/konce");
t.Add("Show junctions", "Zobraziť uzly");
t.Add("Show end nodes", "Zobraziť koncové uzly");
t.Add("Show crossovers", "Zobraziť kríženia");
t.Add("Sidings", "Vedľajšie koľaje");
t.Add("Show siding markers (F9)", "Zobraziť značky vedľajších koľají (F9)");
t.Add("Show siding names (shift-F9)", "Zobraziť názvy vedľajších koľají (Shift+F9)");
t.Add("Platforms", "Nástupištia");
t.Add("Show platform markers (F8)", "Zobraziť značky nástupíšť (F8)");
t.Add("Show platform names (shift-F8)", "Zobraziť názvy nástupíšť (Shift+F8)");
t.Add("Show station names (shift-F8)", "Zobraziť názvy staníc (Shift+F8)");
t.Add("Show signals (F7)", "Zobraziť návestidlá (F7)");
t.Add("Show level crossings", "Zobraziť železničné priecestia");
t.Add("Show hazards", "Zobraziť nebezpečenstvá");
t.Add("Show sound regions", "Zobraziť zvukové oblasti");
t.Add("Posts", "Značky");
t.Add("Show speed limits (F5)", "Zobraziť rýchlostné limity (F5)");
t.Add("Roads", "Cesty");
t.Add("Draw roads", "Vykresliť cesty");
t.Add("Show car spawners", "Zobraziť generátory cestnej premávky");
t.Add("Show road crossings", "Zobraziť križovania ciest");
t.Add("Show vector section info", "Zobraziť informácie o vektorovej sekcii");
t.Add("Show PAT file info", "Zobraziť informácie o súbore PAT");
t.Add("Show Path info", "Zobraziť informácie o ceste");
t.Add("Show terrain info", "Zobraziť informácie o teréne");
t.Add("Show signal info", "Zobraziť informácie o návestidle");
// 'i.s.o.' is an abbreviation only in the key; the Slovak value writes 'namiesto' in full.
t.Add("Use miles i.s.o. meters", "Použiť míle namiesto metrov");
t.Add("Select language", "Vybrať jazyk");
t.Add("==Supporting MSTS paths only==", "==Podporované sú iba cesty MSTS==");
t.Add("Save path", "Uložiť cestu");
t.Add("Show terrain textures (F6)", "Zobraziť textúry terénu (F6)");
t.Add("Show DM terrain textures (ctrl-F6)", "Zobraziť DM textúry terénu (Ctrl+F6)");
t.Add("Shortcuts", "Skratky");
t.Add("About", "O programe");
t.Add("Clear all", "Vymazať všetko");
t.Add("Search", "Hľadať");
// The status-bar tooltips mention tileX and tileZ by their technical names, which stay
// untranslated in the value.
t.Add("Shows tileX and tileZ of the world location at the mouse pointer", "Zobrazuje tileX a tileZ polohy sveta pod kurzorom myši");
t.Add("Shows X-coordinate (without tileX) at the mouse pointer", "Zobrazuje súradnicu X (bez tileX) pod kurzorom myši");
t.Add("Shows Z-coordinate (without tileZ) at the mouse pointer", "Zobrazuje súradnicu Z (bez tileZ) pod kurzorom myši");
t.Add("Trackindex", "Index trate");
t.Add("Index in the Track DataBase (.tdb) file", "Index v databáze trate (.tdb)");
t.Add("Item", "Položka");
t.Add("Any other relevant information. Make your choice via Statusbar menu", "Ďalšie relevantné informácie. Vyberte ich v ponuke stavového riadka");
t.Add("Station", "Stanica");
t.Add("Departure", "Odchod");
t.Add("End", "Koniec");
t.Add("Speed", "Rýchlosť");
// The message states the bounds 0 and 100 for every percentage field, and the Slovak keeps both.
t.Add("All percentage values must be whole numbers from 0 to 100.", "Všetky percentuálne hodnoty musia byť celé čísla od 0 do 100.");
t.Add("Animals (%):", "Zvieratá (%):");
t.Add("Basic information", "Základné údaje");
t.Add("Coal (%):", "Uhlie (%):");
t.Add("Consists with missing Wagon(Size) dimensions cannot be used because the editor needs the real vehicle lengths for the map preview.", "Súpravy s chýbajúcimi rozmermi Wagon(Size) nemožno použiť, pretože editor potrebuje skutočné dĺžky vozidiel pre náhľad v mape.");
t.Add("Diesel fuel (%):", "Nafta (%):");
t.Add("Edit the basic properties of the activity here. Fuel and animal values are percentages from 0 to 100. Player files and the remaining activity content are preserved.", "Tu môžete upraviť základné vlastnosti aktivity. Hodnoty paliva a zvierat sú v percentách od 0 do 100. Súbory hráča a ostatný obsah aktivity zostanú zachované.");
t.Add("Fuel levels set the initial percentage of the corresponding locomotive or tender supply. Animals controls animal hazards defined by the route.", "Hodnoty paliva určujú počiatočné percento príslušnej zásoby rušňa alebo tendra. Zvieratá riadia výskyt zvieracích prekážok definovaných traťou.");
t.Add("Initial fuel and hazards", "Počiatočné zásoby a okolie");
t.Add("Select a consist for the train. You can filter the list by name or ID. Double-click a consist or press Select to confirm it.", "Vyberte súpravu vlaku. Zoznam môžete filtrovať podľa názvu alebo ID. Výber potvrdíte dvojklikom na súpravu alebo tlačidlom Vybrať.");
t.Add("Set the basic properties of the activity. Fuel and animal values are percentages from 0 to 100. The editor will create the Player path and related files in the following steps.", "Nastavte základné vlastnosti aktivity. Hodnoty paliva a zvierat sú v percentách od 0 do 100. Cestu hráča a súvisiace súbory editor vytvorí v ďalších krokoch.");
t.Add("Time and environment", "Čas a prostredie");
t.Add("Water (%):", "Voda (%):");
t.Add("Player service", "Služba hráča");
t.Add("Action event", "Akčná udalosť");
t.Add("After ", "Po ");
t.Add("Assemble train", "Zostaviť súpravu");
t.Add("Assemble train at siding", "Zostaviť súpravu na odstavnej koľaji");
t.Add("Complete all stops", "Dokončiť všetky zastávky");
t.Add("Drop off wagons at siding", "Odstaviť vozne na odstavnej koľaji");
t.Add("Location event", "Polohová udalosť");
t.Add("Pick up wagons", "Pripojiť vozne");
// 'Reach speed' and 'Reach speed ' with a trailing space are different keys. The second takes a
// value appended after it, so 80 gives 'Dosiahnuť rýchlosť 80'.
t.Add("Reach speed", "Dosiahnuť rýchlosť");
t.Add("Reach speed ", "Dosiahnuť rýchlosť ");
t.Add("Time event", "Časová udalosť");
// The lowercase 'pass' and 'stop' are separate from 'Stop' with a capital further down. Hashtable
// keys compare case-sensitively, so each spelling needs its own entry and gets its own Slovak
// word.
t.Add("pass", "prejazd");
t.Add("position not set", "poloha nenastavená");
t.Add("stop", "zastavenie");
t.Add("AI: ", "AI: ");
t.Add("Action:", "Akcia:");
t.Add("Activation level:", "Úroveň aktivácie:");
t.Add("Activity Editor - edit event", "Editor aktivít - upraviť udalosť");
t.Add("Activity Editor - new event", "Editor aktivít - nová udalosť");
t.Add("After confirming, click the railway track on the map to set the event position. You can pan the map by dragging before the final click.", "Po potvrdení kliknite v mape na koľaj, kde sa má udalosť aktivovať. Pred konečným kliknutím môžete mapu normálne posúvať ťahaním.");
t.Add("Define when the event should trigger. Event results (messages, success/failure, links, sound and weather) will be edited separately.", "Nastavte, kedy sa má udalosť spustiť. Výsledky udalosti (správy, úspech/neúspech, väzby, zvuk a počasie) sa budú upravovať samostatne.");
t.Add("Enter the time as HH:MM:SS.", "Zadajte čas vo formáte HH:MM:SS.");
t.Add("Event type:", "Typ udalosti:");
t.Add("Location behavior:", "Správanie v mieste:");
t.Add("Player train", "Vlak hráča");
t.Add("The current map position is preserved. Use 'Move on map' in the event list to change it.", "Aktuálna poloha v mape zostane zachovaná. Na jej zmenu použite v zozname udalostí „Premiestniť v mape“.");
t.Add("The time is measured from the activity start, not from midnight.", "Čas sa počíta od začiatku aktivity, nie od polnoci.");
t.Add("This first event stage supports 'Complete all stops' and 'Reach speed'. Wagon and siding actions will be added in the next event stage.", "V tejto prvej časti eventov sú podporované akcie „Dokončiť všetky zastávky“ a „Dosiahnuť rýchlosť“. Práca s vozňami a odstavnými koľajami bude doplnená v ďalšej časti.");
t.Add("Time after activity start:", "Čas od začiatku aktivity:");
t.Add("Trigger only after the train stops in the area", "Spustiť až po zastavení vlaku v oblasti");
t.Add("Trigger radius (m):", "Polomer aktivácie (m):");
t.Add("Triggering train:", "Spúšťací vlak:");
t.Add("Activity Editor - events", "Editor aktivít - udalosti");
t.Add("Add event...", "Pridať udalosť...");
t.Add("Condition", "Podmienka");
t.Add("Edit...", "Upraviť...");
t.Add("Events define WHEN something happens in an activity. In this first stage you can create time events, map/location events and the basic action events 'Complete all stops' and 'Reach speed'.", "Udalosti určujú, KEDY sa má v aktivite niečo stať. V tejto prvej časti môžete vytvárať časové udalosti, polohové udalosti v mape a základné akčné udalosti „Dokončiť všetky zastávky“ a „Dosiahnuť rýchlosť“.");
t.Add("Move around the map as needed, then click the railway track where the location event should trigger. Right-click cancels placement.", "V mape sa presuňte podľa potreby a potom kliknite na koľaj, kde sa má polohová udalosť spustiť. Pravým tlačidlom umiestnenie zrušíte.");
// This is the opening piece for an event removal question. Like the static consist and AI train
// versions, it ends in an apostrophe.
t.Add("Remove event '", "Odstrániť udalosť '");
t.Add("(unnamed)", "(bez názvu)");
t.Add("Events can be edited after the player part of the activity is complete.", "Udalosti možno upravovať po dokončení hráčskej časti aktivity.");
t.Add("New event", "Nová udalosť");
t.Add("The selected railway position could not be resolved.", "Vybranú polohu na koľaji sa nepodarilo určiť.");
t.Add("This legacy event type is preserved for compatibility, but this editor does not offer detailed editing for it.", "Tento starší typ udalosti je zachovaný kvôli kompatibilite, ale tento editor preň neponúka podrobnú úpravu.");
t.Add("Events...", "Udalosti...");
// This status-line piece follows the same ' | name: ' pattern as the path and consist pieces near
// the top.
t.Add(" | events: ", " | udalosti: ");
t.Add("Type", "Typ");
t.Add("Name", "Názov");
// This suffix has a leading space and goes after a time: '00:30:00' becomes '00:30:00 od začiatku
// aktivity'.
t.Add(" from activity start", " od začiatku aktivity");
t.Add("Advanced settings", "Pokročilé nastavenia");
t.Add("After a certain time from activity start", "Po určitom čase od začiatku aktivity");
t.Add("After a condition is met", "Po splnení podmienky");
t.Add("After clicking 'Continue to map', the window closes. Move around the map as needed, then click the railway track where the event should trigger.", "Po kliknutí na „Pokračovať do mapy“ sa okno zavrie. Mapu si môžete podľa potreby posunúť a potom kliknite na koľaj v mieste, kde sa má udalosť spustiť.");
t.Add("After condition", "Po podmienke");
t.Add("After time", "Po čase");
// Two near-identical keys, one with 'are' and one without, each have their own Slovak form: a
// phrase starting 'Po dokončení' and a noun phrase.
t.Add("All scheduled stops are completed", "Po dokončení všetkých naplánovaných zastávok");
t.Add("All scheduled stops completed", "Všetky naplánované zastávky dokončené");
t.Add("An event defines WHEN something should happen. First choose the trigger below. What happens afterwards (message, success/failure, sound, weather...) will be added in the next step.", "Udalosť určuje, KEDY sa má niečo stať. Najprv nižšie vyberte spôsob spustenia. Čo sa má stať potom (správa, úspech/neúspech, zvuk, počasie...), doplníme v ďalšom kroku.");
t.Add("At a location on the map", "Na určitom mieste v mape");
t.Add("At map location", "Na mieste v mape");
t.Add("Behavior:", "Správanie:");
t.Add("Continue to map", "Pokračovať do mapy");
t.Add("Event name (optional):", "Názov udalosti (voliteľné):");
t.Add("Events define WHEN something should happen. Click 'Add event...', choose when it should trigger, and set the condition. For 'At a location on the map', you will then return to the map and click the railway track.", "Udalosti určujú, KEDY sa má v aktivite niečo stať. Kliknite na „Pridať udalosť...“, vyberte, kedy sa má spustiť, a nastavte podmienku. Pri voľbe „Na určitom mieste v mape“ sa potom vrátite do mapy a kliknete na koľaj.");
t.Add("Normally leave this at 1. Change it only when creating linked events.", "Bežne ponechajte hodnotu 1. Meňte ju len pri vytváraní nadväzujúcich udalostí.");
t.Add("Nothing is placed on the map. The event triggers automatically after the entered time has elapsed.", "Do mapy sa nič neumiestňuje. Udalosť sa spustí automaticky po uplynutí zadaného času.");
t.Add("Nothing is placed on the map. The event triggers automatically when the selected condition is met.", "Do mapy sa nič neumiestňuje. Udalosť sa spustí automaticky po splnení vybranej podmienky.");
t.Add("Pass through point", "Prejazd bodom");
t.Add("Radius around point (m):", "Okruh okolo bodu (m):");
t.Add("Require the train to stop inside the area", "Vyžadovať zastavenie vlaku v tomto okruhu");
t.Add("Speed is reached", "Dosiahnutie rýchlosti");
// This prefix has a trailing space for a speed value. It is a different key from 'Reach speed '
// above.
t.Add("Speed reaches ", "Dosiahnutie rýchlosti ");
t.Add("Stop in area", "Zastavenie v oblasti");
t.Add("This event already has a map position. Saving keeps it; use 'Move on map' in the event list to change it.", "Udalosť už má polohu v mape. Uložením ju zachováte; na zmenu použite v zozname udalostí „Premiestniť v mape“.");
t.Add("Train:", "Vlak:");
t.Add("Trigger after (HH:MM:SS):", "Spustiť po (HH:MM:SS):");
t.Add("Trigger after:", "Spustiť po:");
t.Add("When should the event trigger?", "Kedy sa má udalosť spustiť?");
// 'radius ' takes a number after it, and the Slovak 'okruh ' keeps the trailing space.
t.Add("radius ", "okruh ");
t.Add("Save", "Uložiť");
t.Add("Activity Editor - event result", "Editor aktivít - výsledok udalosti");
t.Add("Choose what should happen when this event is fulfilled. A message, activity result and links to other events can be combined.", "Vyberte, čo sa má stať po splnení tejto udalosti. Možno kombinovať správu, výsledok aktivity a väzby na ďalšie udalosti.");
t.Add("Message in game", "Správa v hre");
t.Add("Show a message when the event triggers", "Zobraziť správu pri spustení udalosti");
t.Add("Activity result", "Výsledok aktivity");
t.Add("Continue the activity", "Pokračovať v aktivite");
t.Add("Finish the activity successfully", "Úspešne dokončiť aktivitu");
t.Add("End the activity as failed", "Ukončiť aktivitu neúspechom");
t.Add("Failure message:", "Text pri neúspechu:");
t.Add("Links to other events", "Väzby na iné udalosti");
t.Add("Optionally connect this event to another event. You can activate it or change its activation level.", "Voliteľne môžete túto udalosť naviazať na inú udalosť. Môžete ju aktivovať alebo zmeniť jej úroveň aktivácie.");
// 'Target event:' with a colon labels an input, while 'Target event' without it is a column
// caption. The colon makes them two keys.
t.Add("Target event:", "Cieľová udalosť:");
t.Add("Add link", "Pridať väzbu");
t.Add("Target event", "Cieľová udalosť");
t.Add("Action", "Akcia");
t.Add("Remove link", "Odstrániť väzbu");
// The four outcome names Activate/Increase/Decrease/Restore are translated inline as
// Aktivovať/Zvýšiť/Znížiť/Obnoviť. These match the verbs of the four action captions below.
t.Add("Activation level normally stays at 1. Linked events use the standard Open Rails Activate/Increase/Decrease/Restore outcomes.", "Úroveň aktivácie bežne zostáva 1. Naviazané udalosti používajú štandardné výsledky Open Rails Aktivovať/Zvýšiť/Znížiť/Obnoviť.");
t.Add("Any existing sound, weather or waiting-train outcome is preserved and is not changed in this step.", "Prípadný existujúci zvuk, zmena počasia alebo reštart čakajúceho vlaku zostane zachovaný a v tomto kroku sa nemení.");
t.Add("No other event is available. Create another event first if you want to make a link.", "Nie je k dispozícii žiadna ďalšia udalosť. Ak chcete vytvoriť väzbu, najprv vytvorte ďalšiu udalosť.");
t.Add("Activate event", "Aktivovať udalosť");
t.Add("Increase activation level", "Zvýšiť úroveň aktivácie");
t.Add("Decrease activation level", "Znížiť úroveň aktivácie");
t.Add("Restore activation level", "Obnoviť úroveň aktivácie");
t.Add("Select a target event and an action.", "Vyberte cieľovú udalosť a akciu.");
t.Add("This link already exists.", "Táto väzba už existuje.");
t.Add("(missing event)", "(chýbajúca udalosť)");
t.Add("Enter the message text or turn off 'Show a message'.", "Zadajte text správy alebo vypnite voľbu „Zobraziť správu“.");
t.Add("Enter the failure message.", "Zadajte text pri neúspechu.");
t.Add("Result", "Výsledok");
t.Add("What happens...", "Čo sa stane...");
t.Add("Create the event in two steps: first set WHEN it should trigger, then select it and click 'What happens...' to choose the result. Only location events are placed by clicking the map.", "Udalosť vytvoríte v dvoch krokoch: najprv nastavte, KEDY sa má spustiť, potom ju vyberte a kliknite na „Čo sa stane...“, kde nastavíte výsledok. Iba polohové udalosti sa umiestňujú kliknutím do mapy.");
t.Add("No result", "Bez výsledku");
t.Add("Message", "Správa");
t.Add("Success", "Úspech");
t.Add("Failure", "Neúspech");
t.Add("Links", "Väzby");
t.Add("Sound", "Zvuk");
t.Add("Weather", "Počasie");
t.Add("Restart AI train", "Reštart AI vlaku");
t.Add("This window sets WHEN the event should trigger. After saving, select the event in the list and use 'What happens...' to set its result.", "Toto okno nastavuje, KEDY sa má udalosť spustiť. Po uložení vyberte udalosť v zozname a cez „Čo sa stane...“ nastavte jej výsledok.");
t.Add("This pop-up message is intended mainly for events after which the activity continues. If the event ends the activity, Open Rails shows the completion window instead.", "Táto vyskakovacia správa je určená hlavne pre udalosti, po ktorých aktivita pokračuje. Ak udalosť aktivitu ukončí, Open Rails namiesto nej zobrazí záverečné okno.");
t.Add("Text in the completion window:", "Text v záverečnom okne:");
t.Add("For a failed activity this text is also stored as the ActivityFail value.", "Pri neúspechu aktivity sa tento text zároveň uloží ako hodnota ActivityFail.");
t.Add("Enter the text for the failed activity completion window.", "Zadajte text pre záverečné okno neúspešnej aktivity.");
t.Add("Activity Editor - wagons and siding", "Editor aktivít - vozne a koľaj");
t.Add("Clear siding", "Zrušiť výber koľaje");
t.Add("Clear wagon selection", "Zrušiť výber vozňov");
t.Add("Click a purple siding marker in the map. You can drag the map normally. Right-click cancels siding selection.", "Kliknite v mape na fialovú značku cieľovej koľaje. Mapu môžete normálne posúvať. Pravým tlačidlom výber koľaje zrušíte.");
t.Add("Click closer to a purple siding marker.", "Kliknite bližšie k fialovej značke koľaje.");
t.Add("Click directly on one of the highlighted player/static wagons.", "Kliknite priamo na jeden zo zvýraznených vozňov hráča alebo statickej súpravy.");
t.Add("Click the highlighted player/static wagons to select or deselect them. You can drag the map normally. Right-click the map when the wagon selection is finished.", "Klikaním na zvýraznené vozne hráča alebo statických súprav ich vyberiete alebo odoberiete z výberu. Mapu môžete normálne posúvať. Po dokončení výberu kliknite do mapy pravým tlačidlom.");
t.Add("Done", "Hotovo");
// This opening piece goes before an event name. The Slovak value ends with the low opening quote
// '„' rather than an apostrophe.
t.Add("Event '", "Udalosť „");
// This closing piece starts with the matching closing quote '“'. An event named 'A' therefore
// gives 'Udalosť „A“ nemá vybranú cieľovú koľaj. ...'. Both closing variants begin with the same
// quote, so either pairing stays balanced.
t.Add("' has no target siding selected. Open 'Wagons / siding...' and select the siding in the map.", "“ nemá vybranú cieľovú koľaj. Otvorte „Vozne / koľaj...“ a vyberte koľaj v mape.");
t.Add("' has no wagons selected. Open 'Wagons / siding...' and select the required wagons in the map.", "“ nemá vybrané žiadne vozne. Otvorte „Vozne / koľaj...“ a vyberte požadované vozne v mape.");
t.Add("No siding selected yet.", "Zatiaľ nie je vybraná cieľová koľaj.");
t.Add("Save this condition first. Then use 'Wagons / siding...' in the event list and click the required player/static wagons directly in the map. No wagon UID is entered manually.", "Najprv túto podmienku uložte. Potom v zozname udalostí použite „Vozne / koľaj...“ a priamo v mape vyberte požadované vozne hráča alebo statických súprav. Žiadne UID vozňa sa nezadáva ručne.");
t.Add("Save this condition first. Then use 'Wagons / siding...' in the event list: select the required wagons directly in the map and then click the target siding marker. No UID or siding number is entered manually.", "Najprv túto podmienku uložte. Potom v zozname udalostí použite „Vozne / koľaj...“: priamo v mape vyberte požadované vozne a následne cieľovú koľaj. Žiadne UID ani číslo koľaje sa nezadáva ručne.");
t.Add("Select every vehicle which must form the completed train, then select the target siding. The condition is fulfilled only when that complete train is at the selected siding.", "Vyberte všetky vozne, ktoré majú tvoriť výslednú súpravu, a potom cieľovú koľaj. Podmienka sa splní iba vtedy, keď sa celá takto zostavená súprava nachádza na vybranej koľaji.");
t.Add("Select every vehicle which must form the completed train. For this condition the resulting train must contain exactly the selected vehicles, so include the player locomotive/cars too when they are part of the final train.", "Vyberte všetky vozne, ktoré majú tvoriť výslednú súpravu. Výsledný vlak musí obsahovať presne vybrané vozidlá, preto vyberte aj rušeň a vozne hráča, ak majú byť súčasťou výslednej súpravy.");
t.Add("Select siding on map...", "Vybrať koľaj v mape...");
t.Add("Select the required vehicles directly in the map. Internal wagon IDs are generated automatically.", "Vyberte požadované vozne priamo v mape. Interné ID vozňov vytvorí editor automaticky.");
t.Add("Select the wagons involved in the drop-off and then select the target siding. The editor writes the normal MSTS/Open Rails wagon work order and siding reference.", "Vyberte vozne, ktoré sa majú odstaviť, a potom cieľovú koľaj. Editor sám zapíše štandardné údaje MSTS/Open Rails pre vozne aj koľaj.");
t.Add("Select the wagons which must become part of the player train. Click 'Select wagons on map', then click individual player/static wagons. Click again to remove a wagon from the selection. Right-click the map when finished.", "Vyberte vozne, ktoré sa majú stať súčasťou vlaku hráča. Kliknite na „Vybrať vozne v mape...“ a potom na jednotlivé vozne hráča alebo statických súprav. Opätovným kliknutím vozeň z výberu odoberiete. Po dokončení kliknite do mapy pravým tlačidlom.");
t.Add("Select wagons on map...", "Vybrať vozne v mape...");
t.Add("Selected wagons", "Vybrané vozne");
t.Add("Selected wagons are dropped off at a siding", "Odstaviť vybrané vozne na koľaji");
t.Add("Selected wagons are picked up", "Pripojiť vybrané vozne");
// {0} receives the count, and the Slovak label keeps the placeholder after the colon.
t.Add("Selected wagons: {0}", "Vybrané vozne: {0}");
t.Add("Siding", "Koľaj");
t.Add("Source", "Zdroj");
t.Add("Target siding", "Cieľová koľaj");
t.Add("Task: ", "Úloha: ");
t.Add("The editor stores the technical wagon UID and siding ID automatically. You do not need to enter any internal numbers.", "Technické UID vozňov a ID koľaje ukladá editor automaticky. Žiadne interné čísla nemusíte zadávať.");
t.Add("The selected train is assembled", "Zostaviť vybranú súpravu");
t.Add("The selected train is assembled at a siding", "Zostaviť vybranú súpravu na koľaji");
t.Add("Unknown siding", "Neznáma koľaj");
t.Add("Unknown source", "Neznámy zdroj");
t.Add("Vehicle", "Vozidlo");
// The trailing space after 'UID' leaves room for the identifier appended after it.
t.Add("Vehicle UID ", "Vozidlo UID ");
t.Add("Wagons / siding...", "Vozne / koľaj...");
// 'siding #' keeps the '#' sign, so a number appended after it reads 'koľaj #12'.
t.Add("siding #", "koľaj #");
t.Add("siding not selected", "koľaj nie je vybraná");
t.Add("Wagon/siding selection is active in the map. Finish or cancel it there before editing another event.", "V mape práve prebieha výber vozňov alebo koľaje. Pred úpravou inej udalosti výber v mape dokončite alebo zrušte.");
t.Add("siding selected", "koľaj vybraná");
t.Add("Create the event in two steps: first set WHEN it should trigger, then use 'What happens...' to choose the result. Location events are placed in the map; wagon/siding conditions use 'Wagons / siding...' to select their vehicles and track directly in the map.", "Udalosť vytvoríte v dvoch krokoch: najprv nastavte, KEDY sa má spustiť, potom cez „Čo sa stane...“ nastavte jej výsledok. Polohové udalosti sa umiestňujú do mapy; pri podmienkach s vozňami a koľajou použite „Vozne / koľaj...“ a všetko vyberte priamo v mape.");
t.Add("Activity Editor - sound and weather", "Editor aktivít - zvuk a počasie");
t.Add("Choose an optional WAV sound or a dynamic weather change for this event. The editor writes the standard Open Rails outcome syntax; no file paths or coordinates have to be entered manually.", "Zvoľte voliteľný WAV zvuk alebo dynamickú zmenu počasia pre túto udalosť. Editor zapíše štandardný výsledok Open Rails; cesty k súborom ani súradnice nemusíte zadávať ručne.");
t.Add("WAV sound", "WAV zvuk");
t.Add("Play a WAV sound when the event triggers", "Prehrať WAV zvuk po spustení udalosti");
t.Add("Sound file:", "Zvukový súbor:");
t.Add("Browse...", "Prehľadávať...");
t.Add("Play as:", "Prehrať ako:");
t.Add("On-board announcement", "Palubné hlásenie");
t.Add("Driver's cab", "Kabína rušňovodiča");
t.Add("Passenger view", "Pohľad cestujúceho");
t.Add("At the train", "Pri vlaku");
t.Add("Fixed place on the map", "Pevné miesto v mape");
t.Add("After pressing the button, move around the map and click the railway track near the place where the sound should come from. Right-click cancels selection.", "Po stlačení tlačidla sa môžete v mape pohybovať a potom kliknite na koľaj pri mieste, odkiaľ má zvuk vychádzať. Pravé tlačidlo výber zruší.");
t.Add("Select place on map...", "Vybrať miesto v mape...");
t.Add("Remove sound", "Odstrániť zvuk");
t.Add("Weather change", "Zmena počasia");
t.Add("Change weather when the event triggers", "Zmeniť počasie po spustení udalosti");
t.Add("Cloudiness", "Oblačnosť");
t.Add("Fog visibility", "Dohľadnosť v hmle");
t.Add("Precipitation", "Zrážky");
t.Add("transition (s):", "prechod (s):");
t.Add("Only the checked weather values are changed. A transition time of 0 applies the target immediately. Existing advanced fog parameters are preserved when reopening an activity.", "Zmenia sa len zaškrtnuté hodnoty počasia. Prechod 0 s nastaví cieľovú hodnotu okamžite. Existujúce pokročilé parametre hmly sa pri opätovnom otvorení aktivity zachovajú.");
t.Add("Sound position selection is active. Move around the map and click the railway track near the sound source. Right-click cancels selection.", "Je aktívny výber polohy zvuku. Pohybujte sa v mape a kliknite na koľaj pri zdroji zvuku. Pravé tlačidlo výber zruší.");
// This has four placeholders, the last two with one decimal. Tile 3, -7 and position 12.345,
// 890.06 print as 'Vybrané: štvorec 3, -7; poloha 12.3, 890.1'.
t.Add("Selected: tile {0}, {1}; position {2:0.0}, {3:0.0}", "Vybrané: štvorec {0}, {1}; poloha {2:0.0}, {3:0.0}");
t.Add("No sound position selected yet.", "Poloha zvuku zatiaľ nie je vybraná.");
t.Add("In this Open Rails version, sound and weather share one event trigger channel and cannot be started reliably by the same event. Use two events with the same condition if you need both.", "V tejto verzi Open Rails používajú zvuk a počasie spoločný kanál spúšťania udalosti, takže ich nemožno spoľahlivo spustiť jednou udalosťou súčasne. Ak potrebujete oboje, vytvorte dve udalosti s rovnakou podmienkou.");
t.Add("Select a WAV sound file first.", "Najprv vyberte WAV zvukový súbor.");
t.Add("This editor stage supports WAV files only.", "Táto časť editora zatiaľ podporuje iba súbory WAV.");
t.Add("Select the fixed sound position on the map first.", "Najprv vyberte pevnú polohu zvuku v mape.");
t.Add("Choose at least one weather value to change.", "Vyberte aspoň jednu hodnotu počasia, ktorá sa má zmeniť.");
t.Add("Select WAV sound", "Vybrať WAV zvuk");
// In this four-part filter only the wording of the labels changes. The '*.wav' and '*.*' patterns
// stay, keeping two label/pattern pairs.
t.Add("WAV sound (*.wav)|*.wav|All files (*.*)|*.*", "WAV zvuk (*.wav)|*.wav|Všetky súbory (*.*)|*.*");
t.Add("Sound / weather...", "Zvuk / počasie...");
t.Add("Sound position selection is active in the map. Click the railway track near the sound source; right-click cancels selection.", "V mape je aktívny výber polohy zvuku. Kliknite na koľaj pri zdroji zvuku; pravé tlačidlo výber zruší.");
t.Add("The selected WAV file no longer exists.", "Vybraný WAV súbor už neexistuje.");
// This is an escaped backslash again: the runtime key contains a single backslash between ROUTE
// and ACTIVITY_SOUND.
t.Add("The WAV file could not be copied to ROUTE\\ACTIVITY_SOUND.", "WAV súbor sa nepodarilo skopírovať do ROUTE\\ACTIVITY_SOUND.");
t.Add("Sound / weather editing is open. Finish or cancel that window before editing another event.", "Je otvorené nastavenie zvuku / počasia. Najprv toto okno uložte alebo zrušte, potom môžete upravovať inú udalosť.");
t.Add("Traffic", "Premávka");
// The Slovak value uses an en dash '–' where the key has a hyphen. Only the key needs to match the
// caller, so the shown dash may differ.
t.Add("Single-track section - traffic in both directions", "Jednokoľajný úsek – premávka v oboch smeroch");
t.Add("Both directions", "Oba smery");
t.Add("One direction", "Jeden smer");
t.Add("Activity Editor - no-power zones", "Editor aktivít – beznapäťové úseky");
t.Add("Create a no-power zone by clicking its START and END on the track. The warning sign is optional; 500 m is the default distance.", "Beznapäťový úsek vytvoríte kliknutím na jeho ZAČIATOK a KONIEC na koľaji. Predzvesť je voliteľná; predvolená vzdialenosť je 500 m.");
t.Add("Place warning sign", "Umiestniť predzvesť");
t.Add("No", "Nie");
t.Add("Click the START of the no-power zone on the map (right button = cancel).", "Kliknite v mape na ZAČIATOK beznapäťového úseku (pravé tlačidlo = zrušiť).");
t.Add("Now click the END of the no-power zone on the map (right button = cancel).", "Teraz kliknite v mape na KONIEC beznapäťového úseku (pravé tlačidlo = zrušiť).");
t.Add("No-power zones can currently be edited only in an activity owned by this editor.", "Beznapäťové úseky možno teraz upravovať iba v aktivite vytvorenej alebo prevzatej týmto editorom.");
t.Add("Activity Editor - no-power zone", "Editor aktivít – beznapäťový úsek");
t.Add("No-power zones...", "Beznapäťové úseky...");
// The success heads for saving an AI train end in 'Service: ' with a trailing space for the
// service name. The tails below start with '\n\n' for the next paragraph.
t.Add("The AI train was saved to the activity.\n\nService: ", "AI vlak bol úspešne uložený do aktivity.\n\nSlužba: ");
t.Add("The AI train was added to Traffic.\n\nService: ", "AI vlak bol pridaný do AI prevádzky.\n\nSlužba: ");
// The alternative tails after the service line differ in meaning: one reports an automatic update
// of the activity file, the other asks for a manual save. Each is its own key.
t.Add("\n\nThe editor has returned to the player path. The .act activity was updated automatically.", "\n\nEditor sa vrátil na trasu hráča. Súbor .act bol automaticky aktualizovaný.");
t.Add("\n\nThe editor has returned to the player path. Save the .act activity to write these changes, including passenger counts.", "\n\nEditor sa vrátil na trasu hráča. Aktivitu teraz uložte, aby sa zmeny vrátane počtu cestujúcich zapísali do súboru .act.");
t.Add("Consist editor...", "Editor súprav...");
t.Add("Open an external TSRE consist editor. New or changed .con files are detected automatically.", "Otvorí externý editor súprav TSRE. Nové alebo zmenené súbory .con sa automaticky načítajú.");
t.Add("Select TSRE consist editor", "Vyberte editor súprav TSRE");
// This executable filter has two pairs, and '*.exe' and '*.*' are kept.
t.Add("Programs (*.exe)|*.exe|All files (*.*)|*.*", "Programy (*.exe)|*.exe|Všetky súbory (*.*)|*.*");
t.Add("The consist editor could not be started.", "Editor súprav sa nepodarilo spustiť.");
t.Add("Edit consist", "Upraviť");
t.Add("Open the selected consist directly in TSRE CZ.", "Otvorí vybranú súpravu priamo v TSRE CZ.");
t.Add("Special OpenRails Evolution function:", "Špeciálna funkcia OpenRails Evolution:");
t.Add("No special function", "Žiadna špeciálna funkcia");
t.Add("Full brake test (UZB)", "Úplná skúška brzdy (UZB)");
t.Add("Simple brake test (JZB)", "Jednoduchá skúška brzdy (JZB)");
t.Add("Shunter - toggle", "Posunovač – prepnúť");
t.Add("Brake tests start once. Shunter toggles its current state; use another time event to turn it off again.", "Skúška brzdy sa spustí jednorazovo. Posunovač prepína svoj aktuálny stav; na jeho opätovné vypnutie použite ďalšiu časovú udalosť.");
t.Add("Consist", "Súprava");
t.Add("Player train...", "Hráčsky vlak...");
t.Add("AI train...", "AI vlak...");
t.Add("Stops and timetable", "Zastávky a cestovný poriadok");
t.Add("Activity Editor - select AI train", "Editor aktivít – výber AI vlaku");
t.Add("Select the AI train to edit.", "Vyberte AI vlak, ktorý chcete upraviť.");
t.Add("Select an AI train.", "Vyberte AI vlak.");
t.Add("There is no AI train whose consist can be changed.", "V aktivite nie je žiadny AI vlak, pri ktorom možno zmeniť súpravu.");
t.Add("Activity Editor - AI train consist", "Editor aktivít – súprava AI vlaku");
t.Add("Select the AI train whose consist you want to change. The path and timetable will remain unchanged.", "Vyberte AI vlak, pri ktorom chcete zmeniť súpravu. Trasa ani cestovný poriadok sa nezmenia.");
t.Add("Could not change the AI train consist.\n\n", "Súpravu AI vlaku sa nepodarilo zmeniť.\n\n");
t.Add("No AI train is available in this activity.", "V tejto aktivite nie je k dispozícii žiadny AI vlak.");
t.Add("There is no AI train whose stops and timetable can be edited.", "V aktivite nie je žiadny AI vlak, pri ktorom možno upraviť zastávky a cestovný poriadok.");
t.Add("Activity Editor - AI train stops and timetable", "Editor aktivít – zastávky a cestovný poriadok AI vlaku");
t.Add("Select the AI train whose stops and timetable you want to edit. Its path and consist will remain unchanged.", "Vyberte AI vlak, pri ktorom chcete upraviť zastávky a cestovný poriadok. Jeho trasa ani súprava sa nezmenia.");
t.Add("The AI path was not found: ", "Trasa AI vlaku nebola nájdená: ");
t.Add("The AI train stops and timetable were updated. The AI path and consist were not changed.", "Zastávky a cestovný poriadok AI vlaku boli aktualizované. Trasa ani súprava sa nezmenili.");
t.Add("Could not update the AI train stops and timetable.\n\n", "Zastávky a cestovný poriadok AI vlaku sa nepodarilo aktualizovať.\n\n");
t.Add("Cloudy", "Oblačno");
t.Add("Overcast", "Zamračené");
t.Add("Foggy day", "Hmla");
t.Add("Rain/snowing day", "Daždivý deň/sneženie");
t.Add("Heavy rain/snow", "Silný dážď/sneh");
t.Add("Storm", "Prietŕž mračien");
t.Add("Path source:", "Zdroj cesty:");
t.Add("Create a new path", "Vytvoriť novú cestu");
t.Add("Using an existing path does not create a copy. If you edit and save it in Activity Editor, the same .pat file will change for every other activity or service that uses this path. To keep the original path unchanged, create a new path instead.", "Použitie existujúcej cesty nevytvorí kópiu. Ak ju v Editore aktivít upravíte a uložíte, zmení sa ten istý súbor .pat aj vo všetkých ostatných aktivitách alebo službách, ktoré túto cestu používajú. Ak chcete pôvodnú cestu zachovať, vytvorte radšej novú cestu.");
// This is an alternative middle piece to the one that opens with the same sentence earlier. It
// ends in '\n\n', so the closing piece forms a new paragraph.
t.Add("fill in the timetable and passenger counts. Activity Editor will then save the selected player path and create its own .srv file.\n\n", "vyplňte cestovný poriadok a počty cestujúcich. Editor aktivít potom uloží vybranú cestu hráča a vytvorí vlastný súbor .srv.\n\n");
t.Add("Arrival at the first stop must not be earlier than the activity start time.", "Príchod do prvej zastávky nesmie byť skôr než začiatok aktivity.");
t.Add("Failed signals...", "Nefunkčné návestidlá...");
t.Add("Activity Editor - failed signals", "Editor aktivít - nefunkčné návestidlá");
t.Add("Failed signals can currently be edited only in an activity owned by this editor.", "Nefunkčné návestidlá je momentálne možné upravovať iba v aktivite spravovanej týmto editorom.");
t.Add("Select failed signals for this activity directly on the map.", "Vyberte nefunkčné návestidlá pre túto aktivitu priamo v mape.");
t.Add("Signal ID", "ID návestidla");
t.Add("Go to", "Prejsť na");
t.Add("Select on map", "Vybrať na mape");
t.Add("Remove all", "Odstrániť všetko");
t.Add("Click a signal on the map (right button = cancel).", "Kliknite na návestidlo v mape (pravé tlačidlo = zrušiť).");
t.Add("Before selecting a failed signal, first enable signals via Track items / Interactive items / Show signals (F7).", "Pred výberom nefunkčného návestidla najprv zapnite návestidlá cez Položky trate / Interaktívne prvky / Zobraziť návestidlá (F7).");
t.Add("Click directly on a displayed signal.", "Kliknite priamo na zobrazené návestidlo.");
t.Add("The selected item is not a valid signal in the track database.", "Vybraná položka nie je platné návestidlo v databáze koľají.");
t.Add("The selected signal is already in the failed-signal list.", "Vybrané návestidlo už je v zozname nefunkčných návestidiel.");
// The maximum of 100 appears only in the message text; nothing in this table enforces it.
t.Add("This activity already contains the maximum of 100 failed signals supported by Open Rails.", "Táto aktivita už obsahuje maximálny počet 100 nefunkčných návestidiel podporovaný Open Rails.");
t.Add("Failure type", "Typ poruchy");
t.Add("Signal indication failure", "Porucha návestnej časti");
t.Add("Interlocking failure", "Porucha zabezpečovacieho zariadenia");
t.Add("The selected signal is already in the failed-signal list with this failure type.", "Vybrané návestidlo už je v zozname nefunkčných návestidiel s týmto typom poruchy.");
t.Add("Signalling - OpenRails Evolution", "Návestidlá – OpenRails Evolution");
t.Add("Virtual track occupation", "Virtuálne obsadenie koľaje");
// Long descriptions keep the abbreviations TAB and WP and the codes 60002 and 60003 unchanged.
t.Add("Special OpenRails Evolution point, code 60003. The track-circuit section containing this point is treated as virtually occupied without creating a dummy service. Place it behind a signal when you need the signal to react to an occupied section and allow a real permission-to-pass request. For a player train use TAB at the signal; for AI place WP 60002 before the signal. The virtual occupation is released automatically when the train using this path enters that section.", "Špeciálny bod OpenRails Evolution, kód 60003. Koľajový obvod, v ktorom tento bod leží, sa považuje za virtuálne obsadený bez vytvorenia pomocného servisu. Umiestnite ho za návestidlo, ak má návestidlo reagovať na obsadený úsek a má byť možné skutočne požiadať o prejdenie návestidla Stoj. Pri vlaku hráča použite pri návestidle TAB; pre AI umiestnite pred návestidlo WP 60002. Virtuálne obsadenie sa automaticky zruší, keď vlak používajúci túto cestu vojde do daného úseku.");
t.Add("The activity was created successfully.", "Aktivita bola úspešne vytvorená.");
t.Add("Activity changes were saved successfully.", "Zmeny aktivity boli úspešne uložené.");
t.Add("There are no changes to save.", "Nie sú žiadne zmeny na uloženie.");
t.Add("Failed level crossings...", "Nefunkčné priecestia...");
t.Add("Activity Editor - failed level crossings", "Editor aktivít - nefunkčné priecestia");
t.Add("Select a failed level crossing by clicking one of its displayed grey track-crossing circles.", "Vyberte nefunkčné priecestie kliknutím na jedno z jeho zobrazených sivých koliesok priecestia.");
t.Add("Crossing ID", "ID priecestia");
t.Add("PZZ out of service", "PZZ mimo činnosti");
t.Add("Click a displayed grey level-crossing circle; right-click cancels.", "Kliknite na zobrazené sivé koliesko priecestia; pravé tlačidlo výber zruší.");
t.Add("Failed level crossings can currently be edited only in an activity owned by this editor.", "Nefunkčné priecestia možno momentálne upravovať iba v aktivite spravovanej týmto editorom.");
t.Add("Before selecting a failed level crossing, first enable Track items / Interactive items / Show level crossings.", "Pred výberom nefunkčného priecestia najprv zapnite Položky trate / Interaktívne prvky / Zobraziť úrovňové priecestia.");
t.Add("Click directly on a displayed grey level-crossing circle.", "Kliknite priamo na zobrazené sivé koliesko úrovňového priecestia.");
t.Add("The selected item is not a valid railway level crossing in the track database.", "Vybraná položka nie je platným železničným úrovňovým priecestím v databáze trate.");
t.Add("Passengers - OpenRails Evolution", "Cestujúci – OpenRails Evolution");
t.Add("Platform passenger transfer / boarding lock", "Prestup cestujúcich / blokovanie nástupu");
t.Add("Boarding lock:", "Pozastavenie nástupu:");
// ' min (1-54)' and ' % (0-100)' begin with a space and follow an input. The Slovak values use en
// dashes in the ranges but keep the digits.
t.Add(" min (1-54)", " min (1–54)");
t.Add("PLAYER passengers out:", "Vystúpi z PLAYER vlaku:");
t.Add(" % (0-100)", " % (0–100)");
t.Add("OpenRails Evolution PAX waypoint (6MMUU). The point marks the whole platform; the train does not need to pass the physical WP position. MM is the boarding lock in minutes (1-54). UU is the percentage of continuing PLAYER passengers forced to leave the train; value 100 is stored internally as 99. During the lock AI does not board. A terminal AI at this platform keeps its passengers in cars for later takeover by PLAYER.", "PAX čakací bod OpenRails Evolution (6MMUU). Bod označuje celé nástupište; vlak nemusí prejsť cez fyzickú polohu WP. MM je čas pozastavenia nástupu v minútach (1–54). UU je percento pokračujúcich cestujúcich vlaku PLAYER, ktorí musia vystúpiť; hodnota 100 sa interne ukladá ako 99. Počas blokovania AI nenaberá nových cestujúcich. Koncový AI vlak pri tomto nástupišti ponechá cestujúcich vo vozňoch na neskoršie prevzatie vlakom PLAYER.");
t.Add("2D activity simulation...", "2D simulácia aktivity...");
t.Add("2D activity simulation", "2D simulácia aktivity");
t.Add("Save the activity to disk before starting the 2D simulation.", "Pred spustením 2D simulácie uložte aktivitu na disk.");
t.Add("The 2D simulation always reads the saved activity and its referenced files from disk. Save your changes first, then press Refresh simulation.", "2D simulácia vždy načítava uloženú aktivitu a jej odkazované súbory z disku. Najprv zmeny uložte a potom stlačte Obnoviť simuláciu.");
t.Add("Loading saved activity...", "Načítavam uloženú aktivitu...");
t.Add("Fast-forwarding to selected time...", "Pretáčam simuláciu na zvolený čas...");
t.Add("Simulation loaded and paused.", "Simulácia je načítaná a pozastavená.");
t.Add("Simulation running.", "Simulácia beží.");
t.Add("Simulation stopped.", "Simulácia zastavená.");
t.Add("Simulation could not be started.", "Simuláciu sa nepodarilo spustiť.");
t.Add("The simulation uses the real Open Rails simulation core without 3D rendering. It always reloads the saved .act, .srv, .pat and .trf files from disk.", "Simulácia používa skutočné simulačné jadro Open Rails bez 3D vykresľovania. Pri obnovení vždy znovu načíta uložené súbory .act, .srv, .pat a .trf z disku.");
t.Add("Start simulation at:", "Spustiť simuláciu od:");
t.Add("Speed:", "Rýchlosť:");
t.Add("Refresh simulation", "Obnoviť simuláciu");
t.Add("Pause", "Pozastaviť");
t.Add("Stop", "Zastaviť");
// Both the key and the value contain '→' arrows, and the three steps stay in the same order.
t.Add("Workflow: edit → save → Refresh simulation. Refresh keeps your map position and loads the newly saved activity.", "Postup: upraviť → uložiť → Obnoviť simuláciu. Obnovenie zachová polohu mapy a načíta novo uloženú aktivitu.");
t.Add("Simulation time:", "Čas simulácie:");
t.Add("Error:", "Chyba:");
t.Add("Save the activity first. The 2D simulation always works with the files currently stored on disk.", "Najprv uložte aktivitu. 2D simulácia vždy pracuje so súbormi, ktoré sú aktuálne uložené na disku.");
t.Add("The player path could not be prepared for editing.", "Cestu hráča sa nepodarilo pripraviť na úpravu.");
t.Add("WP", "WP");
t.Add("Wait", "Čakanie");
t.Add("Wait until", "Čakanie do");
t.Add("Cars", "Vozne");
t.Add("Delay", "Oneskorenie");
t.Add("Blow horn", "Húkačka");
t.Add("Boarding lock", "Zákaz nástupu");
t.Add("Player passengers exit", "Vystúpia cestujúci PLAYER");
t.Add("Reverse point", "Bod zmeny smeru");
t.Add("PLAYER path", "Cesta PLAYER");
t.Add("AI path", "Cesta AI");
t.Add("Edit paths", "Úprava trás");
t.Add("Run", "Spustiť");
t.Add("Save AI path...", "Uložiť trasu AI...");
t.Add("Activity Editor - path editing", "Editor aktivít – úprava trás");
t.Add("Activity Editor - AI path editing", "Editor aktivít – úprava trasy AI");
t.Add("Select the AI train whose path you want to edit. Only the selected path will be shown on the map.", "Vyberte AI vlak, ktorého trasu chcete upraviť. Na mape sa zobrazí iba vybraná trasa.");
t.Add("The AI path could not be prepared for editing.", "Trasu AI vlaku sa nepodarilo pripraviť na úpravu.");
t.Add("The selected AI service has no path ID.", "Vybraný AI vlak nemá ID trasy.");
t.Add("The player path was not found: ", "Trasa hráča nebola nájdená: ");
t.Add("The player path does not have a start point yet.", "Trasa hráča zatiaľ nemá počiatočný bod.");
t.Add("The player path has no Path ID and cannot be saved.", "Trasa hráča nemá Path ID a nemožno ju uložiť.");
t.Add("The selected AI path has unsaved changes. Do you want to save the activity before switching paths?", "Vybraná trasa AI má neuložené zmeny. Chcete ich pred prepnutím trasy uložiť?");
// 'Simulation time: ' differs from 'Simulation time:' further up only by the trailing space. They
// are two msgids, and their Slovak values differ in the same way.
t.Add("Simulation time: ", "Čas simulácie: ");
t.Add("The AI path must have an end point before it can be saved.", "Trasa AI vlaku musí mať pred uložením koncový bod.");
t.Add("AI - build forced route", "AI – postaviť nútenú cestu");
t.Add("AI - forced route target / stop", "AI – cieľ nútenej cesty / zastavenie");
t.Add("Special OpenRails Evolution point, code 60004. Place it before the signal which must be cleared for this AI train. The point itself does not stop the train. When the AI approaches it, Evolution reserves and aligns the .pat route up to the following WP 60005 and forces the first normal signal in that corridor to a clear aspect. Use only together with a following WP 60005 on the same subpath.", "Špeciálny bod OpenRails Evolution, kód 60004. Umiestnite ho pred návestidlo, ktoré sa má tomuto AI vlaku postaviť na Voľno. Samotný bod vlak nezastavuje. Keď sa k nemu AI priblíži, Evolution rezervuje a nastaví cestu podľa .pat až k nasledujúcemu WP 60005 a prvému hlavnému návestidlu v tomto koridore vynúti voľný znak. Používajte iba spolu s nasledujúcim WP 60005 v rovnakej časti trasy.");
t.Add("Special OpenRails Evolution point, code 60005. This is the target of the preceding WP 60004. The AI follows its existing .pat route to this point, brakes for it as for a normal waiting point and stops here even when the .pat path continues farther. The forced signal override ends here.", "Špeciálny bod OpenRails Evolution, kód 60005. Ide o cieľ predchádzajúceho WP 60004. AI k nemu ide po svojej existujúcej trase .pat, brzdí k nemu ako k bežnému čakaciemu bodu a tu zastaví, aj keď trasa .pat pokračuje ďalej. Tu sa tiež končí vynútené postavenie návestidla na Voľno.");
t.Add("Open timetable helper", "Otvoriť pomocníka cestovného poriadku");
t.Add("Timetable helper is running", "Pomocník cestovného poriadku je spustený");
t.Add("The timetable helper was not found. Start it once normally so it can register its location.", "Pomocný program cestovného poriadku sa nenašiel. Spustite ho raz samostatne, aby si zaregistroval svoje umiestnenie.");
t.Add("Unable to start the timetable helper:", "Pomocníka cestovného poriadku sa nepodarilo spustiť:");
t.Add("Timetable helper transfer failed:", "Prenos z pomocníka cestovného poriadku zlyhal:");
t.Add("The timetable helper returned an unsupported protocol version.", "Pomocník cestovného poriadku vrátil nepodporovanú verziu komunikačného protokolu.");
t.Add("The timetable helper returned no usable stops.", "Pomocník cestovného poriadku nevrátil žiadne použiteľné zastávky.");
// This has two counts, {0} imported out of {1}: 7 and 9 give 'Prenesených 7 z 9 zastávok
// cestovného poriadku.'. The entry has no plural forms.
t.Add("Imported {0} of {1} timetable stops.", "Prenesených {0} z {1} zastávok cestovného poriadku.");
t.Add("Unmatched stops:", "Nespárované zastávky:");
t.Add("PLAYER - allow passing signal", "PLAYER – povoliť jazdu okolo návestidla");
t.Add("Activate at:", "Aktivovať o:");
t.Add("At the selected time OpenRails Evolution grants the player train permission to pass the first signal after this point. It does not align switches, reserve a route or change track occupation. If the signal provides a shunting indication it is shown first; otherwise Evolution requests the signal's standard Call-On indication. If neither visual indication exists, the physical signal remains at Stop but the permission to pass is still active and is shown in Track Monitor. The permission ends after the player train passes the signal.", "V nastavenom čase OpenRails Evolution udelí hráčskemu vlaku oprávnenie prejsť prvé návestidlo za týmto bodom. Nemení výhybky, nerezervuje jazdnú cestu ani nemení obsadenie koľaje. Ak má návestidlo nalinkovanú posunovú návesť, použije sa prednostne; inak Evolution požiada štandardnú logiku návestidla o Privolávaciu návesť. Ak nie je dostupný ani jeden vizuálny spôsob, fyzické návestidlo zostane na Stoj, ale oprávnenie na prejdenie je stále aktívne a zobrazí sa v Monitore trate. Oprávnenie sa zruší po prejdení návestidla hráčskym vlakom.");
t.Add("Loading consists...", "Načítavam súpravy...");
t.Add("Usable", "Použiteľné");
t.Add("With missing dimensions", "S chýbajúcimi rozmermi");
t.Add("ID", "ID");
t.Add("Length", "Dĺžka");
t.Add("Missing dimensions", "Chýbajú rozmery");
// Four counts share one line, with the plural nouns fixed. The plural entries at the end, such as
// '{0} consist', each cover one count.
t.Add("{0} consists | {1} usable | {2} with missing dimensions | {3} shown", "{0} súprav | {1} použiteľných | {2} s chýbajúcimi rozmermi | {3} zobrazené");
t.Add("The window is ready. Consist files and vehicle dimensions are being loaded in the background.", "Okno je pripravené. Súbory súprav a rozmery vozidiel sa načítavajú na pozadí.");
t.Add("No consist was found in the TRAINS\\CONSISTS folder.", "V priečinku TRAINS\\CONSISTS sa nenašla žiadna súprava.");
t.Add("No consist matches the current filter.", "Aktuálnemu filtru nezodpovedá žiadna súprava.");
t.Add("Select a consist to see its vehicles and dimensions.", "Vyberte súpravu na zobrazenie jej vozidiel a rozmerov.");
// This uses the same 'voz.' abbreviation and a one-decimal length: 5 and 123.46 print as '5 voz. |
// 123.5 m | ...'.
t.Add("{0} cars | {1:0.0} m | {2}", "{0} voz. | {1:0.0} m | {2}");
t.Add("DIMENSIONS MISSING", "CHÝBAJÚ ROZMERY");
t.Add("Stops", "Zastávky");
t.Add("Dwell", "Pobyt");
t.Add("Shift times from:", "Posunúť časy od:");
t.Add("by:", "o:");
t.Add("Use format +HH:MM:SS or -HH:MM:SS.", "Použite formát +HH:MM:SS alebo -HH:MM:SS.");
t.Add("Shift times", "Posunúť časy");
// This singular-only key ends in 'stops', while the key ending in 'stop' below is a different,
// plural msgid. This one prints 'zastávok' for every count.
t.Add("Activity start: {0}   •   {1} stops", "Začiatok aktivity: {0}   •   {1} zastávok");
t.Add("AI train start: {0}   •   {1} stops", "Štart AI vlaku: {0}   •   {1} zastávok");
t.Add("This arrival is fixed by the activity start because the player path starts at this platform.", "Tento príchod je pevne daný začiatkom aktivity, pretože cesta hráča začína pri tomto nástupišti.");
t.Add("Timetable is valid.", "Cestovný poriadok je v poriadku.");
t.Add("Changes applied. You can continue editing the timetable.", "Zmeny boli použité. V úpravách cestovného poriadku môžete pokračovať.");
// The examples '+00:05:00' and '-00:02:00' keep their signs and digits.
t.Add("Enter a valid time shift, for example +00:05:00 or -00:02:00.", "Zadajte platný posun času, napríklad +00:05:00 alebo -00:02:00.");
// The bound 47:59:59 spans two days of timetable time. The Slovak value keeps both bounds, joined
// with an en dash.
t.Add("Time shift would move a value outside the supported range 00:00:00-47:59:59.", "Posun času by presunul niektorú hodnotu mimo podporovaný rozsah 00:00:00–47:59:59.");
// Lines inside the value pair each dialog answer with its effect, and Yes/No/Cancel are named in
// Slovak as Áno/Nie/Zrušiť.
t.Add("Do you want to apply the timetable and continue?\n\nYes = apply the timetable and continue.\nNo = close without applying it.\nCancel = stay in this window.", "Chcete cestovný poriadok použiť a pokračovať?\n\nÁno = použiť cestovný poriadok a pokračovať.\nNie = zavrieť bez jeho použitia.\nZrušiť = zostať v tomto okne.");
// '00-23' becomes '00–23' with an en dash, and the digits stay.
t.Add("Type two digits for hours, minutes and seconds. The cursor moves automatically. Times after midnight are shown as 00-23 and stored on the correct next day automatically.", "Zadajte dve číslice pre hodiny, minúty a sekundy. Kurzor sa presúva automaticky. Časy po polnoci sa zobrazujú ako 00–23 a editor ich automaticky uloží do správneho nasledujúceho dňa.");
t.Add("Next day", "Nasledujúci deň");
t.Add(". Use HH:MM:SS with hours 00-23.", ". Použite HH:MM:SS s hodinami 00–23.");
t.Add("Time confirmation was cancelled.", "Potvrdenie času bolo zrušené.");
t.Add("The resolved arrival time is outside the supported range of two timetable days.", "Vyhodnotený čas príchodu je mimo podporovaný rozsah dvoch dní cestovného poriadku.");
t.Add("The resolved departure time is outside the supported range of two timetable days.", "Vyhodnotený čas odchodu je mimo podporovaný rozsah dvoch dní cestovného poriadku.");
// {0} is a station name. The question keeps its three answer lines, including 'D+1'.
t.Add("The arrival time at {0} is the same as the previous time. Is this stop on the next day?\n\nYes = next day (D+1)\nNo = same day\nCancel = return to editing.", "Čas príchodu v stanici {0} je rovnaký ako predchádzajúci čas. Patrí táto zastávka do nasledujúceho dňa?\n\nÁno = nasledujúci deň (D+1)\nNie = rovnaký deň\nZrušiť = späť k úpravám.");
// This is a plural msgid: the value is a string array holding the forms for indexes 0, 1 and 2 of
// the PluralForms rule. For {1} = 1 the first form gives 'zastávka', for 2 to 4 the second gives
// 'zastávky', and for 0 or 5 and above the third gives 'zastávok'. Table therefore holds both
// string and string[] values.
t.Add("Activity start: {0}   •   {1} stop", new string[]{ "Začiatok aktivity: {0}   •   {1} zastávka", "Začiatok aktivity: {0}   •   {1} zastávky", "Začiatok aktivity: {0}   •   {1} zastávok" });
// This has the same three-form layout for the AI train. The {0} start time is the same in every
// form; only the noun after {1} changes.
t.Add("AI train start: {0}   •   {1} stop", new string[]{ "Štart AI vlaku: {0}   •   {1} zastávka", "Štart AI vlaku: {0}   •   {1} zastávky", "Štart AI vlaku: {0}   •   {1} zastávok" });
// Here the count is {0}, at the front: 1 gives '1 súprava', 3 gives '3 súpravy' and 12 gives '12
// súprav'.
t.Add("{0} consist", new string[]{ "{0} súprava", "{0} súpravy", "{0} súprav" });
// The adjective and the noun both change with the form: 'použiteľná súprava', 'použiteľné
// súpravy', 'použiteľných súprav'.
t.Add("{0} usable consist", new string[]{ "{0} použiteľná súprava", "{0} použiteľné súpravy", "{0} použiteľných súprav" });
t.Add("{0} consist with missing dimensions", new string[]{ "{0} súprava s chýbajúcimi rozmermi", "{0} súpravy s chýbajúcimi rozmermi", "{0} súprav s chýbajúcimi rozmermi" });
// This is the last plural entry. These six keys are exactly the keys that GetMsgidPluralTable
// rebuilds, so a plural msgid added here but not there leaves the two tables different.
t.Add("{0} shown consist", new string[]{ "{0} zobrazená súprava", "{0} zobrazené súpravy", "{0} zobrazených súprav" });
t.Add("Move start", "Presunúť začiatok");
t.Add("Move end", "Presunúť koniec");
t.Add("Save type", "Uložiť typ");
t.Add("Click the new signal on the map (right button = cancel).", "Kliknite na nové návestidlo v mape (pravé tlačidlo = zrušiť).");
t.Add("The selected signal is already used by another failed-signal entry.", "Vybrané návestidlo už používa iný záznam nefunkčného návestidla.");
t.Add("Click the new START of the restricted speed zone on the map (right button = cancel).", "Kliknite v mape na nový ZAČIATOK pomalej jazdy (pravé tlačidlo = zrušiť).");
t.Add("Click the new END of the restricted speed zone on the map (right button = cancel).", "Kliknite v mape na nový KONIEC pomalej jazdy (pravé tlačidlo = zrušiť).");
t.Add("Click the new START of the no-power zone on the map (right button = cancel).", "Kliknite v mape na nový ZAČIATOK beznapäťového úseku (pravé tlačidlo = zrušiť).");
t.Add("Click the new END of the no-power zone on the map (right button = cancel).", "Kliknite v mape na nový KONIEC beznapäťového úseku (pravé tlačidlo = zrušiť).");
t.Add("Click the new displayed grey level-crossing circle; right-click cancels.", "Kliknite na nové zobrazené sivé koliesko priecestia; pravé tlačidlo výber zruší.");
t.Add("The selected level crossing is already used by another failed-crossing entry.", "Vybrané priecestie už používa iný záznam nefunkčného priecestia.");
t.Add("Change consist...", "Zmeniť súpravu...");
t.Add("Protect station stop from early departure", "Ochrana pobytu v stanici pred predčasným odchodom");
t.Add("Special OpenRails Evolution point, code 60006. Protects the associated scheduled station stop from being completed by an early movement, for example when shunting or running around a consist. The marker must be on the train path within 2 km along the route from the stop (and closest to that stop), but the train does not need to pass it. It creates no waiting action. After the scheduled departure time, normal station departure rules apply.", "Špeciálny bod OpenRails Evolution, kód 60006. Chráni príslušný plánovaný pobyt v stanici pred ukončením pri predčasnom rozjazde, napríklad pri posune alebo obiehaní súpravy. Bod musí ležať na ceste vlaku do 2 km po trase od zastávky (a musí k nej byť najbližšie), ale vlak cez neho nemusí prejsť. Nevytvára žiadne čakanie. Po plánovanom čase odchodu platia bežné pravidlá ukončenia pobytu.");
t.Add("Player - protect station stop", "Hráč – ochrana pobytu");
t.Add("Player - signal permission", "Hráč – prejazd návestidlom");
t.Add("AI - priority over player", "AI – prednosť pred hráčom");
t.Add("AI - allow pushing", "AI – povoliť tlačenie");
t.Add("AI - stop before platform", "AI – zastaviť pred perónom");
t.Add("AI - stop after platform", "AI – zastaviť za perónom");
t.Add("AI - pass signal at Stop", "AI – požiadať o prejazd Stoj");
t.Add("AI - forced route start", "AI – začiatok nútenej cesty");
t.Add("AI - forced route end / stop", "AI – koniec nútenej cesty / zastavenie");
t.Add("Uncouple - keep front", "Odpojiť – ponechať prednú časť");
t.Add("Uncouple - keep rear", "Odpojiť – ponechať zadnú časť");
t.Add("Join / split trains", "Spojiť / rozdeliť vlaky");
t.Add("Cars to attach / leave", "Počet vozňov na pripojenie / odpojenie");
t.Add("AI traffic", "Prevádzka AI");
t.Add("Signals", "Návestidlá");
t.Add("Activity Editor - consist editor", "Editor aktivít – editor súprav");
// The key uses three dots while the value uses the single '…' character: 'Create consist...'
// becomes 'Vytvoriť súpravu…'. The key still needs the three dots the caller passes.
t.Add("Create consist...", "Vytvoriť súpravu…");
t.Add("Create a consist directly in the Activity Editor.", "Vytvoriť súpravu priamo v Editore aktivít.");
t.Add("Edit the selected consist directly in the Activity Editor.", "Upraviť vybranú súpravu priamo v Editore aktivít.");
t.Add("File name:", "Názov súboru:");
t.Add("New consist", "Nová súprava");
t.Add("Available locomotives and wagons", "Dostupné rušne a vozne");
t.Add("Search vehicles by name or folder", "Hľadať vozne podľa názvu alebo priečinka");
t.Add("Locomotives", "Rušne");
t.Add("Wagons", "Vozne");
t.Add("Add to consist", "Pridať do súpravy");
t.Add("Vehicles in consist (front to rear)", "Radenie súpravy (čelo → koniec)");
t.Add("Up", "Hore");
t.Add("Down", "Dole");
t.Add("Flip", "Otočiť");
t.Add("Duplicate", "Duplikovať");
t.Add("Loading vehicle catalog...", "Načítavam katalóg vozidiel…");
// This is progress text with {0} done out of {1}: 40 and 200 give 'Načítavam náhľady vozidiel:
// 40/200'.
t.Add("Loading vehicle previews: {0}/{1}", "Načítavam náhľady vozidiel: {0}/{1}");
// The Slovak value moves {0} to the end after a colon, so 250 gives 'Dostupných vozidiel: 250'.
// Placeholders may move freely as long as each index still appears.
t.Add("{0} vehicles available", "Dostupných vozidiel: {0}");
t.Add("Vehicle catalog could not be loaded:", "Katalóg vozidiel sa nepodarilo načítať:");
t.Add("{0} vehicles ({1} locomotives)", "{0} vozidiel ({1} rušňov)");
t.Add("Add at least one vehicle.", "Pridaj aspoň jedno vozidlo.");
t.Add("Enter a valid consist file name.", "Zadaj platný názov súboru súpravy.");
t.Add("Change the file name to save a copy.", "Ak chceš uložiť kópiu, zmeň názov súboru.");
t.Add("Overwrite the existing consist?", "Prepísať existujúcu súpravu?");
t.Add("Consist saved:", "Súprava uložená:");
t.Add("Consist could not be saved:", "Súpravu sa nepodarilo uložiť:");
t.Add("Save changes to the consist?", "Uložiť zmeny súpravy?");
t.Add("Cannot open consist:", "Súpravu nemožno otvoriť:");
t.Add("Save as...", "Uložiť ako…");
t.Add("Reading vehicle descriptions: {0}/{1}", "Načítavam údaje o vozidlách: {0}/{1}");
t.Add("Vehicle metadata could not be indexed:", "Údaje o vozidlách sa nepodarilo načítať:");
t.Add("All", "Všetko");
t.Add("Electric", "Elektrické");
t.Add("Diesel", "Dieselové");
t.Add("Steam", "Parné");
t.Add("Passenger", "Osobné");
t.Add("Freight", "Nákladné");
t.Add("Tender", "Tender");
t.Add("All vehicles", "Všetky vozidlá");
t.Add("Select a missing vehicle and check the consist to see suggestions.", "Vyberte chýbajúce vozidlo a spustite kontrolu súpravy pre návrhy náhrad.");
t.Add("All available vehicles. Select a missing vehicle to replace it.", "Všetky dostupné vozidlá. Vyberte chýbajúce vozidlo na náhradu.");
t.Add("Check consist", "Skontrolovať súpravu");
t.Add("Replace", "Nahradiť");
t.Add("Replace all matches", "Nahradiť všetky výskyty");
t.Add("MISSING", "CHÝBA");
// This key has no plural array, so every count uses the same form: 1 and 5 both print 'V súprave
// chýba … vozidiel', with the count in place of {0}.
t.Add("{0} vehicles missing from this consist. Use Check consist.", "V súprave chýba {0} vozidiel. Použite Skontrolovať súpravu.");
t.Add("All vehicles in this consist are available.", "Všetky vozidlá v súprave sú dostupné.");
t.Add("{0} missing vehicles found. Select a suggested PNG replacement or search the full catalog.", "Nájdených chýbajúcich vozidiel: {0}. Vyberte PNG náhradu alebo hľadajte v celom katalógu.");
t.Add("Searching for similar vehicles...", "Vyhľadávam podobné vozidlá…");
t.Add("Suggested replacements for {0} ({1}). Verify the vehicle before replacing.", "Odporúčané náhrady za {0} ({1}). Pred výmenou vozidlo skontrolujte.");
t.Add("No close match found. Use the full catalog to choose a replacement manually.", "Podobné vozidlo sa nenašlo. Náhradu vyberte ručne z celého katalógu.");
t.Add("Could not search for replacements:", "Nepodarilo sa vyhľadať náhrady:");
// Three placeholders are spread over four lines: {0} and {1} are the old and new vehicle, and {2}
// is the number affected. 'UiD' and 'Flip' stay as technical names.
t.Add("Replace {0} with {1}?\nOriginal UiD, position and Flip will be preserved.\nVehicles affected: {2}.\nThe consist will not be saved automatically.", "Nahradiť {0} za {1}?\nPôvodné UiD, pozícia a Flip zostanú zachované.\nPočet dotknutých vozidiel: {2}.\nSúprava sa automaticky neuloží.");
// {0} is the number replaced and {1} the number still missing. The Slovak text puts each count
// after its own label.
t.Add("Replacement applied to {0} vehicle(s). {1} still missing. Save to write .con.", "Nahradených vozidiel: {0}. Stále chýba: {1}. Pre zápis do .con súpravu uložte.");
t.Add("Consists", "Súpravy");
t.Add("Repair missing vehicles...", "Opraviť chýbajúce vozidlá…");
t.Add("Repair missing vehicles", "Oprava chýbajúcich vozidiel");
// The backslash paths here and the slash paths further down are separate keys, and each value
// copies the separator of its key.
t.Add("Select a folder containing TRAINS\\CONSISTS and TRAINS\\TRAINSET.", "Vyber priečinok obsahujúci TRAINS\\CONSISTS a TRAINS\\TRAINSET.");
t.Add("The selected folder must contain TRAINS\\CONSISTS and TRAINS\\TRAINSET.", "Vybraný priečinok musí obsahovať TRAINS\\CONSISTS a TRAINS\\TRAINSET.");
t.Add("Only consists containing missing ENG/WAG files are shown.", "Zobrazujú sa iba súpravy s chýbajúcimi súbormi ENG/WAG.");
t.Add("Missing vehicles", "Chýbajúce vozidlá");
t.Add("Missing ENG/WAG references", "Chýbajúce odkazy ENG/WAG");
t.Add("Refresh", "Obnoviť");
t.Add("Edit", "Upraviť");
t.Add("This installation must contain TRAINS/CONSISTS and TRAINS/TRAINSET.", "Inštalácia musí obsahovať TRAINS/CONSISTS a TRAINS/TRAINSET.");
t.Add("Checking consist files...", "Kontrolujem súbory súprav…");
// Three counts share one message: 40, 3 and 1 give 'Skontrolovaných 40 súprav; chýbajúce vozidlá
// má 3. Nečitateľné súbory: 1.'.
t.Add("Checked {0} consists; {1} have missing vehicles. Unreadable files: {2}.", "Skontrolovaných {0} súprav; chýbajúce vozidlá má {1}. Nečitateľné súbory: {2}.");
t.Add("Cannot check consists:", "Nie je možné skontrolovať súpravy:");
t.Add("{0} vehicles missing from this consist.", "V tejto súprave chýba {0} vozidiel.");
t.Add("Filter suggested replacements", "Filtrovať odporúčané náhrady");
t.Add("{0} missing vehicles found. Choose a suggested PNG replacement.", "Nájdených chýbajúcich vozidiel: {0}. Vyberte niektorú z odporúčaných náhrad s PNG.");
t.Add("No matching replacement candidates were found.", "Nenašli sa žiadne zodpovedajúce náhrady.");
t.Add("Vehicle card", "Karta vozidla");
t.Add("Consist information", "Informácie o súprave");
t.Add("Total vehicles", "Celkom vozidiel");
t.Add("Total length", "Celková dĺžka");
t.Add("Total mass", "Celková hmotnosť");
t.Add("Known values (incomplete)", "Známe hodnoty (neúplné)");
t.Add("Known length", "Zistená dĺžka");
t.Add("Known mass", "Zistená hmotnosť");
t.Add("Consist check", "Kontrola súpravy");
t.Add("Missing length data", "Neznáma dĺžka");
t.Add("Missing mass data", "Neznáma hmotnosť");
t.Add("Catalogue is loading", "Katalóg sa načítava");
t.Add("Some vehicle models are missing", "Niektoré modely chýbajú");
t.Add("Some parameters are unknown", "Niektoré parametre nie sú známe");
t.Add("Consist complete", "Súprava je kompletná");
t.Add("Passenger coach", "Osobný vozeň");
t.Add("Freight wagon", "Nákladný vozeň");
t.Add("Electric locomotive", "Elektrická lokomotíva");
t.Add("Diesel locomotive", "Dieselová lokomotíva");
t.Add("Steam locomotive", "Parná lokomotíva");
t.Add("Unknown vehicle type", "Neznámy typ vozidla");
t.Add("Vehicle type", "Typ vozidla");
t.Add("Full path", "Úplná cesta");
t.Add("Model file", "Súbor modelu");
t.Add("Loading technical details...", "Načítavanie technických údajov...");
t.Add("No technical data available", "Technické údaje nie sú dostupné");
// Both the key and the value contain '×', and the letters W, H, L become Š, V, D in Slovak.
t.Add("Dimensions (W × H × L)", "Rozmery (Š × V × D)");
t.Add("Mass", "Hmotnosť");
t.Add("Maximum speed", "Maximálna rýchlosť");
t.Add("Maximum power", "Maximálny výkon");
t.Add("Maximum tractive force", "Maximálna ťažná sila");
t.Add("Brake system", "Brzdový systém");
t.Add("Couplings", "Spriahadlá");
t.Add("Technical details could not be loaded:", "Technické údaje sa nepodarilo načítať:");
t.Add("Move forward", "Posunúť dopredu");
t.Add("Move backward", "Posunúť dozadu");
t.Add("Folder", "Priečinok");
t.Add("Maximum consist speed", "Maximálna rýchlosť súpravy");
t.Add("Speed (km/h)", "Rýchlosť (km/h)");
t.Add("From locomotives", "Podľa lokomotív");
t.Add("0 means the speed of the leading locomotive", "0 znamená rýchlosť vedúceho rušňa");
// The bounds 0 and 500 are only stated in the text; the entry enforces nothing.
t.Add("Enter a valid speed from 0 to 500 km/h.", "Zadajte platnú rýchlosť od 0 do 500 km/h.");
t.Add("No locomotives in this consist.", "V súprave nie sú žiadne lokomotívy.");
t.Add("Cannot determine the speed of every locomotive.", "Nedá sa určiť maximálna rýchlosť všetkých lokomotív.");
t.Add("Cannot read locomotive speeds:", "Nepodarilo sa načítať rýchlosti lokomotív:");
                        // The load is marked complete only after every Add has run; if any Add
                        // throws, control leaves before this line and the flag stays false. The
                        // assignment happens while the lock is still held, so a thread that takes
                        // the lock next sees the flag as true.
                        TableInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new Hashtable on each call, holding only the six plural msgids and their
        /// three-form arrays. It is static and reads neither Table nor the flag, so it can be
        /// called without an instance or before ReadResources. The arrays are new objects, so
        /// changing them does not touch the arrays in Table.
        /// </summary>
        public static Hashtable GetMsgidPluralTable() {
            // The caller owns this local table once it is returned.
            Hashtable t = new Hashtable();
// This has the same key and forms as the plural entry in ReadResources; for a count of 4 the rule
// gives index 1 and 'zastávky'.
t.Add("Activity start: {0}   •   {1} stop", new string[]{ "Začiatok aktivity: {0}   •   {1} zastávka", "Začiatok aktivity: {0}   •   {1} zastávky", "Začiatok aktivity: {0}   •   {1} zastávok" });
t.Add("AI train start: {0}   •   {1} stop", new string[]{ "Štart AI vlaku: {0}   •   {1} zastávka", "Štart AI vlaku: {0}   •   {1} zastávky", "Štart AI vlaku: {0}   •   {1} zastávok" });
t.Add("{0} consist", new string[]{ "{0} súprava", "{0} súpravy", "{0} súprav" });
t.Add("{0} usable consist", new string[]{ "{0} použiteľná súprava", "{0} použiteľné súpravy", "{0} použiteľných súprav" });
t.Add("{0} consist with missing dimensions", new string[]{ "{0} súprava s chýbajúcimi rozmermi", "{0} súpravy s chýbajúcimi rozmermi", "{0} súprav s chýbajúcimi rozmermi" });
t.Add("{0} shown consist", new string[]{ "{0} zobrazená súprava", "{0} zobrazené súpravy", "{0} zobrazených súprav" });
            // Each call returns an independent table, so callers may modify it freely.
            return t;
        }
    }
}

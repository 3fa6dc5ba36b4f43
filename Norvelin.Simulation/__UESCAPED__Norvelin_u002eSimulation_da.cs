namespace Norvelin.Simulation {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    /// Lookups match the English keys exactly, and a Hashtable created with no comparer compares
    /// case-sensitively, so "Release" and "release" are two entries with their own translations.
    /// ReadResources and PluralForms are overrides, so callers reach them through the base type's
    /// members rather than by name on this class.
    /// </summary>
    public class __UESCAPED__Norvelin_u002eSimulation_da : GNU.Gettext.GettextResourceSet {
        
        /// <summary>
        /// Stays false until ReadResources has added every entry, because it is set only as the
        /// last step inside the lock. It is read once before taking the lock and once after, so a
        /// reader that sees true can rely on the whole list having been added. The constructor
        /// leaves it at its default of false.
        /// </summary>
        private bool TableInitialized;
        
        /// <summary>
        /// Does no work of its own: no entry is added here. The table is built on the first
        /// ReadResources call, so an instance exists with an unfilled table until translations are
        /// read.
        /// </summary>
        public __UESCAPED__Norvelin_u002eSimulation_da() {
        }

        /// <summary>
        /// The gettext plural header for these messages; it decides which element of a stored
        /// string array is returned for a given count.
        /// </summary>
        public override string PluralForms {
            get {
                // nplurals=2 means every plural entry must hold exactly two strings. plural=(n !=
                // 1) yields index 0 only for n = 1 and index 1 for every other count. So n = 1
                // selects "Aktuel Forsinkelse: {0} minut", while n = 0 and n = 3 both select the
                // "minutter" form.
                return "nplurals=2; plural=(n != 1);";
            }
        }
        
        /// <summary>
        /// Fills the inherited Table with every translation using double-checked locking. The outer
        /// flag test lets any call after a completed fill return without locking. The inner test
        /// stops a thread that was waiting on the lock from adding the keys a second time after
        /// another thread finished; a second Add of the same key makes Hashtable.Add throw
        /// ArgumentException.
        /// </summary>
        protected override void ReadResources() {
            // Fast path: once a fill has completed, later calls leave here without touching the
            // monitor.
            if ((this.TableInitialized == false)) {
                // Locks on the instance itself, so every thread filling this object waits on the
                // same monitor, as does any other code that locks on this object.
                System.Threading.Monitor.Enter(this);
                // The try/finally pairs this Enter with the Exit below, so the lock is released
                // even when one of the Add calls throws.
                try {
                    // Checked again under the lock, because another thread may have completed the
                    // fill between the outer test and the moment this thread acquired the monitor.
                    if ((this.TableInitialized == false)) {
                        // A Table that already exists is reused rather than replaced, so these
                        // entries are added to whatever it already holds. A key that is already
                        // present would make the matching Add below throw.
                        if ((this.Table == null)) {
                            this.Table = new System.Collections.Hashtable();
                        }
						// A local alias for the same Hashtable object, not a copy; every Add below
						// lands in the inherited Table.
						System.Collections.Hashtable BigTable = this.Table;

						// Keys are the English source strings and must equal the caller's text
						// exactly, including case, punctuation and spacing. A string that is not
						// added as a key here gets no Danish entry from this table.
						BigTable.Add("Release", "Frigiv");
						BigTable.Add("Quick Release", "Frigiv Hurtigt");
						// "Neutral" here is capitalised; the lowercase "neutral" further down is a
						// different key with its own entry.
						BigTable.Add("Neutral", "Frigear");
						// The hashtable does no prefix or partial matching, so "Apply" and
						// "EPApply" are unrelated keys and each label needs its own line.
						BigTable.Add("Apply", "Anvend");
						BigTable.Add("EPApply", "EPAnvend");
						// The whole string is the key, so "Emergency" alone is separate from
						// longer keys that begin with it, such as "Emergency Brake".
						BigTable.Add("Emergency", "Nødsituation");
						BigTable.Add("Lap", "Omgang");
						// An entry whose value equals its key still counts as found: the lookup
						// succeeds and returns the same text.
						BigTable.Add("Service", "Service");
						BigTable.Add("Suppression", "Suppression");
						BigTable.Add("Cont. Service", "Kont. Service");
						BigTable.Add("Full Service", "Fuld Service");
						BigTable.Add("Overcharge", "Overbelastning");
						BigTable.Add("Emergency Braking Push Button", "Nødbremse Tryk Knap");
						BigTable.Add("TCS Emergency Braking", "TCS Nødbremse");
						BigTable.Add("TCS Full Service Braking", "TCS Fuld Service");
						BigTable.Add("Brake Controller\u0004Running", "Kører");
						BigTable.Add("PowerSupply\u0004Off", "Fra");
						BigTable.Add("PowerSupply\u0004On ongoing", "Starter op");
						BigTable.Add("PowerSupply\u0004On", "Til");
						// The Pantograph context keeps "Down" apart from the plain lowercase
						// "down" used later in the gearbox messages.
						BigTable.Add("Pantograph\u0004Down", "Ned");
						BigTable.Add("Pantograph\u0004Lowering", "Sænker");
						BigTable.Add("Pantograph\u0004Raising", "Hæver");
						BigTable.Add("Pantograph\u0004Up", "Op");
						// The context is spelled CircuitBraker exactly as shown, and a lookup must
						// use that identical spelling to reach these three entries.
						BigTable.Add("CircuitBraker\u0004Open", "Åben");
						BigTable.Add("CircuitBraker\u0004Closing", "Lukker");
						BigTable.Add("CircuitBraker\u0004Closed", "Lukket");

						// Order within the list has no effect on lookups, because a Hashtable
						// reads by key and does not keep insertion order.
						BigTable.Add("Switching Request Sent to the Server", "Sporskifte skift-anmodning sendt til serveren");
						BigTable.Add("View Self", "Se dig selv");
						BigTable.Add("MSG to Server", "Besked til server");
						BigTable.Add("MSG to All", "Besked til Alle");
						BigTable.Add("View Train", "Vis tog");
						// Short keys such as "m" and "Res" map to themselves. They are exact-match
						// keys, so "m" does not match "M" or "m ".
						BigTable.Add("m", "m");
						BigTable.Add("Remove", "Fjern");
						BigTable.Add("Auto Switch", "Auto Sporskifte");
						BigTable.Add("Show Avatars", "Vis Avatarer");
						BigTable.Add("MSG to Selected", "Besked til Valgte");
						BigTable.Add("Compose MSG", "Skriv Besked");
						BigTable.Add("Res", "Res");
						BigTable.Add("Reply to Selected", "Besvar til Valgte");
						BigTable.Add("Draw Path", "Tegn Rute");
						BigTable.Add("Pick Signals", "Vælg Signaler");
						BigTable.Add("Pick Switches", "Vælg Sporskifter");
						BigTable.Add("Can Join", "Kan Deltage");
						BigTable.Add("Assist", "Assister");
						BigTable.Add("Normal", "Normal");
						BigTable.Add("Follow", "Følg");
						BigTable.Add("Penalty", "Straf");
						BigTable.Add("Prefer Green", "Foretræk Grøn");
						BigTable.Add("See in Game", "Se i Spil");
						BigTable.Add("DispatchViewer", "DispatchViewer");
						BigTable.Add("Clear All", "Ryd All");
						BigTable.Add("Reply Selected", "Besvar Valgte");
						BigTable.Add("MessageViewer", "BeskedFremviser");
						// Keys made only of punctuation or digits, like "-" and "0", are ordinary
						// keys and are added and looked up the same way.
						BigTable.Add("-", "-");
						BigTable.Add("0", "0");
						BigTable.Add("Active sounds", "Aktive lyde");
						BigTable.Add("Inactive sounds", "Inaktive lyde");
						BigTable.Add("Sound cache", "Lyd cache");
						BigTable.Add("Selected sound", "Valgt lyd");
						BigTable.Add("3D", "3D");
						BigTable.Add("Speed", "Hastighed");
						BigTable.Add("Variable 2", "Variabel 2");
						BigTable.Add("Variable 3", "Variabel 3");
						BigTable.Add("Variable 1", "Variabel 1");
						BigTable.Add("Distance", "Afstand");
						BigTable.Add("Volume", "Lydstyrke");
						BigTable.Add("Sound Debug", "SoundDebug");
                        // Each network message is matched as a whole sentence. Any change to the
                        // English wording where the message is produced needs the same change to
                        // the key here.
                        BigTable.Add("Connection to the server is lost, will play as single mode", "Forbindelsen til serveren er gået tabt, fortsætter som singleplayer");
                        BigTable.Add("Alt-E to gain control of your train", "Alt-E for at få kontrol over dit tog");
                        BigTable.Add("Dispatcher does not allow hand throw at this time", "Speditøren tillader ikke at give sorteper videre nu");
                        // "main route" and "side route" are lowercase and have no context, so a
                        // lookup with capitalised wording would not find them.
                        BigTable.Add("main route", "hoved rute");
                        BigTable.Add("side route", "side rute");
                        BigTable.Add("You are the new dispatcher. Enjoy!", "Du er den nye speditør. God fornøjelse!");
                        BigTable.Add("Name conflicted with people in the game, will play in single mode", "Navn konflikter med folk i spillet, fortsætter som singleplayer");
                        BigTable.Add("You gained back the control of your train", "Du fik igen kontrol over dit tog");
                        BigTable.Add("Server quits, will play as single mode", "Serveren lukkes, fortsætter som singleplayer");
                        BigTable.Add("Trains uncoupled, gain back control by Alt-E", "Tog frakoblet, få kontrollen tilbage med Alt-E");
                        // The doubled backslash in both literals is a C# escape for one backslash
                        // character, so the key and the Danish text each contain a single
                        // backslash.
                        BigTable.Add("Trains coupled, hit \\ then Shift-? to release brakes", "Tog sammenkoblet, tryk \\ derefter Shift-? for at frigøre bremserne");
                        BigTable.Add("You are an assistant now, will be able to handle switches and signals.", "Du er en assistent nu, som vil være i stand til at håndtere sporskiftere og signaler.");
                        BigTable.Add("You are no longer an assistant.", "Du er ikke længere en assistent");
                        // Items such as {0} are String.Format placeholders filled in after the
                        // lookup. The Danish value keeps the same indexes, so the same arguments
                        // work whichever text comes back. Formatting this value with "X" gives
                        // "Skiftet, aktuelle rute er X".
                        BigTable.Add("Switched, current route is {0}", "Skiftet, aktuelle rute er {0}");
                        BigTable.Add("New dispatcher is {0}", "Ny speditør er {0}");
                        // {0} opens both the key and the value, so the argument text comes first
                        // in either language.
                        BigTable.Add("{0} quit.", "{0} afslut.");
                        BigTable.Add("{0} lost.", "{0} tabt.");
                        // The leading space is part of the key, so looking up "From {0}: {1}"
                        // without it would not find this entry.
                        BigTable.Add(" From {0}: {1}", " Fra {0}: {1}");
                        BigTable.Add("Missing car, have substituted with other one.", "Mangler vogn, er erstattet med en anden.");
                        // A plural entry stores a string array instead of a string. Under
                        // PluralForms, element 0 is chosen when the count is 1 and element 1
                        // otherwise, so n = 1 gives "{0} spiller" and n = 2 gives "{0} spillere".
                        // GetMsgidPluralTable adds an array with the same two strings under the
                        // same key.
                        BigTable.Add("Cannot decouple: train has {0} player, need to completely stop.", new string[] { "Kan ikke frakoble: toget har {0} spiller, nødt til helt at stoppe.", "Kan ikke frakoble: toget har {0} spillere, nødt til helt at stoppe." });
                        BigTable.Add("Coupler broken!", "Kobling brudt!");
                        BigTable.Add("Coupler overloaded!", "Kobling overbelastet!");
                        BigTable.Add("Other train is blocking path", "Et andet tog blokerer ruten");
                        BigTable.Add("Stopped due to errors in route setting", "Stoppet pga. fejl i rute-indstillinger");
                        BigTable.Add("No signal in train's path", "Ingen signaler på togets rute");
                        BigTable.Add("Next signal already allocated to other train", "Næste signal er allerede tildelt et andet tog");
                        BigTable.Add("Request to clear signal cannot be processed", "Anmodning om rydning af signal kan ikke udføres");
                        BigTable.Add("No switch found", "Ingen sporskifter fundet");
                        BigTable.Add("You cannot enter manual mode when autopiloted", "Du kan ikke skifte til manuel tilstand i autopilot tilstand");
                        BigTable.Add("Train is not back on original route", "Toget befinder sig ikke på den oprindelige rute");
                        BigTable.Add("Original route is reverse from present direction, stop train before switching", "Oprindelige rute er vendt fra nuværende retning, stop toget før du skifter");
                        BigTable.Add("Cannot change to Manual Mode while in Explorer Mode", "Kan ikke skifte til manuel tilstand i Udforsk Rute-tilstand");
                        BigTable.Add("Reversal required and rear of train not on required route", "Vending påkrævet, og bagsiden af toget er ikke på ruten");
                        BigTable.Add("Cannot clear signal behind train while in AUTO mode", "Kan ikke rydde signalet bag toget i AUTO-tilstand");
                        // The entry holds no unit, so anything shown after the number has to be
                        // part of the argument passed for {0}.
                        BigTable.Add("Allowed speed raised to {0}", "Tilladt hastighed hævet til {0}");
                        // Both placeholders, the train first and then the reason, keep the same
                        // order in the Danish value.
                        BigTable.Add("Train stopped due to problems with other train: train {0} , reason: {1}", "Toget stoppet pga. problemer med et andet tog: tog {0} , årsag: {1}");
                        // The quotes and *.save are literal text, not format items; only {0} is
                        // replaced.
                        BigTable.Add("Activity Save file '*.save' not found in folder {0}", "Gemt spil '*.save' ikke fundet i mappen {0}");
                        BigTable.Add("Engine", "Motor");
                        BigTable.Add("Gear", "Gearkasse");
                        BigTable.Add("Fuel", "Brændstof");
                        // Found only when the lookup uses the Gear context; a plain "N" with no
                        // context is not a key in this table.
                        BigTable.Add("Gear\u0004N", "N");
                        BigTable.Add("No power line!", "Ingen køreledninger!");
                        BigTable.Add("Power line condition overridden.", "Kørelednings-krav tilsidesat.");
                        BigTable.Add("Pantographs", "Strømaftagere");
                        BigTable.Add("Circuit breaker", "Strømafbryder");
                        BigTable.Add("TCS", "TCS");
                        BigTable.Add("OK", "OK");
                        BigTable.Add("NOT OK", "IKKE OK");
                        BigTable.Add("Driver", "Fører");
                        BigTable.Add("Auxiliary power", "Ekstra effekt");
                        BigTable.Add("PowerSupply\u0004Power", "Effekt");
                        BigTable.Add("Tender coal supply is empty. Your loco will fail.", "Kulvognen er tom. Dit lokomotiv vil fejle.");
                        BigTable.Add("Tender water supply is empty. Your loco will fail.", "Kulvognens vandforsyning er tom. Dit lokomotiv vil fejle.");
                        BigTable.Add("Fire has dropped too far. Your loco will fail.", "Ilden er gået ud. Dit lokomotiv vil fejle.");
                        // The backslash before the apostrophe is a C# escape that the apostrophe
                        // does not need, so the key contains a plain apostrophe in "don't".
                        BigTable.Add("FireMass is getting low. Your fireman will shovel faster, but don\'t wear him out.", "Fyrkassens niveau er lav: Din fyrbøder må skovle hurtigere, men slid ham ikke op.");
                        BigTable.Add("FireMass is back within limits. Your fireman will shovel as per normal.", "Fyrkassens niveau er inden for grænsen. Din fyrbøder kan skovle som normalt.");
                        BigTable.Add("Water level dropped too far. Plug has fused and loco has failed.", "Vand niveau er for lavt. Smelteproppen er smeltet og lokomotivet har fejlet.");
                        BigTable.Add("Boiler overfull and priming.", "Kedlen overfyldt, medriven af vand i cylinderen. (priming).");
                        BigTable.Add("Boiler no longer priming.", "Ingen medriven af vand til cylinderne (no priming).");
                        BigTable.Add("Fixed gear", "Fast gear");
                        BigTable.Add("Steam usage", "Damp forbrug");
                        BigTable.Add("Boiler pressure", "Kedel tryk");
                        BigTable.Add("Boiler water level", "Kedel vandniveau");
                        // The parentheses belong to the key, so "(safe range)" and "safe range"
                        // would be two different lookups.
                        BigTable.Add("(safe range)", "(sikkert område)");
                        BigTable.Add("(absolute)", "(absolut)");
                        BigTable.Add("Fire mass", "Fyring");
                        BigTable.Add("Fire ratio", "Ildforhold");
                        BigTable.Add("Fuel levels", "Brændstofniveau");
                        // "coal" and "water" are lowercase keys, separate from the capitalised
                        // "Coal" and "Water" entries added later.
                        BigTable.Add("coal", "kul");
                        BigTable.Add("water", "vand");
                        BigTable.Add("Compound locomotive", "Togsæt");
                        BigTable.Add("Fixed Geared locomotive", "Fastgear lokomotiv");
                        BigTable.Add("Selectable Geared locomotive", "Lokomotiv med manuel gear");
                        BigTable.Add("Unknown Geared locomotive", "Lokomotiv med ukendt gear");
                        BigTable.Add("Simple locomotive", "Simpelt lokomotiv");
                        BigTable.Add("Not defined (assumed simple)", "Ukendt (måske simpelt)");
                        BigTable.Add("Superheater", "");
                        BigTable.Add("Saturated", "");
                        BigTable.Add("Not defined (assumed saturated)", "");
                        BigTable.Add("Key Inputs", "");
                        BigTable.Add("Locomotive Type:", "Lokomotiv Type:");
                        BigTable.Add("Input:", "Input:");
                        BigTable.Add("Evap", "Fordampning");
                        BigTable.Add("Grate", "Rist");
                        BigTable.Add("Boiler", "Kedlen");
                        BigTable.Add("SuperHr", "");
                        BigTable.Add("FuelCal", "");
                        BigTable.Add("Adj:", "");
                        BigTable.Add("CylEff", "");
                        BigTable.Add("CylExh", "");
                        BigTable.Add("PortOpen", "");
                        BigTable.Add("Steam Production", "Damp Produktion");
                        BigTable.Add("Boiler:", "Kedel:");
                        BigTable.Add("Mass", "");
                        BigTable.Add("MaxOutp", "");
                        BigTable.Add("BoilerEff", "");
                        BigTable.Add("Heat:", "Varme:");
                        BigTable.Add("In", "Ind");
                        BigTable.Add("Out", "Ud");
                        BigTable.Add("Stored", "Lagret");
                        BigTable.Add("Max", "Max");
                        BigTable.Add("Temp:", "Temp:");
                        BigTable.Add("Flue", "Aftræk");
                        BigTable.Add("Water", "Vand");
                        BigTable.Add("MaxSupH", "");
                        BigTable.Add("CurSupH", "");
                        BigTable.Add("SupFact", "");
                        BigTable.Add("Steam Usage", "Damp Forbrug");
                        BigTable.Add("Usage:", "Forbrug:");
                        BigTable.Add("Cyl", "");
                        BigTable.Add("Blower", "Blæser");
                        BigTable.Add("Radiation", "Stråling");
                        BigTable.Add("Comprsr", "");
                        BigTable.Add("SafetyV", "");
                        BigTable.Add("CylCock", "");
                        BigTable.Add("Genertr", "");
                        BigTable.Add("Stoker", "");
                        BigTable.Add("MaxSafe", "");
                        BigTable.Add("PressHP:", "");
                        BigTable.Add("Chest", "");
                        BigTable.Add("Initial", "Initialiser");
                        BigTable.Add("Cutoff", "");
                        BigTable.Add("Rel", "");
                        BigTable.Add("RelR", "");
                        BigTable.Add("Exhaust", "Udstødning");
                        BigTable.Add("Back", "");
                        BigTable.Add("PreComp", "");
                        BigTable.Add("MEP", "");
                        BigTable.Add("PressLP:", "");
                        BigTable.Add("PreAdm", "");
                        // A trailing colon makes a different key: "Status:" here and "Status"
                        // added further down are separate entries.
                        BigTable.Add("Press:", "Tryk:");
                        BigTable.Add("Status:", "Status:");
                        BigTable.Add("Safety", "Sikkert");
                        // "Open" and "Closed" differ in case from the lowercase "open" and "close"
                        // entries later, so both pairs exist side by side under the case-sensitive
                        // comparison.
                        BigTable.Add("Open", "Åben");
                        BigTable.Add("Closed", "Lukket");
                        BigTable.Add("Plug", "");
                        BigTable.Add("Yes", "Ja");
                        BigTable.Add("No", "Nej");
                        BigTable.Add("Prime", "");
                        BigTable.Add("BoilHeat", "");
                        BigTable.Add("Comp", "");
                        // "On" and "Off" have no context. The PowerSupply context keys above are
                        // separate entries, even though "On" maps to the same "Til".
                        BigTable.Add("On", "Til");
                        BigTable.Add("Off", "Fra");
                        BigTable.Add("Fireman", "Fyrbøder");
                        BigTable.Add("Fire:", "Fyring:");
                        BigTable.Add("Ideal", "");
                        BigTable.Add("Actual", "Aktuel");
                        BigTable.Add("MaxFireR", "MaxFyring");
                        BigTable.Add("FeedRate", "");
                        BigTable.Add("BurnRate", "Fyringsgrad");
                        BigTable.Add("Combust", "");
                        BigTable.Add("Injector:", "Indsprøjtning:");
                        BigTable.Add("Inj1", "");
                        BigTable.Add("Temp1", "");
                        BigTable.Add("Inj2", "");
                        BigTable.Add("Temp2", "");
                        BigTable.Add("Tender:", "Kulvogn:");
                        BigTable.Add("Coal", "Kul");
                        BigTable.Add("CoalOut", "KulUd");
                        BigTable.Add("WaterOut", "VandUd");
                        BigTable.Add("FireOut", "Fyring");
                        BigTable.Add("Boost", "");
                        BigTable.Add("BstReset", "Nulstil");
                        BigTable.Add("Performance", "Ydeevne");
                        BigTable.Add("Power:", "Effekt:");
                        BigTable.Add("MaxInd", "");
                        BigTable.Add("Ind", "");
                        BigTable.Add("Drawbar", "");
                        BigTable.Add("Force:", "");
                        BigTable.Add("TheorTE", "");
                        BigTable.Add("StartTE", "");
                        BigTable.Add("TE", "");
                        BigTable.Add("Draw", "");
                        BigTable.Add("CritSpTE", "");
                        BigTable.Add("CritSpeed", "");
                        BigTable.Add("Move:", "");
                        BigTable.Add("Piston", "");
                        BigTable.Add("SpdFact", "");
                        BigTable.Add("DrvWhl", "");
                        BigTable.Add("MF-Gear", "");
                        BigTable.Add("Experimental", "");
                        BigTable.Add("Slip Monitor", "Slip Monitor");
                        BigTable.Add("Slip:", "");
                        BigTable.Add("Tang(c)", "");
                        BigTable.Add("Tang(t)", "");
                        BigTable.Add("Static", "Statisk");
                        BigTable.Add("Coeff", "");
                        BigTable.Add("Slip", "");
                        BigTable.Add("WheelM", "");
                        BigTable.Add("FoA", "");
                        BigTable.Add("Gears can't be changed unless throttle is at zero.", "Gear kan ikke ændres, medmindre gashåndtaget er på nul.");
                        // The HUD context separates this "Power" label from the other "Power"
                        // keys. A lookup without this exact context reaches a different entry or
                        // none.
                        BigTable.Add("HUD\u0004Power", "Effekt");
                        // The two overspeed warnings differ in the spelling "traveling" versus
                        // "travelling" as well as in their endings, and each is found only with
                        // its exact spelling.
                        BigTable.Add("You are traveling too fast for this curve. Slow down, your freight may be damaged and your train may derail.", "Du kører for hurtigt i denne kurve. Sæt farten ned, dit gods kan tage skade og dit tog kan blive afsporet.");
                        BigTable.Add("You are travelling too fast for this curve. Slow down, your passengers are feeling uncomfortable and your train may derail.", "Du kører for hurtigt for denne kurve. Sæt farten ned, dine passagerer føler sig utilpas og dit tog kan blive afsporet.");
                        BigTable.Add("Your train has overturned.", "Dit tog er væltet.");
                        BigTable.Add("(flipped)", "(vendt)");
                        BigTable.Add("MU\'d", "");
                        BigTable.Add("Single", "");
                        BigTable.Add("High Pressure", "Højt Tryk");
                        BigTable.Add("Low Pressure", "Lavt Tryk");
                        BigTable.Add("Slow Direct", "Langsom");
                        BigTable.Add("Status", "Status");
                        BigTable.Add("Load", "");
                        BigTable.Add("Flow", "");
                        BigTable.Add("Oil", "Olie");
                        BigTable.Add("Engine\u0004Stopped", "Stoppet");
                        BigTable.Add("Engine\u0004Starting", "Starter");
                        BigTable.Add("Engine\u0004Running", "Kører");
                        BigTable.Add("Engine\u0004Stopping", "Stopper");
                        BigTable.Add("Passenger boarding completed. Waiting for signal ahead to clear.", "Ombordstigning fuldført. Afvent klart signal.");
                        BigTable.Add("Passenger boarding completed. You may depart now.", "Ombordstigning fuldført. Du er nu klar til afgang.");
                        // {0:D2} pads an integer to at least two digits, so arguments 2 and 5
                        // produce "02:05" in either language. D2 accepts only integral types; any
                        // other argument type makes String.Format throw FormatException.
                        BigTable.Add("Passenger boarding completes in {0:D2}:{1:D2}", "Ombordstigning fuldført om {0:D2}:{1:D2}");
                        BigTable.Add("None", "Ingen");
                        BigTable.Add("Information", "Information");
                        BigTable.Add("Warning", "Advarsel");
                        BigTable.Add("Error", "Fejl");
                        BigTable.Add("MSG", "MSG");
                        BigTable.Add("<none>", "<ingen>");
                        BigTable.Add("reverse", "baglæns");
                        BigTable.Add("neutral", "frigear");
                        BigTable.Add("forward", "Fremad");
                        // Keys of this "locked. ..." kind begin with a lowercase word and a full
                        // stop, and the lookup string must include that exact opening.
                        BigTable.Add("locked. Close throttle, stop train then re-try.", "låst. Tag gassen af, stop toget og forsøg igen.");
                        BigTable.Add("Throttle", "Gashåndtag");
                        BigTable.Add("close", "luk");
                        BigTable.Add("open", "åbn");
                        BigTable.Add("locked. Release dynamic brake then re-try.", "låst. Frigiv den dynamiske bremse og forsøg igen.");
                        BigTable.Add("Wheel-slip", "Hjulspin");
                        BigTable.Add("over", "ovre");
                        BigTable.Add("occurring. Tractive power greatly reduced.", "opstår. Trækkraften stærkt reduceret.");
                        BigTable.Add("warning", "advarsel");
                        BigTable.Add("Power", "Strøm");
                        BigTable.Add("off", "fra");
                        BigTable.Add("on", "til");
                        // The number is part of the key, so "Pantograph 1" and "Pantograph 2" each
                        // need their own entry.
                        BigTable.Add("Pantograph 1", "Strømaftager 1");
                        BigTable.Add("lower", "sænk");
                        BigTable.Add("raise", "hæv");
                        BigTable.Add("Pantograph 2", "Strømaftager 2");
                        BigTable.Add("Player Diesel Power", "Fører Diesel-motor");
                        BigTable.Add("locked. Close throttle then re-try.", "låst. Tag gassen af og forsøg igen.");
                        BigTable.Add("Helper Diesel Power", "Hjælper Diesel-motor");
                        BigTable.Add("Diesel Tank", "Diesel Tank");
                        BigTable.Add("re-fueled", "tanket");
                        BigTable.Add("level", "niveau");
                        BigTable.Add("Regulator", "Regulator");
                        BigTable.Add("Injector 1", "Indsprøjtning 1");
                        BigTable.Add("Injector 2", "Indsprøjtning 2");
                        BigTable.Add("decrease", "reducer");
                        BigTable.Add("increase", "øg");
                        BigTable.Add("Damper", "spjæld");
                        BigTable.Add("Firebox Door", "Fyrkasse-låge");
                        BigTable.Add("Firing Rate", "Fyringsgrad");
                        BigTable.Add("Manual Firing", "Håndfyring");
                        BigTable.Add("Fire", "Fyring");
                        BigTable.Add("add shovel-full", "Skovlen fyldt");
                        BigTable.Add("Cylinder Cocks", "Cylinder Porte");
                        BigTable.Add("Cylinder Compound", "");
                        BigTable.Add("Tender", "Kulvogn");
                        BigTable.Add("Coal re-filled", "Kul fyldt op");
                        BigTable.Add("Coal level", "Kul niveau");
                        BigTable.Add("Water re-filled", "Vand fyldt op");
                        BigTable.Add("Water level", "Vand niveau");
                        // "Train Brake" and "Engine Brake" here differ in case from "Train brake"
                        // and "Engine brake" added later, so all four keys coexist; the same holds
                        // for the two "Dynamic" brake keys.
                        BigTable.Add("Train Brake", "Togbremse");
                        BigTable.Add("release", "løsner");
                        BigTable.Add("apply", "anvend");
                        BigTable.Add("Engine Brake", "Lokomotivbremse");
                        BigTable.Add("Dynamic Brake", "Dynamisk Bremse");
                        BigTable.Add("setup", "setup");
                        BigTable.Add("Emergency Brake", "Nødbremse");
                        BigTable.Add("Bail Off", "Nulstil Bremser");
                        BigTable.Add("disengage", "frigør");
                        BigTable.Add("engage", "brug");
                        BigTable.Add("Brakes", "Bremser");
                        BigTable.Add("initialize", "Initialiser");
                        BigTable.Add("cannot initialize. Stop train then re-try.", "Kan ikke initialisere. Stop toget og forsøg igen.");
                        BigTable.Add("Handbrake", "Håndbremse");
                        BigTable.Add("none", "Ingen");
                        BigTable.Add("full", "Fuld");
                        BigTable.Add("Retainers", "Retainer");
                        BigTable.Add("Brake Hose", "Bremseslange");
                        BigTable.Add("disconnect", "frakobl");
                        BigTable.Add("connect", "tilkobl");
                        BigTable.Add("Sander", "Sandspreder");
                        BigTable.Add("Alerter", "Alarm");
                        BigTable.Add("acknowledge", "godkend");
                        BigTable.Add("Horn", "Horn");
                        BigTable.Add("Whistle", "Fløjte");
                        BigTable.Add("blow", "blæs");
                        BigTable.Add("Bell", "Klokke");
                        BigTable.Add("ring", "ring");
                        BigTable.Add("Headlight", "Lys");
                        BigTable.Add("dim", "normal");
                        BigTable.Add("bright", "fjernlys");
                        BigTable.Add("Cab Light", "Kabinelys");
                        BigTable.Add("Wipers", "Vinduesviskere");
                        BigTable.Add("Cab", "Førerhus");
                        BigTable.Add("changing is not available", "skift er ikke muligt");
                        BigTable.Add("changing disabled. Close throttle, set reverser to neutral, stop train then re-try.", "skift deaktiveret. Tag gassen af, sæt retningsgiver til frigear, stop toget og forsøg igen.");
                        BigTable.Add("Doors Left", "Venstre Døre");
                        BigTable.Add("Doors Right", "Højre Døre");
                        BigTable.Add("Mirror", "Spejl");
                        BigTable.Add("retract", "ind");
                        BigTable.Add("extend", "ud");
                        BigTable.Add("Switch Ahead", "Sporskifte Forude");
                        BigTable.Add("locked. Use Control+M to change signals to manual mode then re-try.", "låst. Brug Control+M for at skifte signaler til manuel tilstand og forsøg så igen.");
                        BigTable.Add("Switch Behind", "Sporskifte Bagude");
                        BigTable.Add("Simulation Speed", "Simulerings-hastighed");
                        BigTable.Add("reset", "nulstil");
                        BigTable.Add("Uncouple After", "Frakobl efter");
                        BigTable.Add("Activity", "Aktivitet");
                        BigTable.Add("quit", "afslut");
                        // "resume" here and "Resume" further down are separate keys under the
                        // case-sensitive comparison.
                        BigTable.Add("resume", "genoptag");
                        BigTable.Add("Replay", "genspil");
                        BigTable.Add("Overriding camera replay. Press Escape to resume camera replay.", "Tilsidesætter kamera-afspilning. Tryk på Escape for at genoptage kamera-afspilning.");
                        BigTable.Add("Gearbox", "Gearkasse");
                        BigTable.Add("down", "ned");
                        BigTable.Add("up", "op");
                        BigTable.Add("locked. Use shaft before changing gear.", "låst. Brug akslen, før du skifter gear. ");
                        BigTable.Add("Signal mode", "Signal tilstand");
                        BigTable.Add("manual", "manuel");
                        BigTable.Add("auto", "auto");
                        BigTable.Add("locked. Stop train, then re-try.", "låst. Stop toget og forsøg igen.");
                        // Entries made only of format items, such as "{0} {1}" and "{0}", map to
                        // themselves. The lookup returns the same pattern, which is then formatted
                        // with the caller's arguments.
                        BigTable.Add("{0} {1}", "{0} {1}");
                        BigTable.Add("{0}", "{0}");
                        // {1:0} is a custom numeric format with no decimals, so 37.6 is rounded to
                        // "38" and the text reads "X til 38%" when {0} is X. The % sign sits
                        // outside the braces, so it is literal text rather than the percent
                        // specifier.
                        BigTable.Add("{0} to {1:0}%", "{0} til {1:0}%");
                        BigTable.Add("{0} {1:0}% {2}", "{0} {1:0}% {2}");
                        BigTable.Add("{0:0}% {1}", "{0:0}% {1}");
                        BigTable.Add("{0:0}%", "{0:0}%");
                        BigTable.Add("{0} {1:0}%", "{0} {1:0}%");
                        // The NonSteam and Steam contexts translate Reverser to the same word but
                        // remain two keys, so each lookup must carry its own context to succeed.
                        BigTable.Add("NonSteam\u0004Reverser", "Retningsgiver");
                        BigTable.Add("Steam\u0004Reverser", "Retningsgiver");
                        // The Alerter and Horn contexts give "sound" two separate keys with
                        // identical values; the Cab and Switch contexts do the same for "change"
                        // below.
                        BigTable.Add("Alerter\u0004sound", "lyd");
                        BigTable.Add("Horn\u0004sound", "lyd");
                        BigTable.Add("Cab\u0004change", "skift");
                        BigTable.Add("Switch\u0004change", "skift");
                        // The key ends in a colon followed by a space, and the trailing space is
                        // part of the match.
                        BigTable.Add("Held for connecting train : ", "Venter på at forbinde tog :");
                        BigTable.Add("Free", "Frit");
                        BigTable.Add("Outside Front", "Udenfor For");
                        BigTable.Add("Outside Rear", "Udenfor Bag");
                        BigTable.Add("Brakeman", "Bremsemand");
                        BigTable.Add("Passenger", "Passager");
                        BigTable.Add("Head out", "Hovedet ud");
                        BigTable.Add("Trackside", "Langs sporet");
                        BigTable.Add("3D Cab", "3D Førerhus");
                        BigTable.Add("Cab view not available", "Førerhus ikke tilgængelig");
                        BigTable.Add("In MP, use Alt-F4 to quit directly", "I MP, brug Alt-F4 for at afslutte direkte.");
                        BigTable.Add("3D Cab view not available", "3D førerhus ikke tilgængelig");
                        BigTable.Add("Will not ratate cab and land", "Vil ikke rotere førerhus og jorden");
                        BigTable.Add("Switched to player control", "Skiftet til spiller-kontrol");
                        BigTable.Add("You can\'t switch from manual to autopilot mode", "Du kan ikke skifte fra manuel til autopilot");
                        BigTable.Add("Switched to autopilot", "Skiftet til autopilot");
                        BigTable.Add("Game saved", "Spillet er gemt");
                        BigTable.Add("Vibrating at level {0}", "Vibration på niveau {0}");
                        // "/4" is literal text after each placeholder, so arguments 1 and 3 give
                        // "Roterer førerhus 1/4, roterer jorden 3/4".
                        BigTable.Add("Rotating cab {0}/4, rotating land {1}/4", "Roterer førerhus {0}/4, roterer jorden {1}/4");
                        // The escaped quotes around {0} are plain apostrophes in both the key and
                        // the value; only {0} is replaced.
                        BigTable.Add("Keyboard map list saved to \'{0}\'.", "Tastatur list gemt til \'{0}\'.");
                        BigTable.Add("Keyboard map image saved to \'{0}\'.", "Tastatur billede gemt til \'{0}\'.");
                        // A plural entry written over several lines. The two array elements are
                        // the singular and plural forms picked by PluralForms: n = 1 selects
                        // "synspunkt" and n = 4 selects "synspunkter".
                        BigTable.Add("{0} viewpoint stored. Use Shift+8 to restore viewpoints.", new string[] {
						"{0} synspunkt gemt. Brug Shift +8 for at genskabe synspunkter.",
						"{0} synspunkter gemt. Brug Shift +8 for at genskabe synspunkter."});
                        BigTable.Add("Activity Events", "Aktivitets Opgaver");
                        BigTable.Add("without success", "uden succes");
                        BigTable.Add("Resume", "Genoptag");
                        BigTable.Add("Pause", "Pause");
                        BigTable.Add("Resume and close box", "Genoptag spillet og luk vinduet");
                        BigTable.Add("Close box", "Luk vindue");
                        BigTable.Add("Quit activity", "Afslut aktiviteten");
                        BigTable.Add("Status: Activity paused", "Status: Aktivitet på pause");
                        BigTable.Add("Status: Activity resumed", "Status: Aktivitet genoptaget");
                        BigTable.Add("End Activity", "Afslut Aktivitet");
                        BigTable.Add("Status: Activity running", "Status: Aktivitet kører");
                        // \n is a newline inside both strings, so the formatted text spans two
                        // lines, with {0} before the break in each language.
                        BigTable.Add("This activity has ended {0}.\nFor a detailed evaluation, see the Help Window (F1).", "Denne aktivitet er slut {0}.\nFor en detaljeret vurdering, se Hjælpevinduet (F1).");
                        BigTable.Add("Event: {0}", "Opgave: {0}");
                        BigTable.Add("Car Operation Menu", "Vognsammensætning Menu");
                        BigTable.Add("Toggle Handbrake", "Håndbremse til/fra");
                        BigTable.Add("Toggle Power", "Motor til/fra");
                        BigTable.Add("Toggle MU Connection", "MU Forbindelse til/fra");
                        BigTable.Add("Toggle Brake Hose Connection", "Bremseslange Forbindelse til/fra");
                        BigTable.Add("Open/Close Front Angle Cock", "Åbn/luk Vinkelhanen Foran");
                        BigTable.Add("Open/Close Rear Angle Cock", "Åbn/luk Vinkelhanen bagved");
                        BigTable.Add("Open/Close Bleed Off Valve", "Åbn/luk Udluftningsventilen");
                        BigTable.Add("Close window", "Luk vindue");
                        BigTable.Add("Handbrake set", "Håndbremse til");
                        BigTable.Add("Handbrake off", "Håndbremse fra");
                        // The escaped apostrophes around the command names are ordinary
                        // apostrophes in the stored Danish text.
                        BigTable.Add("Power OFF command sent", "Kommando \'Sluk Motor\' er blevet sendt");
                        BigTable.Add("Power ON command sent", "Kommando \'Start Motor\' er blevet sendt");
                        BigTable.Add("No power command for this type of car!", "Ingen start/stop af motor for denne vogn!");
                        BigTable.Add("MU signal connected", "MU signal forbundet");
                        BigTable.Add("MU signal disconnected", "MU signal frakoblet");
                        BigTable.Add("No MU command for this type of car!", "Ingen MU kommando for denne vogn!");
                        BigTable.Add("Front brake hose connected", "Bremseslangen foran forbundet");
                        BigTable.Add("Front brake hose disconnected", "Bremseslangen foran frakoblet");
                        BigTable.Add("Front angle cock opened", "Vinkelhanen foran åbnet");
                        BigTable.Add("Front angle cock closed", "Vinkelhanen foran lukket");
                        BigTable.Add("Rear angle cock opened", "Vinkelhanen bagved åbnet");
                        BigTable.Add("Rear angle cock closed", "Vinkelhanen bagved lukket");
                        BigTable.Add("Bleed off valve opened", "Udluftningsventilen åbnet");
                        BigTable.Add("Bleed off valve closed", "Udluftningsventilen lukket");
                        BigTable.Add("Compass", "Kompas");
                        BigTable.Add("Lat:", "lat:");
                        BigTable.Add("Lon:", "lon:");
                        // The key keeps the run of spaces after "e.g.", so a lookup that uses
                        // single spacing would miss it.
                        BigTable.Add("Compose Message (e.g.   receiver1, receiver2: message body)", "Skriv besked (fx. modtager1, modtager2: besked)");
                        BigTable.Add("Help", "Hjælp");
                        BigTable.Add("Key Commands", "Tastaturbindinger");
                        BigTable.Add("Briefing", "Information");
                        BigTable.Add("Timetable", "Tidsplan");
                        BigTable.Add("Station", "Station");
                        BigTable.Add("Arrive", "Ankomst");
                        BigTable.Add("Depart", "Afgang");
                        BigTable.Add("(missed)", "(ej til tiden)");
                        BigTable.Add("Work Orders", "Arbejdsopgaver");
                        BigTable.Add("Task", "Opgaver");
                        BigTable.Add("Car(s)", "Vogn(e)");
                        BigTable.Add("Location", "Sted");
                        BigTable.Add("Assemble Train", "Sammensæt Tog");
                        BigTable.Add("At Location", "Ved Stedet");
                        BigTable.Add("Drop Off", "Aflever");
                        BigTable.Add("Pick Up", "Afhent");
                        BigTable.Add("Done", "Færdig");
                        BigTable.Add("Procedures", "Procedurer");
                        BigTable.Add("Power In/Out", "Effekt ind/ud");
                        BigTable.Add("Motive force", "Motorkraft");
                        BigTable.Add("Num of substeps", "Antal undertrin");
                        BigTable.Add("Memory", "Hukommelse");
                        BigTable.Add("GCs", "");
                        BigTable.Add("Frame time", "");
                        BigTable.Add("Render process", "");
                        BigTable.Add("Updater process", "");
                        BigTable.Add("Loader process", "");
                        BigTable.Add("Sound process", "");
                        BigTable.Add("Version", "");
                        BigTable.Add("Time", "Tid");
                        BigTable.Add("Gradient", "");
                        BigTable.Add("Direction", "Retning");
                        // "Train brake", "Engine brake" and "Dynamic brake" here are lowercase-b
                        // keys, separate from the capitalised forms added earlier.
                        BigTable.Add("Train brake", "Togbremse");
                        BigTable.Add("Engine brake", "Lokomotivbremse");
                        BigTable.Add("Dynamic brake", "Dynamisk Bremse");
                        BigTable.Add("FPS", "");
                        BigTable.Add("Autopilot", "Autopilot");
                        BigTable.Add("Wheel slip", "Hjulspin");
                        BigTable.Add("Wheel slip warning", "Hjulspin afvarsel");
                        BigTable.Add("Sander blocked", "Sandspreder blokeret");
                        BigTable.Add("Sander on", "Sandspreder til");
                        BigTable.Add("Left", "");
                        BigTable.Add("Right", "Højre");
                        BigTable.Add("Doors open", "Døre åbnet");
                        // Uppercase headings such as this one are keys of their own and are not
                        // matched by mixed-case versions of the same words.
                        BigTable.Add("MULTI-PLAYER INFORMATION", "MULTI-PLAYER INFORMATION");
                        BigTable.Add("Mode", "Tilstand");
                        BigTable.Add("Dispatcher", "Dispatcher");
                        BigTable.Add("Helper", "Hjælper");
                        BigTable.Add("Client", "");
                        BigTable.Add("CONSIST INFORMATION", "");
                        BigTable.Add("Player", "Spiller");
                        BigTable.Add("Tilted", "Vippet");
                        BigTable.Add("Type", "Type");
                        BigTable.Add("Length", "Længde");
                        BigTable.Add("Weight", "Vægt");
                        BigTable.Add("Control Mode", "Kontrol Mode");
                        BigTable.Add("Out of Control", "Ude af kontrol");
                        BigTable.Add("Cab Aspect", "Førehus Forehold");
                        BigTable.Add("R", "");
                        BigTable.Add("F", "");
                        BigTable.Add("Freight", "Gods");
                        BigTable.Add("Pass", "Passager");
                        BigTable.Add("Car", "Vogn");
                        BigTable.Add("Flipped", "Vendt");
                        BigTable.Add("Drv/Cabs", "");
                        BigTable.Add("Wheels", "Hjul");
                        BigTable.Add("LOCOMOTIVE INFORMATION", "LOKOMOTIV INFORMATION");
                        BigTable.Add("BRAKE INFORMATION", "BREMSE INFORMATION");
                        BigTable.Add("Main reservoir", "Hovedbeholder");
                        BigTable.Add("BrkCyl", "");
                        BigTable.Add("BrkPipe", "");
                        BigTable.Add("AuxRes", "");
                        BigTable.Add("ErgRes", "");
                        BigTable.Add("MRPipe", "");
                        BigTable.Add("RetValve", "");
                        BigTable.Add("TripleValve", "");
                        BigTable.Add("Handbrk", "Håndbremse");
                        BigTable.Add("Conn", "");
                        BigTable.Add("AnglCock", "");
                        BigTable.Add("BleedOff", "");
                        BigTable.Add("FORCE INFORMATION", "KRAFT INFORMATION");
                        BigTable.Add("Conditions", "Betingelser");
                        BigTable.Add("Axle drive force", "Aksel drivkraft");
                        BigTable.Add("Axle brake force", "Aksel bremsekraft");
                        BigTable.Add("Number of substeps", "Antal undertrin");
                        BigTable.Add("Solver", "");
                        BigTable.Add("Stability correction", "Stabilitet korrektion");
                        BigTable.Add("Axle out force", "");
                        BigTable.Add("(Advanced adhesion model disabled)", "(Avanceret friktionsmodel deaktiveret)");
                        BigTable.Add("Total", "Total");
                        BigTable.Add("Motive", "Motorkraft");
                        BigTable.Add("Brake", "Bremser");
                        BigTable.Add("Friction", "Friktion");
                        BigTable.Add("Gravity", "Tyngdekraft");
                        BigTable.Add("Curve", "Kurve");
                        BigTable.Add("Tunnel", "Tunnel");
                        BigTable.Add("Coupler", "Kobling");
                        BigTable.Add("DISPATCHER INFORMATION", "");
                        BigTable.Add("Train", "Tog");
                        BigTable.Add("Travelled", "Rejst");
                        BigTable.Add("AI mode", "AI tilstand");
                        BigTable.Add("AI data", "AI data");
                        BigTable.Add("Auth", "");
                        BigTable.Add("Signal", "Signal");
                        BigTable.Add("Consist", "Consist");
                        BigTable.Add("Path", "Sti");
                        BigTable.Add("DEBUG INFORMATION", "");
                        BigTable.Add("Logging enabled", "Logning aktiveret");
                        BigTable.Add("Build", "");
                        BigTable.Add("Adapter", "");
                        BigTable.Add("Shadow maps", "");
                        BigTable.Add("Shadow primitives", "");
                        BigTable.Add("Render primitives", "");
                        BigTable.Add("wait", "vent");
                        BigTable.Add("Total process", "");
                        BigTable.Add("Camera", "Kamera");
                        // {0:F0} formats a number in fixed-point with no decimal places, so 12.3
                        // becomes "filtreret af 12".
                        BigTable.Add("filtered by {0:F0}", "filtreret af {0:F0}");
                        BigTable.Add("{0} logical processor", new string[] {
						"",
						""});
                        BigTable.Add("Next Station", "Næste Station");
                        BigTable.Add("No more stations.", "Ikke flere stationer");
                        BigTable.Add("Activity completed.", "Aktivitet fuldført.");
                        // With PluralForms, n = 1 gives "Aktuel Forsinkelse: 1 minut" and n = 5
                        // gives "Aktuel Forsinkelse: 5 minutter" once {0} is filled.
                        BigTable.Add("Current Delay: {0} minute", new string[] {
						"Aktuel Forsinkelse: {0} minut",
						"Aktuel Forsinkelse: {0} minutter"});
                        BigTable.Add("Train not active.", "Toget inaktiv.");
                        BigTable.Add("Camera: {0}", "Kamera: {0}");
                        // The degree sign is an ordinary character in both the key and the value,
                        // and must be present for the lookup to match.
                        BigTable.Add("FOV: {0:F0}°", "FOV: {0:F0}°");
                        BigTable.Add("Odometer {0}", "Kilometertæller {0}");
                        BigTable.Add("Pause Menu", "Pause Menu");
                        // The format items appear out of order: {1} comes before {0} in both
                        // strings, so the caller's second argument is shown first. Index, not
                        // position, decides which argument fills each item.
                        BigTable.Add("Quit {1} ({0})", "Afslut {1} ({0})");
                        BigTable.Add("Save your game ({0})", "Gem dit spil ({0})");
                        BigTable.Add("Continue playing ({0})", "Fortsæt spillet ({0})");
                        BigTable.Add("Switch", "Skift");
                        BigTable.Add("Track Monitor", "Spor Monitor");
                        BigTable.Add("Auto Signal", "Auto Signal");
                        BigTable.Add("Node", "Node");
                        BigTable.Add("Manual", "Manuel");
                        BigTable.Add("Explorer", "Udforsk");
                        // The key ends with a space, a colon and another space, and all three must
                        // be in the lookup string.
                        BigTable.Add("OutOfControl : ", "UdeAfKontrol:");
                        BigTable.Add("Inactive", "Inaktiv");
                        BigTable.Add("Unknown", "Ukendt");
                        BigTable.Add("Speed:", "Hastighed:");
                        BigTable.Add("Projected:", "Forventet:");
                        BigTable.Add("Limit:", "Begrænsning:");
                        // The key's leading space and column spacing must match exactly for the
                        // lookup to succeed.
                        BigTable.Add(" Dist      Speed   Aspect", " Dist     Hastighed");
                        BigTable.Add("Train Operations", "Tog Sammensætning");
                        BigTable.Add("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890 \",.-+|!$%&/()=?;:\'_[]", "");
                        BigTable.Add("diesel oil", "dieselolie");
                        BigTable.Add("wood", "træ");
                        BigTable.Add("Refill: No suitable pick-up point anywhere, so refilling immediately.", "Påfyldning: Ingen passende afhentningspunkt nogen steder, så påfyld straks");
                        // In the Danish value {0} is joined to "-forsyning" by a hyphen, so the
                        // argument text is followed directly by that word.
                        BigTable.Add("Refill: Distance to {0} supply is {1}.", "Påfyldning: Afstand til {0}-forsyning er {1}.");
                        BigTable.Add("Refill: Loco must be stationary to refill {0}.", "Påfyldning: Lokomotivet skal holde stille ved påfyldning af {0}.");
                        BigTable.Add("Refill: Loco speed must exceed {0}.", "Påfyldning: Lokomotivets hastighed skal være højere end {0}");
                        BigTable.Add("Refill: Loco speed must not exceed {0}.", "Påfyldning: Lokomotivets hastighed må ikke overstige {0}.");
                        // {0} leads both the key and the value, so one argument list serves either
                        // language.
                        BigTable.Add("Refill: {0} supply now replenished.", "Påfyldning: {0} genopfyldes.");
                        // The last plural entry. Both forms hold the same string, so any count
                        // yields "{0} meter".
                        BigTable.Add("{0} meter", new string[] {
						"{0} meter",
						"{0} meter"});
                        // Set only after the final Add and inside the lock. If any Add above
                        // throws, this line is skipped: the flag stays false and Table keeps the
                        // entries added before the exception.
                        this.TableInitialized = true;
                    }
                }
                finally {
                    // Runs on normal completion and on an exception alike, so a thread waiting at
                    // Monitor.Enter can go on. The try/finally ensures Exit runs on the same
                    // thread that entered.
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Builds and returns a new Hashtable on every call. It holds only the five plural entries,
        /// under the same five keys that ReadResources stores as arrays. Being static, it reads no
        /// instance state and takes no lock. Each caller gets its own table and arrays, so changing
        /// one has no effect on Table or on a later call.
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable()
        {
            // This local named Table is a new object, not the inherited instance field that
            // ReadResources fills.
            System.Collections.Hashtable Table = new System.Collections.Hashtable();
            // Each value is a new two-element array holding the same strings as the matching
            // ReadResources entry. Nothing in the code ties the two lists together, so an edit to
            // one of these texts in ReadResources does not carry over here.
            Table.Add("Cannot decouple: train has {0} player, need to completely stop.", new string[] { "Kan ikke frakoble: toget har {0} spiller, nødt til helt at stoppe.", "Kan ikke frakoble: toget har {0} spillere, nødt til helt at stoppe." });
            Table.Add("{0} viewpoint stored. Use Shift+8 to restore viewpoints.", new string[] {
						"{0} synspunkt gemt. Brug Shift +8 for at genskabe synspunkter.",
						"{0} synspunkter gemt. Brug Shift +8 for at genskabe synspunkter."});
            Table.Add("{0} logical processor", new string[] {
						"",
						""});
            Table.Add("Current Delay: {0} minute", new string[] {
						"Aktuel Forsinkelse: {0} minut",
						"Aktuel Forsinkelse: {0} minutter"});
            Table.Add("{0} meter", new string[] {
						"{0} meter",
						"{0} meter"});
            // Returned without caching, so every call repeats the five Add calls and allocates
            // fresh arrays.
            return Table;
        }
        
    }
}

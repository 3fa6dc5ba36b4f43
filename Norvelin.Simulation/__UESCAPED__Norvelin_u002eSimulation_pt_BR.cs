/*
 * Supplies a fixed Brazilian Portuguese message catalog for a gettext resource set. English source
 * strings map to translated text, and some keys carry a context prefix joined by the U+0004
 * separator. The constructor builds nothing: ReadResources fills the inherited Table on its first
 * call, using a flag and a lock so only one thread adds the entries, and later calls return at
 * once. PluralForms gives the gettext rule for choosing between the two forms of the single plural
 * entry. GetMsgidPluralTable independently hands out a freshly built table holding that entry's
 * English singular and plural forms. Many entries map a string to itself, so a lookup of those
 * returns the English text unchanged.
 */
namespace Norvelin.Simulation {
    /// <summary>
    /// Derives from GNU.Gettext.GettextResourceSet and reuses its Table hashtable as storage, so
    /// this class only adds the entries and overrides the plural rule; lookups through the base
    /// class read whatever ReadResources has put into Table.
    /// </summary>
    public class __UESCAPED__Norvelin_u002eSimulation_pt_BR: GNU.Gettext.GettextResourceSet {
        
        /// <summary>
        /// Becomes true only as the last step of ReadResources, after every Add has succeeded.
        /// While it is false, each call to ReadResources tries to build the table again. It is
        /// tested once outside the lock as a fast path and once more inside the lock.
        /// </summary>
        private bool TableInitialized;

        /// <summary>
        /// Does no work, so Table stays as the base class leaves it until ReadResources runs;
        /// creating an instance therefore costs nothing up front.
        /// </summary>
        public __UESCAPED__Norvelin_u002eSimulation_pt_BR() {
        }
        
        /// <summary>
        /// Returns a gettext plural-forms header declaring two forms, where the expression's value
        /// is the index of the form to use.
        /// </summary>
        public override string PluralForms {
            get {
                // Traced: for n = 0 or n = 1, (n > 1) is false, giving index 0, the singular; for
                // n = 2 or more it is true, giving index 1, the plural. Zero therefore takes the
                // singular form under this rule.
                return "nplurals=2; plural=(n > 1);";
            }
        }

        /// <summary>
        /// Builds the catalog once, using double-checked locking. The outer test skips the lock on
        /// every call after initialization. The inner test stops a thread that waited on the lock
        /// from adding every key a second time, which would make Hashtable.Add throw
        /// ArgumentException on the first key already present.
        /// </summary>
        protected override void ReadResources() {
            if ((this.TableInitialized == false)) {
                // Locks on the instance itself, so any other code that locks this same object
                // shares the monitor and waits while the table is being built.
                lock (this) {
                    if ((this.TableInitialized == false)) {
                        // Creates the table only when none exists yet. An existing Table is reused
                        // and the entries go into it, so a Table that already held any of these
                        // keys would make Add throw on that key.
                        if ((this.Table == null)) {
                            this.Table = new System.Collections.Hashtable();
                        }
                        // Local alias for Table, so every Add below writes into the same instance.
                        System.Collections.Hashtable resources = this.Table;
                        // Each Add stores an English msgid as the key and its translation as the
                        // value. The Hashtable compares keys with its default, case-sensitive
                        // comparer, so 'Release' here and 'release' further down are separate
                        // entries with different translations ('Alívio' and 'liberado').
                        resources.Add("Release", "Alívio");
                        // When the value equals the key, as here, a lookup succeeds but returns
                        // the English text unchanged. The entry exists, but it has no Portuguese
                        // wording.
                        resources.Add("Quick Release", "Quick Release");
                        resources.Add("Neutral", "Neutra");
                        resources.Add("Apply", "Aplicar");
                        // Keys are matched exactly, including run-together words such as this one,
                        // so a lookup must spell the key the same way, character for character.
                        resources.Add("EPApply", "EPApply");
                        resources.Add("Emergency", "Emergência");
                        resources.Add("Self Lap", "Self Lap");
                        resources.Add("Service", "Serviço");
                        resources.Add("Lap", "Lap");
                        resources.Add("Suppression", "Supressão");
                        // Abbreviations and punctuation are part of the key: 'Cont. Service' and
                        // 'Vac. Cont. Service' are two unrelated entries, and only the first one
                        // is translated.
                        resources.Add("Cont. Service", "Serviço contínuo");
                        resources.Add("Full Service", "Serviço total");
                        resources.Add("Minimum Reduction", "Redução mínima");
                        resources.Add("Hold", "Hold");
                        resources.Add("Overcharge", "Overcharge");
                        resources.Add("Emergency Braking Push Button", "Aperte o botão de emergência para aliviar");
                        resources.Add("TCS Emergency Braking", "Freio de emergência aplicado pelo sistema TCS");
                        resources.Add("TCS Full Service Braking", "Serviço total aplicado pelo sistema TCS");
                        resources.Add("Vac. Cont. Service", "Vac. Cont. Service");
                        resources.Add("Brake Controller\u0004Running", "Trabalhando");
                        // The PowerSupply context keeps these states apart from the plain 'Off'
                        // and 'On' keys later on. Those map to 'Desligado' and 'Ligado', while
                        // these use the feminine 'Desligada' and 'Ligada'.
                        resources.Add("PowerSupply\u0004Off", "Desligada");
                        resources.Add("PowerSupply\u0004On ongoing", "On ongoing");
                        resources.Add("PowerSupply\u0004On", "Ligada");
                        // Pantograph states under their own context. Only Down and Up are
                        // translated ('Abaixo', 'Acima'), while the transitional Lowering and
                        // Raising stay in English.
                        resources.Add("Pantograph\u0004Down", "Abaixo");
                        resources.Add("Pantograph\u0004Lowering", "Lowering");
                        resources.Add("Pantograph\u0004Raising", "Raising");
                        resources.Add("Pantograph\u0004Up", "Acima");
                        // All three CircuitBreaker-context states map to themselves. The plain
                        // 'Open' and 'Closed' keys further down are separate entries translated as
                        // 'Aberto' and 'Fechado', so the context decides which text appears.
                        resources.Add("CircuitBreaker\u0004Open", "Open");
                        resources.Add("CircuitBreaker\u0004Closing", "Closing");
                        resources.Add("CircuitBreaker\u0004Closed", "Closed");
                        // Messages about server connection, dispatcher and assistant roles, and
                        // regaining control. Only some of them have Portuguese text; the rest map
                        // to themselves.
                        resources.Add("Connection to the server is lost, will play as single mode", "A conexão com o servidor foi finalizada, você está jogando no modo jogador");
                        resources.Add("Alt-E to gain control of your train", "Alt-E to gain control of your train");
                        resources.Add("Dispatcher does not allow hand throw at this time", "Dispatcher does not allow hand throw at this time");
                        resources.Add("main route", "main route");
                        resources.Add("side route", "side route");
                        resources.Add("You are the new dispatcher. Enjoy!", "Você agora é o novo controlador!");
                        resources.Add("Name conflicted with people in the game, will play in single mode", "Name conflicted with people in the game, will play in single mode");
                        resources.Add("You gained back the control of your train", "You gained back the control of your train");
                        resources.Add("Server quits, will play as single mode", "O servidor foi fechado, você está jogando no modo jogador");
                        resources.Add("Trains uncoupled, gain back control by Alt-E", "Trains uncoupled, gain back control by Alt-E");
                        // '\\' is the C# escape for a single backslash, so the stored key contains
                        // one backslash before ' then'. The value uses the same escape, so both
                        // sides hold identical text.
                        resources.Add("Trains coupled, hit \\ then Shift-? to release brakes", "Trains coupled, hit \\ then Shift-? to release brakes");
                        resources.Add("You are an assistant now, will be able to handle switches and signals.", "You are an assistant now, will be able to handle switches and signals.");
                        resources.Add("You are no longer an assistant.", "You are no longer an assistant.");
                        // {0} is a composite-format placeholder. The stored pattern is returned as
                        // it is, and the arguments are inserted by index afterwards.
                        resources.Add("Switched, current route is {0}", "Switched, current route is {0}");
                        // The translation keeps placeholder {0} while rewording the rest. For
                        // example, with {0} = 'Ana' the result reads 'O novo controlador é o Ana'.
                        // Any reworded value must keep the same indexes as its key.
                        resources.Add("New dispatcher is {0}", "O novo controlador é o {0}");
                        // Only the surrounding word changes, and {0} stays in place. Translations
                        // may move placeholders around but must not drop or renumber them.
                        resources.Add("{0} quit.", "{0} sair.");
                        resources.Add("{0} lost.", "{0} lost.");
                        // Both key and value begin with a space, and that space is part of the
                        // key, so a lookup without it misses. The two placeholders stay in the
                        // same order in the translation.
                        resources.Add(" From {0}: {1}", " De {0}: {1}");
                        resources.Add("Missing car, have substituted with other one.", "Composição corrompida.");
                        // The only entry whose value is a string array rather than a string. It
                        // holds two forms, singular at index 0 and plural at index 1, and the
                        // PluralForms rule picks between them. With {0} = 1, (n > 1) is false, so
                        // index 0 gives '...{0} player...'; with 3, index 1 gives '...{0}
                        // players...'. Both forms are still English. Any code that reads Table
                        // must allow for this non-string value.
                        resources.Add("Cannot decouple: train has {0} player, need to completely stop.", new string[] {
                                "Cannot decouple: train has {0} player, need to completely stop."
                                , "Cannot decouple: train has {0} players, need to completely stop."});
                        resources.Add("Passenger boarding completed. Waiting for signal ahead to clear.", "Passageiros embarcados! Aguarde o sinal a frente ser liberado.");
                        resources.Add("Passenger boarding completed. You may depart now.", "Passageiros embarcados! Você já pode partir.");
                        // {0:D2} pads an integer to at least two digits. Arguments 3 and 7 give
                        // '03:07', and 12 and 45 give '12:45'. The translation keeps both
                        // specifiers in the same order.
                        resources.Add("Passenger boarding completes in {0:D2}:{1:D2}", "Passageiros terminando de embarcar em {0:D2}:{1:D2}");
                        // Severity-style words. 'None' and 'MSG' map to themselves, while the
                        // other three are translated.
                        resources.Add("None", "None");
                        resources.Add("Information", "Informação");
                        resources.Add("Warning", "Aviso");
                        resources.Add("Error", "Erro");
                        resources.Add("MSG", "MSG");
                        // The angle brackets are literal characters in the key, not markup.
                        resources.Add("<none>", "<none>");
                        // These lower-case direction words are separate keys from ', backward' and
                        // ', forward' further down, which begin with a comma and a space.
                        resources.Add("reverse", "atrás");
                        resources.Add("neutral", "neutra");
                        resources.Add("forward", "frente");
                        // This fragment begins with 'locked.' and is stored as its own key. Other
                        // 'locked.' fragments further down are separate keys with their own
                        // translations, so each variant needs its own entry.
                        resources.Add("locked. Close throttle, stop train then re-try.", "travado. Feche o acelerador e pare o trem para executar a ação.");
                        resources.Add("Throttle", "Acelerador");
                        resources.Add("close", "fechar");
                        resources.Add("open", "abrir");
                        resources.Add("locked. Release dynamic brake then re-try.", "travado. Desligue o freio dinâmico para executar a ação.");
                        resources.Add("Wheel-slip", "Patinação");
                        // 'over' and the 'occurring...' fragment are looked up separately from
                        // 'Wheel-slip'. Their translations ('fim da', 'ocorrendo...') are
                        // stand-alone pieces and do not include the label.
                        resources.Add("over", "fim da");
                        resources.Add("occurring. Tractive power greatly reduced.", "ocorrendo. Reduza a aceleração.");
                        resources.Add("warning", "aviso");
                        resources.Add("Power", "Ligar");
                        resources.Add("off", "desligado");
                        resources.Add("on", "ligado");
                        // Each numbered pantograph is its own key, differing only in the digit.
                        // Looking up a number with no entry, such as 5, would find nothing here.
                        resources.Add("Pantograph 1", "Pantógrafo 1");
                        resources.Add("lower", "lower");
                        resources.Add("raise", "raise");
                        resources.Add("Pantograph 2", "Pantógrafo 2");
                        resources.Add("Pantograph 3", "Pantógrafo 3");
                        resources.Add("Pantograph 4", "Pantógrafo 4");
                        resources.Add("Circuit breaker", "Circuit breaker");
                        resources.Add("Circuit breaker closing authorization", "Circuit breaker closing authorization");
                        resources.Add("remove", "remover");
                        resources.Add("give", "give");
                        // Player and helper diesel power each have their own key. 'locked. Close
                        // throttle then re-try.' below is a different key from the longer fragment
                        // above, even though both map to the same Portuguese sentence.
                        resources.Add("Player Diesel Power", "Ligar locomotiva do jogador");
                        resources.Add("locked. Close throttle then re-try.", "travado. Feche o acelerador e pare o trem para executar a ação.");
                        resources.Add("Helper Diesel Power", "Ligar locomotiva do helper");
                        resources.Add("Diesel Tank", "Tanque díesel");
                        resources.Add("re-fueled", "re-abastecendo");
                        resources.Add("level", "nível");
                        // Steam-control labels and verbs. Most map to themselves; 'decrease' and
                        // 'increase' are translated.
                        resources.Add("Regulator", "Regulator");
                        resources.Add("Injector 1", "Injector 1");
                        resources.Add("Injector 2", "Injector 2");
                        resources.Add("Blower", "Blower");
                        resources.Add("decrease", "diminuindo");
                        resources.Add("increase", "aumentando");
                        resources.Add("SteamHeat", "SteamHeat");
                        resources.Add("Damper", "Damper");
                        resources.Add("Firebox Door", "Firebox Door");
                        resources.Add("Firing Rate", "Firing Rate");
                        resources.Add("Manual Firing", "Manual Firing");
                        resources.Add("Fire", "Fire");
                        resources.Add("add shovel-full", "add shovel-full");
                        resources.Add("Cylinder Cocks", "Cylinder Cocks");
                        resources.Add("Cylinder Compound", "Cylinder Compound");
                        resources.Add("SmallEjector", "SmallEjector");
                        resources.Add("Tender", "Tender");
                        resources.Add("Coal re-filled", "Coal re-filled");
                        // 'Coal level' and 'Water level' are translated, while their 're-filled'
                        // counterparts map to themselves.
                        resources.Add("Coal level", "Nível de carvão");
                        resources.Add("Water re-filled", "Water re-filled");
                        resources.Add("Water level", "Nível de água");
                        resources.Add("Water Scoop", "Water Scoop");
                        resources.Add("up", "subir");
                        resources.Add("down", "descer");
                        resources.Add("Train Brake", "Freio do trem");
                        // These lower-case verbs are separate from 'Release' and 'Apply' at the
                        // top of the table because keys are case-sensitive. Here they translate to
                        // 'liberado' and 'aplicando'.
                        resources.Add("release", "liberado");
                        resources.Add("apply", "aplicando");
                        resources.Add("Engine Brake", "Freio independente");
                        resources.Add("Dynamic Brake", "Freio dinâmico");
                        resources.Add("setup", "em preparação");
                        resources.Add("Emergency Brake", "Freio de emergência");
                        resources.Add("Bail Off", "Bail Off");
                        resources.Add("disengage", "desengatar");
                        resources.Add("engage", "engatar");
                        resources.Add("Brakes", "Freios");
                        resources.Add("initialize", "inicializar");
                        // A whole sentence fragment stored under one key, which starts in lower
                        // case just as the key does.
                        resources.Add("cannot initialize. Stop train then re-try.", "não é possível inicializar. Pare o trem e execute a ação.");
                        resources.Add("Handbrake", "Freio manual");
                        resources.Add("none", "none");
                        resources.Add("full", "total");
                        resources.Add("Retainers", "Retainers");
                        resources.Add("Exhaust", "Exhaust");
                        resources.Add("High Pressure", "Alta pressão");
                        resources.Add("Low Pressure", "Baixa pressão");
                        resources.Add("Slow Direct", "Slow Direct");
                        resources.Add("Brake Hose", "Brake Hose");
                        resources.Add("disconnect", "desconectar");
                        resources.Add("connect", "conectar");
                        resources.Add("Sander", "Areamento");
                        // Several control labels get Portuguese terms, while the lower-case action
                        // words 'acknowledge' and 'blow' map to themselves.
                        resources.Add("Alerter", "Homem-morto");
                        resources.Add("acknowledge", "acknowledge");
                        resources.Add("Horn", "Buzina");
                        resources.Add("Whistle", "Apito");
                        resources.Add("blow", "blow");
                        resources.Add("Bell", "Sino");
                        resources.Add("ring", "ligado");
                        resources.Add("Headlight", "Faróis");
                        // 'dim' and 'bright' map to the stage labels 'estágio 1' and 'estágio 2'
                        // rather than to literal words.
                        resources.Add("dim", "estágio 1");
                        resources.Add("bright", "estágio 2");
                        resources.Add("Cab Light", "Luz da cabine");
                        resources.Add("Wipers", "Limpadores de parabrisa");
                        resources.Add("Cab", "Cabine");
                        resources.Add("changing is not available", "a mudança não é permitida");
                        resources.Add("changing disabled. Close throttle, set reverser to neutral, stop train then re-try.", "mudança desabilitada. Feche o acelerador, coloque a reversora em neutra e pare o trem para executar a ação.");
                        resources.Add("Odometer", "Odômetro");
                        resources.Add("Doors Left", "Portas esquerdas");
                        resources.Add("Doors Right", "Portas direitas");
                        resources.Add("Mirror", "Mirror");
                        resources.Add("retract", "retract");
                        resources.Add("extend", "extend");
                        // Both switch labels use the Portuguese 'AMV'. The 'locked...' fragment
                        // keeps the key combination 'Control+M' unchanged in its translation.
                        resources.Add("Switch Ahead", "AMV a frente");
                        resources.Add("locked. Use Control+M to change signals to manual mode then re-try.", "travado. Use Control+M para controlar manualmente.");
                        resources.Add("Switch Behind", "AMV atrás");
                        resources.Add("Simulation Speed", "Velocidade da simulação");
                        resources.Add("reset", "resetar");
                        resources.Add("Uncouple After", "Uncouple After");
                        resources.Add("Activity", "Atividade");
                        resources.Add("quit", "sair");
                        resources.Add("resume", "continuar");
                        resources.Add("Replay", "Replay");
                        resources.Add("Overriding camera replay. Press Escape to resume camera replay.", "Overriding camera replay. Press Escape to resume camera replay.");
                        resources.Add("Gearbox", "Gearbox");
                        resources.Add("locked. Use shaft before changing gear.", "locked. Use shaft before changing gear.");
                        resources.Add("Signal mode", "Modo de controle");
                        resources.Add("manual", "manual");
                        resources.Add("auto", "automático");
                        resources.Add("locked. Stop train, then re-try.", "travado. Pare o trem e execute a ação.");
                        resources.Add("Wagon", "Vagão");
                        resources.Add("Wagon fully unloaded", "Vagão totalmente descarregado");
                        resources.Add("Wagon fully loaded", "Vagão totalmente carregado");
                        resources.Add("Freight load", "Carga carregada");
                        resources.Add("Cab Radio", "Rádio de cabine");
                        // These pattern-only keys map to themselves. The entry still holds the
                        // pattern, and the arguments fill the numbered placeholders by index.
                        resources.Add("{0} {1}", "{0} {1}");
                        resources.Add("{0}", "{0}");
                        // The custom format '0' in {1:0} prints a number with no decimals,
                        // rounding it. For example, 42.6 becomes '43', so arguments 'Throttle' and
                        // 42.6 give 'Throttle to 43%'. The % sign here is literal text that
                        // follows the number.
                        resources.Add("{0} to {1:0}%", "{0} to {1:0}%");
                        resources.Add("{0} {1:0}% {2}", "{0} {1:0}% {2}");
                        // Placeholders may come in any order within a pattern: here the number
                        // comes first and the text second, and the pattern still maps to itself.
                        resources.Add("{0:0}% {1}", "{0:0}% {1}");
                        resources.Add("{0:0}%", "{0:0}%");
                        resources.Add("{0} {1:0}%", "{0} {1:0}%");
                        // The NonSteam and Steam contexts are two keys that share the value
                        // 'Reversora'; each one needs its own entry.
                        resources.Add("NonSteam\u0004Reverser", "Reversora");
                        resources.Add("Steam\u0004Reverser", "Reversora");
                        // Context-qualified verbs. The same English word under a different
                        // context, or with no context, would be a different key with its own
                        // translation.
                        resources.Add("Alerter\u0004sound", "alertando");
                        resources.Add("Horn\u0004sound", "buzinando");
                        resources.Add("Cab\u0004change", "mudando");
                        // The Odometer context maps 'counting down' and 'counting up' to 'descer'
                        // and 'subir', the same words used for the plain 'down' and 'up' keys.
                        resources.Add("Odometer\u0004reset", "resetar");
                        resources.Add("Odometer\u0004counting down", "descer");
                        resources.Add("Odometer\u0004counting up", "subir");
                        resources.Add("Switch\u0004change", "mudando AMV");
                        // \' is simply an escaped apostrophe in C#, so key and value both contain
                        // a plain apostrophe.
                        resources.Add("Train can\'t be suspended with speed not equal 0", "Train can\'t be suspended with speed not equal 0");
                        resources.Add("To return to static train speed must be = 0", "To return to static train speed must be = 0");
                        // Two placeholders, {0} and {1}, are filled in that order. The entry maps
                        // to itself.
                        resources.Add("Player train has been included into train {0} service {1}, that automatically becomes the new player train", "Player train has been included into train {0} service {1}, that automatically becomes the new player train");
                        resources.Add("Train partially on transfertable, can\'t transfer", "Train partially on transfertable, can\'t transfer");
                        resources.Add("Transfer can\'t start: check throttle, speed, direction and control mode", "Transfer can\'t start: check throttle, speed, direction and control mode");
                        resources.Add("Transfertable starting transferring train", "Transfertable starting transferring train");
                        resources.Add("Transfertable connected", "Transfertable connected");
                        // Turntable and transfer-table messages whose {0} is replaced by an
                        // argument. All of these map to themselves.
                        resources.Add("Train slipped into non aligned {0}", "Train slipped into non aligned {0}");
                        resources.Add("Train front on {0}", "Train front on {0}");
                        resources.Add("Train front outside {0}", "Train front outside {0}");
                        resources.Add("Train rear on {0}", "Train rear on {0}");
                        resources.Add("Train rear outside {0}", "Train rear outside {0}");
                        resources.Add("Train partially on turntable, can\'t rotate", "Train partially on turntable, can\'t rotate");
                        resources.Add("Rotation can\'t start: check throttle, speed, direction and control mode", "Rotation can\'t start: check throttle, speed, direction and control mode");
                        // The only translated message in this turntable group.
                        resources.Add("Turntable starting rotation with train", "Virador iniciando a rotação do trem");
                        resources.Add("Turntable forward connected", "Turntable forward connected");
                        resources.Add("Turntable backward connected", "Turntable backward connected");
                        resources.Add("Join success: Train {0} service {1} has been incorporated into train {2} service {3}", "");
                        // The coupler messages are translated and keep their trailing exclamation
                        // marks.
                        resources.Add("Coupler broken!", "Engate quebrado!");
                        resources.Add("Coupler overloaded!", "Engate com sobrecarga!");
                        resources.Add("Carriage temperature is too hot, the passengers are sweating.", "Carriage temperature is too hot, the passengers are sweating.");
                        resources.Add("Carriage temperature is too cold, the passengers are freezing.", "Carriage temperature is too cold, the passengers are freezing.");
                        resources.Add("Other train is blocking path", "Other train is blocking path");
                        resources.Add("Stopped due to errors in route setting", "Stopped due to errors in route setting");
                        // A few of the routing and signal messages have Portuguese text; the rest
                        // map to themselves.
                        resources.Add("No signal in train\'s path", "Não há sinais neste path");
                        resources.Add("Next signal already allocated to other train", "Next signal already allocated to other train");
                        resources.Add("Request to clear signal cannot be processed", "Request to clear signal cannot be processed");
                        resources.Add("No switch found", "No switch found");
                        resources.Add("You cannot enter manual mode when autopiloted", "You cannot enter manual mode when autopiloted");
                        resources.Add("You cannot use this command for pathless trains", "You cannot use this command for pathless trains");
                        resources.Add("Train is not back on original route", "Não é possível que o trem retorne a rota original");
                        resources.Add("Original route is reverse from present direction, stop train before switching", "Original route is reverse from present direction, stop train before switching");
                        resources.Add("Cannot change to Manual Mode while in Explorer Mode", "Não é possível alterar para o modo manual no modo explorador");
                        resources.Add("Reversal required and rear of train not on required route", "Reversal required and rear of train not on required route");
                        resources.Add("Cannot clear signal behind train while in AUTO mode", "Cannot clear signal behind train while in AUTO mode");
                        // Key and value both end in a space that is part of the key, so a lookup
                        // of 'Car' without it misses. The translation 'Carro ' keeps the trailing
                        // space as well.
                        resources.Add("Car ", "Carro ");
                        resources.Add("Locomotive ", "Locomotiva ");
                        resources.Add("Train stopped due to problems with other train: train {0} , reason: {1}", "Train stopped due to problems with other train: train {0} , reason: {1}");
                        resources.Add("Engine", "Motor");
                        resources.Add("Gear", "Gear");
                        resources.Add("Fuel", "Combustível");
                        // Abbreviated labels, some with a trailing colon. The colon is part of the
                        // key, so 'StHeat:' and a version without the colon would be different
                        // entries.
                        resources.Add("StHeat:", "StHeat:");
                        resources.Add("Press", "Pressão");
                        resources.Add("TrTemp", "TrTemp");
                        resources.Add("StTemp", "StTemp");
                        resources.Add("OutTemp", "OutTemp");
                        resources.Add("NetHt", "NetHt");
                        resources.Add("FuelLvl", "CombustívelNível");
                        // A context-qualified 'N' under Gear, distinct from the plain 'Gear' key
                        // above.
                        resources.Add("Gear\u0004N", "N");
                        resources.Add("No power line!", "No power line!");
                        resources.Add("Power line condition overridden.", "Power line condition overridden.");
                        resources.Add("Pantographs", "Pantógrafos");
                        resources.Add("TCS", "TCS");
                        resources.Add("OK", "OK");
                        // 'NOT OK' maps to 'Não', the same text as the separate 'No' key further
                        // down; different keys can share a value.
                        resources.Add("NOT OK", "Não");
                        resources.Add("Driver", "Driver");
                        resources.Add("Auxiliary power", "Locomotiva auxiliar");
                        resources.Add("PowerSupply\u0004Power", "Power");
                        // Water scoop and sand messages. {0} in the refill-speed message is filled
                        // by an argument, and all of these map to themselves.
                        resources.Add("No water scoop on this loco", "No water scoop on this loco");
                        resources.Add("Scoop is broken, can\'t refill", "Scoop is broken, can\'t refill");
                        resources.Add("Scoop is broken by junction track", "Scoop is broken by junction track");
                        resources.Add("Scoop is not over trough, can\'t refill", "Scoop is not over trough, can\'t refill");
                        resources.Add("Sand supply has been exhausted", "Sand supply has been exhausted");
                        resources.Add("Refill: Loco must be moving forward.", "Refill: Loco must be moving forward.");
                        resources.Add("Refill: Loco speed must exceed {0} for water to enter tender.", "Refill: Loco speed must exceed {0} for water to enter tender.");
                        resources.Add("Refill: Water supply now replenished.", "Refill: Water supply now replenished.");
                        // Steam locomotive failure and fire-management messages, none of them
                        // translated.
                        resources.Add("Tender coal supply is empty. Your loco will fail.", "Tender coal supply is empty. Your loco will fail.");
                        resources.Add("Tender water supply is empty. Your loco will fail.", "Tender water supply is empty. Your loco will fail.");
                        resources.Add("Fire has dropped too far. Your loco will fail.", "Fire has dropped too far. Your loco will fail.");
                        resources.Add("FireMass is getting low. Your fireman will shovel faster, but don\'t wear him out.", "FireMass is getting low. Your fireman will shovel faster, but don\'t wear him out.");
                        resources.Add("FireMass is back within limits. Your fireman will shovel as per normal.", "FireMass is back within limits. Your fireman will shovel as per normal.");
                        resources.Add("Grate limit exceeded - boiler heat rate cannot increase.", "Grate limit exceeded - boiler heat rate cannot increase.");
                        resources.Add("Grate limit return to normal.", "Grate limit return to normal.");
                        resources.Add("Water level dropped too far. Plug has fused and loco has failed.", "Water level dropped too far. Plug has fused and loco has failed.");
                        resources.Add("Boiler overfull and priming.", "Boiler overfull and priming.");
                        resources.Add("Boiler no longer priming.", "Boiler no longer priming.");
                        // Steam locomotive labels follow. Keys that end in a colon, such as
                        // 'Boiler:' below, are distinct from the same word without it, such as
                        // 'Boiler'.
                        resources.Add("Fixed gear", "Fixed gear");
                        resources.Add("Steam usage", "Steam usage");
                        resources.Add("Boiler pressure", "Boiler pressure");
                        resources.Add("Boiler water glass", "Boiler water glass");
                        // The parentheses are part of the key text.
                        resources.Add("(safe range)", "(safe range)");
                        resources.Add("Boiler water level", "Boiler water level");
                        resources.Add("(absolute)", "(absolute)");
                        resources.Add("Fire mass", "Fire mass");
                        resources.Add("Fire Heat Loss", "Fire Heat Loss");
                        resources.Add("Fuel levels", "Fuel levels");
                        // The lower-case 'coal' and 'water' are separate from the capitalized
                        // 'Coal' and 'Water' further down, and both pairs are translated.
                        resources.Add("coal", "carvão");
                        resources.Add("water", "água");
                        // 'Key Inputs' is translated as 'Comandos', while 'Input:' maps to itself.
                        resources.Add("Key Inputs", "Comandos");
                        resources.Add("Locomotive Type:", "Tipo da locomotiva:");
                        resources.Add("Input:", "Input:");
                        resources.Add("Evap", "Evap");
                        resources.Add("Grate", "Grate");
                        resources.Add("Boiler", "Boiler");
                        resources.Add("SuperHr", "SuperHr");
                        resources.Add("FuelCal", "FuelCal");
                        resources.Add("Adj:", "Adj:");
                        resources.Add("CylEff", "CylEff");
                        resources.Add("PortOpen", "PortOpen");
                        resources.Add("Steam Production", "Steam Production");
                        resources.Add("Boiler:", "Boiler:");
                        resources.Add("Mass", "Peso");
                        resources.Add("MaxOutp", "MaxOutp");
                        resources.Add("BoilerEff", "BoilerEff");
                        resources.Add("Heat:", "Heat:");
                        resources.Add("In", "In");
                        resources.Add("Out", "Out");
                        resources.Add("Stored", "Stored");
                        resources.Add("Max", "Max");
                        resources.Add("Safety", "Segurança");
                        resources.Add("Raw", "Raw");
                        // 'Temp:' becomes 'Temperatura:', with the colon kept in the value just as
                        // it is in the key.
                        resources.Add("Temp:", "Temperatura:");
                        resources.Add("Flue", "Flue");
                        resources.Add("Water", "Água");
                        resources.Add("MaxSupH", "MaxSupH");
                        resources.Add("CurSupH", "CurSupH");
                        resources.Add("Steam Usage", "Steam Usage");
                        resources.Add("Usage:", "Usage:");
                        resources.Add("Cyl", "Cyl");
                        resources.Add("Radiation", "Radiation");
                        resources.Add("Comprsr", "Comprsr");
                        resources.Add("SafetyV", "SafetyV");
                        resources.Add("CylCock", "CylCock");
                        resources.Add("Genertr", "Genertr");
                        resources.Add("Stoker", "Stoker");
                        resources.Add("MaxSafe", "MaxSafe");
                        resources.Add("Ejector", "Ejector");
                        resources.Add("CylValve:", "CylValve:");
                        resources.Add("Travel", "Viagem");
                        resources.Add("Cutoff", "Cutoff");
                        resources.Add("Lead", "Lead");
                        resources.Add("ExhLap", "ExhLap");
                        resources.Add("StLap", "StLap");
                        resources.Add("AdvAng", "AdvAng");
                        resources.Add("CylEvts:", "CylEvts:");
                        resources.Add("CylExh", "CylExh");
                        resources.Add("CylComp", "CylComp");
                        resources.Add("CyAdmis", "CyAdmis");
                        // 'PressHP:', 'PressLP:' and 'Press:' are three separate keys, and all
                        // three map to themselves.
                        resources.Add("PressHP:", "PressHP:");
                        resources.Add("Chest", "Chest");
                        resources.Add("Initial", "Initial");
                        resources.Add("Rel", "Rel");
                        resources.Add("Back", "Back");
                        resources.Add("MEP", "MEP");
                        resources.Add("PressLP:", "PressLP:");
                        resources.Add("Press:", "Press:");
                        resources.Add("Status:", "Status:");
                        // These plain keys are translated, unlike the CircuitBreaker context
                        // entries that share their English text.
                        resources.Add("Open", "Aberto");
                        resources.Add("Closed", "Fechado");
                        resources.Add("Plug", "Plug");
                        // 'Yes' and 'No' are translated, while 'Prime' and 'Comp' map to
                        // themselves.
                        resources.Add("Yes", "Sim");
                        resources.Add("No", "Não");
                        resources.Add("Prime", "Prime");
                        resources.Add("Comp", "Comp");
                        // The plain 'Off' and 'On' use masculine forms, unlike the PowerSupply
                        // context forms near the top of the table.
                        resources.Add("Off", "Desligado");
                        resources.Add("On", "Ligado");
                        resources.Add("StUse", "StUse");
                        resources.Add("StHtDB:", "StHtDB:");
                        resources.Add("TotHt", "TotHt");
                        resources.Add("PipHt", "PipHt");
                        resources.Add("CarHt", "CarHt");
                        resources.Add("CurrHt", "CurrHt");
                        resources.Add("Cont", "Cont");
                        resources.Add("Fireman", "Fireman");
                        resources.Add("Fire:", "Fire:");
                        resources.Add("Ideal", "Ideal");
                        resources.Add("Actual", "Atual");
                        resources.Add("MaxFireR", "MaxFireR");
                        resources.Add("FeedRate", "FeedRate");
                        resources.Add("BurnRate", "BurnRate");
                        // 'Combust' maps to 'Combustível', the same value as the separate 'Fuel'
                        // key.
                        resources.Add("Combust", "Combustível");
                        resources.Add("GrLimit", "GrLimit");
                        resources.Add("MaxBurn", "MaxBurn");
                        resources.Add("Injector:", "Injector:");
                        resources.Add("Inj1", "Inj1");
                        // 'Temp1' and 'Temp2' are translated, while 'Inj1' and 'Inj2' map to
                        // themselves.
                        resources.Add("Temp1", "Temperatura 1");
                        resources.Add("Inj2", "Inj2");
                        resources.Add("Temp2", "Temperatura 2");
                        resources.Add("Tender:", "Tender:");
                        resources.Add("Coal", "Carvão");
                        // The letters in parentheses are kept as they are, and only 'Water' is
                        // translated.
                        resources.Add("Water(C)", "Água (C)");
                        resources.Add("Water(T)", "Água (T)");
                        resources.Add("Water(A)", "Água (A)");
                        resources.Add("Steam", "Steam");
                        resources.Add("TotSteam", "TotSteam");
                        resources.Add("CoalOut", "CoalOut");
                        resources.Add("WaterOut", "WaterOut");
                        resources.Add("FireOut", "FireOut");
                        resources.Add("Boost", "Boost");
                        resources.Add("FireOn", "FireOn");
                        resources.Add("FireOff", "FireOff");
                        resources.Add("AIOR", "AIOR");
                        resources.Add("Performance", "Performance");
                        resources.Add("Power:", "Power:");
                        resources.Add("MaxInd", "MaxInd");
                        resources.Add("Ind", "Ind");
                        resources.Add("Drawbar", "Drawbar");
                        resources.Add("BlrLmt", "BlrLmt");
                        resources.Add("Force:", "Força:");
                        resources.Add("TheorTE", "TheorTE");
                        resources.Add("StartTE", "StartTE");
                        resources.Add("TE", "TE");
                        resources.Add("Draw", "Draw");
                        resources.Add("CritSpeed", "CritSpeed");
                        resources.Add("SpdLmt", "SpdLmt");
                        resources.Add("Move:", "Move:");
                        resources.Add("Piston", "Piston");
                        resources.Add("DrvWhl", "DrvWhl");
                        resources.Add("MF-Gear", "MF-Gear");
                        resources.Add("Max-SpdF", "Max-SpdF");
                        // Slip monitor labels. Only a few of them are translated, such as
                        // 'Patinação:' and 'Estático'.
                        resources.Add("Slip Monitor", "Monitor de patinação");
                        resources.Add("Slip:", "Patinação:");
                        resources.Add("MForceN", "MForceN");
                        resources.Add("Tang(c)", "Tang(c)");
                        resources.Add("Tang(t)", "Tang(t)");
                        resources.Add("Static", "Estático");
                        resources.Add("Coeff", "Coeff");
                        resources.Add("Slip", "Patinando");
                        resources.Add("WheelM", "WheelM");
                        resources.Add("FoA", "FoA");
                        resources.Add("Sand:", "Sand:");
                        resources.Add("S/Use", "S/Use");
                        resources.Add("S/Box", "S/Box");
                        resources.Add("M/Press", "M/Press");
                        resources.Add("Slip Debug", "Slip Debug");
                        // 'Start:' and 'Speed:' are translated with their colons kept; the
                        // cylinder-pressure labels map to themselves.
                        resources.Add("Start:", "Início:");
                        resources.Add("CyPressL", "CyPressL");
                        resources.Add("CyPressR", "CyPressR");
                        resources.Add("Speed:", "Velocidade:");
                        resources.Add("Wheel:", "Roda:");
                        resources.Add("TangSp", "TangSp");
                        resources.Add("Sound Variables", "Sound Variables");
                        // The numbered sound labels each have their own key, and each maps to
                        // itself.
                        resources.Add("V1:", "V1:");
                        resources.Add("V2:", "V2:");
                        resources.Add("V3:", "V3:");
                        resources.Add("Ejector / Vacuum Pump", "Ejector / Vacuum Pump");
                        resources.Add("Large:", "Large:");
                        resources.Add("StCons", "StCons");
                        resources.Add("Rate", "Rate");
                        resources.Add("Lg Ej", "Lg Ej");
                        resources.Add("Small:", "Small:");
                        resources.Add("Sm Ej", "Sm Ej");
                        resources.Add("Vac:", "Vac:");
                        resources.Add("Pump", "Bomba");
                        resources.Add("Leak:", "Leak:");
                        resources.Add("Net:", "Net:");
                        resources.Add("Fill:", "Fill:");
                        resources.Add("ScDwn", "ScDwn");
                        resources.Add("ScBrk", "ScBrk");
                        resources.Add("Min", "Min");
                        resources.Add("WaVel", "WaVel");
                        resources.Add("Drag", "Drag");
                        resources.Add("WaterU", "WaterU");
                        resources.Add("Input", "Input");
                        resources.Add("Total", "Total");
                        // Gear and AI fireman messages, none of them translated.
                        resources.Add("Gears can\'t be changed unless throttle is at zero.", "Gears can\'t be changed unless throttle is at zero.");
                        resources.Add("AI Fireman has started adding fuel to fire", "AI Fireman has started adding fuel to fire");
                        resources.Add("AI Fireman has stopped adding fuel to fire", "AI Fireman has stopped adding fuel to fire");
                        resources.Add("AI Fireman has been reset", "AI Fireman has been reset");
                        // A third key ending in 'Power', this time under the HUD context. Like the
                        // PowerSupply one, it maps to 'Power' rather than 'Ligar'.
                        resources.Add("HUD\u0004Power", "Power");
                        resources.Add("Starting unload", "Iniciando descarga");
                        resources.Add("Incompatible data", "Dado incompatível");
                        resources.Add("Starting refill", "Iniciando abastecimento");
                        resources.Add("Preparing for unload", "Preparando para descarga");
                        // These keys end with a trailing space, which is part of the key and is
                        // also kept in the value.
                        resources.Add("You are travelling too fast for this curve. Slow down, your freight car ", "You are travelling too fast for this curve. Slow down, your freight car ");
                        resources.Add("You are travelling too fast for this curve. Slow down, your passengers in car ", "You are travelling too fast for this curve. Slow down, your passengers in car ");
                        resources.Add("You were travelling too fast for this curve, and have snapped a brake hose on Car ", "You were travelling too fast for this curve, and have snapped a brake hose on Car ");
                        resources.Add("Circuit breaker closing not authorized", "Circuit breaker closing not authorized");
                        resources.Add("Status", "Status");
                        resources.Add("Load", "Load");
                        resources.Add("Flow", "Fluxo");
                        resources.Add("Oil", "Óleo");
                        resources.Add("Engine\u0004Stopped", "Parado");
                        resources.Add("Engine\u0004Starting", "Dando partida");
                        resources.Add("Engine\u0004Running", "Trabalhando");
                        resources.Add("Engine\u0004Stopping", "Cortando");
                        // Each key ends in ' : ', with spaces on both sides of the colon, and a
                        // lookup must include them exactly.
                        resources.Add("Held for connecting train : ", "Held for connecting train : ");
                        resources.Add("Waiting for train to attach : ", "Waiting for train to attach : ");
                        resources.Add("Waiting for transfer with train : ", "Waiting for transfer with train : ");
                        resources.Add("Waiting for train to arrive : ", "Waiting for train to arrive : ");
                        // The leading comma and space are part of both the key and the
                        // translation.
                        resources.Add(", backward", ", atrás");
                        resources.Add(", forward", ", frente");
                        resources.Add("Train is ready to attach to : ", "Train is ready to attach to : ");
                        resources.Add("Passenger detraining completed. Train terminated.", "Passenger detraining completed. Train terminated.");
                        // {0} is filled by an argument, and the entry maps to itself.
                        resources.Add("Turntable is ready for access - allowed speed set to {0}", "Turntable is ready for access - allowed speed set to {0}");
                        // Set only after the last Add. If any Add throws, the flag stays false
                        // while Table keeps the entries added so far, so a later call enters again
                        // and throws on the first key, which is already present.
                        TableInitialized = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Static and independent of Table and ReadResources. Each call builds a new Hashtable with
        /// one entry, keyed by the singular msgid and holding both English forms, singular first.
        /// Because every caller gets its own table, changing it affects neither later calls nor any
        /// instance's Table.
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            return new System.Collections.Hashtable() {
                    {"Cannot decouple: train has {0} player, need to completely stop.", new string[] {"Cannot decouple: train has {0} player, need to completely stop.", "Cannot decouple: train has {0} players, need to completely stop."} }
                } ;
        }
        }

}

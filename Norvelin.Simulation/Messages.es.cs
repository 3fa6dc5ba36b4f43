/*
 * Supplies a fixed Spanish message catalog for the simulation's user-facing text, on top of the
 * GNU.Gettext resource-set base class. ReadResources fills the inherited Table, a Hashtable keyed
 * by exact English source text, and uses double-checked locking around the TableInitialized flag
 * so the fill completes at most once per instance. Keys that carry a context join the context,
 * U+0004 and the message id, the gettext convention, so one English word can map to different
 * Spanish words in different places. PluralForms gives the two-form rule that picks between the
 * elements of the single plural entry. GetMsgidPluralTable hands back that same plural entry in a
 * standalone table.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Collections;
using GNU.Gettext;

namespace Norvelin.Simulation {
    /// <summary>
    /// Derives from GettextResourceSet and overrides exactly two members, PluralForms and
    /// ReadResources, plus a static helper that needs no instance. All translation data written by
    /// this class goes into the inherited Table when ReadResources runs. Table values are typed as
    /// object, so one entry can hold a string array where every other entry holds a string.
    /// </summary>
    public class __UESCAPED__Norvelin_u002eSimulation_es : GettextResourceSet {
        /// <summary>
        /// Starts false by default and is assigned true only as the last statement of the guarded
        /// block, after every Add has returned. Nothing in the class sets it back to false. If any
        /// Add throws partway through, the assignment is never reached and the flag stays false.
        /// </summary>
        private bool TableInitialized;

        /// <summary>
        /// The body does nothing of its own and adds no entries. The catalog contents are written
        /// only by ReadResources, so constructing an instance does not by itself touch Table from
        /// this class.
        /// </summary>
        public __UESCAPED__Norvelin_u002eSimulation_es() {
        }

        /// <summary>
        /// Gettext plural header: nplurals=2 declares two forms, and plural=(n != 1) maps a count n
        /// to a form index. Worked through: n = 1 gives 0, which selects the first element of a
        /// plural array; n = 0 gives 1 and n = 5 gives 1, which select the second. For the decouple
        /// message in ReadResources, a count of 1 therefore picks the "el tren" wording and a count
        /// of 2 picks the "los trenes" wording.
        /// </summary>
        public override string PluralForms {
            get {
                return ("nplurals=2; plural=(n != 1);");
            }
        }

        /// <summary>
        /// Writes every English-to-Spanish pair into the inherited Table. The order is: test the
        /// flag without locking, take the lock, test again, then add. The outer test lets later
        /// calls return at once without waiting on the lock. The inner test stops a thread that was
        /// queued on the lock from repeating a fill another thread has just finished. Repeating the
        /// fill would make Hashtable.Add throw ArgumentException on the first key that is already
        /// present.
        /// </summary>
        protected override void ReadResources() {
            if((TableInitialized == false)) {
                // Locks on the instance itself. Any other code that locks the same object waits
                // here until the whole table is filled.
                lock(this) {
                    // Rechecked after the lock is acquired, because another thread may have
                    // completed the fill while this one was waiting. Without this check, that
                    // thread's entries would collide with the Adds below.
                    if((TableInitialized == false)) {
                        // Creates a table only when the base class holds none, so entries are
                        // added into whatever Table already exists. If that table already holds a
                        // key that matches one below, the corresponding Add throws and the flag is
                        // left false.
                        if((Table == null)) {
                            Table = new Hashtable();
                        }
                        // A local alias to the same Hashtable object, not a copy. Each Add below
                        // writes directly into Table.
                        Hashtable resourceTable = Table;
                        // Keys are compared as whole strings, character for character and
                        // case-sensitively. "Release" here and the lowercase "release" under Train
                        // Brake are therefore separate keys with different values: Liberar and
                        // soltar. Adding any key a second time with exactly the same text makes
                        // Add throw, which halts the rest of the fill.
                        resourceTable.Add(@"Release", @"Liberar");
                        resourceTable.Add(@"Quick Release", @"Liberar Rapido");
                        resourceTable.Add(@"Neutral", @"Neutral");
                        resourceTable.Add(@"Apply", @"Aplicar");
                        resourceTable.Add(@"EPApply", @"Aplicar EP");
                        resourceTable.Add(@"Emergency", @"Emergencia");
                        // The value equals the key here, as it does for Lap and several short
                        // labels further down. These entries still occupy keys, so a second "Self
                        // Lap" or "Lap" added anywhere in the list would throw like any other
                        // duplicate.
                        resourceTable.Add(@"Self Lap", @"Self Lap");
                        resourceTable.Add(@"Service", @"Servicio");
                        resourceTable.Add(@"Lap", @"Lap");
                        resourceTable.Add(@"Suppression", @"Supresión");
                        resourceTable.Add(@"Cont. Service", @"Servicio Cont");
                        resourceTable.Add(@"Full Service", @"Servicio Completo");
                        resourceTable.Add(@"Minimum Reduction", @"Reducción Mínima");
                        resourceTable.Add(@"Hold", @"Retener");
                        // The following seven entries share the "Str. Brk." prefix and differ only
                        // in their final word. The trailing colon is part of each key, so "Str.
                        // Brk. Release:" and "Str. Brk. Release On:" are unrelated entries. A
                        // lookup must supply the colon to match either one.
                        resourceTable.Add(@"Str. Brk. Release On:", @"Frn. Dir. Liberar Encendido:");
                        resourceTable.Add(@"Str. Brk. Release Off:", @"Frn. Dir. Liberar Apagado:");
                        resourceTable.Add(@"Str. Brk. Release:", @"Frn. Dir. Liberar:");
                        resourceTable.Add(@"Str. Brk. Lap:", @"Frn. Dir. Lap:");
                        resourceTable.Add(@"Str. Brk. Apply:", @"Frn. Dir. Aplicar:");
                        resourceTable.Add(@"Str. Brk. Apply All:", @"Frn. Dir. Aplicar todo:");
                        resourceTable.Add(@"Str. Brk. Emerg:", @"Frn. Dir. Emergencia:");
                        resourceTable.Add(@"Overcharge", @"Sobrecarga");
                        resourceTable.Add(@"Emergency Braking Push Button", @"Seta freno emergencia");
                        resourceTable.Add(@"TCS Emergency Braking", @"Freno de emergencia TSC");
                        resourceTable.Add(@"TCS Full Service Braking", @"Completo frenado de servicio TCS");
                        resourceTable.Add(@"Vac. Cont. Service", @"Vac. Cont. Servicio");
                        resourceTable.Add(@"Vac. Apply Cont. Service", @"Vac. Apli Cont. Servicio");
                        resourceTable.Add(@"Manual Braking", @"Freno manual");
                        resourceTable.Add(@"Notch", @"Muesca");
                        // "EP Service" and "EP Full Service" are distinct keys, as are "Service"
                        // and "Full Service" above. Keys never match by prefix, so each wording
                        // needs its own line.
                        resourceTable.Add(@"EP Service", @"EP Servicio");
                        resourceTable.Add(@"EP Full Service", @"EP Servicio Completo");
                        resourceTable.Add(@"Slow service", @"Servicio lento");
                        resourceTable.Add(@"SME Service", @"SME Servicio");
                        resourceTable.Add(@"SME Full Service", @"SME Servicio Completo");
                        resourceTable.Add(@"SME Self Lap", @"SME Self Lap");
                        resourceTable.Add(@"SME Release Start", @"SME Lanzar Inicio");
                        resourceTable.Add(@"Hold Engine", @"Mantener motor");
                        resourceTable.Add(@"Bail Off", @"Retirarse");
                        resourceTable.Add("Brake Controller\u0004Running", @"Funcionando");
                        resourceTable.Add(@"Unavailable", @"No disponible");
                        // The CircuitBreaker, TractionCutOffRelay and Door contexts each contain
                        // an Open- or Closed-style id, and plain "Open", "Closed" and lowercase
                        // "open" appear elsewhere too. The prefix keeps them apart: CircuitBreaker
                        // plus Open gives Abierto, while plain "Open" gives Abrir and "open" gives
                        // abierto.
                        resourceTable.Add("CircuitBreaker\u0004Open", @"Abierto");
                        resourceTable.Add("CircuitBreaker\u0004Closing", @"Cerrando");
                        resourceTable.Add("CircuitBreaker\u0004Closed", @"Cerrado");
                        // The PowerSupply context spans the entries below. Its "Off" maps to
                        // Apagada and its "On" to Arrancada, whereas the plain "Off" and "On" keys
                        // added further down map to Apagar and Conectado. Which word appears
                        // depends on which form of the key is looked up.
                        resourceTable.Add("PowerSupply\u0004Steam", @"Vapor");
                        resourceTable.Add("PowerSupply\u0004DieselMechanical", @"Diésel Mecánica");
                        resourceTable.Add("PowerSupply\u0004DieselHydraulic", @"Diésel Hidráulica");
                        resourceTable.Add("PowerSupply\u0004DieselElectric", @"Diésel Eléctrica");
                        resourceTable.Add("PowerSupply\u0004Electric", @"Eléctrica");
                        resourceTable.Add("PowerSupply\u0004DualMode", @"Modo Dual");
                        resourceTable.Add("PowerSupply\u0004ControlCar", @"Coche Control");
                        resourceTable.Add("PowerSupply\u0004Off", @"Apagada");
                        // "On ongoing" is a complete id in its own right and is unrelated to the
                        // "On" on the next line. Lookups compare the whole key rather than a
                        // leading part.
                        resourceTable.Add("PowerSupply\u0004On ongoing", @"Arranque en curso");
                        resourceTable.Add("PowerSupply\u0004On", @"Arrancada");
                        resourceTable.Add("Pantograph\u0004Down", @"Abajo");
                        resourceTable.Add("Pantograph\u0004Lowering", @"Bajando");
                        resourceTable.Add("Pantograph\u0004Raising", @"Subiendo");
                        resourceTable.Add("Pantograph\u0004Up", @"Arriba");
                        // In the Engine context, Stopped maps to Apagada, the same Spanish word as
                        // PowerSupply Off above. Values may repeat freely; only keys must be
                        // unique.
                        resourceTable.Add("Engine\u0004Stopped", @"Apagada");
                        resourceTable.Add("Engine\u0004Stopping", @"Parando");
                        resourceTable.Add("Engine\u0004Starting", @"Arrancar");
                        resourceTable.Add("Engine\u0004Running", @"Marcha");
                        resourceTable.Add("TractionCutOffRelay\u0004Open", @"Abrir");
                        resourceTable.Add("TractionCutOffRelay\u0004Closing", @"Cerrando");
                        resourceTable.Add("TractionCutOffRelay\u0004Closed", @"Cerrar");
                        resourceTable.Add(@"Connection to the server is lost, will play as single mode", @"La conexión con el servidor se ha perdido, jugará en solitario");
                        resourceTable.Add(@"Alt-E to gain control of your train", @"Alt+E para hacerse con el control de su tren");
                        resourceTable.Add(@"Dispatcher does not allow hand throw at this time", @"CTC no permite que pase a manual en este momento");
                        resourceTable.Add(@"main route", @"ruta directa");
                        resourceTable.Add(@"side route", @"ruta desviada");
                        resourceTable.Add(@"You are the new dispatcher. Enjoy!", @"Usted es el nuevo CTC. ¡Disfrute!");
                        resourceTable.Add(@"Name conflicted with people in the game, will play in single mode", @"Su nombre entra en conflicto con la gente del juego, jugara en modo solitario");
                        resourceTable.Add(@"You gained back the control of your train", @"A recuperado el control de su tren");
                        resourceTable.Add(@"Server quits, will play as single mode", @"El servidor se cierra, jugará en solitario");
                        resourceTable.Add(@"Trains uncoupled, gain back control by Alt-E", @"Trenes desacoplados, recuperar el control con Alt+E");
                        // The verbatim literal keeps the backslash as a single literal character,
                        // so the key contains "hit \ then". Expressing the same key as a regular
                        // literal would need a doubled backslash.
                        resourceTable.Add(@"Trains coupled, hit \ then Shift-? to release brakes", @"Trenes acoplados, pulse tecla Mayús+- para liberar los frenos");
                        resourceTable.Add(@"You are an assistant now, will be able to handle switches and signals.", @"Ahora es asistente, será capaz de manejar desvios y señales.");
                        resourceTable.Add(@"You are no longer an assistant.", @"Usted ya no es asistente.");
                        // Placeholders such as {0} are carried into the Spanish text so the same
                        // composite-format arguments fill the translated string. If the text is
                        // passed to string.Format, a value that omits a placeholder silently drops
                        // that argument. A value that references an index beyond the supplied
                        // arguments causes FormatException.
                        resourceTable.Add(@"Switched, current route is {0}", @"Desvio, la ruta actual es {0}");
                        resourceTable.Add(@"New dispatcher is {0}", @"El nuevo CTC es {0}");
                        resourceTable.Add(@"{0} quit.", @"{0} a salido.");
                        resourceTable.Add(@"{0} lost.", @"{0} perdido.");
                        // Both key and value begin with a space. Trimming either one would change
                        // the key so it no longer matches, or shift the spacing of the text that
                        // is produced.
                        resourceTable.Add(@" From {0}: {1}", @" Desde {0}: {1}");
                        resourceTable.Add(@"Missing car, have substituted with other one.", @"Falta un vagón, se han sustituido por otro.");
                        // The only entry whose value is a string array rather than a string.
                        // Element 0 is used when the PluralForms rule yields 0 (count 1), and
                        // element 1 otherwise: with a count of 3, (3 != 1) is 1 and the "los
                        // trenes" sentence is chosen. The same key and array appear in
                        // GetMsgidPluralTable and must stay identical.
                        resourceTable.Add(@"Cannot decouple: train has {0} player, need to completely stop.", new string[] {
                                @"No puede desacoplar: el tren {0} del jugador, tiene que detenerse por completo.",
                                @"No puede desacoplar: los trenes {0} del jugador, tienen que detenerse por completo."});
                        resourceTable.Add(@"Passenger boarding completed. Waiting for signal ahead to clear.", @"El embarque de los pasajeros se ha completado. Espera que la señal le de via libre.");
                        resourceTable.Add(@"Passenger boarding completed. You may depart now.", @"El embarque de los pasajeros se ha completado. Puede salir ahora.");
                        // The D2 format pads an integer to at least two digits, so arguments 4 and
                        // 7 produce "04:07". The D specifier accepts only integral types; if
                        // either argument is a floating-point value, string.Format throws
                        // FormatException.
                        resourceTable.Add(@"Passenger boarding completes in {0:D2}:{1:D2}", @"El embarque de pasajeros completo en {0:D2}:{1:D2}");
                        resourceTable.Add(@"None", @"Ninguno");
                        resourceTable.Add(@"Information", @"Información");
                        // "Warning" maps to Alarma, and the lowercase "warning" added later maps
                        // to alarma. The two are separate keys because comparison is
                        // case-sensitive.
                        resourceTable.Add(@"Warning", @"Alarma");
                        resourceTable.Add(@"Error", @"Error");
                        resourceTable.Add(@"MSG", @"MSG");
                        // A regular literal with no escape sequences produces the same characters
                        // a verbatim one would. The angle brackets are part of both key and value.
                        resourceTable.Add("<none>", "<ninguno>");
                        resourceTable.Add(@"reverse", @"invertir");
                        resourceTable.Add(@"neutral", @"neutral");
                        resourceTable.Add(@"forward", @"adelante");
                        // Several keys below start with "locked." followed by different
                        // instructions, and a bare "locked" without a period also exists. Each
                        // full sentence is a separate key, so every variant needs its own entry.
                        resourceTable.Add(@"locked. Close throttle, release dynamic brake, stop train then re-try.", @"bloqueado. Cierre el acelerador, suelte el freno dinámico, pare el tren y vuelva a intentarlo.");
                        // Throttle, Regulator and Damper all map to Regulador. Sharing a value
                        // across keys is allowed; only a repeated key would make Add throw.
                        resourceTable.Add(@"Throttle", @"Regulador");
                        resourceTable.Add(@"close", @"cerrado");
                        resourceTable.Add(@"open", @"abierto");
                        resourceTable.Add(@"locked. Release dynamic brake then re-try.", @"bloqueado. Soltar el freno dinámico y vuelva a intentarlo.");
                        resourceTable.Add(@"Wheel-slip", @"Patinaje ruedas");
                        resourceTable.Add(@"over", @"sobre");
                        resourceTable.Add(@"occurring. Tractive power greatly reduced.", @"sucediendo. La fuerza de tracción muy reducida.");
                        resourceTable.Add(@"warning", @"alarma");
                        resourceTable.Add(@"Power", @"Potencia");
                        resourceTable.Add(@"off", @"apagado");
                        resourceTable.Add(@"on", @"encendido");
                        // Pantograph 1 to 4 are four literal keys; no numbering pattern is
                        // generated. A count above four would have no entry in this list.
                        resourceTable.Add(@"Pantograph 1", @"Pantografo 1");
                        resourceTable.Add(@"lower", @"bajar");
                        resourceTable.Add(@"raise", @"subir");
                        resourceTable.Add(@"Pantograph 2", @"Pantografo 2");
                        resourceTable.Add(@"Pantograph 3", @"Pantografo 3");
                        resourceTable.Add(@"Pantograph 4", @"Pantografo 4");
                        resourceTable.Add(@"Circuit breaker", @"Disyuntor");
                        resourceTable.Add(@"Circuit breaker closing authorization", @"Autorización cierre disyuntor");
                        resourceTable.Add(@"remove", @"quitar");
                        resourceTable.Add(@"give", @"alcanzar");
                        resourceTable.Add(@"Player Diesel Power", @"Motor Diesel Jugador");
                        resourceTable.Add(@"locked. Close throttle then re-try.", @"bloqueado. Cierre el regulador y vuelva a intentarlo.");
                        resourceTable.Add(@"Helper Diesel Power", @"Motor Diesel Ayudante");
                        resourceTable.Add(@"Diesel Tank", @"Deposito Diesel");
                        resourceTable.Add(@"re-fueled", @"re-alimentado");
                        resourceTable.Add(@"level", @"nivel");
                        resourceTable.Add(@"Boiler Water Tank", @"Deposito agua caldera");
                        resourceTable.Add(@"Traction cut-off relay", @"Relé corte tracción");
                        resourceTable.Add(@"locked. Close throttle, stop train then re-try.", @"bloqueado. Cerrar el regulador, parar el tren y vuelva a intentarlo.");
                        resourceTable.Add(@"Regulator", @"Regulador");
                        resourceTable.Add(@"Injector 1", @"Inyector 1");
                        resourceTable.Add(@"Injector 2", @"Inyector 2");
                        resourceTable.Add(@"Blowdown Valve", @"Valvula Purgado");
                        resourceTable.Add(@"Blower", @"Soplador");
                        resourceTable.Add(@"decrease", @"reducir");
                        resourceTable.Add(@"increase", @"incrementar");
                        resourceTable.Add(@"SteamHeat", @"Calefacción Vapor");
                        resourceTable.Add(@"Damper", @"Regulador");
                        resourceTable.Add(@"Firebox Door", @"Puerta hogar");
                        resourceTable.Add(@"Firing Rate", @"Tasa de tiro");
                        resourceTable.Add(@"Manual Firing", @"Tiro manual");
                        resourceTable.Add(@"Fire", @"Fuego");
                        resourceTable.Add(@"add shovel-full", @"añadir palada");
                        resourceTable.Add(@"Cylinder Cocks", @"Grifo cilindro");
                        resourceTable.Add(@"Steam Booster Air Valve", @"Válvula aire refuerzo vapor");
                        resourceTable.Add(@"Steam Booster Idle Valve", @"Válvula ralentí refuerzo vapor");
                        // Maps the key to identical text. Like other same-text entries, it still
                        // reserves the key "idle", which is distinct from "Idle" and "IdleT"
                        // elsewhere.
                        resourceTable.Add(@"idle", @"idle");
                        resourceTable.Add(@"run", @"ejecutar");
                        resourceTable.Add(@"Steam Booster Latch", @"Pestillo refuerzo vapor");
                        resourceTable.Add(@"opened", @"abierto");
                        resourceTable.Add(@"locked", @"bloqueado");
                        resourceTable.Add(@"Cylinder Compound", @"Cilindro compuesto");
                        resourceTable.Add(@"LargeEjector", @"EyectorLargo");
                        resourceTable.Add(@"SmallEjector", @"EyectorPeque");
                        resourceTable.Add(@"VacuumExhauster", @"VacioAgotado");
                        resourceTable.Add(@"normal", @"normal");
                        resourceTable.Add(@"fast", @"rapido");
                        resourceTable.Add(@"Tender", @"Tender");
                        resourceTable.Add(@"Fuel re-filled", @"Recarga combustible");
                        resourceTable.Add(@"Fuel level", @"Nivel combustible");
                        resourceTable.Add(@"Water re-filled", @"Agua recargada");
                        resourceTable.Add(@"Water level", @"Nivel agua");
                        resourceTable.Add(@"Water Scoop", @"Cuchara de agua");
                        // "up" and "down" are separate from the Pantograph-context "Up" and "Down"
                        // added earlier, because of both case and the context prefix.
                        resourceTable.Add(@"up", @"arriba");
                        resourceTable.Add(@"down", @"abajo");
                        resourceTable.Add(@"Train Brake", @"Freno Tren");
                        resourceTable.Add(@"release", @"soltar");
                        resourceTable.Add(@"apply", @"aplicar");
                        resourceTable.Add(@"Engine Brake", @"Freno Maquina");
                        resourceTable.Add(@"Brakeman Brake", @"Freno Guardafrenos");
                        resourceTable.Add(@"Dynamic Brake", @"Freno Dinamico");
                        resourceTable.Add(@"setup", @"preparar");
                        resourceTable.Add(@"locked. Move reverser then retry.", @"bloqueado. Mueva el inversor y vuelva a intentarlo.");
                        resourceTable.Add(@"Emergency Brake", @"Freno de emergencia");
                        resourceTable.Add(@"disengage", @"desacoplar");
                        resourceTable.Add(@"engage", @"enganchar");
                        resourceTable.Add(@"Brakes", @"Frenos");
                        resourceTable.Add(@"initialize", @"iniciar");
                        resourceTable.Add(@"cannot initialize. Stop train then re-try.", @"no se puede inicializar. Pare el tren y vuelva a intentarlo.");
                        resourceTable.Add(@"Handbrake", @"Freno de mano");
                        resourceTable.Add(@"none", @"ninguno");
                        resourceTable.Add(@"full", @"lleno");
                        resourceTable.Add(@"Retainers", @"Retenedor");
                        resourceTable.Add(@"Exhaust", @"Agotado");
                        resourceTable.Add(@"High Pressure", @"Alta presión");
                        resourceTable.Add(@"Low Pressure", @"Baja presión");
                        resourceTable.Add(@"Slow Direct", @"Reducción Directa");
                        resourceTable.Add(@"Brake Hose", @"Manguera de freno");
                        resourceTable.Add(@"disconnect", @"desconectar");
                        resourceTable.Add(@"connect", @"conectar");
                        resourceTable.Add(@"Sander", @"Arena");
                        resourceTable.Add(@"Alerter", @"Alerta");
                        resourceTable.Add(@"acknowledge", @"admitir");
                        resourceTable.Add(@"Horn", @"Bocina");
                        resourceTable.Add(@"Whistle", @"Silbato");
                        resourceTable.Add(@"blow", @"golpe");
                        resourceTable.Add(@"Bell", @"Campana");
                        resourceTable.Add(@"ring", @"sonar");
                        resourceTable.Add(@"Headlight", @"Faro");
                        resourceTable.Add(@"dim", @"tenue");
                        resourceTable.Add(@"bright", @"brillante");
                        resourceTable.Add(@"Cab Light", @"Luz cabina");
                        resourceTable.Add(@"Wipers", @"Limpiaparabrisas");
                        resourceTable.Add(@"Cab", @"Cabina");
                        resourceTable.Add(@"changing is not available", @"el cambio no está disponible");
                        resourceTable.Add(@"changing disabled. Close throttle, set reverser to neutral, stop train then re-try.", @"cambio inhabilitado. Cierre el regulador, ponga inversor en neutral, pare el tren e intentelo de nuevo.");
                        resourceTable.Add(@"Odometer", @"Odómetro");
                        resourceTable.Add(@"Battery", @"Batería");
                        resourceTable.Add(@"Master key", @"Llave maestra");
                        resourceTable.Add(@"Max acceleration", @"Aceleración máxima");
                        resourceTable.Add(@"Restricted speed zone", @"Zona velocidad restringida");
                        resourceTable.Add(@"Doors Left", @"Puertas izquierda");
                        resourceTable.Add(@"Doors Right", @"Puertas derecha");
                        resourceTable.Add(@"Mirror", @"Espejo");
                        resourceTable.Add(@"retract", @"retraer");
                        resourceTable.Add(@"extend", @"extender");
                        resourceTable.Add(@"Window Left", @"Ventana izquierda");
                        resourceTable.Add(@"closing", @"cerrando");
                        resourceTable.Add(@"opening", @"apertura");
                        resourceTable.Add(@"Window Right", @"Ventana derecha");
                        resourceTable.Add(@"Switch Ahead", @"Desvió delantero");
                        resourceTable.Add(@"locked. Use Control+M to change signals to manual mode then re-try.", @"bloqueado. Usar Control+M para cambiar las señales en modo manual y vuelva a intentarlo.");
                        resourceTable.Add(@"Switch Behind", @"Desvió trasero");
                        resourceTable.Add(@"Simulation Speed", @"Velocidad simulación");
                        resourceTable.Add(@"reset", @"reniciar");
                        resourceTable.Add(@"Uncouple After", @"Desacoplar despues");
                        resourceTable.Add(@"Activity", @"Actividad");
                        resourceTable.Add(@"quit", @"salir");
                        resourceTable.Add(@"resume", @"resumen");
                        resourceTable.Add(@"Replay", @"Repetición");
                        resourceTable.Add(@"Overriding camera replay. Press Escape to resume camera replay.", @"Repetición de la cámara predominante. Pulse Escape para reanudar la reproducción de la cámara.");
                        resourceTable.Add(@"Gearbox", @"Caja de cambios");
                        resourceTable.Add(@"locked. Use shaft before changing gear.", @"bloqueado. Utilice el embrage antes de cambiar de marcha.");
                        resourceTable.Add(@"Signal mode", @"Modo señal");
                        resourceTable.Add(@"manual", @"manual");
                        resourceTable.Add(@"auto", @"auto");
                        resourceTable.Add(@"locked. Stop train, then re-try.", @"bloqueado. Pare el tren y vuelva a intentarlo.");
                        resourceTable.Add(@"Wagon", @"Vagón");
                        resourceTable.Add(@"Wagon fully unloaded", @"Vagón totalmente descargado");
                        resourceTable.Add(@"Wagon fully loaded", @"Vagón totalmente cargado");
                        resourceTable.Add(@"Freight load", @"Carga de mercancías");
                        resourceTable.Add(@"Cab Radio", @"Cab Radio");
                        // This group of pure format strings keeps the value equal to the key. For
                        // a one-argument string such as "{0:0}%", the 0 custom format rounds to a
                        // whole number: 42.6 prints as "43%" and 42.4 as "42%".
                        resourceTable.Add(@"{0} {1}", @"{0} {1}");
                        resourceTable.Add(@"{0}", @"{0}");
                        resourceTable.Add(@"{0} to {1:0}%", @"{0} to {1:0}%");
                        resourceTable.Add(@"{0} {1:0}% {2}", @"{0} {1:0}% {2}");
                        resourceTable.Add(@"{0:0}% {1}", @"{0:0}% {1}");
                        resourceTable.Add(@"{0:0}%", @"{0:0}%");
                        resourceTable.Add(@"{0} {1:0}%", @"{0} {1:0}%");
                        // NonSteam and Steam contexts both map Reverser to Inversor. These are
                        // still two distinct keys, each needed for its own context.
                        resourceTable.Add("NonSteam\u0004Reverser", @"Inversor");
                        resourceTable.Add("Steam\u0004Reverser", @"Inversor");
                        resourceTable.Add("Alerter\u0004sound", @"suena");
                        resourceTable.Add("Horn\u0004sound", @"toque");
                        resourceTable.Add("Cab\u0004change", @"cambio de cabina");
                        resourceTable.Add("Odometer\u0004reset", @"resetar");
                        resourceTable.Add("Odometer\u0004counting down", @"contando hacia atrás");
                        resourceTable.Add("Odometer\u0004counting up", @"contando hacia adelante");
                        resourceTable.Add("Switch\u0004change", @"mover");
                        resourceTable.Add(@"No suitable position to unload", @"No esta en posición adecuada para descargar");
                        resourceTable.Add(@"No suitable container to load", @"No esta en posición adecuada para cargar");
                        resourceTable.Add(@"Wagon out of range: move wagon towards crane by {0} metres", @"Vagón fuera de alcance: desplaza el vagón hacia la grúa {0} metros");
                        resourceTable.Add(@"Train can't be switched if in manual mode", @"El tren no se puede cambiar si está en modo manual");
                        resourceTable.Add(@"Train can't be suspended with speed not equal 0", @"El tren no puede ser suspendido si la velocidad no es igual a 0");
                        resourceTable.Add(@"To return to static train speed must be = 0", @"Para volver al tren estatico, la velocidad debe ser = 0");
                        // Two placeholders, {0} then {1}, appear in the same order in the Spanish
                        // sentence. Their positions in the value decide where each argument lands
                        // in the produced text.
                        resourceTable.Add(@"Player train has been included into train {0} service {1}, that automatically becomes the new player train", @"El tren del jugador ha sido incluido en el tren {0} servicio {1}, que se convierte automáticamente en el nuevo tren del jugador");
                        resourceTable.Add(@"Rotation can't start: check throttle, speed, direction and control mode", @"La rotación no se puede iniciar: comprobar regulador, incersor y modo de control");
                        resourceTable.Add(@"Train partially on transfertable, can't transfer", @"Estacionado parcialmente en el puente, no se puede girar");
                        resourceTable.Add(@"Transfertable starting transferring train", @"Puente giratorio inicia giro locomotora");
                        resourceTable.Add(@"Transfertable connected", @"Puente giratorio conectado");
                        resourceTable.Add(@"turntable", @"placa giratorio");
                        resourceTable.Add(@"transfertable", @"puente transbordador");
                        resourceTable.Add(@"Train slipped into non aligned {0}", @"Tren se deslizó sin alineado {0}");
                        resourceTable.Add(@"Train front on {0}", @"Tren delante en {0}");
                        resourceTable.Add(@"Train front outside {0}", @"Tren delante fuera {0}");
                        resourceTable.Add(@"Train rear on {0}", @"Tren trasero en {0}");
                        resourceTable.Add(@"Train rear outside {0}", @"Tren trasero fuera {0}");
                        resourceTable.Add(@"Turntable is at its bound, can't rotate", @"El puente giratorio está bloqueado, no puede girar");
                        resourceTable.Add(@"Train partially on turntable, can't rotate", @"Tren parcialmente en la plataforma giratoria, no puede girar");
                        resourceTable.Add(@"Turntable starting rotation with train", @"La rotación de la placa giratoria se inicia con el tren");
                        resourceTable.Add(@"Turntable forward connected", @"La placa giratoria conectada por delante");
                        resourceTable.Add(@"Turntable backward connected", @"Placa giratoria conectada por detras");
                        // Four placeholders, {0} to {3}. Every index present in the key is also
                        // present in the value, so no argument is lost when the translated text is
                        // formatted.
                        resourceTable.Add(@"Join success: Train {0} service {1} has been incorporated into train {2} service {3}", @"Exito en la unión: El tren {0} servicio {1} ha sido incorporado en el tren {2} servicio {3}");
                        resourceTable.Add(@"Coupler broken!", @"¡Enganche roto!");
                        resourceTable.Add(@"Coupler overloaded!", @"¡Enganche sobrecargado!");
                        resourceTable.Add(@"The steam usage has exceeded the capacity of the steam boiler. Steam boiler locked out.", @"El uso de vapor ha excedido la capacidad de la caldera de vapor. Caldera de vapor bloqueada.");
                        resourceTable.Add(@"Other train is blocking path", @"Otro tren está bloqueando el itinerario");
                        resourceTable.Add(@"Stopped due to errors in route setting", @"Detenido por errores en la configuración de la ruta");
                        resourceTable.Add(@"No signal in train's path", @"No hay señal en el itinerario del tren");
                        resourceTable.Add(@"Next signal already allocated to other train", @"La proxima señal asignada a otro tren");
                        resourceTable.Add(@"Request to clear signal cannot be processed", @"Solicitud de rebase señal  no puede ser procesada");
                        resourceTable.Add(@"No switch found", @"No se han encontrado desvió");
                        resourceTable.Add(@"You cannot enter manual mode when autopiloted", @"No se puede entrar en el modo manual cuando autopiloto esta activo");
                        resourceTable.Add(@"You cannot use this command for pathless trains", @"No se puede utilizar este comando para los trenes sin itinerario");
                        resourceTable.Add(@"Train is not back on original route", @"El tren no esta en la ruta original");
                        resourceTable.Add(@"Original route is reverse from present direction, stop train before switching", @"La ruta original es inversa a la dirección actual, pare el tren antes de cambiar");
                        resourceTable.Add(@"Cannot change to Manual Mode while in Explorer Mode", @"No se puede cambiar al Modo Manual en el Modo Explorador");
                        resourceTable.Add(@"Cannot change to Manual Mode. Use the Reset Out Of Control Mode command to release brakes", @"No se puede cambiar al modo manual. Utilice el comando Restablecer modo fuera de control para soltar los frenos");
                        resourceTable.Add(@"Reversal required and rear of train not on required route", @"Inversión requerida y trasera del tren no es requirida en la ruta");
                        resourceTable.Add(@"Cannot clear signal behind train while in AUTO mode", @"No se puede rebasar una señal detrás del tren mientras este en modo AUTO");
                        resourceTable.Add(@"Out of control mode reset", @"Restablecer modo fuera control");
                        resourceTable.Add(@"You can only reset if you passed a signal at danger or if you passed a misaligned switch.", @"Solo puede restablecer si pasó una señal en peligro o si pasó un interruptor desalineado.");
                        // The trailing space belongs to both key and value. A lookup of "Car"
                        // without the space would not hit this entry.
                        resourceTable.Add(@"Car ", @"Coche ");
                        resourceTable.Add(@"Locomotive ", @"Locomotora ");
                        resourceTable.Add(@"Carriage {0} temperature is too cold, the passengers are freezing.", @"La temperatura del coche {0} es demasiado fría, los pasajeros se están congelando.");
                        resourceTable.Add(@"Car {0} temperature is too cold for the freight.", @"La temperatura del vagón {0} es demasiado fría para la carga.");
                        resourceTable.Add(@"Train stopped due to problems with other train: train {0} , reason: {1}", @"El tren se detuvo debido a problemas con otro tren: Tren {0}, razón: {1}");
                        // TrainControl context entries. Ids such as "Manual" and "Turntable" also
                        // occur with different case or without a prefix elsewhere in the list, and
                        // each occurrence is its own key.
                        resourceTable.Add("TrainControl\u0004Auto Signal", @"Auto Señal");
                        resourceTable.Add("TrainControl\u0004Auto Node", @"Auto Nodo");
                        resourceTable.Add("TrainControl\u0004Manual", @"Manual");
                        resourceTable.Add("TrainControl\u0004Explorer", @"Explorador");
                        resourceTable.Add("TrainControl\u0004Out of Control", @"Fuera de control");
                        resourceTable.Add("TrainControl\u0004Inactive", @"Inactivo");
                        resourceTable.Add("TrainControl\u0004Turntable", @"Placa giratorio");
                        resourceTable.Add("TrainControl\u0004Undefined", @"Indefinido");
                        resourceTable.Add(@"Battery switch", @"Interruptor batería");
                        resourceTable.Add(@"On", @"Conectado");
                        resourceTable.Add(@"Off", @"Apagar");
                        resourceTable.Add(@"Pantographs", @"Pantografos");
                        resourceTable.Add(@"Engine", @"Máquina");
                        resourceTable.Add(@"Gear", @"Engranaje");
                        resourceTable.Add(@"Electric train supply", @"Sum. eléctrico tren");
                        resourceTable.Add(@"Throttle must be reduced to Idle before gear change can happen.", @"El regulador debe reducirse a ralentí antes de que pueda cambiar de marcha.");
                        resourceTable.Add("Gear\u0004N", @"N");
                        resourceTable.Add("PowerSupply\u0004Power", @"Potencia");
                        resourceTable.Add(@"N", @"N");
                        resourceTable.Add(@"Fuel", @"Combustible");
                        resourceTable.Add(@"StHeat:", @"StHeat:");
                        // "Press" without a colon is distinct from "Press:", "PressHP:" and
                        // "PressLP:" below. The colon and suffix are part of each key.
                        resourceTable.Add(@"Press", @"Pulsar");
                        resourceTable.Add(@"StTemp", @"StTemp");
                        resourceTable.Add(@"StUse", @"StUse");
                        resourceTable.Add(@"WaterLvl", @"NvlAgua");
                        resourceTable.Add(@"Last:", @"Ultimo:");
                        resourceTable.Add(@"Temp", @"Temp");
                        resourceTable.Add(@"OutTemp", @"OutTemp");
                        resourceTable.Add(@"NetHt", @"NetHt");
                        resourceTable.Add(@"Setup", @"Configuración");
                        resourceTable.Add(@"(flipped)", @"(Invertido)");
                        resourceTable.Add(@"Sync", @"Sinc");
                        resourceTable.Add(@"Async", @"Asinc");
                        resourceTable.Add(@"BP", @"BP");
                        resourceTable.Add(@"Flow", @"Flujo");
                        resourceTable.Add(@"EQ", @"EQ");
                        resourceTable.Add(@"BC", @"BC");
                        resourceTable.Add(@"ID", @"ID");
                        resourceTable.Add(@"Remote", @"Remoto");
                        resourceTable.Add(@"Tractive Effort", @"Esfuerzo tracción");
                        resourceTable.Add(@"Load", @"Cargar");
                        resourceTable.Add(@"ER", @"ER");
                        resourceTable.Add(@"MR", @"MR");
                        resourceTable.Add("Notch\u0004N", @"N");
                        resourceTable.Add("Notch\u0004B", @"B");
                        resourceTable.Add("Notch\u0004Idle", @"Idle");
                        resourceTable.Add(@"TCS", @"TCS");
                        resourceTable.Add(@"OK", @"BIEN");
                        resourceTable.Add(@"NOT OK", @"MAL");
                        resourceTable.Add(@"Driver", @"Conductor");
                        resourceTable.Add(@"Auxiliary power", @"Maquina auxiliar");
                        resourceTable.Add(@"No water scoop on this loco", @"No hay cuchara para agua en esta loco");
                        resourceTable.Add(@"Scoop is broken, can't refill", @"La cuchara está rota, no se puede recargar");
                        resourceTable.Add(@"Scoop is broken by junction track", @"La cuchara está roto por el desvio");
                        resourceTable.Add(@"Scoop is not over trough, can't refill", @"La cuchara no ha bajado, no se puede rellenar");
                        resourceTable.Add(@"Sand supply has been exhausted", @"El suministro de arena se ha agotado");
                        resourceTable.Add(@"Refill: Loco must be moving forward.", @"Recarga: Loco debe estar avanzando.");
                        resourceTable.Add(@"Refill: Loco speed must exceed {0} for water to enter tender.", @"Recarga: la velocidad del loco debe exceder {0} para que el agua entre en el tender.");
                        resourceTable.Add(@"Refill: Water supply now replenished.", @"Recarga: suministro de agua reabastecido.");
                        resourceTable.Add(@"Tender coal supply is empty. Your loco will fail.", @"Suministro de carbón del tender está vacío. Su locomotora fallará.");
                        resourceTable.Add(@"Tender water supply is empty. Your loco will fail.", @"Suministro de agua del tender está vacío. Su locomotora fallará.");
                        resourceTable.Add(@"Fire has dropped too far. Your loco will fail.", @"El fuego ha caído demasiado. Su locomotora fallará.");
                        // This key and the next differ only in "add fuel faster" versus "shovel
                        // faster" but share one Spanish value. Both must exist so either English
                        // wording finds a translation.
                        resourceTable.Add(@"FireMass is getting low. Your fireman will add fuel faster, but don't wear him out.", @"Masa de fuego se está agotando. Su fogonero debe palear más rápido, pero no lo canse.");
                        resourceTable.Add(@"FireMass is getting low. Your fireman will shovel faster, but don't wear him out.", @"Masa de fuego se está agotando. Su fogonero debe palear más rápido, pero no lo canse.");
                        resourceTable.Add(@"FireMass is back within limits. Your fireman will add fuel as normal.", @"La masa de fuego vuelve a estar dentro de los límites. Su fogonero puede palear normal.");
                        resourceTable.Add(@"FireMass is back within limits. Your fireman will shovel as per normal.", @"La masa de fuego está de nuevo dentro de los límites. Su fogonero puede palear normal.");
                        resourceTable.Add(@"Grate limit exceeded - boiler heat rate cannot increase.", @"Limite rejilla excedido - La tasa de calor de la caldera no puede aumentar.");
                        resourceTable.Add(@"Grate limit return to normal.", @"Límite rejilla retorno a la normalidad.");
                        resourceTable.Add(@"Water level dropped too far. Plug has fused and loco has failed.", @"El nivel del agua demasiado bajó. El tapón se ha fundido y locomotora se ha averiado.");
                        resourceTable.Add(@"Boiler overfull and priming.", @"La caldera esta demasiado llena de agua y esta cebada.");
                        resourceTable.Add(@"Boiler no longer priming.", @"La caldera ya no esta cebada.");
                        resourceTable.Add(@"Fixed gear", @"Engranaje fijo");
                        resourceTable.Add(@"Steam usage", @"Uso de vapor");
                        resourceTable.Add(@"Boiler pressure", @"Presión caldera");
                        // "Boiler water glass" and "Boiler water level" both map to Nivel agua
                        // caldera. The duplicate value is allowed.
                        resourceTable.Add(@"Boiler water glass", @"Nivel agua caldera");
                        resourceTable.Add(@"(safe range)", @"(rango seguro)");
                        resourceTable.Add(@"Boiler water level", @"Nivel agua caldera");
                        resourceTable.Add(@"(absolute)", @"(absoluto)");
                        resourceTable.Add(@"Fire mass", @"Masa fuego");
                        resourceTable.Add(@"Fire Heat Loss", @"Pérdida Calor Fuego");
                        resourceTable.Add(@"Fuel levels", @"Nivel combustible");
                        resourceTable.Add(@"oil", @"aceite");
                        resourceTable.Add(@"water", @"agua");
                        resourceTable.Add(@"wood", @"");
                        resourceTable.Add(@"coal", @"carbón");
                        // The short labels from here on are mostly abbreviations. Many map to
                        // identical text, and each still reserves its exact key, including any
                        // trailing colon.
                        resourceTable.Add(@"Key Inputs", @"Llave entrada");
                        resourceTable.Add(@"Locomotive Type:", @"Tipo Locomotora:");
                        resourceTable.Add(@"Input:", @"Entrada:");
                        resourceTable.Add(@"Evap", @"Evap");
                        resourceTable.Add(@"SuperHr", @"SuperHr");
                        resourceTable.Add(@"Boiler", @"Caldera");
                        resourceTable.Add(@"Grate", @"Rejilla");
                        resourceTable.Add(@"FType", @"FTipo");
                        resourceTable.Add(@"FuelCal", @"FuelCal");
                        resourceTable.Add(@"Adj:", @"Adj:");
                        resourceTable.Add(@"CylEff", @"CylEff");
                        resourceTable.Add(@"PortOpen", @"PortOpen");
                        resourceTable.Add(@"Steam Production", @"Producción Vapor");
                        resourceTable.Add(@"Boiler:", @"Caldera:");
                        resourceTable.Add(@"Mass", @"Masa");
                        resourceTable.Add(@"MaxOutp", @"MaxOutp");
                        resourceTable.Add(@"BoilerEff", @"EffCaldera");
                        resourceTable.Add(@"Heat:", @"Calor:");
                        resourceTable.Add(@"In", @"Dentro");
                        resourceTable.Add(@"Out", @"Fuera");
                        resourceTable.Add(@"Rad", @"Rad");
                        resourceTable.Add(@"Stored", @"Almacen");
                        resourceTable.Add(@"Max", @"Max");
                        resourceTable.Add(@"Safety", @"Seguridad");
                        resourceTable.Add(@"Raw", @"Raw");
                        resourceTable.Add(@"Temp:", @"Temp:");
                        resourceTable.Add(@"Flue", @"Chimenea");
                        resourceTable.Add(@"Water", @"Agua");
                        resourceTable.Add(@"MaxSupH", @"MaxSupH");
                        resourceTable.Add(@"CurSupH", @"CurSupH");
                        resourceTable.Add(@"Steam Usage", @"Uso Vapor");
                        resourceTable.Add(@"Usage:", @"Uso:");
                        resourceTable.Add(@"Cyl", @"Cyl");
                        resourceTable.Add(@"Comprsr", @"Comprsr");
                        resourceTable.Add(@"SafetyV", @"SeguridadV");
                        resourceTable.Add(@"CylCock", @"GrifoCil");
                        resourceTable.Add(@"Genertr", @"Genertr");
                        resourceTable.Add(@"OilHeat", @"OilHeat");
                        resourceTable.Add(@"BlowD", @"BlowD");
                        resourceTable.Add(@"Booster", @"Impulsar");
                        resourceTable.Add(@"MaxSafe", @"MaxSafe");
                        resourceTable.Add(@"Stoker", @"Alimentador");
                        resourceTable.Add(@"Ejector", @"Eyector");
                        resourceTable.Add(@"CylValve:", @"ValvulaCil:");
                        resourceTable.Add(@"Travel", @"Desplazamiento");
                        resourceTable.Add(@"Cutoff", @"Limite");
                        resourceTable.Add(@"Lead", @"Avance");
                        resourceTable.Add(@"ExhLap", @"ExhLap");
                        resourceTable.Add(@"StLap", @"StLap");
                        resourceTable.Add(@"AdvAng", @"AdvAng");
                        resourceTable.Add(@"CylEvts:", @"ClyEvts:");
                        resourceTable.Add(@"CylExh", @"CylExh");
                        resourceTable.Add(@"CylComp", @"CylComp");
                        resourceTable.Add(@"CyAdmis", @"CyAdmis");
                        // The colon-suffixed labels here, such as "PressHP:", "PressLP:" and
                        // "Press:", are three different keys. Dropping a colon in either place
                        // breaks the match.
                        resourceTable.Add(@"PressHP:", @"PersHP:");
                        resourceTable.Add(@"Eng", @"Maquina");
                        resourceTable.Add(@"Chest", @"Cofre");
                        resourceTable.Add(@"Initial", @"Inicial");
                        resourceTable.Add(@"Rel", @"Rel");
                        resourceTable.Add(@"Back", @"Negro");
                        resourceTable.Add(@"MEP", @"MEP");
                        resourceTable.Add(@"PressLP:", @"PresLP:");
                        resourceTable.Add(@"Press:", @"Pres:");
                        resourceTable.Add(@"Eng#", @"");
                        resourceTable.Add(@"Status:", @"Estado:");
                        resourceTable.Add(@"Open", @"Abrir");
                        resourceTable.Add(@"Closed", @"Cerrar");
                        resourceTable.Add(@"Plug", @"Tapón");
                        resourceTable.Add(@"Yes", @"Si");
                        resourceTable.Add(@"No", @"No");
                        resourceTable.Add(@"Prime", @"Excelente");
                        resourceTable.Add(@"Comp", @"Comp");
                        resourceTable.Add(@"BoostIdle", @"Impulsar Inac");
                        resourceTable.Add(@"BoostRun", @"Impulsar ejec");
                        resourceTable.Add(@"BoostGear", @"Impulsar engr");
                        resourceTable.Add(@"Boost:", @"Impulsar:");
                        resourceTable.Add(@"GearT", @"Engranaje T");
                        resourceTable.Add(@"GearP", @"Engranaje P");
                        resourceTable.Add(@"IdleT", @"");
                        resourceTable.Add(@"IdleP", @"");
                        resourceTable.Add(@"Speed", @"Velocidad");
                        resourceTable.Add(@"Sound Variables", @"Variables Sonido");
                        resourceTable.Add(@"V1:", @"V1:");
                        resourceTable.Add(@"V2:", @"V2:");
                        resourceTable.Add(@"V3:", @"V3:");
                        resourceTable.Add(@"V1_2:", @"");
                        resourceTable.Add(@"V1_3:", @"");
                        resourceTable.Add(@"V1_4:", @"");
                        resourceTable.Add(@"V2_B:", @"");
                        resourceTable.Add(@"Fireman", @"Fogonero");
                        resourceTable.Add(@"Fire:", @"Fuego:");
                        resourceTable.Add(@"MaxFireR", @"MaxFuegoR");
                        resourceTable.Add(@"FeedRate", @"TasaAlim");
                        resourceTable.Add(@"BurnRate", @"TasaCons");
                        resourceTable.Add(@"Ideal", @"Ideal");
                        resourceTable.Add(@"Actual", @"Actual");
                        resourceTable.Add(@"Combust", @"Combust");
                        resourceTable.Add(@"GrLimit", @"LimitGr");
                        resourceTable.Add(@"MaxBurn", @"MaxBurn");
                        resourceTable.Add(@"Pump:", @"Bomba:");
                        resourceTable.Add(@"Pump1", @"Bomba 1");
                        resourceTable.Add(@"Pump2", @"Bomba 2");
                        resourceTable.Add(@"Injector:", @"Inyector:");
                        resourceTable.Add(@"Inj1", @"Iny1");
                        resourceTable.Add(@"Temp1", @"Temp1");
                        resourceTable.Add(@"Inj2", @"Iny2");
                        resourceTable.Add(@"Temp2", @"Temp2");
                        resourceTable.Add(@"Tender:", @"Tender:");
                        resourceTable.Add(@"Coal", @"Carbón");
                        // The parenthesised letters are part of each key, so Water(C), Water(T)
                        // and Water(A) are three entries. Each is distinct from the plain "Water"
                        // and "water" keys.
                        resourceTable.Add(@"Water(C)", @"Agua(C)");
                        resourceTable.Add(@"Water(T)", @"Agua(T)");
                        resourceTable.Add(@"Water(A)", @"Agua(A)");
                        resourceTable.Add(@"Steam", @"Vapor");
                        resourceTable.Add(@"TotSteam", @"VaporTot");
                        resourceTable.Add(@"Oil", @"Aceite");
                        resourceTable.Add(@"Wood", @"");
                        resourceTable.Add(@"OilOut", @"SalAceite");
                        resourceTable.Add(@"WaterOut", @"SalAgua");
                        resourceTable.Add(@"FireOut", @"SalFuego");
                        resourceTable.Add(@"Boost", @"Levantar");
                        resourceTable.Add(@"FireOn", @"FireOn");
                        resourceTable.Add(@"FireOff", @"FireOff");
                        resourceTable.Add(@"AIOR", @"AIOR");
                        resourceTable.Add(@"WoodOut", @"");
                        resourceTable.Add(@"CoalOut", @"SalCarbón");
                        resourceTable.Add(@"Performance", @"Representación");
                        resourceTable.Add(@"Power:", @"Potencia:");
                        resourceTable.Add(@"MaxInd", @"MaxInd");
                        resourceTable.Add(@"Ind", @"Ind");
                        resourceTable.Add(@"Drawbar", @"Drawbar");
                        resourceTable.Add(@"BlrLmt", @"BlrLmt");
                        resourceTable.Add(@"Force:", @"Fuerza:");
                        resourceTable.Add(@"TheorTE", @"TheorTE");
                        resourceTable.Add(@"StartTE", @"StartTE");
                        resourceTable.Add(@"TE", @"TE");
                        resourceTable.Add(@"Draw", @"Dibujo");
                        resourceTable.Add(@"CritSpeed", @"CritVelocidad");
                        resourceTable.Add(@"SpdLmt", @"SpdLmt");
                        resourceTable.Add(@"Move:", @"Mover:");
                        resourceTable.Add(@"Piston", @"Pistón");
                        resourceTable.Add(@"DrvWhl", @"DrvWhl");
                        resourceTable.Add(@"MF-Gear", @"MF-Gear");
                        resourceTable.Add(@"Max-SpdF", @"Max-SpdF");
                        resourceTable.Add(@"PowerTot:", @"Potencia Tot:");
                        resourceTable.Add(@"AvTE", @"");
                        resourceTable.Add(@"Hammer", @"");
                        resourceTable.Add(@"ForceTot:", @"Fuerza Tot:");
                        resourceTable.Add(@"Slip Monitor", @"Monitor Patinaje");
                        resourceTable.Add(@"MotiveForce", @"Fuerza Motriz");
                        resourceTable.Add(@"Slip:", @"Patinaje:");
                        resourceTable.Add(@"Eng#:", @"");
                        resourceTable.Add(@"AForceN", @"AForceN");
                        resourceTable.Add(@"Tang(t)", @"Tang(t)");
                        resourceTable.Add(@"Static", @"Estatico");
                        resourceTable.Add(@"Coeff", @"Coef");
                        resourceTable.Add(@"Slip", @"Patinaje");
                        resourceTable.Add(@"WheelM", @"RuedaM");
                        resourceTable.Add(@"FoA", @"FoA");
                        resourceTable.Add(@"Sand:", @"Arena:");
                        resourceTable.Add(@"S/Box", @"Caja/A");
                        // "S/Use" and "A/Use" both produce Uso/A. The keys differ, so both Adds
                        // succeed.
                        resourceTable.Add(@"S/Use", @"Uso/A");
                        resourceTable.Add(@"St/Use", @"Uso/St");
                        resourceTable.Add(@"A/Use", @"Uso/A");
                        resourceTable.Add(@"M/Press", @"Pres/M");
                        resourceTable.Add(@"CylE:", @"ClyE:");
                        resourceTable.Add(@"#1", @"");
                        resourceTable.Add(@"#2", @"");
                        resourceTable.Add(@"#3", @"");
                        resourceTable.Add(@"#4", @"");
                        resourceTable.Add(@"Slip Debug", @"Depurar Patinaje");
                        resourceTable.Add(@"Start:", @"Inicio:");
                        resourceTable.Add(@"CyPressL", @"PresCiI");
                        resourceTable.Add(@"CyPressR", @"PresCiD");
                        resourceTable.Add(@"Tang(c)", @"Tang(c)");
                        resourceTable.Add(@"Speed:", @"Velocidad:");
                        resourceTable.Add(@"Wheel:", @"Rueda:");
                        resourceTable.Add(@"TangSp", @"TangSp");
                        resourceTable.Add(@"Ejector / Vacuum Pump", @"Eyector / Bomba Vacio");
                        resourceTable.Add(@"Large:", @"Largo:");
                        resourceTable.Add(@"StCons", @"StCons");
                        resourceTable.Add(@"Rate", @"Tasa");
                        resourceTable.Add(@"Lg Ej", @"Lg Ey");
                        resourceTable.Add(@"Small:", @"Pequeño:");
                        resourceTable.Add(@"Sm Ej", @"Sm Ej");
                        resourceTable.Add(@"Vac:", @"Vac:");
                        resourceTable.Add(@"Pump", @"Bomba");
                        resourceTable.Add(@"Leak:", @"Fuga:");
                        resourceTable.Add(@"Net:", @"Neto:");
                        resourceTable.Add(@"Fill:", @"Llenar:");
                        resourceTable.Add(@"ScDwn", @"ScDwn");
                        resourceTable.Add(@"ScBrk", @"ScBrk");
                        resourceTable.Add(@"Min", @"Min");
                        resourceTable.Add(@"WaVel", @"WaVel");
                        resourceTable.Add(@"Drag", @"Arrastrar");
                        resourceTable.Add(@"WaterU", @"AguaU");
                        resourceTable.Add(@"Input", @"Entrar");
                        resourceTable.Add(@"Total", @"Total");
                        // A full sentence key; its period is part of the match. The near-identical
                        // gear message added earlier with "Throttle must be reduced to Idle" is a
                        // separate entry.
                        resourceTable.Add(@"Gears can't be changed unless throttle is at zero.", @"La marcha no puede cambiarse a menos que el regulador está en cero.");
                        resourceTable.Add(@"AI Fireman has started adding fuel to fire", @"Fogonero IA comenzó a agregar combustible al fuego");
                        resourceTable.Add(@"AI Fireman has stopped adding fuel to fire", @"Fogonero IA ha dejado de agregar combustible al fuego");
                        resourceTable.Add(@"AI Fireman has been reset", @"Fogonero IA ha sido reiniciado");
                        // The HUD context gives Power a third meaning, Motor. The plain and
                        // PowerSupply forms remain unaffected.
                        resourceTable.Add("HUD\u0004Power", @"Motor");
                        resourceTable.Add(@"Starting unload", @"Descarga de partida");
                        resourceTable.Add(@"Incompatible data", @"Datos incompatibles");
                        resourceTable.Add(@"Starting refill", @"Iniciar recarga");
                        resourceTable.Add(@"Preparing for unload", @"Preparación para la descarga");
                        resourceTable.Add(@"Container station busy with preceding mission", @"Estación de contenedores ocupada con misión anterior");
                        resourceTable.Add(@"No containers to load", @"No hay contenedores para cargar");
                        resourceTable.Add(@"Starting load", @"Carga inicial");
                        resourceTable.Add(@"Container station full, can't unload", @"Estación de contenedores llena, no se puede descargar");
                        // The key ends in "Car " with a trailing space, and so does the value. Any
                        // text appended after the looked-up string keeps its separating space in
                        // Spanish too.
                        resourceTable.Add(@"You were travelling too fast for this curve, and have snapped a brake hose on Car ", @"Estaba circulando demasiado rápido para esta curva y ha roto la manguera de freno del vagón ");
                        resourceTable.Add(@"Car {0} has derailed on the curve.", @"El coche {0} se descarriló en la curva.");
                        resourceTable.Add(@"You are travelling too fast for this curve, your freight car {0} may be damaged. The recommended speed for this curve is {1}", @"Estás viajando demasiado rápido para esta curva, tu vagón de carga {0} puede dañarse. La velocidad recomendada para esta curva es {1}");
                        resourceTable.Add(@"You are travelling too fast for this curve, your passengers in car {0} are feeling uncomfortable. The recommended speed for this curve is {1}", @"Estás viajando demasiado rápido para esta curva, tus pasajeros en el coche {0} se sienten incómodos. La velocidad recomendada para esta curva es {1}");
                        resourceTable.Add(@"Speed selector mode changed to", @"El modo selector de velocidad cambió a");
                        // This key and the two that follow end in a space, matched by a trailing
                        // space in each value, so text appended afterwards stays separated.
                        resourceTable.Add(@"Number of axles increased to ", @"El número de ejes aumentó en ");
                        resourceTable.Add(@"Number of axles decreased to ", @"El número de ejes disminuyó en ");
                        resourceTable.Add(@"Selected speed set to ", @"Velocidad seleccionada establecida en ");
                        resourceTable.Add(@"Speed regulator mode changed to {0}", @"El modo del regulador de velocidad cambió a {0}");
                        resourceTable.Add(@"Speed selector mode changed to {0}", @"El modo del selector de velocidad cambió a {0}");
                        // The three selected-speed keys differ only in a unit suffix: " mph", "
                        // km/h" or none. A lookup hits exactly one of them, so every wording needs
                        // its own entry.
                        resourceTable.Add(@"Selected speed changed to {0} mph", @"La velocidad seleccionada cambió a {0} mph");
                        resourceTable.Add(@"Selected speed changed to {0} km/h", @"La velocidad seleccionada cambió a {0} km/h");
                        resourceTable.Add(@"Selected speed changed to {0}", @"La velocidad seleccionada cambió a {0}");
                        // The Door context repeats the Closed, Closing, Opening and Open ids. The
                        // prefix keeps these four apart from the CircuitBreaker,
                        // TractionCutOffRelay and plain keys that use the same words.
                        resourceTable.Add("Door\u0004Closed", @"Cerrar");
                        resourceTable.Add("Door\u0004Closing", @"Cerrando");
                        resourceTable.Add("Door\u0004Opening", @"Apertura");
                        resourceTable.Add("Door\u0004Open", @"Abrir");
                        resourceTable.Add(@"EOT", @"");
                        resourceTable.Add(@"Manual Brake", @"Freno manual");
                        resourceTable.Add(@"V", @"");
                        resourceTable.Add(@"Lead BP", @"BP principal");
                        resourceTable.Add(@"Circuit breaker closing not authorized", @"Cierre disyuntor no autorizado");
                        resourceTable.Add(@"Status", @"Estado");
                        resourceTable.Add(@"RPM", @"RPM");
                        resourceTable.Add(@"Temperature", @"Temperatura");
                        resourceTable.Add(@"Oil Pressure", @"Presión aceite");
                        resourceTable.Add(@" ", @"");
                        resourceTable.Add(@"Diesel Engine has stalled due to underspeed.", @"El motor diésel se ha parado debido a una velocidad insuficiente.");
                        resourceTable.Add(@"Diesel Engine has stalled due to overspeed.", @"El motor diésel se ha parado debido a un exceso de velocidad.");
                        resourceTable.Add(@"Pantograph raised even though this route is not electrified", @"Pantógrafo elevado a pesar de que este recorrido no está electrificado");
                        resourceTable.Add(@"Traction cut-off relay closing not authorized", @"Cierre del disyuntor no autorizado");
                        resourceTable.Add(@"Pantograph selector changed to {0}", @"Selector pantógrafo cambiado a {0}");
                        resourceTable.Add(@"Power selector changed to {0}", @"Selector potencia cambiado a {0}");
                        resourceTable.Add(@"Voltage selector changed to {0}", @"Selector de voltaje cambiado a {0}");
                        // This key and several below end in " : " so that appended text follows
                        // the colon. The spacing is reproduced in each value.
                        resourceTable.Add(@"Held for connecting train : ", @"Detener para la conexión de tren : ");
                        resourceTable.Add(@"Waiting for train to attach : ", @"Esperar tren para acoplar : ");
                        resourceTable.Add(@"Waiting for transfer with train : ", @"A la espera desacople tren : ");
                        resourceTable.Add(@"Waiting for transfer", @"Esperando conexión");
                        resourceTable.Add(@"Passenger detraining completed. Train terminated.", @"Movimiento pasajeros terminado. Tren listo.");
                        resourceTable.Add(@"Waiting for train to arrive : ", @"Esperando la llegada del tren : ");
                        // The leading comma and space belong to the key. Together with ", forward"
                        // on the next line, these are the only keys here that begin with a comma.
                        resourceTable.Add(@", backward", @", retroceder");
                        resourceTable.Add(@", forward", @", avanzar");
                        resourceTable.Add(@"Train is ready to attach to : ", @"El tren está listo para unirse a : ");
                        resourceTable.Add(@"Passenger boarding completed. Early departure allowed.", @"Embarque de pasajeros completado. Salida anticipada permitida.");
                        resourceTable.Add(@"Stop at {0} requested to set down passengers", @"Parada en {0} solicitada para dejar pasajeros");
                        resourceTable.Add(@"Stop at {0} NOT requested to set down passengers", @"Parada en {0} NO solicitada para dejar pasajeros");
                        // The last entry in the fill. Any new entry must be added above the flag
                        // assignment so it is written inside the locked, flag-guarded block.
                        resourceTable.Add(@"Turntable is ready for access - allowed speed set to {0}", @"El puente giratorio está lista para el acceso: la velocidad permitida se establece en {0}");
                        // Placed after every Add. The flag becomes true only once the whole list
                        // has been written without an exception.
                        TableInitialized = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new Hashtable on every call, holding only the plural message keyed by its
        /// singular English id. Because each call returns a fresh object, a caller may modify the
        /// result without affecting Table or later calls. The array here is a separate literal from
        /// the one in ReadResources, so a change to either must be copied to the other by hand.
        /// </summary>
        public static Hashtable GetMsgidPluralTable() {
            Hashtable resourceTable = new Hashtable();
            // Same two elements in the same order as the plural entry in ReadResources. By
            // PluralForms, element 0 serves n = 1 and element 1 serves n = 0, 2 or any other
            // count.
            resourceTable.Add(@"Cannot decouple: train has {0} player, need to completely stop.", new string[] {
                        @"No puede desacoplar: el tren {0} del jugador, tiene que detenerse por completo.",
                        @"No puede desacoplar: los trenes {0} del jugador, tienen que detenerse por completo."});
            // Returns a table that always holds exactly one key, independent of whether
            // ReadResources has run on any instance.
            return resourceTable;
        }
    }
}

/*
 * Supplies Spanish translations for the RunActivity user-interface strings to the GNU.Gettext
 * resource lookup. RunActivity_es fills the inherited Table hashtable on the first ReadResources
 * call. Each English msgid maps either to one Spanish string or, for countable messages, to a
 * two-element array holding the singular and plural forms. PluralForms gives the gettext rule for
 * choosing between those two array slots, and GetMsgidPluralTable builds a separate table that
 * holds only the plural entries. The fill runs once per instance: a flag checked inside a lock
 * keeps concurrent first calls from adding the same keys twice.
 */
using System;
using System.Collections;
using System.Resources;
using GNU.Gettext;

namespace RunActivity
{
	/// <summary>
	/// Spanish resource set that is loaded through GettextResourceSet. Its only state beyond the
	/// base class is the TableInitialized flag, which ReadResources uses so that it fills the
	/// shared Table once.
	/// </summary>
	public class RunActivity_es : GettextResourceSet
	{
		/// <summary>
		/// Starts false, and only ReadResources sets it to true, after every entry has been added.
		/// Once it is true, later ReadResources calls return without touching Table. No code here
		/// ever resets it, so an instance is filled at most once.
		/// </summary>
		bool TableInitialized;

		/// <summary>
		/// Does no work itself. The translations are not loaded here but on the first ReadResources
		/// call.
		/// </summary>
		public RunActivity_es() : base()
		{
		}
		/// <summary>
		/// Gettext Plural-Forms header that declares two forms, matching the two-element string
		/// arrays stored for countable messages. The expression (n != 1) evaluates to 0 or 1, and
		/// that value is the index into the array. Every plural array in this class therefore has
		/// the singular at index 0 and the plural at index 1.
		/// </summary>
		public override string PluralForms
		{
			get
			{
				// Worked cases: n = 1 gives 1 != 1, which is false, so index 0 is chosen and "{0}
				// minute" becomes "{0} minuto". n = 0 and n = 5 both give true, so index 1 is
				// chosen and the text is "{0} minutos". In Spanish, zero therefore takes the
				// plural form.
				return "nplurals=2; plural=(n != 1);";
			}
		}

		/// <summary>
		/// Populates the inherited Table with every msgid/translation pair, using double-checked
		/// locking on TableInitialized. The first caller takes the lock, adds all entries in one
		/// pass and then sets the flag. Any caller that arrives while the lock is held waits, then
		/// sees the flag and returns without adding anything. Because Hashtable.Add throws
		/// ArgumentException when a key is already present, each key written below has to appear
		/// exactly once.
		/// </summary>
		protected override void ReadResources()
		{
			// Fast path: after the first fill, calls return here without taking the lock.
			if (!TableInitialized)
			{
				// Locks on the instance itself. Two threads that both passed the unlocked check
				// therefore fill the table one after the other, not at the same time.
				lock (this)
				{
					// Re-checks the flag under the lock. A thread that waited on the lock while
					// another thread finished the fill stops here, instead of calling Add again on
					// keys that are already present, which would throw.
					if (!TableInitialized)
					{
						// The base class may have created Table already. In that case the entries
						// below are added into that existing table instead of a new one, so its
						// existing keys must not collide with the keys used here.
						if (Table == null)
							Table = new Hashtable();
						// Local alias for the same Hashtable object. Adds through table go
						// straight into Table.
						Hashtable table = Table;
						
						// Plain entries map an English msgid to a single Spanish string. Keys are
						// compared case-sensitively and exactly, including spaces and punctuation.
						// A lookup therefore has to pass the same English text, or it finds no
						// entry.
						table.Add("Free", "Libre");
						table.Add("Outside Front", "Exterior Delante");
						table.Add("Outside Rear", "Exterior Detras");
						table.Add("Brakeman", "Guardafrenos");
						table.Add("Passenger", "Pasajero");
						table.Add("3D Cab", "Cabina 3D");
						table.Add("Head out", "Cabeza fuera");
						table.Add("Cab", "Cabina");
						table.Add("Trackside", "Desde la Vía");
						
						// Countable messages store a string[] instead of a string. Slot 0 is used
						// when PluralForms yields 0 (n = 1) and slot 1 otherwise, so a count of 3
						// textures selects "{0:F0} texturas". The {0:F0} item is a .NET composite
						// format placeholder that formats the number with no decimals, and both
						// slots keep it so the same argument fills either form.
						table.Add("{0:F0} texture", new string[] {"{0:F0} textura", "{0:F0} texturas"});
						table.Add("{0:F0} material", new string[] {"{0:F0} material", "{0:F0} materiales"});
						table.Add("{0:F0} shape", new string[] {"{0:F0} modelo 3d", "{0:F0} modelos 3d"});
						table.Add("{0:F0} tile", new string[] {"{0:F0} baldosa", "{0:F0} baldosas"});
						
						table.Add("Cab view not available", "Vista cabina no disponible");
						table.Add("In MP, use Alt-F4 to quit directly", "En MJ, use Alt-F4 para salir directamente");
						table.Add("Automatic platform and siding labels visible.", "Visión nombre andenes y apartaderos automático.");
						table.Add("Platform and siding labels visible.", "Nombre andenes y apartaderos visibles.");
						table.Add("Platform labels visible.", "Nombre andenes visibles.");
						table.Add("Siding labels visible.", "Nombre apartaderos visibles.");
						table.Add("Platform and siding labels hidden.", "Nombre andenes y apartaderos ocultos.");
						table.Add("Train labels visible.", "Etiquetas composiciones visibles.");
						table.Add("Car labels visible.", "Etiqueta vagones visibles.");
						table.Add("Train and car labels hidden.", "Etiquetas composiciones ocultas.");
						table.Add("This car doesn't have a 2D cab", "Esta loco no tiene cabina 2D");
						table.Add("This car doesn't have a 3D cab", "Esta loco no tiene cabina 3D");
						table.Add("messages suppressed", "mensajes suprimidos");
						table.Add("All messages visible", "Todos los mensajes visibles");
						table.Add("Switched to player control", "Cambio a control jugador");
						table.Add("You can't switch from manual to autopilot mode", "No se puede cambiar de modo manual a piloto automático");
						table.Add("Switched to autopilot", "Cambiar a piloto automático");
						table.Add("Game saved", "Juego guardado");
						// The Spanish text keeps the {0} placeholder, so a caller that formats the
						// result with the same argument fills it in whichever language is active.
						table.Add("Allowed speed raised to {0}", "Velocidad permitida sobrepasada en {0}");
						table.Add("Vibrating at level {0}", "Nivel vibración {0}");
						table.Add("Keyboard map list saved to '{0}'.", "Lista mapa teclado guardada en '{0}'.");
						table.Add("Keyboard map image saved to '{0}'.", "Imagen mapa teclado guardada en '{0}'.");

						// The English key has only one form, while the array gives separate
						// singular and plural sentences. The count in {0} decides which sentence
						// is shown: one stored viewpoint uses slot 0 and two or more use slot 1.
						table.Add("{0} viewpoint stored. Use Shift+8 to restore viewpoints.", new string[] {"{0} punto de vista almacenado. Utilice Mayus 8 para restaurar punto de vista.", "{0} puntos de vista almacenados. Utilice Mayús 8 para restaurar puntos de vista."});
						
						// These two keys differ only in which weather type is named first. They
						// are separate Hashtable keys, and each gets its own translation.
						table.Add("Restoring wrong weather type : trying to restore dynamic weather but save contains user controlled weather", "Restauración del clima inapropiado: intentar restaurar el clima dinámico pero contiene guardar el clima controlado por el usuario");
						table.Add("Restoring wrong weather type : trying to restore user controlled weather but save contains dynamic weather", "Restauración de tiempo inapropiado: intentar restaurar el clima controlado por el usuario, pero contiene guardar tiempo dinámico");
						table.Add("Increased daylight offset to {0} h", "Aumento de la compensación de luz natural a {0} h");
						table.Add("Decreased daylight offset to {0} h", "Se redujo la compensación de luz natural a {0} h");

						table.Add("Clear All", "Eliminar Todo");
						table.Add("Reply Selected", "Responder Seleccionado");
						table.Add("Compose MSG", "Escribir MSG");
						table.Add("MessageViewer", "Visor Mensaje");
						// Symbols such as "-", "0" and ">" map to themselves. A lookup for them
						// finds an entry that returns the same text.
						table.Add("-", "-");
						table.Add("0", "0");
						table.Add("Active sounds", "Activar sonido");
						table.Add("Inactive sounds", "Desactivar sonido");
						table.Add("Sound cache", "Caché sonido");
						table.Add("Selected sound", "Seleccionar sonido");
						table.Add("3D", "3D");
						table.Add("Speed", "Velocidad");
						table.Add("Variable 2", "Variable 2");
						table.Add("Variable 3", "Variable 3");
						table.Add("Variable 1", "Variable 1");
						table.Add("Distance", "Distancia");
						table.Add("Volume", "Volumen");
						table.Add("WavCache", "Cache Wav");
						table.Add("AL Sources", "Fuentes AL");
						table.Add("Sound Debug", "Depuración Sonido");
						table.Add("Message the selected player", "Envíe un mensaje al jugador seleccionado");
						table.Add("Reply to the selected player", "Responder al jugador seleccionado");
						table.Add("Player", "Jugador");
						table.Add("Make this player an assistant", "Haz de este jugador un asistente");
						table.Add("Jump to this player in game", "Saltar a este jugador en el juego");
						table.Add("Follow on the map", "Seguir en el mapa");
						table.Add("Kick from multiplayer session", "Expulsar de la sesión multijugador");

						table.Add("Set switch to...", "Colocar el desvío en...");
						table.Add("Main route", "Ruta directa");
						table.Add("Side route", "Ruta desviada");

						table.Add("Set signal aspect to...", "Establecer la señal en...");
						table.Add("System controlled", "Sistema controlado");
						table.Add("Stop", "Detener");
						table.Add("Approach", "Precaución");
						table.Add("Proceed", "Proceder");

						table.Add("Jump to this train in game", "Salta a este tren en el juego");
						table.Add("Follow this train on the map", "Sigue este tren en el mapa");

						table.Add("You", "Usted");
						table.Add("Helper", "Ayudante");
						table.Add("Disconnected", "Desconectado");

						table.Add("Switching Request Sent to the Server", "Solicitud de desvió envíada al Servidor");
						table.Add("Demote this player", "Degradar a este jugador");
						table.Add("Learn more", "Más información");
						table.Add("You are the dispatcher in this multiplayer session", "Eres el CTC en esta sesión multijugador");
						table.Add("Message all players", "Mensaje a todos los jugadores");
						// Another identity mapping. The key is a single character, and any lookup
						// must match it exactly.
						table.Add(">", ">");

						table.Add("Messages:", "Mensajes:");
						table.Add("Simulation time", "Tiempo simulación");
						table.Add("Map customization", "Personalizar mapas");
						table.Add("All trains", "Todos los trenes");
						table.Add("Only active trains", "Sólo trenes activos");
						table.Add("Train state", "Tren estático");
						table.Add("Train labels", "Nom. tren");
						table.Add("Signal state", "Estado señal");
						table.Add("Signals", "Señales");
						table.Add("Switches", "Desvíos");
						table.Add("Siding labels", "Nom. apartaderos");
						table.Add("Platform labels", "Nom. andenes");
						table.Add("Platforms", "Andenes");
						table.Add("Map features", "Características del mapa");
						table.Add("Rotate between themes", "Rotar entre temas");
						table.Add("Show simulation time", "Mostrar tiempo de simulación");
						table.Add("Use anti-aliasing", "Usa anti-aliasing");
						table.Add("Multiplayer settings", "Configuración multijugador");
						// The key holds a doubled ampersand, but the Spanish value does not. Only
						// the key has to match what the caller passes; the value is returned as
						// written.
						table.Add("Penalty for speeding && SPAD", "Sanción por velocidad o SPAD");
						table.Add("Prefer green signals", "Preferir señales verdes");
						table.Add("Allow new players to join", "Permitir nuevos jugadores");
						table.Add("Map settings and controls", "Config. y controles del mapa");
						table.Add("Follow my train on the map", "Siguir mi tren en el mapa");
						table.Add("Jump to my train on the map", "Saltar a mi tren en el mapa");
						table.Add("Jump to my train in game", "Saltar a mi tren en el juego");
						table.Add("Map resolution (m):", "Zoom mapa (m):");
						table.Add("Allow throwing switches", "Permitir accionar desvíos");
						table.Add("Allow changing signals", "Permitir cambiar señales");
						table.Add("Draw next path section", "Dibujar itinerario");
						table.Add("Players", "Jugadores");
						table.Add("Allow call on", "Permitir llamada");
						table.Add("Map window", "Ventana Mapa");
						table.Add("Activity Events", "Eventos Actividad");
						table.Add("without success", "sin éxito");
						table.Add("Resume", "Continuar");
						table.Add("Pause", "Pausa");
						table.Add("Resume and close box", "Continuar y cerrar caja");
						table.Add("Close box", "Cerrar caja");
						table.Add("Quit activity", "Salir actividad");
						table.Add("Status: Activity paused", "Estado: Actividad pausada");
						table.Add("Status: Activity resumed", "Estado: Actividad reanudada");
						table.Add("End Activity", "Fin Actividad");
						table.Add("Status: Activity running", "Estado: Actividad ejecutandose");
						// The "\n" escape is a line break in both strings, so the translated
						// message also spans two lines, with the {0} placeholder on the first.
						table.Add("This activity has ended {0}.\nFor a detailed evaluation, see the Help Window (F1).", "Esta actividad ha terminado {0}.\nPara una evaluación detallada, consulte la Ventana Ayuda (F1).");
						table.Add("Event: {0}", "Evento: {0}");
						table.Add("Train: {0}", "Tren: {0}");
						
						table.Add("Car Operation Menu", "Menu Operaciones Vagón");
						table.Add("Car ID", "ID Vagón");
						table.Add("Unset Handbrake", "Freno mano desactivado");
						table.Add("Set Handbrake", "Activar freno mano");
						table.Add("Power Off", "Potencia desconectada");
						table.Add("Power On", "Potencia conectada");
						table.Add("Disconnect MU Connection", "Desconectar la conexión MU");
						table.Add("Connect MU Connection", "Conecte la conexión MU");
						table.Add("Battery Switch Off", "Interruptor batería desconectado");
						table.Add("Battery Switch On", "Interruptor batería conectado");
						table.Add("Disonnect Electric Train Supply", "Desconectar suministro tren eléctrico");
						table.Add("Connect Electric Train Supply", "Conectar suministro tren eléctrico");
						table.Add("Disconnect Front Brake Hose", "Desconectar manguera freno delantero");
						table.Add("Connect Front Brake Hose", "Conectar manguera freno delantero");
						table.Add("Disconnect Rear Brake Hose", "Desconectar manguera freno trasero");
						table.Add("Connect Rear Brake Hose", "Conecte manguera freno trasero");
						table.Add("Close Front Angle Cock", "Cerrar llave paso frontal");
						table.Add("Open Front Angle Cock", "Abrir llave paso frontal");
						table.Add("Close Rear Angle Cock", "Cerrar llave paso trasero");
						table.Add("Open Rear Angle Cock", "Abrir llave paso trasero");
						table.Add("Close Bleed Off Valve", "Cerrar la válvula de purga");
						table.Add("Open Bleed Off Valve", "Abrir la válvula de purga");
						table.Add("Close window", "Cerrar Ventana");
						table.Add("Handbrake set", "Aplicar freno mano");
						table.Add("Handbrake off", "Quitar freno mano");
						table.Add("Power OFF command sent", "Enviar comando apagar unidad");
						table.Add("Power ON command sent", "Enviar comando encender unidad");
						table.Add("No power command for this type of car!", "¡Sin comando energia para este tipo de vagón!");
						table.Add("MU signal connected", "MU señal conectada");
						table.Add("MU signal disconnected", "MU señal desconectada");
						table.Add("No MU command for this type of car!", "¡Sin comando MU para este tipo de vagón!");
						table.Add("Switch off battery command sent", "Enviado comando apagado batería");
						table.Add("Switch on battery command sent", "Enviado comando encendido batería");
						table.Add("Front ETS cable connected", "Cable ETS frontal conectado");
						table.Add("Front ETS cable disconnected", "Cable ETS frontal desconectado");
						table.Add("This car doesn't have an ETS system", "Este coche no tiene sistema ETS");
						table.Add("Front brake hose connected", "Manguera freno delantera conectada");
						table.Add("Front brake hose disconnected", "Manguera freno delantera desconectada");
						table.Add("Rear brake hose connected", "Manguera freno trasero conectada");
						table.Add("Rear brake hose disconnected", "Manguera freno trasero desconectada");
						table.Add("Front angle cock opened", "Llave freno delantera abierta");
						table.Add("Front angle cock closed", "Llave freno delantera cerrada");
						table.Add("Rear angle cock opened", "Llave freno trasera abierta");
						table.Add("Rear angle cock closed", "Llave freno trasera cerrada");
						table.Add("Bleed off valve opened", "Valvula purga abierta");
						table.Add("Bleed off valve closed", "Valvula purga cerrada");
						table.Add("Compass", "Brújula");
						table.Add("Lat:", "Lat:");
						table.Add("Lon:", "Lon:");
						
						table.Add("Compose Message (e.g.   receiver1, receiver2: message body)", "Componer Mensaje (p.e.   receiver1, receiver2: cuerpo mensaje)");
						
						table.Add("EOT List", "Lista EOT");
						
						table.Add("Filename", "Nombre archivo");
						
						table.Add("Folder Name", "Nombre de la carpeta");
						
						table.Add("Can't attach EOT if player train not stopped", "No se puede conectar EOT si el tren del jugador no se detiene");
						table.Add("Player train already has a mounted EOT", "El tren de jugadores ya tiene un EOT conectado");
						table.Add("Can't mount an EOT if another one is mounted", "No se puede conectar un EOT si hay otro conectado");
						
						table.Add("Help", "Ayuda");
						table.Add("Key Commands", "Teclas comandos");
						table.Add("Briefing", "Instrucciones");
						table.Add("Timetable", "Timetable");
						table.Add("Station", "Estación");
						table.Add("Arrive", "Llegada");
						table.Add("Actual", "Actual");
						table.Add("Depart", "Salida");
						table.Add("(missed)", "(perdido)");
						
						table.Add("Work Orders", "Orden de Trabajo");
						// A plural entry with no placeholder in either form. The count that
						// selects "Tarea" or "Tareas" is supplied by the lookup call, not written
						// into the returned text.
						table.Add("Task", new string[] {"Tarea", "Tareas"});
						table.Add("Car(s)", "Vagón(es)");
						table.Add("Location", "Ubicación");
						table.Add("Status", "Estados");
						table.Add("Assemble Train", "Acople el tren");
						table.Add("At Location", "En Ubicación");
						table.Add("Drop Off", "Disminuir");
						table.Add("Pick Up", "Recoger");
						table.Add("Done", "Nada");
						
						table.Add("Evaluation", "Evaluación");
						table.Add("This Activity has ended.", "Esta actividad ha terminado.");
						table.Add("Timetable:", "Horarios:");
						table.Add("- Station stops: ", "- Parada estaciones: ");
						table.Add("- Remaining station stops: ", "- Restantes estaciones con parada: ");
						table.Add("- Missed station stops: ", "- Parada estaciones olvidada: ");
						table.Add(" ", " ");
						table.Add("Work orders:", "Orden de trabajo:");
						table.Add("Assemble Train At Location", "Montar el tren en la ubicación");
						table.Add("- Tasks: ", "- Tareas: ");
						table.Add("- Accomplished: ", "- Cumplidas: ");
						table.Add("- Coupling speed limits: ", "- Límites velocidad acoplamiento: ");
						
						table.Add("Procedures", "Procedimientos");
						
						table.Add("Train Info", "Info.Tren");
						table.Add("created from", "creado a partir de");
						table.Add("Name:", "Nombre:");
						table.Add("A report file was created:", "Se creó un archivo de informe:");
						table.Add("Diesel.", "Diésel.");
						table.Add("Steam.", "Vapor.");
						table.Add("Electric.", "Electrico.");
						table.Add("- ", "- ");
						table.Add("= ", "= ");
						table.Add(" = ", " = ");
						table.Add("Number of Engines:", "Número de Motores:");
						table.Add("Number of Cars:", "Número de Coches:");
						table.Add("Number of Axles:", "Número de Ejes:");
						table.Add("Total Weight:", "Peso Total:");
						table.Add("Total Length:", "Longitud Total");
						table.Add("Maximum Speed:", "Velocidad Max:");
						table.Add("Max Power:", "Potencia Maxima:");
						table.Add("Max Tractive Effort:", "Max Esfuerzo Tracción:");
						table.Add("Max Continuous Tractive Effort:", "Max Esfuerzo Tracción Continuo:");
						table.Add("Max Dynamic Brake Force:", "Max Fuerza Freno Dinámico:");
						table.Add("Horespower per Ton:", "Potencia por tonelada:");
						table.Add("Tons per Operative Brake:", "Toneladas por Freno Operativo:");
						table.Add("Tons per EPA:", "Toneladas por EPA:");
						table.Add("Tons per EDBA:", "Toneladas por EDBA:");
						table.Add("Lowest Coupler Strength:", "Fuerza de acoplamiento más baja:");
						table.Add("Lowest Derail Force:", "Fuerza de descarrilamiento mínima:");
						table.Add("Car Weight (front on left):", "Peso del coche (delante a la izquierda):");
						
						// Plural entry whose forms differ only in the final noun. A delay of 1
						// selects "Retraso actual {0} minuto", and a delay of 0 or 2 selects the
						// "minutos" form.
						table.Add("Current Delay: {0} minute", new string[] {"Retraso actual {0} minuto", "Retraso actual {0} minutos"});
						table.Add("Task accomplished", new string[] {"Tarea cumplida", "Tareas cumplidas"});
						table.Add("{0} minute", new string[] {"{0} minuto", "{0} minutos"});
						
						table.Add("Throttle", "Regulador");
						table.Add("Power In/Out", "Potencia Encendido/Apagado");
						table.Add("Motive force", "Fuerza motriz");
						table.Add("Num of substeps", "Num de pasos secundarios");
						table.Add("Memory", "Memoria");
						table.Add("GCs", "GCs");
						table.Add("Frame time", "Marco de tiempo");
						table.Add("Render process", "Renderización");
						table.Add("Updater process", "Actualización");
						table.Add("Loader process", "Proceso carga");
						table.Add("Sound process", "Proceso sonido");
						table.Add("Version", "Versión");
						table.Add("Time", "Hora");
						table.Add("Replay", "Repetición");
						table.Add("Gradient", "Pendiente");
						table.Add("Direction", "Dirección");
						table.Add("Regulator", "Regulador");
						table.Add("Train brake", "Freno tren");
						table.Add("Retainers", "Retenedores");
						table.Add("Engine brake", "Freno maquina");
						table.Add("Brakemen brake", "Freno manual");
						table.Add("Dynamic brake", "Freno dinamico");
						table.Add("Cruise control status", "Estado control de crucero");
						table.Add("Speed target", "Velocidad objetivo");
						table.Add("Max acceleration", "Aceleración Max");
						table.Add("Multiple Units", "Unidades Múltiples");
						table.Add("FPS", "FPS");
						table.Add("Autopilot", "Auto piloto");
						table.Add("Wheel slip", "Patinaje rueda");
						table.Add("Wheel slip warning", "Peligro, patinaje rueda");
						table.Add("Wheel skid", "Rueda patina");
						table.Add("Sander blocked", "Arenero bloqueado");
						table.Add("Sander on", "Arenero activo");
						table.Add("Left", "Izquierda");
						table.Add("Right", "Derecha");
						table.Add("Doors open", "Abrir puertas");
						table.Add("MultiPlayerStatus: ", "EstadoMultiJugador: ");
						table.Add("Dispatcher", "Control CTC");
						table.Add("Client", "Cliente");
						table.Add("CONSIST INFORMATION", "INFORMACIÓN COMPOSICIÓN");
						table.Add("Tilted", "Pendular");
						table.Add("Type", "Tipo");
						table.Add("Length", "Longitud");
						table.Add("Weight", "Peso");
						table.Add("Tonnage", "Tonelaje");
						table.Add("Control Mode", "Modo control");
						table.Add("Out of Control", "Fuera de control");
						table.Add("Cab Aspect", "Aspecto Cab");
						// "No" maps to an identical Spanish word, but it still needs its own entry
						// so that the lookup finds a value for this key.
						table.Add("Yes", "Si");
						table.Add("No", "No");
						table.Add("Freight", "Mercante");
						table.Add("Pass", "Pasaje");
						table.Add("Car", "Vagón");
						table.Add("Flipped", "Inverso");
						table.Add("Drv/Cabs", "Drv/Cabs");
						table.Add("Wheels", "Ruedas");
						table.Add("Temp", "Temp");
						table.Add("LOCOMOTIVE INFORMATION", "INFORMACIÓN LOCOMOTORA");
						table.Add("off", "apagado");
						table.Add("PlayerLoco", "Loco Jugador");
						table.Add("Loco", "Loco");
						table.Add("MU'd", "MU'd");
						table.Add("Power", "Potencia");
						table.Add("Force", "Fuerza");
						table.Add("DISTRIBUTED POWER INFORMATION", "INFORMACIÓN POTENCIA DISTRIBUIDA");
						table.Add("POWER SUPPLY INFORMATION", "INFORMACIÓN SUMINISTRO ENERGÍA");
						table.Add("Wagon", "Vagón");
						// Several abbreviations and labels map to an empty string. The value
						// stored is exactly "", and what the caller shows for it depends on how
						// the lookup treats that value.
						table.Add("MainPS", "");
						table.Add("AuxPS", "");
						table.Add("Battery", "Batería");
						table.Add("LowVoltPS", "");
						table.Add("CabPS", "");
						table.Add("ETS", "");
						table.Add("ETSCable", "");
						table.Add("connected", "conectado");
						table.Add("disconnected", "desconectado");
						table.Add("BRAKE INFORMATION", "INFORMACIÓN FRENOS");
						table.Add("Exhauster", "Agotado");
						table.Add("on", "conectado");
						table.Add("Large Ejector", "Eyector Largo");
						table.Add("Small Ejector", "Eyector corto");
						table.Add("Pressure", "Presión");
						table.Add("Vacuum Pump", "Bomba de vacío");
						table.Add("Brake Sys Vol", "Vol Sis Freno");
						table.Add("Train Pipe", "Tubo Tren");
						table.Add("Brake Cyl", "Cil Freno");
						table.Add("Air Vol", "Vol Aire");
						table.Add("No compressor or reservoir fitted", "Sin compresor ni depósito instalado");
						table.Add("Main reservoir", "Depósito principal");
						table.Add("Compressor", "Compresor");
						table.Add("Flow", "Flujo");
						table.Add("BrkCyl", "CilFre");
						table.Add("BrkPipe", "TubFre");
						table.Add("Handbrk", "FreMano");
						table.Add("Conn", "Conex");
						table.Add("AnglCock", "GrifoTF");
						table.Add("VacRes", "VacRes");
						table.Add("Brk", "Frn");
						table.Add("SrvPipe", "");
						table.Add("AuxRes", "DepAux");
						table.Add("ErgRes", "DepEmr");
						table.Add("StrPipe", "");
						table.Add("CtrlRes", "");
						table.Add("SuppRes", "");
						table.Add("RetValve", "ValReten");
						table.Add("TripleValve", "ValvulaTriple");
						table.Add("BleedOff", "Sangrado");
						table.Add("MRPipe", "MRTubo");
						table.Add("FORCE INFORMATION", "INFORMACIÓN FUERZA");
						table.Add("(Advanced adhesion model)", "(Modelo avanzado aderencia)");
						table.Add("Wheel slip (Thres)", "Patinaje ruedas (Umbral)");
						table.Add("Conditions", "Condiciones");
						table.Add("Axle drive force", "Resistencia eje");
						table.Add("Axle brake force", "Resistencia freno");
						table.Add("Number of substeps", "Número subpasos");
						table.Add("Wheel Adh. (Max)", "Adh rueda (Max)");
						table.Add("Axle out force", "Fuerza en eje");
						table.Add("Comp Axle out force", "Fuerza de salida del eje");
						table.Add("Wheel speed (Slip)", "Velocidad rueda (patinaje)");
						table.Add("Wheel ang. pos.", "Ang. Pos. Rueda");
						table.Add("Loco Adhesion", "Adherencia locomotora");
						table.Add("Wagon Adhesion", "Adherencia Vagón");
						table.Add("(Simple adhesion model)", "(Modelo simple adherencia)");
						table.Add("Wind", "Viento");
						table.Add("Train", "Tren");
						table.Add("Result", "Resultado");
						table.Add("Total", "Total");
						table.Add("Motive", "Motriz");
						table.Add("Brake", "Freno");
						table.Add("Friction", "Fricción");
						table.Add("Gravity", "Gravedad");
						table.Add("Curve", "Curva");
						table.Add("Tunnel", "Tunel");
						table.Add("Coupler", "Enganche");
						table.Add("Slack", "Holgura");
						table.Add("Mass", "Masa");
						table.Add("Superelev", "Peralte");
						table.Add("Brk Frict.", "Brk Fricc.");
						table.Add("Brk Slide", "Brk Patin");
						table.Add("Bear Temp", "Temp rodamiento");
						table.Add("DerailCoeff", "CoefDescar");
						
						// The key ends with a space after the colon, and the value keeps a
						// trailing space too, so text appended after it stays separated.
						table.Add("DISPATCHER INFORMATION : active trains : ", "INFORMACIÓN CTC: Trenes activos: ");
						table.Add("Travelled", "Desplazado");
						table.Add("Max", "Max");
						table.Add("AI mode", "Modo IA");
						table.Add("AI data", "Datos IA");
						table.Add("Mode", "Modo");
						table.Add("Auth", "F. Aut");
						table.Add("Signal", "Señal");
						table.Add("Consist", "Composición");
						table.Add("Path", "Itinerario");
						
						table.Add("WEATHER INFORMATION", "INFORMACIÓN METEOROLÓGICA");
						table.Add("Visibility", "Visibilidad");
						table.Add("Cloud cover", "Nublado");
						table.Add("Intensity", "Intensidad");
						table.Add("Liquidity", "Fluidez");
						table.Add("Amb Temp", "Temp Amb");
						
						table.Add("DEBUG INFORMATION", "INFORMACIÓN DEPURACIÓN");
						table.Add("Logging enabled", "Registro activado");
						table.Add("Build", "Edición");
						table.Add("CPU", "CPU");
						table.Add("GPU", "GPU");
						table.Add("CPU Memory", "Memoria CPU");
						table.Add("GPU Memory", "Memoria GPU");
						table.Add("Adapter", "Grafica");
						table.Add("Shadow maps", "Mapa de sombras");
						table.Add("Shadow primitives", "Sombras primitivas");
						table.Add("Render primitives", "Render primitivos");
						table.Add("wait", "espera");
						
						table.Add("Total process", "Total procesos");
						table.Add("Camera", "Camara");
						
						// Format-only keys are stored with an identical format string as the
						// value. This keeps the placeholder indices and format specifiers
						// unchanged for the caller's string.Format-style arguments.
						table.Add("{0:N0} m", "{0:N0} m");
						table.Add("{0:F0} %", "{0:F0} %");
						table.Add("{0:F4} p/s/m^2", "{0:F4} p/s/m^2");
						// The key has four placeholders, but the stored value is empty and
						// contains none of them.
						table.Add("{0:F0} ° / {1:F1} m/s ({2:F0} ° / {3:F1} m/s gusts)", "");
						table.Add("{0:F0}% ({1})", "{0:F0}% ({1})");
						// Only the descriptive words are translated. All five placeholders {0} to
						// {4} and their F0/F1 specifiers appear in the value in the same
						// positions.
						table.Add("{0:F0} FPS (50th/95th/99th percentiles {1:F1} / {2:F1} / {3:F1} ms, DirectX feature level >= {4})", "{0:F0} FPS (50th/95th/99th percentiles {1:F1} / {2:F1} / {3:F1} ms, Nivel función DirectX >= {4})");
						// The placeholders appear out of numeric order ({3} to {7} first, then {0}
						// to {2}). Composite formatting fills items by index, not by position, so
						// the value can keep this layout as long as each index refers to the same
						// argument.
						table.Add("{3}, {4}, {5}, {6} ({7:F0} kB/frame allocated, {0:F0}/{1:F0}/{2:F0} GCs)", "{3}, {4}, {5}, {6} ({7:F0} kB/cuadro asignado, {0:F0}/{1:F0}/{2:F0} GCs)");
						table.Add("{0:F0} MB private, {1:F0} MB working set, {2:F0} MB private working set, {3:F0} MB managed, {4:F0} MB virtual", "{0:F0} MB privado, {1:F0} MB conjunto trabajo, {2:F0} MB conjunto trabajo privado, {3:F0} MB administrado, {4:F0} MB virtual");
						table.Add("{0:F0} MB committed, {1:F0} MB dedicated, {2:F0} MB shared", "{0:F0} MB comprometido, {1:F0} MB dedicado, {2:F0} MB compartido");
						// The value writes "Mb" where the key has "MB". Both placeholders and the
						// F0 specifier of {1} are kept.
						table.Add("{0} ({1:F0} MB)", "{0} ({1:F0} Mb)");
						table.Add("{0}/{1}", "{0}/{1}");
						// The same placeholder {0} is used twice. One argument, for example 1024,
						// fills both positions and produces "(1024x1024)".
						table.Add("({0}x{0})", "({0}x{0})");
						table.Add("{0:F0}", "{0:F0}");
						table.Add("{0:F0}% ({1:F0}% {2})", "{0:F0}% ({1:F0}% {2})");
						// Plural entry for a processor count: 1 selects "{0} procesador lógico",
						// and 8 selects "{0} procesadores lógicos".
						table.Add("{0} logical processor", new string[] {"{0} procesador lógico", "{0} procesadores lógicos"});
						table.Add("Cab\u0004R", "R");
						table.Add("Cab\u0004F", "F");
						table.Add("Cab\u0004D", "D");
						// The same msgid "Reverser" appears under two contexts, Steam and
						// NonSteam. Each forms its own key, so both can exist in the table, here
						// with the same translation.
						table.Add("Steam\u0004Reverser", "Inversor");
						table.Add("NonSteam\u0004Reverser", "Inversor");
						table.Add("Pantograph\u0004Panto", "Pantografo");
						table.Add("Engine\u0004Eng", "Motor");
						table.Add("CircuitBreaker\u0004CB", "");
						table.Add("TractionCutOffRelay\u0004TCOR", "");
						
						table.Add("MultiPlayer Info", "Info MultiJugador");
						table.Add("Connection to the server is lost, will play as single mode", "La conexión con el servidor se perdió, jugará en modo individual");
						table.Add("Next Station", "Proxima Estación");
						table.Add("Waiting for train to attach", "Esperando al tren para acoplar");
						table.Add("Waiting for train to attach : ", "Esperando al tren para acoplar : ");
						table.Add("Waiting for transfer", "Esperando para hacer conexión");
						table.Add("Train inactive.", "Tren inactivo.");
						table.Add("Train static.", "Tren estatico.");
						table.Add("Train not active.", ".Tren sin actividad.");
						table.Add(" Activated by other train.", " Activado por otro tren.");
						table.Add(" Activation time : ", " Tiempo de activación : ");
						table.Add("Train has terminated.", "El tren ha finalizado.");
						table.Add("skipped", "saltar");
						table.Add("passing", "paso");
						table.Add("No more stations.", "No hay mas estaciones.");
						table.Add("Transfer units at next station with train ", "Acoplar unidades en la próxima estación con el tren ");
						table.Add("Transfer units with train ", "Acoplar unidades al tren ");
						table.Add("Train is to attach to : ", "El tren se une a : ");
						table.Add(" ; other train not yet ready", " ; el otro tren aún no está listo");
						table.Add("Train is to pickup train at end of path", "El tren es el tren a acoplar al final del itinerario");
						table.Add("Pick up train ahead", "Acoplar el tren por delante");
						table.Add("Transfer units with train ahead", "Transferir unidades al tren por delante");
						table.Add("Request stop : stop required to set down and pick up", "Solicitar parada : parada necesaria para depositar y recoger");
						table.Add("Request stop : stop required to pick up", "Solicitar parada : parada necesaria para recoger");
						table.Add("Request stop : stop required to set down", "Solicitud de parada : parada necesaria para depositar");
						table.Add("Request stop : stop not required", "Solicitar parada : parada no requerida");
						table.Add("Activity completed.", "Actividad completada.");
						// These keys contain runs of spaces and symbols and map to empty values. A
						// lookup must reproduce the exact spacing to match them.
						table.Add("  x     ", "");
						table.Add("--:--:--", "");
						table.Add("  *     ", "");
						table.Add("Odometer {0}", "Odómetro {0}");
						table.Add("FOV: {0:F0}°", "FOV: {0:F0}°");
						
						table.Add("Pause Menu", "Menú Pausa");
						// The placeholders appear in the order {1} then {0}, in both key and
						// value. The second argument is printed first, and the translation keeps
						// that arrangement.
						table.Add("Quit {1} ({0})", "Salir {1} ({0})");
						table.Add("Save your game ({0})", "Guardar su juego ({0})");
						table.Add("Continue playing ({0})", "Continuar jugando ({0})");
						
						table.Add("Switch", "Desvio");
						table.Add("Track Monitor", "Monitor Vía");
						table.Add("Auto Signal", "Auto Señal");
						table.Add("Node", "Nodo");
						table.Add("Manual", "Manual");
						table.Add("Explorer", "Explorar");
						table.Add("OutOfControl : ", "FueraControl : ");
						table.Add("Inactive", "Inactivo");
						table.Add("Turntable", "Placa giratoria");
						table.Add("Unknown", "Desconocido");
						
						table.Add("Speed:", "Velocidad:");
						table.Add("Projected:", "Proyectado:");
						table.Add("Limit:", "Limite:");
						// The column header is reworded and respaced in Spanish, so the widths of
						// the translated header differ from those of the English key.
						table.Add(" Milepost   Limit     Dist", " PosKm   Limite   Dist");
						
						table.Add("Train Operations Viewer", "Visor de operaciones del tren");
						table.Add("In Timetable Mode uncoupling using this window is not allowed", "En modo Timetable el desacoplamiento usando esta ventana no está permitido");
						table.Add("On", "Encendido");
						// A DieselEngine context keeps these engine-state words apart from the
						// same msgids used without a context elsewhere in the table, such as
						// "Running" and "Engine".
						table.Add("DieselEngine\u0004Engine", "Máquina");
						table.Add("DieselEngine\u0004Running", "Marchando");
						table.Add("DieselEngine\u0004Stopped", "Apagada");
						
						table.Add("Train Car Operations", "Operaciones del tren");
						
						table.Add("PowerSupply\u0004Power", "Potencia");
						table.Add("PowerSupply\u0004On", "Conectado");
						table.Add("FLOW", "");
						table.Add("Fuel", "Combustible");
						table.Add("FUEL", "");
						table.Add("Load", "Carga");
						table.Add("LOAD", "");
						table.Add("Loco Groups", "Grupos locos");
						table.Add("GRUP", "");
						table.Add("Oil Pressure", "Presión aceite");
						table.Add("OIL", "ACEITE");
						table.Add("POWR", "");
						table.Add("Remote", "Remoto");
						table.Add("RMT", "");
						table.Add("RPM", "");
						table.Add("Reverser", "Inversor");
						table.Add("REVR", "");
						table.Add("STAT", "");
						table.Add("Temperature", "Temperatura");
						table.Add("TEMP", "");
						table.Add("THRO", "");
						table.Add("TIME", "");
						table.Add("Tractive Effort", "Esfuerzo tracción");
						table.Add("TRACT", "");
						table.Add("Forward", "Avanzar");
						table.Add("Forw.", "Adelante.");
						table.Add("Idle", "");
						table.Add("Running", "Marchando");
						table.Add("Runn", "Marcha");
						
						table.Add("Train Dpu Info", "Info.tren Dpu");
						table.Add(" Distributed power management not available with this player train. ", " La administración de energía distribuida no está disponible en este tren de jugador. ");
						
						table.Add("BP", "");
						table.Add("EQ", "");
						
						table.Add("AI Fireman", "Fogonero IA");
						table.Add("AIFR", "");
						table.Add("AUTO", "");
						table.Add("Battery switch", "Interruptor batería");
						table.Add("BATT", "");
						table.Add("Blowndown valve", "Válvula de purga");
						table.Add("BLWV", "");
						table.Add("Boiler pressure", "Presión caldera");
						table.Add("PRES", "");
						table.Add("Boiler water glass", "Nivel agua caldera");
						table.Add("WATR", "");
						table.Add("Boiler water level", "Nivel agua caldera");
						table.Add("LEVL", "");
						table.Add("Booster air valve", "Válvula aire de refuerzo");
						table.Add("BAIR", "");
						table.Add("Booster idle valve", "Válvula de ralentí de refuerzo");
						table.Add("BIDL", "");
						table.Add("Booster latch", "Pasador de refuerzo");
						table.Add("BLCH", "");
						table.Add("Booster", "Levantar");
						table.Add("BOST", "");
						table.Add("CCStatus", "CCEstado");
						table.Add("CCST", "");
						table.Add("Circuit breaker", "Disyuntor");
						table.Add("CIRC", "");
						table.Add("Cylinder cocks", "Grifo Cilindro");
						table.Add("CCOK", "");
						table.Add("DIRC", "");
						table.Add("DRLC", "");
						table.Add("DOOR", "");
						table.Add("BDYN", "");
						table.Add("Electric train supply", "Sum. eléctrico tren");
						table.Add("TSUP", "");
						table.Add("BLOC", "");
						table.Add("Engine", "Máquina");
						table.Add("ENGN", "");
						table.Add("Fire mass", "Masa fuego");
						table.Add("FIRE", "");
						table.Add("Fixed gear", "Piñón fijo");
						table.Add("GEAR", "");
						table.Add("Fuel levels", "Nivel combustible");
						table.Add("Gear", "Marcha");
						table.Add("GRAD", "");
						table.Add("Grate limit", "Límite rejilla");
						table.Add("GRAT", "");
						table.Add("Master key", "Llave maestra");
						table.Add("MAST", "");
						table.Add("MaxAccel", "");
						table.Add("MACC", "");
						table.Add("Pantographs", "Pantografo");
						table.Add("PANT", "");
						table.Add("REGL", "");
						table.Add("RPLY", "");
						table.Add("RETN", "");
						table.Add("Sander", "Arenero");
						table.Add("SAND", "");
						table.Add("SPED", "");
						table.Add("Steam usage", "Uso de vapor");
						table.Add("STEM", "");
						table.Add("Target", "");
						table.Add("TARG", "");
						table.Add("Traction cut-off relay", "Relé corte tracción");
						table.Add("TRAC", "");
						table.Add("BTRN", "");
						table.Add("Water scoop", "Cuchara Agua");
						table.Add("WSCO", "");
						table.Add("Wheel", "Rueda");
						table.Add("WHEL", "");
						table.Add("(absolute)", "(absoluta)");
						table.Add("(Abs.)", "");
						table.Add("apply Service", "aplic Servicio");
						table.Add("Apply", "Aplicar");
						table.Add("Apply Quick", "Aplic Rápido");
						table.Add("ApplQ", "ApplQ");
						table.Add("Apply Slow", "Aplic Lento");
						table.Add("ApplS", "ApplS");
						table.Add("coal", "carbón");
						table.Add("c", "");
						table.Add("Cont. Service", "Cont. Servicio");
						table.Add("Serv", "Servicio");
						table.Add("Emergency Braking Push Button", "Seta freno emergencia");
						table.Add("EmerBPB", "");
						table.Add("Lap Self", "");
						table.Add("LapS", "");
						table.Add("Minimum Reduction", "Reducción mínima");
						table.Add("MRedc", "");
						table.Add("(safe range)", "(rango seguro)");
						table.Add("(safe)", "(seguro)");
						table.Add("skid", "patinar");
						// "Skid" and "skid", like "Slip" and "slip", are distinct keys because the
						// comparison is case-sensitive. Adding both does not trigger a
						// duplicate-key exception.
						table.Add("Skid", "Patinar");
						table.Add("slip warning", "peligro, patinaje");
						table.Add("Warning", "Alarma");
						table.Add("slip", "resbalar");
						table.Add("Slip", "Resbalar");
						table.Add("Vac. Cont. Service", "Vac. Cont. Servicio");
						table.Add("Vac.Serv", "");
						table.Add("water", "agua");
						table.Add("w", "");
						
						table.Add("Train Driving Info", "Info.conducción tren");
						table.Add("bar", "");
						table.Add("inHg", "");
						table.Add("kgf/cm²", "");
						table.Add("kPa", "");
						table.Add("psi", "");
						table.Add("cfm", "");
						table.Add("L/s", "");
						table.Add("lib./pal.", "");
						table.Add("pal.rtuti", "");
						table.Add("Open", "Abrir");
						table.Add("Closed", "Cerrado");
						table.Add("Engaged", "Ocupado");
						table.Add("Disengaged", "Desconectar");
						table.Add("Blocked", "Bloque");
						table.Add("Off", "Apagado");
						table.Add("BC", "");
						table.Add("Lead", "Avance");
						table.Add("Setup", "Setup");
						table.Add("Up", "Arriba");
						table.Add("Broken", "");
						table.Add("Down", "Abajo");
						table.Add("Run", "Marcha");
						table.Add("Locked", "Bloquear");
						table.Add("Opened", "Abierto");
						table.Add("Reset", "Restaurar");
						table.Add("Exceeded", "Exceder");
						table.Add("Normal", "Normal");
						table.Add("Derailed", "Descarrilar");
						table.Add("BrakeStatus\u0004V", "");
						table.Add("BrakeStatus\u0004Flow", "Flujo");
						table.Add("BrakeStatus\u0004EOT", "");

						table.Add("Train Forces", "Fuerza Tren");
						table.Add("Derail", "Descarrilar");
						table.Add("Max Coupler", "Enganche Max");
						table.Add("Max Derail", "Descarrilar Max");
						table.Add("Low Coupler", "Enganche Bajo");
						table.Add("Low Derail", "Descarrilar Bajo");

						table.Add("Train List", "Lista Tren");
						table.Add("Number", "Numero");
						table.Add("Service Name", "Nombre Servicio");
						table.Add("Viewed", "Visto");
						
						table.Add("Train in turntable not aligned to a track can't be selected", "Locomotora en la placa giratoria no esta alineada a una vía y no se puede seleccionar");
						table.Add("Player train can't be switched when in turntable not aligned to a track", "No se puede cambiar la locomotora del jugador cuando la placa giratorio no está alineada a una vía");
						
						table.Add("Train Operations", "Operaciones Tren");
						table.Add("Timetable Detach Menu", "Timetable Separar Menú");
						table.Add("This train is about to split.", "Este tren está a punto de dividirse.");
						table.Add("Use 'cab switch' command to select cab in required portion.", "Use el comando 'cambio de cabina' para seleccionar la cabina en la posición requerida.");
						table.Add("Perform Detach", "Separarción Satisfactoria");
						table.Add("static consist", "composición estatica");
						table.Add("Rear", "Atrás");
						table.Add("Front", "Delante");
						table.Add("This portion will continue as train : {0}", "Esta parte continuará como tren : {0}");
						// Both placeholders stay in their original order within the sentence. The
						// value contains two spaces before "formará".
						table.Add("{0} portion will form train : {1}", "La parte {0}  formará el tren : {1}");
						table.Add("Request Stops :", "");
						table.Add("Confirm", "");
						
						// A long character run maps to an identical value. Key and value must stay
						// character-for-character equal for the lookup to return the same text.
						table.Add("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890 \",.-+|!$%&/()=?;:'_[]", "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890 \",.-+|!$%&/()=?;:'_[]");
						
						table.Add("Game save is not allowed during container load/unload", "No se permite guardar el juego durante la carga/descarga del contenedor");
						table.Add("Activity Save file '*.save' not found in folder {0}", "Actividad Guardada en archivo '* .save' no se encuentra en la carpeta {0}");
						
						table.Add("freight-grain", "carga-grano");
						table.Add("freight-coal", "carga-carbón");
						table.Add("freight-gravel", "carga-grava");
						table.Add("freight-sand", "carga-arena");
						table.Add("diesel oil", "gasóleo");
						table.Add("wood", "madera");
						table.Add("sand", "arena");
						table.Add("freight-general", "carga-general");
						table.Add("freight-livestock", "carga-ganado");
						table.Add("freight-fuel", "carga-combustible");
						table.Add("freight-milk", "carga-leche");
						table.Add("mail", "correo");
						table.Add("container", "contenedor");
						table.Add("Refill: Immediate refill process selected, refilling immediately.", "Repostar: Proceso de repostado inmediato seleccionado, repostando inmediatamente.");
						table.Add("Refill: Electric loco and no pickup. Command rejected", "Repostar: Loco eléctrica, ningun repostaje. Comando rechazado");
						table.Add("Incompatible pickup type", "Tipo recarga incompatible");
						table.Add("Starting refill", "Iniciar carga");
						table.Add("Container crane: Distance to {0} supply is {1}.", "Grúa contenedores: la distancia al {0} suministro es de {1}.");
						table.Add("Refill: Distance to {0} supply is {1}.", "Repostar: Distancia {0} suministro es {1}.");
						table.Add("Refill: Loco must be stationary to refill {0}.", "Repostar: La locomotora debe estar parada para repostar {0}.");
						table.Add("Refill: Loco speed must exceed {0}.", "Repostar: La locomotora debe superar velocidad {0}.");
						table.Add("Refill: Loco speed must not exceed {0}.", "Repostar: La locomotora no debe superar velocidad {0}.");
						table.Add("Refill: {0} supply now replenished.", "Repostar: {0} cargar ahora suministro.");
						table.Add("Unload: {0} fuel or freight now unloaded.", "Descargar: {0} combustible o mercancías descargadas ahora.");
						table.Add("wag file not equipped for containers", "archivo wag no apto para contenedores");
						table.Add("{0} now loaded.", "{0} ahora cargado.");
						table.Add("{0} now unloaded.", "{0} ahora descargado.");
						
						// Plural entry: 1 selects "{0} metro", and 0 or 2 or more select "{0}
						// metros".
						table.Add("{0} meter", new string[] {"{0} metro", "{0} metros"});
						table.Add("Next", "Siguiente");
						table.Add("Close", "Cerrar");
						table.Add("Scale Up", "Aumentar");
						table.Add("Scale Down", "Disminuir");
						table.Add("Acknowledge", "Reconocer");
						table.Add("Scroll Up", "Subir");
						table.Add("Scroll Down", "Bajar");
						table.Add("Projected", "Proyectado");
						table.Add("Limit", "Limite");
						table.Add("Cab ORIEN", "");
						table.Add("Backward", "Retroceso");
						table.Add("Milepost", "Poste kilometroco");
						table.Add("Dist", "Dist");
						table.Add("V", "");
						table.Add("EOT", "");

						// SwitchPanel context group. Several msgids here, such as "Track Monitor",
						// "Next Station" and "Sander", also exist without a context. The context
						// prefix keeps each pair as separate keys.
						table.Add("SwitchPanel\u0004Switch Ahead", "Desvio Delante");
						table.Add("SwitchPanel\u0004Switch Behind", "Desvio Detrás");
						table.Add("SwitchPanel\u0004Change Cab", "Cambiar Cabina");
						table.Add("SwitchPanel\u0004Map", "Mapa");
						table.Add("SwitchPanel\u0004Switch Manual", "Desvio Manual");
						table.Add("SwitchPanel\u0004Clear Signal Forward", "Liberar señal delantera");
						table.Add("SwitchPanel\u0004Autopilot", "Auto piloto");
						table.Add("SwitchPanel\u0004Track Monitor", "Monitor Vía");
						table.Add("SwitchPanel\u0004HUD", "");
						table.Add("SwitchPanel\u0004Train Driving", "Conducción de trenes");
						table.Add("SwitchPanel\u0004Switch", "Desvio");
						table.Add("SwitchPanel\u0004Train Operations", "Operaciones Tren");
						table.Add("SwitchPanel\u0004Train Dpu", "Dpu Tren");
						table.Add("SwitchPanel\u0004Next Station", "Proxima Estación");
						table.Add("SwitchPanel\u0004Train List", "Lista Tren");
						table.Add("SwitchPanel\u0004EOT List", "Lista EOT");
						table.Add("SwitchPanel\u0004Direction", "Dirección");
						table.Add("SwitchPanel\u0004Gear", "Marcha");
						table.Add("SwitchPanel\u0004Handbrake", "Freno mano");
						table.Add("SwitchPanel\u0004Brake hose", "Manguera freno");
						table.Add("SwitchPanel\u0004Alerter", "Alerta");
						table.Add("SwitchPanel\u0004Emergency", "Emergencia");
						table.Add("SwitchPanel\u0004Sander", "Arenero");
						table.Add("SwitchPanel\u0004Wiper", "Limpiaparabrisas");
						table.Add("SwitchPanel\u0004Door Left", "Puerta Izquierda");
						table.Add("SwitchPanel\u0004Door Right", "Puerta Derecha");
						table.Add("SwitchPanel\u0004Light", "Luz");
						table.Add("SwitchPanel\u0004Pantograph 1", "Pantografo 1");
                        table.Add("SwitchPanel\u0004Pantograph 2", "Pantografo 2");
                        table.Add("SwitchPanel\u0004Battery Switch", "Interruptor batería");
                        table.Add("SwitchPanel\u0004Master Key", "Llave maestra");
                        table.Add("SwitchPanel\u0004Circuit Breaker", "Disyuntor");
                        table.Add("SwitchPanel\u0004Traction Cut-Off", "Corte de tracción");
                        table.Add("SwitchPanel\u0004Diesel Player", "Diésel Jugador");
                        table.Add("SwitchPanel\u0004Diesel Helper", "Diésel Auxiliar");
                        table.Add("SwitchPanel\u0004Front light", "Luz delantera");
                        table.Add("SwitchPanel\u0004Cyl Cocks", "Cyl Cocks");
                        table.Add("SwitchPanel\u0004Retainers", "Retenedores");
                        table.Add("Dim", "Tenue");
                        table.Add("Bright", "Brillante");
                        // "Always On" and "Always on" differ only in case, so they are two
                        // separate keys, here with the same translation.
                        table.Add("Always On", "Siempre encendido");
                        table.Add("Automatic", "Automatico");
                        table.Add("Always on", "Siempre encendido");
                        table.Add("Full", "LLeno");
                        table.Add("Connected", "Conectado");
                        
                        // Set last, after every Add has completed, so the unlocked check in later
                        // calls only skips the fill once all entries are in Table.
                        TableInitialized = true;
                    }
                }
			}
		}
/// <summary>
/// Builds and returns a new Hashtable holding only the plural entries: the same eleven msgids and
/// string arrays that ReadResources stores as string[] values. The new keyword hides a static
/// member of the same signature on the base type, so calls made through RunActivity_es reach this
/// version. This method does not read or change Table or TableInitialized.
/// </summary>
public new static Hashtable GetMsgidPluralTable () {
// A fresh table is created on every call, so callers get separate objects, and changes to one do
// not affect Table or another caller's copy.
Hashtable table = new Hashtable();
// Each array follows the slot order that PluralForms implies: index 0 for n = 1 and index 1 for
// all other n.
table.Add("{0:F0} texture", new string[] {"{0:F0} textura", "{0:F0} texturas"});
table.Add("{0:F0} material", new string[] {"{0:F0} material", "{0:F0} materiales"});
table.Add("{0:F0} shape", new string[] {"{0:F0} modelo 3d", "{0:F0} modelos 3d"});
table.Add("{0:F0} tile", new string[] {"{0:F0} baldosa", "{0:F0} baldosas"});
table.Add("{0} viewpoint stored. Use Shift+8 to restore viewpoints.", new string[] {"{0} punto de vista almacenado. Utilice Mayus 8 para restaurar punto de vista.", "{0} puntos de vista almacenados. Utilice Mayús 8 para restaurar puntos de vista."});
table.Add("Task", new string[] {"Tarea", "Tareas"});
table.Add("Current Delay: {0} minute", new string[] {"Retraso actual {0} minuto", "Retraso actual {0} minutos"});
table.Add("Task accomplished", new string[] {"Tarea cumplida", "Tareas cumplidas"});
table.Add("{0} minute", new string[] {"{0} minuto", "{0} minutos"});
table.Add("{0} logical processor", new string[] {"{0} procesador lógico", "{0} procesadores lógicos"});
table.Add("{0} meter", new string[] {"{0} metro", "{0} metros"});
// Contains only these eleven plural msgids. Singular-only entries from ReadResources are not
// included.
return table;
}
	}
}

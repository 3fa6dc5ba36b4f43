/*
 * Supplies the Russian side of a gettext-style catalog. It maps exact English interface texts to
 * Russian texts and gives the Russian plural rule. ReadResources builds the instance's single
 * Hashtable in place, guarded by the shared TableInitialized flag and a lock on the instance, so
 * the table holds no entries until that method has run once to completion. PluralForms is a fixed
 * header string that does not depend on the table, and GetMsgidPluralTable hands back a fresh
 * table with no plural entries. Data flows one way: the caller's English text is the key, and the
 * Russian text stored under it, which may be empty, is what the table holds for that key.
 */
namespace Contrib {
    using System;
    
    
    /// <summary>
    ///Resource set for language 'ru'
    ///</summary>
    public class Contrib_ru : GNU.Gettext.GettextResourceSet {
        
        /// <summary>
        /// The constructor does nothing. The table is filled only when ReadResources runs.
        /// </summary>
        public Contrib_ru() {
        }

        /// <summary>
        /// The value is a gettext Plural-Forms header. nplurals must stay equal to the number of
        /// distinct indexes the expression can return, which is three here.
        /// </summary>
        public override string PluralForms {
            // The getter reads no fields and builds nothing. It returns the same literal on every
            // call, so its answer is the same before and after ReadResources has filled the table.
            get {
                // The expression picks one of three forms from n: index 0 when n ends in 1 but not
                // 11 (1, 21, 101), index 1 when n ends in 2 to 4 but not 12 to 14 (2, 23, 104),
                // and index 2 for everything else (0, 5, 11, 12, 14, 25). For example n = 111
                // gives 111%10 = 1 and 111%100 = 11, so it falls to index 2, while n = 22 gives
                // 22%10 = 2 and 22%100 = 22, so index 1.
                return "nplurals=3; plural=(n%10==1 && n%100!=11 ? 0 : n%10>=2 && n%10<=4 && (n%100<12 || n%100>14) ? 1 : 2);";
            }
        }
        
        /// <summary>
        /// The whole message table is filled at most once per instance. Fills are serialized by a
        /// lock on this instance, and the flag is checked both before and after taking the lock.
        /// </summary>
        protected override void ReadResources() {
            // The first check lets calls after setup skip taking the lock.
            if ((TableInitialized == false)) {
                // temp is only an alias for this.Table, taken inside the lock. Every Add below
                // therefore writes straight into the instance's table rather than into a copy that
                // would later have to be swapped in.
                System.Collections.Hashtable temp;
				// The lock object is the instance itself. Two different instances take different
				// locks and each works with its own Table field, so the double-checked pattern
				// only prevents a double fill within one instance.
				lock(this) {
                   // The flag is tested again inside the lock, because another thread may have
                   // filled the table while this one was waiting. Without the second test both
                   // threads would add the same keys, and Hashtable.Add throws ArgumentException
                   // on a duplicate key.
                   if ((TableInitialized == false)) {
                        // A table that already exists is kept and filled in place rather than
                        // replaced.
                        if ((this.Table == null)) {
                            // A Hashtable created with no arguments uses each key's own Equals and
                            // GetHashCode, and for strings these compare ordinally and with case.
                            // So "Pre-delay :" and a key spelled "Pre-Delay :" would be two
                            // different entries, and a lookup in the wrong case misses.
                            this.Table = new System.Collections.Hashtable();
                        }
                        // Every key below must be unique in this table. Adding a key twice, or
                        // adding one that was already in a table supplied before this call, makes
                        // Add throw and leaves TableInitialized false.
                        temp = this.Table;
                        // Keys are the exact English interface texts, and lookups match them
                        // character for character. Spacing, punctuation, "\r\n", "\n" and "\t" in
                        // a key must match the calling text exactly, or the lookup misses.
                        temp.Add("Activity Editor", "Редактор сценариев");
                        // A version string maps to itself. Because it is its own key, a caller
                        // asking for "0.1" gets "0.1", while "Version 0.1" further on is looked up
                        // as a whole and gets its own Russian wording.
                        temp.Add("0.1", "0.1");
                        temp.Add("Copyright by Open Rails project", "© Open Rails project");
                        // Some entries map to an empty string. They are stored as empty, so any
                        // lookup that returns the stored value gets an empty string rather than
                        // the English text.
                        temp.Add("OR", "");
                        temp.Add("Tool intended for the creation of activities for the Open simulator Rail.", "Утилита предназначена для создания сценариев под NORVELIN.");
                        // The ampersand is part of the key. "&OK", "OK" and " OK " are three
                        // unrelated keys here, and they carry three different values: "&Ясно",
                        // "Принять" and an empty string.
                        temp.Add("&OK", "&Ясно");
                        temp.Add("Version 0.1", "Версия 0.1");
                        // Identifier-like keys such as "AboutActEdit" are matched the same way as
                        // sentences. Nothing here treats them differently from any other text.
                        temp.Add("AboutActEdit", "О программе");
                        temp.Add("OK", "Принять");
                        // "ActionDuration" and the long "ActionDuration:\r\n..." text further on
                        // are separate keys. A lookup of one never returns the value of the other,
                        // because the table has no prefix matching.
                        temp.Add("ActionDuration", "Продолжительность");
                        // The space before the colon belongs to the key. "Pre-delay :" with a
                        // lowercase d is distinct from the multi-line "Pre-Delay:" key below,
                        // which has an uppercase D and no space.
                        temp.Add("Pre-delay :", "Предварительная задержка :");
                        temp.Add("ControlStartProperties", "");
                        // Embedded line breaks and tabs are part of both key and value. The
                        // Russian value keeps the same layout so multi-line labels render with the
                        // same structure.
                        temp.Add("ActionDuration:\r\nHow long does the action takes.  With a minimum of 10sec and a maximum of 25sec.\r\n", "Длительность действия:\r\nСколько времени длится действие.  Минимальо 10сек, максимально 25сек.\r\n");
                        // The value is partly English. It is stored as given, so the mixed text is
                        // what the user sees.
                        temp.Add("Pre-Delay:\r\nDefine the advance period for this action before the end of caller.\r\nMinimum 1sec, maximu 20sec, and not over the ActionDuration\r\n", "Предварительная задержка:\r\nDefine the advance period for this action before the end of caller.\r\nМинимально 1сек, максимально 20сек, но не более ActionDuration\r\n");
                        temp.Add("No Parameter to set", "Параметры не выбраны");
                        temp.Add("ControlStoppedProperties", "");
                        // "Delay :" and "Pre-delay :" are independent keys even though one ends
                        // the other, because Hashtable compares whole strings.
                        temp.Add("Delay :", "Задержка :");
                        // The value drops the space before the colon that the key has. That
                        // spacing only affects what is displayed. Matching depends on the key
                        // alone.
                        temp.Add("Required Trigger Distance :", "Дистанция срабатывания:");
                        temp.Add("HornProperties", "Свойства гудка");
                        temp.Add("Activity Description", "Описание сценария");
                        temp.Add("Path Events", "");
                        temp.Add("Remove", "Убрать");
                        // "Edit" is its own entry. Longer texts that start with the same word,
                        // such as "Edit Description" or "Edit MetaSegment", need their own keys
                        // and get no translation from this one.
                        temp.Add("Edit", "Править");
                        // "Description" and "Description :" are two keys. Each value keeps the
                        // form of its own key, with or without the spaced colon.
                        temp.Add("Description", "Описание");
                        temp.Add("Consist :", "Состав :");
                        temp.Add("Description :", "Описание :");
                        // The trailing space after the colon is part of both key and value.
                        // "Activity Name", without colon and space, has its own entry further
                        // down, and its value also lacks them.
                        temp.Add("Activity Name : ", "Название сценария : ");
                        temp.Add("Traffic Description", "Описание движения");
                        temp.Add("StartActivity", "Начать сценарий");
                        temp.Add("Give your description :", "Введите описание :");
                        temp.Add("Environment", "");
                        temp.Add("Place Name : ", "Название места : ");
                        // "WAIT Activity Description" differs from "Activity Description" by its
                        // uppercase prefix, so it is a separate key. It is mapped to an empty
                        // string, while the shorter text has a Russian value.
                        temp.Add("WAIT Activity Description", "");
                        temp.Add("WaitActivity", "");
                        temp.Add("NoMoreAct", "");
                        // Designer-style control names such as "menuStrip1", "statusStrip1",
                        // "Form1", "toolStripButton10" and "label7" are stored like any other key,
                        // each mapped to an empty string.
                        temp.Add("menuStrip1", "");
                        temp.Add("File", "Файл");
                        temp.Add("New", "Создать");
                        // "Activity" alone maps to "Сценарий". Compound texts such as "Activity
                        // Start" or "Activity Editor" are separate keys, so their Russian wording
                        // is chosen per entry rather than built from this word.
                        temp.Add("Activity", "Сценарий");
                        temp.Add("Traffic", "Движение");
                        temp.Add("Save", "Сохранить");
                        temp.Add("Metadata", "Метаданные");
                        temp.Add("Save As", "Сохранить как");
                        temp.Add("Load Activity", "Загрузить сценарий");
                        temp.Add("Load Metada", "Загрузить метаданные");
                        // "Quit", "Quit (Q)" and "Q\tQuit\n" are three keys. Each carries its own
                        // value, so changing one translation leaves the other two as they are.
                        temp.Add("Quit", "Выйти");
                        temp.Add("Tools", "Инструменты");
                        temp.Add("Options", "Настройки");
                        temp.Add("Import", "Импортировать");
                        // "Help" gives "Помощь", but "_Help" further on gives "_Инфо". The
                        // underscore makes them different keys, so the same English word can show
                        // different Russian words depending on which text the caller passes.
                        temp.Add("Help", "Помощь");
                        temp.Add("About Activity Editor", "О редакторе сценариев");
                        temp.Add("statusStrip1", "");
                        // "Status" and "_Statusbar" are separate keys. The menu form with the
                        // underscore has its own value.
                        temp.Add("Status", "Состояние");
                        // Entries that map a text to itself, such as "v", "x", "1" and "###",
                        // still need their own key. Only stored keys have a translation in this
                        // table.
                        temp.Add("v", "v");
                        temp.Add("Edit Description", "Править описание");
                        temp.Add("Add Station Area", "Задать границы станции");
                        temp.Add("Station Configuration", "Параметры станции");
                        temp.Add("Add Tag", "Добавить метку");
                        temp.Add("Add Station", "Добавить станцию");
                        temp.Add("Edit MetaSegment", "");
                        temp.Add("Move", "Сдвинуть");
                        temp.Add("Rotate", "Повернуть");
                        temp.Add("Activity Start", "Начало сценария");
                        temp.Add("Activity Stop", "Конец сценария");
                        temp.Add("Waiting Point", "Точка ожидания");
                        temp.Add("Action Point", "Точка действия");
                        temp.Add("Action Check", "Проверить взаимодействие");
                        temp.Add("toolStripButton10", "");
                        // The parenthesized "(not ready)" is carried into the value in English. It
                        // is part of the stored text and shows as written.
                        temp.Add("Click to start new Activity Description (not ready)", "Создать описание сценария (not ready)");
                        temp.Add("Click to create new Traffic description (not ready)", "Создать описания движения (not ready)");
                        temp.Add("Click to load an existing OR Activity (not ready)", "Закрузить существующий сценарий ОРТС (not ready)");
                        temp.Add("Click to Edit Metadata for a specified route", "Править метаданные выбраного полигона");
                        temp.Add("Form1", "");
                        temp.Add("Route MetaData", "Метаданные полигона");
                        temp.Add("Display", "Отобразить");
                        temp.Add("x", "x");
                        temp.Add("Tag", "Метка");
                        temp.Add("Station", "Станция");
                        temp.Add("Center view", "Центрировать вид");
                        temp.Add("Editor Options", "Настройки редактора");
                        temp.Add("Show Platform Label", "Показывать маркеры платформ");
                        temp.Add("Zoom level :", "Степень увеличения :");
                        temp.Add("Size of snap circle :", "Размер круга привязки :");
                        temp.Add("Show Snap circle", "Показать круг привязки");
                        temp.Add("Show all Signal", "Показывать все светофоры");
                        temp.Add("Editor Preference", "Предпочтения");
                        temp.Add("Path Options", "Выбор путей");
                        temp.Add("Please, configure your paths", "Пожалуйста, задайте пути");
                        // "Add", "Add >" and "< remove" are three keys. Case counts: "< remove" is
                        // lowercase in the key, while "Remove" is a separate key with a capital R.
                        // Both values use "Убрать".
                        temp.Add("Add", "Добавить");
                        temp.Add("Route Paths", "Пути к полигонам");
                        temp.Add("Browse", "Искать");
                        temp.Add("MSTS Path :", "Путь к MSTS:");
                        temp.Add("Debug Options", "Параметры Отладки");
                        temp.Add("Show Snap Track Info", "");
                        temp.Add("Show Snap Info", "");
                        temp.Add("Show Snap Line", "Показать линию привязки");
                        temp.Add("Show Ruler", "Показывать линейку");
                        temp.Add("Show Track Info", "Сведения о секции пути");
                        temp.Add("Show Tiles", "Показывать тайлы");
                        temp.Add("Actions Configuration", "Конфигурация действий");
                        temp.Add("< remove", "< Убрать");
                        temp.Add("Add >", "Добавить >");
                        temp.Add("Configuration for Generic Auxiliary Actions", "Конфигурация общих вспомогательных действий");
                        temp.Add("Please, give a name", "Задайте имя");
                        temp.Add("TC Section : ", "");
                        temp.Add("Buffer Label : ", "");
                        temp.Add("Buffer Direction : ", "");
                        temp.Add("BufferInterface", "");
                        temp.Add("Not yet implemented", "Ещё не реализовано");
                        temp.Add("Connection Direction : ", "");
                        temp.Add("Connection Label : ", "");
                        temp.Add("Station Route Interface", "");
                        // "Please Load Paths:" and "Load Paths" are separate keys with different
                        // values. The longer text is not looked up through the shorter one.
                        temp.Add("Please Load Paths:", "Пожалуйста, загрузите маршруты:");
                        temp.Add("List of Paths seems OK:", "Список маршрутов в порядке:");
                        temp.Add("###", "###");
                        temp.Add("Loaded:", "Загружено:");
                        temp.Add("Station :", "Станция:");
                        // "From" has no surrounding spaces, while " To " has one on each side, and
                        // its value " В " keeps both. If the value lost them, text joined on
                        // either side would run together.
                        temp.Add("From", "Из");
                        temp.Add(" To ", " В ");
                        temp.Add("Max. Platform Length", "Предельная длина платформ");
                        temp.Add("Max. Siding Length", "Предельная длина ст.путей");
                        temp.Add("Number of Platform", "Номер платформы");
                        temp.Add("Number of Siding", "Номер пути");
                        temp.Add("Max. Passing Length", "Предельная длина путей разъезда");
                        temp.Add("Load Paths", "Загружаю маршруты");
                        temp.Add("label7", "");
                        temp.Add("Segment Label : ", "");
                        temp.Add("TrackSegmentInterface", "");
                        temp.Add("Activity Name", "Название сценария");
                        temp.Add("Route Path", "Путь к полигону");
                        temp.Add("Activity Editor: Create new activity", "Редактор сценариев: Создать новый сценарий");
                        temp.Add("Route Configuration: Select Route", "Конфигурация полигона: Выберите полигон");
                        temp.Add("Activity Editor: Specify Train Info", "Редактор сценариев: Введите информацию о поезде");
                        temp.Add("Select Train Consist", "Выберите сотав поезда");
                        // "(Opt.)" in the key becomes the full word in the value. Only the key is
                        // matched, so the value's length is free.
                        temp.Add("Train Name (Opt.)", "Название поезда (необязательно)");
                        // The values here are stored exactly as written, so the text each wizard
                        // button shows comes straight from these two entries.
                        temp.Add("< &Back", "< &Назад");
                        temp.Add("&Next >", "&Далее >");
                        // "Cancel" here, " Cancel " with spaces, and "\n            Cancel" with a
                        // newline and indent each have their own entry. The whitespace decides
                        // which value is returned.
                        temp.Add("Cancel", "Отмена");
                        temp.Add("&Finish", "&Готово");
                        temp.Add("Welcome to the Sample Setup Wizard", "Добро пожаловать в Мастер настройки образца");
                        temp.Add("Sample Header Title", "Название образца");
                        temp.Add("Sample header subtitle will help a user complete a certain task in the Sample wizard by clarifying the task in some way.", "Пояснение к заголовку образца поможет пользователю выполнить задачу в Мастере образцов, каким-то образом прояснив ее.");
                        temp.Add("Loading...", "Загрузка...");
                        temp.Add("Open Rails Content Manager", "Организатор наполнения");
                        // The trailing "\n" belongs to the key. The question in the next entry is
                        // a separate key with no newline, so the two texts are matched one by one.
                        temp.Add("The path you are working on has un-saved changes.\n", "Текущий маршрут содержит несохранённые правки.\n");
                        temp.Add("Do you really want to Quit?", "Действительно хотите выйти?");
                        // Placeholders such as {0} and {1} are String.Format slots. A value must
                        // keep every slot number used by its key, or the formatted message drops
                        // an argument.
                        temp.Add("Route cannot be loaded.\nExtension {0} is not supported", "Полигон не загрузить.\nРасширение {0} не поддерживается");
                        // Exactly one slot, {0}, appears in both key and value. A value must not
                        // use a slot number higher than the caller supplies: with one argument, a
                        // {1} in the format string makes String.Format throw FormatException.
                        temp.Add("Route cannot be loaded.\n{0} does not exist", "Полигон не загрузить.\n{0} не существует");
                        // This value uses both {0} and {1} in the same roles as the English key,
                        // so both arguments appear in the formatted message.
                        temp.Add("Route cannot be loaded.\nWhile trying to open {0} the folder {1} was inferred as (MSTS or similar) install folder but does not contain expected files", "Полигон не удалось загрузить.\nПри открытии {0} папки {1}, где подразумевалось наличие МСТС-контента, не обнаружены соответствующие файлы");
                        // The value keeps {0} once, matching the single slot in the key.
                        temp.Add("Route cannot be loaded.\n{0} somehow could not be translated into a loadable route", "Полигон не удалось загрузить.\n{0} не удалось преобразовать в загружаемый маршрут");
                        // The key has one "\n" between its two sentences, and the value keeps one
                        // at the same place, so both render as two lines.
                        temp.Add("Directory is not a valid install directory.\nThe install directory needs to contain ROUTES, GLOBAL, ...", "Директория некорректна.\nДиректория сборки должна содржать субдиректории ROUTES, GLOBAL, ...");
                        temp.Add("Loading route...", "Загрузка полигона...");
                        // "Route cannot be loaded. Sorry" has no newline and no slot. It is
                        // unrelated to the "Route cannot be loaded.\n..." keys above even though
                        // they share a start.
                        temp.Add("Route cannot be loaded. Sorry", "К сожалению, полигон не удалось загрузить");
                        // The space before "..." and the dot in ".pat" are part of the key. The
                        // value writes "*.pat" instead, which only changes what is shown.
                        temp.Add("Loading .pat file ...", "Загрузка *.pat-файла ...");
                        temp.Add("Processing .pat file ...", "Обработка *.pat-файла ...");
                        temp.Add("Path has been modified. Loading a new path will discard changes.", "Маршрут изменён. При загрузке другого маршрута правки будут потеряны.");
                        temp.Add("Do you want to continue?", "Продолжить?");
                        temp.Add("Trackviewer Path Editor", "Редактор маршрута");
                        // The key ends with a space, and so does the value, so the sentence keeps
                        // its separating space if the next sentence is joined right after it.
                        temp.Add("This will open every single .pat file for this route, (try to) fix all broken nodes, and save the modified path. ", "Сейчас будут загружены все *.pat-файлы данного полигона, чтобы попытаться исправить все битые точки, а затем-сохранить изменённые маршруты. ");
                        temp.Add("Potentially it will therefore change all .pat files on disc.", "Возможно, изменения затронут все *.pat-файлы на диске.");
                        temp.Add("This can be useful when a route has been changed and you want all paths to be corrected.", "Это бывает полезно, когда полигон был изменен, и вы хотите, чтобы все маршруты были исправлены.");
                        // Each color prompt from here on is a full-sentence key. There is no
                        // pattern matching on "Select ... color", so a new prompt needs its own
                        // entry.
                        temp.Add("Select broken path color", "Цвет битого маршрута");
                        temp.Add("Select path color (main)", "Цвет маршрута (главный путь)");
                        temp.Add("Select path color (siding)", "Цвет маршрута (боковой путь)");
                        temp.Add("Select color for multi-colored straight tracks", "Окраска цветных рельсов-прямые участки");
                        temp.Add("Select color for multi-colored curved tracks", "Окраска цветных рельсов-криволинейные участки");
                        temp.Add("Select color for mono-colored tracks", "Цвет одноцветных путей");
                        temp.Add("Select color for tracks on terrain", "Цвет путей на грунте");
                        temp.Add("Select color for multi-colored straight roads", "Окраска цветных дорог-прямые участки");
                        temp.Add("Select color for multi-colored curved roads", "Окраска цветных дорог-криволинейные участки");
                        temp.Add("Select color for mono-colored roads", "Цвет дорог");
                        temp.Add("Select color for roads on terrain", "Цвет дорог на грунте");
                        temp.Add("Select background color", "Цвет фона");
                        temp.Add("Select text color", "Цвет текста");
                        temp.Add("Select item text color", "Цвет текста объектов");
                        temp.Add("Select junction color", "Цвет стрелочных переводов");
                        temp.Add("Select endnode color", "Цвет тупиковых призм");
                        temp.Add("Select siding color", "Цвет станционных путей");
                        temp.Add("Select crossing color", "Цвет крестовин");
                        temp.Add("Select road crossing color", "Цвет перекрёстков");
                        temp.Add("Select speedpost color", "Цвет ограничений скорости");
                        temp.Add("Select other-paths color", "Цвет прочих маршрутов");
                        // Three placeholders, {0} to {2}, are filled by the caller. Keeping their
                        // numbers matters more than keeping their order in the sentence.
                        temp.Add("Loading terrain ace-files {0}-{1} (scaled down with a factor {2})", "Загружаются текстуры грунта {0}-{1} (уменьшено на коэфициент {2})");
                        temp.Add("Rescaling previously loaded ace-files", "Масштабирование ранее загруженных *.ace-файлов");
                        // The loading messages keep the same " ..." ending in key and value. Each
                        // is a separate fixed key with no slots.
                        temp.Add("Loading trackfile .trk ...", "Загрузка описания полигона *.trk ...");
                        temp.Add("Loading track database .tdb ...", "Загрузка базы путей *.tdb ...");
                        temp.Add("Loading tsection.dat ...", "Загрузка базы звеньев (файл tsection.dat) ...");
                        temp.Add("Loading road track database .rdb ...", "Загрузка базы дорог *.rdb ...");
                        temp.Add("Finding the angles to draw signals, endnodes, ...", "Отрисовка сигналов, тупиков...");
                        temp.Add("The .json file could not be read properly.", "*.json-файл не удалось прочитать корректно.");
                        // "Some labels could not be read properly." ends with a period, while
                        // "None of the labels could be read properly" has none. The final dot is
                        // part of each key, so a caller must pass it exactly as stored.
                        temp.Add("Some labels could not be read properly.", "Часть бирок не удалось прочитать корректно.");
                        temp.Add("None of the labels could be read properly", "Ни одной бирки не удалось прочитать корректно");
                        temp.Add("There were no labels read", "Бирок не обнаружено");
                        // "Processing .pat file " with a trailing space is a different key from
                        // "Processing .pat file ..." above, and each gets its own value.
                        temp.Add("Processing .pat file ", "Обработка *.pat-файлаe ");
                        // The path-editing action texts from here on are short fixed keys. Start,
                        // end, reversal and wait points each have their place and remove forms
                        // stored as separate entries.
                        temp.Add("Place start point", "Задать точку старта");
                        temp.Add("Remove start point", "Убрать точку старта");
                        temp.Add("Clear path (keep tail)", "Очистить маршрут, сохранив окончание");
                        temp.Add("Change start direction", "Изменить направление");
                        temp.Add("Place end point", "Задать точку финша");
                        temp.Add("Remove end point", "Убрать точку финиша");
                        temp.Add("Place reversal point", "Задать точку реверса");
                        temp.Add("Remove reversal point", "Убрать точку реверса");
                        temp.Add("Place wait point", "Задать точку ожидания");
                        temp.Add("Edit wait point", "Править точку ожидания");
                        temp.Add("Remove wait point", "Убрать точку ожидания");
                        temp.Add("Take other exit", "На другой путь");
                        temp.Add("Add passing path", "Добавить обходной путь");
                        temp.Add("Start passing path", "Начать обходной путь");
                        temp.Add("Remove passing path", "Убрать обходной путь");
                        temp.Add("Fix invalid point", "Исправить некорректную точку");
                        temp.Add("Delete rest of path", "Очистить продолжение маршрута");
                        temp.Add("Cut path here and store its tail", "Разделить маршрут на части в этой точке");
                        temp.Add("Auto-fix broken points", "Авто-исправление битых точек");
                        temp.Add("Reconnect to tail", "Воссоединить с окончанием");
                        temp.Add("Reconnect passing path", "Подсоединить обходной путь");
                        temp.Add("Draw path until here", "Отображать маршрут до этого места");
                        temp.Add("Draw path until next broken point", "Отображать маршрут до следующей битой точки");
                        temp.Add("The selected path contains no or only 1 node. The current path was not extended.", "Выбранный маршрут содержит менее двух узлов. Текуший маршрут невозможно продлить.");
                        temp.Add("The selected path has been added as tail and then reconnected.", "Выбранный маршрут был добавлен в конец существующего и объединён.");
                        temp.Add("The selected path has been added as tail. It was not possible to reconnect automatically.", "Выбранный маршрут был добавлен в конец существующего но автоматическое объединение не удалось.");
                        temp.Add("Reversing broken paths is not supported", "Обращение битых маршрутов не поддерживается");
                        temp.Add("Reversing a path without start node is not supported", "Обращение маршрута без стартовой точки не поддерживается");
                        temp.Add("Reversing a path without end node is not supported", "Обращение маршрута без финишной точки не поддерживается");
                        // The "\n" splits the message into two lines in both key and value, at the
                        // same place.
                        temp.Add("Path does not even have a start node.\nSaving is not possible.", "Маршрут не имеет даже точки старта.\nСохранение невозможно.");
                        // The leading "* " is part of the key and kept in the value, so list-style
                        // lines keep their marker.
                        temp.Add("* The path does not have a well-defined end-point", "* Не определена конечная точка маршрута");
                        temp.Add("* The path has a stored and not-yet reconnected tail", "* Маршрут имеет сохраненное, но еще не подключённое окончание");
                        temp.Add("The current path is not finished:", "Текущий маршрут не завершён:");
                        temp.Add("Saving broken paths might not always work correctly.", "Сохранение битых маршрутов может не работать корректно.");
                        temp.Add("The MSTS format for defining broken paths is not understood very well.", "Формат описания битых путей в MSTS не очень хорошо понятен.");
                        temp.Add("Reopening it in TrackViewer, however, is likely to work.", "Возможно, повторное открытие в TrackViewer, будет результативно.");
                        temp.Add("Set as invalid in .pat file", "");
                        temp.Add("Closest junction is too far away", "Ближайшая стрелка слишком далеко");
                        temp.Add("Not able to place node on track", "");
                        temp.Add("Dangling siding node", "Непарный узел бокового пути");
                        temp.Add("Unknown", "Неизвестно");
                        // "1", "11" and "99" map to themselves. Only these exact strings have
                        // entries. "2" or "12", for example, have no stored value here.
                        temp.Add("1", "1");
                        temp.Add("11", "11");
                        temp.Add("99", "99");
                        temp.Add("Please restart TrackViewer in order to load the new language.", "Для смены языка интерфейса, перезапустите программу.");
                        // The angle brackets belong to the key. "<Select path>" and "Select path"
                        // would be different keys, and only the bracketed form is stored.
                        temp.Add("<Select path>", "<Маршрут>");
                        temp.Add("<Select station>", "<Станция>");
                        temp.Add("<Select platform>", "<Платформа>");
                        temp.Add("<Select siding>", "<Путь>");
                        // Shortcut help lines use a tab between the key name and its description
                        // and end in "\n". The values keep that shape so the concatenated help
                        // text lines up in columns.
                        temp.Add("ctrl-R\tReload the route\n", "ctrl-R\tПерезагрузить полигон\n");
                        // "Q\tQuit\n" has a single tab, while keys such as "C\t\tShift to
                        // center..." below have two. The tab count is part of each key.
                        temp.Add("Q\tQuit\n", "Q\tВыйти\n");
                        temp.Add("=\tZoom-in (and keep zooming)\n", "=\tПриближать непрерывно\n");
                        temp.Add("shift-=\tZoom-in\n", "shift-=\tПриблизить на 1 шаг\n");
                        temp.Add("-\tZoom-out (and keep zooming)\n", "-\tОтдалять непрерывно\n");
                        temp.Add("shift--\tZoom-out\n", "shift--\tОтдалить на 1 шаг\n");
                        temp.Add("Z\tZoom to tile\n", "Z\tВместить тайл в экран\n");
                        temp.Add("M\tToggle zoom center\n", "M\tВыбор фокуса зумирования\n");
                        temp.Add("R\tZoom reset\n", "R\tВместить полигон в экран\n");
                        temp.Add("L\tAdd label\n", "L\tСоздать бирку\n");
                        // The key has two tabs while the value has one. Only the key has to match
                        // the caller's text, so the value's spacing changes just the column
                        // alignment.
                        temp.Add("shift-C\t\tShift center to current mouse location\n", "shift-C\tЦентрировать по курсору мыши\n");
                        // The key spells out "left arrow", but the value uses an arrow glyph. The
                        // lookup still matches on the English key.
                        temp.Add("left arrow\tShift left\n", "←\tСдвиг влево\n");
                        temp.Add("down arrow\tShift down\n", "↓\tСдвиг вниз\n");
                        temp.Add("right arrow\tShift right\n", "→\tСдвиг вправо\n");
                        // "up arrow\t\tShift up\n" has two tabs in its key, while the other three
                        // arrow keys have one, and all four values use one. Each key has to match
                        // its caller's tab count separately.
                        temp.Add("up arrow\t\tShift up\n", "↑\tСдвиг вверх\n");
                        temp.Add("F5\tShow speed-limits\n", "F5\tПоказать огр.скорости\n");
                        temp.Add("shift-F5\tShow mileposts\n", "shift-F5\tПоказать пикеты\n");
                        temp.Add("F6\tShow terrain\n", "F6\tПоказать грунт\n");
                        // An untranslated value is shown in English, because the stored value is
                        // returned unchanged.
                        temp.Add("ctrl-F6\tShow DM terrain\n", "ctrl-F6\tShow DM terrain\n");
                        temp.Add("shift-F6\tShow terrain patch lines\n", "shift-F6\tПоказать линии сшивки текстур грунта\n");
                        temp.Add("F7\tshow signals\n", "F7\tПоказать сигналы\n");
                        temp.Add("F8\tShow platforms\n", "F8\tПоказать платформы\n");
                        temp.Add("shift-F8\tShow platform-names\n", "shift-F8\tПоказать названия платформ\n");
                        temp.Add("F9\tShow sidings\n", "F9\tПоказать боковые пути\n");
                        temp.Add("shift-F9\tShow siding-names\n", "shift-F9\tПоказать названия путей\n");
                        temp.Add("F10\tHighlight tracks\n", "F10\tПодсвечивать секции пути\n");
                        temp.Add("shift-F10\tHighlight items\n", "shift-F10\tПодсвечивать объекты\n");
                        temp.Add("F11\tShow path\n", "F11\tПоказывать маршруты\n");
                        temp.Add("shift-F11\tShow raw path\n", "shift-F11\tПоказывать схему маршрутов\n");
                        // Both key and value here keep two tabs, unlike the arrow entries above.
                        temp.Add("C\t\tShift to center of current path node\n", "C\t\tЦентрировать по выбранному узлу маршрута\n");
                        temp.Add("PgUp\t\tShow more of the path\n", "PgUp\t\tПоказать следующий участок маршрута\n");
                        temp.Add("PgDn\t\tShow less of the path\n", "PgDn\t\tСкрыть участок маршрута\n");
                        temp.Add("shift-PgUp\tShow the full path\n", "shift-PgUp\tОтображать весь маршрут\n");
                        temp.Add("shift-PgDn\tShow only start point of path\n", "shift-PgDn\tОтображать только начало маршрута\n");
                        temp.Add("E\t\tPlace end-point\n", "E\t\tЗадать окончание маршрута\n");
                        temp.Add("W\t\tPlace a wait-point\n", "W\t\tЗадать точку ожидания\n");
                        temp.Add("ctrl-Z\t\tUndo in path editor\n", "ctrl-Z\t\tОтменить в редакторе маршрута\n");
                        temp.Add("ctrl-Y\t\tRedo in path editor\n", "ctrl-Y\t\tПрименить в редакторе маршрута\n");
                        temp.Add("alt-?\t\tVarious keys to open submenus\n", "alt-?\t\tКлавиши доступа в подменю\n");
                        temp.Add("Keyboard shortcuts", "Горячие клавиши");
                        // Both key and value end in a space after the word for version, so text
                        // appended right after the value stays separated by one space.
                        temp.Add("This is NORVELIN TrackViewer, version ", "Утилита NORVELIN TrackViewer, версия ");
                        // This key ends in "\n" and the next key has none. Each half of the
                        // two-line text is its own entry and is matched on its own.
                        temp.Add("It is a 'Contribution' to NORVELIN, and as such\n", "Будучи сторонней разработкой,\n");
                        temp.Add("not an integral part of NORVELIN.", "не является неотъемлемой частью NORVELIN.");
                        temp.Add("Documentation is available", "Документация доступна на сайте");
                        // The key holds the → character itself. Non-ASCII characters are compared
                        // like any other, so the caller's text must contain the same character,
                        // not an ASCII arrow.
                        temp.Add("Right column → Open Rails Trackviewer", "Правая колонка → Open Rails Trackviewer");
                        temp.Add("Do you want to go to the website?", "Хотите перейти туда?");
                        temp.Add("Documentation", "Документация");
                        temp.Add("Label", "Бирка");
                        temp.Add("Delete label", "Удалить бирку");
                        temp.Add("Result of auto correcting all paths", "Результат авто-исправления всех маршрутов");
                        // The key starts with a newline and twelve spaces. That run of whitespace
                        // is part of the key and must match the caller exactly.
                        temp.Add("\n            Save the above overview", "\n            Сохранить вышеприведенный обзор");
                        // "directly" and "individually with confirmation" are plain keys without
                        // the indentation that the entries around them carry.
                        temp.Add("directly", "полностью");
                        temp.Add("individually with confirmation", "с подтверждением каждого пункта");
                        // This key has the same newline and twelve-space prefix as the save entry
                        // above, and its value keeps that prefix too.
                        temp.Add("\n            Cancel", "\n            Отказаться");
                        temp.Add("Path metadata", "Метаданные маршрута");
                        temp.Add("Path ID", "Имя *.pat-файла");
                        temp.Add("Path name", "Название маршрута");
                        temp.Add("Path start", "Начало");
                        temp.Add("Path end", "Конец");
                        temp.Add("Player path", "Маршрут игрока");
                        // Keys with leading and trailing spaces, such as " OK " and " Cancel ",
                        // are separate from "OK" and "Cancel". " OK " maps to an empty string,
                        // unlike "OK".
                        temp.Add(" OK ", "");
                        temp.Add(" Cancel ", " Отмена ");
                        temp.Add("(Un)couple Point", "Точка прицепки/отцепки");
                        // "Uncouple  " and "Couple  " end in two spaces in the key and one in the
                        // value. A caller passing only one trailing space would miss both entries.
                        temp.Add("Uncouple  ", "Отцепка ");
                        temp.Add("Couple  ", "Прицепка ");
                        // "cars, wait for " and " cars, and wait" differ in text and in where
                        // their spaces are. The first has a trailing space and the second a
                        // leading one, and both values keep the same placement.
                        temp.Add("cars, wait for ", "вагонов, ожидать ");
                        // "seconds" here and "seconds. " further down are distinct keys. The
                        // second includes a period and a trailing space, and its value keeps them.
                        temp.Add("seconds", "секунд");
                        temp.Add("Wait Point", "Точка ожидания");
                        temp.Add("Wait time: ", "Время ожидания: ");
                        temp.Add("minutes", "минут");
                        temp.Add("Lormevo advanced shunting options:", "Более сложные манёвры:");
                        // The two trailing spaces are kept in both key and value.
                        temp.Add("Wait until:  ", "Дождаться:  ");
                        // A bare ":" maps to itself. "HH:MM" on the next line does not: its value
                        // uses Cyrillic letters.
                        temp.Add(":", ":");
                        temp.Add("HH:MM", "ЧЧ:ММ");
                        temp.Add("Uncouple: keep ", "Отцепка: оставить ");
                        temp.Add(" cars, and wait", " вагонов и ждать");
                        temp.Add("seconds. ", "секунд. ");
                        temp.Add("Keep rear", "Оставить хвост");
                        temp.Add("Join and split", "Сцепка и расцепка");
                        temp.Add("AI train request to pass red signal", "Другой поезд запросил проследование зпрещающего сигнала");
                        temp.Add("Blow horn for", "Подавать сигнал");
                        // The 11 in the text is shown to the user as is. This table does not give
                        // it any meaning.
                        temp.Add("seconds.  11 = American horn sequence.", "секунд.  11 = американская последовательность.");
                        temp.Add("Wait time code as decimal =", "Время ожидания в десятичном формате =");
                        // "00000" and "0000" have different lengths and so are different keys.
                        // Both map to themselves.
                        temp.Add("00000", "00000");
                        temp.Add("hexadecimal =", "в шестнадцатиричном =");
                        temp.Add("0000", "0000");
                        temp.Add("Charting the path", "Составляю профиль пути");
                        // This key is the next two keys joined without a space after "file.".
                        // Looking up the joined text returns this entry's Russian, which is worded
                        // differently from the two halves' values placed side by side.
                        temp.Add("Save the data of the chart in json format into a .js file.The saved data can then be used to show the chart on an HTML5 canvas.", "Сохранить эту диаграмму в формате json (*.js-файл). Сохранённые данные возможно просматрвать в HTML5 canvas.");
                        temp.Add("Save json", "Сохранить json");
                        temp.Add("Save the data of the chart in json format into a .js file.", "Сохранить профиль пути в формате json в *.js-файле.");
                        temp.Add("The saved data can then be used to show the chart on an HTML5 canvas.", "Эти данные можно использовать для просмотра профиля пути в HTML5 canvas.");
                        // An underscore before a letter marks its access key in the menu text. The
                        // value keeps the marker on the letter that should get the access key.
                        temp.Add("_File", "_Файл");
                        temp.Add("(Re)load route (ctrl-R)", "(Пере)загрузить полигон (ctrl-R)");
                        temp.Add("Select install folder", "Выбор сборки");
                        temp.Add("Select route", "Выбор полигона");
                        temp.Add("Search by index", "Найти");
                        temp.Add("Search trackNode", "Узел ж/д сети");
                        temp.Add("Search trackNode for roads", "Узел дорожной сети");
                        temp.Add("Search trackItem", "Объект ж/д сети");
                        temp.Add("Search trackItem for roads", "Объект дорожной сети");
                        temp.Add("Quit (Q)", "Выйти (Q)");
                        temp.Add("_View", "_Вид");
                        temp.Add("Center around station", "Показать станцию");
                        temp.Add("Center around platform", "Показать платформу");
                        temp.Add("Center around siding", "Показать путь");
                        temp.Add("Paths", "Маршрут");
                        temp.Add("Show path (F11)", "Выбраный маршрут (F11)");
                        temp.Add("Show raw path from .pat file (shift-F11)", "Схема маршрута из .pat-файла (shift-F11)");
                        temp.Add("Track Coloring", "Раскраска путей");
                        temp.Add("Color tracks", "Разноцветные секции");
                        temp.Add("Highlight tracks (F10)", "Подсвечивать секции (F10)");
                        temp.Add("Additional views", "Дополнительно отображать");
                        temp.Add("Show inset", "Мини-карту");
                        temp.Add("Show world tiles", "Используемые тайлы");
                        temp.Add("Show grid lines", "Сетку");
                        temp.Add("Show scale ruler", "Линейный масштаб");
                        temp.Add("Show longitude/latitude", "Широту/долготу");
                        temp.Add("Labels", "Бирки");
                        temp.Add("Show labels", "Показать бирки");
                        temp.Add("For adding a label, press L", "Чтобы добавить бирку, нажмите L");
                        temp.Add("Load labels", "Загрузить бирки");
                        temp.Add("Save labels", "Сохранить бирки");
                        temp.Add("Save current zoom", "Сохранить текущий масштаб");
                        temp.Add("Restore saved zoom", "Вернуться к сохранённому масштабу");
                        temp.Add("Zoom in (=)", "Приблизить (=)");
                        temp.Add("Zoom out (-)", "Отдалить (-)");
                        temp.Add("Zoom to tile (Z)", "Тайл во весь эеран (Z)");
                        temp.Add("Zoom reset (R)", "Полигон во весь экран (R)");
                        temp.Add("Anti aliasing (needs restart)", "Сглаживание (нужна перезагрузка)");
                        // The key has an underscore before "items", but the value has none, so the
                        // Russian text carries no underscore marker.
                        temp.Add("Track _items", "Объекты");
                        temp.Add("Show all items", "Показать все объекты");
                        temp.Add("Show no items", "Скрыть все объекты");
                        temp.Add("Highlight items (shift-F10)", "Подсвечивать объекты (shift-F10)");
                        temp.Add("Junctions/ends", "Сопряжения/концы путей");
                        temp.Add("Show junctions", "Отображать стрелки");
                        temp.Add("Show end nodes", "Отображать концевые секции");
                        temp.Add("Show crossovers", "Отображать крестовины");
                        temp.Add("Sidings", "Боковые пути");
                        temp.Add("Show siding markers (F9)", "Отображать маркеры путей (F9)");
                        temp.Add("Show siding names (shift-F9)", "Отображать названия путей (shift-F9)");
                        temp.Add("Platforms", "Платформы");
                        temp.Add("Show platform markers (F8)", "Отображать маркеры платформ (F8)");
                        // "Show platform names (shift-F8)" and "Show station names (shift-F8)"
                        // both mention shift-F8 but are separate keys with separate values.
                        temp.Add("Show platform names (shift-F8)", "Отображать названия платформ (shift-F8)");
                        temp.Add("Show station names (shift-F8)", "Отображать имена станций (shift-F8)");
                        temp.Add("Interactives", "Объекты взаимодействия");
                        temp.Add("Show signals (F7)", "Отображать сигналы (F7)");
                        temp.Add("Show also other signals", "Отображать прочие сигналы");
                        temp.Add("Show level crossings", "Отображать переезды");
                        temp.Add("Show hazards", "Отображать угрозы");
                        temp.Add("Show fuel/pickups", "Отображать экипировочные устройства");
                        temp.Add("Show sound regions", "Отображать звуковые зоны");
                        temp.Add("Posts", "Знаки");
                        temp.Add("Show speed limits (F5)", "Отображать ограничения скорости (F5)");
                        temp.Add("Show mileposts (shift-F5)", "Отображать пикеты (shift-F5)");
                        temp.Add("Roads", "Дороги");
                        temp.Add("Draw roads", "Отображать дороги");
                        temp.Add("Show car spawners", "Отображать генераторы движения");
                        temp.Add("Show road crossings", "Отображать перекрёстки");
                        temp.Add("_Statusbar", "_Статус-строка");
                        temp.Add("Show vector section info", "Сведения о секции пути");
                        temp.Add("Show PAT file info", "Сведения о файле маршрута");
                        temp.Add("Show Path info", "Сведения о маршруте");
                        temp.Add("Show terrain info", "Сведения о грунте");
                        temp.Add("Show signal info", "Сведения о сигнале");
                        temp.Add("Show platform/station names", "Названия платформ/станций");
                        temp.Add("_Preferences", "_Настройки");
                        temp.Add("Zooming is centered on mouse (M)", "Фокус зумирования центрируется мышью (M)");
                        temp.Add("Use miles i.s.o. meters", "Использовать мили вместо метров");
                        temp.Add("Select language", "Выбрать язык");
                        temp.Add("Highlight last-drawn section", "Подсвечивать крайний сегмент");
                        temp.Add("Enable editing", "Разрешить редактирование");
                        temp.Add("Show current mouse action", "Отображать текущее действие мыши");
                        temp.Add("Shift-PgUp also extends path", "");
                        // The underscore here sits after a letter rather than before the first
                        // word. The text is stored as written and decides which letter becomes the
                        // access key.
                        temp.Add("Path-_Editor", "Работа_ с маршрутами");
                        // The "==" runs on both ends are part of the key and are kept in the
                        // value.
                        temp.Add("==Supporting MSTS paths only==", "==Поддерживаются только маршруты MSTS==");
                        temp.Add("Load path", "Загрузить маршрут");
                        temp.Add("Show other paths", "Показать другие маршруты");
                        temp.Add("Save path", "Сохранить маршрут");
                        temp.Add("Save visited stations", "Сгенерировать список станций");
                        temp.Add("Show chart", "Показать план и профиль");
                        temp.Add("New path", "Новый маршрут");
                        temp.Add("Extend with other path", "Объединить с другим маршрутом");
                        temp.Add("Edit path metadata", "Редактировать метаданные маршрута");
                        temp.Add("Reverse path", "Обратить маршрут");
                        // Escaped quotes are part of the displayed value. The key has no quotes.
                        temp.Add("Auto-fix all broken nodes", "Авто-исправление всех \"битых\" узлов");
                        temp.Add("Auto-fix all broken paths", "Авто-исправление всех \"битых\" маршрутов");
                        temp.Add("_Terrain", "_Ландшафт");
                        temp.Add("Show terrain textures (F6)", "Отображать текстуры грунта (F6)");
                        temp.Add("Show DM terrain textures (ctrl-F6)", "Отображать DM текстуры грунта (ctrl-F6)");
                        temp.Add("Show patch lines (shift-F6)", "Отображать линии сшивки текстур (shift-F6)");
                        temp.Add("Memory reduction options", "Варианты экономии памяти");
                        temp.Add("No reduction", "Без ограничения");
                        temp.Add("Automatic reduction", "Автоматически");
                        // Factors 2, 4, 8 and 16 each have their own fixed key with no slot. A
                        // text such as "Reduce by linear factor 32" has no entry here, because
                        // nothing parses the number.
                        temp.Add("Reduce by linear factor 2", "Уменьшить на линейный коэффициент 2");
                        temp.Add("Reduce by linear factor 4", "Уменьшить на линейный коэффициент 4");
                        temp.Add("Reduce by linear factor 8", "Уменьшить на линейный коэффициент 8");
                        temp.Add("Reduce by linear factor 16", "Уменьшить на линейный коэффициент 16");
                        temp.Add("_Help", "_Инфо");
                        temp.Add("Shortcuts", "Горячие клавиши");
                        // "About", "AboutActEdit" and "About Activity Editor" are three keys. The
                        // first two share the value "О программе".
                        temp.Add("About", "О программе");
                        temp.Add("Select paths to draw", "Выберите маршруты для отображения");
                        temp.Add("Clear all", "Скрыть всё");
                        temp.Add("Search", "Поиск");
                        // These tooltip texts are long full-sentence keys. Any change to their
                        // wording in the caller needs the same change here, or the lookup no
                        // longer finds them.
                        temp.Add("Shows tileX and tileZ of the world location at the mouse pointer", "Координаты квадрата под указателем мыши");
                        temp.Add("Shows X-coordinate (without tileX) at the mouse pointer", "Долгота точки под указателем мыши");
                        temp.Add("Shows Z-coordinate (without tileZ) at the mouse pointer", "Широта точки под указателем мыши");
                        temp.Add("Trackindex", "Каталог путей");
                        temp.Add("Index in the Track DataBase (.tdb) file", "Номер в базе путей (*.tdb-файле)");
                        temp.Add("Item", "Элемент");
                        // This is the last Add before the flag is set. New entries belong above
                        // the assignment below. An Add placed after it would still run inside the
                        // same fill but after TableInitialized is true, so a failure there would
                        // not cause a retry.
                        temp.Add("Any other relevant information. Make your choice via Statusbar menu", "Прочая информация. Выберите через меню статус-строки");
                        // The flag is set only after the last Add succeeds. If any Add throws,
                        // later calls see false and run the fill again into the same table.
                        TableInitialized = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns a new, empty table on every call. This language supplies no plural message
        /// entries here, and callers can change the returned table without touching any shared
        /// state.
        /// </summary>
        public static System.Collections.Hashtable GetMsgidPluralTable() {
            // The no-argument Hashtable starts with zero entries, so Count is 0 and any key lookup
            // on it finds nothing.
            System.Collections.Hashtable temp = new System.Collections.Hashtable();
            // Nothing here keeps a reference to the table after it is returned. Filling it does
            // not affect a later call, which builds another one.
            return temp;
        }
    }
}

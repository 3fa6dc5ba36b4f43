/*
 * Supplies Simplified Chinese text for TrackViewer's interface by putting a fixed in-code table in
 * front of the gettext resource manager it derives from. Lookups arrive through GetString or
 * GetPluralString, and each first checks whether the culture name begins with "zh". If it does,
 * the exact English message id is looked up in the table. A hit returns the table's text directly,
 * while a miss, or any other culture, passes the same arguments on to the base class. The table is
 * static and built once for the type, so every instance shares it, and nothing beyond construction
 * with a base name has to happen before lookups.
 */
using System.Collections.Generic;
using System.Globalization;
using GNU.Gettext;

namespace NORVELIN.TrackViewer.UserInterface
{
    /// <summary>
    /// Minimal Simplified Chinese catalog for TrackViewer, used for zh-* cultures.
    /// Messages not in this catalog fall back to the normal gettext resources.
    /// </summary>
    internal sealed class ChineseGettextResourceManager : GettextResourceManager
    {
        /// <summary>
        /// Keys are the English message ids and must match them character for character: the
        /// Dictionary uses the default ordinal, case-sensitive string comparer, so trailing spaces
        /// ("Wait time: "), padding (" OK "), tabs and newlines ("Q\tQuit\n") are part of the key.
        /// The collection initializer calls Add, so a duplicate key would throw while the type is
        /// initialized and make the whole class unusable. Menu entries keep the letter that follows
        /// the underscore in the key, so "_File" becomes "文件(_F)" with the same F after the
        /// underscore.
        /// </summary>
        static readonly Dictionary<string, string> SimplifiedChinese = new Dictionary<string, string>
        {
            { "_File", "文件(_F)" },
            { "(Re)load route (ctrl-R)", "重新加载线路 (Ctrl-R)" },
            { "Select install folder", "选择安装目录" },
            { "Select route", "选择线路" },
            { "Select activity", "选择任务" },
            { "Search by index", "按索引查找" },
            { "Search trackNode", "查找轨道节点" },
            { "Search trackNode for roads", "查找道路节点" },
            { "Search trackItem", "查找轨道对象" },
            { "Search trackItem for roads", "查找道路对象" },
            { "Quit (Q)", "退出 (Q)" },

            { "_View", "视图(_V)" },
            { "Center around station", "居中到车站" },
            { "Center around platform", "居中到站台" },
            { "Center around siding", "居中到侧线" },
            { "Paths", "路径" },
            { "Show path (F11)", "显示路径 (F11)" },
            { "Show raw path from .pat file (shift-F11)", "显示 .pat 原始路径 (Shift-F11)" },
            { "Track Coloring", "轨道着色" },
            { "Color tracks", "轨道彩色显示" },
            { "Highlight tracks (F10)", "高亮轨道 (F10)" },
            { "Additional views", "附加视图" },
            { "Show inset", "显示小地图" },
            { "Show world tiles", "显示世界地块" },
            { "Show grid lines", "显示网格线" },
            { "Show scale ruler", "显示比例尺" },
            { "Show longitude/latitude", "显示经纬度" },
            { "Labels", "标签" },
            { "Show labels", "显示标签" },
            { "Load labels", "加载标签" },
            { "Save labels", "保存标签" },
            { "For adding a label, press L", "按 L 添加标签" },
            { "Save current zoom", "保存当前缩放" },
            { "Restore saved zoom", "恢复已保存缩放" },
            { "Zoom in (=)", "放大 (=)" },
            { "Zoom out (-)", "缩小 (-)" },
            { "Zoom to tile (Z)", "缩放到地块 (Z)" },
            { "Zoom reset (R)", "重置缩放 (R)" },
            { "Anti aliasing (needs restart)", "抗锯齿 (需要重启)" },

            { "Track _items", "轨道对象(_I)" },
            { "Show all items", "显示全部对象" },
            { "Show no items", "隐藏全部对象" },
            { "Highlight items (shift-F10)", "高亮对象 (Shift-F10)" },
            { "Junctions/ends", "道岔/端点" },
            { "Show junctions", "显示道岔" },
            { "Show end nodes", "显示端点" },
            { "Show crossovers", "显示渡线" },
            { "Sidings", "侧线" },
            { "Show siding markers (F9)", "显示侧线标记 (F9)" },
            { "Show siding names (shift-F9)", "显示侧线名称 (Shift-F9)" },
            { "Platforms", "站台" },
            { "Show platform markers (F8)", "显示站台标记 (F8)" },
            { "Show platform names (shift-F8)", "显示站台名称 (Shift-F8)" },
            { "Show station names (shift-F8)", "显示车站名称 (Shift-F8)" },
            { "Interactives", "交互对象" },
            { "Show signals (F7)", "显示信号机 (F7)" },
            { "Show also other signals", "显示其他信号机" },
            { "Show level crossings", "显示平交道口" },
            { "Show hazards", "显示危险点" },
            { "Show fuel/pickups", "显示补给点" },
            { "Show sound regions", "显示声音区域" },
            { "Show events", "显示事件" },
            { "Show event names", "显示事件名称" },
            { "Posts", "标志" },
            { "Show speed limits (F5)", "显示限速标 (F5)" },
            { "Show mileposts (shift-F5)", "显示里程标 (Shift-F5)" },
            { "Roads", "道路" },
            { "Draw roads", "绘制道路" },
            { "Show car spawners", "显示车辆生成点" },
            { "Show road crossings", "显示道路交叉" },

            { "_Statusbar", "状态栏(_S)" },
            { "Show vector section info", "显示向量区段信息" },
            { "Show PAT file info", "显示 PAT 文件信息" },
            { "Show Path info", "显示路径信息" },
            { "Show terrain info", "显示地形信息" },
            { "Show signal info", "显示信号信息" },
            { "Show platform/station names", "显示站台/车站名称" },

            { "_Preferences", "首选项(_P)" },
            { "Zooming is centered on mouse (M)", "以鼠标为中心缩放 (M)" },
            { "Use miles i.s.o. meters", "使用英里而不是米" },
            { "Select language", "选择语言" },
            { "Highlight last-drawn section", "高亮最后绘制区段" },
            { "Enable editing", "启用编辑" },
            { "Show current mouse action", "显示当前鼠标动作" },
            { "Shift-PgUp also extends path", "Shift-PgUp 同时延长路径" },

            { "Path-_Editor", "路径编辑器(_E)" },
            { "==Supporting MSTS paths only==", "==仅支持 MSTS 路径==" },
            { "Load path", "加载路径" },
            { "Show other paths", "显示其他路径" },
            { "Save path", "保存路径" },
            { "Save visited stations", "保存经由车站" },
            { "Show chart", "显示图表" },
            { "New path", "新建路径" },
            { "Extend with other path", "用其他路径延长" },
            { "Edit path metadata", "编辑路径信息" },
            { "Reverse path", "反转路径" },
            { "Auto-fix all broken nodes", "自动修复全部断点" },
            { "Auto-fix all broken paths", "自动修复全部断开路径" },

            { "_Terrain", "地形(_T)" },
            { "Show terrain textures (F6)", "显示地形纹理 (F6)" },
            { "Show DM terrain textures (ctrl-F6)", "显示 DM 地形纹理 (Ctrl-F6)" },
            { "Show patch lines (shift-F6)", "显示地形块边线 (Shift-F6)" },
            { "Memory reduction options", "内存占用选项" },
            { "No reduction", "不降低" },
            { "Automatic reduction", "自动降低" },
            { "Reduce by linear factor 2", "线性降低 2 倍" },
            { "Reduce by linear factor 4", "线性降低 4 倍" },
            { "Reduce by linear factor 8", "线性降低 8 倍" },
            { "Reduce by linear factor 16", "线性降低 16 倍" },

            { "_Help", "帮助(_H)" },
            { "Shortcuts", "快捷键" },
            { "Documentation", "文档" },
            { "About", "关于" },

            { "Trackindex", "轨道索引" },
            { "Item", "对象" },
            { "Shows tileX and tileZ of the world location at the mouse pointer", "显示鼠标位置所在世界地块的 tileX 和 tileZ" },
            { "Shows X-coordinate (without tileX) at the mouse pointer", "显示鼠标位置的 X 坐标，不含 tileX" },
            { "Shows Z-coordinate (without tileZ) at the mouse pointer", "显示鼠标位置的 Z 坐标，不含 tileZ" },
            { "Index in the Track DataBase (.tdb) file", "轨道数据库 (.tdb) 文件中的索引" },
            { "Any other relevant information. Make your choice via Statusbar menu", "其他相关信息，可在状态栏菜单中选择" },

            { "Path metadata", "路径信息" },
            { "Path ID", "路径 ID" },
            { "Path name", "路径名称" },
            { "Path start", "路径起点" },
            { "Path end", "路径终点" },
            { "Player path", "玩家路径" },
            { "Wait Point", "等待点" },
            { "Wait time: ", "等待时间：" },
            { "minutes", "分钟" },
            { "seconds", "秒" },
            { "Openrails advanced shunting options:", "Open Rails 高级调车选项：" },
            { "Wait until:  ", "等待到：" },
            { "Uncouple: keep ", "解编：保留" },
            { " cars, and wait", " 节车，并等待" },
            { "seconds. ", "秒。" },
            { "Keep rear", "保留后部" },
            { "Join and split", "连挂并分离" },
            { "AI train request to pass red signal", "AI 列车请求越过红灯" },
            { "Blow horn for", "鸣笛持续" },
            { "seconds.  11 = American horn sequence.", "秒。11 = 美式鸣笛序列。" },
            { "Wait time code as decimal =", "等待时间代码 十进制 =" },
            { "hexadecimal =", "十六进制 =" },
            { " OK ", " 确定 " },
            { " Cancel ", " 取消 " },

            { "Charting the path", "路径图表" },
            { "Save json", "保存 json" },
            { "Save the data of the chart in json format into a .js file.", "将图表数据以 json 格式保存到 .js 文件。" },
            { "The saved data can then be used to show the chart on an HTML5 canvas.", "保存的数据可用于在 HTML5 canvas 上显示图表。" },

            { "Trackviewer Path Editor", "路径编辑器" },
            { "<Select path>", "<选择路径>" },
            { "<Select station>", "<选择车站>" },
            { "<Select platform>", "<选择站台>" },
            { "<Select siding>", "<选择侧线>" },
            { "Please restart TrackViewer in order to load the new language.", "请重启路径编辑器以加载新语言。" },
            { "Loading route...", "正在加载线路..." },
            { "Loading .pat file ...", "正在加载 .pat 文件..." },
            { "Processing .pat file ...", "正在处理 .pat 文件..." },
            { "Loading trackfile .trk ...", "正在加载 .trk 线路文件..." },
            { "Loading track database .tdb ...", "正在加载 .tdb 轨道数据库..." },
            { "Loading tsection.dat ...", "正在加载 tsection.dat ..." },
            { "Loading road track database .rdb ...", "正在加载 .rdb 道路轨道数据库..." },
            { "Finding the angles to draw signals, endnodes, ...", "正在计算信号机、端点等对象的绘制角度..." },
            { "Route cannot be loaded. Sorry", "无法加载线路。" },
            { "Directory is not a valid install directory.\nThe install directory needs to contain ROUTES, GLOBAL, ...", "该目录不是有效安装目录。\n安装目录需要包含 ROUTES、GLOBAL 等文件夹。" },
            { "Do you want to continue?", "是否继续？" },
            { "Do you really want to Quit?", "确定要退出吗？" },
            { "The path you are working on has un-saved changes.\n", "当前路径有未保存的更改。\n" },
            { "Path has been modified. Loading a new path will discard changes.", "路径已修改。加载新路径将丢弃当前更改。" },
            { "Path does not even have a start node.\nSaving is not possible.", "路径还没有起点。\n无法保存。" },
            { "* The path does not have a well-defined end-point", "* 路径没有明确的终点" },
            { "* The path has a stored and not-yet reconnected tail", "* 路径有已保存但尚未重新连接的尾段" },
            { "The current path is not finished:", "当前路径尚未完成：" },
            { "Saving broken paths might not always work correctly.", "保存断开路径不一定总是可靠。" },
            { "The MSTS format for defining broken paths is not understood very well.", "MSTS 对断开路径的格式定义并不完全清晰。" },
            { "Reopening it in TrackViewer, however, is likely to work.", "不过在路径编辑器中重新打开通常可以正常工作。" },
            { "The selected path contains no or only 1 node. The current path was not extended.", "所选路径没有节点或只有 1 个节点，当前路径未被延长。" },
            { "The selected path has been added as tail and then reconnected.", "所选路径已作为尾段添加并重新连接。" },
            { "The selected path has been added as tail. It was not possible to reconnect automatically.", "所选路径已作为尾段添加，但无法自动重新连接。" },
            { "Reversing broken paths is not supported", "不支持反转断开路径" },
            { "Reversing a path without start node is not supported", "不支持反转没有起点的路径" },
            { "Reversing a path without end node is not supported", "不支持反转没有终点的路径" },
            { "Place start point", "放置起点" },
            { "Remove start point", "移除起点" },
            { "Clear path (keep tail)", "清空路径 (保留尾段)" },
            { "Change start direction", "改变起点方向" },
            { "Place end point", "放置终点" },
            { "Remove end point", "移除终点" },
            { "Place reversal point", "放置折返点" },
            { "Remove reversal point", "移除折返点" },
            { "Place wait point", "放置等待点" },
            { "Edit wait point", "编辑等待点" },
            { "Remove wait point", "移除等待点" },
            { "Take other exit", "选择另一出口" },
            { "Add passing path", "添加通过路径" },
            { "Start passing path", "开始通过路径" },
            { "Remove passing path", "移除通过路径" },
            { "Fix invalid point", "修复无效点" },
            { "Delete rest of path", "删除后续路径" },
            { "Cut path here and store its tail", "从此处剪断路径并保存尾段" },
            { "Auto-fix broken points", "自动修复断点" },
            { "Reconnect to tail", "重新连接到尾段" },
            { "Reconnect passing path", "重新连接通过路径" },
            { "Draw path until here", "绘制路径到此处" },
            { "Draw path until next broken point", "绘制到下一个断点" },
            { "Set as invalid in .pat file", "在 .pat 文件中标记为无效" },
            { "Closest junction is too far away", "最近的道岔距离太远" },
            { "Not able to place node on track", "无法将节点放置到轨道上" },
            { "Dangling siding node", "悬空侧线节点" },
            { "Unknown", "未知" },
            { "Select broken path color", "选择断开路径颜色" },
            { "Select path color (main)", "选择主路径颜色" },
            { "Select path color (siding)", "选择侧线路径颜色" },
            { "Select background color", "选择背景颜色" },
            { "Select text color", "选择文字颜色" },
            { "Select item text color", "选择对象文字颜色" },
            { "Select junction color", "选择道岔颜色" },
            { "Select endnode color", "选择端点颜色" },
            { "Select siding color", "选择侧线颜色" },
            { "Select crossing color", "选择平交道口颜色" },
            { "Select road crossing color", "选择道路交叉颜色" },
            { "Select speedpost color", "选择限速标颜色" },
            { "Select event color", "选择事件颜色" },
            { "Select other-paths color", "选择其他路径颜色" },
            { "The .json file could not be read properly.", "无法正确读取 .json 文件。" },
            { "Some labels could not be read properly.", "部分标签无法正确读取。" },
            { "None of the labels could be read properly", "所有标签都无法正确读取" },
            { "There were no labels read", "没有读取到标签" },
            { "Keyboard shortcuts", "键盘快捷键" },
            { "Q\tQuit\n", "Q\t退出\n" },
            { "F11\tShow path\n", "F11\t显示路径\n" },
            { "ctrl-Z\t\tUndo in path editor\n", "Ctrl-Z\t\t路径编辑器撤销\n" },
            { "ctrl-Y\t\tRedo in path editor\n", "Ctrl-Y\t\t路径编辑器重做\n" },
        };

        /// <summary>
        /// Only the base name goes to the gettext base class. The translation table is static, so
        /// the constructor has no per-instance state to set up.
        /// </summary>
        public ChineseGettextResourceManager(string baseName) : base(baseName) { }

        /// <summary>
        /// Overload used when the caller supplies no culture. It delegates to the two-argument
        /// override below so that both entry points share one Chinese check and one fallback path.
        /// </summary>
        public override string GetString(string msgid)
        {
            // CurrentUICulture is read on every call, not stored, so changing the thread's UI
            // culture changes the language of later lookups without creating a new manager.
            return GetString(msgid, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Resolves a single message: first the static table for a Chinese culture, then the
        /// gettext resources of the base class.
        /// </summary>
        public override string GetString(string msgid, CultureInfo culture)
        {
            // The culture test runs first and the && short-circuits, so non-Chinese cultures never
            // touch the table. Example: culture "zh-CN" with msgid "Show events" returns "显示事件".
            // The same msgid with "en-US" skips the table entirely. With a Chinese culture, a null
            // msgid makes Dictionary.TryGetValue throw ArgumentNullException before the base class
            // is reached.
            if (IsSimplifiedChinese(culture) && SimplifiedChinese.TryGetValue(msgid, out var translation))
                return translation;
            // Reached on a miss or for a non-Chinese culture. The original culture is passed
            // through unchanged, so a zh culture whose msgid is absent from the table still gets
            // whatever the base resources hold for that culture.
            return base.GetString(msgid, culture);
        }

        /// <summary>
        /// Plural form of the lookup. It uses the same table and the same culture test as
        /// GetString, but it keys on the singular msgid only.
        /// </summary>
        public override string GetPluralString(string msgid, string msgidPlural, long n, CultureInfo culture)
        {
            // On a hit, msgidPlural and n are not looked at. The singular entry's translation
            // comes back for every count, so n = 1 and n = 5 give the same text. Only msgids that
            // appear in the table are affected.
            if (IsSimplifiedChinese(culture) && SimplifiedChinese.TryGetValue(msgid, out var translation))
                return translation;
            // On a miss, all four arguments go to the base class unchanged, so for other cultures
            // the plural selection by n is left to the gettext resources.
            return base.GetPluralString(msgid, msgidPlural, n, culture);
        }

        /// <summary>
        /// Decides whether the in-code table applies. The result depends only on the culture's name
        /// prefix, not on region or script.
        /// </summary>
        static bool IsSimplifiedChinese(CultureInfo culture)
        {
            // A null culture yields false, so a null argument goes straight to the base class
            // rather than failing here. The prefix test is ordinal and ignores case, so "zh",
            // "zh-CN", "zh-TW" and "ZH-cn" all match. The invariant culture, whose Name is an
            // empty string, does not match.
            return culture != null && culture.Name.StartsWith("zh", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}

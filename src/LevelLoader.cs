/*
 * Builds one level's board from the text config that ConfigReader returns for a level number.
 * LoadLevel empties every per-level collection, then LoadLevelConfig splits the text into sections
 * and fills the per-cell layers (tiles, items with their ItemData, jelly, oil, locks, hide-config
 * items), along with spawners, roads, bars, exits, from-to links, ratios, magic choices and game
 * targets. Cells are addressed as x * column + y, and coordinate pairs read from the text are
 * flipped with x = row - 1 - r. The loaders run in a fixed order because later ones read, and
 * often overwrite, what earlier ones built. A single static Instance keeps the result for other
 * code to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Persistent singleton that owns the parsed data of the current level; callers run LoadLevel and
/// then read the public lists and fields, which stay filled until the next LoadLevel clears them.
/// </summary>
public class LevelLoader : MonoBehaviour {
	/// <summary>
	/// Level number passed to ConfigReader.ReadConfig and ReadHideConfig; LoadLevel overwrites it
	/// before parsing.
	/// </summary>
	public int level = 1;
	[HideInInspector]
	public int moves = 99;
	[HideInInspector]
	public bool timeMode;
	public int timeTotal;

	public static LevelLoader Instance;
	[HideInInspector]
	public int row;
	[HideInInspector]
	public int column;
	[HideInInspector]
	public int ColorCount = 5;
	[HideInInspector]
	public Dictionary<string, string> names = new Dictionary<string, string>();
	[HideInInspector]
	public List<TileType> tileLayerData = new List<TileType>();
	[HideInInspector]
	public List<int> spawnerTileData = new List<int>();
	[HideInInspector]
	public List<ItemType> itemLayerData = new List<ItemType>();
	[HideInInspector]
	public List<ItemType> hideConfigItemLayerData = new List<ItemType>();
	/// <summary>
	/// Per-cell ItemData kept parallel to itemLayerData; loaders that change a cell's item also
	/// replace or edit the matching entry here.
	/// </summary>
	public List<ItemData> itemDetailedInfomation = new List<ItemData>();
	[HideInInspector]
	public List<JellyType> jellyLayerData = new List<JellyType>();
	/// <summary>
	/// Filled with one entry per bear code, and only when the bear target is added.
	/// </summary>
	public List<TargetBearData> bearLayerData = new List<TargetBearData>();
	[HideInInspector]
	public List<LockType> lockLayerData = new List<LockType>();
	[HideInInspector]
	public List<OilType> oilLayerData = new List<OilType>();
	public List<int> movableOilLayerData = new List<int>();
	/// <summary>
	/// Raw footcloth layer; its non-zero cells are subtracted from the footcloth target.
	/// </summary>
	public List<int> footclothValue = new List<int>();
	[HideInInspector]
	public List<GameTarget> gameTargetData = new List<GameTarget>();
	/// <summary>
	/// Maps a target cell to its single source cell; when fromOneToMulti is set it holds only the
	/// entries read before the first repeated target.
	/// </summary>
	public Dictionary<Vector2, Vector2> fromToDict = new Dictionary<Vector2, Vector2>();
	/// <summary>
	/// Target cell to all of its source cells; filled only when some target has more than one
	/// source.
	/// </summary>
	public Dictionary<Vector2Int, List<Vector2Int>> dictMultipleFromTo = new Dictionary<Vector2Int, List<Vector2Int>>();
	/// <summary>
	/// Ratio values keyed by their config name; only positive values are stored.
	/// </summary>
	public Dictionary<string, int> ratioDict = new Dictionary<string, int>();
	/// <summary>
	/// Each inner list is one road path of flipped cell coordinates, in config order.
	/// </summary>
	public List<List<Vector2>> roadData = new List<List<Vector2>>();
	/// <summary>
	/// Each inner list holds exactly two points, the two cells a bar sits between.
	/// </summary>
	public List<List<Vector2>> barData = new List<List<Vector2>>();
	/// <summary>
	/// Flat copy of the timer layer; timebombs are placed from timebommValueMatrix.
	/// </summary>
	public List<string> timebombValue = new List<string>();
	/// <summary>
	/// Timer layer as rows of strings; LoadMatrixTimebomb reads entry (i, j) as cell i * column +
	/// j.
	/// </summary>
	public List<List<string>> timebommValueMatrix = new List<List<string>>();
	/// <summary>
	/// Raw map value per cell: 0 means no tile and 1 a playable tile.
	/// </summary>
	public List<int> mapValue = new List<int>();


	internal bool loading = false;

	/// <summary>
	/// Charge needed for the magic; 200 unless the config gives magic_charge_need, and not reset
	/// between levels.
	/// </summary>
	public int magicChargePoint = 200;
	public int magicChargeColor;
	public int magicChargeTool = 4;
	public int fxBurstCount = 70;

	/// <summary>
	/// Set when the target section asks for the automatic oil target, even if no oil cell is found.
	/// </summary>
	public bool AutoOilTarget = false;

	/// <summary>
	/// Parsed help_screen matrix; the list is replaced, not refilled, when the level has help.
	/// </summary>
	public List<int> helpScreen = new List<int>();
	/// <summary>
	/// Flipped cells listed under help_points.
	/// </summary>
	public List<Vector2> helpPointsList = new List<Vector2>();

	/// <summary>
	/// Pre-game magic choices: 0 for beforelineline, 1 for beforebombbomb, 2 for beforesame.
	/// </summary>
	public List<int> magicSelectList = new List<int>();

	/// <summary>
	/// True exactly when the help section is non-empty.
	/// </summary>
	public bool hasHelp;

	public List<int> magicGameingList = new List<int>();

	/// <summary>
	/// Set by LoadFromTo when one target cell is fed by more than one source; readers must then use
	/// dictMultipleFromTo.
	/// </summary>
	public bool fromOneToMulti = false;

	/// <summary>
	/// One flag per cell, true where a road passes; used to strip jelly from road cells.
	/// </summary>
	List<bool> bRoadData = new List<bool>();

	/// <summary>
	/// Trimmed helping_magic_gaming value; emptied on each load.
	/// </summary>
	public string helpMagic;
	public string helpImage;

	/// <summary>
	/// Flipped cell from helping_magic_gaming_points; keeps its old value when that key is absent.
	/// </summary>
	public Vector2 helpMagicPoint;
	/// <summary>
	/// Flipped cells from the exit list.
	/// </summary>
	public List<Vector2> mapExitData = new List<Vector2>();

	private int iFrameCount = 0;

	private float fTimePassed = 0f;
	private float fFPS = 0;
	private float fFPSMeasuringDelta = 0.5f;

	/// <summary>
	/// Per-cell bear codes; LoadBear turns any code not allowed on its cell into '0'.
	/// </summary>
	List<string> bearTypes = new List<string>();

	/// <summary>
	/// Only the first instance becomes Instance and survives scene loads; a later instance leaves
	/// Instance pointing at the first one.
	/// </summary>
	void Awake() {
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public void OnGUI() {
	}

	public void Update() {
	}

	/// <summary>
	/// Stores the level number, empties all per-level state and parses the config. Every loader
	/// appends with Add, so skipping ClearDatas would put the new level's cells after the old ones
	/// and break every index.
	/// </summary>
	public void LoadLevel(int lv) {
		level = lv;
		ClearDatas();
		LoadLevelConfig();
	}

	/// <summary>
	/// Empties collections instead of reallocating them, so references that other code holds stay
	/// valid. The null checks cover public lists that may have been set to null from outside. row,
	/// column, hasHelp, helpImage and helpMagicPoint are not reset here; LoadLevelConfig overwrites
	/// the values it reads.
	/// </summary>
	private void ClearDatas() {
		AutoOilTarget = false;
		fromOneToMulti = false;
		if (names != null) {
			names.Clear();
		}

		if (tileLayerData != null) {
			tileLayerData.Clear();
		}

		if (spawnerTileData != null) {
			spawnerTileData.Clear();
		}

		if (itemLayerData != null) {
			itemLayerData.Clear();
		}

		if (itemDetailedInfomation != null) {
			itemDetailedInfomation.Clear();
		}

		if (jellyLayerData != null) {
			jellyLayerData.Clear();
		}

		if (bearLayerData != null) {
			bearLayerData.Clear();
		}

		if (lockLayerData != null) {
			lockLayerData.Clear();
		}

		if (oilLayerData != null) {
			oilLayerData.Clear();
		}

		if (gameTargetData != null) {
			gameTargetData.Clear();
		}

		if (barData != null) {
			barData.Clear();
		}

		if (fromToDict != null) {
			fromToDict.Clear();
		}

		if (dictMultipleFromTo != null) {
			dictMultipleFromTo.Clear();
		}

		if (timebombValue != null) {
			timebombValue.Clear();
		}

		if (timebommValueMatrix != null) {
			timebommValueMatrix.Clear();
		}

		if (footclothValue != null) {
			footclothValue.Clear();
		}

		if (mapValue != null) {
			mapValue.Clear();
		}

		if (roadData != null) {
			roadData.Clear();
		}

		if (ratioDict != null) {
			ratioDict.Clear();
		}

		//help screen
		if (helpScreen != null) {
			helpScreen.Clear();
		}

		if (helpPointsList != null) {
			helpPointsList.Clear();
		}

		if (magicSelectList != null) {
			magicSelectList.Clear();
		}

		if (magicGameingList != null) {
			magicGameingList.Clear();
		}

		helpMagic = string.Empty;

		if (mapExitData != null) {
			mapExitData.Clear();
		}

		if (bRoadData != null) {
			bRoadData.Clear();
		}

		if (hideConfigItemLayerData != null) {
			hideConfigItemLayerData.Clear();
		}

		if (bearTypes != null) {
			bearTypes.Clear();
		}
	}

	/// <summary>
	/// Reads the level text once and splits it with ReadKey. The top level holds the screen,
	/// config, help, target, radio and magic keys, and screen holds the layers. It sets the board
	/// size and modes, parses each layer into a flat list, and runs the loaders in an order where
	/// each one can read what the earlier ones built. A missing row_count, column_count,
	/// color_count or moves_total makes int.Parse throw and stops the load.
	/// </summary>
	private void LoadLevelConfig() {
		string configStr = ConfigReader.ReadConfig(level);
		string screenStr = ConfigReader.ReadKey(configStr, "screen");
		string configStrInScreen = ConfigReader.ReadKey(configStr, "config");
		string helpStr = ConfigReader.ReadKey(configStr, "help");
		string mapDatasStr = ConfigReader.ReadKey(screenStr, "map");
		string newStr = ConfigReader.ReadKey(screenStr, "new");
		string fromStr = ConfigReader.ReadKey(screenStr, "from");
		string exitStr = ConfigReader.ReadKey(screenStr, "exit");
		string symbolStr = ConfigReader.ReadKey(screenStr, "symbol");
		string moveStaticStoneStr = ConfigReader.ReadKey(screenStr, "move_static_stone");
		string toolStr = ConfigReader.ReadKey(screenStr, "tool");
		string jellyStr = ConfigReader.ReadKey(screenStr, "jelly");
		string oilStr = ConfigReader.ReadKey(screenStr, "oil");
		string lockStr = ConfigReader.ReadKey(screenStr, "lock");
		string barStr = ConfigReader.ReadKey(screenStr, "bar");
		string timebombStr = ConfigReader.ReadKey(screenStr, "timer");
		//all offensive target
		string factoryStr = ConfigReader.ReadKey(screenStr, "factory_symbol");
		string hardstoneStr = ConfigReader.ReadKey(screenStr, "hardstone");
		string fireflyStr = ConfigReader.ReadKey(screenStr, "firefly");
		string moveOilStr = ConfigReader.ReadKey(screenStr, "moveoil");
		string footclothStr = ConfigReader.ReadKey(screenStr, "footcloth");
		string roadStr = ConfigReader.ReadKey(screenStr, "road");

		row = int.Parse(ConfigReader.ReadKey(configStrInScreen, "row_count"));
		column = int.Parse(ConfigReader.ReadKey(configStrInScreen, "column_count"));
		ColorCount = int.Parse(ConfigReader.ReadKey(configStrInScreen, "color_count"));

		string magicChargeNeedStr = ConfigReader.ReadKey(configStr, "magic_charge_need");

		// Without magic_charge_need, magicChargePoint keeps its current value.
		if (magicChargeNeedStr != null) {
			magicChargePoint = int.Parse(ConfigReader.ReadKey(configStr, "magic_charge_need"));
		}

		//make roadData all false
		for (int i = 0; i < row * column; i++) {
			bRoadData.Add(false);
		}

		if (string.IsNullOrEmpty(helpStr)) {
			hasHelp = false;
		}
		else {
			hasHelp = true;

			helpImage = ConfigReader.ReadKey(helpStr, "help_png_begin");
			string helpScreenStr = ConfigReader.ReadKey(helpStr, "help_screen");
			helpScreen = ConfigReader.ParseMatrix(helpScreenStr);

			string helpPointsStr = ConfigReader.ReadKey(helpStr, "help_points");

			if (!string.IsNullOrEmpty(helpPointsStr)) {
				// Points are separated by spaces or line breaks; each token is read as 'r,c' with
				// one digit per coordinate, at characters 0 and 2. Example with row = 9: '2,3'
				// becomes (6, 3).
				string pointsText = helpPointsStr.Replace("\r\n", " ");
				pointsText = pointsText.Trim();
				string[] points = pointsText.Split(new char[] {' '});
				for (int i = 0; i < points.Length; i++) {
					// Runs of spaces produce empty tokens, which are skipped.
					if (points[i] == string.Empty) {
						continue;
					}

					int x = row - 1 - int.Parse(points[i][0].ToString());
					int y = int.Parse(points[i][2].ToString());
					Vector2 point = new Vector2(x, y);
					helpPointsList.Add(point);
				}
			}

			if (helpStr.Contains("helping_magic_gaming")) {
				helpMagic = ConfigReader.ReadKey(helpStr, "helping_magic_gaming");
				if (!string.IsNullOrEmpty(helpMagic)) {
					helpMagic = helpMagic.Trim();

					string helpMagicPointStr = ConfigReader.ReadKey(helpStr, "helping_magic_gaming_points");
					if (!string.IsNullOrEmpty(helpMagicPointStr)) {
						// Only a single point is read; line breaks are removed and the same 'r,c'
						// one-digit format is used.
						helpMagicPointStr = helpMagicPointStr.Replace("\r\n", string.Empty).Trim();
						int x = row - 1 - int.Parse(helpMagicPointStr[0].ToString());
						helpMagicPoint = new Vector2(x, int.Parse(helpMagicPointStr[2].ToString()));
					}
				}
			}
		}

		// time_total turns on time mode only when it is positive; otherwise the level is limited
		// by moves.
		if (configStrInScreen.Contains("time_total")) {
			timeTotal = int.Parse(ConfigReader.ReadKey(configStrInScreen, "time_total"));
			timeMode = timeTotal > 0;
		}
		else {
			timeTotal = 0;
			timeMode = false;
		}

		//load map
		List<List<string>> mapString = ConfigReader.ParseMatrixStringV3(mapDatasStr, column);
		for (int i = 0; i < mapString.Count; i++) {
			for (int j = 0; j < mapString[i].Count; j++) {
				mapValue.Add(int.Parse(mapString[i][j]));
			}
		}

		//symbol【SweetsMaker】
		List<string> symbolValue = ConfigReader.ParseMatrixString(symbolStr, row, column);
		List<int> moveStaticStoneValue = ConfigReader.ParseMatrix(moveStaticStoneStr);
		List<string> toolValue = ConfigReader.ParseMatrixStringV2(toolStr);

		//jelly default is '0'
		List<int> jellyValue = ConfigReader.ParseMatrix(jellyStr);

		// Oil and lock layers are parsed with the board size, unlike jelly and the other integer
		// layers.
		List<int> oilValue = ConfigReader.ParseIntMatrix(oilStr, row, column);
		List<int> lockValue = ConfigReader.ParseIntMatrix(lockStr, row, column);
		// The timer layer is kept twice: flat in timebombValue and as rows in timebommValueMatrix,
		// which is the one used to place timebombs.
		timebombValue = ConfigReader.ParseMatrixStringV2(timebombStr);
		timebommValueMatrix = ConfigReader.ParseMatrixStringV3(timebombStr, column);
		//all offensive target
		List<string> factoryValue = ConfigReader.ParseMatrixString(factoryStr);
		List<string> hardstoneValue = ConfigReader.ParseMatrixString(hardstoneStr);
		List<int> fireflyValue = ConfigReader.ParseMatrix(fireflyStr);
		List<int> moveOilValue = ConfigReader.ParseMatrix(moveOilStr);
		footclothValue = ConfigReader.ParseMatrix(footclothStr);

		// LoadTiles must come first: ConfigureTiles and LoadJelly read tileLayerData, and
		// LoadItems fills the itemLayerData and itemDetailedInfomation that every later item
		// loader indexes by cell.
		LoadTiles(mapValue);
		ConfigureTiles(newStr, fromStr);
		LoadItems(symbolValue);
		LoadMoveStaticStone(moveStaticStoneValue);
		LoadTools(toolValue);
		// LoadRoad fills bRoadData, which the jelly clean-up right after depends on.
		LoadRoad(roadStr);
		//remove beat by roadLoader
		if (!Util.IsNullOrEmpty(jellyValue)) {
			// Jelly is zeroed on each road cell and on each index past bRoadData, so a road cell
			// never starts with jelly.
			for (int i = 0; i < jellyValue.Count; i++) {
				if (i >= bRoadData.Count) {
					jellyValue[i] = 0;
				}
				else {
					if (bRoadData[i]) {
						jellyValue[i] = 0;
					}
				}
			}
		}

		LoadJelly(jellyValue);
		LoadOil(oilValue);
		// Locks load after the item loaders so that blocking items suppress them; the factory,
		// hardstone, firefly and moving-oil loaders below then clear the lock on any cell they
		// take.
		LoadLock(lockValue);
		LoadFromTo(fromStr);
		LoadExit(exitStr);
		LoadBar(barStr);
		// Timebombs go over items after tools have been applied; a cell holding a breaker, stone
		// or other non-cookie still becomes a Timebomb, but with colour -1.
		LoadMatrixTimebomb(timebommValueMatrix);
		//all offensive target
		LoadFactory(factoryValue);
		LoadHardStone(hardstoneValue);
		LoadFirefly(fireflyValue);
		// Moving oil is attached to the existing ItemData and skips factory cells, so it must run
		// after LoadFactory.
		LoadMoveOil(moveOilValue);
		LoadFootcloth(footclothValue);

		// moves_total is read only after the layers, so a missing key throws with the board
		// already half built.
		moves = int.Parse(ConfigReader.ReadKey(configStrInScreen, "moves_total"));

		string bearStr = ConfigReader.ReadKey(screenStr, "jelly_bear");
		bearTypes = ConfigReader.ParseMatrixString(bearStr);
		// LoadBear reads mapValue, which LoadTiles may have trimmed.
		LoadBear();

		// Targets are read after every layer because the automatic targets count cells in
		// itemLayerData, oilLayerData, lockLayerData and itemDetailedInfomation.
		LoadTargets(ConfigReader.ReadKey(configStr, "target"));

		// A bear or jelly target is added when no target was configured or clean_jelly is set, and
		// only if the jelly layer was present.
		bool cleanJelly = ConfigReader.ReadKeyBool(ConfigReader.ReadKey(configStr, "target"), "clean_jelly");
		if (gameTargetData == null || gameTargetData.Count == 0 || cleanJelly) {
			if (!Util.IsNullOrEmpty(jellyValue)) {
				if (!Util.IsNullOrEmpty(bearTypes)) {
					// Codes '0', '1' and '2' are not counted as bears; every other code is.
					// Example: ['A', '0', 'B', '1'] gives 2.
					int bearCount = bearTypes.FindAll(a => a != "1" && a != "0" && a != "2").Count;
					if (bearCount > 0) {
						gameTargetData.Add(new GameTarget(TargetType.Bear, 99, bearCount, "Prefabs/JellyBear/jellybear"));

						// Every cell, including the '0' ones, is added with its index, so
						// bearLayerData stays aligned with the board.
						for (int i = 0; i < bearTypes.Count; i++) {
							bearLayerData.Add(new TargetBearData(bearTypes[i], null, i));
						}
					}
				}
				else if (!Util.IsNullOrEmpty(jellyLayerData)) {
					// Without bears, the target is the number of cells that actually got jelly
					// after road cells and non-playable tiles were stripped.
					int jellyCount = jellyLayerData.FindAll(a => a != JellyType.None).Count;
					if (jellyCount > 0) {
						gameTargetData.Add(new GameTarget(TargetType.Jelly, 99, jellyCount, "Prefabs/JellyBear/jelly1"));
					}
				}
			}
		}

		/* 相关ratio预处理 Begin */
		List<string> ratioNames = new List<string>() {
			"radio_tool_1",
			"radio_bomb_timer_5",
			"radio_color_0",
			"radio_stone_1",
			"radio_chocolate_1",
			"radio_color2",
			"radio_fruit_12",
			"radio_tool_2",
			"radio_bomb_timer_7",
			"radio_color_1",
			"radio_stone_2",
			"radio_chocolate_2",
			"radio_coin_1",
			"radio_fruit_13",
			"radio_tool_3",
			"radio_bomb_timer_9",
			"radio_color_2",
			"radio_stone_3",
			"radio_move_stone_1",
			"radio_coin_2",
			"radio_tool_4",
			"radio_bomb_timer_12",
			"radio_color_3",
			"radio_stone_4",
			"radio_move_stone_2",
			"radio_tool_5",
			"radio_bomb_timer_15",
			"radio_color_4",
			"radio_stone_5",
			"radio_tool_6",
			"radio_bomb_timer_20",
			"radio_color_5",
			"radio_tool_7",
			"radio_bomb_timer_30",
			"radio_tool_8",
			"radio_tool_9",
			"radio_tool_11",
			"radio_tool_12"
		};

		// Only the names in this list are looked up in the radio section; any other key there is
		// ignored.
		LoadRatio(configStr, ratioNames);
		/* 相关ratio预处理 End */

		LoadMagicSelect(configStr);
		LoadMagicGaming(configStr);

		// The hide config runs last because it needs row, column and the final mapValue.
		LoadHideConfig();
	}

	/// <summary>
	/// Keeps a bear code only where its cell is playable. Codes A, B, C, D, H, I, J and K, in any
	/// case, survive on cells whose map value is 1. Every other code, including '1' and '2', and
	/// any code on a cell with map value 0 or beyond mapValue, becomes '0'.
	/// </summary>
	private void LoadBear() {
		if (bearTypes == null || bearTypes.Count <= 0) {
			return;
		}

		for (int i = 0; i < bearTypes.Count; i++) {
			bool dropBear = true;
			string code = bearTypes[i].ToUpper();
			if (code == "A" || code == "B" || code == "C" || code == "D" || code == "H" || code == "I" || code == "J" || code == "K") {
				if (mapValue != null && i < mapValue.Count && mapValue[i] == 1) {
					dropBear = false;
				}
			}

			if (dropBear) {
				bearTypes[i] = "0";
			}
		}
	}

	/// <summary>
	/// 加载移动静石
	/// </summary>
	/// <param name="moveStaticStoneValue">移动静石数据</param>
	private void LoadMoveStaticStone(List<int> moveStaticStoneValue) {
		if (Util.IsNullOrEmpty(moveStaticStoneValue)) {
			return;
		}

		// A positive value N turns the item into the enum member named MoveStaticStoneN, so 2
		// becomes MoveStaticStone2. An N with no such member makes Enum.Parse throw, and the catch
		// passes that on. Empty cells and cakes are left alone, and only itemLayerData changes;
		// the cell's ItemData keeps its earlier type.
		for (int i = 0; i < moveStaticStoneValue.Count; i++) {
			if (moveStaticStoneValue[i] > 0 && mapValue[i] > 0 && itemLayerData[i] != ItemType.Cake) {
				//如果有移动静石，并且该位置有小食
				try {
					string stoneName = string.Concat("MoveStaticStone",moveStaticStoneValue[i]);
					itemLayerData[i] = (ItemType)Enum.Parse(typeof(ItemType), stoneName);
				}
				catch (Exception) {
					throw;
				}
			}
		}
	}

	/// <summary>
	/// Same as LoadMoveStaticStone, but writes to the hide layer and does not spare cake cells.
	/// </summary>
	private void LoadHideMoveStaticStone(List<int> moveStaticStoneValue) {
		if (Util.IsNullOrEmpty(moveStaticStoneValue)) {
			return;
		}

		for (int i = 0; i < moveStaticStoneValue.Count; i++) {
			if (moveStaticStoneValue[i] > 0 && mapValue[i] > 0) {
				//如果有移动静石，并且该位置有小食
				try {
					string stoneName = string.Concat("MoveStaticStone",moveStaticStoneValue[i]);
					hideConfigItemLayerData[i] = (ItemType)Enum.Parse(typeof(ItemType), stoneName);
				}
				catch (Exception) {
					throw;
				}
			}
		}
	}

	/// <summary>
	/// Starts the hide layer as row * column None entries so readers always find one entry per
	/// cell. When a hide config with a symbol layer exists, it drops those entries and rebuilds the
	/// layer from that config's symbols, static stones and tools.
	/// </summary>
	private void LoadHideConfig() {
		for (int i = 0; i < row * column; i++) {
			hideConfigItemLayerData.Add(ItemType.None);
		}

		string configStr = ConfigReader.ReadHideConfig(level);
		if (string.IsNullOrEmpty(configStr)) {
			return;
		}

		string configStrInScreen = ConfigReader.ReadKey(configStr, "screen");

		string symbolStr = ConfigReader.ReadKey(configStrInScreen, "symbol");
		string moveStaticStoneStr = ConfigReader.ReadKey(configStrInScreen, "move_static_stone");
		string toolStr = ConfigReader.ReadKey(configStrInScreen, "tool");

		if (string.IsNullOrEmpty(symbolStr)) {
			return;
		}
		//symbol
		List<string> symbolValue = ConfigReader.ParseMatrixString(symbolStr, row, column);
		List<int> moveStaticStoneValue = ConfigReader.ParseIntMatrix(moveStaticStoneStr, row, column);
		List<string> toolValue = ConfigReader.ParseMatrixString(toolStr, row, column);

		// The placeholders are removed because LoadHideItems appends one entry per symbol.
		hideConfigItemLayerData.Clear();
		LoadHideItems(symbolValue);

		LoadHideMoveStaticStone(moveStaticStoneValue);
		LoadHideTools(toolValue);
	}

	/// <summary>
	/// Mirrors LoadTools on the hide layer, except that a random cell with tool 11 picks from all
	/// six eggs instead of the first ColorCount.
	/// </summary>
	private void LoadHideTools(List<string> toolValue) {
		if (Util.IsNullOrEmpty(toolValue)) {
			return;
		}

		for (int i = 0; i < toolValue.Count; i++) {
			switch (toolValue[i]) {
				case "1": //横消炸弹
					     switch (hideConfigItemLayerData[i]) {
						     case ItemType.CookieRandom:
							     int randomRowColor = Random.Range(1, 7);
							     string rowBreakerName = string.Concat("Cookie",randomRowColor,"RowBreaker");
							     hideConfigItemLayerData[i] = (ItemType)Enum.Parse(typeof(ItemType), rowBreakerName);
							     break;
						     case ItemType.Cookie1:
							     hideConfigItemLayerData[i] = ItemType.Cookie1RowBreaker;
							     break;
						     case ItemType.Cookie2:
							     hideConfigItemLayerData[i] = ItemType.Cookie2RowBreaker;
							     break;
						     case ItemType.Cookie3:
							     hideConfigItemLayerData[i] = ItemType.Cookie3RowBreaker;
							     break;
						     case ItemType.Cookie4:
							     hideConfigItemLayerData[i] = ItemType.Cookie4RowBreaker;
							     break;
						     case ItemType.Cookie5:
							     hideConfigItemLayerData[i] = ItemType.Cookie5RowBreaker;
							     break;
						     case ItemType.Cookie6:
							     hideConfigItemLayerData[i] = ItemType.Cookie6RowBreaker;
							     break;
					     }

					     break;

				case "2": //竖消炸弹
					     switch (hideConfigItemLayerData[i]) {
						     case ItemType.CookieRandom:
							     int randomColumnColor = Random.Range(1, 7);
							     string columnBreakerName = string.Concat("Cookie",randomColumnColor,"ColumnBreaker");
							     hideConfigItemLayerData[i] = (ItemType)Enum.Parse(typeof(ItemType), columnBreakerName);
							     break;
						     case ItemType.Cookie1:
							     hideConfigItemLayerData[i] = ItemType.Cookie1ColumnBreaker;
							     break;
						     case ItemType.Cookie2:
							     hideConfigItemLayerData[i] = ItemType.Cookie2ColumnBreaker;
							     break;
						     case ItemType.Cookie3:
							     hideConfigItemLayerData[i] = ItemType.Cookie3ColumnBreaker;
							     break;
						     case ItemType.Cookie4:
							     hideConfigItemLayerData[i] = ItemType.Cookie4ColumnBreaker;
							     break;
						     case ItemType.Cookie5:
							     hideConfigItemLayerData[i] = ItemType.Cookie5ColumnBreaker;
							     break;
						     case ItemType.Cookie6:
							     hideConfigItemLayerData[i] = ItemType.Cookie6ColumnBreaker;
							     break;
					     }

					     break;

				case "4": //全消炸弹
					     switch (hideConfigItemLayerData[i]) {
						     case ItemType.Cookie1:
							     hideConfigItemLayerData[i] = ItemType.Cookie1BombBreaker;
							     break;
						     case ItemType.Cookie2:
							     hideConfigItemLayerData[i] = ItemType.Cookie2BombBreaker;
							     break;
						     case ItemType.Cookie3:
							     hideConfigItemLayerData[i] = ItemType.Cookie3BombBreaker;
							     break;
						     case ItemType.Cookie4:
							     hideConfigItemLayerData[i] = ItemType.Cookie4BombBreaker;
							     break;
						     case ItemType.Cookie5:
							     hideConfigItemLayerData[i] = ItemType.Cookie5BombBreaker;
							     break;
						     case ItemType.Cookie6:
							     hideConfigItemLayerData[i] = ItemType.Cookie6BombBreaker;
							     break;
						     default:
							     hideConfigItemLayerData[i] = ItemType.Cookie4BombBreaker;
							     break;
					     }

					     break;

				case "5": //彩虹球
					     hideConfigItemLayerData[i] = ItemType.CookieRainbow;
					     break;

				case "6": //蝴蝶
					     switch (hideConfigItemLayerData[i]) {
						     case ItemType.CookieRandom: //随机改成同色蝴蝶
							     hideConfigItemLayerData[i] =
								     Configure.butterflyTypeList[Random.Range(0, Configure.butterflyTypeList.Count)];
							     break;
						     case ItemType.Cookie1:
							     hideConfigItemLayerData[i] = ItemType.Butterfly1;
							     break;
						     case ItemType.Cookie2:
							     hideConfigItemLayerData[i] = ItemType.Butterfly2;
							     break;
						     case ItemType.Cookie3:
							     hideConfigItemLayerData[i] = ItemType.Butterfly3;
							     break;
						     case ItemType.Cookie4:
							     hideConfigItemLayerData[i] = ItemType.Butterfly4;
							     break;
						     case ItemType.Cookie5:
							     hideConfigItemLayerData[i] = ItemType.Butterfly5;
							     break;
						     case ItemType.Cookie6:
							     hideConfigItemLayerData[i] = ItemType.Butterfly6;
							     break;
					     }

					     break;

				case "11": //彩蛋
					   switch (hideConfigItemLayerData[i]) {
						   case ItemType.CookieRandom: //随机改成同色彩蛋
							   List<ItemType> eggTypes = new List<ItemType>() {
								   ItemType.Egg1,
								   ItemType.Egg2,
								   ItemType.Egg3,
								   ItemType.Egg4,
								   ItemType.Egg5,
								   ItemType.Egg6
							   };
							   hideConfigItemLayerData[i] = eggTypes[Random.Range(0, eggTypes.Count)];
							   break;
						   case ItemType.Cookie1:
							   hideConfigItemLayerData[i] = ItemType.Egg1;
							   break;
						   case ItemType.Cookie2:
							   hideConfigItemLayerData[i] = ItemType.Egg2;
							   break;
						   case ItemType.Cookie3:
							   hideConfigItemLayerData[i] = ItemType.Egg3;
							   break;
						   case ItemType.Cookie4:
							   hideConfigItemLayerData[i] = ItemType.Egg4;
							   break;
						   case ItemType.Cookie5:
							   hideConfigItemLayerData[i] = ItemType.Egg5;
							   break;
						   case ItemType.Cookie6:
							   hideConfigItemLayerData[i] = ItemType.Egg6;
							   break;
					   }

					   break;
			}
		}
	}

	/// <summary>
	/// Reads one 'r,c' exit per line, one digit per coordinate, and flips the row. Example with row
	/// = 8: '0,4' becomes (7, 4).
	/// </summary>
	private void LoadExit(string mapExitStr) {
		if (!string.IsNullOrEmpty(mapExitStr)) {
			string exitText = mapExitStr.Replace("\r\n", "\n");
			exitText = exitText.Trim();
			string[] exits = exitText.Split(new char[] {'\n'});
			for (int i = 0; i < exits.Length; i++) {
				if (exits[i] == string.Empty) {
					continue;
				}

				int x = row - 1 - int.Parse(exits[i][0].ToString());
				int y = int.Parse(exits[i][2].ToString());
				Vector2 exit = new Vector2(x, y);
				mapExitData.Add(exit);
			}
		}
	}

	private void LoadMagicGaming(string allStr) {
	}

	/// <summary>
	/// Parses a comma-separated magic_select list. A value without a comma is ignored. Tokens are
	/// matched exactly, because only the whole string is trimmed, so a name with spaces around it
	/// or an unknown name adds nothing.
	/// </summary>
	private void LoadMagicSelect(string allStr) {
		string magicSelect = ConfigReader.ReadKey(allStr, "magic_select");
		if (string.IsNullOrEmpty(magicSelect)) {
			return;
		}

		if (magicSelect.Contains(",")) {
			string[] msStrs = magicSelect.Trim().Split(new char[] {','});
			foreach (string s in msStrs) {
				if (s == "beforebombbomb") {
					magicSelectList.Add(1);
				}
				else if (s == "beforelineline") {
					magicSelectList.Add(0);
				}
				else if (s == "beforesame") {
					magicSelectList.Add(2);
				}
			}
		}
		else {
			return;
		}
	}


	/// <summary>
	/// Looks up each listed name inside the radio section and keeps positive integers. A value that
	/// int.Parse rejects is logged with the class name and level and then rethrown, stopping the
	/// load. The names must be unique, because Dictionary.Add throws on a repeated key.
	/// </summary>
	private void LoadRatio(string allStr, List<string> ratioNames) {
		string ratioStr = ConfigReader.ReadKey(allStr, "radio");
		if (string.IsNullOrEmpty(ratioStr)) {
			return;
		}

		for (int i = 0; i < ratioNames.Count; i++) {
			try {
				string valueStr = ConfigReader.ReadKey(ratioStr, ratioNames[i]);
				if (string.IsNullOrEmpty(valueStr)) {
					continue;
				}

				int value = int.Parse(valueStr);
				if (value <= 0) {
					continue;
				}

				ratioDict.Add(ratioNames[i], value);
			}
			catch (Exception e) {
				Debug.LogError(GetType().Name + ":" + level + " " + e);
				throw;
			}
		}
	}

	/// <summary>
	/// Each line is one road: a comma-separated list of r,c pairs, so numbers may have several
	/// digits. With row = 9, '0,1,1,1,2,1' gives the path (8, 1), (7, 1), (6, 1). Each point is
	/// also marked in bRoadData at x * column + y. A line with an odd number of values ends
	/// parsing, so roads on the lines after it are not read.
	/// </summary>
	private void LoadRoad(string roadStr) {
		if (string.IsNullOrEmpty(roadStr)) {
			return;
		}

		string roadText = roadStr.Trim().Replace("\r\n", "\n");
		string[] pipelines = roadText.Split(new char[] {'\n'});
		for (int k = 0; k < pipelines.Length; k++) //pipiline
		{
			string[] values = pipelines[k].Split(new[] {','});
			if (values.Length % 2 != 0) {
				return;
			}

			List<Vector2> pipeline = new List<Vector2>();
			for (int i = 0; i < values.Length - 1; i += 2) //coordinate
			{
				int x = row - 1 - int.Parse(values[i]);
				int y = int.Parse(values[i + 1]);
				Vector2 point = new Vector2(x, y);
				pipeline.Add(point);
				bRoadData[(x * column) + y] = true;
			}

			roadData.Add(pipeline);
		}
	}

	/// <summary>
	/// Adds a footcloth target only if at least one footcloth cell is non-zero. The amount is the
	/// number of non-zero map cells minus the non-zero footcloth cells: 60 and 10 give 50.
	/// </summary>
	private void LoadFootcloth(List<int> footclothValue) {
		if (Util.IsNullOrEmpty(footclothValue)) {
			return;
		}

		bool bHaveFootcloth = false;
		for (int i = 0; i < footclothValue.Count; i++) {
			if (footclothValue[i] == 0) {
				continue;
			}

			bHaveFootcloth = true;
			break;
		}

		if (bHaveFootcloth) {
			int footclothTargetCount = mapValue.FindAll(a => a != 0).Count;
			footclothTargetCount -= footclothValue.FindAll(a => a != 0).Count;

			gameTargetData.Add(new GameTarget(TargetType.Footcloth, 99, footclothTargetCount, "Prefabs/Items/footcloth"));
		}
	}

	/// <summary>
	/// Each non-zero state attaches a MovableOilData to the cell's existing ItemData, skips factory
	/// cells, and clears any lock there. Each index must exist in itemDetailedInfomation, or the
	/// indexer throws.
	/// </summary>
	private void LoadMoveOil(List<int> moveOilValue) {
		if (Util.IsNullOrEmpty(moveOilValue)) {
			return;
		}

		for (int i = 0; i < moveOilValue.Count; i++) {
			int state = moveOilValue[i];
			if (state == 0) {
				continue;
			}

			if (itemLayerData[i] == ItemType.Factory) {
				continue;
			}

			itemDetailedInfomation[i].movableOil = new MovableOilData(state);

			if (lockLayerData != null && lockLayerData.Count > 0 && i < lockLayerData.Count) {
				lockLayerData[i] = LockType.None;
			}
		}
	}

	/// <summary>
	/// A non-zero value is the firefly colour. On playable cells the item becomes FireflyBox with a
	/// new ItemData holding 99 and that colour, and any lock is cleared.
	/// </summary>
	private void LoadFirefly(List<int> fireflyValue) {
		if (Util.IsNullOrEmpty(fireflyValue)) {
			return;
		}

		for (int i = 0; i < fireflyValue.Count; i++) {
			int color = fireflyValue[i];
			if (color == 0) //no firefly
			{
				continue;
			}

			if (mapValue[i] == 0) {
				continue;
			}

			itemLayerData[i] = ItemType.FireflyBox;
			itemDetailedInfomation[i] = new ItemData(ItemType.FireflyBox, 99, color);

			if (lockLayerData != null && lockLayerData.Count > 0 && i < lockLayerData.Count) {
				lockLayerData[i] = LockType.None;
			}
		}
	}

	/// <summary>
	/// A leading single-space entry is removed first so the list lines up with cell indices.
	/// Non-numeric entries, empty cells and zeros are skipped; any other number becomes a HardStone
	/// with that number as its colour.
	/// </summary>
	private void LoadHardStone(List<string> hardstoneValue) {
		if (Util.IsNullOrEmpty(hardstoneValue)) {
			return;
		}

		if (hardstoneValue[0] == " ") {
			hardstoneValue.RemoveAt(0);
		}

		for (int i = 0; i < hardstoneValue.Count; i++) {
			try {
				if (Util.IsNumeric(hardstoneValue[i])) {
					if (mapValue != null && i < mapValue.Count && mapValue[i] == 0) {
						continue;
					}

					int color = int.Parse(hardstoneValue[i]);
					if (color == 0) //no hardstone
					{
						continue;
					}
					else {
						itemLayerData[i] = ItemType.HardStone;
						itemDetailedInfomation[i] = new ItemData(ItemType.HardStone, 99, color);
					}

					if (lockLayerData != null && lockLayerData.Count > 0 && i < lockLayerData.Count) {
						lockLayerData[i] = LockType.None;
					}
				}
			}
			catch (Exception) {
				throw;
			}
		}
	}

	/// <summary>
	/// Each entry other than 'z', in any case, makes a factory. The entry is parsed as an integer
	/// and stored as the second ItemData argument, so a non-numeric entry throws. Locks on factory
	/// cells are cleared.
	/// </summary>
	private void LoadFactory(List<string> factoryValue) {
		if (Util.IsNullOrEmpty(factoryValue)) {
			return;
		}

		for (int i = 0; i < factoryValue.Count; i++) {
			string state = factoryValue[i].ToLower();
			if (state == "z") {
				continue;
			}
			else {
				itemLayerData[i] = ItemType.Factory;
				itemDetailedInfomation[i] = new ItemData(ItemType.Factory, int.Parse(state), -1);

				if (lockLayerData != null && lockLayerData.Count > 0 && i < lockLayerData.Count) {
					lockLayerData[i] = LockType.None;
				}
			}
		}
	}

	private void LoadTimebomb(List<string> timebombList) {
		if (Util.IsNullOrEmpty(timebombList)) {
			return;
		}

		for (int i = 0; i < timebombList.Count; i++) {
			if (timebombList[i] == "0") {
				continue;
			}

			int color = -1;
			//判断原先是不是小食
			switch (itemLayerData[i]) {
				case ItemType.Cookie1:
					color = 1;
					break;
				case ItemType.Cookie2:
					color = 2;
					break;
				case ItemType.Cookie3:
					color = 3;
					break;
				case ItemType.Cookie4:
					color = 4;
					break;
				case ItemType.Cookie5:
					color = 5;
					break;
				case ItemType.Cookie6:
					color = 6;
					break;
			}

			if (itemLayerData[i] == ItemType.Cake) {
				continue;
			}

			itemLayerData[i] = ItemType.Timebomb;
			itemDetailedInfomation[i].type = ItemType.Timebomb;
			itemDetailedInfomation[i].color = color;
		}
	}

	/// <summary>
	/// Walks the timer rows and turns each non-'0' entry at index i * column + j into a Timebomb;
	/// with column 9, entry (2, 4) is cell 22. The colour comes from a plain cookie (1 to 6) and is
	/// -1 for anything else. Cake cells stay cake.
	/// </summary>
	private void LoadMatrixTimebomb(List<List<string>> timebombMatrix) {
		if (timebombMatrix == null || timebommValueMatrix.Count <= 0) {
			return;
		}

		for (int i = 0; i < timebombMatrix.Count; i++) {
			for (int j = 0; j < timebombMatrix[i].Count; j++) {
				if (timebombMatrix[i][j] == "0") {
					continue;
				}

				int itemIndex = (i * column) + j;

				int color = -1;
				switch (itemLayerData[itemIndex]) {
					case ItemType.Cookie1:
						color = 1;
						break;
					case ItemType.Cookie2:
						color = 2;
						break;
					case ItemType.Cookie3:
						color = 3;
						break;
					case ItemType.Cookie4:
						color = 4;
						break;
					case ItemType.Cookie5:
						color = 5;
						break;
					case ItemType.Cookie6:
						color = 6;
						break;
				}

				if (itemLayerData[itemIndex] == ItemType.Cake) {
					continue;
				}

				itemLayerData[itemIndex] = ItemType.Timebomb;
				itemDetailedInfomation[itemIndex].type = ItemType.Timebomb;
				itemDetailedInfomation[itemIndex].color = color;
			}
		}
	}

	/// <summary>
	/// Each line 'r1,c1,r2,c2', with one digit per number, gives a bar between two flipped cells.
	/// Empty lines and lines starting with '/' are skipped. Example with row = 9: '1,2,1,3' gives
	/// (7, 2) and (7, 3).
	/// </summary>
	private void LoadBar(string barStr) {
		if (!string.IsNullOrEmpty(barStr)) {
			string[] barLines = barStr.Trim().Replace("\r\n", "\n").Split(new char[] {'\n'});
			for (int i = 0; i < barLines.Length; i++) {
				if (barLines[i] == string.Empty || barLines[i][0] == '/') {
					continue;
				}

				//每次清空一对

				List<Vector2> barDataInner = new List<Vector2>();
				int fromX = row - 1 - int.Parse(barLines[i][0].ToString());
				int fromY = int.Parse(barLines[i][2].ToString());
				int toX = row - 1 - int.Parse(barLines[i][4].ToString());
				int toY = int.Parse(barLines[i][6].ToString());
				barDataInner.Add(new Vector2(fromX, fromY));
				barDataInner.Add(new Vector2(toX, toY));
				barData.Add(barDataInner);
			}
		}
	}

	/// <summary>
	/// Each line 'r1,c1,r2,c2' links source cell (r1, c1) to target cell (r2, c2), both flipped.
	/// Normally each target has one source and goes into fromToDict. On the first repeated target
	/// the first pass stops, fromOneToMulti is set, and a second pass reads every line again into
	/// dictMultipleFromTo, grouping sources by target. Example: '0,1,1,1' and '0,2,1,1' give one
	/// target with two sources.
	/// </summary>
	private void LoadFromTo(string fromStr) {
		if (!string.IsNullOrEmpty(fromStr)) {
			string fromText = fromStr.Trim();
			fromText = fromText.Replace("\r\n", "\n");
			string[] lines = fromText.Split(new char[] {'\n'});
			for (int i = 0; i < lines.Length; i++) {
				// Empty lines, '.' lines and stray carriage returns are skipped.
				if (lines[i] == string.Empty || lines[i] == "." || lines[i] == "\r") {
					continue;
				}

				int x1 = row - 1 - int.Parse(lines[i][0].ToString());
				int y1 = int.Parse(lines[i][2].ToString());
				int x2 = row - 1 - int.Parse(lines[i][4].ToString());
				int y2 = int.Parse(lines[i][6].ToString());
				Vector2 toV = new Vector2(x2, y2);
				Vector2 fromV = new Vector2(x1, y1);
				try {
					if (fromToDict.ContainsKey(toV)) {
						fromOneToMulti = true;
						break;
					}
					else {
						fromToDict.Add(toV, fromV);
					}
				}
				catch (Exception) {
					throw;
				}
			}

			if (fromOneToMulti) {
				for (int i = 0; i < lines.Length; i++) {
					if (lines[i] == string.Empty || lines[i] == "." || lines[i] == "\r") {
						continue;
					}

					int x1 = row - 1 - int.Parse(lines[i][0].ToString());
					int y1 = int.Parse(lines[i][2].ToString());
					int x2 = row - 1 - int.Parse(lines[i][4].ToString());
					int y2 = int.Parse(lines[i][6].ToString());
					Vector2Int toV = new Vector2Int(x2, y2);
					Vector2Int fromV = new Vector2Int(x1, y1);
					try {
						if (dictMultipleFromTo.ContainsKey(toV)) {
							dictMultipleFromTo[toV].Add(fromV);
						}
						else {
							dictMultipleFromTo.Add(toV, new List<Vector2Int>());
							dictMultipleFromTo[toV].Add(fromV);
						}
					}
					catch (Exception) {
						throw;
					}
				}
			}
		}
	}

	/// <summary>
	/// Automatic targets are added first, so the explicit stone, oil, coconut and static-stone keys
	/// below are skipped when a matching target already exists. The cookie, cat, lock, chocolate,
	/// firefly and special-piece keys are always read, so a level can hold both an automatic and an
	/// explicit lock or firefly target.
	/// </summary>
	private void LoadTargets(string targetStr) {
		LoadAuto(targetStr);
		LoadTarget(targetStr, "target_s0");
		LoadTarget(targetStr, "target_s1");
		LoadTarget(targetStr, "target_s2");
		LoadTarget(targetStr, "target_s3");
		LoadTarget(targetStr, "target_s4");
		LoadTarget(targetStr, "target_s5");

		// The check also matches any target whose amount is 0, which likewise skips
		// target_stone_0.
		if (gameTargetData.Find(a => a.type == TargetType.Stone || a.amount == 0) == null) {
			LoadTarget(targetStr, "target_stone_0");
		}

		if (gameTargetData.Find(a => a.type == TargetType.Oil || a.amount == 0) == null) {
			LoadTarget(targetStr, "target_oil");
		}

		if (gameTargetData.Find(a => a.type == TargetType.Coconut) == null) {
			LoadTarget(targetStr, "target_movestone");
		}
		LoadTarget(targetStr, "target_s12");
		LoadTarget(targetStr, "target_s13");

		LoadTarget(targetStr, "target_lock");
		LoadTarget(targetStr, "target_chocolate");
		LoadTarget(targetStr, "target_firefly");
		LoadTarget(targetStr, "target_bomb");
		LoadTarget(targetStr, "target_line");
		LoadTarget(targetStr, "target_same");

		if (gameTargetData.Find(a => a.type == TargetType.MoveStaticStone) == null) {
			LoadTarget(targetStr, "target_move_static_stone");
		}
	}

	/// <summary>
	/// Each automatic loader runs only when its key appears anywhere in the target text, and each
	/// counts cells in layers built earlier.
	/// </summary>
	private void LoadAuto(string targetStr) {
		LoadAutoFirefly(targetStr, "target_firefly_auto");

		if (gameTargetData.Find(a => a.type == TargetType.Stone || a.amount == 0) == null) {
			LoadAutoStone0(targetStr, "target_stone_0_auto");
		}

		LoadAutoMoveStone(targetStr, "target_movestone_auto");
		LoadAutoHardStone(targetStr, "target_hardstone1_auto");
		LoadAutoOil(targetStr, "target_oil_auto");
		LoadAutoLock(targetStr, "target_lock_auto");
		LoadAutoMoveStaticStone(targetStr, "target_move_static_stone_auto");
	}

	/// <summary>
	/// Counts coconut cells of every layer depth, one per cell, so three Coconut1Layer cells and
	/// one Coconut3Layer cell give 4. Nothing is added if a coconut target already exists.
	/// </summary>
	private void LoadAutoMoveStone(string targetStr, string keyStr) {
		if (!targetStr.Contains(keyStr)) {
			return;
		}

		if (gameTargetData.Find(a => a.type == TargetType.Coconut) != null) {
			return;
		}

		List<ItemType> items = itemLayerData.FindAll(a => a == ItemType.Coconut1Layer ||
		                                                  a == ItemType.Coconut2Layer ||
		                                                  a == ItemType.Coconut3Layer ||
		                                                  a == ItemType.Coconut4Layer ||
		                                                  a == ItemType.Coconut5Layer);

		if (Util.IsNullOrEmpty(items)) {
			return;
		}

		int count = items.Count;

		gameTargetData.Add(new GameTarget(TargetType.Coconut, -1, count, "Prefabs/Items/move_stone1"));
	}

	/// <summary>
	/// Counts HardStone cells, one per cell, unless a hardstone target already exists.
	/// </summary>
	private void LoadAutoHardStone(string targetStr, string keyStr) {
		if (!targetStr.Contains(keyStr)) {
			return;
		}

		if (gameTargetData.Find(a => a.type == TargetType.HardStone) != null) {
			return;
		}

		List<ItemType> items = itemLayerData.FindAll(a => a == ItemType.HardStone);
		if (Util.IsNullOrEmpty(items)) {
			return;
		}

		int count = items.Count;
		if (count > 0) {
			gameTargetData.Add(new GameTarget(TargetType.HardStone, -1, count, "Prefabs/Items/hard_stone_target_sprite"));
		}
	}

	/// <summary>
	/// The amount is the number of matching cells; no target is added when none are found.
	/// </summary>
	private void LoadAutoMoveStaticStone(string targetStr, string keyStr) {
		if (!targetStr.Contains(keyStr)) {
			return;
		}

		// Each stone is checked against the map value of its own cell.
		List<ItemType> items = itemLayerData.Where((a, i) => Item.IsMoveStaticStone(a) && mapValue[i] == 1).ToList();
		if (Util.IsNullOrEmpty(items)) {
			return;
		}

		// get the number of the move static stone
		int count = items.Count;

		gameTargetData.Add(new GameTarget(TargetType.MoveStaticStone, -1, count,
			"Prefabs/Items/move_static_stone_target_sprite"));
	}

	/// <summary>
	/// AutoOilTarget is set as soon as the key is present, before counting, so it stays true even
	/// when the board has no oil and no target is added.
	/// </summary>
	private void LoadAutoOil(string targetStr, string keyStr) {
		if (!targetStr.Contains(keyStr)) {
			return;
		}

		AutoOilTarget = true;

		//auto
		// Counts oil cells of either level. LoadOil has already run by this point.
		int count = oilLayerData.FindAll(a => a == OilType.Oil1 || a == OilType.Oil2).Count;
		if (count > 0) {
			gameTargetData.Add(new GameTarget(TargetType.Oil, -1, count, "Prefabs/Items/Oil1"));
		}
	}

	/// <summary>
	/// Counts cells with either lock level, one per cell; LoadLock must already have run.
	/// </summary>
	private void LoadAutoLock(string targetStr, string keyStr) {
		if (!targetStr.Contains(keyStr)) {
			return;
		}

		int count = lockLayerData.FindAll(a => a == LockType.Lock1 || a == LockType.Lock2).Count;
		if (count > 0) {
			gameTargetData.Add(new GameTarget(TargetType.Lock, -1, count, "Prefabs/Items/lock1"));
		}
	}

	/// <summary>
	/// Counts stone cells of every layer depth, one per cell.
	/// </summary>
	private void LoadAutoStone0(string targetStr, string keyStr) {
		if (!targetStr.Contains(keyStr)) {
			return;
		}

		List<ItemType> items = itemLayerData.FindAll(a => a == ItemType.Stone1Layer ||
		                                                  a == ItemType.Stone2Layer ||
		                                                  a == ItemType.Stone3Layer ||
		                                                  a == ItemType.Stone4Layer ||
		                                                  a == ItemType.Stone5Layer);
		if (Util.IsNullOrEmpty(items)) {
			return;
		}

		int count = items.Count;

		if (count > 0) {
			gameTargetData.Add(new GameTarget(TargetType.Stone, -1, count, "Prefabs/Items/stone1"));
		}
	}

	/// <summary>
	/// Unlike the other automatic targets, the amount is the sum of layerNumber over all FireflyBox
	/// entries: two boxes with layerNumber 3 and 5 give 8.
	/// </summary>
	private void LoadAutoFirefly(string targetStr, string keyStr) {
		if (!targetStr.Contains(keyStr)) {
			return;
		}

		List<ItemData> items = itemDetailedInfomation.FindAll(a => a.type == ItemType.FireflyBox);
		if (Util.IsNullOrEmpty(items)) {
			return;
		}

		int count = 0;
		foreach (ItemData item in items) {
			count += item.layerNumber;
		}

		gameTargetData.Add(new GameTarget(TargetType.Firefly, -1, count, "Prefabs/Items/target_firefly"));
	}

	/// <summary>
	/// Reads one integer amount for the key. A missing or non-positive value adds nothing, and a
	/// non-integer throws. The switch maps the key to a TargetType, a second value and a prefab
	/// path; target_s0 to target_s5 map to second values 1 to 6, so target_s2 set to 15 adds a
	/// Cookie target with 3 and 15.
	/// </summary>
	private void LoadTarget(string targetStr, string keyStr) {
		string valueStr = ConfigReader.ReadKey(targetStr, keyStr);
		if (string.IsNullOrEmpty(valueStr)) {
			return;
		}

		int value = int.Parse(valueStr);
		if (value <= 0) {
			return;
		}

		switch (keyStr) {
			case "target_s0":
				gameTargetData.Add(new GameTarget(TargetType.Cookie, 1, value, "Prefabs/Cookies/f0"));
				break;
			case "target_s1":
				gameTargetData.Add(new GameTarget(TargetType.Cookie, 2, value, "Prefabs/Cookies/f1"));
				break;
			case "target_s2":
				gameTargetData.Add(new GameTarget(TargetType.Cookie, 3, value, "Prefabs/Cookies/f2"));
				break;
			case "target_s3":
				gameTargetData.Add(new GameTarget(TargetType.Cookie, 4, value, "Prefabs/Cookies/f3"));
				break;
			case "target_s4":
				gameTargetData.Add(new GameTarget(TargetType.Cookie, 5, value, "Prefabs/Cookies/f4"));
				break;
			case "target_s5":
				gameTargetData.Add(new GameTarget(TargetType.Cookie, 6, value, "Prefabs/Cookies/f5"));
				break;
			case "target_s12":
				gameTargetData.Add(new GameTarget(TargetType.Cat, ItemType.Cat1, 1, value, "Prefabs/Items/f12"));
				break;
			case "target_s13":
				gameTargetData.Add(new GameTarget(TargetType.Cat, ItemType.Cat2, 2, value, "Prefabs/Items/f13"));
				break;
			case "target_stone_0":
				gameTargetData.Add(new GameTarget(TargetType.Stone, 0, value, "Prefabs/Items/stone1"));
				break;
			case "target_oil":
				gameTargetData.Add(new GameTarget(TargetType.Oil, 0, value, "Prefabs/Items/Oil1"));
				break;
			case "target_movestone":
				gameTargetData.Add(new GameTarget(TargetType.Coconut, 0, value, "Prefabs/Items/move_stone1"));
				break;
			case "target_move_static_stone":
				gameTargetData.Add(new GameTarget(TargetType.MoveStaticStone, 0, value,
					"Prefabs/Items/move_static_stone_target_sprite"));
				break;
			case "target_lock":
				gameTargetData.Add(new GameTarget(TargetType.Lock, 99, value, "Prefabs/Items/lock1"));
				break;
			case "target_chocolate":
				gameTargetData.Add(new GameTarget(TargetType.Chocolate, 99, value, "Prefabs/Items/chocolate1"));
				break;
			case "target_firefly":
				gameTargetData.Add(new GameTarget(TargetType.Firefly, 99, value, "Prefabs/Items/target_firefly"));
				break;
			case "target_bomb":
				gameTargetData.Add(new GameTarget(TargetType.Bomb, 99, value, "Prefabs/Target/target_bomb"));
				break;
			case "target_line":
				gameTargetData.Add(new GameTarget(TargetType.Line, 99, value, "Prefabs/Target/target_Line"));
				break;
			case "target_same":
				gameTargetData.Add(new GameTarget(TargetType.Same, 99, value, "Prefabs/Target/target_same"));
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Values 0, 1 and 2 map to None, Oil1 and Oil2; any other value adds no entry.
	/// </summary>
	private void LoadOil(List<int> oilValue) {
		if (oilValue == null || oilValue.Count <= 0) {
			return;
		}

		for (int i = 0; i < oilValue.Count; i++) {
			switch (oilValue[i]) {
				case 0:
					oilLayerData.Add(OilType.None);
					break;
				case 1:
					oilLayerData.Add(OilType.Oil1);
					break;

				case 2:
					oilLayerData.Add(OilType.Oil2);
					break;
			}
		}
	}

	/// <summary>
	/// Cells with map value 0 always get None. Values 1 and 2 give Lock1 and Lock2 unless the cell
	/// holds a factory, stone, static stone, cake, chocolate or firefly box; any other value adds
	/// no entry.
	/// </summary>
	private void LoadLock(List<int> lockValue) {
		if (lockValue == null || lockValue.Count == 0) {
			return;
		}

		for (int i = 0; i < lockValue.Count; i++) {
			if ((mapValue != null && mapValue.Count > 0 && i < mapValue.Count && mapValue[i] == 0)) {
				lockLayerData.Add(LockType.None);
				continue;
			}

			switch (lockValue[i]) {
				case 0:
					lockLayerData.Add(LockType.None);
					break;
				case 1:
					if (itemLayerData[i] == ItemType.Factory || Item.IsStone(itemLayerData[i]) ||
					    Item.IsMoveStaticStone(itemLayerData[i]) || itemLayerData[i] == ItemType.Cake ||
					    itemLayerData[i] == ItemType.Chocolate || itemLayerData[i] == ItemType.FireflyBox) {
						lockLayerData.Add(LockType.None);
					}
					else {
						lockLayerData.Add(LockType.Lock1);
					}

					break;

				case 2:
					if (itemLayerData[i] == ItemType.Factory || Item.IsStone(itemLayerData[i]) ||
					    Item.IsMoveStaticStone(itemLayerData[i]) || itemLayerData[i] == ItemType.Cake ||
					    itemLayerData[i] == ItemType.Chocolate || itemLayerData[i] == ItemType.FireflyBox) {
						lockLayerData.Add(LockType.None);
					}
					else {
						lockLayerData.Add(LockType.Lock2);
					}

					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Skips the whole layer when every value is 0. Values 1 and 2 give jelly only on Light or Dark
	/// tiles; tiles of any other kind get None.
	/// </summary>
	private void LoadJelly(List<int> jellyValue) {
		if (jellyValue == null || jellyValue.Count == 0 ||
		    jellyValue.FindAll(a => a != 0).Count == 0) {
			return;
		}

		for (int i = 0; i < jellyValue.Count; i++) {
			switch (jellyValue[i]) {
				case 0:
					jellyLayerData.Add(JellyType.None);
					break;
				case 1:
					if (tileLayerData[i] == TileType.LightTile || tileLayerData[i] == TileType.DarkTile) {
						jellyLayerData.Add(JellyType.Jelly1);
					}
					else {
						jellyLayerData.Add(JellyType.None);
					}

					break;

				case 2:
					if (tileLayerData[i] == TileType.LightTile || tileLayerData[i] == TileType.DarkTile) {
						jellyLayerData.Add(JellyType.Jelly2);
					}
					else {
						jellyLayerData.Add(JellyType.None);
					}

					break;
			}
		}
	}

	/// <summary>
	/// Applies the tool layer over the symbol items. Codes 1, 2 and 6 turn a plain cookie of colour
	/// N into the row breaker, column breaker or butterfly of the same colour, turn a random cookie
	/// into one of a random colour, and leave other items unchanged. Code 4 makes a bomb breaker,
	/// using Cookie4BombBreaker for any non-cookie. Code 5 always makes a rainbow, and code 11
	/// makes an egg.
	/// </summary>
	private void LoadTools(List<string> toolValue) {
		if (Util.IsNullOrEmpty(toolValue)) {
			return;
		}

		for (int i = 0; i < toolValue.Count; i++) {
			switch (toolValue[i]) {
				case "1": //横消炸弹
					switch (itemLayerData[i]) {
						case ItemType.CookieRandom:
							// Random.Range with int arguments excludes its upper bound, so the
							// colour is 1 to 6 and the name runs from Cookie1RowBreaker to
							// Cookie6RowBreaker.
							int randomRowColor = Random.Range(1, 7);
							string rowBreakerName = string.Concat("Cookie",randomRowColor,"RowBreaker");
							itemLayerData[i] = (ItemType)Enum.Parse(typeof(ItemType), rowBreakerName);
							break;
						case ItemType.Cookie1:
							itemLayerData[i] = ItemType.Cookie1RowBreaker;
							break;
						case ItemType.Cookie2:
							itemLayerData[i] = ItemType.Cookie2RowBreaker;
							break;
						case ItemType.Cookie3:
							itemLayerData[i] = ItemType.Cookie3RowBreaker;
							break;
						case ItemType.Cookie4:
							itemLayerData[i] = ItemType.Cookie4RowBreaker;
							break;
						case ItemType.Cookie5:
							itemLayerData[i] = ItemType.Cookie5RowBreaker;
							break;
						case ItemType.Cookie6:
							itemLayerData[i] = ItemType.Cookie6RowBreaker;
							break;
					}

					break;

				case "2": //竖消炸弹
					switch (itemLayerData[i]) {
						case ItemType.CookieRandom:
							int randomColumnColor = Random.Range(1, 7);
							string columnBreakerName = string.Concat("Cookie",randomColumnColor,"ColumnBreaker");
							itemLayerData[i] = (ItemType)Enum.Parse(typeof(ItemType), columnBreakerName);
							break;
						case ItemType.Cookie1:
							itemLayerData[i] = ItemType.Cookie1ColumnBreaker;
							break;
						case ItemType.Cookie2:
							itemLayerData[i] = ItemType.Cookie2ColumnBreaker;
							break;
						case ItemType.Cookie3:
							itemLayerData[i] = ItemType.Cookie3ColumnBreaker;
							break;
						case ItemType.Cookie4:
							itemLayerData[i] = ItemType.Cookie4ColumnBreaker;
							break;
						case ItemType.Cookie5:
							itemLayerData[i] = ItemType.Cookie5ColumnBreaker;
							break;
						case ItemType.Cookie6:
							itemLayerData[i] = ItemType.Cookie6ColumnBreaker;
							break;
					}

					break;

				case "4": //全消炸弹
					switch (itemLayerData[i]) {
						case ItemType.Cookie1:
							itemLayerData[i] = ItemType.Cookie1BombBreaker;
							break;
						case ItemType.Cookie2:
							itemLayerData[i] = ItemType.Cookie2BombBreaker;
							break;
						case ItemType.Cookie3:
							itemLayerData[i] = ItemType.Cookie3BombBreaker;
							break;
						case ItemType.Cookie4:
							itemLayerData[i] = ItemType.Cookie4BombBreaker;
							break;
						case ItemType.Cookie5:
							itemLayerData[i] = ItemType.Cookie5BombBreaker;
							break;
						case ItemType.Cookie6:
							itemLayerData[i] = ItemType.Cookie6BombBreaker;
							break;
						default:
							itemLayerData[i] = ItemType.Cookie4BombBreaker;
							break;
					}

					break;

				case "5": //彩虹球
					itemLayerData[i] = ItemType.CookieRainbow;
					break;

				case "6": //蝴蝶
					switch (itemLayerData[i]) {
						case ItemType.CookieRandom: //随机改成同色蝴蝶
							// Random cells pick any entry of Configure.butterflyTypeList with
							// equal chance.
							itemLayerData[i] = Configure.butterflyTypeList[Random.Range(0, Configure.butterflyTypeList.Count)];
							break;
						case ItemType.Cookie1:
							itemLayerData[i] = ItemType.Butterfly1;
							break;
						case ItemType.Cookie2:
							itemLayerData[i] = ItemType.Butterfly2;
							break;
						case ItemType.Cookie3:
							itemLayerData[i] = ItemType.Butterfly3;
							break;
						case ItemType.Cookie4:
							itemLayerData[i] = ItemType.Butterfly4;
							break;
						case ItemType.Cookie5:
							itemLayerData[i] = ItemType.Butterfly5;
							break;
						case ItemType.Cookie6:
							itemLayerData[i] = ItemType.Butterfly6;
							break;
					}

					break;

				case "11": //彩蛋
					switch (itemLayerData[i]) {
						case ItemType.CookieRandom: //随机改成同色彩蛋
							List<ItemType> eggTypes = new List<ItemType>();

							// Random cells choose among Egg1 to EggN, with N = ColorCount.
							// ColorCount must be at least 1 and no higher than the highest Egg
							// number for the parse and the pick to succeed.
							for (int j = 0, colorCount = Instance.ColorCount; j < colorCount; j++) {
								eggTypes.Add((ItemType)Enum.Parse(typeof(ItemType), "Egg" + (j + 1)));
							}

							itemLayerData[i] = eggTypes[Random.Range(0, eggTypes.Count)];
							break;
						case ItemType.Cookie1:
							itemLayerData[i] = ItemType.Egg1;
							break;
						case ItemType.Cookie2:
							itemLayerData[i] = ItemType.Egg2;
							break;
						case ItemType.Cookie3:
							itemLayerData[i] = ItemType.Egg3;
							break;
						case ItemType.Cookie4:
							itemLayerData[i] = ItemType.Egg4;
							break;
						case ItemType.Cookie5:
							itemLayerData[i] = ItemType.Egg5;
							break;
						case ItemType.Cookie6:
							itemLayerData[i] = ItemType.Egg6;
							break;
					}

					break;
			}
		}
	}

	/// <summary>
	/// Fills spawnerTileData. Spawner points come from the 'new' list as 'r,c' tokens separated by
	/// spaces or line breaks, then are flipped and turned into indices: with row = 9 and column =
	/// 9, '0,4' becomes 8 * 9 + 4 = 76. If that gives none, the first board row with a Light or
	/// Dark tile supplies every non-None tile in that row.
	/// </summary>
	private void ConfigureTiles(string newStr, string from = "") {
		if (!string.IsNullOrEmpty(newStr)) {
			string spawnText = newStr.Replace("\r\n", " ");
			string[] points = spawnText.Split(new char[] {' '});
			for (int i = 0; i < points.Length; i++) {
				try {
					if (points[i] == string.Empty) {
						continue;
					}

					int x = row - 1 - int.Parse(points[i][0].ToString());
					int y = int.Parse(points[i][2].ToString());
					int index = (x * column) + y;
					spawnerTileData.Add(index);
				}
				catch (Exception) {
					throw;
				}
			}
		}

		if (spawnerTileData.Count == 0) {
			int firstLightRowIndex = -1;
			//第一个格子就由光开始
			for (int i = 0; i < row; i++) {
				for (int j = 0; j < column; j++) {
					int curIndex = (i * column) + j;
					if (tileLayerData[curIndex] == TileType.LightTile || tileLayerData[curIndex] == TileType.DarkTile) {
						firstLightRowIndex = i;
						for (int k = 0; k < column; k++) {
							if (tileLayerData[(firstLightRowIndex * column) + k] != TileType.None) {
								spawnerTileData.Add((firstLightRowIndex * column) + k);
							}
						}

						// Returning here ends both loops after the first playable row is found.
						return;
					}
				}
			}
		}
	}

	private void ConfigureTiles()
	{
		for (int j = 0; j < column; j++) {
			for (int i = 0; i < row; i++) {
				int index = (i * column) + j;
				if (tileLayerData[index] == TileType.None) {
					tileLayerData[index] = TileType.PassThrough;
				}
				else {
					break;
				}
			}
		}
	}

	private void LoadItems(List<string> symbolValue) {
		for (int i = 0; i < symbolValue.Count; i++) {
			ItemData itemData = new ItemData(ItemType.None, -1, -1);
			switch (symbolValue[i].ToUpper()) {
				case "0":
					itemLayerData.Add(ItemType.Cookie1);
					break;

				case "1":
					itemLayerData.Add(ItemType.Cookie2);
					break;

				case "2":
					itemLayerData.Add(ItemType.Cookie3);
					break;

				case "3":
					itemLayerData.Add(ItemType.Cookie4);
					break;

				case "4":
					itemLayerData.Add(ItemType.Cookie5);
					break;

				case "5":
					itemLayerData.Add(ItemType.Cookie6);
					break;

				case "8":
					itemLayerData.Add(ItemType.CookieRainbow);
					break;

				case "A":
					itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone1Layer);
					break;

				case "B":
					itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone2Layer);
					break;

				case "C":
					itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone3Layer);
					break;

				case "D":
					itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone4Layer);
					break;

				case "E":
					itemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone5Layer);
					break;

				case "F":
					itemLayerData.Add(ItemType.StoneOil);
					break;

				case "H":
					//添加巧克力item信息，层数为99，标志为手动配置
					itemData = new ItemData(ItemType.Chocolate, 99, 1);
					itemLayerData.Add(ItemType.Chocolate);
					break;

				case "I":
					//添加巧克力item信息，层数为99，标志为手动配置
					itemData = new ItemData(ItemType.Chocolate, 99, 2);
					itemLayerData.Add(ItemType.Chocolate);
					break;

				case "J":
					itemLayerData.Add(ItemType.Coconut1Layer);
					break;

				case "K":
					itemLayerData.Add(ItemType.Coconut2Layer);
					break;

				case "O":
					itemLayerData.Add(ItemType.Coconut3Layer);
					break;

				case "P":
					itemLayerData.Add(ItemType.Coconut4Layer);
					break;

				case "Q":
					itemLayerData.Add(ItemType.Coconut5Layer);
					break;
				case "N":
					itemLayerData.Add(ItemType.Monster);
					break;
				//【SweetsMaker】add
				case "12":
				case "X":
					itemLayerData.Add(ItemType.Cat1);
					break;
				case "Y":
					itemLayerData.Add(ItemType.Cat2);
					break;
				//【SweetsMaker】add
				case "Z":
					itemLayerData.Add(ItemType.None);
					break;
				//【SweetsMaker】add,G is convert from Yellow to Cake!
				case "G":
					// G needs map value 1; on any other cell it falls back to a random cookie.
					if (i < mapValue.Count && mapValue[i] == 1) {
						itemLayerData.Add(ItemType.Cake);
					}
					else {
						itemLayerData.Add(ItemType.CookieRandom);
						itemData.isOriginalRandom = true;
					}

					break;
				case "*":
					itemLayerData.Add(ItemType.CookieRandom);
					itemData.isOriginalRandom = true;
					break;
				default:
					itemLayerData.Add(ItemType.CookieRandom);
					itemData.isOriginalRandom = true;
					break;
			}

			//数据存储
			itemDetailedInfomation.Add(itemData);
		}

		SetCakeItem();
	}

	/// <summary>
	/// Uses the LoadItems symbol table for the hide layer, but keeps no ItemData, turns G into Cake
	/// whatever the map says, and does no cake grouping.
	/// </summary>
	private void LoadHideItems(List<string> symbolValue) {
		for (int i = 0; i < symbolValue.Count; i++) {
			switch (symbolValue[i].ToUpper()) {
				case "0":
					hideConfigItemLayerData.Add(ItemType.Cookie1);
					break;

				case "1":
					hideConfigItemLayerData.Add(ItemType.Cookie2);
					break;

				case "2":
					hideConfigItemLayerData.Add(ItemType.Cookie3);
					break;

				case "3":
					hideConfigItemLayerData.Add(ItemType.Cookie4);
					break;

				case "4":
					hideConfigItemLayerData.Add(ItemType.Cookie5);
					break;

				case "5":
					hideConfigItemLayerData.Add(ItemType.Cookie6);
					break;

				case "8":
					hideConfigItemLayerData.Add(ItemType.CookieRainbow);
					break;

				case "A":
					hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone1Layer);
					break;

				case "B":
					hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone2Layer);
					break;

				case "C":
					hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone3Layer);
					break;

				case "D":
					hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone4Layer);
					break;

				case "E":
					hideConfigItemLayerData.Add(mapValue[i] == 0 ? ItemType.None : ItemType.Stone5Layer);
					break;

				case "F":
					hideConfigItemLayerData.Add(ItemType.StoneOil);
					break;

				case "H":
					hideConfigItemLayerData.Add(ItemType.Chocolate);
					break;

				case "I":
					hideConfigItemLayerData.Add(ItemType.Chocolate);
					break;

				case "J":
					hideConfigItemLayerData.Add(ItemType.Coconut1Layer);
					break;

				case "K":
					hideConfigItemLayerData.Add(ItemType.Coconut2Layer);
					break;

				case "O":
					hideConfigItemLayerData.Add(ItemType.Coconut3Layer);
					break;

				case "P":
					hideConfigItemLayerData.Add(ItemType.Coconut4Layer);
					break;

				case "Q":
					hideConfigItemLayerData.Add(ItemType.Coconut5Layer);
					break;
				case "N":
					hideConfigItemLayerData.Add(ItemType.Monster);
					break;
				//【SweetsMaker】add
				case "12":
				case "X":
					hideConfigItemLayerData.Add(ItemType.Cat1);
					break;
				case "Y":
					hideConfigItemLayerData.Add(ItemType.Cat2);
					break;
				//【SweetsMaker】add
				case "Z":
					hideConfigItemLayerData.Add(ItemType.None);
					break;
				//【SweetsMaker】add,G is convert from Yellow to Cake!
				case "G":
					hideConfigItemLayerData.Add(ItemType.Cake);
					break;
				default:
					hideConfigItemLayerData.Add(ItemType.CookieRandom);
					break;
			}
		}
	}

	/// <summary>
	/// A cake covers a 2 x 2 block of G cells. Each cake cell with another cake to its left,
	/// lower-left, below or lower-right (higher row index) is first turned into a random cookie,
	/// which leaves one anchor per block. Each anchor then rewrites itself as part 2, index + 1 as
	/// part 3, index - column as part 0 and index - column + 1 as part 1, all sharing one
	/// cakeIndex. Example with column 9 and block {11, 12, 20, 21}: 11 has 20 below it, and 12 and
	/// 21 have cakes to their left, so 20 alone is the anchor and restores all four as cake 0.
	/// </summary>
	private void SetCakeItem() {
		List<int> cakelist = new List<int>();
		for (int i = 0; i < row; i++) {
			for (int j = 0; j < column; j++) {
				bool nextToCake = false;
				int index = j + (i * column);
				if (itemLayerData[index] == ItemType.Cake) {
					if (j - 1 >= 0 && itemLayerData[j - 1 + i * column] == ItemType.Cake) {
						nextToCake = true;
					}

					if (j - 1 >= 0 && i + 1 < row && itemLayerData[(j - 1) + (i + 1) * column] == ItemType.Cake) {
						nextToCake = true;
					}

					if (i + 1 < row && itemLayerData[j + (i + 1) * column] == ItemType.Cake) {
						nextToCake = true;
					}

					if (i + 1 < row && j + 1 < column && itemLayerData[(j + 1) + (i + 1) * column] == ItemType.Cake) {
						nextToCake = true;
					}

					if (nextToCake) {
						itemLayerData[index] = ItemType.CookieRandom;
						itemDetailedInfomation[index].type = ItemType.CookieRandom;
					}
					else {
						cakelist.Add(index);
					}
				}
			}
		}

		if (Util.IsNullOrEmpty(cakelist)) {
			return;
		}

		//每4个组成一个蛋糕
		int cakeIndex = 0;
		for (int i = 0; i < cakelist.Count; i++) {
			//数据存储，蛋糕item信息
			int index = cakelist[i];
			itemDetailedInfomation[index] = new ItemData(ItemType.Cake, 99, 3);
			itemDetailedInfomation[index].cakePart = 2;
			itemDetailedInfomation[index].cakeIndex = cakeIndex;

			// index + 1 and index - column must be valid cells, or the indexing throws.
			itemLayerData[index + 1] = ItemType.Cake;
			itemDetailedInfomation[index + 1] = new ItemData(ItemType.Cake, 99, 3);
			itemDetailedInfomation[index + 1].cakePart = 3;
			itemDetailedInfomation[index + 1].cakeIndex = cakeIndex;

			itemLayerData[index - column] = ItemType.Cake;
			itemDetailedInfomation[index - column] = new ItemData(ItemType.Cake, 99, 3);
			itemDetailedInfomation[index - column].cakePart = 0;
			itemDetailedInfomation[index - column].cakeIndex = cakeIndex;

			itemLayerData[(index - column) + 1] = ItemType.Cake;
			itemDetailedInfomation[(index - column) + 1] = new ItemData(ItemType.Cake, 99, 3);
			itemDetailedInfomation[(index - column) + 1].cakePart = 1;
			itemDetailedInfomation[(index - column) + 1].cakeIndex = cakeIndex;

			cakeIndex++;
		}
	}

	/// <summary>
	/// Works on the mapValue field itself. When it holds more than row * column values, its first
	/// column entries (one row) are removed. Value 1 gives a Light tile on even indices and Dark on
	/// odd ones, so with column 9 index 0 is Light and index 1 Dark. Value 0 gives None, and any
	/// other value adds no tile. The list is then padded with None up to row * column.
	/// </summary>
	private void LoadTiles(List<int> mapValue) {
		if (mapValue.Count > column * row) {
			for (int i = 0; i < column; i++) {
				mapValue.RemoveAt(0);
			}
		}

		for (int i = 0; i < mapValue.Count; i++) {
			switch (mapValue[i]) {
				case 0:
					tileLayerData.Add(TileType.None);
					break;
				case 1:
					tileLayerData.Add(i % 2 == 0 ? TileType.LightTile : TileType.DarkTile);
					break;
				default:
					break;
			}
		}

		if (mapValue.Count < row * column) {
			for (int i = mapValue.Count; i < row * column; i++) {
				tileLayerData.Add(TileType.None);
			}
		}
	}

	private void LoadLevel() {
		TextAsset asset = Resources.Load("Levels/" + level, typeof(TextAsset)) as TextAsset;
		if (asset == null) {
			return;
		}

		Dictionary<string, object> dict = MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object>;

		column = int.Parse(dict["width"].ToString());
		row = int.Parse(dict["height"].ToString());
		List<object> tilesets = (List<object>)dict["tilesets"];
		Dictionary<string, object> tileSets = (Dictionary<string, object>)tilesets[0];
		Dictionary<string, object> tiles = (Dictionary<string, object>)tileSets["tiles"];
		foreach (KeyValuePair<string, object> tile in tiles) {
			Dictionary<string, object> detail = (Dictionary<string, object>)tile.Value;
			string image = (string)detail["image"];
			string[] parts = image.Split(new string[] {"/"}, StringSplitOptions.None);
			string last_part = parts[parts.Length - 1];
			string[] nameParts = last_part.Split(new string[] {"."}, StringSplitOptions.None);
			string name = nameParts[0];
			if (!names.ContainsKey(tile.Key)) {
				names.Add(tile.Key, name);
			}
		}

		List<object> layers = (List<object>)dict["layers"];
		foreach (object layer in layers) {
			Dictionary<string, object> layerDict = (Dictionary<string, object>)layer;
			List<object> data = (List<object>)layerDict["data"];
			string name = (string)layerDict["name"];

			if (name == "tile_layer") {
				foreach (object value in data) {
					TileType t = DataToTileType(int.Parse(value.ToString()));
					tileLayerData.Add(t);
				}
			}
			else if (name == "item_layer") {
				foreach (object value in data) {
					ItemType t = DataToItemType(int.Parse(value.ToString()));
					itemLayerData.Add(t);
				}
			}
		}
	}

	private TileType DataToTileType(int key) {
		if (key == 0) {
			return TileType.None;
		}

		switch (names[(key - 1).ToString()]) {
			case "none_tile":
				return TileType.None;
			case "pass_through_tile":
				return TileType.PassThrough;
			case "light_tile":
				return TileType.LightTile;
			case "dark_tile":
				return TileType.DarkTile;
		}

		return TileType.None;
	}

	private ItemType DataToItemType(int key) {
		if (key == 0) {
			return ItemType.None;
		}

		switch (names[(key - 1).ToString()]) {
			case "random_item":
				return ItemType.CookieRandom;
			case "rainbow":
				return ItemType.CookieRainbow;
			case "blue":
				return ItemType.Cookie1;
			case "green":
				return ItemType.Cookie2;
			case "orange":
				return ItemType.Cookie3;
			case "purple":
				return ItemType.Cookie4;
			case "red":
				return ItemType.Cookie5;
			case "yellow":
				return ItemType.Cookie6;

			case "yellow_bomb_breaker":
				return ItemType.Cookie6BombBreaker;

			case "chocolate_1":
				return ItemType.Chocolate1Layer;
			case "chocolate_2":
				return ItemType.Chocolate2Layer;
			case "chocolate_3":
				return ItemType.Chocolate3Layer;
			case "chocolate_4":
				return ItemType.Chocolate4Layer;
			case "chocolate_5":
				return ItemType.Chocolate5Layer;
			case "chocolate_6":
				return ItemType.Chocolate6Layer;
		}

		return ItemType.None;
	}
}

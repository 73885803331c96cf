/*
 * Checks how levels are read from text: one test loads a fixture level and checks every parsed
 * layer, goal and help field, one loads each bundled level from 1 to 300 and checks the sizes and
 * goals, and one feeds hand-written text to the config reader's key, bool and matrix helpers.
 * Cells are addressed through Cell, which flattens a row and a column on a board nine cells wide.
 * Each loader comes from NewLoader, and the first test reuses its loader for a second level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelDataTests
{
    /// <summary>
    /// Resets the engine before the GameObject is made, so no scene or object from an earlier test
    /// is still alive when the loader component is added.
    /// </summary>
    static LevelLoader NewLoader()
    {
        Engine.Reset();
        return new GameObject("LevelLoader").AddComponent<LevelLoader>();
    }

    /// <summary>
    /// Flat index of row i, column j on a nine-column board, counted row by row from the top left:
    /// Cell(6, 7) = 6 * 9 + 7 = 61. It only fits nine-column boards.
    /// </summary>
    static int Cell(int i, int j)
    {
        return i * 9 + j;
    }

    [Fact]
    public void LoadLevel_ReadsEveryKeyOfTheFixture()
    {
        LevelLoader loader = NewLoader();
        // An empty fixtures name makes PlayLevel.LoadLevel combine tests/Fixtures with nothing, so
        // level 1 is read from that folder and not from the bundled levels; the resources path is
        // put back afterwards.
        PlayLevel.LoadLevel(loader, 1, "");

        // config, magic_charge_need, magic_select, radio
        Assert.Equal((9, 9, 5, 30), (loader.row, loader.column, loader.ColorCount, loader.moves));
        Assert.True(loader.timeMode);
        Assert.Equal(120, loader.timeTotal);
        Assert.Equal(150, loader.magicChargePoint);
        Assert.Equal(new List<int> { 0, 1, 2 }, loader.magicSelectList);
        // The ratio keys are kept exactly as written in the level, including radio_color2, which
        // has no underscore before its number.
        Assert.Equal(new Dictionary<string, int> { { "radio_color_0", 20 }, { "radio_color2", 30 }, { "radio_tool_1", 50 }, { "radio_fruit_12", 40 } }, loader.ratioDict);

        // map, symbol, tool, move_static_stone, timer, factory_symbol, hardstone, firefly, moveoil
        Assert.Equal(81, loader.tileLayerData.Count);
        // The first three cells of the top row cover all three tile kinds.
        Assert.Equal(new[] { TileType.None, TileType.DarkTile, TileType.LightTile }, loader.tileLayerData.GetRange(0, 3));
        List<ItemType> items = loader.itemLayerData;
        Assert.Equal(81, items.Count);
        // Seven neighbouring cells, from (1, 1) to (1, 7), each hold a different item kind.
        Assert.Equal(new[] { ItemType.Cookie1, ItemType.Stone1Layer, ItemType.Monster, ItemType.Cat1, ItemType.Cat2, ItemType.Chocolate, ItemType.Coconut1Layer }, items.GetRange(Cell(1, 1), 7));
        Assert.Equal((ItemType.CookieRainbow, ItemType.StoneOil, ItemType.Cat1), (items[Cell(2, 1)], items[Cell(2, 2)], items[Cell(2, 7)]));
        Assert.All(new[] { Cell(3, 3), Cell(3, 4), Cell(4, 3), Cell(4, 4) }, c => Assert.Equal(ItemType.Cake, items[c]));
        // cakePart numbers the four cake cells 0 to 3 in reading order: top left, top right,
        // bottom left, bottom right.
        Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { Cell(3, 3), Cell(3, 4), Cell(4, 3), Cell(4, 4) }.Select(c => loader.itemDetailedInfomation[c].cakePart));
        // EndsWith and StartsWith accept any colour variant of the breakers, the butterfly and the
        // egg, so only the kind of piece is checked.
        Assert.EndsWith("RowBreaker", items[Cell(5, 1)].ToString());
        Assert.EndsWith("ColumnBreaker", items[Cell(5, 2)].ToString());
        Assert.Equal((ItemType.Cookie4BombBreaker, ItemType.CookieRainbow), (items[Cell(5, 3)], items[Cell(5, 4)]));
        Assert.StartsWith("Butterfly", items[Cell(5, 5)].ToString());
        Assert.StartsWith("Egg", items[Cell(5, 6)].ToString());
        Assert.Equal(ItemType.MoveStaticStone3, items[Cell(6, 1)]);
        Assert.Equal(ItemType.Timebomb, items[Cell(6, 6)]);
        // The timer value is stored twice as a string: by flat index in timebombValue and by row
        // and column in timebommValueMatrix, and both must agree.
        Assert.Equal("7", loader.timebombValue[Cell(6, 6)]);
        Assert.Equal("7", loader.timebommValueMatrix[6][6]);
        Assert.Equal((ItemType.Factory, 3), (items[Cell(6, 7)], loader.itemDetailedInfomation[Cell(6, 7)].color));
        Assert.Equal((ItemType.HardStone, 2), (items[Cell(6, 8)], loader.itemDetailedInfomation[Cell(6, 8)].layerNumber));
        Assert.Equal((ItemType.FireflyBox, 2), (items[Cell(8, 8)], loader.itemDetailedInfomation[Cell(8, 8)].layerNumber));
        // The moving oil keeps its own layer count inside the cell's detail record.
        Assert.Equal(1, loader.itemDetailedInfomation[Cell(8, 7)].movableOil.layerNumber);

        // jelly (none on the road), oil, lock (none on the stone), footcloth, jelly_bear
        Assert.Equal((JellyType.Jelly1, JellyType.Jelly2, JellyType.None), (loader.jellyLayerData[Cell(7, 0)], loader.jellyLayerData[Cell(7, 4)], loader.jellyLayerData[Cell(3, 6)]));
        // The two oil strengths sit in neighbouring cells of row 6.
        Assert.Equal((OilType.Oil1, OilType.Oil2), (loader.oilLayerData[Cell(6, 2)], loader.oilLayerData[Cell(6, 3)]));
        Assert.Equal((LockType.Lock1, LockType.Lock2, LockType.None), (loader.lockLayerData[Cell(6, 4)], loader.lockLayerData[Cell(6, 5)], loader.lockLayerData[Cell(1, 2)]));
        Assert.Equal(1, loader.footclothValue[Cell(8, 0)]);
        Assert.Equal("a", loader.bearLayerData[Cell(7, 1)].type);

        // new, from, exit, bar, road: "r,c" points count the row from the bottom
        Assert.Equal(new List<int> { 1, 2 }, loader.spawnerTileData);
        // fromToDict is keyed by a Vector2, so a lookup only succeeds with exactly the
        // whole-number coordinates that were parsed.
        Assert.Equal(new Vector2(5, 0), loader.fromToDict[new Vector2(3, 0)]);
        Assert.Equal(new List<Vector2> { new Vector2(8, 4) }, loader.mapExitData);
        // barData and roadData hold one point list per bar or road; the road's four points keep
        // their written order, going round a two-by-two square.
        Assert.Equal(new List<Vector2> { new Vector2(7, 0), new Vector2(7, 1) }, loader.barData[0]);
        Assert.Equal(new List<Vector2> { new Vector2(3, 6), new Vector2(3, 7), new Vector2(4, 7), new Vector2(4, 6) }, loader.roadData[0]);

        // help
        Assert.True(loader.hasHelp);
        // The help image, the tool and its point are checked together as one tuple.
        Assert.Equal(("help_swap", "hammer", new Vector2(4, 4)), (loader.helpImage, loader.helpMagic, loader.helpMagicPoint));
        Assert.Equal(new List<Vector2> { new Vector2(8, 1), new Vector2(8, 2) }, loader.helpPointsList);
        // Exactly the two help cells are nonzero in helpScreen; every other one of the 81 cells
        // stays zero.
        Assert.Equal(new[] { Cell(8, 1), Cell(8, 2) }, Enumerable.Range(0, 81).Where(c => loader.helpScreen[c] != 0));

        // target: explicit stone/oil/movestone/move_static_stone goals give way to the auto ones
        List<(TargetType, int)> targets = loader.gameTargetData.Select(t => (t.type, t.amount)).ToList();
        // Assert.Equal compares element by element, so the order in which the loader adds goals is
        // checked too; Cat and Lock each appear twice as separate entries, not summed.
        Assert.Equal(new List<(TargetType, int)>
        {
            (TargetType.Footcloth, 78), (TargetType.Firefly, 2), (TargetType.Stone, 1), (TargetType.Coconut, 1),
            (TargetType.HardStone, 1), (TargetType.Oil, 2), (TargetType.Lock, 2), (TargetType.MoveStaticStone, 1),
            (TargetType.Cookie, 10), (TargetType.Cat, 2), (TargetType.Cat, 1), (TargetType.Lock, 3),
            (TargetType.Chocolate, 1), (TargetType.Firefly, 4), (TargetType.Bomb, 1), (TargetType.Line, 1),
            (TargetType.Same, 1), (TargetType.Bear, 1)
        }, targets);

        // hide: revealed under the stone and the chocolate
        Assert.Equal(ItemType.CookieRainbow, loader.hideConfigItemLayerData[Cell(1, 2)]);
        // The hidden item under the chocolate is a row breaker of colour 3.
        Assert.Equal(ItemType.Cookie3RowBreaker, loader.hideConfigItemLayerData[Cell(1, 6)]);
        // Hidden items can also be blockers: a move-static stone waits under this cell.
        Assert.Equal(ItemType.MoveStaticStone1, loader.hideConfigItemLayerData[Cell(2, 2)]);

        // hide on a board of ten rows: its move-static stones reach the last cell too
        PlayLevel.LoadLevel(loader, 22, "Play");
        // Index 89 is the last of 90 cells, ten rows of nine columns, so the hide layer is filled
        // to the end of the larger board.
        Assert.Equal((ItemType.MoveStaticStone1, ItemType.MoveStaticStone1), (loader.hideConfigItemLayerData[0], loader.hideConfigItemLayerData[89]));
    }

    [Fact]
    public void LoadLevel_RunsForEveryLevelFile()
    {
        LevelLoader loader = NewLoader();
        // With no fixtures folder set, the loader reads the bundled levels, and one loader is
        // reused for all 300.
        for (int level = 1; level <= 300; level++)
        {
            loader.LoadLevel(level);
            int cells = loader.row * loader.column;
            // The message names the level, so a failure shows which file broke.
            Assert.True(cells == loader.tileLayerData.Count && cells == loader.itemLayerData.Count && cells == loader.hideConfigItemLayerData.Count, "level " + level);
            Assert.True(loader.gameTargetData.Count > 0 && loader.gameTargetData.TrueForAll(t => t.amount > 0), "level " + level);
        }
        // ReadConfig gives null for a level number past the last file.
        Assert.Null(ConfigReader.ReadConfig(301));
    }

    [Fact]
    public void ConfigReader_KeysAreExactAndNested()
    {
        // The text uses CRLF line ends and two spaces of indent per level of nesting.
        string level = "config\r\n  row_count 9\r\nscreen\r\n  oil 1 2\r\n  moveoil\r\n    3 4\r\n    5 6\r\n  symbol\r\n    0 1\r\n  factory_symbol z\r\n"
            + "target\r\n  target_s12 7\r\n  target_s1 2\r\n  target_firefly_auto\r\n  clean_jelly true\r\n";
        // ReadKey returns the block indented under a key, with that key's indent removed, so it
        // can be read again for nested keys.
        string screen = ConfigReader.ReadKey(level, "screen");
        Assert.Equal("1 2", ConfigReader.ReadKey(screen, "oil"));
        // A block of several lines comes back joined by CRLF, with its inner indent stripped.
        Assert.Equal("3 4\r\n5 6", ConfigReader.ReadKey(screen, "moveoil"));
        Assert.Equal(new List<int> { 3, 4, 5, 6 }, ConfigReader.ParseMatrix(ConfigReader.ReadKey(screen, "moveoil")));
        Assert.Equal("0 1", ConfigReader.ReadKey(screen, "symbol"));
        // Keys only match at the top level of the text given: symbol is not found from the whole
        // level, and row_count is not found inside screen.
        Assert.Null(ConfigReader.ReadKey(level, "symbol"));
        Assert.Null(ConfigReader.ReadKey(screen, "row_count"));

        string target = ConfigReader.ReadKey(level, "target");
        // Keys match whole words: target_s1 does not pick up target_s12, which comes first in the
        // text.
        Assert.Equal(("2", "7"), (ConfigReader.ReadKey(target, "target_s1"), ConfigReader.ReadKey(target, "target_s12")));
        Assert.Null(ConfigReader.ReadKey(target, "target_s13"));
        Assert.Null(ConfigReader.ReadKey(target, "target_firefly"));
        // A key present with nothing after it gives an empty string, unlike an absent key, which
        // gives null.
        Assert.Equal("", ConfigReader.ReadKey(target, "target_firefly_auto"));
        Assert.True(ConfigReader.ReadKeyBool(target, "clean_jelly"));
        Assert.False(ConfigReader.ReadKeyBool(target, "absent"));
        // Null text gives null, not an exception.
        Assert.Null(ConfigReader.ReadKey(null, "screen"));

        // With these arguments ParseMatrixStringV3 gives one list per line, and ParseMatrixString
        // gives the first three values across the lines.
        Assert.Equal(new List<List<string>> { new List<string> { "3", "4" }, new List<string> { "5", "6" } }, ConfigReader.ParseMatrixStringV3("3 4\r\n5 6", 2));
        Assert.Equal(new List<string> { "3", "4", "5" }, ConfigReader.ParseMatrixString("3 4\r\n5 6", 1, 3));
        // Null text gives an empty list.
        Assert.Empty(ConfigReader.ParseIntMatrix(null, 9, 9));

        Engine.Reset();
        // Level 1 has no hide config and gives an empty string, while level 20 has one.
        Assert.Equal(string.Empty, ConfigReader.ReadHideConfig(1));
        Assert.NotEmpty(ConfigReader.ReadHideConfig(20));
    }
}
